using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// Steers one ship over the navigation mesh using the shared all-pairs path table in
    /// WorldRules, handing out one boundary midpoint at a time as the next subgoal.
    /// </summary>
    class PathPlanner
    {
        private World world;
        private Ship entity;
        private AStar pathFinder;
        private List<MeshNode> plannedPath;

        public bool IsGoalDefined { get; private set; }
        public Vector2 Goal { get; private set; }
        public Vector2 SubGoal { get; private set; }

        private static Func<float, float, float> mul;
        private Random random = new Random();

        public PathPlanner(Ship entity, World world)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");
            if (world == null)
                throw new ArgumentNullException("world");

            this.world = world;
            this.entity = entity;

            // The A* heuristic wraps the obstacle-density heuristic in a Euclidean one, combined
            // by the (a, b) => a * b / 2f function; with a = 10 and b = 4 that gives 20.
            IPathHeuristic heuristics = new EuclideanPathHeuristic(new ObstaclesDensityPathHeuristic(world), (a, b) => a * b / 2f);
            pathFinder = new AStar(heuristics);

            // The table is static and shared, so only the first planner pays for the N x N search;
            // with 30 mesh nodes that is 900 FindPath calls, and later planners reuse the result.
            if (WorldRules.PlannedPathsAssigned == false)
            {
                for (int k = 0; k < world.NavigationMesh.Meshes.Count; k++)
                {
                    for (int l = 0; l < world.NavigationMesh.Meshes.Count; l++)
                    {
                        // Rows are indexed by the from-node's Index and columns by the to-node's
                        // Index, so every mesh Index must lie inside the PlannedPaths bounds.
                        WorldRules.PlannedPaths[world.NavigationMesh.Meshes[k].Index, world.NavigationMesh.Meshes[l].Index] =
                        pathFinder.FindPath(world.NavigationMesh.Meshes[k], world.NavigationMesh.Meshes[l]);
                    }
                }
                WorldRules.PlannedPathsAssigned = true;
            }
        }

        public void SetGoal(Vector2 goal)
        {
            Goal = goal;
            IsGoalDefined = true;
            PlanPathToGoal();

        }
        public void SetRandomGoal(Vector2 currentPosition)
        {
            // The goal is the midpoint of the first boundary of the enclosing node's first
            // neighbor, so the choice is always the same for a given node; a node with no
            // neighbors or boundaries throws here.
            Goal = world.NavigationMesh.FindEnclosingMeshNode(currentPosition).Neighbors[0].Boundaries[0].MidPoint;
            IsGoalDefined = true;
            PlanPathToGoal();

        }
        public void SetGoalByShipIndex(int botShipUniqueID)
        {
            // The ID is used directly as an index into Meshes, so it must be smaller than the mesh
            // count.
            Goal = world.NavigationMesh.Meshes[botShipUniqueID].Boundaries[0].MidPoint;
            IsGoalDefined = true;
            PlanPathToGoal();

        }
        public void CancelGoal()
        {
            IsGoalDefined = false;
            Goal = Vector2.Zero;
        }

        /// <summary>
        /// Looks up a path from the cache instead of searching; a missing cached path cancels the
        /// goal.
        /// </summary>
        private void PlanPathToGoal()
        {
            int startIndex;
            int goalIndex;


            // The lookup below reads the row of the ship's node and the column of the goal's
            // node.
            goalIndex = world.NavigationMesh.FindEnclosingOrNearestMeshNode(Goal).Index;
           startIndex = world.NavigationMesh.FindEnclosingMeshNode(entity.Position).Index;

            if (startIndex != goalIndex)
            {

                // A null entry means the cache holds no route between these nodes, and the goal is
                // dropped.
                plannedPath =  WorldRules.PlannedPaths[startIndex, goalIndex];
                if (plannedPath == null)
                {
                    CancelGoal();
                }
                else
                    plannedPath = new List<MeshNode>(plannedPath);
            }
            else
            {
                plannedPath = null;
                // No path needed
                SubGoal = Goal;
                // Moves the shared random-goal index forward by one and wraps at the mesh count;
                // with 12 nodes, 11 becomes 0.
                WorldRules.RandomPathGoalIndex = (WorldRules.RandomPathGoalIndex + 1) % world.NavigationMesh.Meshes.Count;
            }
        }
        /// <summary>
        /// Returns the next point to steer toward and moves the path forward as the ship goes from
        /// node to node.
        /// </summary>
        public Vector2 GetSubGoal()
        {

            // Return the goal directly if no path is planned to the goal
            if (plannedPath == null || plannedPath.Count == 0)
            {
                return SubGoal;
            }

            // Check if entity has line of sight to goal (greatly improves path a bit)
            if (world.IsInLineOfSight(entity.Position, Goal))
            {
                SubGoal = Goal;
                plannedPath = null;
                return Goal;
            }

            // Otherwise, get node that represents our current position
            MeshNode closestNode = world.NavigationMesh.FindEnclosingMeshNode(entity.Position);

            // Check if we have followed the planned path off-track. If so, plan path again
            // Off-track if: Current node is not in the list of planned nodes
            int closestNodeIndexInPath = -1;
            // Only the first match counts, so if a node appeared twice the earlier place in the
            // path would be used.
            for (int i = 0; i < plannedPath.Count; i++)
            {
                if (plannedPath[i].Equals(closestNode))
                {
                    closestNodeIndexInPath = i;
                    break;
                }
            }
            // When the ship has left every planned node, it replans from its current node.
            if (closestNodeIndexInPath == -1)
            {
                PlanPathToGoal();
                return SubGoal;
            }

            // Check if we have reached the goal
            if (closestNodeIndexInPath == plannedPath.Count - 1)
            {
                SubGoal = Goal;
                plannedPath = null;
                return SubGoal;
            }

            // Otherwise, find the next node along the planned path, and use the edge to this node to find the next subgoal
            // Since one neighbor will be the current node, this means pick a different one (i.e. index + 1)
            MeshNode nextNode = plannedPath[closestNodeIndexInPath + 1];
            // Boundaries are taken to line up with Neighbors by index; if the current node is not
            // among nextNode's neighbors, boundary 0 is used.
            int closestNodeIndexInNeighbors = 0;
            for (int i = 0; i < nextNode.Neighbors.Count; i++)
            {
                if (nextNode.Neighbors[i].Equals(closestNode))
                {
                    closestNodeIndexInNeighbors = i;
                    break;
                    
                }
            }

            Vector2 nextSubGoal = nextNode.Boundaries[closestNodeIndexInNeighbors].MidPoint;

            // Cut off the 'traversed' part of the path
            if (closestNodeIndexInPath > 0)
                plannedPath.RemoveRange(0, closestNodeIndexInPath + 1);

            // return next subgoal
            SubGoal = nextSubGoal;
            return SubGoal;
        }
    }
}
