#region File Description
//-----------------------------------------------------------------------------
// Weapon.cs
//-----------------------------------------------------------------------------
#endregion

using System;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// Base of the weapons a ship fires. A weapon fires at most once per fireDelay seconds.
    /// </summary>
    public abstract class Weapon
    {
        #region Fields

        /// <summary>
        /// The ship that fires the weapon.
        /// </summary>
        protected Ship owner;

        /// <summary>
        /// The seconds that must pass between two shots.
        /// </summary>
        protected float fireDelay;

        /// <summary>
        /// The name of the sound played for each shot.
        /// </summary>
        protected string fireSoundEffect;

        /// <summary>
        /// Seconds left before the weapon may fire again.
        /// </summary>
        private float timeToNextFire = 0f;

        #endregion

        #region Initialization

        protected Weapon(Ship owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
        }

        #endregion

        #region Update and Fire

        /// <summary>
        /// Counts down the time to the next shot.
        /// </summary>
        /// <param name="elapsedTime">Seconds since the last update.</param>
        public void Update(float elapsedTime)
        {
            if (timeToNextFire > 0f)
            {
                timeToNextFire = Math.Max(timeToNextFire - elapsedTime, 0f);
            }
        }

        /// <summary>
        /// Fires the weapon, unless it fired less than fireDelay seconds ago: creates the
        /// projectiles and plays the fire sound at the ship.
        /// </summary>
        /// <param name="direction">The direction to fire in.</param>
        public void Fire(Vector2 direction)
        {
            if (timeToNextFire > 0f)
            {
                return;
            }
            timeToNextFire = fireDelay;

            CreateProjectiles(direction);
            AudioManager.PlaySoundEffect(fireSoundEffect, owner.Position);
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Create the projectile(s) for this weapon, spending the owner's bauble energy.
        /// </summary>
        /// <param name="direction">
        /// A vector that indicates the direction the weapon should fire.
        /// </param>
        protected abstract void CreateProjectiles(Vector2 direction);

        #endregion
    }
}
