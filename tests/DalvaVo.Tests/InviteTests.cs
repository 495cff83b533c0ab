/*
 * Drives the game through accepting a LIVE invite, once in trial mode and once in the full
 * version. Each test reaches the signed-in main menu, raises the invite through reflection and
 * checks which message box ends up on top.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DalvaVo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace DalvaVo.Tests
{
    public class InviteTests
    {
        /// <summary>
        /// LIVE hands an accepted invite to the game's handler.
        /// </summary>
        static void AcceptInvite(GameDriver d)
        {
            // The handler is non-public, so it is found by name; if it is renamed, GetMethod
            // returns null and Invoke throws. It gets a null sender and args for the gamer signed
            // in at PlayerIndex.One.
            typeof(global::DalvaVo.DalvaVo).GetMethod("NetworkSession_InviteAccepted", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(d.Game, new object[] { null, new InviteAcceptedEventArgs(Gamer.SignedInGamers[PlayerIndex.One]) });
        }

        [Fact]
        public void TheTrialTurnsAnInviteDown()
        {
            GameDriver.Play(Trial);
        }

        static IEnumerable<Func<bool>> Trial(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            AcceptInvite(d);
            yield return d.Until<MessageBoxScreen>();
            Assert.StartsWith("Need to unlock full version", (string)GameDriver.Field(d.Top, "message"));
        }

        [Fact]
        public void TheFullVersionJoinsTheInvitedSessionAndReportsThatItFailedOffline()
        {
            GameDriver.Play(FullVersion);
        }

        static IEnumerable<Func<bool>> FullVersion(GameDriver d)
        {
            foreach (Func<bool> step in d.ToSignedInMainMenu()) yield return step;
            // With trial mode off, the handler tries to join instead of asking to unlock.
            Guide.SimulateTrialMode(false);
            AcceptInvite(d);
            Assert.IsType<NetworkBusyScreen>(d.Top);
            yield return d.Until<MessageBoxScreen>();
            // No session can be found offline, so the join fails with SessionNotFound and the main
            // menu stays in the stack below.
            Assert.StartsWith("Failed joining the session (SessionNotFound)", (string)GameDriver.Field(d.Top, "message"));
            Assert.Contains(d.Screens, s => s is BubbleMainMenuScreen);
        }
    }
}
