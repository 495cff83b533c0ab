/*
 * Names the in-game messages as an enum numbered implicitly from zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace DalvaVo
{
    /// <summary>
    /// Represents the different in-game messages
    /// </summary>
    public enum BubbleMessages
    {
        /// <summary>
        /// HurryUp is 0, so each TwoPowN member has the value N; for example, TwoPow10 is 10.
        /// </summary>
        HurryUp,
        TwoPow1,
        TwoPow2,
        TwoPow3,
        TwoPow4,
        TwoPow5,
        TwoPow6,
        TwoPow7,
        TwoPow8,
        TwoPow9,
        TwoPow10,
        TwoPow11,
        TwoPow12,
        TwoPow13,
        TwoPow14,
        TwoPow15,
        TwoPow16,
        TwoPow17,
        /// <summary>
        /// Nice, Super and Fantastic follow at 18, 19 and 20.
        /// </summary>
        Nice,
        Super,
        Fantastic
    };
}
