#region File Description
//-----------------------------------------------------------------------------
// LaserProjectile.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// A laser shot, fired by a ship in a direction.
    /// </summary>
    public class LaserProjectile : GameplayObject
    {
        #region Fields

        /// <summary>
        /// The ship that fired the shot.
        /// </summary>
        private Ship owner;

        /// <summary>
        /// The direction the shot flies in.
        /// </summary>
        public Vector2 Direction;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new laser shot.
        /// </summary>
        public LaserProjectile(Ship owner, Vector2 direction)
        {
            this.owner = owner;
            Direction = direction;
        }

        /// <summary>
        /// Places the shot at its owner, where it starts.
        /// </summary>
        public void Initialize()
        {
            Position = owner.Position;
        }

        #endregion
    }
}
