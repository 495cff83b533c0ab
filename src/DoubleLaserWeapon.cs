#region File Description
//-----------------------------------------------------------------------------
// DoubleLaserWeapon.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DalvaVo
{
    /// <summary>
    /// A weapon that fires two projectiles, one from each edge of the player's
    /// ship.
    /// </summary>
    public class DoubleLaserWeapon : LaserWeapon
    {
        #region Constants

        // the distance from the center of the player to each shot.
        const float laserSpread = 8;
        
        /// <summary>
        /// Read only by this class's CreateProjectiles, so each fire costs twice as much as a
        /// single laser shot.
        /// </summary>
        private const int projectiles_fired = 2;

        #endregion

        #region Initialization



        /// <summary>
        /// Constructs a new gun object.
        /// </summary>
        /// <param name="owner">
        /// A reference to the player's ship object that fires the weapon.
        /// </param>
        public DoubleLaserWeapon(Ship owner) : base(owner)
        {
            // Overrides the index and delay set by the LaserWeapon constructor. The fire sound
            // chosen there is kept.
            owner.WeaponIndex = 3;
            owner.TriggerPFX(owner.Position,0);
            fireDelay = 0.2f;
        }

        #endregion

        #region Abstract Method Implementations

        

        /// <summary>
        /// Create the projectiles for this weapon.
        /// </summary>
        /// <param name="direction">
        /// A vector that indicates the direction the weapon should fire.
        /// </param>
        protected override void CreateProjectiles(Vector2 direction)
        {

            // At a depletion of 0.05 and a count of 4, one double shot removes 0.5.
            owner.BaubleCount -= WorldRules.laserEnergyDepletion * (owner.BaubleCount + 1) * projectiles_fired;
            if (owner.BaubleCount < 0)
                owner.BaubleCount = 0;

            // A perpendicular to the firing direction, scaled by 8. For direction (0,-1) the
            // offset is (8,0), so the shots start 8 units either side of the spawn point.
            Vector2 offset =
                Vector2.Multiply(
                    new Vector2(-direction.Y, direction.X),
                    laserSpread);

            LaserProjectile newLaser = new LaserProjectile(owner, direction);
            newLaser.Initialize();
            owner.Projectiles.Add(newLaser);
            // Shifted after Initialize so the offset applies on top of the spawn position. The
            // list holds the same object, so the move still applies.
            newLaser.Position += offset;
            
            newLaser = new LaserProjectile(owner, direction);
            newLaser.Initialize();
            owner.Projectiles.Add(newLaser);
            newLaser.Position -= offset;
        }

        #endregion
    }
}
