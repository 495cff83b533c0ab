using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// The texture is static, so LoadContent must be called before any instance is drawn.
    /// </summary>
    public class ThreeWayLaserPowerUp : PowerUp
    {

        // Texture object shared by all instances of this class.
        private static Texture2D texture;

        /// <summary>
        /// Constructs a new powerup.
        /// </summary>
        public ThreeWayLaserPowerUp()
            : base(ParticleEffectType.PowerUpCollectedThreeWayLaser)
        {
        }


        /// <summary>
        /// Draws the powerup.
        /// </summary>
        public override void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            base.Draw(elapsedTime, spriteBatch, texture, null, Color.White);
        }

        public override bool Touch(GameplayObject target)
        {
            Ship ship = target as Ship;
            if (ship != null)
            {
                // Any ship that touches the pickup gets the new weapon, artificial ones included.
                // Only non-artificial ships play the sound.
                ship.Weapon = new ThreeWayLaserWeapon(ship);
                if (!ship.IsArtificial)
                    AudioManager.PlaySoundEffect("PICKUP_ThreeWayLasers");
            }

            // The base result is returned whatever the target's type.
            return base.Touch(target);
        }

        /// <summary>
        /// Loads the powerup's graphics content.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
            {
                throw new ArgumentNullException("contentManager");
            }

            texture = contentManager.Load<Texture2D>("Textures/Powerups/powerupThreeWayLaser");
        }


        /// <summary>
        /// Unloads the powerup's graphics content.
        /// </summary>
        public static void UnloadContent()
        {
            // The reference is only dropped, because the ContentManager owns the texture.
            texture = null;
        }
    }
}
