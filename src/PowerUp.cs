#region File Description
//-----------------------------------------------------------------------------
// PowerUp.cs
//-----------------------------------------------------------------------------
#endregion

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// Base of the power-ups a ship collects by touching them. A collected power-up is used up:
    /// it leaves World.powerUps and triggers its particle effect.
    /// </summary>
    public abstract class PowerUp : GameplayObject
    {
        #region Fields

        /// <summary>
        /// The particle effect triggered when the power-up is collected.
        /// </summary>
        private ParticleEffectType particleEffectType;

        #endregion

        #region Initialization

        protected PowerUp(ParticleEffectType particleEffectType)
        {
            this.particleEffectType = particleEffectType;
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws the power-up.
        /// </summary>
        public abstract void Draw(float elapsedTime, SpriteBatch spriteBatch);

        /// <summary>
        /// Draws the sprite centred on the power-up's position, untinted.
        /// </summary>
        protected void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite,
            Rectangle? sourceRectangle)
        {
            Draw(elapsedTime, spriteBatch, sprite, sourceRectangle, Color.White);
        }

        /// <summary>
        /// Draws the sprite centred on the power-up's position. A sprite that is not loaded yet
        /// draws nothing.
        /// </summary>
        protected void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite,
            Rectangle? sourceRectangle, Color color)
        {
            if (spriteBatch == null || sprite == null)
            {
                return;
            }

            Rectangle source = sourceRectangle ?? sprite.Bounds;
            Vector2 origin = new Vector2(source.Width / 2f, source.Height / 2f);
            spriteBatch.Draw(sprite, Position, source, color, 0f, origin, 1f,
                SpriteEffects.None, 0f);
        }

        #endregion

        #region Collision Handling

        /// <summary>
        /// Uses the power-up up when a ship touches it: it leaves World.powerUps and its
        /// particle effect is triggered at its position.
        /// </summary>
        /// <param name="target">The object touching the power-up.</param>
        /// <returns>true if the power-up was used up, false otherwise</returns>
        public virtual bool Touch(GameplayObject target)
        {
            if (!(target is Ship))
            {
                return false;
            }

            int slot = Array.IndexOf(World.powerUps, this);
            if (slot >= 0)
            {
                World.powerUps[slot] = null;
            }
            TriggerParticleEffect(particleEffectType, Position);
            return true;
        }

        #endregion
    }
}
