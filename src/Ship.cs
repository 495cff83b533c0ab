#region File Description
//-----------------------------------------------------------------------------
// Ship.cs
//-----------------------------------------------------------------------------
#endregion

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// A ship: it carries a weapon, the baubles that power it and the projectiles it has fired.
    /// </summary>
    public class Ship : GameplayObject
    {
        #region Fields

        /// <summary>
        /// The stored bauble energy; every shot spends some of it.
        /// </summary>
        public float BaubleCount;

        /// <summary>
        /// True for a ship steered by the computer.
        /// </summary>
        public bool IsArtificial;

        /// <summary>
        /// A number that tells this ship from the others.
        /// </summary>
        public int UniqueIndex;

        /// <summary>
        /// The weapon that fires, and its index (set by the weapon's constructor).
        /// </summary>
        public Weapon Weapon;
        public int WeaponIndex;

        /// <summary>
        /// The projectiles fired by this ship.
        /// </summary>
        public List<LaserProjectile> Projectiles = new List<LaserProjectile>();

        #endregion

        #region Particle Effects

        /// <summary>
        /// Triggers a particle effect at the position; type is a ParticleEffectType value.
        /// </summary>
        public void TriggerPFX(Vector2 position, int type)
        {
            TriggerParticleEffect((ParticleEffectType)type, position);
        }

        #endregion
    }
}
