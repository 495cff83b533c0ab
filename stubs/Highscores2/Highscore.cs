// Small working replacement for the Highscores2 library's highscore entry types, written
// from how the game's sources use them: one Highscore holds a date, gamertag, game type,
// score, statistic and note; the clock is DateTime.Now.
using System;

namespace Highscores2
{
    /// <summary>
    /// One stored entry. A Note that starts with "Sc" (ScoreL, ScoreS, ScoreN) marks a table
    /// score; any other Note marks a progress value (one per gamertag, game type and note).
    /// </summary>
    public class Highscore
    {
        public Highscore(DateTime date, string gamertag, string gametype, int score, int statistic, string note)
        {
            Date = date;
            Gamertag = gamertag;
            Gametype = gametype;
            Score = score;
            Statistic = statistic;
            Note = note;
        }

        public DateTime Date { get; private set; }
        public string Gamertag { get; private set; }
        public string Gametype { get; private set; }
        public int Score { get; private set; }
        public int Statistic { get; private set; }
        public string Note { get; private set; }

        /// <summary>True when the Note is a score datatype (it starts with "Sc").</summary>
        public bool IsScore
        {
            get { return Note != null && Note.StartsWith("Sc", StringComparison.Ordinal); }
        }
    }

    public class HighscoreEventArgs : EventArgs
    {
        public HighscoreEventArgs(Highscore score, bool fromNetwork, int rankInGametype, int rankInGamertag)
        {
            Score = score;
            FromNetwork = fromNetwork;
            RankInGametype = rankInGametype;
            RankInGamertag = rankInGamertag;
        }

        /// <summary>The entry that was added.</summary>
        public Highscore Score { get; private set; }

        public bool FromNetwork { get; private set; }

        /// <summary>1-based place among all scores of the entry's game type.</summary>
        public int RankInGametype { get; private set; }

        /// <summary>1-based place among the same gamertag's scores of that game type.</summary>
        public int RankInGamertag { get; private set; }
    }

    public delegate void HighscoreEventHandler(object sender, HighscoreEventArgs e);

    public static class Timing
    {
        /// <summary>The current local time as DateTime ticks.</summary>
        public static long NowTicks
        {
            get { return DateTime.Now.Ticks; }
        }
    }
}
