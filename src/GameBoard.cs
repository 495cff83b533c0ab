using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// The grid of bubbles, Board[x][y], in hexagonal rows: the even rows hold Columns bubbles,
    /// the odd rows one fewer, shifted right by half a bubble. Rows are
    /// BubbleRules.GridShiftDist apart, and row 0 hangs from the bubble shover.
    /// </summary>
    public class GameBoard
    {
        #region Fields
        public const int Columns = 9;
        /// <summary>
        /// Enough rows to reach below the launcher, so a shot always has a cell.
        /// </summary>
        public const int Rows = 12;
        /// <summary>
        /// The top of row 0 when a level starts; the shover's bars hang from 15 pixels higher.
        /// </summary>
        private const int TopEdge = 93;

        /// <summary>
        /// The top left corner of the grid. The screen lowers Y_POS_OFFSET every 8 shots.
        /// </summary>
        public static double X_POS_OFFSET;
        public static double Y_POS_OFFSET;
        /// <summary>
        /// Holds the colour of the next shot, drawn beside the launcher.
        /// </summary>
        public static Bubble NextPlayerBubble = new Bubble(0, 0, BubbleKind.Black);

        public Bubble[][] Board;
        #endregion

        #region Initialization
        /// <summary>
        /// An empty board, centred across bounds, with the launcher below it at the bottom of
        /// the playfield and the dead line above the launcher.
        /// </summary>
        public GameBoard(Rectangle bounds)
        {
            X_POS_OFFSET = bounds.Center.X - Columns * BubbleRules.BubbleDrawWidth / 2;
            Y_POS_OFFSET = TopEdge;
            BubbleRules.LauncherPosition = new Vector2(bounds.Center.X, BubbleRules.PlayfieldRectangle.Bottom - 48);
            BubbleRules.deadlineY = BubbleRules.PlayfieldRectangle.Bottom - 120;
            Board = new Bubble[Columns][];
            for (int x = 0; x < Columns; x++)
            {
                Board[x] = new Bubble[Rows];
            }
        }

        /// <summary>
        /// Fills the board with layout levelNumber (from 0) of the level file. A layout is a
        /// block of rows, one line a row from the top; blank lines part the layouts. A
        /// character '1' to '8' is a bubble of that BubbleKind, any other an empty cell.
        /// Returns false when the file has no such layout.
        /// </summary>
        public bool LoadLevel(string levelFile, int levelNumber)
        {
            int layout = 0, row = 0;
            foreach (string line in File.ReadAllLines(levelFile))
            {
                if (line.Trim().Length == 0)
                {
                    if (row > 0) layout++;
                    row = 0;
                    continue;
                }
                if (layout == levelNumber && row < Rows)
                {
                    for (int x = 0; x < Math.Min(line.Length, Columns - row % 2); x++)
                    {
                        if (line[x] >= '1' && line[x] <= '8')
                            Board[x][row] = new Bubble(x, row, (BubbleKind)(line[x] - '0'));
                    }
                }
                row++;
            }
            return layout > levelNumber || (layout == levelNumber && row > 0);
        }
        #endregion

        #region Rules
        /// <summary>
        /// The centre of cell (x, y) on the screen.
        /// </summary>
        public static Vector2 CellCenter(int x, int y)
        {
            double width = BubbleRules.BubbleDrawWidth;
            return new Vector2((float)(X_POS_OFFSET + (x + 0.5 + (y % 2) * 0.5) * width),
                (float)(Y_POS_OFFSET + y * BubbleRules.GridShiftDist + width / 2));
        }

        /// <summary>
        /// Every bubble on the board.
        /// </summary>
        public List<Bubble> CountBoardBubbles()
        {
            List<Bubble> bubbles = new List<Bubble>();
            foreach (Bubble[] column in Board)
            {
                foreach (Bubble bubble in column)
                {
                    if (bubble != null) bubbles.Add(bubble);
                }
            }
            return bubbles;
        }

        /// <summary>
        /// A colour for a new shot, picked from those left on the board (any when it is empty).
        /// </summary>
        public BubbleKind GetBubbleKind()
        {
            List<BubbleKind> kinds = new List<BubbleKind>();
            foreach (Bubble bubble in CountBoardBubbles())
            {
                if (!kinds.Contains(bubble.Kind)) kinds.Add(bubble.Kind);
            }
            if (kinds.Count == 0)
                return (BubbleKind)RandomMath.Random.Next((int)BubbleKind.Black, (int)BubbleKind.LAST);
            return kinds[RandomMath.Random.Next(kinds.Count)];
        }

        /// <summary>
        /// Whether the sprite is nearer to a bubble than the collision distance
        /// (BubbleRules.ColSquare is its square).
        /// </summary>
        public bool CheckSpriteCollision(BubbleSprite sprite)
        {
            Point center = sprite.BubbleRectangle.Center;
            foreach (Bubble bubble in CountBoardBubbles())
            {
                double dx = bubble.BubbleCenter.X - center.X;
                double dy = bubble.BubbleCenter.Y - center.Y;
                if (dx * dx + dy * dy < BubbleRules.ColSquare) return true;
            }
            return false;
        }

        /// <summary>
        /// The group of bubbles of the sprite's colour joined to the cell it landed in, that
        /// cell's bubble included.
        /// </summary>
        public List<Bubble> GetSameKindNeighbors(BubbleSprite sprite)
        {
            List<Bubble> group = new List<Bubble>();
            Point cell = sprite.PositionOnGrid;
            Bubble start = Board[cell.X][cell.Y];
            if (start != null && start.Kind == sprite.Kind)
                AddConnected(start, group, true);
            return group;
        }

        /// <summary>
        /// The bubbles that no longer hang, through their neighbours, from the top row.
        /// </summary>
        public List<Bubble> GetFallingBubbles()
        {
            List<Bubble> hanging = new List<Bubble>();
            for (int x = 0; x < Columns; x++)
            {
                if (Board[x][0] != null && !hanging.Contains(Board[x][0]))
                    AddConnected(Board[x][0], hanging, false);
            }
            List<Bubble> falling = CountBoardBubbles();
            falling.RemoveAll(bubble => hanging.Contains(bubble));
            return falling;
        }

        /// <summary>
        /// Whether a bubble reaches below the dead line.
        /// </summary>
        public bool CheckDeadLineReached()
        {
            foreach (Bubble bubble in CountBoardBubbles())
            {
                if (bubble.BubbleRectangle.Bottom > BubbleRules.deadlineY) return true;
            }
            return false;
        }

        /// <summary>
        /// Adds start and the bubbles joined to it (only those of its colour when sameKind).
        /// </summary>
        private void AddConnected(Bubble start, List<Bubble> found, bool sameKind)
        {
            Stack<Bubble> open = new Stack<Bubble>();
            found.Add(start);
            open.Push(start);
            while (open.Count > 0)
            {
                Bubble bubble = open.Pop();
                // In an even row the cells above and below are x - 1 and x; in an odd row,
                // which is shifted right, they are x and x + 1.
                int shift = bubble.GridY % 2;
                int[,] neighbors = { { -1, 0 }, { 1, 0 }, { shift - 1, -1 }, { shift, -1 }, { shift - 1, 1 }, { shift, 1 } };
                for (int i = 0; i < 6; i++)
                {
                    int x = bubble.GridX + neighbors[i, 0], y = bubble.GridY + neighbors[i, 1];
                    if (x < 0 || x >= Columns || y < 0 || y >= Rows) continue;
                    Bubble next = Board[x][y];
                    if (next != null && !found.Contains(next) && (!sameKind || next.Kind == start.Kind))
                    {
                        found.Add(next);
                        open.Push(next);
                    }
                }
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the bubbles moved by offset, and the next shot's colour left of the launcher.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
            foreach (Bubble bubble in CountBoardBubbles())
            {
                Rectangle rectangle = bubble.BubbleRectangle;
                rectangle.Offset((int)offset.X, (int)offset.Y);
                spriteBatch.Draw(BubbleRules.GetImage(bubble.Kind), rectangle, Color.White);
            }
            int width = BubbleRules.BubbleDrawWidth;
            spriteBatch.Draw(BubbleRules.GetImage(NextPlayerBubble.Kind), new Rectangle(
                (int)BubbleRules.LauncherPosition.X - 2 * width - width / 2, (int)BubbleRules.LauncherPosition.Y - width / 2, width, width),
                Color.White);
        }
        #endregion
    }
}
