#region File Description
//-----------------------------------------------------------------------------
// TurboBoostWeapon.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// A weapon that fires a single projectile down the middle of the player's
    /// ship.
    /// </summary>
    public class TurboBoostWeapon : Weapon
    {
        #region Initialization

        /// <summary>
        /// One shot per fire. This scales the energy cost in CreateProjectiles.
        /// </summary>
        private const int projectiles_fired = 1;

        
        /// <summary>
        /// Constructs a new gun object.
        /// </summary>
        /// <param name="owner">
        /// A reference to the player's ship object that fires the weapon.
        /// </param>
        public TurboBoostWeapon(Ship owner) : base(owner)
        {
            owner.WeaponIndex = 7;
            owner.TriggerPFX(owner.Position,0);
            // Fires more often than the plain laser's 0.15.
            fireDelay = 0.12f;

            int index = 0;

            // Counts from 3 up to just below 6 pick sounds 1-3. Lower or higher counts use the
            // default. A count between 2.99999 and 3 truncates to index -1, which also uses the
            // default.
            if (owner.BaubleCount > 2.99999f)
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
            // The cost grows with stored energy. With a depletion of 0.05 and a count of 3, one
            // shot removes 0.2. The result is clamped so it never goes below zero.
            owner.BaubleCount -= WorldRules.laserEnergyDepletion * (owner.BaubleCount+1) * projectiles_fired;
		    if( owner.BaubleCount < 0 )
			    owner.BaubleCount = 0;

            LaserProjectile newLaser = new LaserProjectile(owner, direction);
            newLaser.Initialize();
            owner.Projectiles.Add(newLaser);
        }

        #endregion
    }
}
