// Small working replacement for the Highscores2 library's highscore storage, written from
// how the game's sources use it. The entries live in memory and in one text file,
// Highscores.txt, in Microsoft.Xna.Framework.Storage.StorageDevice.RootPath (so the
// DALVAVO_STORAGE environment variable redirects it). Loading and saving run at once, on the
// calling thread, and raise LoadComplete / SaveComplete before they return.
//
// File format: one entry a line, six tab-separated fields:
//     date (DateTime ticks) \t gamertag \t game type \t score \t statistic \t note
// Numbers are written in the invariant culture; tabs and line breaks inside the text fields
// are written as spaces. Lines that do not parse are skipped. A missing file is an empty list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Highscores2
{
    public interface IScoreStorage
    {
        event EventHandler HighscoresChanged;
        event EventHandler LoadComplete;
        event EventHandler SaveComplete;
        event HighscoreEventHandler NewHighscoreFound;
        bool StartLoading();
    }

    public class Storage : IScoreStorage
    {
        /// <summary>The name of the highscore file inside StorageDevice.RootPath.</summary>
        public const string FileName = "Highscores.txt";

        /// <summary>
        /// Places in a score table (the game shows 20). An added score that lands within them
        /// raises NewHighscoreFound.
        /// </summary>
        public const int TableSize = 20;

        static Storage instance;

        readonly List<Highscore> entries = new List<Highscore>();

        Storage() { }

        public static Storage Instance
        {
            get { return instance; }
        }

        /// <summary>When true, every AddHighscore that stores an entry also saves the file.</summary>
        public static bool Autosave { get; set; }

        /// <summary>Where the highscore file is read from and written to.</summary>
        public static string FilePath
        {
            get { return Path.Combine(Microsoft.Xna.Framework.Storage.StorageDevice.RootPath, FileName); }
        }

        /// <summary>Creates the single Instance (or returns it if it exists) and sets Autosave.</summary>
        public static Storage Attach(Game game, bool autosave)
        {
            if (instance == null)
                instance = new Storage();
            Autosave = autosave;
            return instance;
        }

        public event EventHandler HighscoresChanged;
        public event EventHandler LoadComplete;
        public event EventHandler SaveComplete;
        public event HighscoreEventHandler NewHighscoreFound;

        /// <summary>
        /// Reads the file and merges its entries into memory (entries already there are kept;
        /// exact copies are not added twice; a progress value only replaces an older one).
        /// Returns false, without LoadComplete, if the file cannot be read.
        /// </summary>
        public bool StartLoading()
        {
            string path = FilePath;
            string[] lines;
            try
            {
                if (File.Exists(path))
                    lines = File.ReadAllLines(path);
                else
                    lines = new string[0];
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            bool changed = false;
            foreach (string line in lines)
            {
                Highscore entry = Parse(line);
                if (entry != null && Store(entry))
                    changed = true;
            }

            if (changed)
                Raise(HighscoresChanged);
            Raise(LoadComplete);
            return true;
        }

        /// <summary>
        /// Writes every entry in memory to the file, replacing it. Returns false, without
        /// SaveComplete, if the file cannot be written.
        /// </summary>
        public bool StartSaving()
        {
            string path = FilePath;
            List<string> lines = new List<string>();
            foreach (Highscore entry in entries)
                lines.Add(Format(entry));

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, lines);
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }

            Raise(SaveComplete);
            return true;
        }

        /// <summary>
        /// Stores an entry and raises HighscoresChanged. A score that places within TableSize
        /// of its game type also raises NewHighscoreFound. A progress value (a Note that is not
        /// a score datatype) replaces the one with the same gamertag, game type and note, unless
        /// that one is newer, in which case nothing is stored and the result is false.
        /// </summary>
        public bool AddHighscore(Highscore data, bool fromNet)
        {
            if (data == null || !Store(data))
                return false;

            Raise(HighscoresChanged);

            if (data.IsScore)
            {
                int rankInGametype = Rank(data, false);
                HighscoreEventHandler handler = NewHighscoreFound;
                if (rankInGametype <= TableSize && handler != null)
                    handler(this, new HighscoreEventArgs(data, fromNet, rankInGametype, Rank(data, true)));
            }

            if (Autosave)
                StartSaving();
            return true;
        }

        /// <summary>Forgets every entry in memory (the file is untouched until the next save).</summary>
        public bool ClearLoaded()
        {
            entries.Clear();
            Raise(HighscoresChanged);
            return true;
        }

        /// <summary>
        /// Trims the entries in memory to those the filter accepts. A null filter keeps
        /// everything.
        /// </summary>
        public void KeepSomeHighscores(Predicate<Highscore> keep)
        {
            if (keep == null)
                return;
            if (entries.RemoveAll(delegate(Highscore h) { return !keep(h); }) > 0)
                Raise(HighscoresChanged);
        }

        /// <summary>
        /// Score entries (Note starting with "Sc"), best first: higher Score first, then the
        /// older entry first. A null gamertag or gametype matches any. At most count entries.
        /// The third and fourth arguments are not used (the game passes null).
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string gametype, object unused3, object unused4, int count)
        {
            return entries
                .Where(h => h.IsScore && Matches(h, gamertag, gametype))
                .OrderByDescending(h => h.Score)
                .ThenBy(h => h.Date)
                .Take(count)
                .ToArray();
        }

        /// <summary>
        /// Progress entries (Note not a score datatype), newest first, filtered like
        /// QueryHighscores. At most count entries.
        /// </summary>
        public Highscore[] QueryGamerProgress(string gamertag, string gametype, object unused3, object unused4, int count)
        {
            return entries
                .Where(h => !h.IsScore && Matches(h, gamertag, gametype))
                .OrderByDescending(h => h.Date)
                .Take(count)
                .ToArray();
        }

        static bool Matches(Highscore h, string gamertag, string gametype)
        {
            return (gamertag == null || h.Gamertag == gamertag)
                && (gametype == null || h.Gametype == gametype);
        }

        /// <summary>
        /// Adds an entry to memory. Returns false if an identical entry is already there, or
        /// if it is a progress value older than the one it would replace.
        /// </summary>
        bool Store(Highscore entry)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                Highscore old = entries[i];
                if (old.Date == entry.Date && old.Gamertag == entry.Gamertag && old.Gametype == entry.Gametype
                    && old.Score == entry.Score && old.Statistic == entry.Statistic && old.Note == entry.Note)
                    return false;

                if (!entry.IsScore && !old.IsScore && old.Gamertag == entry.Gamertag
                    && old.Gametype == entry.Gametype && old.Note == entry.Note)
                {
                    if (entry.Date < old.Date)
                        return false;
                    entries[i] = entry;
                    return true;
                }
            }
            entries.Add(entry);
            return true;
        }

        /// <summary>
        /// 1-based place of a just-stored score in its game type (and, if sameGamertag, among
        /// its gamertag's scores), in QueryHighscores order: ties go to the entry stored first.
        /// </summary>
        int Rank(Highscore entry, bool sameGamertag)
        {
            int rank = 1;
            foreach (Highscore other in entries)
            {
                if (other == entry || !other.IsScore || other.Gametype != entry.Gametype)
                    continue;
                if (sameGamertag && other.Gamertag != entry.Gamertag)
                    continue;
                if (other.Score > entry.Score || (other.Score == entry.Score && other.Date <= entry.Date))
                    rank++;
            }
            return rank;
        }

        void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        static string Format(Highscore h)
        {
            return h.Date.Ticks.ToString(CultureInfo.InvariantCulture) + "\t"
                + Clean(h.Gamertag) + "\t"
                + Clean(h.Gametype) + "\t"
                + h.Score.ToString(CultureInfo.InvariantCulture) + "\t"
                + h.Statistic.ToString(CultureInfo.InvariantCulture) + "\t"
                + Clean(h.Note);
        }

        static string Clean(string text)
        {
            if (text == null)
                return "";
            return text.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }

        /// <summary>The entry on one line of the file, or null if the line does not parse.</summary>
        static Highscore Parse(string line)
        {
            string[] fields = line.Split('\t');
            if (fields.Length != 6)
                return null;

            long ticks;
            int score, statistic;
            if (!long.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
                || ticks < DateTime.MinValue.Ticks || ticks > DateTime.MaxValue.Ticks
                || !int.TryParse(fields[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out score)
                || !int.TryParse(fields[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out statistic))
                return null;

            return new Highscore(new DateTime(ticks), fields[1], fields[2], score, statistic, fields[5]);
        }
    }
}
