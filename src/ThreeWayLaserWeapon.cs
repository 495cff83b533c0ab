#region File Description
//-----------------------------------------------------------------------------
// ThreeWayLaserWeapon.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// A weapon that fires three projectiles: one straight ahead and one to each side of it.
    /// </summary>
    public class ThreeWayLaserWeapon : LaserWeapon
    {
        #region Constants

        /// <summary>
        /// The angle, in radians, between the middle shot and each side shot.
        /// </summary>
        const float laserSpread = 0.25f;

        /// <summary>
        /// Read only by this class's CreateProjectiles, so each fire costs three times as much
        /// as a single laser shot.
        /// </summary>
        private const int projectiles_fired = 3;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new gun object.
        /// </summary>
        /// <param name="owner">
        /// A reference to the player's ship object that fires the weapon.
        /// </param>
        public ThreeWayLaserWeapon(Ship owner) : base(owner)
        {
            // Overrides the index and delay set by the LaserWeapon constructor. The fire sound
            // chosen there is kept.
            owner.WeaponIndex = 4;
            owner.TriggerPFX(owner.Position, 0);
            fireDelay = 0.25f;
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
            owner.BaubleCount -= WorldRules.laserEnergyDepletion * (owner.BaubleCount + 1) * projectiles_fired;
            if (owner.BaubleCount < 0)
                owner.BaubleCount = 0;

            for (int i = -1; i <= 1; i++)
            {
                LaserProjectile newLaser = new LaserProjectile(owner,
                    Vector2.Transform(direction, Matrix.CreateRotationZ(i * laserSpread)));
                newLaser.Initialize();
                owner.Projectiles.Add(newLaser);
            }
        }

        #endregion
    }
}
