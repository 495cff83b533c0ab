using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DalvaVo
{
    /// <summary>
    /// The first screen: the game's title, waiting for Start. The pad that presses Start or A
    /// (or the keyboard, as player one) becomes the controlling player, and the main menu opens.
    /// </summary>
    public class SplashMenuScreen : GameScreen
    {
        Texture2D titleTexture;
        Texture2D nameTexture;
        Texture2D copyrightTexture;

        public SplashMenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            titleTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Headers/game_title");
            nameTexture = ScreenManager.Content.Load<Texture2D>("Textures/Headers/GameNameHeader02");
            copyrightTexture = ScreenManager.Content.Load<Texture2D>("Textures/Headers/CopyrightHeader01");
        }

        public override void HandleInput(InputState input)
        {
            // Presses are ignored while this screen is exiting, so a second press during the
            // transition off cannot add another main menu.
            if (IsExiting)
                return;

            bool pressed = false;
            // Pads are checked in index order and the loop stops at the first hit, so when two
            // pads press in the same frame the lower index wins.
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                GamePadState current = input.CurrentGamePadStates[i];
                GamePadState last = input.LastGamePadStates[i];
                if ((current.IsButtonDown(Buttons.Start) && last.IsButtonUp(Buttons.Start)) ||
                    (current.IsButtonDown(Buttons.A) && last.IsButtonUp(Buttons.A)))
                {
                    WorldRules.controllingPlayer = (PlayerIndex)i;
                    pressed = true;
                    break;
                }
            }

            // The keyboard counts only when no pad pressed, and it always maps to player one.
            if (!pressed && (input.IsNewKeyPress(Keys.Enter) || input.IsNewKeyPress(Keys.Space)))
            {
                WorldRules.controllingPlayer = PlayerIndex.One;
                pressed = true;
            }

            if (pressed)
            {
                // The menu is added before this screen begins its own transition off.
                ScreenManager.AddScreen(new BubbleMainMenuScreen());
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Squaring eases the slide: at TransitionPosition 0.5 the offset is 0.25, so the title
            // sits 64 pixels above its rest place.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            Color color = Color.White * (TransitionAlpha / 255f);

            // This is integer division, so for example a viewport 1280 wide and a texture 600 wide
            // give x = 340.
            Vector2 titlePosition = new Vector2((viewport.Width - titleTexture.Width) / 2, viewport.Height * 0.1f - transitionOffset * 256);
            Vector2 namePosition = new Vector2((viewport.Width - nameTexture.Width) / 2, viewport.Height * 0.4f);
            Vector2 copyrightPosition = new Vector2((viewport.Width - copyrightTexture.Width) / 2, viewport.Height * 0.85f + transitionOffset * 256);

            string prompt = "Press START";
            Vector2 promptSize = font.MeasureString(prompt);
            // The prompt pulses while the screen waits.
            float pulse = 0.75f + 0.25f * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 4);

            spriteBatch.Begin();
            spriteBatch.Draw(titleTexture, titlePosition, color);
            spriteBatch.Draw(nameTexture, namePosition, color);
            spriteBatch.Draw(copyrightTexture, copyrightPosition, color);
            // The prompt's colour is also scaled by pulse, which swings between 0.5 and 1.0 about
            // every 1.57 seconds, on top of the transition fade.
            spriteBatch.DrawString(font, prompt, new Vector2((viewport.Width - promptSize.X) / 2, viewport.Height * 0.7f), color * pulse);
            spriteBatch.End();
        }
    }
}
