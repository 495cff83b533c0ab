#region File Description
//-----------------------------------------------------------------------------
// Bauble.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// A round obstacle floating in the world.
    /// </summary>
    public class Bauble
    {
        public Vector2 Position;
        public float Radius;
        public float Mass;
    }
}
