/*
 * Drives the real game through GameDriver scripts to check achievements from event to screen. Each
 * script clears the shared storage with ForgetAllProgress, signs in with SignIn, then registers
 * events on the game's static AchievementManager and checks what the progress page, a popup or the
 * next run shows. GameDriver moves to the next yielded condition only once the previous one holds,
 * so an assertion placed between yields runs in the frame where that condition came true. Texts
 * and Field read private fields of screens by reflection, so renaming those fields breaks these
 * tests. The last test builds its own AchievementManager and starts no game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalvaVo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Highscores2;
using Xunit;

namespace DalvaVo.Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// Read on each access, so a script always gets the manager of the game running in its own
        /// process.
        /// </summary>
        static AchievementManager Achievements
        {
            get { return global::DalvaVo.DalvaVo._achievementManager; }
        }

        /// <summary>
        /// The gamer that SignIn leaves signed in; SaveAchievementValues stores progress under this
        /// gamer.
        /// </summary>
        static SignedInGamer PlayerOne
        {
            get { return Gamer.SignedInGamers[PlayerIndex.One]; }
        }

        /// <summary>
        /// Play runs the script in a separate game process and fails the test when that process
        /// exits with an error, as a failed Assert or a wait past GameDriver's frame limit makes it
        /// do.
        /// </summary>
        [Fact]
        public void PlayShowsOnTheProgressPageThenXStepsThroughTheTablesAndBLeaves()
        {
            GameDriver.Play(ProgressPage);
        }

        static IEnumerable<Func<bool>> ProgressPage(GameDriver d)
        {
            // Tests in one run share a storage folder, so progress saved by an earlier test would
            // change the counts asserted below.
            ForgetAllProgress();
            foreach (Func<bool> step in SignIn(d))
                yield return step;

            // What four rounds of play register: two new levels reached, one round lost, a big
            // drop (a bubble set), a fast clear (a background), a million-point game (a rank).
            foreach (AchievementType type in new[] { AchievementType.Rounds, AchievementType.Roundreached,
                AchievementType.Rounds, AchievementType.Roundreached, AchievementType.Rounds, AchievementType.Roundfail,
                AchievementType.Rounds, AchievementType.Bubblesets, AchievementType.Backgrounds, AchievementType.Rank })
                Achievements.RegisterEvent(type);
            // Nothing registered above appears on the progress page unless it is saved for the
            // signed-in gamer first.
            Achievements.SaveAchievementValues(PlayerOne);
            // Past the unlock popups.
            yield return d.Until<BubbleMainMenuScreen>();

            // Progress is the third entry.
            yield return d.Press(Keys.Down);
            yield return d.Press(Keys.Down);
            // Each Press holds its key for two frames and waits four, so the menu sees the two
            // Downs as separate moves.
            yield return d.Press(Keys.Enter);
            yield return d.Until<HighScoreScreen>();

            // The gamer, the rank title, then level reached 3, rounds 4 and failed rounds 1 in
            // a row from left to right.
            Assert.Equal(new[] { "Player One", "Bubble Buddy", "3", "4", "1" }, Texts(d.Top));
            // Level reached 3 is the two Roundreached events on top of the item each such kind has
            // from the start (see the last test); the same start plus the one Bubblesets and one
            // Backgrounds event gives 2 in both index fields.
            Assert.Equal(2, Field<int>(d.Top, "BubblesetsIndex"));
            Assert.Equal(2, Field<int>(d.Top, "BackgroundsIndex"));

            // Index 0 is the progress page just checked, so each X press from there must bring up
            // the table titled scoreBoardTitles[i].
            for (int i = 1; i < AchievementManager.gametypes.Length; i++)
            {
                yield return d.Press(Keys.X);
                Assert.Contains(AchievementManager.scoreBoardTitles[i], Texts(d.Top));
            }

            // B closes the page from whichever table is showing.
            yield return d.Press(Keys.B);
            yield return d.Until<BubbleMainMenuScreen>();
        }

        [Fact]
        public void TheProgressPageAndTablesStayUpWhenTheProfileSignsOut()
        {
            GameDriver.Play(SignedOutProgressPage);
        }

        static IEnumerable<Func<bool>> SignedOutProgressPage(GameDriver d)
        {
            ForgetAllProgress();
            // Stored before sign-in so the first table has an entry; the table must then list its
            // score as 12.345.
            Storage.Instance.AddHighscore(new Highscore(DateTime.Now, "Player One", AchievementManager.gametypes[1], -12345, 1, "ScoreL"), false);
            foreach (Func<bool> step in SignIn(d))
                yield return step;
            yield return d.Press(Keys.Down);
            yield return d.Press(Keys.Down);
            yield return d.Press(Keys.Enter);
            yield return d.Until<HighScoreScreen>();

            // The page is open when every profile signs out; ten frames later it must still be on
            // top, showing "Loading Data" as its first text instead of closing.
            Gamer.SignedInGamers.SignOutAll();
            yield return d.Frames(10);
            Assert.Equal("Loading Data", Texts(d.Top)[0]);

            // X still moves on to the table of stored highscores while nobody is signed in.
            yield return d.Press(Keys.X);
            Assert.Contains("Player One", Texts(d.Top));
            Assert.Contains("12.345", Texts(d.Top));
        }

        [Fact]
        public void AnUnlockShowsAnAwardmentPopup()
        {
            GameDriver.Play(Popup);
        }

        static IEnumerable<Func<bool>> Popup(GameDriver d)
        {
            ForgetAllProgress();
            foreach (Func<bool> step in SignIn(d))
                yield return step;

            // One Bubblesets event unlocks the next bubble set, which the game announces in a
            // popup.
            Achievements.RegisterEvent(AchievementType.Bubblesets);
            // The popup is searched for anywhere in the screen stack, not only on top; the script
            // ends, and the game closes, as soon as it appears.
            yield return () => d.Screens.OfType<InPlayMessageScreen>().Any(s =>
                Field<string>(s, "message").Contains("Unlock")
                && Field<PopupScreenType>(s, "type") == PopupScreenType.Awardment);
        }

        [Fact]
        public void AGamersProgressComesBackInTheNextRun()
        {
            // Two Play calls are two processes, so the second run sees only what the first saved
            // to the storage folder both inherit.
            GameDriver.Play(PlayAndSave);
            GameDriver.Play(SignInAndFindTheProgress);
        }

        static IEnumerable<Func<bool>> PlayAndSave(GameDriver d)
        {
            ForgetAllProgress();
            foreach (Func<bool> step in SignIn(d))
                yield return step;
            Achievements.RegisterEvent(AchievementType.Rounds);
            Achievements.RegisterEvent(AchievementType.Backgrounds);
            Achievements.SaveAchievementValues(PlayerOne);
        }

        static IEnumerable<Func<bool>> SignInAndFindTheProgress(GameDriver d)
        {
            // No ForgetAllProgress here, so the progress saved by PlayAndSave is still stored.
            foreach (Func<bool> step in SignIn(d))
                yield return step;
            // Rounds reads 1 from its one event; Backgrounds reads 2, the item it has from the
            // start plus the one event.
            Assert.Equal(1, Achievements.CountUnlockedItems(AchievementType.Rounds));
            Assert.Equal(2, Achievements.CountUnlockedItems(AchievementType.Backgrounds));
        }

        [Fact]
        public void EachEventUnlocksTheNextUpToTheLastAndOneOfEachIsThereFromTheStart()
        {
            AchievementManager manager = new AchievementManager();
            List<string> unlocked = new List<string>();
            // Each unlock raises AchievementUnlocked; the handler keeps its message for the checks
            // below.
            manager.AchievementUnlocked += (sender, e) => unlocked.Add(((AchievementEventArg)e).Data.Message);

            Assert.Equal(1, manager.CountUnlockedItems(AchievementType.Roundreached));
            Assert.Equal(1, manager.CountUnlockedItems(AchievementType.Bubblesets));
            Assert.Equal(1, manager.CountUnlockedItems(AchievementType.Backgrounds));
            Assert.Equal(1, manager.CountUnlockedItems(AchievementType.Rank));

            // Twenty events of each kind are more than most of these kinds have items, so their
            // counts stop at the last item.
            for (int i = 0; i < 20; i++)
            {
                manager.RegisterEvent(AchievementType.Bubblesets);
                manager.RegisterEvent(AchievementType.Backgrounds);
                manager.RegisterEvent(AchievementType.Rank);
                manager.RegisterEvent(AchievementType.Roundreached);
            }

            Assert.Equal(BubbleRules.BubbleSetNames.Length, manager.CountUnlockedItems(AchievementType.Bubblesets));
            Assert.Equal(10, manager.CountUnlockedItems(AchievementType.Backgrounds));
            Assert.Equal(6, manager.CountUnlockedItems(AchievementType.Rank));
            // 21 is the starting item plus all twenty events.
            Assert.Equal(21, manager.CountUnlockedItems(AchievementType.Roundreached));
            // The 21 expected unlock messages are written as 7, 9 and 5 in the order Bubblesets,
            // Backgrounds and Rank are registered; for Backgrounds and Rank that is the final
            // count less the item there from the start.
            Assert.Equal(7 + 9 + 5, unlocked.Count);
            Assert.All(unlocked, m => Assert.StartsWith("Unlock", m));
        }

        /// <summary>
        /// Past the splash screen, signed in at the main menu.
        /// </summary>
        static IEnumerable<Func<bool>> SignIn(GameDriver d)
        {
            yield return d.Until<InPlayMessageScreen>();
            yield return d.Press(Keys.Enter);
            yield return d.Until<SplashMenuScreen>();
            yield return d.Press(Keys.Enter);
            yield return d.Until<BubbleMainMenuScreen>();
            yield return d.Press(Keys.Enter);
            // Signing in is complete once the main menu has been rebuilt with six entries.
            yield return () => GameDriver.Entries(d.Top).Count == 6;
        }

        /// <summary>
        /// The tests of a run share the storage folder: the game forgets every stored entry.
        /// </summary>
        static void ForgetAllProgress()
        {
            // Clearing what is loaded and then saving leaves the storage folder empty as well.
            Storage.Instance.ClearLoaded();
            Storage.Instance.StartSaving();
        }

        /// <summary>
        /// The texts of a HighScoreScreen page, from top to bottom and left to right.
        /// </summary>
        static string[] Texts(GameScreen screen)
        {
            // Sorting by Y and then by X gives reading order: texts on one row come left to right,
            // rows from top down.
            return Field<List<Text>>(screen, "hiscoreText").OrderBy(t => t.Pos.Y).ThenBy(t => t.Pos.X).Select(t => t.Str).ToArray();
        }

        static T Field<T>(object o, string name)
        {
            // Only finds private fields that the screen's own class declares; a name it lacks
            // makes GetField return null, and GetValue then throws.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
