/*
 * Hosts the game: the constructor builds the 1280x720 graphics manager, prepares WorldRules data,
 * adds the gamer services and screen manager components, initializes audio, and subscribes to
 * highscore storage and network events before loading starts. Initialize puts the first screens on
 * the stack and hooks invite and achievement events. Every storage and network handler writes a
 * line through PrintEvent into WorldRules.scoreSharingEvents, a short scrolling log of Text
 * entries. A few handlers also play a sound, show a popup or message box, or rebuild the screen
 * stack. The static screenManager is shared state that ShowMessage and the invite handler both
 * push screens onto.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Highscores2;

namespace DalvaVo
{
    /// <summary>
    /// One line of the event log: where it is drawn, what it says, and its tint; PrintEvent changes
    /// Pos.Y to scroll it and Color.A to fade it.
    /// </summary>
    public class Text
    {
        public Vector2 Pos;
        public string Str;
        public Color Color = Color.White;



        public Text(Vector2 p, string s)
        {
            Pos = p;
            Str = s;
            Color = Color.White;
        }

        public Text(Vector2 p, string s, Color c)
        {
            Pos = p;
            Str = s;
            Color = c;
        }
    }

    public class DalvaVo : Microsoft.Xna.Framework.Game
    {
        public static GraphicsDeviceManager graphics;
        public static ScreenManager screenManager;

       public static bool IsGameActive;

        public static AchievementManager _achievementManager;

        /// <summary>
        /// Created inside the constructor, because the graphics manager and its preferred back
        /// buffer size have to exist before Run starts the game.
        /// </summary>
        public DalvaVo()
        {
            graphics = new GraphicsDeviceManager(this);

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            Content.RootDirectory = "Content";
            // WorldRules tables are filled here, before any screen is created, because screens
            // added in Initialize may read them.
            WorldRules.GenerateStringList();
            WorldRules.defineShips();
            WorldRules.loadMissions();

            Components.Add(new GamerServicesComponent(this));
            _achievementManager = new AchievementManager();

            // Create the screen manager component.
            screenManager = new ScreenManager(this);

            Components.Add(screenManager);

            // Initialize the AudioManager on the main thread before any asynchronous tasks 
            // in case asynchronous tasks use it.
            AudioManager.Initialize(this, new System.IO.DirectoryInfo(System.IO.Path.Combine(Content.RootDirectory, "audio", "wav")));

            // Adds the two heading entries that PrintEvent keeps at indices 0 and 1 of the log.
            PrintEvent("Network Events"); PrintEvent(" ");

            // Attach to the Highscores event system
            IScoreStorage storage = Highscores2.Storage.Attach(this, false);
            // Every handler is attached before StartLoading, so events raised once loading begins
            // reach these handlers.
            storage.HighscoresChanged += new EventHandler(HighscoresChanged);
            storage.LoadComplete += new EventHandler(st_LoadComplete);
            storage.NewHighscoreFound += new HighscoreEventHandler(st_NewHighscoreFound);
            storage.SaveComplete += new EventHandler(st_SaveComplete);
            storage.StartLoading();

            // Attach to the Xna Networking event system
            XnaNetwork network = XnaNetwork.Attach(this);
            network.SessionDisconnected += new EventHandler(nw_SessionDisconnected);
            network.SessionEstablished += new SessionEstablishedHandler(nw_SessionEstablished);
            network.TryingConnection += new EventHandler(nw_TryingConnection);
            network.GamerJoined += new GamerEventHandler(nw_GamerJoined);
            network.GamerLeft += new GamerEventHandler(nw_GamerLeft);
            network.ErrorMessage += new MessageEventHandler(nw_ErrorMessage);
        }

        protected override void Initialize()
        {
            // Runs first so the components, the screen manager among them, are initialized before
            // any screen is added.
            base.Initialize();
            screenManager.AddScreen(new BackgroundScreen());
            // Where to start the game..
            screenManager.AddScreen(new SplashMenuScreen());



            // With OffTime 4 the popup stays 4 * 60 = 240 input frames, and it fades in over 0.5
            // seconds.
            ShowMessage(PopupScreenType.Message, "Welcometo Bubble Booster", 0.5f, 4f);



            NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(NetworkSession_InviteAccepted);
            // Achievements reach the player as popups; the event args are cast to
            // AchievementEventArg to get the unlocked achievement.
            _achievementManager.AchievementUnlocked += new EventHandler(delegate(object sender, EventArgs e)
            {
                AchievementEventArg achEventArg = (AchievementEventArg)e;
                ShowAchievement(achEventArg.Data);
            });



        }

        void st_SaveComplete(object sender, EventArgs e)
        {
            PrintEvent("SaveComplete");
        }
        /// <summary>
        /// Logs each new highscore with its rank and marks it with a sound.
        /// </summary>
        void st_NewHighscoreFound(object sender, HighscoreEventArgs e)
        {
            PrintEvent(String.Format("NewHighscoreFound {0} {1} {2} {3} {4} {5} {6}",
                e.FromNetwork,
                e.Score.Gamertag,
                e.Score.Score,
                e.Score.Statistic,
                e.Score.Gametype,
                e.RankInGametype,
                e.RankInGamertag));

            AudioManager.PlaySoundEffect("XSelect");

        }
        void st_LoadComplete(object sender, EventArgs e)
        {
            PrintEvent("LoadComplete");

        }
        public void HighscoresChanged(Object sender, EventArgs e)
        {
            PrintEvent("HighscoresChanged");
        }
        void nw_ErrorMessage(object sender, MessageEventArgs e)
        {
            string title = "Network Error";
            string message = "Gamer error: " + e.Message;
            string[] buttons = new string[] { "Bah!" };

            // The Guide shows one message box at a time: an error that arrives while it is on
            // screen is not shown.
            if (Guide.IsVisible) return;
            Guide.BeginShowMessageBox(
                title,
                message,
                buttons,
                0,
                MessageBoxIcon.Error,
               new AsyncCallback(delegate(IAsyncResult ar)
                {
                }),
                null);
        }

        void nw_GamerLeft(object sender, GamerEventArgs e)
        {
            PrintEvent("GamerLeft: " + e.Gamer.Gamertag);

        }
        void nw_GamerJoined(object sender, GamerEventArgs e)
        {
            PrintEvent("GamerJoined: " + e.Gamer.Gamertag);
            AudioManager.PlaySoundEffect("XPowerup1");
        }

        void nw_TryingConnection(object sender, EventArgs e)
        {
            PrintEvent("Retrying Connection");
        }

        void nw_SessionEstablished(object sender, SessionEstablishedEventArgs e)
        {
            PrintEvent("Session Established: " + e.Session.Host.Gamertag);
        }

        void nw_SessionDisconnected(object sender, EventArgs e)
        {
            PrintEvent("Session Disconnected");
            // Highscores are shared again only when the network layer reports that a reconnect is
            // needed.
            if (XnaNetwork.Instance.ReconnectRequired)
                XnaNetwork.Instance.ShareSomeHighscores();
        }
        /// <summary>
        /// Appends a line to the event log, placed at Y = 550 + count * 15. Example: with 10
        /// entries the new one goes to Y 700, the count becomes 11, index 2 (the oldest entry after
        /// the headings) is removed, and entries from index 2 on move up 15, so the new line ends
        /// at 685.
        /// </summary>
        void PrintEvent(String str)
        {

            int lineSpace = 15;

            // Each new line dims every older line by 10 alpha, down to 0; the two heading entries
            // stay in the list, so they reach it.
            for (int i = 0; i < WorldRules.scoreSharingEvents.Count; i++)
                WorldRules.scoreSharingEvents[i].Color.A = (byte)Math.Max(0, WorldRules.scoreSharingEvents[i].Color.A - 10);  

            Text t = new Text(new Vector2(100, 550 + (WorldRules.scoreSharingEvents.Count) * lineSpace), str);
            WorldRules.scoreSharingEvents.Add(t);
            // Past 25 entries the first entry is dropped and every entry moves up one line.
            if (WorldRules.scoreSharingEvents.Count > 25)
            {
                WorldRules.scoreSharingEvents.RemoveAt(0);

                for (int i = 0; i < WorldRules.scoreSharingEvents.Count; i++)
                    WorldRules.scoreSharingEvents[i].Pos.Y -= lineSpace;
            }

            // Past 10 entries the oldest entry after the two headings is dropped, and only entries
            // from index 2 on move up, so the headings keep their place.
            if (WorldRules.scoreSharingEvents.Count > 10)
            {
                WorldRules.scoreSharingEvents.RemoveAt(2);


                for (int i = 2; i < WorldRules.scoreSharingEvents.Count; i++)
                    WorldRules.scoreSharingEvents[i].Pos.Y -= lineSpace;
            }
        }

        /// <summary>
        /// Pushes a timed popup onto the shared screen manager; callable from anywhere because the
        /// manager is static.
        /// </summary>
        public static void ShowMessage(PopupScreenType type, string message, float OnTime, float OffTime)
        {
            InPlayMessageScreen newPopup = new InPlayMessageScreen(message, type, OnTime, OffTime); 
            screenManager.AddScreen(newPopup);
        }

        /// <summary>
        /// The popup style comes from the message text: "Mission " is checked last, so it wins over
        /// "Unlock". The fade-off time grows with length: a 45-character message gives 1 + 45 / 15
        /// = 4 seconds.
        /// </summary>
        void ShowAchievement(XBLIGAchievement newAchievement)
        {
            string message = newAchievement.Message;
            PopupScreenType type = PopupScreenType.Message;
            if (message.Contains("Unlock"))
                type = PopupScreenType.Awardment;
            if (message.Contains("Mission "))
                type = PopupScreenType.Mission;
            InPlayMessageScreen newPopup = new InPlayMessageScreen(message, type, 1 + message.Length / 15);
            screenManager.AddScreen(newPopup);

        }
        /// <summary>
        /// Records the invited gamer and makes that gamer's pad the controlling one, then either
        /// refuses in trial mode or clears the screen stack down to the background and main menu
        /// and joins the session.
        /// </summary>
        void NetworkSession_InviteAccepted(object sender, InviteAcceptedEventArgs e)
        {
            screenManager.invited = e.Gamer;
            WorldRules.controllingPlayer = screenManager.invited.PlayerIndex;
            if (Guide.IsTrialMode)
            {
                // display a message box or take some other appropriate action
                string message = "Need to unlock full version before you can accept this invite.";
                MessageBoxScreen screen = new MessageBoxScreen(message);

                screenManager.AddScreen(screen);

                Console.WriteLine("Cannot accept invite yet because we're in trial mode");
            }
            else
            {
                // The first pass makes sure a main menu exists, so the second pass can find it and
                // call JoinInvitedGame on it.
                BubbleMainMenuScreen screen = null;
                bool mainMenuFound = false;
                foreach (GameScreen gs in screenManager.GetScreens())
                {
                    if (gs is BubbleMainMenuScreen)
                        mainMenuFound = true;

                }

                if (!mainMenuFound)
                    screenManager.AddScreen(new BubbleMainMenuScreen());

                foreach (GameScreen gs in screenManager.GetScreens())
                {
                    if (gs is BackgroundScreen)
                    {
                        continue;
                    }

                    if (gs is BubbleMainMenuScreen)
                    {
                        screen = gs as BubbleMainMenuScreen;
                        continue;
                    }

                    // we need to exit all active game screens 
                    // including pause menu
                    // some games might have other screens that require more intricate cleanup

                    System.Reflection.MethodInfo theMethod;

                    // EndSession is looked up by name, so any screen type that declares a public
                    // EndSession gets it called before it is removed.
                    theMethod = gs.GetType().GetMethod("EndSession");
                    if (theMethod != null)
                    {
                        theMethod.Invoke(gs, null);
                    }

                    gs.ExitScreen();
                    screenManager.RemoveScreen(gs);
                }

                if (screen != null)
                    screen.JoinInvitedGame();
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // Stored on every draw so other code can read whether the window has focus through the
            // static field.
            IsGameActive = this.IsActive;
			GraphicsDevice.Clear(Color.CornflowerBlue);

            // Draw the Game..
            base.Draw(gameTime);
        }

        /// <summary>
        /// Entry point: the game is disposed when Run returns.
        /// </summary>
        static class Program
        {
            static void Main()
            {
                using (DalvaVo game = new DalvaVo())
                {
                    game.Run();
                }
            }
        }
    }
}
