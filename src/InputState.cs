/*
 * Polls the keyboard and all four gamepads once a frame and turns the raw states into the game's
 * actions. Update must run first each frame: it moves the current states into the Last fields and
 * reads fresh ones, and every IsNew query compares the two, so a press counts only on the frame it
 * begins. Button queries look at every pad, not just the controlling player's, while the Launcher
 * and Nudge actions read held state and stay true for as long as the input is down.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DalvaVo
{
    /// <summary>
    /// Reads the keyboard and the four gamepads, and maps them to the game's actions. Each
    /// action has a key as well as a button, so the game can be played without a pad.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public KeyboardState CurrentKeyboardState;
        public KeyboardState LastKeyboardState;

        /// <summary>
        /// The controlling player's pad.
        /// </summary>
        public GamePadState CurrentGamePadState
        {
            // The cast player index picks a slot in the array, so it must lie between 0 and
            // MaxInputs - 1.
            get { return CurrentGamePadStates[(int)WorldRules.controllingPlayer]; }
        }

        public bool MenuUp
        {
            get { return IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.DPadUp) || IsNewButtonPress(Buttons.LeftThumbstickUp); }
        }

        public bool MenuDown
        {
            get { return IsNewKeyPress(Keys.Down) || IsNewButtonPress(Buttons.DPadDown) || IsNewButtonPress(Buttons.LeftThumbstickDown); }
        }

        public bool MenuSelect
        {
            get { return IsNewKeyPress(Keys.Enter) || IsNewKeyPress(Keys.Space) || IsNewButtonPress(Buttons.A) || IsNewButtonPress(Buttons.Start); }
        }

        public bool MenuCancel
        {
            get { return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B) || IsNewButtonPress(Buttons.Back); }
        }

        public bool PauseGame
        {
            // Escape and Back also cancel menus, so one press can both cancel and pause if both
            // are read on the same frame.
            get { return IsNewKeyPress(Keys.Escape) || IsNewKeyPress(Keys.P) || IsNewButtonPress(Buttons.Start) || IsNewButtonPress(Buttons.Back); }
        }

        public bool MessageAccept
        {
            get { return IsNewKeyPress(Keys.Enter) || IsNewKeyPress(Keys.Space) || IsNewButtonPress(Buttons.A); }
        }

        public bool MessageCancel
        {
            get { return IsNewKeyPress(Keys.Escape) || IsNewButtonPress(Buttons.B); }
        }

        public bool Fire
        {
            // Up and Space double as menu keys, so the screen reading input decides which meaning
            // applies.
            get { return IsNewKeyPress(Keys.Space) || IsNewKeyPress(Keys.Up) || IsNewButtonPress(Buttons.A); }
        }

        /// <summary>
        /// The launcher turns while these are held.
        /// </summary>
        public bool LauncherLeft
        {
            get { return IsKeyDown(Keys.Left) || IsButtonDown(Buttons.DPadLeft) || IsButtonDown(Buttons.LeftThumbstickLeft); }
        }

        public bool LauncherRight
        {
            get { return IsKeyDown(Keys.Right) || IsButtonDown(Buttons.DPadRight) || IsButtonDown(Buttons.LeftThumbstickRight); }
        }

        public bool NudgeLeft
        {
            get { return IsKeyDown(Keys.Z) || IsButtonDown(Buttons.LeftShoulder); }
        }

        public bool NudgeRight
        {
            get { return IsKeyDown(Keys.X) || IsButtonDown(Buttons.RightShoulder); }
        }

        public bool MarkReady
        {
            get { return IsNewKeyPress(Keys.Y) || IsNewButtonPress(Buttons.Y); }
        }

        public void Update()
        {
            // Copying before polling keeps Last exactly one frame behind; doing it after would
            // make both states equal and no new press would ever be seen.
            LastKeyboardState = CurrentKeyboardState;
            CurrentKeyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                LastGamePadStates[i] = CurrentGamePadStates[i];
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        public bool IsNewKeyPress(Keys key)
        {
            return CurrentKeyboardState.IsKeyDown(key) && LastKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// A button that any pad has just pressed.
        /// </summary>
        public bool IsNewButtonPress(Buttons button)
        {
            // Returns true on the first pad with a fresh press, even if another pad already held
            // the button.
            for (int i = 0; i < MaxInputs; i++)
                if (CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button))
                    return true;
            return false;
        }

        /// <summary>
        /// Held state with no edge test, so it is true on every frame the key stays down.
        /// </summary>
        bool IsKeyDown(Keys key)
        {
            return CurrentKeyboardState.IsKeyDown(key);
        }

        bool IsButtonDown(Buttons button)
        {
            for (int i = 0; i < MaxInputs; i++)
                if (CurrentGamePadStates[i].IsButtonDown(button))
                    return true;
            return false;
        }
    }
}
