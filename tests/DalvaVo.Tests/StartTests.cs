/*
 * Walks from launch through the splash screens and sign-in to the exit confirmation, checking the
 * screen stack and menu entries at each stage. Background bubbles must lie within X (-200, 1480)
 * and Y (-200, 920), which is 200 beyond a 1280 by 720 area. The first exit prompt is cancelled
 * and the second accepted, after which the game is expected to close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalvaVo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DalvaVo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsPastTheSplashSignsInAndClosesOnTheExitConfirmation()
        {
            GameDriver.Play(Start);
        }

        static IEnumerable<Func<bool>> Start(GameDriver d)
        {
            // The menu background, the splash screen and the welcome popup on top.
            yield return d.Until<InPlayMessageScreen>();
            Assert.IsType<BackgroundScreen>(d.Screens[0]);
            Assert.IsType<SplashMenuScreen>(d.Screens[1]);
            // The menu background's bubbles, every layer of them, stay on or beside the screen.
            Assert.All((Vector2[])GameDriver.Field(GameDriver.Field(d.Screens[0], "starfield"), "stars"),
                star => Assert.True(star.X > -200 && star.X < 1480 && star.Y > -200 && star.Y < 920, star.ToString()));

            yield return d.Press(Keys.Enter);
            yield return d.Until<SplashMenuScreen>();
            yield return d.Press(Keys.Enter);
            yield return d.Until<BubbleMainMenuScreen>();
            Assert.Equal(new[] { "Sign In", "Exit" }, GameDriver.Entries(d.Top));

            yield return d.Press(Keys.Enter);
            // Sign In changes the entries of the same menu, so the step waits for the count to
            // reach six instead of a new screen type.
            yield return () => GameDriver.Entries(d.Top).Count == 6;
            Assert.Equal(new[] { "Normal Game", "Practice Mode", "Progress", "Options", "Get More", "Exit" }, GameDriver.Entries(d.Top));

            // Exit asks first; cancelling keeps the game.
            yield return d.Press(Keys.Up);
            // Up from the first entry wraps to Exit, so Enter opens the confirmation.
            yield return d.Press(Keys.Enter);
            yield return d.Until<MessageBoxScreen>();
            yield return d.Press(Keys.Escape);
            yield return d.Until<BubbleMainMenuScreen>();

            // The selection is still on Exit after cancelling, so Enter asks again.
            yield return d.Press(Keys.Enter);
            yield return d.Until<MessageBoxScreen>();
            // Declared before the accepting press, so the close it causes counts as expected.
            d.ExpectClose();
            yield return d.Press(Keys.Enter);
            // This step never turns true, so the run can only end with that close.
            yield return () => false;
        }
    }
}
