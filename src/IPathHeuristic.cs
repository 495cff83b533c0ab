using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// Estimates the cost of a path between two points
    /// </summary>
    public interface IPathHeuristic
    {
        /// <summary>
        /// Returns an estimated cost of travelling between the two positions.
        /// </summary>
        float EstimatePathCost(Vector2 from, Vector2 to);
    }
}
