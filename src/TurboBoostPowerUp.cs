#region File Description
//-----------------------------------------------------------------------------
// TurboBoostPowerUp.cs
//-----------------------------------------------------------------------------
#endregion

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// TurboBoost power-up that can be collected by the player to get the turbo boost weapon
    /// </summary>
    public class TurboBoostPowerUp : PowerUp
    {
        #region Initialization

        /// <summary>
        /// Texture to draw power-up
        /// </summary>
        static Texture2D texture;

        /// <summary>
        /// Construct a TurboBoost power-up
        /// </summary>
        public TurboBoostPowerUp()
            : base(ParticleEffectType.PowerUpCollectedSpeedBoost)
        {
        }
        
        #endregion

        #region Update and Draw

        /// <summary>
        /// Draw method, to display power-up
        /// </summary>
        /// <param name="elapsedTime">Time elapsed since last call to Draw</param>
        /// <param name="spriteBatch">SpriteBatch object to draw power-up with</param>
        public override void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            // The texture is shared by every instance and stays null until LoadContent has run.
            base.Draw(elapsedTime, spriteBatch, texture, null, Color.White);
        }
        
        #endregion

        #region Collision Handling

        /// <summary>
        /// Touch method, used to add power-up to player (target)
        /// </summary>
        /// <param name="target">Player to give power-up to</param>
        /// <returns>true if updated, false otherwise</returns>
        public override bool Touch(GameplayObject target)
        {
            // Any ship receives the weapon, including artificial ones, but the pickup sound plays
            // only for a non-artificial ship.
            Ship ship = target as Ship;
            if (ship != null)
            {
                // Replaces the current weapon. The new weapon's constructor sets the weapon index
                // and triggers the particle effect.
                ship.Weapon = new TurboBoostWeapon(ship);
                if (!ship.IsArtificial)
                    AudioManager.PlaySoundEffect("PICKUP_TurboBoost");
            }

            // Runs for every target, ship or not, and its result is the return value.
            return base.Touch(target);
        }
        
        #endregion
        #region Content

        /// <summary>
        /// Load method to load texture
        /// </summary>
        /// <param name="contentManager">Content manager to load with</param>
        public static void LoadContent(ContentManager contentManager)
        {
            // Fails fast rather than loading from a null manager.
            if (contentManager == null)
            {
                throw new ArgumentNullException("contentManager");
            }

            texture = contentManager.Load<Texture2D>("Textures/Powerups/powerupTurboBoost");
        }


        /// <summary>
        /// Unload method to unload
        /// </summary>
        public static void UnloadContent()
        {
            // Drops only the static reference. The content manager still owns the texture.
            texture = null;
        }
        
        #endregion
    }
}
