#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Highscores2;
#endregion

namespace DalvaVo
{
    /// <summary>
    /// Counts the achievement events the game registers and unlocks ranks, bubble sets and
    /// backgrounds from them. A signed-in gamer's values are kept as Highscores2 progress
    /// values, so they last from one run to the next.
    /// </summary>
    public class AchievementManager
    {
        #region Tables

        /// <summary>
        /// Highscores2 game types. [0] holds the progress values; the others are the score
        /// tables. A table whose name contains "Fast" holds times, stored negative so that the
        /// shortest ranks first.
        /// </summary>
        public static string[] gametypes =
        {
            "Progress", "FastestLevel", "LevelScore", "HighLevel", "GameScore", "PracticeScore"
        };

        /// <summary>
        /// The title of each game type's table, by the same index.
        /// </summary>
        public static string[] scoreBoardTitles =
        {
            "Player Progress", "Fastest Levels", "Level Scores", "Highest Levels", "Game Scores", "Practice Scores"
        };

        /// <summary>
        /// The Highscores2 note of each progress value, one for each AchievementType in order.
        /// None starts with "Sc", which marks a table score.
        /// </summary>
        public static string[] achNoteText =
        {
            "Start", "Rounds", "Roundfail", "Roundreached", "Rank", "Bubblesets", "Backgrounds"
        };

        /// <summary>
        /// The value of each AchievementType before its first event: level 1 is reached, and the
        /// first rank, bubble set and background are there from the start.
        /// </summary>
        static readonly int[] firstValues = { 0, 0, 0, 1, 1, 1, 1 };

        /// <summary>
        /// The highest value of each AchievementType: the six rank titles of the progress page,
        /// the 8 BubbleSetNames and the 10 backgrounds (ImageBG00 to ImageBG09).
        /// </summary>
        static readonly int[] lastValues =
        {
            int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue, 6, BubbleRules.BubbleSetNames.Length, 10
        };

        #endregion

        #region Fields

        /// <summary>
        /// The current value of each AchievementType, by its number.
        /// </summary>
        int[] values = (int[])firstValues.Clone();

        /// <summary>
        /// Raised with an AchievementEventArg when an event unlocks a rank, bubble set or
        /// background.
        /// </summary>
        public event EventHandler AchievementUnlocked;

        #endregion

        #region Events

        /// <summary>
        /// Counts one event. Start, Rounds and Roundfail count plays; Roundreached is registered
        /// once for each new highest level, so it counts up to that level. Each Rank, Bubblesets
        /// or Backgrounds event unlocks the next one and raises AchievementUnlocked; once the
        /// last is unlocked, further events are not counted.
        /// </summary>
        public void RegisterEvent(AchievementType type)
        {
            int i = (int)type;
            if (values[i] >= lastValues[i])
                return;
            values[i]++;

            string message = null;
            switch (type)
            {
                case AchievementType.Rank:
                    message = "Unlocked Rank " + values[i];
                    break;
                case AchievementType.Bubblesets:
                    message = "Unlocked Bubble Set " + BubbleRules.BubbleSetNames[values[i] - 1];
                    break;
                case AchievementType.Backgrounds:
                    message = "Unlocked Background " + values[i];
                    break;
            }

            if (message != null && AchievementUnlocked != null)
                AchievementUnlocked(this, new AchievementEventArg(new XBLIGAchievement(message)));
        }

        /// <summary>
        /// The value of an AchievementType: the highest level reached for Roundreached, the
        /// number unlocked for Rank, Bubblesets and Backgrounds (at least one each).
        /// </summary>
        public int CountUnlockedItems(AchievementType type)
        {
            return values[(int)type];
        }

        #endregion

        #region Storage

        /// <summary>
        /// Stores the values as the gamer's progress values under gametypes[0] and saves the
        /// highscore file. With nobody signed in (null) there is nothing to save.
        /// </summary>
        public void SaveAchievementValues(SignedInGamer gamer)
        {
            if (gamer == null)
                return;

            DateTime now = new DateTime(Timing.NowTicks);
            for (int i = 0; i < achNoteText.Length; i++)
            {
                Storage.Instance.AddHighscore(new Highscore(now, gamer.Gamertag, gametypes[0], values[i], -1, achNoteText[i]), false);
            }
            Storage.Instance.StartSaving();
        }

        /// <summary>
        /// Replaces the values with the gamer's stored progress values; a value the gamer has
        /// not stored starts afresh. With nobody signed in (null) there is nothing to load and
        /// the values are kept.
        /// </summary>
        public void LoadAchievementValues(SignedInGamer gamer)
        {
            if (gamer == null)
                return;

            values = (int[])firstValues.Clone();
            foreach (Highscore h in Storage.Instance.QueryGamerProgress(gamer.Gamertag, gametypes[0], null, null, achNoteText.Length))
            {
                int i = Array.IndexOf(achNoteText, h.Note);
                if (i >= 0)
                    values[i] = MathHelper.Clamp(h.Score, firstValues[i], lastValues[i]);
            }
        }

        #endregion
    }
}
