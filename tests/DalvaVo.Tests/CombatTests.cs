/*
 * Unit tests that call the combat classes directly, with no game running: power-ups and ships, a
 * weapon's fire rate, ArmorBehavior's search for power-ups, PathPlanner's sub-goals, AStar and
 * CollisionMath's circle-segment test. Tests that touch World.powerUps first assign the whole
 * array they need, so none depends on what a previous test left there.
 */
using System.Collections.Generic;
using DalvaVo;
using Microsoft.Xna.Framework;
using Xunit;

namespace DalvaVo.Tests
{
    /// <summary>
    /// The combat parts, called as a combat game would call them. They share World's statics, so
    /// they live in one class (xunit runs a class's tests one at a time).
    /// </summary>
    public class CombatTests
    {
        [Fact]
        public void TouchingAPowerUpGivesItsGiftAndUsesItUp()
        {
            // X2 doubles the baubles, so the 2 set here must read 4 afterwards.
            Ship ship = new Ship { BaubleCount = 2 };
            PowerUp threeWay = new ThreeWayLaserPowerUp { Position = new Vector2(10, 20) };
            PowerUp x2 = new X2PowerUp();
            // Touching a power-up must also clear its slot in this array.
            World.powerUps = new PowerUp[] { threeWay, x2 };
            List<ParticleEffectType> effects = new List<ParticleEffectType>();
            System.Action<ParticleEffectType, Vector2> record = (type, position) => effects.Add(type);
            // The event is static; the finally block unsubscribes even when a Touch throws, so no
            // other test records into this list.
            GameplayObject.ParticleEffectTriggered += record;
            try
            {
                Assert.True(threeWay.Touch(ship));
                Assert.True(x2.Touch(ship));
            }
            finally
            {
                GameplayObject.ParticleEffectTriggered -= record;
            }

            Assert.IsType<ThreeWayLaserWeapon>(ship.Weapon);
            Assert.Equal(4f, ship.BaubleCount);
            Assert.Equal(new PowerUp[] { null, null }, World.powerUps);
            Assert.Contains(ParticleEffectType.PowerUpCollectedThreeWayLaser, effects);
            Assert.Contains(ParticleEffectType.ShipUpgradeParticlePoints, effects);
        }

        [Fact]
        public void WeaponFiresAtMostOncePerFireDelay()
        {
            Ship ship = new Ship { BaubleCount = 4, Position = new Vector2(100, 100) };
            Weapon weapon = new ThreeWayLaserWeapon(ship);

            weapon.Fire(-Vector2.UnitY);
            // The second Fire comes before the fire delay has passed and adds no projectiles.
            weapon.Fire(-Vector2.UnitY);

            // Three lasers, spread either side of the aim; 0.05 x (4 + 1) x 3 energy spent.
            Assert.Equal(3, ship.Projectiles.Count);
            Assert.Equal(-Vector2.UnitY, ship.Projectiles[1].Direction);
            Assert.True(ship.Projectiles[0].Direction.X * ship.Projectiles[2].Direction.X < 0);
            Assert.Equal(ship.Position, ship.Projectiles[0].Position);
            // 0.05 x 5 x 3 is 0.75 spent, so the 4 baubles drop to 3.25.
            Assert.Equal(3.25f, ship.BaubleCount, 4);

            // One second of Update lets the weapon fire again, adding a second volley of three.
            weapon.Update(1f);
            weapon.Fire(-Vector2.UnitY);
            Assert.Equal(6, ship.Projectiles.Count);
        }

        [Fact]
        public void ArmorBehaviorFindsAPowerUp()
        {
            PowerUp far = new X2PowerUp { Position = new Vector2(1000, 600) };
            PowerUp near = new GhostPowerUp { Position = new Vector2(110, 100) };
            World.powerUps = new PowerUp[] { far, near };
            ArmorBehavior behavior = new ArmorBehavior(new Ship { Position = new Vector2(100, 100), UniqueIndex = 2 });

            // CheckForPowerUps takes the first filled slot in array order, here the far one,
            // without looking at distance.
            Assert.True(behavior.CheckForPowerUps());
            Assert.Equal(far.Position, behavior.PowerUpLocation);
            // The closest search picks the power-up 10 units from the ship.
            Assert.True(behavior.CheckForClosestPowerUp());
            Assert.Equal(near.Position, behavior.PowerUpLocation);
            // With UniqueIndex 2 the search by ship index also lands on the far power-up.
            Assert.True(behavior.CheckForPowerUpByShipIndex());
            Assert.Equal(far.Position, behavior.PowerUpLocation);
        }

