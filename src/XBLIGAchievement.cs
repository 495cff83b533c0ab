#region Using Statements
using System;
#endregion

namespace DalvaVo
{
    /// <summary>
    /// One achievement the game awards (Xbox LIVE Indie Games have no system achievements, so
    /// the game shows its own popup for it).
    /// </summary>
    public class XBLIGAchievement
    {
        /// <summary>
        /// The text of the popup. DalvaVo.ShowAchievement shows a message that contains
        /// "Unlock" as an Awardment.
        /// </summary>
        public string Message;

        public XBLIGAchievement(string message)
        {
            Message = message;
        }
    }
}
