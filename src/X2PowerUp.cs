/*
 * Implements a power-up whose touch doubles a ship's BaubleCount, capped at five, and plays a
 * pickup sound only for ships that are not artificial. One static texture serves every instance:
 * LoadContent sets it and UnloadContent clears it to null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// Power-up that doubles the ship's bauble count, up to five
    /// </summary>
    public class X2PowerUp : PowerUp
    {
        private static Texture2D texture;

        public X2PowerUp()
            :
            base(ParticleEffectType.ShipUpgradeParticlePoints)
        {
        }

        public override void Draw(float elapsedTime, SpriteBatch spriteBatch)
        {
            this.Draw(elapsedTime, spriteBatch, texture, null);

        }

        public override bool Touch(GameplayObject target)
        {
            Ship ship = target as Ship;
            if (ship != null)
            {
                // Doubling comes before the cap: 2 becomes 4, 3 becomes 5 rather than 6, and 0
                // stays 0.
                ship.BaubleCount = Math.Min((ship.BaubleCount * 2), 5);
                if (!ship.IsArtificial)
                    AudioManager.PlaySoundEffect(@"PICKUP_WeaponBoost");
            }

            // The base Touch result is returned for every target, whether or not it is a ship.
            return base.Touch(target);
        }

        //-------------------------------------------------------------
        // Content Management

        public static void LoadContent(ContentManager contentManager)
        {
            if (contentManager == null)
            {
                throw new ArgumentNullException("contentManager");
            }
            X2PowerUp.texture = contentManager.Load<Texture2D>("Textures/Powerups/powerupXX2");
        }

        public static void UnloadContent()
        {
            X2PowerUp.texture = null;
        }
    }
}
