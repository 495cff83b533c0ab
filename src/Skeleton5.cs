// Compile-only skeleton of the achievement classes (issue 5); replaced by the real classes.
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace DalvaVo
{
    public class AchievementManager
    {
        public static string[] achNoteText = { "Start", "Rounds", "Roundfail", "Roundreached", "Rank", "Bubblesets", "Backgrounds" };
        public static string[] gametypes = { "Progress", "FastLevel", "LevelScore", "HighLevel", "GameScore", "PracticeScore" };
        public static string[] scoreBoardTitles = { "Progress", "Fastest Levels", "Level Scores", "Highest Level", "Game Scores", "Practice Scores" };
        public event EventHandler AchievementUnlocked;
        public int CountUnlockedItems(AchievementType type) { return 1; }
        public void LoadAchievementValues(SignedInGamer gamer) { }
        public void RegisterEvent(AchievementType type) { }
        public void SaveAchievementValues(SignedInGamer gamer) { }
    }
    public class AchievementEventArg : EventArgs { public XBLIGAchievement Data; }
    public class XBLIGAchievement { public string Message; }
}
