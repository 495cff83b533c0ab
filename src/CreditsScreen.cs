#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace DalvaVo
{
    /// <summary>
    /// The credits screen shows the game title, the credits and the copyright line.
    /// </summary>
    class CreditsScreen : MenuScreen
    {
        #region Fields

        private enum OptionsMenuState
        {
            Empty = 0,
            SignedOut,
            SignedInLocal,
            SignedInLive
        }

        Texture2D titleTexture;
        Texture2D tagLineTexture;
        Texture2D creditsTexture;

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public CreditsScreen()
        {
            // Fading in takes twice as long as fading out; both durations drive TransitionPosition
            // and TransitionAlpha, which Draw uses.
            TransitionOnTime = TimeSpan.FromSeconds(1.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.6);
            
            MenuEntries.Clear();
           
                     
            // The single blank entry gives the base menu something to select, and OnSelectEntry
            // turns that selection into an exit.
            MenuEntries.Add(""); // Added Empty
        }

        #endregion

        #region Handle Input

        public override void LoadContent()
        {
            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/GameNameHeader02");
            tagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/CopyrightHeader01");
            creditsTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/CreditsDetails");
            


            int viewPortWidth = ScreenManager.GraphicsDevice.Viewport.Width;
            int viewPortHeight = ScreenManager.GraphicsDevice.Viewport.Height;

            base.LoadContent();
        }

        /// <summary>
        /// Leaves the credits screen when cancel is pressed.
        /// </summary>
        protected override void OnCancel()
        {
            // The IsExiting check keeps a second cancel during the fade-out from calling
            // ExitScreen again.
            if (!IsExiting)
            {
                ExitScreen();
            }
        }
        
        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        protected override void OnSelectEntry(int entryIndex)
        {
            
            // Any selected entry closes the screen the same way as cancel.
            OnCancel();
            
        }

        public override void Draw(GameTime gameTime)
        {
            
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            // Squaring eases the motion, so 0.5 gives 0.25 and the images move only a quarter of
            // their full distance halfway through a transition.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            
            // animate the titles when transitioning on or off the screen
            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y += transitionOffset * 256;
            else
                titlePosition.Y += transitionOffset * 512;

            // Each image is centred horizontally, so a 400-pixel-wide texture on a 1280-wide
            // viewport starts at x = 440.
            Vector2 gameTitlePos = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * 0.045f);
            Vector2 copyRTitlePos = new Vector2((viewportSize.X - tagLineTexture.Width) / 2, viewportSize.Y * 0.86f);
            Vector2 creditTitlePos = new Vector2((viewportSize.X - creditsTexture.Width) / 2, viewportSize.Y * 0.3f);

           
            gameTitlePos.Y -= transitionOffset * 256;
            copyRTitlePos.Y += transitionOffset * 256;
            

            
            // This scales TransitionAlpha to a 0 to 1 multiplier, so 128 gives about 0.5.
            // Multiplying White by it fades all three images together.
            float alpha = TransitionAlpha / 255.0f;

            Color tintColor = Color.White;

            Color blurb1Clr = tintColor * (alpha);
            Color blurb2Clr = tintColor * (alpha);
            Color credClr = tintColor * (alpha);

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(titleTexture, gameTitlePos, blurb1Clr);
            ScreenManager.SpriteBatch.Draw(creditsTexture, creditTitlePos, blurb2Clr);
            ScreenManager.SpriteBatch.Draw(tagLineTexture, copyRTitlePos, credClr);
            

            ScreenManager.SpriteBatch.End();


            // The base menu draws after the textures, so its blank entry is layered on top.
            base.Draw(gameTime);
        }

        #endregion
    }
}
