#region File Description
//-----------------------------------------------------------------------------
// LaserWeapon.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DalvaVo
{
    /// <summary>
    /// A weapon that fires a single projectile down the middle of the player's
    /// ship.
    /// </summary>
    public class LaserWeapon : Weapon
    {
        #region Initialization

        /// <summary>
        /// Private, so DoubleLaserWeapon's own constant does not change this class's cost.
        /// </summary>
        private const int projectiles_fired = 1;

        /// <summary>
        /// Constructs a new gun object.
        /// </summary>
        /// <param name="owner">
        /// A reference to the player's ship object that fires the weapon.
        /// </param>
        public LaserWeapon(Ship owner) : base(owner)
        {
            // Derived weapons call this constructor first, so they must overwrite the index, delay
            // and sound after it.
            owner.WeaponIndex = 0;
            fireDelay = 0.15f;

            int index = 0;

            // Counts from 3 up to just below 6 pick sounds 1-3. A count such as 2.5 truncates to
            // index -1 and uses the default sound.
            if (owner.BaubleCount > 2)
                index = (int)owner.BaubleCount - 3;

            switch (index)
            {
                case 0:
                    fireSoundEffect = WorldRules.laser1Sound;
                    break;

                case 1:
                    fireSoundEffect = WorldRules.laser2Sound;
                    break;

                case 2:
                    fireSoundEffect = WorldRules.laser3Sound;
                    break;

                default:
                    fireSoundEffect = WorldRules.laser1Sound;
                    break;
            }
        }
        #endregion

        #region Abstract Method Implementations

       

        /// <summary>
        /// Create the projectile(s) for this weapon.
        /// </summary>
        /// <param name="direction">
        /// A vector that indicates the direction the weapon should fire.
        /// </param>
        protected override void CreateProjectiles(Vector2 direction)
        {

            // The cost grows with stored energy. With a depletion of 0.05 and a count of 4, one
            // shot removes 0.25. The result is clamped at zero.
            owner.BaubleCount -= WorldRules.laserEnergyDepletion * (owner.BaubleCount + 1) * projectiles_fired;
            if (owner.BaubleCount < 0)
                owner.BaubleCount = 0;

            LaserProjectile newLaser = new LaserProjectile(owner, direction);
            newLaser.Initialize();
            owner.Projectiles.Add(newLaser);
        }

        #endregion
    }
}
