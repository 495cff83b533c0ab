#region File Description
//-----------------------------------------------------------------------------
// GhostWeapon.cs
//-----------------------------------------------------------------------------
#endregion

namespace DalvaVo
{
    /// <summary>
    /// The weapon of the ghost power-up: a single laser down the middle of the ship, fired
    /// more often than the plain laser.
    /// </summary>
    public class GhostWeapon : LaserWeapon
    {
        #region Initialization

        /// <summary>
        /// Constructs a new gun object.
        /// </summary>
        /// <param name="owner">
        /// A reference to the player's ship object that fires the weapon.
        /// </param>
        public GhostWeapon(Ship owner) : base(owner)
        {
            // Overrides the index and delay set by the LaserWeapon constructor. The fire sound
            // chosen there is kept.
            owner.WeaponIndex = 5;
            owner.TriggerPFX(owner.Position, 0);
            fireDelay = 0.1f;
        }

        #endregion
    }
}
