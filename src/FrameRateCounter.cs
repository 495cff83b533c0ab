/*
 * A drawable game component that shows frames per second in the top-left area of the screen. Draw
 * counts every rendered frame, and Update turns that count into the shown rate once per second of
 * game time, then starts the count again. The font comes from the component's own content manager
 * and is freed again in UnloadContent.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace DalvaVo
{
    public class FrameRateCounter : DrawableGameComponent
    {
        #region Fields
        ContentManager content;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;

        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;
        #endregion Fields

        #region Constructor

        public FrameRateCounter(Game game)
            : base(game)
        {
            // The component's own manager, rooted at "Content", so that UnloadContent can release
            // this font without touching assets loaded elsewhere.
            content = new ContentManager(game.Services, "Content");
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Creates the sprite batch and loads the font.
        /// </summary>

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            spriteFont = content.Load<SpriteFont>("Fonts/MirLargeFont2");
        }

        protected override void UnloadContent()
        {
            // Unload the content.
            content.Unload();
        }
        #endregion
        #region Update
        /// <summary>
        /// Update the time since last update ran, and reset it when each second passes
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            // The test is strictly greater than one second. Subtracting one second, rather than
            // setting the timer to zero, carries the remainder forward: 1.016 s leaves 0.016 s, so
            // the windows do not drift.
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }
        #endregion
        #region Draw
        public override void Draw(GameTime gameTime)
        {
            // The count goes up here, not in Update, so it counts rendered frames even when Draw
            // and Update run a different number of times.
            frameCounter++;
            Vector2 FPSLoc = new Vector2(80, 50);

            // Draw the string
            spriteBatch.Begin();
            spriteBatch.DrawString(spriteFont, "FPS:", FPSLoc, Color.Black);
            spriteBatch.DrawString(spriteFont, "FPS:", FPSLoc, Color.White);
            // The rate is drawn as a precomputed string looked up by index, and the modulo keeps
            // that index below 1000. The white copy is shifted one pixel left and up from the
            // black one, which leaves a drop shadow.
            spriteBatch.DrawString(spriteFont, WorldRules.stringList[frameRate % 1000], new Vector2(FPSLoc.X + 60, FPSLoc.Y), Color.Black);
            spriteBatch.DrawString(spriteFont, WorldRules.stringList[frameRate % 1000], new Vector2(FPSLoc.X + 59, FPSLoc.Y - 1), Color.White);
            spriteBatch.End();
        }
        #endregion
    }
}
