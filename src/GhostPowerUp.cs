#region File Description
//-----------------------------------------------------------------------------
// GhostPowerUp.cs
//-----------------------------------------------------------------------------
#endregion

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// Ghost power-up that can be collected by the player to get the ghost weapon
    /// </summary>
    public class GhostPowerUp : PowerUp
    {
        #region Initialization

        /// <summary>
        /// Texture to draw power-up
        /// </summary>
        static Texture2D texture;
        #endregion
        
        #region Initialization
                
        /// <summary>
        /// Construct a Ghost power-up
        /// </summary>
        public GhostPowerUp()
            : base(ParticleEffectType.PowerUpCollectedGhost)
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
            base.Draw(elapsedTime, spriteBatch, texture, null,Color.White);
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
            Ship ship = target as Ship;
            // Only a non-artificial ship gets the ghost weapon. Artificial ships keep their weapon
            // but still reach base.Touch.
            if (ship != null && !ship.IsArtificial)
            {
                ship.Weapon = new GhostWeapon(ship);
                if (!ship.IsArtificial)
                    AudioManager.PlaySoundEffect("PICKUP_Ghost");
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

            texture = contentManager.Load<Texture2D>("Textures/Powerups/powerupGhost");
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
