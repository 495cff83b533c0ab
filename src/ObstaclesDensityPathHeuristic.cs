/*
 * Estimates how crowded a straight path is: each bauble whose circle, with its radius doubled by
 * radarFactor, touches the segment from→to adds its radius divided by its mass. Example: a bauble
 * of radius 10 and mass 5 is tested with radius 20 and adds 2. A path that touches none costs 0.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    public class ObstaclesDensityPathHeuristic : IPathHeuristic
    {
        private const float radarFactor = 2f;

        private readonly World world;
        public ObstaclesDensityPathHeuristic(World world)
        {
            if (world == null) throw new ArgumentNullException("world");
            
            this.world = world;
        }

        #region IPathHeuristic Members

   

        public float EstimatePathCost(Vector2 from, Vector2 to)
        {
            float ret = 0;

            CollisionMath.CircleLineCollisionResult circleLineCollisionResult = new CollisionMath.CircleLineCollisionResult();
            for (int i = 0; i < world.baubles.Length; i++)
            {
                Bauble b = world.baubles[i];

                if (CollisionMath.CircleLineCollide(b.Position, b.Radius*radarFactor, from, to, ref circleLineCollisionResult))
                {
                    // add a cost based on the obstable's properties
                    ret += b.Radius / b.Mass;
                }
            }

            return ret;
        }

        #endregion
    }
}
