using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// One bubble on the game board. Its place on the screen follows its cell, so it moves
    /// with the grid when GameBoard.Y_POS_OFFSET changes.
    /// </summary>
    public class Bubble
    {
        #region Fields
        public int GridX;
        public int GridY;
        public BubbleKind Kind;
        #endregion

        #region Initialization
        public Bubble(int gridX, int gridY, BubbleKind kind)
        {
            GridX = gridX;
            GridY = gridY;
            Kind = kind;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The centre of the bubble's cell on the screen.
        /// </summary>
        public Vector2 BubbleCenter
        {
            get { return GameBoard.CellCenter(GridX, GridY); }
        }

        /// <summary>
        /// The square the bubble is drawn in, BubbleRules.BubbleDrawWidth wide.
        /// </summary>
        public Rectangle BubbleRectangle
        {
            get
            {
                Vector2 center = BubbleCenter;
                int width = BubbleRules.BubbleDrawWidth;
                return new Rectangle((int)center.X - width / 2, (int)center.Y - width / 2, width, width);
            }
        }
        #endregion
    }
}
