/*
 * Runs one single-player bubble-shooter round inside the screen manager. LoadContent loads fonts,
 * textures and pooled particle effects, then calls RestartGame, which builds a fresh GameBoard
 * from a level file and resets the per-round counters. Each Update slides the board in, advances
 * the clock, passes input to HandleInput, moves the fired bubble, pops matches, drops loose
 * bubbles, scores, lowers the grid every eighth shot and checks for a win or the deadline through
 * levelReturnValue. HandleInput aims, fires, advances or retries levels, pauses and exits.
 * DrawOriginal renders everything, sets the input gate that HandleInput reads, and supplies the
 * elapsed time the effects use.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ProjectMercury;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;
using ProjectMercury.Renderers;


#endregion

namespace DalvaVo
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    public class LocalBubbleGameplayScreen : GameScreen, IDisposable
    {
        private const int LeftEdge = 240;
        private const int TopEdge = 170;
        /// <summary>
        /// Longest wait before a forced shot, counted in Update calls rather than seconds. While a
        /// bubble is loaded during play, WaitTime grows by one per Update. HandleInput fires
        /// automatically once WaitTime reaches VariableWaitTime, which RestartGame derives from
        /// this value.
        /// </summary>
        public const double MAX_WAIT_TIME = 500;
        /// <summary>
        /// Static sheet that GetBubbleSprites slices into the per-kind textures in
        /// BubbleRules.bubbleImages whenever a round starts.
        /// </summary>
        private static Texture2D bubbleSpriteSheet;
        private SpriteFont playerFont;
        private SpriteFont digitsFont;
		/// <summary>
		/// Passed to the pause menu as a flag telling it whether the screen is in Play mode.
		/// </summary>
		private PanelMode _mode=PanelMode.Play;

        public SpriteFont PlayerFont
        {
            get { return playerFont; }
        }
        public SpriteFont DigitsFont
        {
            get { return digitsFont; }
        }
        public PanelMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
		
		/// <summary>
		/// Looping music instance that AudioManager.PlayRandomLoopMusic hands back when play
		/// begins. killGameMusic stops it, disposes it and sets it back to null.
		/// </summary>
		protected SoundEffectInstance GameMusic = null;

        /// <summary>
        /// Twenty slots. Slots 1 to 17 hold the drop signs, indexed directly by the number of
        /// falling bubbles. Slot 18 holds the get-ready message and slot 19 the start message. Slot
        /// 0 is never filled, which is why the update and render loops skip null entries.
        /// </summary>
        public ProjectMercury.ParticleEffect[] messageEffect = new ProjectMercury.ParticleEffect[20];
        /// <summary>
        /// Pool of 80 independent burst effects. Update resets BubbleBurstsFiredThisFrame to zero
        /// each frame and uses it as the index, so each popped bubble in a frame takes the next
        /// slot, starting from 0.
        /// </summary>
        public ProjectMercury.ParticleEffect[] burstEffect = new ProjectMercury.ParticleEffect[80];
        private GraphicsDevice graphicsDevice;
        private AvatarDescription avatarDescription;
        /// <summary>
        /// Single renderer used by RenderFX for both the message and burst arrays. It is created in
        /// LoadContent before LoadParticles loads its content.
        /// </summary>
        public ProjectMercury.Renderers.Renderer levelFXRenderer;
        private ProjectMercury.ParticleEffectManager particleEffectManager;

        /// <summary>
        /// Scratch buffer in which drawGFNumber stores the digits of a number, most significant
        /// first, before drawing them.
        /// </summary>
        private int[] numberString = new int[20];
        /// <summary>
        /// Digit strings indexed by digit value, so drawGFNumber can look up a digit's text instead
        /// of formatting each digit.
        /// </summary>
        private string[] myDigits = {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};
        public bool Paused = false;
        public bool ShowHurry = false;
        public bool PusherAlert = false;
        public bool PausedAlready = false;
        public int Lives = 3;
        /// <summary>
        /// Fraction of VariableWaitTime that WaitTime must exceed before DrawOriginal reopens the
        /// input gate after a shot. It is 0.1 after an automatic shot and 0.01 after a manual one.
        /// </summary>
        public double FireDelay = 0.1;
        public bool ConstantFrameRate = false;
        /// <summary>
        /// Frames allowed before an automatic shot in the current level. RestartGame lowers it from
        /// MAX_WAIT_TIME in timed mode.
        /// </summary>
        public double VariableWaitTime = MAX_WAIT_TIME;

        private string digittext = "";

        private Timer timer = new Timer();

        /// <summary>
        /// Static round state. JustStarting becomes PlayCommenced only when the intro slide ends in
        /// Update. Play then ends in LevelCompleted, DeadLineReached or GameOver, and HandleInput
        /// waits in those states for the player's choice.
        /// </summary>
        public static LevelReturnValue levelReturnValue = LevelReturnValue.JustStarting;
        public enum LevelReturnValue
        {
            JustStarting, PlayCommenced, LevelCompleted, DeadLineReached, GameOver, LevelDoesNotExist, ClosingForm
        }
        public enum PanelMode
        {
            Edit, Play
        }

        public static bool GameRunning = false;
        /// <summary>
        /// Full 1280x720 area given to both movingSprites and each new GameBoard.
        /// </summary>
        public static Rectangle GameRectangle = new Rectangle(0, 0, 1280, 720);

        public void RefreshBackground()
        {
        }

        /// <summary>
        /// Holds bubbles knocked loose from the board after they are removed from it. Update moves
        /// them each frame and DrawOriginal draws them. It is built from the static GameRectangle,
        /// which is initialised before any instance field.
        /// </summary>
        private MovingSprites movingSprites = new MovingSprites(GameRectangle);

        public GameBoard GB;

        private Texture2D titleTexture, gameBGTexture, editBGTexture, imageBGTexture;
        private Texture2D GuiPlayfieldTexture, GuiScoreFrameTexture, GuiTagFrameTexture;
        private Texture2D hurryTexture, dangerLineTexture, levelCompletedTexture, levelFailedTexture, GameOverTexture, timerTexture;
        private Texture2D bubbleShoverTexture, metalRamBarTexture, heartTexture,promoBoxArtTexture;
        private Texture2D pressStartTexture, pressYTexture;
        private SpriteFont BBLrgFont, BBFont;
        private Texture2D blankTexture;

        /// <summary>
        /// timeRecorded makes sure the response time is stored only once after BubbleRules.gameWon
        /// becomes true.
        /// </summary>
        private bool gameOver = false, timeRecorded = false;

        private bool _fileOperationInProgress = false;
        private bool editMode = false;

        /// <summary>
        /// Launcher angle in degrees. RestartGame resets it to 90, HandleInput keeps it between 10
        /// and 170, and it is converted to radians only when the launcher is drawn.
        /// </summary>
        public double angle;

        /// <summary>
        /// currentKind is the kind the next shot will carry. nextKind is the preview that is also
        /// copied into GameBoard.NextPlayerBubble.
        /// </summary>
        private BubbleKind currentKind, nextKind;
        /// <summary>
        /// PlayerSprite is the bubble in flight while ReadyToFire is false. FlashSprite is created
        /// white in every RestartGame.
        /// </summary>
        private BubbleSprite PlayerSprite, FlashSprite;

        /// <summary>
        /// Static input state, updated once per Update only while no pause menu is open.
        /// </summary>
        public static InputState currentInputState;

        /// <summary>
        /// Set true by HandleInput when it adds the pause screen. While it is true, Update skips
        /// input, flight and scoring and cycles the promo art instead.
        /// </summary>
        public static bool PauseMenuActive = false;

        private Random RD = new Random(Environment.TickCount);
        /// <summary>
        /// Update calls counted since the last shot, incremented only while a bubble is loaded,
        /// play has commenced and the game is active.
        /// </summary>
        private double WaitTime = 0;
        private double HurryTime = 0;
        /// <summary>
        /// Shots fired since the grid last moved down. When the seventh shot lands the pusher alert
        /// starts, and when the eighth lands the grid is lowered and the count returns to zero.
        /// </summary>
        private int FiredBubbles = 0;
        /// <summary>
        /// Index of the next free burstEffect slot in this frame. It also picks the pop sound
        /// number.
        /// </summary>
        private int BubbleBurstsFiredThisFrame=0;
        /// <summary>
        /// True while no bubble is in flight. It is cleared on firing and set again when the shot
        /// lands.
        /// </summary>
        private bool ReadyToFire = true;

        private List<Bubble> SameKindNeighbors;
        private int UsedTime = 1;
        private bool timerStarted = false, timerEnded = false;
        private int oldTick = Environment.TickCount;
        /// <summary>
        /// Frame time in seconds stored by DrawOriginal. Update passes it to UpdateFXALL on the
        /// following frame, so effects advance by the previous draw's interval. It is 0 before the
        /// first draw.
        /// </summary>
        private float elapsedTime;

		/// <summary>
		/// Intro slide offset added to the board position. RestartGame sets it to (0, 1000) and
		/// Update divides it by 1.13 each frame. From 1000 it takes about 63 updates (ln 2000 / ln
		/// 1.13 ≈ 62.2) to drop below 0.5, which ends the intro.
		/// </summary>
		public Vector2 BubbleOffset = Vector2.Zero;
        /// <summary>
        /// Vertical shake added to the board position. Its amplitude is set to 6 on the landing
        /// before a grid shift and divided by 1.1 every Update.
        /// </summary>
        public Vector2 BubbleWiggle=Vector2.Zero;
        public float BubbleWiggleAmplitude=0f;
        /// <summary>
        /// Counts Update calls made while paused. Every 300th call advances PromoScreenIndex.
        /// </summary>
        private int FrameCounter = 0;
		private string[] defaultPlayerNames = { "Player 1", "Player 2", "Player 3", "Player 4" };
        /// <summary>
        /// PromoScreenIndex % 5 picks both the box art texture and the entry of promoText shown
        /// beside the pause menu.
        /// </summary>
        private int PromoScreenIndex = 0;
        /// <summary>
        /// Update sets this to 1 before checking it, so the game-started branch always runs.
        /// </summary>
        private int totalActivePlayers = 0;
        /// <summary>
        /// Caption shown under the promo art. DrawScore picks the entry with PromoScreenIndex % 5.
        /// </summary>
        private string[] promoText = { "This trash-talking gunslinger kicks major alien butt!",
            "Online space shooter. Kill the invaders and save the Earth!",
            "Quiz or study aid? Test yourself and watch your grades improve!",
            "The original, classic, editable XBOX Mahjong game!",
            "New 4 2016! 3D! Zooms tiles for better visibility. Improved editor!",
            " "};
        /// <summary>
        /// Create a new gameplay and initialize some values.
        /// </summary>
        public LocalBubbleGameplayScreen(Game game,bool editmode)
        {
            // Keeps the device that GetBubbleSprites needs to create the per-kind textures.
            graphicsDevice = game.GraphicsDevice;
            currentInputState = new InputState();
            this._fileOperationInProgress = false;
            // Clears any kill request left by an earlier session, so the first HandleInput does
            // not close this new screen at once.
            WorldRules.killGameplayScreen = false;
            timerStarted = false;
            timerEnded = false;
            // Starts a session for the controlling player: round score and banked total at zero,
            // four lives and layout 1, which LoadContent hands to the first RestartGame.
            BubbleRules.playerScore[(int)WorldRules.controllingPlayer] = 0;
            BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer] = 0;
			BubbleRules.playerLives[(int)WorldRules.controllingPlayer]=4;
			BubbleRules.currentLayout=1;
						
            // One-second fades in both directions. DrawOriginal blocks input and fades the back
            // buffer while the screen transitions on.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.0);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent gameplay screen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            BBLrgFont=ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont");
            BBFont=ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont2");
			// Appending 0 loads the "ImageBG00" asset as a placeholder. RestartGame replaces it
			// with the background chosen for the level.
			gameBGTexture=this.ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/ImageBG/ImageBG0"+0);
            hurryTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Hurry");
            dangerLineTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/DangerLine");
            GuiPlayfieldTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/Playfield");
            GuiScoreFrameTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/ScoreLevelLivesFrame");
            GuiTagFrameTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/PlayerGamertagFrame");
            
            dangerLineTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/DangerLine");
            levelCompletedTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/LevelCompleted");
            levelFailedTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/LevelFailed");
            GameOverTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/GameOver");
            timerTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/TimerTexture");
            bubbleShoverTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/BubbleShover");
            metalRamBarTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/MetalBarSection");
            heartTexture = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/Interface/HeartSymbol");
            promoBoxArtTexture=ScreenManager.Content.Load<Texture2D>("Textures/PromoBoxArt/Boxart0");
            bubbleSpriteSheet = ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/BubbleSprites/BubbleSprites2");
            // Timed mode shows the game title header, and untimed practice mode shows the practice
            // header.
            if (!BubbleRules.timeDecrementOn)
                titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/Headers/PracticeMode");
            else
                titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/Headers/game_title");
			
			blankTexture=ScreenManager.Game.Content.Load<Texture2D>("Textures/blank");
			playerFont=this.ScreenManager.Game.Content.Load<SpriteFont>("Fonts/MirLargeFont2");
            digitsFont=this.ScreenManager.Game.Content.Load<SpriteFont>("Fonts/DigitsFont");
            string baseTextureFolder = @"Textures/BubbleGame/";
            BubbleRules.LauncherImage = ScreenManager.Content.Load<Texture2D>(baseTextureFolder+"MyShortLauncher");
            // Nine slots are created, but GetBubbleSprites fills only 1 to 8, so slot 0 stays
            // null.
            BubbleRules.bubbleImages = new Texture2D[9];
            int i=1;
            // Loads the drop signs "DropSign1" to "DropSign17" into matching slots, the same range
            // as the capped falling count in Update. Each is a DeepCopy because ContentManager
            // returns one cached instance per asset, and separate copies let the signs trigger
            // independently.
            for(i=1;i<18;i++)
            {
				messageEffect[i]=ScreenManager.Game.Content.Load<ParticleEffect>("EffectLibrary\\BubbleMessages\\DropSign" + i).DeepCopy();
         		messageEffect[i].LoadContent(ScreenManager.Game.Content);
            	messageEffect[i].Initialise();

			}
            messageEffect[18]=ScreenManager.Game.Content.Load<ParticleEffect>("EffectLibrary\\BubbleMessages\\GetReady").DeepCopy();
         	messageEffect[18].LoadContent(ScreenManager.Game.Content);
            messageEffect[18].Initialise();
            messageEffect[19]=ScreenManager.Game.Content.Load<ParticleEffect>("EffectLibrary\\BubbleMessages\\LetsPlay").DeepCopy();
         	messageEffect[19].LoadContent(ScreenManager.Game.Content);
            messageEffect[19].Initialise();

            // Every slot gets its own copy of the same burst effect, so up to 80 pops can play at
            // once without sharing particle state.
            for(i=0;i<burstEffect.Length;i++)
            {
				burstEffect[i]=ScreenManager.Game.Content.Load<ParticleEffect>("EffectLibrary\\BubbleBurst03").DeepCopy();
         		burstEffect[i].LoadContent(ScreenManager.Game.Content);
            	burstEffect[i].Initialise();

			}
            // The renderer draws through the graphics service exposed by DalvaVo.graphics.
            levelFXRenderer = new SpriteBatchRenderer { GraphicsDeviceService = DalvaVo.graphics };
            LoadParticles(ScreenManager.Content);
            BubbleRules.gameClockTime = 0;
            // Must come after the sprite sheet and effects are loaded, because RestartGame slices
            // the sheet, loads a background and builds the first board from the current layout
            // file and layout number.
            RestartGame(BubbleRules.LevelPaths[BubbleRules.currentLayoutFile], BubbleRules.currentLayout);
            base.LoadContent();
        }
        /// <summary>
        /// Cuts row spriteRow % 8 of the sheet into eight square textures and stores them in
        /// bubbleImages 1 to 8. The cell size is the sheet width divided by 10. For a
        /// 640-pixel-wide sheet the cells are 64 pixels, so row 9 wraps to row 1 and is read from y
        /// = 64. Textures from the previous round are disposed before being replaced.
        /// </summary>
        private void GetBubbleSprites(int spriteRow)
        {
            spriteRow = spriteRow % 8;
            int bubbleWidth = bubbleSpriteSheet.Width / 10;
            Color[] pixels = new Color[bubbleWidth * bubbleWidth];

            for (int i = 0; i < 8; i++)
            {
                Rectangle bubbleRectangle = new Rectangle(i * bubbleWidth, spriteRow * bubbleWidth, bubbleWidth, bubbleWidth);

                bubbleSpriteSheet.GetData(0, bubbleRectangle, pixels, 0, bubbleWidth * bubbleWidth);
                if (BubbleRules.bubbleImages[i + 1] != null) BubbleRules.bubbleImages[i + 1].Dispose();
                BubbleRules.bubbleImages[i + 1] = new Texture2D(graphicsDevice, bubbleWidth, bubbleWidth);
                BubbleRules.bubbleImages[i + 1].SetData(pixels, 0, bubbleWidth * bubbleWidth);
            }
        }

        private void LoadParticles(ContentManager contentManager)
        {
            levelFXRenderer.LoadContent(contentManager);

        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        private void ClearGame()
        {
        }

        /// <summary>
        /// Records one highscore. The category is "ScoreS" when the gamer's AllowTradeContent
        /// privilege is set and "ScoreL" otherwise, including for a null gamer, who is named
        /// "Guest". Game types whose name contains "Fast" are stored negated, so a clock of 42000
        /// ms becomes -42000. The record is added without saving, and callers call StartSaving
        /// afterwards.
        /// </summary>
        private void AddHighscore(SignedInGamer g, string gametype, int value, int stat)
        {
            string category = "ScoreL";
            if (g != null && g.Privileges.AllowTradeContent) category = "ScoreS";
            string name = g == null ? "Guest" : g.Gamertag;
            int gametypeIndex = Array.IndexOf(AchievementManager.gametypes, gametype);
            int direction = 1;
            if (AchievementManager.gametypes[gametypeIndex].Contains("Fast")) direction = -1;
            Highscores2.Highscore hs = new Highscores2.Highscore(new DateTime(Highscores2.Timing.NowTicks),
                name, AchievementManager.gametypes[gametypeIndex], value * direction, stat, category);
            Highscores2.Storage.Instance.AddHighscore(hs, false);
        }

        private void RestartGame(string LevelFile, int LevelNum)
        {
            // The number of unlocked bubble sets and backgrounds limits which art a level can use.
            // In trial mode both are forced to 1, and levels beyond 3 restart at layout 1 with the
            // banked score cleared.
            int bubblesetsCount = DalvaVo._achievementManager.CountUnlockedItems(AchievementType.Bubblesets);
            int backgroundsCount = DalvaVo._achievementManager.CountUnlockedItems(AchievementType.Backgrounds);
            if (Guide.IsTrialMode)
            {
                bubblesetsCount = 1;
                backgroundsCount = 1;
                if (LevelNum > 3)
                {
                    LevelNum = 1;
                    BubbleRules.currentLayout = 1;
                    BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer] = 0;
                }
            }
            // Changes bubble set every five levels, wrapped by the number of unlocked sets. Level
            // 12 with 3 sets gives 12 / 5 = 2, and 2 % 3 = 2.
            GetBubbleSprites((LevelNum/5 )% bubblesetsCount);
            // The background comes from currentLayout rather than LevelNum, changing every three
            // layouts. Layout 7 with 2 backgrounds gives 7 / 3 = 2, and 2 % 2 = 0, which loads
            // "ImageBG00".
            gameBGTexture = this.ScreenManager.Content.Load<Texture2D>("Textures/BubbleGame/ImageBG/ImageBG0" + (BubbleRules.currentLayout / 3) % backgroundsCount);
            // A length of 1000 lets Update recognise the very first intro frame, since its test of
            // greater than 999 holds only before the first division by 1.13.
            BubbleOffset = new Vector2(0, 1000);
            
            if (BubbleRules.timeDecrementOn)
            {
                // Timed mode shortens the shot window by 20 per units digit and 20 per tens digit
                // within each block of 50 levels. Level 23 gives 500 - 3*20 - 2*20 = 400. The
                // shortest window is 240, at level 49.
                VariableWaitTime = MAX_WAIT_TIME - (LevelNum % 10) * 20 - (LevelNum % 50 / 10 * 20);
            }
            else
                VariableWaitTime = MAX_WAIT_TIME;
            PausedAlready = false;
            Lives = 3;
            ConstantFrameRate = false;
            GameRunning = false;
            BubbleRules.gameClockTime = 0;
            PusherAlert = false;
            DalvaVo._achievementManager.RegisterEvent(AchievementType.Rounds);
            RD = new Random(Environment.TickCount);
            WaitTime = 0;
            HurryTime = 0;
            FiredBubbles = 0;
            ReadyToFire = true;
            UsedTime = 1;
            // A new GameBoard is built for every round, and the level index wraps every 50, so
            // level 51 loads level 1 of the file.
            GB = new GameBoard(GameRectangle);
            if (!GB.LoadLevel(LevelFile, LevelNum % 50))
            {
                LevelReturnValue r = LevelReturnValue.LevelDoesNotExist;
            }
            angle = 90;
            // Two draws: the first kind is loaded into the launcher and the second becomes the
            // preview shown by GameBoard.NextPlayerBubble.
            currentKind = GB.GetBubbleKind();
            nextKind = GB.GetBubbleKind();
            GameBoard.NextPlayerBubble.Kind = nextKind;
            // Gives DrawOriginal a sprite to draw before the first shot. Because ReadyToFire is
            // true, Update does not move it.
            PlayerSprite = new BubbleSprite(0, currentKind);
            FlashSprite = new BubbleSprite(0, BubbleKind.White);
            oldTick = System.Environment.TickCount;
            GameRunning = true;
            levelReturnValue = LevelReturnValue.JustStarting;
            // Firing stays locked until DrawOriginal sees WaitTime pass VariableWaitTime *
            // FireDelay.
            BubbleRules.GameplayInputAllowed = false;
            // Stops music left over from the previous round. New music starts only when the intro
            // slide ends.
            killGameMusic();

        }

        /// <summary>
        /// Starts the current layout again from the current layout file.
        /// </summary>
        private void startMenuItem_Click(object sender, EventArgs e)
        {
            RestartGame(BubbleRules.LevelPaths[BubbleRules.currentLayoutFile], BubbleRules.currentLayout);
        }

        /// <summary>
        /// Blocks the calling thread on the wait handle until the asynchronous open completes, then
        /// ends the call and closes the handle before returning the container.
        /// </summary>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = storageDevice.EndOpenContainer(result);

            result.AsyncWaitHandle.Close();

            return container;
        }
        #region particles

             /// <summary>
             /// Advances every loaded effect in both pools by the given number of seconds, skipping
             /// null slots such as messageEffect[0].
             /// </summary>
             public void UpdateFXALL(float elapsedTime)
        {
            int i = 0;
            for (i = 0; i < messageEffect.Length; i++)
            {
                if (messageEffect[i] != null) messageEffect[i].Update(elapsedTime);
            }
            for (i = 0; i < burstEffect.Length; i++)
            {
                if (burstEffect[i] != null) burstEffect[i].Update(elapsedTime);
            }

        }
        /// <summary>
        /// Hands every loaded effect to levelFXRenderer in pool order, messages first, then bursts.
        /// </summary>
        public void RenderFX(float elapsedTime)
        {
            int i = 0;
            for (i = 0; i < messageEffect.Length; i++)
            {
                if (messageEffect[i] != null) levelFXRenderer.RenderEffect(messageEffect[i]);
            }
            for (i = 0; i < burstEffect.Length; i++)
            {
                if (burstEffect[i] != null) levelFXRenderer.RenderEffect(burstEffect[i]);
            }
        }
        #endregion
        #region Update and Draw
        /// <summary>
        /// Updates the state of the game. This method checks PauseMenuActive,
        /// so the game will stop updating when the pause menu is active.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // While the pause menu is up, the promo box art moves on every 300th Update and cycles
            // through five images.
            if (PauseMenuActive)
            {
                FrameCounter++;
                if (FrameCounter % 300 == 0)
                {
                    PromoScreenIndex++;
                    promoBoxArtTexture = ScreenManager.Content.Load<Texture2D>("Textures/PromoBoxArt/Boxart" + PromoScreenIndex % 5);
                }
            }
            // Burst slots and pop sound numbers restart at zero for each frame's matches.
            BubbleBurstsFiredThisFrame = 0;
            // The intro waits until the screen has finished transitioning on. The offset stays at
            // 1000 until then, so the swish and the get-ready message play exactly once per round.
            if (ScreenState != ScreenState.TransitionOn)
            {
                if (BubbleOffset.Length()>999)
                {
                    AudioManager.PlaySoundEffect("Swish 1");
                    messageEffect[18].Trigger(new Vector2(BubbleRules.PlayfieldRectangle.X+BubbleRules.PlayfieldRectangle.Width / 2+60,
                    BubbleRules.PlayfieldRectangle.Bottom));
                }
				// Shrinks the slide offset by a factor of 1.13 per update: 1000, then about 885,
				// then about 783.
				BubbleOffset=(BubbleOffset+Vector2.Zero)/1.13f;
                // The shake decays in the same way: an amplitude of 6 becomes about 5.45 after one
                // update.
                BubbleWiggleAmplitude = (BubbleWiggleAmplitude + 0) / 1.1f;
            }
                // Milliseconds / 20 is integer division, so the sine steps through whole-radian
                // arguments 0 to 49 within each second, scaled by the decaying amplitude.
                BubbleWiggle = 
                    new Vector2(0,BubbleWiggleAmplitude * (float)Math.Sin(gameTime.TotalGameTime.Milliseconds / 20));
             // The only place where play begins. Once the slide has settled, the offset snaps to
             // zero, the start message and sound play, the state becomes PlayCommenced and looping
             // music starts.
             if (BubbleOffset.Length()<0.5 && levelReturnValue==LevelReturnValue.JustStarting)
            {
                messageEffect[19].Trigger(new Vector2(BubbleRules.PlayfieldRectangle.X + BubbleRules.PlayfieldRectangle.Width / 2+60,
                    BubbleRules.PlayfieldRectangle.Center.Y));
				BubbleOffset=Vector2.Zero;
                AudioManager.PlaySoundEffect("Right 3");
                levelReturnValue = LevelReturnValue.PlayCommenced;
                AudioManager.PlayRandomLoopMusic(out GameMusic);
            }
            // Refreshes all four player names each frame, using the signed-in gamertag for each
            // pad or the matching default name.
            for (int i = 0; i <4; i++)
            {
                if(SignedInGamer.SignedInGamers[(PlayerIndex)i]!=null)
                {
                    BubbleRules.playerName[i] = SignedInGamer.SignedInGamers[(PlayerIndex)i].Gamertag;
                } else BubbleRules.playerName[i] = defaultPlayerNames[i];
            }
            // The clock adds the frame's ElapsedGameTime.Milliseconds only while the round is not
            // finished or still in its intro and the game is active, so it stops as soon as a
            // round ends.
            if (levelReturnValue != LevelReturnValue.LevelCompleted &&
			levelReturnValue != LevelReturnValue.DeadLineReached &&
			levelReturnValue != LevelReturnValue.GameOver &&
			levelReturnValue != LevelReturnValue.JustStarting &&
			DalvaVo.IsGameActive
			)
                BubbleRules.gameClockTime += gameTime.ElapsedGameTime.Milliseconds;
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            totalActivePlayers = 1;

            // Input is read and handled only while no pause menu is open. HandleInput runs before
            // the flight step, so a shot fired here starts moving in this same Update.
            if (!PauseMenuActive)
            {
                currentInputState.Update();
                HandleInput(currentInputState);
            }

            if (totalActivePlayers > 0)
            {
                BubbleRules.gameStarted = true;
                gameOver = false;
            }


            // When BubbleRules.gameWon is set, the elapsed clock is stored once, in whole seconds,
            // as the player's response time, and the screen removes itself.
            if (BubbleRules.gameWon)
            {
                if (!timeRecorded)
                {
                    BubbleRules.playerResponseTime[(int)WorldRules.controllingPlayer] = BubbleRules.gameClockTime / 1000;
                    timeRecorded = true;
                }

                ScreenManager.RemoveScreen(this);
                gameOver = true;
            }
			
            if (!PauseMenuActive)
            {
                // Counts the frames spent waiting to shoot. WaitTime is what HandleInput compares
                // with VariableWaitTime to force a shot.
                if (ReadyToFire && levelReturnValue == LevelReturnValue.PlayCommenced && !PauseMenuActive &&
					DalvaVo.IsGameActive
					)
                {
                    WaitTime++;
                }
                if (!ReadyToFire)
                {
                    // The fired bubble moves one step per Update until it hits the board or
                    // reaches row 0.
                    PlayerSprite.Move();

                    if (GB.CheckSpriteCollision(PlayerSprite) || PlayerSprite.PositionOnGrid.Y == 0)
                    {

                        // Moves the sprite with Move(true) until its grid cell is empty, so the
                        // new Bubble never replaces one already on the board.
                        while (GB.Board[PlayerSprite.PositionOnGrid.X][PlayerSprite.PositionOnGrid.Y] != null)
                        {
                            PlayerSprite.Move(true);
                        }
                        Point tempPos = PlayerSprite.PositionOnGrid;
                        GB.Board[tempPos.X][tempPos.Y] = new Bubble(tempPos.X, tempPos.Y, PlayerSprite.Kind);


                        // WaitTime stays zero while a bubble is in flight, so this holds exactly
                        // when the seventh shot lands, just before the grid shift. It starts a
                        // wiggle with amplitude 6 and a bass hit.
                        if (FiredBubbles == 7 && WaitTime == 0)
                        {
                            BubbleWiggleAmplitude = 6f;
                            AudioManager.PlaySoundEffect("HitBass03");
                        }


                        SameKindNeighbors = GB.GetSameKindNeighbors(PlayerSprite);

                        // Only a group of three or more returned by GetSameKindNeighbors pops.
                        // Smaller groups leave the new bubble on the board.
                        if (SameKindNeighbors.Count >= 3)
                        {
                            int scoreEarned = 0, fallingBubbles = 0, fallingBonus = 0;
                            foreach (Bubble b in SameKindNeighbors)
                            {
                                // Each popped bubble is worth 10 points. It is cleared from the
                                // grid and given the next burst slot.
                                scoreEarned += 10;

                                GB.Board[b.GridX][b.GridY] = null;

                                // The counter is incremented before the sound is chosen, so the
                                // first pop plays "Pop1" and the fourteenth "Pop14". From the
                                // fifteenth pop onward "PopLoads" plays.
                                burstEffect[BubbleBurstsFiredThisFrame].Trigger(new Vector2(b.BubbleCenter.X, b.BubbleCenter.Y));
                                BubbleBurstsFiredThisFrame++;
                                if(BubbleBurstsFiredThisFrame<15)
                                    AudioManager.PlaySoundEffect("Pop"+BubbleBurstsFiredThisFrame);
                                else AudioManager.PlaySoundEffect("PopLoads");
                            }

                            


                            // After the matches are cleared, each bubble returned by
                            // GetFallingBubbles is removed from the grid and handed to
                            // movingSprites, which animates it from its last position.
                            foreach (Bubble b in GB.GetFallingBubbles())
                            {
                                fallingBubbles++;
                                GB.Board[b.GridX][b.GridY] = null;
                                movingSprites.AddMovingSprite(new BubbleSprite(b.BubbleRectangle.X, b.BubbleRectangle.Y, 0, -20, b.Kind));
                            }
                            // The drop bonus doubles for each falling bubble, with the count
                            // capped at 17: 1 gives 20, 3 gives 80 and 17 or more gives 1,310,720.
                            // The cap also keeps the count within the drop sign slots 1 to 17.
                            if (fallingBubbles > 17) fallingBubbles = 17;
                            fallingBonus = 10 * (int)Math.Pow(2, fallingBubbles);
                            // With nothing falling, the formula would still give 10, so the bonus
                            // is cleared and no sign is shown.
                            if (fallingBubbles == 0) fallingBonus = 0;
                            else
                            {
                                messageEffect[fallingBubbles].Trigger(new Vector2(BubbleRules.PlayfieldRectangle.X + BubbleRules.PlayfieldRectangle.Width / 2 + 60,
                                 BubbleRules.PlayfieldRectangle.Bottom));
                                switch (fallingBubbles)
                                {
                                    case 0: break;
                                    case 1: AudioManager.PlaySoundEffect("Right 4"); break;
                                    case 2: AudioManager.PlaySoundEffect("Right 5"); break;
                                    case 3: AudioManager.PlaySoundEffect("Right 5"); break;
                                    case 4: AudioManager.PlaySoundEffect("Treasure Found 1"); break;
                                    case 5: AudioManager.PlaySoundEffect("Treasure Found 1"); break;
                                    case 6: AudioManager.PlaySoundEffect("Treasure Found 1"); break;
                                    case 7: AudioManager.PlaySoundEffect("Merging 1"); break;
                                    case 8: AudioManager.PlaySoundEffect("Merging 1"); break;
                                    case 9: AudioManager.PlaySoundEffect("Merging 1"); break;
                                    case 10: AudioManager.PlaySoundEffect("Treasure Found 3"); break;
                                    case 11: AudioManager.PlaySoundEffect("Treasure Found 3"); break;
                                    case 12: AudioManager.PlaySoundEffect("Treasure Found 3"); break;
                                    case 13:
                                        AudioManager.PlaySoundEffect("DropMy"); break;
                                    case 14:
                                        AudioManager.PlaySoundEffect("DropMy"); break;
                                    case 15:
                                        AudioManager.PlaySoundEffect("Lever 3 (Power On)"); break;
                                    // Drops of 16 or more register a Bubblesets achievement event.
                                    // A capped drop of 17 also grants a life when lives are in
                                    // use, up to a maximum of 8.
                                    case 16: DalvaVo._achievementManager.RegisterEvent(AchievementType.Bubblesets);
                                        AudioManager.PlaySoundEffect("Special Move 5");
                                        break;
                                    case 17:
                                        DalvaVo._achievementManager.RegisterEvent(AchievementType.Bubblesets);
                                        AudioManager.PlaySoundEffect("Right 1");
                                        if(BubbleRules.livesDecrementOn)
                                        {
                                            BubbleRules.playerLives[(int)WorldRules.controllingPlayer]++;
                                            if (BubbleRules.playerLives[(int)WorldRules.controllingPlayer] > 8)
                                                BubbleRules.playerLives[(int)WorldRules.controllingPlayer] = 8;
                                        }
                                        break;
                                }
                            }
                            // The round score gets the pop points plus the drop bonus. The banked
                            // total changes only when a level is completed and confirmed.
                            BubbleRules.playerScore[(int)WorldRules.controllingPlayer] += scoreEarned + fallingBonus;

                            // An empty board completes the level. The inner guard makes the
                            // sounds, achievements and highscores happen only the first time.
                            // Finishing in under 10 seconds registers a Backgrounds event. Timed
                            // mode also records the clock and the round score against two game
                            // types before saving.
                            if (GB.CountBoardBubbles().Count == 0)
                            {
                                killGameMusic();
                                if (levelReturnValue != LevelReturnValue.LevelCompleted)
                                {
                                    AudioManager.PlaySoundEffect("Special Move 4");
                                    if (BubbleRules.gameClockTime / 1000 < 10) DalvaVo._achievementManager.RegisterEvent(AchievementType.Backgrounds);
                                    DalvaVo._achievementManager.SaveAchievementValues(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer]);

                                    if (BubbleRules.timeDecrementOn)
                                    {
                                        AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                            AchievementManager.gametypes[1],
                                            BubbleRules.gameClockTime, BubbleRules.currentLayout);
                                        AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                            AchievementManager.gametypes[2],
                                            BubbleRules.playerScore[(int)WorldRules.controllingPlayer],
											BubbleRules.currentLayout);
                                        Highscores2.Storage.Instance.StartSaving();

                                    }
                                }
                                levelReturnValue = LevelReturnValue.LevelCompleted;
                            }
                        }

                        // The alert set after the seventh landing makes DrawOriginal flash the
                        // pusher bars. The eighth landing lowers the whole grid by GridShiftDist
                        // and starts the count again.
                        if (FiredBubbles == 7)
                        {
                            PusherAlert = true;
                        }

                        if (FiredBubbles == 8)
                        {
                            PusherAlert = false;
                            FiredBubbles = 0;
                            GameBoard.Y_POS_OFFSET += BubbleRules.GridShiftDist;
                        }

                        // Checks the deadline right after a landing. The PlayCommenced guard lets
                        // a round fail only once. A lost life that leaves zero lives turns the
                        // failure into GameOver. In timed mode the final score, banked total plus
                        // round score, is recorded, and more than 1,000,000 also registers a Rank
                        // event.
                        if (GB.CheckDeadLineReached())
                        {
                            if (levelReturnValue == LevelReturnValue.PlayCommenced)
                            {
                                killGameMusic();
                                AudioManager.PlaySoundEffect("Lever 4 (Power Off)");
                                DalvaVo._achievementManager.RegisterEvent(AchievementType.Roundfail);
                                DalvaVo._achievementManager.SaveAchievementValues(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer]);
                                if(BubbleRules.livesDecrementOn) BubbleRules.playerLives[(int)WorldRules.controllingPlayer] -= 1;
                                levelReturnValue = LevelReturnValue.DeadLineReached;
                                if (BubbleRules.playerLives[(int)WorldRules.controllingPlayer] == 0 && BubbleRules.livesDecrementOn)
                                {
                                    levelReturnValue = LevelReturnValue.GameOver;
                                    int finalScore = BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer] +
                                    BubbleRules.playerScore[(int)WorldRules.controllingPlayer];
                                    if (BubbleRules.timeDecrementOn)
                                    {
                                        if (finalScore > 1000000)
                                        {
                                            DalvaVo._achievementManager.RegisterEvent(AchievementType.Rank);
                                            DalvaVo._achievementManager.SaveAchievementValues(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer]);
                                        }
                                        AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                                                                AchievementManager.gametypes[4],
                                                                                finalScore, BubbleRules.currentLayout);
                                        AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                        AchievementManager.gametypes[3],
                                        BubbleRules.currentLayout, BubbleRules.currentLayout);
                                        Highscores2.Storage.Instance.StartSaving();
                                    }
                                }
                            }
                        }

                        // Re-arms the launcher. currentKind already holds the next kind, because
                        // HandleInput moved the preview forward when the shot was fired.
                        ReadyToFire = true;
                        PlayerSprite = new BubbleSprite(angle, currentKind);
                    }
                }
                // Runs the same deadline test on every unpaused Update, not only on landings. The
                // PlayCommenced guard stops it from repeating the penalty or the scoring.
                if (GB.CheckDeadLineReached())
                {
                    if (levelReturnValue == LevelReturnValue.PlayCommenced)
                    {
                        killGameMusic();
                        AudioManager.PlaySoundEffect("Lever 4 (Power Off)");
                        DalvaVo._achievementManager.RegisterEvent(AchievementType.Roundfail);
                        DalvaVo._achievementManager.SaveAchievementValues(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer]);
                        if (BubbleRules.livesDecrementOn) BubbleRules.playerLives[(int)WorldRules.controllingPlayer] -= 1;
                        levelReturnValue = LevelReturnValue.DeadLineReached;
                        if (BubbleRules.playerLives[(int)WorldRules.controllingPlayer] == 0 && BubbleRules.livesDecrementOn)
                        {
                            levelReturnValue = LevelReturnValue.GameOver;
                            int finalScore = BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer] +
                            BubbleRules.playerScore[(int)WorldRules.controllingPlayer];
                            if (BubbleRules.timeDecrementOn)
                            {
                                if (finalScore > 1000000)
                                {
                                    DalvaVo._achievementManager.RegisterEvent(AchievementType.Rank);
                                    DalvaVo._achievementManager.SaveAchievementValues(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer]);
                                }
                                AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                                                        AchievementManager.gametypes[4],
                                                                        finalScore, BubbleRules.currentLayout);
                                AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                 AchievementManager.gametypes[3],
                                 BubbleRules.currentLayout, BubbleRules.currentLayout);
                            Highscores2.Storage.Instance.StartSaving();
                            }
                        }
                    }
                }
                // Update bubble launcher hurry animation
                if (WaitTime > VariableWaitTime * 0.7)
                {
                    // Runs once WaitTime passes 70 percent of the window. Because the division
                    // happens before the multiplication by 0.3, a window of 500 and a WaitTime of
                    // 400 give 4 - 40 * (50 / 500 * 0.3) = 2.8.
                    HurryTime = 4-40* ((WaitTime - VariableWaitTime * 0.7) / VariableWaitTime*0.3);
                    ShowHurry = true;
                }
                else ShowHurry = false;

                // Falling bubbles move only while play is unpaused.
                movingSprites.MoveSprites();
                PausedAlready = false;
            }
            else
            {
                if (!PausedAlready)
                {
                    PausedAlready = true;
                }
            }

            // Effects keep running while paused, using the frame time that DrawOriginal stored
            // last.
            UpdateFXALL(elapsedTime);
        }


        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // A null input throws at once, before any state is touched.
            if (input == null)
                throw new ArgumentNullException("input");

            if (!IsExiting)
            {
                // After a win, firing stays locked. Confirming moves to the next layout, registers
                // Roundreached when that layout is beyond the number already unlocked, banks the
                // round score and starts the new round.
                if (levelReturnValue == LevelReturnValue.LevelCompleted)
                {
                    BubbleRules.GameplayInputAllowed = false;
                    if (input.MenuSelect)
                    {
						BubbleRules.currentLayout++;
						if(BubbleRules.currentLayout>
						DalvaVo._achievementManager.CountUnlockedItems(AchievementType.Roundreached))
						{
							DalvaVo._achievementManager.RegisterEvent(AchievementType.Roundreached);
						}
                        // Bank collected score, start new round
                        BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer] += BubbleRules.playerScore[(int)WorldRules.controllingPlayer];
                        BubbleRules.playerScore[(int)WorldRules.controllingPlayer] = 0;
                        RestartGame(BubbleRules.LevelPaths[BubbleRules.currentLayoutFile], BubbleRules.currentLayout);
                    }

                }
				
                // After a fail, confirming retries the same layout with the round score cleared
                // and the banked total kept. This is not possible after GameOver. MarkReady
                // requests an exit, which is handled further down in this same call.
                if (levelReturnValue == LevelReturnValue.DeadLineReached || levelReturnValue ==LevelReturnValue.GameOver)
                {
                    BubbleRules.GameplayInputAllowed = false;
                    if (input.MenuSelect && levelReturnValue != LevelReturnValue.GameOver)
                    {
                        // Clear collected score, start new game with the same level
                        BubbleRules.playerScore[(int)WorldRules.controllingPlayer] = 0;
                        RestartGame(BubbleRules.LevelPaths[BubbleRules.currentLayoutFile], BubbleRules.currentLayout);
                    }
                    if (input.MarkReady) // End of game
                    {
                        WorldRules.killGameplayScreen = true;
                    }
                }

                // Opening the pause menu locks firing and tells the menu whether the screen is in
                // Play mode. PauseMenuActive then stops Update from passing input here.
                if (input.PauseGame && PauseMenuActive == false)
                {
                    BubbleRules.GameplayInputAllowed = false;
                    PauseMenuActive = true;
                    ScreenManager.AddScreen(new BubblePauseMenuScreen(_mode == PanelMode.Play));
                }

                // When BubbleRules.gameLost is set, a message box is added. Accepting retries the
                // level through RestartLevel, and cancelling leaves through
                // ExitMessageBoxAccepted.
                if (BubbleRules.gameLost)
                {
                    MessageBoxScreen messageBox = new MessageBoxScreen("No further moves...?", false, "A  Try Again", "B  Give Up.....(Wimp Option)");
                    messageBox.Accepted += RestartLevel;
                    messageBox.Cancelled += ExitMessageBoxAccepted;
                    ScreenManager.AddScreen(messageBox);
                }
				
                // If the controlling player's gamer is signed out, the screen is closed just as if
                // an exit had been requested.
                if(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer]==null)
                    WorldRules.killGameplayScreen = true;

                // The IsExiting test keeps the screen from being removed twice. killGameplayScreen
                // records practice scores, stops the music and opens the main menu.
                if (WorldRules.killGameplayScreen)
                {

                    if (!IsExiting)
                    {
                        ScreenManager.RemoveScreen(this);
                        killGameplayScreen();
                    }
                }
                
                // Coarse aim moves 1 degree per frame and nudges move 0.1 degree. Opposite presses
                // cancel out, and the result is clamped to 10 to 170 degrees.
                if (input.LauncherRight)
                    angle += 1;
                if (input.LauncherLeft)
                    angle -= 1;
                if (input.NudgeRight )
                    angle += 0.1;
                if (input.NudgeLeft )
                    angle -= 0.1;
                angle = angle < 10 ? 10 : angle;
                angle = angle > 170 ? 170 : angle;

                // A shot needs a loaded launcher and either an expired wait or the Fire button,
                // during play, with the input gate open and no pause. The gate is set by
                // DrawOriginal, so even an automatic shot waits for it.
                if (ReadyToFire)
                    if ((WaitTime >= VariableWaitTime
                       || input.Fire) && 
					   levelReturnValue == LevelReturnValue.PlayCommenced && BubbleRules.GameplayInputAllowed &&
                    !PauseMenuActive
					)
                    {
                        // The sprite leaves with the current kind. The preview then becomes
                        // current, and a new preview is drawn from the board.
                        PlayerSprite = new BubbleSprite(angle, currentKind);
                        currentKind = nextKind;
                        nextKind = GB.GetBubbleKind();
                        GameBoard.NextPlayerBubble.Kind = nextKind;
                        AudioManager.PlaySoundEffect("WhooshShot1");
                        // An automatic shot sets the gate delay to 10 percent of the window and a
                        // manual one to 1 percent. With a window of 500, that is 50 frames or 5
                        // frames before the next shot can be made.
                        if (WaitTime >= VariableWaitTime)
                        {
                            FireDelay = 0.1;
                        }
                        else
                        {
                            FireDelay = 0.01;
                        }
                        // Counted when fired but tested when the shot lands, which is where the
                        // pusher alert and the grid shift take effect.
                        FiredBubbles++;
                        ReadyToFire = false;
                        WaitTime = 0;
                    }
            }
        }

        /// <summary>
        /// Reads the input devices once more.
        /// </summary>
        public void clearOutInputStates()
        {
            currentInputState.Update();
        }

        
        /// <summary>
        /// Cancel handler of the no-moves message box: closes this screen and returns to the main
        /// menu.
        /// </summary>
        private void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            ScreenManager.RemoveScreen(this);
            killGameplayScreen();
        }

        /// <summary>
        /// Accept handler of the no-moves message box. The round score is cleared and the banked
        /// total is kept before the layout restarts.
        /// </summary>
        private void RestartLevel(object sender, EventArgs e)
        {
            BubbleRules.playerScore[(int)WorldRules.controllingPlayer] = 0;
            RestartGame(BubbleRules.LevelPaths[BubbleRules.currentLayoutFile], BubbleRules.currentLayout);
        }
        /// <summary>
        /// Stop(true) stops the music at once. Setting the field to null makes repeated calls
        /// harmless, since they find nothing to stop.
        /// </summary>
        private void killGameMusic()
        {
            if (GameMusic != null)
            {
                GameMusic.Stop(true);
                GameMusic.Dispose();
                GameMusic = null;
            }
        }
        /// <summary>
        /// Untimed practice sessions with a signed-in gamer record the banked total against game
        /// type 5 when the screen closes. Timed sessions have already recorded their scores when
        /// the round ended. Callers remove the screen before calling this, and the main menu is
        /// added afterwards.
        /// </summary>
        private void killGameplayScreen()
        {
            if (!BubbleRules.timeDecrementOn && SignedInGamer.SignedInGamers[WorldRules.controllingPlayer] != null)
            {
                AddHighscore(SignedInGamer.SignedInGamers[WorldRules.controllingPlayer],
                                                    AchievementManager.gametypes[5],
                                                    BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer],
                                                    BubbleRules.currentLayout);
                Highscores2.Storage.Instance.StartSaving();
            }
            killGameMusic();
            ScreenManager.AddScreen(new BubbleMainMenuScreen());
        }
        private void removeGameplayScreen()
        {
            ScreenManager.RemoveScreen(this);
        }
        public float ToRadians(double degreeAngle)
        {
            return MathHelper.ToRadians((float)degreeAngle);
        }

        #region Draw
        /// <summary>
        /// All drawing goes through DrawOriginal.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            DrawOriginal(gameTime);
        }
        /// <summary>
        /// Draws in three layers: the right half of the timer texture in white, the same half
        /// tinted black and cropped from the top to timerPercent of its height, then the left half
        /// in white on top. For a texture 200 pixels high at 60 percent, the black part covers the
        /// top 120 pixels.
        /// </summary>
        private void DrawTimerProgress(SpriteBatch sb, int timerPercent, int xPos, int yPos)
        {
            sb.Draw(timerTexture, new Vector2(xPos, yPos), new Rectangle(timerTexture.Width / 2, 0, timerTexture.Width / 2, timerTexture.Height), Color.White);
            sb.Draw(timerTexture, new Vector2(xPos, yPos), new Rectangle(timerTexture.Width / 2, 0, timerTexture.Width / 2, timerTexture.Height * timerPercent / 100), Color.Black);
            sb.Draw(timerTexture, new Vector2(xPos, yPos), new Rectangle(0, 0, timerTexture.Width / 2, timerTexture.Height), Color.White);
        }
        /// <summary>
        /// Draws a non-negative integer right-aligned at pos. r grows to the largest power of ten
        /// not above the number, and the digits are stored most significant first. For 407 that
        /// gives r = 100 and digits 4, 0, 7. Drawing starts with the last digit, with its origin at
        /// the glyph's own width, and moves left by each scaled width, so pos marks the right edge.
        /// </summary>
        private void drawGFNumber(SpriteBatch sb, Vector2 pos, int number, Color color, float scale)
        {
            int r = 1;
            int numDig = 1;
            while (number >= r * 10)
            {
                numDig++;
                r *= 10;
            }
            for (int i = 0; i < numDig; i++)
            {
                numberString[i] = number / r;
                number = number % r;
                r /= 10;
            }
            for (int i = numDig - 1; i > -1; i--)
            {
                // Each channel and the alpha are scaled by TransitionAlpha, so the digits fade
                // with the screen.
                sb.DrawString(this.ScreenManager.Font, myDigits[numberString[i]], pos,
                    new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha), 0,
                    new Vector2(this.ScreenManager.Font.MeasureString(myDigits[numberString[i]]).X, 0), scale, 0, 0);
                pos.X -= this.ScreenManager.Font.MeasureString(myDigits[numberString[i]]).X * scale;
            }

        }


        /// <summary>
        /// Draws the panel frame, then the gold numbers: the combined score, the round score, the
        /// layout number, whole seconds on the clock and one heart per life, drawn from x + 208
        /// leftwards.
        /// </summary>
        private void DrawScore(SpriteBatch sb, int xPos, int yPos)
        {
            // Draw background frames
            Color colorFaded = Color.White, color = Color.White;
            sb.Draw(GuiScoreFrameTexture, new Vector2(xPos, yPos), new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha));
            // Draw score values
            color = Color.Gold;
            colorFaded = new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha);
            int score = BubbleRules.playerScore[(int)WorldRules.controllingPlayer]
                        + BubbleRules.playerTotalScore[(int)WorldRules.controllingPlayer];

            int gameScore = BubbleRules.playerScore[(int)WorldRules.controllingPlayer];
            float scale = 0.8f;

            drawGFNumber(sb, new Vector2(xPos + 232, yPos + 35), score, colorFaded, scale);

            drawGFNumber(sb, new Vector2(xPos + 232, yPos + 167), gameScore, colorFaded, scale);

            drawGFNumber(sb, new Vector2(xPos + 93, yPos + 291), BubbleRules.currentLayout, colorFaded, scale);

            drawGFNumber(sb, new Vector2(xPos + 232, yPos + 291), BubbleRules.gameClockTime / 1000, colorFaded, scale);

            for (int i = 0; i < BubbleRules.playerLives[(int)WorldRules.controllingPlayer]; i++)
            {
                sb.Draw(heartTexture, new Vector2(xPos + 208 - i * heartTexture.Width, yPos + 428), new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha));
            }

            // After a win, "Seconds Taken" is scaled to fill 400 pixels, and the time is shown
            // below it as seconds and milliseconds. A clock of 12345 reads "12.345", and the time
            // is scaled up by at most 2.5.
            if (levelReturnValue == LevelReturnValue.LevelCompleted)
            {
                scale = 1.1f;
                digittext = "Seconds Taken";
                scale = 400 / this.ScreenManager.Font.MeasureString(digittext).X;
                sb.DrawString(this.ScreenManager.Font, digittext, new Vector2(640, 100), new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha), 0,
                    new Vector2(this.ScreenManager.Font.MeasureString(digittext).X / 2, 0), scale, 0, 0);
                digittext = (BubbleRules.gameClockTime / 1000).ToString() + "." + (BubbleRules.gameClockTime % 1000).ToString("000");
                scale = 400 / this.ScreenManager.Font.MeasureString(digittext).X;
                if (scale > 2.5f) scale = 2.5f;
                sb.DrawString(this.ScreenManager.Font, digittext, new Vector2(640, 100 + this.ScreenManager.Font.MeasureString(digittext).Y), new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha), 0,
                    new Vector2(this.ScreenManager.Font.MeasureString(digittext).X / 2, 0), scale, 0, 0);
            }
            color = Color.White;
            // The header is right-aligned 20 pixels from the right edge. While paused, the promo
            // art is scaled to the header's width below it, and the caption is drawn twice, in
            // black with a 2-pixel offset and then in white, for a shadow.
            sb.Draw(titleTexture, new Vector2(1260 - titleTexture.Width, 20), new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha));
            if (PauseMenuActive)
            {
                sb.Draw(promoBoxArtTexture, new Rectangle(1260 - titleTexture.Width+10,20+titleTexture.Height,
                    titleTexture.Width, promoBoxArtTexture.Height*titleTexture.Width/promoBoxArtTexture.Width),
 new Color(color.R * TransitionAlpha / 255, color.G * TransitionAlpha / 255, color.B * TransitionAlpha / 255, (int)TransitionAlpha));
                PrintToWidth(sb, new Vector2(1260 - titleTexture.Width + 12, 562),
                    titleTexture.Width, promoText[PromoScreenIndex % 5], Color.Black);
                PrintToWidth(sb, new Vector2(1260 - titleTexture.Width + 10, 560),
                    titleTexture.Width, promoText[PromoScreenIndex % 5], Color.White);

            }

        }

        /// <summary>
        /// Draws text at 0.65 scale. If it fits within width it is drawn on one line. Otherwise
        /// words are added greedily while the line stays narrower than width, and each full line is
        /// drawn before the next one starts with the word that did not fit. The remaining line is
        /// drawn after the loop.
        /// </summary>
        private void PrintToWidth(SpriteBatch sb, Vector2 position, int width, string message, Color color)
        {
            float tSize = 0.65f;
            if ((int)this.ScreenManager.Font.MeasureString(message).X * tSize>width)
            {
                string lastText = "";
                string[] tWords = message.Split(' ');
                foreach (string t in tWords)
                {
                    if ((int)this.ScreenManager.Font.MeasureString(lastText + t + " " ).X * tSize < width)
                    {
                        lastText = lastText + t + " ";
                    }
                    else
                    {
                        sb.DrawString(this.ScreenManager.Font,
                            lastText, position,
                            new Color(color.R * TransitionAlpha / 255,
                            color.G * TransitionAlpha / 255,
                            color.B * TransitionAlpha / 255, (int)TransitionAlpha),
                            0, new Vector2(0, 0), tSize, 0, 0);
                        lastText = t+" ";
                        // Moves down by 90 percent of the measured line height at the text scale.
                        position.Y += this.ScreenManager.Font.MeasureString(lastText + t+"0").Y * 0.9f * tSize;
                    }
                }
                sb.DrawString(this.ScreenManager.Font,
                            lastText, position,
                            new Color(color.R * TransitionAlpha / 255,
                            color.G * TransitionAlpha / 255,
                            color.B * TransitionAlpha / 255, (int)TransitionAlpha),
                            0, new Vector2(0, 0), tSize, 0, 0);
                return;
            }
            sb.DrawString(this.ScreenManager.Font,
            message, position,
            new Color(color.R * TransitionAlpha / 255,
            color.G * TransitionAlpha / 255,
            color.B * TransitionAlpha / 255, (int)TransitionAlpha),
            0, new Vector2(0, 0), tSize, 0, 0);
        }


        private void DrawOriginal(GameTime gameTime)
        {
            // Stores this frame's elapsed seconds for the next Update's effect step, and for
            // RenderFX.
            elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            var viewport = ScreenManager.GraphicsDevice.Viewport;
            var viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 timePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * .12f);
            // Squaring the transition position makes positions that depend on it ease in and out
            // rather than move linearly.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                timePosition.Y += transitionOffset * 256;
            else
                timePosition.Y += transitionOffset * 512;


            Vector2 titlePosition = new Vector2((viewportSize.X -titleTexture.Width) / 2, viewportSize.Y * .805f);
            // This is where the firing gate is set each frame. It stays closed while the screen
            // transitions on, which also fades the back buffer. Otherwise it opens only once
            // WaitTime exceeds VariableWaitTime * FireDelay.
            if (ScreenState == ScreenState.TransitionOn && TransitionPosition > 0f)
            {
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                BubbleRules.GameplayInputAllowed = false;
            }
            else
            {
                BubbleRules.GameplayInputAllowed = false;
                if (WaitTime > VariableWaitTime*FireDelay ) BubbleRules.GameplayInputAllowed = true;
            }

            titlePosition.Y -= transitionOffset * 256;
            Color titleColor = Color.White;

            // Non-premultiplied blending matches the colours built throughout this batch, whose
            // channels and alpha are scaled separately by TransitionAlpha.
            ScreenManager.SpriteBatch.Begin
                (SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Color bgCol = Color.Gray;

            // The background and the playfield frame are tinted by the board colour and faded with
            // the transition.
            bgCol = BubbleRules.currentBoardColor;
            ScreenManager.SpriteBatch.Draw(
            gameBGTexture, new Vector2(0, 0), new Color(bgCol.R * TransitionAlpha / 255, bgCol.G * TransitionAlpha / 255, bgCol.B * TransitionAlpha / 255, (int)TransitionAlpha));						
            ScreenManager.SpriteBatch.Draw(GuiPlayfieldTexture, new Vector2(640 - GuiPlayfieldTexture.Width / 2, 0), new Color(bgCol.R * TransitionAlpha / 255, bgCol.G * TransitionAlpha / 255, bgCol.B * TransitionAlpha / 255, (int)TransitionAlpha));

            DrawScore(ScreenManager.SpriteBatch, 40, 100);



            // The board, launcher and timers are drawn only once the transition has fully
            // finished.
            if (TransitionPosition == 0)
            {
                Vector2 bubbleEdge = new Vector2((int)GameBoard.X_POS_OFFSET, 93.5f);
                Vector2 bubbleShoverPos = new Vector2((int)GameBoard.X_POS_OFFSET, (float)GameBoard.Y_POS_OFFSET);
                int metalHeight = 15;
                // Two metal bars stretch from y = 78 down to the grid's Y_POS_OFFSET, and the
                // shover sits 15 pixels above that offset, so the bars lengthen each time the grid
                // shifts. During the pusher alert they turn dark grey whenever WaitTime % 20 is
                // above 5, which gives the flashing.
                if (levelReturnValue != LevelReturnValue.LevelCompleted)

                {
                    Color barCol = Color.White;
                    if (PusherAlert) { if (WaitTime % 20 > 5) barCol = Color.DarkGray; }
                        ScreenManager.SpriteBatch.Draw(metalRamBarTexture,
                        new Rectangle((int)GameBoard.X_POS_OFFSET+metalRamBarTexture.Width,
                        93-metalHeight, 64, (int)GameBoard.Y_POS_OFFSET-93+metalHeight), barCol);
                        ScreenManager.SpriteBatch.Draw(metalRamBarTexture,
                        new Rectangle((int)GameBoard.X_POS_OFFSET+bubbleShoverTexture.Width-2*metalRamBarTexture.Width,
                        93 - metalHeight, 64, (int)GameBoard.Y_POS_OFFSET-93+metalHeight), barCol);
                    bubbleShoverPos.Y -= metalHeight;
                    ScreenManager.SpriteBatch.Draw(bubbleShoverTexture, bubbleShoverPos, barCol);
                }

                // The board is drawn with the intro slide and the shake added to its position.
                GB.Draw(ScreenManager.SpriteBatch, BubbleOffset + BubbleWiggle);

                //draws moving sprites, mostly only falling bubbles
                foreach (BubbleSprite BSp in movingSprites.Sprites)
                {
                    BSp.Draw(ScreenManager.SpriteBatch);
                    // Each falling sprite is drawn by its own Draw, then its bitmap is drawn
                    // again, scaled so its width equals BubbleRules.BubbleDrawWidth.
                    float scale = (float)BubbleRules.BubbleDrawWidth / (float)BSp.BubbleBitmap.Width;
                    ScreenManager.SpriteBatch.Draw(BSp.BubbleBitmap, new Vector2(BSp.BubbleRectangle.X, BSp.BubbleRectangle.Y), null, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0);
                }



                PlayerSprite.Draw(ScreenManager.SpriteBatch);


                // At most one banner applies, because levelReturnValue holds a single state.
                if (levelReturnValue == LevelReturnValue.LevelCompleted)
                    ScreenManager.SpriteBatch.Draw(levelCompletedTexture, new Vector2(640 - levelCompletedTexture.Width / 2, 300), Color.White);
                if (levelReturnValue == LevelReturnValue.DeadLineReached)
                    ScreenManager.SpriteBatch.Draw(levelFailedTexture, new Vector2(640 - levelFailedTexture.Width / 2, 300), Color.White);
                if (levelReturnValue == LevelReturnValue.GameOver)
                    ScreenManager.SpriteBatch.Draw(GameOverTexture, new Vector2(640 - GameOverTexture.Width / 2, 300), Color.White);

                if (ShowHurry) ScreenManager.SpriteBatch.Draw(hurryTexture, new Vector2(640 - hurryTexture.Width / 2, 100), Color.White);
                ScreenManager.SpriteBatch.Draw(dangerLineTexture, new Vector2(384, BubbleRules.deadlineY), Color.White);
                // The launcher rotates about point (256, 64) of its image and is tinted red while
                // the firing gate is closed.
                if (BubbleRules.GameplayInputAllowed)
                {
                    ScreenManager.SpriteBatch.Draw(BubbleRules.LauncherImage, BubbleRules.LauncherPosition, null, Color.White, ToRadians(angle), new Vector2(256, 64), 1f, SpriteEffects.None, 0);
                }
                else
                {
                    ScreenManager.SpriteBatch.Draw(BubbleRules.LauncherImage, BubbleRules.LauncherPosition, null, Color.Red, ToRadians(angle), new Vector2(256, 64), 1f, SpriteEffects.None, 0);
                }
                // timeCutPercent is the part of the timer already removed by the level's shorter
                // window. At 400 frames, timeCutPercent = 20, and WaitTime 200 shows
                // 20 + 200*80/400 = 60 percent.
                float timeCutPercent = 100f * (1f - (float)VariableWaitTime / (float)MAX_WAIT_TIME);
                // The same fill percentage is drawn on timers at both sides of the playfield.
                DrawTimerProgress(ScreenManager.SpriteBatch, (int)timeCutPercent + (int)(WaitTime * (100f - timeCutPercent) / VariableWaitTime), 335, 501);
                DrawTimerProgress(ScreenManager.SpriteBatch, (int)timeCutPercent + (int)(WaitTime * (100f - timeCutPercent) / VariableWaitTime), 918, 501);
            }

            Color tScoreColor = Color.Lerp(BubbleRules.currentBoardColor, Color.White, .45f);
            // The main batch ends before the debug pass and the particle rendering, which use
            // their own drawing.
            ScreenManager.SpriteBatch.End();
            ShowDebugInfo((float)gameTime.TotalGameTime.TotalSeconds);


            RenderFX(elapsedTime);

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Texture, BlendState.Additive);

            ScreenManager.SpriteBatch.End();
        }

        /// <summary>
        /// Works out instruction, controls and press-start positions from the viewport and the
        /// squared transition offset, the same way DrawOriginal does, but issues no draw calls.
        /// </summary>
        private void Draw3D(GameTime gameTime)
        {

            elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            var viewport = ScreenManager.GraphicsDevice.Viewport;
            var viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 instructPosition = new Vector2(viewportSize.X / 2, viewportSize.Y * .12f);
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                instructPosition.Y += transitionOffset * 256;
            else
                instructPosition.Y += transitionOffset * 512;


            Vector2 controlsPosition = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * .805f);
            Vector2 pressStartPosition = new Vector2((viewportSize.X - pressStartTexture.Width) / 2, viewportSize.Y * .38f);


            controlsPosition.Y -= transitionOffset * 256;
            pressStartPosition.Y += transitionOffset * 256;
            Color titleColor = Color.White;
        }


        /// <summary>
        /// Opens and closes its own sprite batch. In debug mode it adds 30 to a starting offset of
        /// 20 for each entry in BubbleRules.screenNames.
        /// </summary>
        private void ShowDebugInfo(float totalTime)
        {
            ScreenManager.SpriteBatch.Begin();

            if (BubbleRules.debug == true)
            {
                int ypos = 30;
                int ybig = 20;
                foreach (string name in BubbleRules.screenNames)
                {
                    ybig += ypos;
                }
            }

            ScreenManager.SpriteBatch.End();
        }
        /// <summary>
        /// Standard dispose pattern. Disposing explicitly releases the managed component and stops
        /// the finalizer from running.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false, so managed objects are left alone.
        /// </summary>
        ~LocalBubbleGameplayScreen()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only an explicit Dispose releases bloomComponent. This is done under a lock on the
        /// screen, and the field is set to null so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this)
                {
                    // Pass the message to the game component for
                    // proper disposal.
                    if (bloomComponent != null)
                    {
                        bloomComponent.Dispose();
                        bloomComponent = null;
                    }
                }
            }
        }	
        #endregion
        #endregion
        /// <summary>
        /// Component released in Dispose(true) when it is set.
        /// </summary>
        private BloomComponent bloomComponent;
        private Vector2 winnerStringPosition;
        private string winnerString = string.Empty;
    }
}
