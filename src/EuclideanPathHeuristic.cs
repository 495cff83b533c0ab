using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// This Path Heuristic ignores obstacles and just computes the straightforward euclidean distance.
    /// </summary>
    public class EuclideanPathHeuristic : IPathHeuristic
    {
        protected IPathHeuristic next;

        protected Func<float, float, float> blendOperator;

        /// <summary>
        /// Constructor
        /// </summary>
        public EuclideanPathHeuristic()
        {
        }

        /// <summary>
        /// This one can be used to tell the Euclidean Distance Path Heuritic more information.
        /// </summary>
        /// <param name="next"></param>
        public EuclideanPathHeuristic(IPathHeuristic next, Func<float, float, float> blendOperator)
        {
            // next may be null (plain distance), but a non-null next needs an operator to combine
            // the two costs.
            if (next != null && blendOperator == null) throw new ArgumentException("especify both next and operator.");

            this.next = next;
            this.blendOperator = blendOperator;
        }

        #region IPathHeuristic Members

  
        public float EstimatePathCost(Vector2 from, Vector2 to)
        {
            // euclidean distance is base estimate
            float ret = Vector2.Distance(from, to);

            if (next != null)
            {
                // blendOperator gets (distance, next estimate); for example with a sum, distance
                // 100 and density 3 give 103.
                ret = blendOperator(ret, next.EstimatePathCost(from, to));
            }
            return ret;
        }

        #endregion
    }
}
