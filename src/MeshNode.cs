#region File Description
//-----------------------------------------------------------------------------
// MeshNode.cs
//-----------------------------------------------------------------------------
#endregion

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// A rectangular node of the navigation mesh. Boundaries[i] is the edge shared with
    /// Neighbors[i].
    /// </summary>
    public class MeshNode
    {
        #region Fields

        /// <summary>
        /// The node's number in its mesh; it indexes WorldRules.PlannedPaths.
        /// </summary>
        public int Index;

        /// <summary>
        /// The area the node covers.
        /// </summary>
        public Rectangle Bounds;

        public List<MeshNode> Neighbors = new List<MeshNode>();
        public List<MeshBoundary> Boundaries = new List<MeshBoundary>();

        #endregion

        #region Initialization

        public MeshNode(int index, Rectangle bounds)
        {
            Index = index;
            Bounds = bounds;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The centre of the node's area.
        /// </summary>
        public Vector2 Center
        {
            get { return new Vector2(Bounds.X + Bounds.Width / 2f, Bounds.Y + Bounds.Height / 2f); }
        }

        #endregion
    }
}