        [Fact]
        public void ArmorBehaviorFindsAPowerUpBehindAnEmptySlot()
        {
            PowerUp powerUp = new X2PowerUp { Position = new Vector2(300, 200) };
            World.powerUps = new PowerUp[] { null, powerUp };
            ArmorBehavior behavior = new ArmorBehavior(new Ship { Position = new Vector2(100, 100) });

            // The empty first slot is skipped rather than ending the search.
            Assert.True(behavior.CheckForPowerUps());
            Assert.Equal(powerUp.Position, behavior.PowerUpLocation);
        }

        [Fact]
        public void PathPlannerHandsOutSubGoalsAroundABauble()
        {
            // A 4 x 3 grid of 320 x 240 nodes; the bauble hides the goal from the top row's left.
            World world = new World(4, 3);
            world.baubles = new Bauble[] { new Bauble { Position = new Vector2(640, 40), Radius = 20, Mass = 1 } };
            Ship ship = new Ship { Position = new Vector2(100, 40) };
            WorldRules.loadMissions();
            PathPlanner planner = new PathPlanner(ship, world);

            // The bauble stands between the ship and the goal on the same line, so the way round
            // it is split into sub-goals.
            planner.SetGoal(new Vector2(1200, 40));

            // Each call gives the next sub-goal beyond where the ship now is, so the test moves
            // the ship along to get the next one; the last is the goal itself.
            Assert.Equal(new Vector2(320, 120), planner.GetSubGoal());
            ship.Position = new Vector2(400, 40);
            Assert.Equal(new Vector2(640, 120), planner.GetSubGoal());
            ship.Position = new Vector2(1000, 40);
            Assert.Equal(new Vector2(1200, 40), planner.GetSubGoal());
        }

        [Fact]
        public void AStarFindsTheShortestPathOrNone()
        {
            // Two hops up and over (5.66) or four hops along the bottom (4); an island apart.
            MeshNode a = Node(0, 0, 0), b = Node(1, 2, 2), c = Node(2, 1, 0), e = Node(3, 2, 0);
            MeshNode f = Node(4, 3, 0), d = Node(5, 4, 0), island = Node(6, 9, 9);
            Link(a, b); Link(b, d); Link(a, c); Link(c, e); Link(e, f); Link(f, d);
            AStar aStar = new AStar(new EuclideanPathHeuristic());

            Assert.Equal(new[] { a, c, e, f, d }, aStar.FindPath(a, d));
            // The island has no links, so FindPath returns null rather than a partial path.
            Assert.Null(aStar.FindPath(a, island));
        }

        [Fact]
        public void CircleLineCollideHitsOnlyWithinTheSegment()
        {
            CollisionMath.CircleLineCollisionResult result = new CollisionMath.CircleLineCollisionResult();
            Vector2 center = new Vector2(50, 5);

            // The segment passes 5 below the centre: a radius of 10 reaches it, one of 4 does not.
            Assert.True(CollisionMath.CircleLineCollide(center, 10, Vector2.Zero, new Vector2(100, 0), ref result));
            Assert.False(CollisionMath.CircleLineCollide(center, 4, Vector2.Zero, new Vector2(100, 0), ref result));
            // A segment ending at x 30 stops short of the circle; its nearest point is about 20.6
            // from the centre, beyond the radius of 10.
            Assert.False(CollisionMath.CircleLineCollide(center, 10, Vector2.Zero, new Vector2(30, 0), ref result));
        }

        private static MeshNode Node(int index, int x, int y)
        {
            // A 2 x 2 rectangle around x, y, so the node stands at that point and the distances in
            // AStarFindsTheShortestPathOrNone hold.
            return new MeshNode(index, new Rectangle(x - 1, y - 1, 2, 2));
        }

        private static void Link(MeshNode first, MeshNode second)
        {
            // Linked in both directions, so the search can go either way along each link.
            first.Neighbors.Add(second);
            second.Neighbors.Add(first);
        }
    }
}
