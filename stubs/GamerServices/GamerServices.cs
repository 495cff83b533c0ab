// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices (LIVE sign-in, the system
// message box and the marketplace), which MonoGame lacks and this machine cannot host.
// One local profile can be signed in; it is never signed in to LIVE. The game is a trial:
// nothing here buys or unlocks it; only a test's own call to SimulateTrialMode may change it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public static class Guide
    {
        static bool isTrialMode = true;

        /// <summary>Always true unless a test calls SimulateTrialMode: the stand-in sells nothing.</summary>
        public static bool IsTrialMode { get { return isTrialMode; } }

        /// <summary>There is no system UI, so the guide is never on screen.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>For tests only: runs the game as the full or the trial version.</summary>
        public static void SimulateTrialMode(bool trialMode)
        {
            isTrialMode = trialMode;
        }

        /// <summary>Signs one local (offline) profile in at PlayerIndex.One.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignedInGamers.SignIn(new SignedInGamer("Player One", PlayerIndex.One));
        }

        /// <summary>The marketplace cannot be reached: nothing is bought and the game stays a trial.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace is not available: the game stays in trial mode.");
        }

        /// <summary>No system UI: writes the title and text to the console and completes at once.</summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title + ": " + text);
            CompletedResult result = new CompletedResult(state);
            if (callback != null) callback(result);
            return result;
        }
    }

    /// <summary>An IAsyncResult that has already completed.</summary>
    public class CompletedResult : IAsyncResult
    {
        readonly ManualResetEvent handle = new ManualResetEvent(true);
        public CompletedResult(object state) { AsyncState = state; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return handle; } }
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        protected Gamer(string gamertag) { Gamertag = gamertag; }

        public string Gamertag { get; private set; }

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public override string ToString() { return Gamertag; }
    }

    public class SignedInGamer : Gamer
    {
        public SignedInGamer(string gamertag, PlayerIndex playerIndex) : base(gamertag)
        {
            PlayerIndex = playerIndex;
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>Local profiles only: LIVE is never reached.</summary>
        public bool IsSignedInToLive { get { return false; } }

        public GamerPrivileges Privileges { get; private set; }
    }

    public class GamerPrivileges
    {
        /// <summary>A local profile has no LIVE privileges.</summary>
        public bool AllowTradeContent { get { return false; } }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection() : base(new List<SignedInGamer>()) { }

        /// <summary>The gamer signed in at that index, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer g in this)
                    if (g.PlayerIndex == index) return g;
                return null;
            }
        }

        internal void SignIn(SignedInGamer gamer)
        {
            if (this[gamer.PlayerIndex] == null) Items.Add(gamer);
        }

        /// <summary>For tests only: signs every profile out.</summary>
        public void SignOutAll()
        {
            Items.Clear();
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException() : base("The gamer lacks the privilege for this operation.") { }
    }

    public class AvatarDescription
    {
    }
}
