#region File Description
//-----------------------------------------------------------------------------
// Behavior.cs
//-----------------------------------------------------------------------------
#endregion

namespace DalvaVo
{
    /// <summary>
    /// Base of the behaviors that decide what a computer-steered ship does.
    /// </summary>
    public class Behavior
    {
        /// <summary>
        /// The ship this behavior steers.
        /// </summary>
        protected Ship shipOBJ;

        protected Behavior(Ship ship)
        {
            shipOBJ = ship;
        }
    }
}
