#region Using Statements
using System;
#endregion

namespace DalvaVo
{
    /// <summary>
    /// Arguments of AchievementManager.AchievementUnlocked: the achievement just awarded.
    /// </summary>
    public class AchievementEventArg : EventArgs
    {
        public XBLIGAchievement Data;

        public AchievementEventArg(XBLIGAchievement data)
        {
            Data = data;
        }
    }
}
