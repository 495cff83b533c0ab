// Compile-only skeleton of the combat classes (issue 7); replaced by the real classes.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    public class GameplayObject { public Vector2 Position; }
    public class Ship : GameplayObject
    {
        public float BaubleCount; public bool IsArtificial; public int UniqueIndex; public int WeaponIndex;
        public List<LaserProjectile> Projectiles = new List<LaserProjectile>();
        public Weapon Weapon;
        public void TriggerPFX(Vector2 position, int type) { }
    }
    public abstract class PowerUp : GameplayObject
    {
        protected PowerUp(ParticleEffectType particleEffectType) { }
        public abstract void Draw(float elapsedTime, SpriteBatch spriteBatch);
        protected void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite, Rectangle? sourceRectangle) { }
        protected void Draw(float elapsedTime, SpriteBatch spriteBatch, Texture2D sprite, Rectangle? sourceRectangle, Color color) { }
        public virtual bool Touch(GameplayObject target) { return true; }
    }
    public abstract class Weapon
    {
        protected Ship owner; protected float fireDelay; protected string fireSoundEffect;
        protected Weapon(Ship owner) { this.owner = owner; }
        protected abstract void CreateProjectiles(Vector2 direction);
    }
    public class GhostWeapon : Weapon { public GhostWeapon(Ship owner) : base(owner) { } protected override void CreateProjectiles(Vector2 direction) { } }
    public class ThreeWayLaserWeapon : Weapon { public ThreeWayLaserWeapon(Ship owner) : base(owner) { } protected override void CreateProjectiles(Vector2 direction) { } }
    public class LaserProjectile : GameplayObject { public LaserProjectile(Ship owner, Vector2 direction) { } public void Initialize() { } }
    public class Behavior { protected Ship shipOBJ; protected Behavior(Ship ship) { shipOBJ = ship; } }
    public class Bauble { public Vector2 Position; public float Radius; public float Mass; }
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
