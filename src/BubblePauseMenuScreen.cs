/*
 * Pops up a two-entry pause menu over the bubble gameplay. Resume closes it, and the second entry,
 * labelled for play or edit mode, sets WorldRules.killGameplayScreen and then closes it the same
 * way. The static LocalBubbleGameplayScreen.PauseMenuActive flag is raised when the menu is built
 * and lowered in OnCancel, the path both entries use to close. Draw fades in a header and the
 * control chart for the current mode, and also polls the four gamepads to pick the controlling
 * player.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DalvaVo
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume or quit.
    /// </summary>
    class BubblePauseMenuScreen : MenuScreen
    {

        enum SplashMenuState
        {
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive

        }
        Texture2D controlsTextureEdit; 
        Texture2D controlsTexturePlay; 
        Texture2D titleTexture;
        Texture2D tagLineTexture;
        /// <summary>
        /// True for play mode and false for edit mode; it picks the quit label and which control
        /// chart Draw shows.
        /// </summary>
        bool playMode;
        /// <summary>
        /// Menu position, applied to the base offsets in the constructor and again on every Update.
        /// </summary>
        int menuOffsetX = -480;
        int menuOffsetY = 140;
        IAsyncResult result;
        /// <summary>
        /// Constructor.
        /// </summary>
        public BubblePauseMenuScreen(bool PlayMode)
        {
            playMode = PlayMode;

            IsPopup = true;
            // Stays true until OnCancel clears it.
            LocalBubbleGameplayScreen.PauseMenuActive = true;

            TransitionOnTime = TimeSpan.FromSeconds(1.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.6);

            menuXOffset = menuOffsetX;
            menuYOffset = menuOffsetY;

            // Index 0 is Resume and index 1 is the quit entry, matching OnSelectEntry.
            MenuEntries.Clear();
       
            MenuEntries.Add("Resume");
            MenuEntries.Add(playMode ? "Quit Game":"Quit Edit Mode");


        }

        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/Headers/game_paused");
            tagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/Headers/game_title");
            controlsTextureEdit = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/GameControlsEdit");
            controlsTexturePlay = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/GameControlsPlay");
            int w = ScreenManager.GraphicsDevice.Viewport.Width;
            int h = ScreenManager.GraphicsDevice.Viewport.Height;
            base.LoadContent();
        }

        /// <summary>
        /// Responds to user pressing the back button.
        /// </summary>
        protected override void OnCancel()
        {

            // The IsExiting check stops a second cancel during the exit transition from running
            // this again.
            if (!IsExiting)
            {
                LocalBubbleGameplayScreen.PauseMenuActive = false;
                // Refreshes the gameplay input state before play resumes, so it starts from the
                // buttons as they are now.
                LocalBubbleGameplayScreen.currentInputState.Update();
                ExitScreen();

            }
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected()
        {
            // The flag is raised before OnCancel, so it is already set when the pause menu begins
            // exiting.
            WorldRules.killGameplayScreen = true;
            OnCancel();




        }


        void ConfirmQuitMessageBoxAccepted(object sender)
        {

            OnCancel();
            WorldRules.killGameplayScreen = true;
            WorldRules.killGameplayScreen = true;
            
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Reasserted every frame before the base update runs.
            menuXOffset = menuOffsetX;
            menuYOffset = menuOffsetY;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        protected override void OnSelectEntry(int entryIndex)
        {



            switch (entryIndex)
            {
                case 0: OnCancel();
                    break;

                case 1: QuitGameMenuEntrySelected();
                    break;







            }

        }





        public override void Draw(GameTime gameTime)
        {
            PlayerIndex player = PlayerIndex.One;

            // Checks all four pads in order; when several hold Start or A, the one checked last
            // becomes the controlling player.
            for (; player <= PlayerIndex.Four; player++)
            {
                GamePadState gState = GamePad.GetState(player);


                if (gState.IsButtonDown(Buttons.Start) || gState.IsButtonDown(Buttons.A))
                {
                    
                    WorldRules.controllingPlayer = player;

                }
            }

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // The titlePosition is used to place the header.
            Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // The Header is an animating piece so its position is updated as he screen
            // transitions.
            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y += transitionOffset * 256;
            else
                titlePosition.Y += transitionOffset * 512;


           Vector2 controlsListOrigin = new Vector2(15, viewportSize.Y * 0.55f);
           Vector2 tagLineOrigin = new Vector2((viewportSize.X - tagLineTexture.Width) / 2, viewportSize.Y * 0.76f);


           controlsListOrigin.Y -= transitionOffset * 512;
           tagLineOrigin.Y += transitionOffset * 256;

            Color color = Color.White;
            // Light sky blue moved 40% of the way toward white tints the header and the control
            // charts.
            Color colorFaded = Color.Lerp(Color.LightSkyBlue, Color.White, 0.4f);
            
            ScreenManager.SpriteBatch.Begin();

            // The pause header is drawn at the controls-list origin, sliding up by
            // transitionOffset times 512 pixels as the screen transitions.
            ScreenManager.SpriteBatch.Draw(titleTexture, controlsListOrigin, new Color(colorFaded.R, colorFaded.G, colorFaded.B, (int)TransitionAlpha));
            
            // Play and edit modes show different control charts, centered on x = 640 at heights 50
            // and 150; scaling each color channel by TransitionAlpha / 255 fades the tint along
            // with the alpha.
            if (playMode)
                ScreenManager.SpriteBatch.Draw(controlsTexturePlay, new Vector2(640 - controlsTexturePlay.Width / 2, 50), new Color(colorFaded.R * TransitionAlpha / 255, colorFaded.G * TransitionAlpha / 255, colorFaded.B * TransitionAlpha / 255, (int)TransitionAlpha));
            else
                ScreenManager.SpriteBatch.Draw(controlsTextureEdit, new Vector2(640 - controlsTextureEdit.Width / 2, 150), new Color(colorFaded.R * TransitionAlpha / 255, colorFaded.G * TransitionAlpha / 255, colorFaded.B * TransitionAlpha / 255, (int)TransitionAlpha));
            ScreenManager.SpriteBatch.End();
            // Call the Draw method on the base class.
            base.Draw(gameTime);
            

        }


    }
}
