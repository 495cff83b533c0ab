using System;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The background behind every menu: the Starfield. It stays drawn whatever lies on top
    /// of it, and never takes the focus from the screens above.
    /// </summary>
    public class BackgroundScreen : GameScreen
    {
        Starfield starfield;

        public BackgroundScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            starfield = new Starfield(Vector2.Zero, ScreenManager.GraphicsDevice, ScreenManager.Content);
            starfield.LoadContent();
        }

        public override void UnloadContent()
        {
            starfield.UnloadContent();
        }

        /// <summary>
        /// Passes false for coveredByOtherScreen, so the background never transitions off while
        /// other screens lie on top of it.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            starfield.Draw(Vector2.Zero);
        }
    }
}
