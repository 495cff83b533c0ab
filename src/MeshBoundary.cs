#region File Description
//-----------------------------------------------------------------------------
// MeshBoundary.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The edge shared by two neighboring mesh nodes.
    /// </summary>
    public class MeshBoundary
    {
        /// <summary>
        /// The middle of the edge, where a path crosses from one node to the other.
        /// </summary>
        public Vector2 MidPoint;

        public MeshBoundary(Vector2 start, Vector2 end)
        {
            MidPoint = (start + end) / 2f;
        }
    }
}
