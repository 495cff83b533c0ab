#region File Description
//-----------------------------------------------------------------------------
// GameplayObject.cs
//-----------------------------------------------------------------------------
#endregion

using System;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// Anything that has a place in the world: ships, power-ups and projectiles.
    /// </summary>
    public class GameplayObject
    {
        #region Fields

        /// <summary>
        /// The position in world coordinates.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Raised for every particle effect triggered in the world, with its type and position;
        /// whoever draws the effects listens.
        /// </summary>
        public static event Action<ParticleEffectType, Vector2> ParticleEffectTriggered;

        #endregion

        #region Particle Effects

        /// <summary>
        /// Triggers a particle effect of the given type at the given position.
        /// </summary>
        protected static void TriggerParticleEffect(ParticleEffectType type, Vector2 position)
        {
            if (ParticleEffectTriggered != null)
            {
                ParticleEffectTriggered(type, position);
            }
        }

        #endregion
    }
}
