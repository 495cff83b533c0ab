// Compile-only skeleton of the bubble board classes (issue 4); replaced by the real classes.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    public class GameBoard
    {
        public static Bubble NextPlayerBubble = new Bubble(0, 0, BubbleKind.Black);
        public static double X_POS_OFFSET; public static double Y_POS_OFFSET;
        public Bubble[][] Board;
        public GameBoard(Rectangle bounds) { }
        public bool CheckDeadLineReached() { return false; }
        public bool CheckSpriteCollision(BubbleSprite sprite) { return false; }
        public List<Bubble> CountBoardBubbles() { return new List<Bubble>(); }
        public void Draw(SpriteBatch spriteBatch, Vector2 offset) { }
        public BubbleKind GetBubbleKind() { return BubbleKind.Black; }
        public List<Bubble> GetFallingBubbles() { return new List<Bubble>(); }
        public List<Bubble> GetSameKindNeighbors(BubbleSprite sprite) { return new List<Bubble>(); }
        public bool LoadLevel(string levelFile, int levelNumber) { return false; }
    }
    public class Bubble
    {
        public Bubble(int gridX, int gridY, BubbleKind kind) { GridX = gridX; GridY = gridY; Kind = kind; }
        public Vector2 BubbleCenter; public Rectangle BubbleRectangle; public int GridX; public int GridY; public BubbleKind Kind;
    }
    public class BubbleSprite
    {
        public BubbleSprite(double angle, BubbleKind kind) { Kind = kind; }
        public BubbleSprite(int x, int y, int speedX, int speedY, BubbleKind kind) { Kind = kind; }
        public Texture2D BubbleBitmap; public Rectangle BubbleRectangle; public BubbleKind Kind; public Point PositionOnGrid;
        public void Draw(SpriteBatch spriteBatch) { }
        public void Move() { }
        public void Move(bool backwards) { }
    }
    public class MovingSprites
    {
        public MovingSprites(Rectangle bounds) { }
        public List<BubbleSprite> Sprites = new List<BubbleSprite>();
        public void AddMovingSprite(BubbleSprite sprite) { }
        public void MoveSprites() { }
    }
}
