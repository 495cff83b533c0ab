#region File Description
//-----------------------------------------------------------------------------
// CollisionMath.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// Collision tests between simple shapes.
    /// </summary>
    public static class CollisionMath
    {
        /// <summary>
        /// The result of a circle-line test. The callers read nothing from it.
        /// </summary>
        public struct CircleLineCollisionResult
        {
        }

        /// <summary>
        /// Tests whether the circle touches the segment from lineStart to lineEnd.
        /// </summary>
        /// <returns>true if the segment passes within radius of the centre</returns>
        public static bool CircleLineCollide(Vector2 center, float radius, Vector2 lineStart,
            Vector2 lineEnd, ref CircleLineCollisionResult result)
        {
            // The point of the segment closest to the centre.
            Vector2 line = lineEnd - lineStart;
            float lengthSquared = line.LengthSquared();
            float t = 0f;
            if (lengthSquared > 0f)
            {
                t = MathHelper.Clamp(Vector2.Dot(center - lineStart, line) / lengthSquared, 0f, 1f);
            }
            Vector2 closest = lineStart + line * t;

            return Vector2.DistanceSquared(center, closest) <= radius * radius;
        }
    }
}
