#region File Description
//-----------------------------------------------------------------------------
// AStar.cs
//-----------------------------------------------------------------------------
#endregion

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// Finds paths over mesh nodes with the A* search. A step between two neighbors costs the
    /// distance between their centres; the heuristic estimates the cost left to the goal.
    /// </summary>
    public class AStar
    {
        private IPathHeuristic heuristic;

        public AStar(IPathHeuristic heuristic)
        {
            if (heuristic == null)
            {
                throw new ArgumentNullException("heuristic");
            }
            this.heuristic = heuristic;
        }

        /// <summary>
        /// Finds a path from start to goal.
        /// </summary>
        /// <returns>The nodes from start to goal, both included, or null if there is no path.</returns>
        public List<MeshNode> FindPath(MeshNode start, MeshNode goal)
        {
            // Cost from start, and cost from start plus the estimate left, of each node reached.
            Dictionary<MeshNode, float> costSoFar = new Dictionary<MeshNode, float>();
            Dictionary<MeshNode, float> estimatedTotal = new Dictionary<MeshNode, float>();
            Dictionary<MeshNode, MeshNode> cameFrom = new Dictionary<MeshNode, MeshNode>();
            List<MeshNode> open = new List<MeshNode>();

            costSoFar[start] = 0f;
            estimatedTotal[start] = heuristic.EstimatePathCost(start.Center, goal.Center);
            open.Add(start);

            while (open.Count > 0)
            {
                // Expand the open node with the lowest estimated total.
                MeshNode current = open[0];
                for (int i = 1; i < open.Count; i++)
                {
                    if (estimatedTotal[open[i]] < estimatedTotal[current])
                    {
                        current = open[i];
                    }
                }

                if (current == goal)
                {
                    List<MeshNode> path = new List<MeshNode>();
                    for (MeshNode node = goal; node != start; node = cameFrom[node])
                    {
                        path.Add(node);
                    }
                    path.Add(start);
                    path.Reverse();
                    return path;
                }
                open.Remove(current);

                for (int i = 0; i < current.Neighbors.Count; i++)
                {
                    MeshNode neighbor = current.Neighbors[i];
                    float cost = costSoFar[current] + Vector2.Distance(current.Center, neighbor.Center);
                    float known;
                    if (costSoFar.TryGetValue(neighbor, out known) && known <= cost)
                    {
                        continue;
                    }

                    costSoFar[neighbor] = cost;
                    estimatedTotal[neighbor] = cost + heuristic.EstimatePathCost(neighbor.Center, goal.Center);
                    cameFrom[neighbor] = current;
                    if (!open.Contains(neighbor))
                    {
                        open.Add(neighbor);
                    }
                }
            }

            return null;
        }
    }
}
