#region File Description
//-----------------------------------------------------------------------------
// World.cs
//-----------------------------------------------------------------------------
#endregion

using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The space the ships fly in: its power-ups, its bauble obstacles and the navigation mesh
    /// the computer-steered ships plan their paths over.
    /// </summary>
    public class World
    {
        #region Fields

        /// <summary>
        /// The area of the world.
        /// </summary>
        public static Rectangle dimensions = new Rectangle(0, 0, 1280, 720);

        /// <summary>
        /// The world position the local player looks at; sounds pan and fade around it.
        /// </summary>
        public static Vector2 LocalScreenPosition;

        /// <summary>
        /// The power-ups waiting to be collected; an empty slot is null.
        /// </summary>
        public static PowerUp[] powerUps = new PowerUp[0];

        /// <summary>
        /// The obstacles.
        /// </summary>
        public Bauble[] baubles = new Bauble[0];

        /// <summary>
        /// The grid of nodes that paths are planned over.
        /// </summary>
        public NavigationMesh NavigationMesh;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a world whose navigation mesh cuts dimensions into columns x rows nodes.
        /// </summary>
        public World(int columns, int rows)
        {
            NavigationMesh = new NavigationMesh(dimensions, columns, rows);
        }

        #endregion

        #region Queries

        /// <summary>
        /// True when no bauble lies across the straight line between the two positions.
        /// </summary>
        public bool IsInLineOfSight(Vector2 from, Vector2 to)
        {
            CollisionMath.CircleLineCollisionResult result = new CollisionMath.CircleLineCollisionResult();
            for (int i = 0; i < baubles.Length; i++)
            {
                if (CollisionMath.CircleLineCollide(baubles[i].Position, baubles[i].Radius, from, to, ref result))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
