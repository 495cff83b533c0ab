/*
 * Exercises main menu entries and several standalone screens, starting from the signed-in main
 * menu. The screens are options volumes, the Get More purchase box, the Top Tips video box,
 * credits, the rate reminder and the frame counter. Each test hands an iterator to
 * GameDriver.Play. Yielded Func<bool> steps gate progress, while asserts in between inspect the
 * top screen, its entries, and private fields read through GameDriver.Field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalvaVo;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DalvaVo.Tests
{
    public class MenuScreensTests
    {
        [Fact]
        public void OptionsSetTheVolumesAndShowThem()
        {
            GameDriver.Play(Options);
        }

        static IEnumerable<Func<bool>> Options(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            // Index 3 is Options in the signed-in order Normal Game, Practice Mode, Progress,
            // Options, Get More, Exit.
            foreach (Func<bool> step in d.Select(3)) yield return step;
            yield return d.Until<OptionsMenuScreen>();
            float music = WorldRules.MusicVolume;
            float sfx = WorldRules.SFXVolume;

            // Enter activates the first entry, music volume. The check allows three decimals
            // because 0.1f steps carry float error. For example, 0.5 becomes about 0.6, and the
            // label shows Math.Round(0.6 * 10), that is "Music Volume: 6".
            yield return d.Press(Keys.Enter);
            Assert.Equal(music + 0.1f, WorldRules.MusicVolume, 3);
            Assert.Equal("Music Volume: " + Math.Round(WorldRules.MusicVolume * 10), GameDriver.Entries(d.Top)[0]);
            // Selecting entry 1 raises the sound-effects volume by the same 0.1 step.
            foreach (Func<bool> step in d.Select(1)) yield return step;
            Assert.Equal(sfx + 0.1f, WorldRules.SFXVolume, 3);

            // A further Select(1) is expected to leave Options, as the wait for the main menu that
            // follows shows.
            foreach (Func<bool> step in d.Select(1)) yield return step;
            yield return d.Until<BubbleMainMenuScreen>();
        }

        [Fact]
        public void GetMoreOpensThePurchaseScreenWhichSellsNothingHere()
        {
            GameDriver.Play(GetMore);
        }

        static IEnumerable<Func<bool>> GetMore(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            // In trial mode index 4 reads Get More; TopTips shows the full version puts Top Tips
            // there instead.
            Assert.Equal("Get More", GameDriver.Entries(d.Top)[4]);
            foreach (Func<bool> step in d.Select(4)) yield return step;
            yield return d.Until<PurchaseScreenVideoMessageBox>();

            // X is pressed on the purchase box, yet trial mode stays on, so nothing is bought.
            yield return d.Press(Keys.X);
            Assert.True(Guide.IsTrialMode);
            yield return d.Press(Keys.Escape);
            yield return d.Until<BubbleMainMenuScreen>();
        }

        [Fact]
        public void TopTipsOfTheFullVersionShowsThatItsVideoIsMissing()
        {
            GameDriver.Play(TopTips);
        }

        static IEnumerable<Func<bool>> TopTips(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            Guide.SimulateTrialMode(false);
            // The label is waited on rather than asserted, because it has to change to Top Tips
            // after trial mode is switched off.
            yield return () => GameDriver.Entries(d.Top)[4] == "Top Tips";
            foreach (Func<bool> step in d.Select(4)) yield return step;
            // Matches the exact VideoMessageBox type and waits for it to be Active before its
            // private VideoExists field is read.
            yield return () => d.Top.GetType() == typeof(VideoMessageBox) && d.Top.ScreenState == ScreenState.Active;
            Assert.False((bool)GameDriver.Field(d.Top, "VideoExists"));

            yield return d.Press(Keys.Escape);
            yield return d.Until<BubbleMainMenuScreen>();
        }

        [Fact]
        public void CreditsLeaveWhenSelected()
        {
            GameDriver.Play(Credits);
        }

        static IEnumerable<Func<bool>> Credits(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            // Credits is not among the menu entries, so it is pushed straight onto the static
            // screen manager.
            global::DalvaVo.DalvaVo.screenManager.AddScreen(new CreditsScreen());
            yield return d.Until<CreditsScreen>();
            yield return d.Press(Keys.Enter);
            yield return d.Until<BubbleMainMenuScreen>();
        }

        [Fact]
        public void TheRateReminderClosesByItselfWhenItsTimeIsUp()
        {
            GameDriver.Play(RateReminder);
        }

        static IEnumerable<Func<bool>> RateReminder(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            // No key is pressed afterwards. Reaching the main menu with accepted set shows that,
            // with these arguments, the reminder closes on its own and raises Accepted.
            DontForgetToRateScreen reminder = new DontForgetToRateScreen("Player One", 0, 0, 0, true);
            bool accepted = false;
            reminder.Accepted += delegate { accepted = true; };
            global::DalvaVo.DalvaVo.screenManager.AddScreen(reminder);
            yield return d.Until<DontForgetToRateScreen>();
            yield return d.Until<BubbleMainMenuScreen>();
            Assert.True(accepted);
        }

        [Fact]
        public void TheFrameCounterCountsTheFramesDrawnEachSecond()
        {
            GameDriver.Play(FrameCounter);
        }

        static IEnumerable<Func<bool>> FrameCounter(GameDriver d)
        {
            // The counter is added as a component with no menu setup. The step waits until its
            // private frameRate field is above zero, meaning at least one tally has been recorded.
            FrameRateCounter counter = new FrameRateCounter(d.Game);
            d.Game.Components.Add(counter);
            yield return () => (int)GameDriver.Field(counter, "frameRate") > 0;
        }
    }
}
