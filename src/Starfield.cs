using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// A simulation of a 3D starfield with several layers of parallax scrolling.
    /// </summary>
    public class Starfield : IDisposable
    {


        #region Fields

        // The Colors for each of the 8 layers of stars
        private static readonly Color[] layerColors = new[] 
        {
            new Color(255, 255, 255,255),
            new Color(255, 255, 255,216),
            new Color(255, 255, 255,192),
            new Color(255, 255, 255,160),
            new Color(255, 255, 255,128),
            new Color(255, 255, 255, 96),
            new Color(255, 255, 255, 64),
            new Color(255, 255, 255, 32)
        };

        // The movement speed of each of the 8 starfield layers
        private static readonly float[] movementFactors = new[]
        {
            .9f,
            .8f,
            .7f,
            .6f,
            .5f,
            .4f,
            .3f,
            .2f
        };

        // The color of the Starfield background.
        public static Color backgroundColor = new Color(0, 50, 0);

        // The number of stars, layers, and distance that stars
        // can be moved per update.
        private const int numberOfStars = 256;
        private const int numberOfLayers = 8;
        /// <summary>
        /// Movement longer than this in one call is treated as a jump: the stars are scattered
        /// again instead of moved.
        /// </summary>
        private const float maximumMovementPerUpdate = 128f;

        // Because we're drawing a simple sprite here, it will look better
        // if we double our default size.
        private const int starSize = 2;

        // The base size of the bubble sprites drawn outside of gameplay.
        private const float SnowflakeSize = 90f;


        //A simple frame counter used to calculate and update the stars' alpha setting.
        private int tickCounter = 0;

        // The position of the Starfield Last Draw Call
        private Vector2 lastPosition;

        // The position of the Starfield. When the user moves forward, the starfield moves backward.
        private Vector2 position;

        // The stars in the skybox.
        private Vector2[] stars;

        /// <summary>
        /// Seven texture slots. Draw picks one for each star with i % 7.
        /// </summary>
        private readonly Texture2D[] snowflakeTexture = new Texture2D[7];
        private readonly Texture2D[] snowflakeFGTexture = new Texture2D[7];

        private bool drawCharacter = false;

        // The graphics device and content manager used by the Starfield.
        private GraphicsDevice graphicsDevice;
        private ContentManager contentManager;

        // SpriteBatch used for UI elements and all other non-effect cloud layers
        private SpriteBatch spriteBatch;
        private Texture2D starTexture;
        private Texture2D cloudTexture;
        private Texture2D BGPane;

        // The cloud effect processor and its "Position" parameter
        private Effect cloudEffect;
        private EffectParameter cloudEffectPosition;

        #endregion


        /// <summary>
        /// Starfield constructor.
        /// </summary>
        /// <param name="position">Initial position of the Starfield.</param>
        public Starfield(Vector2 position, GraphicsDevice graphicsDevice, ContentManager contentManager)
        {
            if (graphicsDevice == null)
            {
                throw new ArgumentNullException("graphicsDevice");
            }
            if (contentManager == null)
            {
                throw new ArgumentNullException("contentManager");
            }

            this.graphicsDevice = graphicsDevice;
            this.contentManager = contentManager;
            tickCounter = 0;
            // The array must exist before Reset, which fills it. Reset also needs graphicsDevice,
            // which is assigned above.
            stars = new Vector2[numberOfStars];
            Reset(position);
        }


        /// <summary>
        /// Prepares Starfield textures and effects
        /// </summary>
        public void LoadContent()
        {
            // LoadContent must run before Draw. Draw uses these textures, the effect parameter and
            // the SpriteBatch created here.
            cloudTexture = contentManager.Load<Texture2D>("Textures/00stripes3");
            BGPane = contentManager.Load<Texture2D>("Textures/Screens/BGPane");
            for (int i = 0; i < 7; i++)
            {
                snowflakeTexture[i] = (contentManager.Load<Texture2D>("Textures/Spheres/sphere" + i));
                // All seven foreground slots load the same asset.
                snowflakeFGTexture[i] = (contentManager.Load<Texture2D>("Textures/BubbleBG/ClearBubble"));
            }

            cloudEffect = contentManager.Load<Effect>("Effects/Clouds");
            // The Clouds effect is expected to declare a "Position" parameter. Draw sets it on
            // every call.
            cloudEffectPosition = cloudEffect.Parameters["Position"];

            // A 1x1 white texture, tinted and stretched, draws both the background fill and the
            // 2x2 stars.
            starTexture = new Texture2D(graphicsDevice, 1, 1, false, SurfaceFormat.Color);
            starTexture.SetData(new Color[] { Color.White });

            spriteBatch = new SpriteBatch(graphicsDevice);

        }


        /// <summary>
        /// Unloads Starfield textures and effects
        /// </summary>
        public void UnloadContent()
        {
            // Assets loaded through the ContentManager are only dropped here. The texture and
            // SpriteBatch created in LoadContent are disposed. Draw needs LoadContent again after
            // this.
            cloudTexture = null;
            cloudEffect = null;
            cloudEffectPosition = null;

            if (starTexture != null)
            {
                starTexture.Dispose();
                starTexture = null;
            }

            if (spriteBatch != null)
            {
                spriteBatch.Dispose();
                spriteBatch = null;
            }
        }


        /// <summary>
        /// Resets the positions of all of the stars and sets the Starfield position.
        /// </summary>
        public void Reset(Vector2 position)
        {
            // Random.Next excludes its upper bound, so every star starts inside the viewport.
            Viewport viewport = graphicsDevice.Viewport;
            int viewportWidth = viewport.Width;
            int viewportHeight = viewport.Height;

            // Place each of the stars randomly in the active screen.
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i] = new Vector2(RandomMath.Random.Next(0, viewportWidth),
                    RandomMath.Random.Next(0, viewportHeight));
            }
            // Both positions are equal, so the next Draw measures movement from this point.
            lastPosition = this.position = position;
        }


        /// <summary>
        /// Updates the positions of the stars to give the impression of movement.
        /// Updates position, calculates movement speed.
        /// </summary>
        /// <param name="position">Current position of the Starfield (eg character position)</param>
        public void Draw(Vector2 position)
        {
            //Update position (via method call params) and movement speed
            lastPosition = this.position;
            this.position = position;
            // tickCounter counts Draw calls, so the animation runs at a speed tied to the frame
            // rate.
            tickCounter++;
            float elapsedTime = tickCounter / 720.0f;
            // At 0.001 per call, the slowest sine completes a cycle after about 6283 calls, which
            // is roughly 105 seconds at 60 frames per second.
            elapsedTime = tickCounter * 0.001f;

            float mainColor = 0.7f;
            float modifier = 0.1f;

            // Red and green stay within 0.7 ± 0.05 and blue within 0.9 ± 0.1, so no channel leaves
            // the 0 to 1 range.
            backgroundColor = new Color(mainColor + (float)(Math.Sin(elapsedTime) * modifier / 2) , 
                                        mainColor + (float)(Math.Sin(2 * elapsedTime) * modifier / 2), 
                                        mainColor + 0.2f + (float)(Math.Sin(3 * elapsedTime) * modifier),1);

            // Stars move opposite to the change in position. Outside gameplay they drift up 2
            // pixels per call, which a layer factor of 0.9 turns into 1.8 pixels.
            Vector2 movement = -1 * (position - lastPosition);
            if (!WorldRules.gameplayScreenActive)
                movement = new Vector2(0, -2);

            Rectangle fullscreenRectangle = new Rectangle(0, 0,
                                                          graphicsDevice.Viewport.Width,
                                                          graphicsDevice.Viewport.Height);

            // Erase bg from last update
            spriteBatch.Begin();
            // Filling the whole viewport covers everything drawn in the previous frame.
            spriteBatch.Draw(starTexture, fullscreenRectangle, backgroundColor);
            spriteBatch.End();

            // Draw nebulous clouds
            cloudEffectPosition.SetValue(Vector2.Zero);

            // The clouds pass through the Clouds effect with non-premultiplied blending.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, cloudEffect);

            // Four stripe sprites at scale 4, rotated close to ±1.58 radians, sway sideways by up
            // to 200, 150, 100 and 150 pixels at different rates.
            spriteBatch.Draw(cloudTexture, new Vector2(fullscreenRectangle.Center.X + 200 * (float)Math.Sin(elapsedTime * 20), fullscreenRectangle.Center.Y),
                   null, Color.White, -1.58f + modifier * (float)Math.Sin(elapsedTime), new Vector2(cloudTexture.Width / 2, cloudTexture.Height / 2), 4, SpriteEffects.None, 1);
            spriteBatch.Draw(cloudTexture, new Vector2(fullscreenRectangle.Center.X - 150 * (float)Math.Sin(elapsedTime * 30), fullscreenRectangle.Center.Y),
                   null, Color.White, 1.58f - (2 * modifier) * (float)Math.Sin(elapsedTime), new Vector2(cloudTexture.Width / 2, cloudTexture.Height / 2), 4, SpriteEffects.None, 1);
            spriteBatch.Draw(cloudTexture, new Vector2(fullscreenRectangle.Center.X + 100 * (float)Math.Sin(elapsedTime * 10), fullscreenRectangle.Center.Y),
                   null, Color.White, 1.48f - (2 * modifier) * (float)Math.Sin(elapsedTime), new Vector2(cloudTexture.Width / 2, cloudTexture.Height / 2), 4, SpriteEffects.None, 1);
            spriteBatch.Draw(cloudTexture, new Vector2(fullscreenRectangle.Center.X - 150 * (float)Math.Sin(elapsedTime * 15), fullscreenRectangle.Center.Y),
           null, Color.White, -1.68f - (2 * modifier) * (float)Math.Sin(elapsedTime), new Vector2(cloudTexture.Width / 2, cloudTexture.Height / 2), 4, SpriteEffects.None, 1);
            spriteBatch.End();

            // On a jump, the stars are re-scattered, and neither the stars nor BGPane are drawn on
            // this call.
            if (movement.Length() > maximumMovementPerUpdate)
            {
                Reset(position);
            }
            else
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

                // Move and draw the stars
                for (int i = 0; i < stars.Length; i++)
                {
                    // Star i belongs to layer i % 8, which sets its speed and colour. With 256
                    // stars, each layer holds 32.
                    int scaleMod = i % movementFactors.Length;
                    stars[i] += movement * movementFactors[scaleMod];

                    int snowflakeWidth = snowflakeTexture[i % 7].Width;
                    int snowflakeHeight = snowflakeTexture[i % 7].Height;
                    // The drawn size shrinks with the layer number, for example 90 / 3 = 30 pixels
                    // on layer 3; layer 0 is drawn at layer 1's size.
                    snowflakeWidth = (int)(SnowflakeSize / Math.Max(scaleMod, 1));
                    snowflakeHeight = (int)(SnowflakeSize / Math.Max(scaleMod, 1));

                    // A star that leaves one edge re-enters at the opposite edge, at a random
                    // point along it. The size margin keeps the sprite fully off-screen before it
                    // wraps.
                    if (stars[i].X < fullscreenRectangle.X - snowflakeWidth)
                    {
                        stars[i].X = fullscreenRectangle.X + fullscreenRectangle.Width;
                        stars[i].Y = fullscreenRectangle.Y + RandomMath.Random.Next(fullscreenRectangle.Height);
                    }
                    if (stars[i].X > fullscreenRectangle.X + fullscreenRectangle.Width + snowflakeWidth)
                    {
                        stars[i].X = fullscreenRectangle.X - snowflakeWidth;
                        stars[i].Y = fullscreenRectangle.Y + RandomMath.Random.Next(fullscreenRectangle.Height);
                    }
                    if (stars[i].Y < fullscreenRectangle.Y - snowflakeHeight)
                    {
                        stars[i].X = fullscreenRectangle.X + RandomMath.Random.Next(fullscreenRectangle.Width);
                        stars[i].Y = fullscreenRectangle.Y + fullscreenRectangle.Height + snowflakeHeight;
                    }
                    if (stars[i].Y > fullscreenRectangle.Y + graphicsDevice.Viewport.Height + snowflakeHeight)
                    {
                        stars[i].X = fullscreenRectangle.X + RandomMath.Random.Next(fullscreenRectangle.Width);
                        stars[i].Y = fullscreenRectangle.Y - snowflakeHeight;
                    }
                    float rotation = (float)Math.Sin(2 * Math.PI * elapsedTime + (float)i) / 30;
                    rotation = (float)Math.PI;
                    drawCharacter = true;

                    // Outside gameplay, each star is drawn as a clear bubble, a sphere at 70%
                    // alpha, then the clear bubble again unrotated. Deferred mode draws in call
                    // order and ignores layer depth.
                    if (!WorldRules.gameplayScreenActive)
                    {
                        if (drawCharacter)
                        spriteBatch.Draw(snowflakeFGTexture[i % 7], new Rectangle((int)stars[i].X, (int)stars[i].Y,
                                                                                snowflakeWidth,
                                                                                snowflakeHeight), null, layerColors[scaleMod], i % 2== 0? rotation * i : rotation * (-1) * i, new Vector2(snowflakeFGTexture[i % 7].Width / 2, snowflakeFGTexture[i % 7].Height / 2), SpriteEffects.None, (1.0f) / Math.Max(scaleMod, 1));
                        
                        rotation = 0;
                        spriteBatch.Draw(snowflakeTexture[i % 7], new Rectangle((int)stars[i].X, (int)stars[i].Y,
                                                                                snowflakeWidth,
                                                                                snowflakeHeight), null, layerColors[scaleMod] * 0.7f, 0, new Vector2(snowflakeTexture[i % 7].Width / 2, snowflakeTexture[i % 7].Height / 2), SpriteEffects.None, (1.0f) / Math.Max(scaleMod, 1));
                        
                        if (drawCharacter)
                            spriteBatch.Draw(snowflakeFGTexture[i % 7], new Rectangle((int)stars[i].X, (int)stars[i].Y,
                                                                                    snowflakeWidth,
                                                                                    snowflakeHeight), null, layerColors[scaleMod], i % 2 == 0 ? rotation * i : rotation * (-1) * i, new Vector2(snowflakeFGTexture[i % 7].Width / 2, snowflakeFGTexture[i % 7].Height / 2), SpriteEffects.None, (1.0f) / Math.Max(scaleMod, 1));
                        
                    }
                    else 
                        spriteBatch.Draw(starTexture, new Rectangle((int)stars[i].X, (int)stars[i].Y, starSize,
                                                                                starSize), layerColors[scaleMod]);
                }

                spriteBatch.End();

                // Extra Background pane - overwrite if not in gameplay mode
                if (!WorldRules.gameplayScreenActive)
                {
                    spriteBatch.Begin();
                    // Outside gameplay, the pane is drawn over the whole screen after the bubbles.
                    spriteBatch.Draw(BGPane, fullscreenRectangle, Color.White);
                    spriteBatch.End();
                }
            }
        }


        #region IDisposable


        /// <summary>
        /// Finalizer
        /// </summary>
        ~Starfield()
        {
            // Passing false skips the managed graphics objects during finalization.
            Dispose(false);
        }


        /// <summary>
        /// Disposes the Starfield resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed only after the resources have been released.
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Disposes the Starfield resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    if (starTexture != null)
                    {
                        starTexture.Dispose();
                        starTexture = null;
                    }

                    if (spriteBatch != null)
                    {
                        spriteBatch.Dispose();
                        spriteBatch = null;
                    }
                }
            }
        }


        #endregion
    }
}
