using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// A bubble in flight: either the shot, which leaves the launcher and bounces off the side
    /// walls of the grid, or a bubble that drops off the board.
    /// </summary>
    public class BubbleSprite
    {
        #region Fields
        /// <summary>
        /// Pixels a shot moves each step. It stays well under the collision distance, so a
        /// shot cannot pass through a bubble between two steps.
        /// </summary>
        private const double ShotSpeed = 16;
        /// <summary>
        /// Added to the vertical speed of a dropping bubble each step.
        /// </summary>
        private const double Gravity = 2;

        public BubbleKind Kind;
        private double x, y;
        private double speedX, speedY;
        private bool falling;
        #endregion

        #region Initialization
        /// <summary>
        /// A shot at the launcher. At angle 0 it would fly left, at 90 straight up and at 180
        /// right, as the launcher is drawn.
        /// </summary>
        public BubbleSprite(double angle, BubbleKind kind)
        {
            double radians = angle * Math.PI / 180;
            x = BubbleRules.LauncherPosition.X;
            y = BubbleRules.LauncherPosition.Y;
            speedX = -Math.Cos(radians) * ShotSpeed;
            speedY = -Math.Sin(radians) * ShotSpeed;
            Kind = kind;
        }

        /// <summary>
        /// A dropping bubble whose square starts at (x, y). Gravity bends its path, so a
        /// negative speedY first throws it up.
        /// </summary>
        public BubbleSprite(int x, int y, int speedX, int speedY, BubbleKind kind)
        {
            this.x = x + BubbleRules.BubbleDrawWidth / 2;
            this.y = y + BubbleRules.BubbleDrawWidth / 2;
            this.speedX = speedX;
            this.speedY = speedY;
            falling = true;
            Kind = kind;
        }
        #endregion

        #region Properties
        public Texture2D BubbleBitmap
        {
            get { return BubbleRules.GetImage(Kind); }
        }

        /// <summary>
        /// The square the bubble is drawn in, BubbleRules.BubbleDrawWidth wide.
        /// </summary>
        public Rectangle BubbleRectangle
        {
            get
            {
                int width = BubbleRules.BubbleDrawWidth;
                return new Rectangle((int)Math.Round(x) - width / 2, (int)Math.Round(y) - width / 2, width, width);
            }
        }

        /// <summary>
        /// The cell of the board nearest to the bubble's centre, kept inside the board: above
        /// the grid this is row 0.
        /// </summary>
        public Point PositionOnGrid
        {
            get
            {
                double half = BubbleRules.BubbleDrawWidth / 2.0;
                int row = (int)Math.Round((y - GameBoard.Y_POS_OFFSET - half) / BubbleRules.GridShiftDist);
                row = (int)MathHelper.Clamp(row, 0, GameBoard.Rows - 1);
                int column = (int)Math.Round((x - GameBoard.X_POS_OFFSET - half - (row % 2) * half) / BubbleRules.BubbleDrawWidth);
                column = (int)MathHelper.Clamp(column, 0, GameBoard.Columns - 1 - row % 2);
                return new Point(column, row);
            }
        }
        #endregion

        #region Update and Draw
        public void Move()
        {
            Move(false);
        }

        /// <summary>
        /// One step along the path, or with backwards one step back, undoing a bounce as well.
        /// </summary>
        public void Move(bool backwards)
        {
            double step = backwards ? -1 : 1;
            x += speedX * step;
            y += speedY * step;
            double half = BubbleRules.BubbleDrawWidth / 2.0;
            double left = GameBoard.X_POS_OFFSET + half;
            double right = GameBoard.X_POS_OFFSET + GameBoard.Columns * BubbleRules.BubbleDrawWidth - half;
            if (x < left || x > right)
            {
                x = x < left ? 2 * left - x : 2 * right - x;
                speedX = -speedX;
            }
            if (falling && !backwards)
                speedY += Gravity;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(BubbleBitmap, BubbleRectangle, Color.White);
        }
        #endregion
    }
}
