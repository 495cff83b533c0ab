#region File Description
//-----------------------------------------------------------------------------
// NavigationMesh.cs
//-----------------------------------------------------------------------------
#endregion

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The walkable area of the world, cut into a grid of rectangular nodes; each node is linked
    /// to the nodes left, right, above and below it.
    /// </summary>
    public class NavigationMesh
    {
        #region Fields

        /// <summary>
        /// The nodes, row by row; a node's Index is its place in this list.
        /// </summary>
        public List<MeshNode> Meshes = new List<MeshNode>();

        #endregion

        #region Initialization

        /// <summary>
        /// Cuts the area into columns x rows nodes.
        /// </summary>
        public NavigationMesh(Rectangle area, int columns, int rows)
        {
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    int left = area.X + area.Width * column / columns;
                    int top = area.Y + area.Height * row / rows;
                    int right = area.X + area.Width * (column + 1) / columns;
                    int bottom = area.Y + area.Height * (row + 1) / rows;
                    MeshNode node = new MeshNode(Meshes.Count,
                        new Rectangle(left, top, right - left, bottom - top));

                    // Link to the nodes already made: the one on the left and the one above.
                    if (column > 0)
                    {
                        Link(node, Meshes[Meshes.Count - 1],
                            new Vector2(left, top), new Vector2(left, bottom));
                    }
                    if (row > 0)
                    {
                        Link(node, Meshes[Meshes.Count - columns],
                            new Vector2(left, top), new Vector2(right, top));
                    }
                    Meshes.Add(node);
                }
            }
        }

        /// <summary>
        /// Makes two nodes neighbors across the edge from start to end.
        /// </summary>
        private static void Link(MeshNode a, MeshNode b, Vector2 start, Vector2 end)
        {
            a.Neighbors.Add(b);
            a.Boundaries.Add(new MeshBoundary(start, end));
            b.Neighbors.Add(a);
            b.Boundaries.Add(new MeshBoundary(start, end));
        }

        #endregion

        #region Queries

        /// <summary>
        /// The node whose area holds the position, or null outside the mesh.
        /// </summary>
        public MeshNode FindEnclosingMeshNode(Vector2 position)
        {
            for (int i = 0; i < Meshes.Count; i++)
            {
                if (Meshes[i].Bounds.Contains(position))
                {
                    return Meshes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The node whose area holds the position; outside the mesh, the node whose centre is
        /// nearest. Goals may lie off the mesh, on its edge for instance.
        /// </summary>
        public MeshNode FindEnclosingOrNearestMeshNode(Vector2 position)
        {
            MeshNode enclosing = FindEnclosingMeshNode(position);
            if (enclosing != null)
            {
                return enclosing;
            }

            MeshNode nearest = null;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < Meshes.Count; i++)
            {
                float distance = Vector2.DistanceSquared(Meshes[i].Center, position);
                if (distance < nearestDistance)
                {
                    nearest = Meshes[i];
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        #endregion
    }
}
