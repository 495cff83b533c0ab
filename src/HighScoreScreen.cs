/*
 * Shows either the signed-in gamer's progress page or one game type's score table, both built from
 * records held by Storage. The constructor starts Storage loading and a close-delay timer. Every
 * Update rebuilds the hiscoreText list for the current view, so the page follows whatever Storage
 * returns at that moment, and Draw lays out icons and that list under one shared vertical offset.
 * HandleInput records a close request and cycles gametypeFilter, which picks the view. Closing
 * waits until the timer is no longer active, then raises Accepted, starts a single save and exits.
 * The AddHighscore and AddProgressData helpers write records into Storage, most of them with
 * random values.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Highscores2;
#endregion

namespace DalvaVo
{
    /// <summary>
    /// Screen showing the player's progress and the high score tables.
    /// </summary>
    public class HighScoreScreen : GameScreen
    {

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
       /// <summary>
        /// Event raised when the screen closes.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;


        /// <summary>
        /// Event raised when the menu has been cancelled.
        /// </summary>
        public event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// Timer that delays closing the screen.
        /// </summary>
        Timer timer = new Timer();
        /// <summary>
        /// Mirrors the timer on each Update: false while it is still active, true once it has
        /// stopped. A close request is only acted on while this is true.
        /// </summary>
        bool timeOver;
        bool GameSaveRequested = false;
        bool SaveNow = true;
        /// <summary>
        /// When true, the screen closes by itself as soon as the timer stops, without waiting for a
        /// B press.
        /// </summary>
        bool AutoClose = false;
        bool InsertDummy = true;
        bool InsertNow = false;
        bool LoadSettings = false;
        bool CloseScreen = false;
        /// <summary>
        /// Cleared on the first closing pass, so Storage.StartSaving is called once even if the
        /// closing branch is reached again on later updates.
        /// </summary>
        bool SingleExitCall = true;
        /// <summary>
        /// Gates the test key bindings in HandleInput and the extra columns and status lines added
        /// by BuildHighscoreTexts and DrawTexts.
        /// </summary>
        bool debug = false;
        /// <summary>
        /// Reset to -1 at the start of every Update. BuildGamerProgressTexts sets it to a value in
        /// 0–5 when it finds a rank record, and Draw shows a rank texture only when it is
        /// non-negative.
        /// </summary>
        int RankIndex = 0;
        int ShipsIndex = 0;
        int ArenasIndex = 0;
        /// <summary>
        /// Counts of unlocked bubble sets and backgrounds. Unlike RankIndex they are not reset each
        /// frame, so they keep their last value. Draw treats items 0 to count-1 as unlocked.
        /// </summary>
        int BubblesetsIndex = 0;
        int BackgroundsIndex = 0;
        /// <summary>
        /// Counts Update calls since the last periodic save; it is not based on elapsed time.
        /// </summary>
        int SaveFrameCounter = 0;
        /// <summary>
        /// Vertical offset added to all content except the title and exit prompt. It is set to -720
        /// on a view change and shrunk on each Update, so the new view slides down into place.
        /// </summary>
        float AnimateVOffset = 0;

        /// <summary>
        /// Only when true does DrawTexts draw hiscoreText.
        /// </summary>
        bool isHighscores = true;

        bool ScoresChanged = false;
        bool SettingsChanged = false;


        /// <summary>
        /// Async idle result.
        /// </summary>
        IAsyncResult result;

        /// <summary>
        /// Async idle state.
        /// </summary>
        object stateobj;

        GamePadState currentState;

        SpriteFont NRFont;

        Texture2D titleTexture;
        Texture2D exitTexture;
        Texture2D padlockTexture;

        Texture2D bubbleSpriteSheet;
        Texture2D RedXTexture;
        /// <summary>
        /// Static, so every instance shares these ten slots; each LoadContent call reloads all of
        /// them.
        /// </summary>
        static Texture2D[] backgroundIconTextures = new Texture2D[10];

        Texture2D[] rankTexture = new Texture2D[10];

        Texture2D BGTexture;
        Color saveColor;

        string[] levelTextureNames =
        {
            "DeathLoopIcon","SpacePortIcon","RetroHeroIcon","QuantumComputerIcon",
            "PrisonYardIcon","DustBowlIcon",
        };

        string[] rankNames =
        {
            "0Cadet",
            "1PilotOfficer",
            "2FlyingOfficer",
            "3FlightLeader",
            "4SquadronLeader",
            "5WingCommander",
            "6Colonel",
            "7SpaceCommodore",
            "8SpaceViceMarshal",
            "9SpaceMarshal",
        };

        /// <summary>
        /// Indexed by RankIndex, which the progress view clamps to 0–5, so only the first six
        /// titles can appear.
        /// </summary>
        string[] rankTitles =
        {
            "Bubble Blowin Baby",
            "Bubble Buddy",
            "Bubble O 7",
            "Bubblissimo",

            "Bubble Master",
            "Bubble Grand Master",

            "Bubblissimo",
            "Bubblissimo",
            "Bubblissimo",
            "Bubblissimo",
                       
        };
        

        Texture2D blankTexture;

        /// <summary>
        /// -1 selects the progress view. Any other value is an index into
        /// AchievementManager.gametypes and scoreBoardTitles. HandleInput never lands on index 0
        /// when cycling.
        /// </summary>
        int gametypeFilter = -1;

        /// <summary>
        /// Cleared and rebuilt on every Update by one of the Build methods, then drawn by
        /// DrawTexts.
        /// </summary>
        List<Text> hiscoreText = new List<Text>();
        List<Text> instructionsText = new List<Text>();

        Text autosaveText;
        Text timerText;
        Text RankNameText;
        Text RankLevelText;

        /// <summary>
        /// Gamertags seen in progress records, in first-seen order. Contains checks keep out
        /// duplicates, and the list only grows.
        /// </summary>
        List<string> HeroGamersList = new List<string>();

        /// <summary>
        /// GetRandomName joins two of these pieces.
        /// </summary>
        static string[] namePieces =
        {
            "Cheese","Eating","Mud","Battler","Cold","Hot","Smell","Tasty","Nerdy",
            "Boring","Dude","Babe","23","25","19"
        };
        /// <summary>
        /// One generator shared by every instance and every random helper below.
        /// </summary>
        static Random r = new Random();


        /// <summary>
        /// String datatypes for Highscores2
        /// </summary>

        static string[] datatypes =
        {
            "ScoreL","ScoreS","ScoreN",
            "Starts","Kills","Deaths",
            "Missions","Rank","","","",
            ""
        };

        List<Text> texts = new List<Text>();
        List<Text> displayText;
        

        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoreScreen()
        {
                TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
                TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);

            // Begins loading stored records. Until a progress query yields this gamer's rows,
            // BuildGamerProgressTexts shows its zero placeholder page.
            Storage.Instance.StartLoading();
            
            saveColor = Color.Orange;
            // The screen cannot close while this timer is active. A B press before it stops is
            // kept in CloseScreen and acted on afterwards. Update does not advance the timer while
            // the Guide is visible.
            timer.Start(4);
            
        }




        /// <summary>
        /// Loads fonts and textures and lays out the debug hint and status lines. Update and Draw
        /// rely on these, so this must run before them.
        /// </summary>
        public override void LoadContent()
        {
            NRFont = ScreenManager.Content.Load<SpriteFont>("Fonts/NewFont2");
            blankTexture = ScreenManager.Content.Load<Texture2D>("Textures/blank");

            if (WorldRules.primaryShipTextures[0] == null)
            {
            }
            
            
            for (int i = 0; i < backgroundIconTextures.Length; i++)
            {
                // The D2 format pads the index to two digits, so slots 0–9 load Icon00 through
                // Icon09.
                backgroundIconTextures[i] = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Icons/Icon" + i.ToString("D2"));
            }


            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Screens/PlayerProgressScreen");
            exitTexture = ScreenManager.Game.Content.Load<Texture2D>("XNextBBack");
            padlockTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Padlock");

            bubbleSpriteSheet = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/BubbleSprites/BubbleSprites2");

            BGTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Screens/HighScoreScreen");

            // Lines stack downward s = 18 pixels apart from y = 30. The title is followed by a
            // blank line, so the key hints sit at y 66, 84, 102, 120, 138 and 156.
            int y = 30, s = 18;
            instructionsText.Add(new Text(new Vector2(80, y), "Highscores Test"));
            y += s; y += s;
            instructionsText.Add(new Text(new Vector2(80, y), "(L)T Add Highscore for you"));
            y += s;
            instructionsText.Add(new Text(new Vector2(80, y), "(R)T Add Highscore for random"));
            y += s;
            instructionsText.Add(new Text(new Vector2(80, y), "(X) Filter Highscores"));
            y += s;
            instructionsText.Add(new Text(new Vector2(80, y), "(Y) Save Highscores"));
            y += s;
            instructionsText.Add(new Text(new Vector2(80, y), "START(ENTER) Clear Highscores"));
            y += s;
            instructionsText.Add(new Text(new Vector2(80, y), "RB(CTRL) Trim Highscores"));

            // Restarts the column at 40 + 18 = 58 for the autosave line, then 76 for the sharing
            // timer line.
            y = 40; y += s;

            autosaveText = new Text(new Vector2(80, y), "(LB) Autosave is OFF");
            y += s;

            timerText = new Text(new Vector2(80, y), "Sharing Ends : ");
        }


        public override void UnloadContent()
        {
        }

        /// <summary>
        /// Runs the per-frame cycle: refresh the timer text, advance the periodic save, decay the
        /// slide offset, rebuild the texts for the current view, then handle the delayed close.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {


            // SecondsLeft is reduced modulo 1000 before indexing WorldRules.stringList, which
            // keeps the index within 0–999 for non-negative counts.
            timerText.Str = "Sharing Ends : " + WorldRules.stringList[XnaNetwork.Instance.SecondsLeft % 1000];

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // update save countdown in frames
            SaveFrameCounter++;

            // A save starts on the 54001st call and the counter then restarts. At 60 updates per
            // second that is about every 15 minutes.
            if (SaveFrameCounter > 54000)
            {
                SaveFrameCounter = 0;
                Storage.Instance.StartSaving();
            }



            // Cleared before the rebuild, so a rank icon only appears in frames where the progress
            // view found a rank record. In the table view it stays -1 and Draw skips the icon.
            RankIndex = -1; ShipsIndex = -1; ArenasIndex = -1;
            // The target is zero, and each call divides the offset by 1.5. For example, -720
            // becomes -480, then -320, then about -213.3.
            AnimateVOffset = (AnimateVOffset + 0) / 1.5f;

            // Snaps to zero once the squared offset is under 0.5 (magnitude below about 0.707),
            // ending the geometric tail. Starting from -720 this takes 18 updates.
            if (AnimateVOffset * AnimateVOffset < 0.5f) AnimateVOffset = 0;

            // The progress view reads the controlling gamer's records; any other filter shows that
            // game type's score table.
            if (gametypeFilter == -1)
            {
                BuildGamerProgressTexts(Gamer.SignedInGamers[WorldRules.controllingPlayer]);
            }
            else
            {
                BuildHighscoreTexts();
            }

            // timeOver is recomputed every frame from the timer, so the close branch below only
            // runs after the timer has stopped.
            if (timer.IsActive)
            {
                // Not timed out yet, but still counting down.
                timeOver = false;
                if (!Guide.IsVisible) timer.Update(gameTime);
            }
            else
            {
                // Time has just freshly run out.
                timeOver = true;
            }

            if (timeOver)
            {
                // With AutoClose set, the first frame after the timer stops counts as a close
                // request.
                if (AutoClose) CloseScreen = true;

                if (CloseScreen)
                {

                    // Accepted is raised before ExitScreen; having no subscriber is allowed.
                    if (Accepted != null)
                        Accepted(this, EventArgs.Empty);

                    if (SingleExitCall)
                    {
                        SingleExitCall = false;
                        Storage.Instance.StartSaving();
                    }

                    // Also reached when B was pressed before the timer stopped, as soon as the
                    // timer stops.
                    ExitScreen();
                }
            }

        }


        /// <summary>
        /// Lets the user close the screen or switch between score tables.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Only sets a request; Update performs the actual close once the timer has stopped.
            if (input.IsNewButtonPress(Buttons.B)
                || input.IsNewKeyPress(Keys.B))
                CloseScreen = true;

            
            // X cycles the view and starts the slide-in animation.
            if (input.IsNewButtonPress(Buttons.X)
            || input.IsNewKeyPress(Keys.X))
            {
                  // Steps the filter and skips 0: -1 goes to 1, then 2, 3 and so on. For example,
                  // with four game types the cycle is -1, 1, 2, 3, -1.
                  gametypeFilter++;
                  if (gametypeFilter == 0) gametypeFilter = 1;

                AudioManager.PlaySoundEffect("Swish 3");
                // Draw adds this to globalOffset, and Update decays it toward zero, so the new
                // view drops in from 720 pixels above.
                AnimateVOffset = -720;

                // The wrap check comes after the increment and the skip of 0, so the last valid
                // index is shown before the cycle returns to the progress view.
                if (gametypeFilter >= AchievementManager.gametypes.Length)
                    gametypeFilter = -1;
                
            }



            // Test bindings, active only while debug is set; each one reacts to a fresh press
            // only.
            if (debug)
            {
                if (input.IsNewButtonPress(Buttons.LeftTrigger)
                    || input.IsNewKeyPress(Keys.L))
                {
                    // Adds one randomized score row for the controlling gamer, or for Guest if no
                    // gamer is signed in.
                    AddHighscore(Gamer.SignedInGamers[WorldRules.controllingPlayer]);
                }

                // Reloads achievement values for the controlling gamer.
                if (input.IsNewButtonPress(Buttons.RightTrigger)
                || input.IsNewKeyPress(Keys.R))

                    DalvaVo._achievementManager.LoadAchievementValues(Gamer.SignedInGamers[WorldRules.controllingPlayer]);


                if (input.IsNewButtonPress(Buttons.Y)
                    || input.IsNewKeyPress(Keys.Y))
                    Storage.Instance.StartSaving();

                if (input.IsNewButtonPress(Buttons.LeftShoulder)
                    || input.IsNewKeyPress(Keys.N))
                {
                    // Flips the shared Storage.Autosave flag and refreshes the status text;
                    // DrawTexts shows that text only in debug mode.
                    Storage.Autosave = !Storage.Autosave;
                    autosaveText.Str = "LB) Autosave is " + (Storage.Autosave ? "ON" : "OFF");
                }

                // Passes null to Storage.KeepSomeHighscores.
                if (input.IsNewButtonPress(Buttons.RightShoulder)
                    || input.IsNewKeyPress(Keys.S))
                    Storage.Instance.KeepSomeHighscores(null);

                // Calls Storage.ClearLoaded on the loaded records.
                if (input.IsNewButtonPress(Buttons.Start)
                    || input.IsNewKeyPress(Keys.Enter))
                    Storage.Instance.ClearLoaded();
            }
        }





        /// <summary>
        /// Two pieces are drawn independently, so repeats such as MudMud can occur; 15 pieces give
        /// 225 combinations.
        /// </summary>
        private string GetRandomName()
        {
            return namePieces[r.Next(namePieces.Length)] +
                namePieces[r.Next(namePieces.Length)];
        }

        private void AddHighscore(SignedInGamer g)
        {
            // A missing gamer is recorded as Guest and not sharable. Otherwise the
            // AllowTradeContent privilege decides whether the row gets the ScoreS tag.
            AddHighscore((g == null) ? "Guest" : g.Gamertag, false, (g == null) ? false : g.Privileges.AllowTradeContent);
        }

        /// <summary>
        /// Forwards random counts to the string overload: starts 0–999, rounds 0–94, round fails
        /// 0–99, round reached 0–10, rank 0–8, bubble sets 0–15, backgrounds 0–8.
        /// </summary>
        private void AddProgressData(SignedInGamer g, int starts, int rounds, int roundfail, int roundreached, int rank, int bubblesets, int backgrounds)
        {
            AddProgressData((g == null) ? "Guest" : g.Gamertag, r.Next(1000), r.Next(95), r.Next(100), r.Next(11), r.Next(9), r.Next(16), r.Next(9));
        }

        private void AddHighscore()
        {
            // Uses a random name and passes network as true to Storage.
            AddHighscore(GetRandomName(), true);
        }

        private void AddHighscore(string name, bool network)
        {
            // timeMult (1–10) scales the score and is stored as the statistic. Scores are
            // multiples of 10 up to 9999 × 10 × 10 = 999,900.
            int timeMult = r.Next(10) + 1;
            // Backdates by (r.Next() & 65535) × 10^9 ticks. A tick is 100 ns, so each unit is 100
            // seconds and the offset reaches about 75.8 days; for example, 864 units is exactly
            // one day. The game type may be any index, including 0.
            Highscore hs = new Highscore(
                new DateTime(Timing.NowTicks - (r.Next() & 65535) * 1000000000L),
                name,
                AchievementManager.gametypes[r.Next(AchievementManager.gametypes.Length)],
                r.Next(10000) * 10 * timeMult, timeMult, "ScoreL");
            Storage.Instance.AddHighscore(hs, network);
        }

        private void AddHighscore(string name, bool network, bool sharable)
        {
            // Precedence is network over sharable over local: network gives ScoreN even when
            // sharable is also true.
            string datatype = "ScoreL";
            if (sharable) datatype = "ScoreS";
            if (network) datatype = "ScoreN";

            int timeMult = r.Next(10) + 1;
            // Picks index 1 to Length-1, never 0, which AddProgressData uses for progress records.
            int gametype = r.Next(AchievementManager.gametypes.Length - 1) + 1;
            int multD = 1;
            // Fast game types store negative scores. BuildHighscoreTexts prints Score × -0.001, so
            // for example -12340 shows as 12.340.
            if (AchievementManager.gametypes[gametype].Contains("Fast")) multD = -1;

            Highscore hs = new Highscore(
                new DateTime(Timing.NowTicks - (r.Next() & 65535) * 1000000000L),
                name,
                AchievementManager.gametypes[gametype],
                r.Next(10000) * 10 * timeMult * multD, timeMult, datatype);
            Storage.Instance.AddHighscore(hs, network);
        }

        private void AddHighscore(string name, bool network, bool sharable, int score, int statistic, string gameType)
        {
            // Only sharable chooses the tag here; network is passed straight to Storage and does
            // not affect it.
            string datatype = "ScoreL";
            if (sharable) datatype = "ScoreS";

            // Stamped with the current time, not backdated, and the score and statistic are stored
            // as given.
            Highscore hs = new Highscore(
                new DateTime(Timing.NowTicks),
                name,
                gameType,
                score, statistic, datatype);
            Storage.Instance.AddHighscore(hs, network);
        }

        /// <summary>
        /// Writes one progress record per counter. BuildGamerProgressTexts later picks each value
        /// out by comparing the record's Note with the same achNoteText entries.
        /// </summary>
        private void AddProgressData(string name, int starts, int rounds, int roundfail, int roundreached, int rank, int bubblesets, int backgrounds)
        {
            int timeMult = r.Next(10) + 1; 
            // One timestamp is shared by all seven records.
            DateTime now = new DateTime(Timing.NowTicks);
            // Seven records follow, all under gametypes[0] with statistic -1. They use achNoteText
            // entries 0–6 in this order: starts, rounds, round fails, round reached, rank, bubble
            // sets, backgrounds.
            Highscore hs = new Highscore(
                now,
                name,
                AchievementManager.gametypes[0],
                starts,
                -1,
                AchievementManager.achNoteText[0]);

            Storage.Instance.AddHighscore(hs, false);

            hs = new Highscore(
               now,
               name,
               AchievementManager.gametypes[0],
               rounds,
               -1,
               AchievementManager.achNoteText[1]);

            Storage.Instance.AddHighscore(hs, false);

            hs = new Highscore(
              now,
              name,
              AchievementManager.gametypes[0],
              roundfail,
              -1,
              AchievementManager.achNoteText[2]);

            Storage.Instance.AddHighscore(hs, false);

            hs = new Highscore(
             now,
             name,
             AchievementManager.gametypes[0],
             roundreached,
             -1,
             AchievementManager.achNoteText[3]);

            Storage.Instance.AddHighscore(hs, false);

            hs = new Highscore(
            now,
            name,
            AchievementManager.gametypes[0],
            rank,
            -1,
            AchievementManager.achNoteText[4]);

            Storage.Instance.AddHighscore(hs, false);

            hs = new Highscore(
            now,
            name,
            AchievementManager.gametypes[0],
            bubblesets,
            -1,
            AchievementManager.achNoteText[5]);

            Storage.Instance.AddHighscore(hs, false);

            hs = new Highscore(
            now,
            name,
            AchievementManager.gametypes[0],
            backgrounds,
            -1,
            AchievementManager.achNoteText[6]);

            Storage.Instance.AddHighscore(hs, false);
        }

        /// <summary>
        /// Builds the score table for the current filter. It indexes gametypes[gametypeFilter]
        /// directly, so it needs a filter other than -1, which is how Update calls it.
        /// </summary>
        private void BuildHighscoreTexts()
        {
            hiscoreText.Clear();
            
            Vector2 rel = new Vector2(150, 90);

            // Asks Storage for the current game type's rows, passing 20 as the last argument.
            Highscore[] highscores =  Storage.Instance.QueryHighscores(null, gametypeFilter == -1 ? null : AchievementManager.gametypes[gametypeFilter], null, null, 20);

            // Title anchored at x 640. DrawTexts recognises it by its text and shifts it left by
            // half its width to centre it.
            hiscoreText.Add(new Text(new Vector2(640 , rel.Y - 40), gametypeFilter == -1 ? "Achievement Data" : AchievementManager.scoreBoardTitles[gametypeFilter]));
            // Header row at y 30 and data rows from y 60, 22 pixels apart, all shifted by rel
            // (150, 90).
            int y = 30, s = 22;
            int sy = 60;

            Color defaultColor = Color.LightCyan;

            hiscoreText.Add(new Text(new Vector2(80 , y)  + rel, "When", defaultColor));
            hiscoreText.Add(new Text(new Vector2(260 , y) + rel, "Who", defaultColor));
            if(debug)hiscoreText.Add(new Text(new Vector2(460, y) + rel, "Type", defaultColor));

            // The Time header is right-aligned on x 740. DrawTexts draws table text at scale 0.4 ×
            // 1.1 = 0.44, so subtracting the width times 0.44 puts its right edge at 740. For
            // example, a 50-pixel word starts at 718.
            if (AchievementManager.gametypes[gametypeFilter].Contains("Fast"))
                hiscoreText.Add(new Text(new Vector2(740- NRFont.MeasureString("Time").X*0.4f * 1.1f , y) + rel, "Time", defaultColor));
            else
            {
                // HighLevel tables show the score under a Level heading and drop the statistic
                // column; the other types label the statistic column Level.
                if (AchievementManager.gametypes[gametypeFilter] == "HighLevel")
                    hiscoreText.Add(new Text(new Vector2(660 , y) + rel, "Level", defaultColor));
                else
                    hiscoreText.Add(new Text(new Vector2(660, y) + rel, "Score", defaultColor));
            }

            if(AchievementManager.gametypes[gametypeFilter] != "HighLevel")
            hiscoreText.Add(new Text(new Vector2(800 , y) + rel, "Level", defaultColor));
            if(debug)hiscoreText.Add(new Text(new Vector2(850 , y) + rel, "Note", defaultColor));

            Color color = Color.White;

            for (int i = 0; i < highscores.Length; i++)
            {
                // Keeps only rows whose Note starts with Sc. Substring(0, 2) throws
                // ArgumentOutOfRangeException if a Note has fewer than two characters.
                if (highscores[i].Note.Substring(0, 2) == "Sc")
                {
                    color = Color.White;
                    Highscore h = highscores[i];

                    // The controlling gamer's own rows are drawn light gray instead of white.
                    if (Gamer.SignedInGamers[WorldRules.controllingPlayer] != null && Gamer.SignedInGamers[WorldRules.controllingPlayer].Gamertag == h.Gamertag)
                    {
                        color = Color.LightGray;
                    }

                    // Row y uses the index in the full query result, so a skipped non-score row
                    // leaves a blank line. For example, i = 3 gives 60 + 66 = 126, plus rel 90,
                    // which is 216.
                    hiscoreText.Add(new Text(new Vector2(80, sy + s * i) + rel, h.Date.ToShortDateString(), color));
                    hiscoreText.Add(new Text(new Vector2(260, sy + s * i) + rel, h.Gamertag, color));
                    if(debug) hiscoreText.Add(new Text(new Vector2(460, sy + s * i) + rel, h.Gametype, color));

                    // Converts the stored negative value to a positive time with three decimals
                    // and right-aligns it on x 740, as the header is.
                    if (AchievementManager.gametypes[gametypeFilter].Contains("Fast"))
                        hiscoreText.Add(new Text(new Vector2(740 - NRFont.MeasureString((h.Score * -0.001f).ToString("0.000")).X * 0.4f * 1.1f, sy + s * i) + rel, (h.Score * -0.001f).ToString("0.000"), color));
                    else
                        hiscoreText.Add(new Text(new Vector2(660, sy + s * i) + rel, h.Score.ToString(), color));

                    // Omitted for HighLevel, matching the header row.
                    if (AchievementManager.gametypes[gametypeFilter] != "HighLevel")
                        hiscoreText.Add(new Text(new Vector2(800, sy + s * i) + rel, h.Statistic.ToString(), color));

                    if(debug) hiscoreText.Add(new Text(new Vector2(850, sy + s * i) + rel, h.Note, color));
                }
            }


        }


        /// <summary>
        /// Lists every non-score record as a row of date, gamertag, game type, score, statistic and
        /// note. Rows are 20 pixels apart from y 100 + 180 = 280.
        /// </summary>
        private void BuildGamerProgressTexts(string name)
        {
            hiscoreText.Clear();

            Vector2 rel = new Vector2(150, 180);           

            Highscore[] highscores = Storage.Instance.QueryHighscores(null , gametypeFilter == -1 ? null : AchievementManager.gametypes[gametypeFilter], null, null, 20);


            for (int i = 0; i < highscores.Length; i++)
            {
                if(highscores[i].Note.Substring(0,2) != "Sc")
                {
                    Highscore h = highscores[i];
                    if(!HeroGamersList.Contains(h.Gamertag)) HeroGamersList.Add(h.Gamertag);

                    hiscoreText.Add(new Text(new Vector2(80, 100 + 20 * i) + rel, h.Date.ToShortDateString()));
                    hiscoreText.Add(new Text(new Vector2(260, 100 + 20 * i) + rel, h.Gamertag));
                    hiscoreText.Add(new Text(new Vector2(460, 100 + 20 * i) + rel, h.Gametype));
                    hiscoreText.Add(new Text(new Vector2(660, 100 + 20 * i) + rel, h.Score.ToString()));
                    hiscoreText.Add(new Text(new Vector2(800, 100 + 20 * i) + rel, h.Statistic.ToString()));
                    hiscoreText.Add(new Text(new Vector2(850, 100 + 20 * i) + rel, h.Note));
                }


            }
            hiscoreText.Add(new Text(new Vector2(420, 220), "Progress Of Gamer:" ));
            // Reads HeroGamersList[0], so at least one gamertag must already be in the list, or
            // this throws.
            hiscoreText.Add(new Text(new Vector2(640, 220), HeroGamersList[0]));
        }

        /// <summary>
        /// Builds the progress page from the controlling gamer's own records. Each counter is
        /// placed by matching the record's Note to an achNoteText entry.
        /// </summary>
        private void BuildGamerProgressTexts(SignedInGamer g)
        {
            hiscoreText.Clear();

            Vector2 rel = new Vector2(170, 40);

            // Uses QueryGamerProgress, which returns the progress records rather than the score
            // table.
            Highscore[] highscores = Storage.Instance.QueryGamerProgress(null, gametypeFilter == -1 ? null : AchievementManager.gametypes[gametypeFilter], null, null, 20);

            int counter = 0;

            for (int i = 0; i < highscores.Length; i++)
            {
                if (highscores[i].Note.Substring(0, 2) != "Sc")
                {
                    Highscore h = highscores[i];
                    if (!HeroGamersList.Contains(h.Gamertag)) HeroGamersList.Add(h.Gamertag);

                    int sc = 0;

                    // Only the controlling gamer's rows are placed on the page, but every
                    // non-score row still adds its gamertag to HeroGamersList.
                    if (g != null && g.Gamertag != null && h.Gamertag == g.Gamertag)
                    {
                        // The round-reached record (entry 3) also supplies the gamertag heading,
                        // so the name appears once this record is found.
                        if (highscores[i].Note == AchievementManager.achNoteText[3])
                        {
                            hiscoreText.Add(new Text(new Vector2(240, 85) + rel, h.Gamertag));
                            // The progress view is drawn at scale 1.0, so subtracting half the
                            // unscaled width centres the number on x 310. For example, a 40-pixel
                            // "125" starts at 290.
                            hiscoreText.Add(new Text(new Vector2(310 - NRFont.MeasureString(h.Score.ToString()).X/2, 270) + rel, h.Score.ToString()));
                        }
                        if (highscores[i].Note == AchievementManager.achNoteText[0])
                        {
                        }
                        if (highscores[i].Note == AchievementManager.achNoteText[1])
                        {
                           hiscoreText.Add(new Text(new Vector2(446 - NRFont.MeasureString(h.Score.ToString()).X/2, 270) + rel, h.Score.ToString()));
                        
                        }
                        if (highscores[i].Note == AchievementManager.achNoteText[2])
                        {
                            hiscoreText.Add(new Text(new Vector2(582 - NRFont.MeasureString(h.Score.ToString()).X/2, 270) + rel, h.Score.ToString()));
                        }

                        // Background and bubble-set counts come from
                        // AchievementManager.CountUnlockedItems, not from the record's score.
                        if (highscores[i].Note == AchievementManager.achNoteText[6])
                        {
                            BackgroundsIndex = DalvaVo._achievementManager.CountUnlockedItems(AchievementType.Backgrounds);
                        }

                        if (highscores[i].Note == AchievementManager.achNoteText[5])
                        {
                            BubblesetsIndex = DalvaVo._achievementManager.CountUnlockedItems(AchievementType.Bubblesets);
                        }

                        // The rank shown is the unlocked count minus one, clamped to 0–5. For
                        // example, 8 unlocked gives 7, which clamps to 5 (Bubble Grand Master); 0
                        // unlocked gives -1, which clamps to 0.
                        if (highscores[i].Note == AchievementManager.achNoteText[4])
                        {
                            int RankMax = 9;
                            RankIndex = DalvaVo._achievementManager.CountUnlockedItems(AchievementType.Rank) - 1; if (RankIndex < 0) RankIndex = 0; if (RankIndex > 5) RankIndex = 5;
                            string srank = "Level : " + RankIndex;
                            hiscoreText.Add(new Text(new Vector2(240, 165) + rel, rankTitles[RankIndex]));
                         }
                    }
                }


            }

            // Nothing was placed, for example with no signed-in gamer or before Storage has
            // returned this gamer's rows, so a placeholder page is shown.
            if (hiscoreText.Count == 0)
            {
                if (g != null && g.Gamertag != null) hiscoreText.Add(new Text(new Vector2(240, 85) + rel, g.Gamertag)); else hiscoreText.Add(new Text(new Vector2(240, 85) + rel, "Loading Data"));

                // A right-aligned "0" ending at x 612, plus zeros centred on the three counter
                // columns used above.
                hiscoreText.Add(new Text(new Vector2(612-NRFont.MeasureString("0").X, 165) + rel, "0"));
                hiscoreText.Add(new Text(new Vector2(310-NRFont.MeasureString("0").X/2, 270) + rel, "0"));
                hiscoreText.Add(new Text(new Vector2(446-NRFont.MeasureString("0").X/2, 270) + rel, "0"));
                hiscoreText.Add(new Text(new Vector2(582-NRFont.MeasureString("0").X/2, 270) + rel, "0"));
                
                // Default unlock counts: bubble set 0 and backgrounds 0–1 appear unlocked, and
                // rank 0 makes Draw show the first rank texture.
                ArenasIndex = 2;
                ShipsIndex = 2;
                RankIndex = 0; BubblesetsIndex = 1; BackgroundsIndex = 2;

                int RankMax = 9;
                    string srank = "Level : " + RankIndex;
                    hiscoreText.Add(new Text(new Vector2(240, 165) + rel, rankTitles[0]));
            }

        }

        
       



        /// <summary>
        /// Draws hiscoreText with a scale that depends on the view, plus the debug-only status
        /// lines, all shifted by the caller's offset.
        /// </summary>
        public void DrawTexts(SpriteBatch spriteBatch,      Vector2 offset)
        {
            float size = 0.4f;
            Vector2 textOffset = Vector2.Zero;
            Color color = Color.White;

            if (isHighscores)
            {
                if (gametypeFilter == -1)
                {
                    // The progress view draws every line at scale 0.4 × 2.5 = 1.0, which the
                    // centring in BuildGamerProgressTexts assumes.
                    foreach (Text t in hiscoreText)
                    {
                        spriteBatch.DrawString(NRFont, t.Str,
                           t.Pos + offset,
                           t.Color, 0, new Vector2(0, 0), size*2.5f, SpriteEffects.None, 0);
                    }
                }
                else
                {
                    foreach (Text t in hiscoreText)
                    {

                        // The table title is centred by subtracting half its unscaled width, which
                        // is correct because it is drawn at scale 1.0.
                        if (t.Str.Contains(AchievementManager.scoreBoardTitles[gametypeFilter]))
                        {
                            textOffset = new Vector2((NRFont.MeasureString(t.Str).X) / 2, 0);


                            spriteBatch.DrawString(NRFont, t.Str,
                                  t.Pos + offset - textOffset,
                                  t.Color, 0, new Vector2(0, 0), size * 2.5f, SpriteEffects.None, 0);
                        }
                        else
                        {
                            // All other table text is drawn at scale 0.44, the factor
                            // BuildHighscoreTexts uses for right alignment.
                            spriteBatch.DrawString(NRFont, t.Str,
                                 t.Pos + offset ,
                                 t.Color, 0, new Vector2(0, 0), size * 1.1f, SpriteEffects.None, 0);
                        
                        }

                    }
                }
            }


            bool isConnectionAlive = true;

            if (debug)
            {
                // Debug only: the score-sharing event lines kept in WorldRules.
                foreach (Text t in WorldRules.scoreSharingEvents)
                {
                    spriteBatch.DrawString(NRFont, t.Str,
                       t.Pos + offset,
                       t.Color, 0, new Vector2(0, 0), size, SpriteEffects.None, 0);
                }
            }
            if (debug) spriteBatch.DrawString(NRFont, autosaveText.Str,
                autosaveText.Pos + offset,
                autosaveText.Color, 0, new Vector2(0, 0), size, SpriteEffects.None, 0);

            if (debug) spriteBatch.DrawString(NRFont, timerText.Str,
                timerText.Pos + offset,
                timerText.Color, 0, new Vector2(0, 0), size, SpriteEffects.None, 0);

            // These rank lines are drawn only when they have been assigned and the progress view
            // is active.
            if(RankNameText != null && gametypeFilter == -1)spriteBatch.DrawString(NRFont, RankNameText.Str,
                RankNameText.Pos + offset,
                RankNameText.Color, 0, new Vector2(0, 0), size, SpriteEffects.None, 0);

            if(RankLevelText != null && gametypeFilter == -1)spriteBatch.DrawString(NRFont, RankLevelText.Str,
                RankLevelText.Pos + offset,
                RankLevelText.Color, 0, new Vector2(0, 0), size, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Flips between the score table and the sharing event list.
        /// </summary>
        private void ToggleHighscores()
        {
            isHighscores = !isHighscores;

            if (isHighscores)
            {
                BuildHighscoreTexts();
                // displayText refers to the same list instance, so later rebuilds of hiscoreText
                // show through it.
                displayText = hiscoreText;
            }
            else
            {
                displayText = WorldRules.scoreSharingEvents;
            }


        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // Dims what lies behind by a fifth of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 10);

           Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
           Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // begin Position
           Color color = Color.White;
            // title Position
           Vector2 titlePosition = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * .03f);

            // use a squared curve to slide text along top
            float slideIn = 0;
            // Squaring eases the slide. For example, at transition position 0.5 content sits 0.25
            // × 256 = 64 pixels higher.
            slideIn = (float)Math.Pow(TransitionPosition, 2);

           titlePosition.Y -= slideIn * 256;
           // globalOffset combines the transition slide with the view-change offset; the title
           // follows only the transition slide.
           Vector2 globalOffset = new Vector2(0 , slideIn * -256 + AnimateVOffset);


            ScreenManager.SpriteBatch.Begin();

            if (gametypeFilter == -1)
                 ScreenManager.SpriteBatch.Draw(titleTexture, titlePosition,
                             Color.White);

            // The modulo keeps the index within the ten texture slots.
            if (RankIndex >= 0 && WorldRules.rankTexture[RankIndex%10] != null)
            ScreenManager.SpriteBatch.Draw(WorldRules.rankTexture[RankIndex%10], new Vector2(930,210) + globalOffset, Color.White);

            if (gametypeFilter == -1)
            {

                // One bubble icon and label per bubble set. Sets with index BubblesetsIndex or
                // higher are dimmed and padlocked.
                for (int i = 0; i < BubbleRules.BubbleSetNames.Length; i++)
                {
                    bool lockedBubbleset = false;
                    Color bubblelockcolor = Color.White;
                    // For example, BubblesetsIndex = 1 leaves only set 0 unlocked.
                    if (i > BubblesetsIndex - 1)
                    {
                        bubblelockcolor = Color.DarkGray * 0.5f;
                        lockedBubbleset = true;
                    }

                    Vector2 pos = Vector2.Zero;
                    bool isSelected = false;

                    // The sheet holds ten square frames per row, one row per bubble set. For
                    // example, a 640-pixel sheet gives 64-pixel frames and icons 92 pixels apart.
                    int bubbleWidth = bubbleSpriteSheet.Width / 10;

                    // Seconds is the 0–59 component, so the frame advances once a second through
                    // 0–7. It restarts each minute: seconds 56–59 show frames 0–3, then 0 follows.
                    int bubbleFrame = (gameTime.TotalGameTime.Seconds % 8);

                    pos = new Vector2(154 + i * (bubbleWidth / 2 + 60), 555) + globalOffset;
                    // Drawn at half the frame size. Each icon is spaced bubbleWidth/2 + 60 pixels
                    // from the next.
                    ScreenManager.SpriteBatch.Draw(bubbleSpriteSheet,
                        new Rectangle((int)pos.X, (int)pos.Y + 10, bubbleWidth / 2, bubbleWidth / 2), new Rectangle(bubbleFrame * bubbleWidth, i * bubbleWidth, bubbleWidth, bubbleWidth),
                        bubblelockcolor, 0, Vector2.Zero, SpriteEffects.None, 0);
                  
                    // The set name is drawn 60 pixels below the icon at half scale, tilted by the
                    // given angle.
                    ScreenManager.SpriteBatch.DrawString(NRFont, BubbleRules.BubbleSetNames[i],
                        new Vector2(pos.X, pos.Y+60), bubblelockcolor,
                        -0.2616667f, new Vector2(0, 0), 0.5f, SpriteEffects.None, 0);

                    // The padlock is drawn in full colour over the dimmed icon.
                    if(lockedBubbleset) ScreenManager.SpriteBatch.Draw(padlockTexture, new Vector2(pos.X+40, pos.Y-20), Color.White);
                }

                // Ten background icons are spaced 97 pixels apart at y 412. Any index at or beyond
                // BackgroundsIndex is dimmed and padlocked.
                for (int i = 0; i < backgroundIconTextures.Length; i++)
                {
                    bool lockedBackground = false;
                    Vector2 locoffset = new Vector2(34, -10);
                    Color backgroundlockcolor = Color.White;

                    if (i > BackgroundsIndex - 1)
                    {
                        backgroundlockcolor = Color.DarkGray * 0.5f;
                        lockedBackground = true;
                    }


                    Vector2 pos = Vector2.Zero;
                    bool isSelected = false;

                    pos = new Vector2(154 + i * 97, 412) + globalOffset;
                    ScreenManager.SpriteBatch.Draw(backgroundIconTextures[i], pos, backgroundlockcolor);
                    if(lockedBackground) ScreenManager.SpriteBatch.Draw(padlockTexture, pos + locoffset, Color.White);
                }
            }

            // Drawn after the icons, so the text appears on top of them.
            DrawTexts(ScreenManager.SpriteBatch, globalOffset);

            // The exit prompt follows the title's slide but not the view-change offset.
            ScreenManager.SpriteBatch.Draw(exitTexture, new Vector2(1100, titlePosition.Y+50), Color.White);

            ScreenManager.SpriteBatch.End();
        }
    }
}
