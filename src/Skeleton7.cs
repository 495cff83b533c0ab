// Compile-only skeleton of the world, navigation mesh and collision classes (issue 7); replaced by the real classes.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    public class World
    {
        public static Rectangle dimensions = new Rectangle(0, 0, 1280, 720);
        public static Vector2 LocalScreenPosition;
        public static PowerUp[] powerUps = new PowerUp[0];
        public Bauble[] baubles = new Bauble[0];
        public NavigationMesh NavigationMesh;
        public bool IsInLineOfSight(Vector2 from, Vector2 to) { return true; }
    }
    public static class CollisionMath
    {
        public struct CircleLineCollisionResult { }
        public static bool CircleLineCollide(Vector2 center, float radius, Vector2 rectangleStart, Vector2 rectangleEnd, ref CircleLineCollisionResult result) { return false; }
    }
    public class AStar { public AStar(IPathHeuristic heuristic) { } public List<MeshNode> FindPath(MeshNode start, MeshNode goal) { return null; } }
    public class NavigationMesh
    {
        public List<MeshNode> Meshes = new List<MeshNode>();
        public MeshNode FindEnclosingMeshNode(Vector2 position) { return null; }
        public MeshNode FindEnclosingMeshNode2(Vector2 position) { return null; }
    }
    public class MeshNode { public int Index; public List<MeshNode> Neighbors = new List<MeshNode>(); public List<MeshBoundary> Boundaries = new List<MeshBoundary>(); }
    public class MeshBoundary { public Vector2 MidPoint; }
}
