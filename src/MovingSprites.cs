using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The bubbles that move on their own, such as those dropping off the board.
    /// </summary>
    public class MovingSprites
    {
        #region Fields
        public List<BubbleSprite> Sprites = new List<BubbleSprite>();
        private Rectangle bounds;
        #endregion

        #region Initialization
        /// <summary>
        /// A sprite is dropped once it no longer touches bounds.
        /// </summary>
        public MovingSprites(Rectangle bounds)
        {
            this.bounds = bounds;
        }
        #endregion

        #region Update
        public void AddMovingSprite(BubbleSprite sprite)
        {
            Sprites.Add(sprite);
        }

        /// <summary>
        /// Moves every sprite one step, then drops those that have left the bounds.
        /// </summary>
        public void MoveSprites()
        {
            foreach (BubbleSprite sprite in Sprites)
            {
                sprite.Move();
            }
            Sprites.RemoveAll(sprite => !bounds.Intersects(sprite.BubbleRectangle));
        }
        #endregion
    }
}
