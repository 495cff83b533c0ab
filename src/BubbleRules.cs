/*
 * Holds the game's shared state as public static fields: drawing sizes, per-player arrays for four
 * players, menu and audio settings, storage handles, help and award text, and save structures,
 * plus three helpers. Any code can read or change these fields directly, so the values live for
 * the whole process. Static initializers run once, in textual order, on the first use of the
 * class, which is also when the level folder is listed from disk. GetImage picks a bubble texture
 * shifted by the current layout number. IsStorageDeviceOK blocks until a storage device is chosen,
 * and ResetAllGameplayData clears the per-player scores and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace DalvaVo
{
    public class BubbleRules
    {
        public static Texture2D[] bubbleImages; 
        public static Texture2D LauncherImage; 
        public static int deadlineY = 0;
        public static int BubbleDrawWidth = 56;
        /// <summary>
        /// Static initializers run top to bottom, so these two derived values depend on
        /// BubbleDrawWidth being declared above them; moved earlier, they would read 0. With 56
        /// this gives 47.6.
        /// </summary>
        public static double GridShiftDist = BubbleDrawWidth * 0.85f;
        /// <summary>
        /// This is the squared width scaled once by 0.85, not by 0.85 squared: 56 * 56 * 0.85 =
        /// 2665.6, whose square root is about 51.6 rather than the 47.6 of GridShiftDist.
        /// </summary>
        public static double ColSquare = BubbleDrawWidth * BubbleDrawWidth * 0.85f;
        public static Vector2 LauncherPosition = new Vector2(0, 0);
        public static Color currentBoardColor = Color.White;
        public static bool debug=false;
        public static int ScoreLimit = 10;
        public static Difficulty Difficulty = Difficulty.Normal;
        public static bool useLevelSelect = false;
        public static int startingLevel=0;
        public static int highestLevelCompleted=0;
        public static bool networkedGame = false;
        public static bool gameWon = false;
        public static bool gameLost = false;
        public static bool gameStarted = false;
        public static bool allowNewPlayers = false;
        public static bool GameplayInputAllowed = false;
        public static bool MotionBlur = true;
        public static bool NeonEffect = true;
        /// <summary>
        /// Eighteen colors are listed here.
        /// </summary>
        public static readonly Color[] BoardColors = { 
            Color.Wheat, Color.AntiqueWhite, Color.Fuchsia, Color.Lime, 
            Color.LightSeaGreen, Color.LightGray, Color.Gold, Color.Aquamarine, 
            Color.Orange, Color.LightPink, Color.Lavender, Color.OrangeRed, 
            Color.Plum, Color.Tan, Color.YellowGreen, Color.Azure,
            Color.Aqua, Color.Salmon};

        public static readonly String[] BubbleSetNames = new String[] { 
                        "Plastique", "Glassy", "Metallic", "Iconic", "Stripes", "Circles",
                        "Flags01", "Flags02" };

        public static int maxOnlinePlayers = 16;
        public static PlayerIndex controllingPlayer = PlayerIndex.One;
        public static StorageDevice storageDevice;
        public static bool storageDeviceRequested = false;
        public static string ContainerName = "BubbleGame";
        public static string OptionsFilename = "BubbleGameOptions.sav";

        public static float menuTitleVerticalPosition = 0.12f;
        public static bool enabled3D = false;

        /// <summary>
        /// The area starts at (85, 80) and is 980 by 580, so its right edge is at 1065 and its
        /// bottom at 660.
        /// </summary>
        public static Rectangle PlayfieldRectangle = new Rectangle(85, 80, 980, 580);

        public static Texture2D GetImage(BubbleKind Kind)
        {
            // The offset grows by one every 50 layouts and cycles through 0..7. For example, Kind
            // 3 with currentLayout 120 gives 120 / 50 = 2, so index 5. Kind 7 with layout 300
            // gives 6 + 7 = 13, which becomes 5 below.
            int NewKind = (int)Kind + (currentLayout / 50) % 8;
            // Only values above 8 are wrapped, and only once; an index of exactly 8 is kept as it
            // is.
            if (NewKind>8) NewKind-=8;
            return bubbleImages[NewKind]; 
        }

        public static int scrollWheelSensitivity = 450;
        public static StorageContainer storageContainer;
        public static IAsyncResult result;

        // Our wrapped toast sample StorageDevice synchronously shows the storage
        // device selector UI when needed, while the async version explicitly
        // requires us to call BeginShowSelector and wait for it to complete.
        // This helper function shows how to use the async version to
        // synchronously ensure we have selected a valid storage device.
        public static bool IsStorageDeviceOK()
        {
            // WaitOne blocks the calling thread until the selector closes. The handle is also kept
            // in the static result field. The chosen device is stored in WorldRules.storageDevice,
            // not in this class's storageDevice field, and a null device makes the method return
            // false.
            result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
            result.AsyncWaitHandle.WaitOne();
            WorldRules.storageDevice = StorageDevice.EndShowSelector(result);
            return WorldRules.storageDevice != null;
        }

        public static void ResetAllGameplayData()
        {
            // The loop clears the four player slots. It leaves playerLives, playerPercent,
            // playerGrade, playerName and playerResponseTime untouched. Every player is marked
            // alive again but not active or ready.
            for (int i = 0; i < 4; i++)
            {
                playerScore[i] = 0;
                playerTotalScore[i] = 0;
                activePlayer[i] = false;
                alivePlayer[i] = true;
                readyPlayer[i] = false;
            }
            bubblesRemoved = 0;
            gameClockTime = 0;
        }

        public static int currentGameType = 1;
        public static int currentActivePlayer = 0;
        public static bool FirstGame = true;
        public static bool ValidField = true;
        public static int currentBubbleSet=1;
        public static int currentNormalMapSet=99;
        public static int currentMessageIndex = 0;
        public static int currentPlayField = 0;
        public static int currentLauncher = 0;
        public static int currentSaveSlot = 0;
        public static int maxSaveSlots = 10;
        public static double movePenaltyTime=30;
        public static int bubblesRemoved = 0;
        public static int gameClockTime = 0;
        public static int currentLayout = 1;
        public static int currentLayoutFile = 0;

        /// <summary>
        /// The folder is listed while the class is first initialized, relative to the current
        /// working directory. If the folder is missing, the exception surfaces as a
        /// TypeInitializationException on the first use of any member. GetFiles does not promise
        /// any order for the paths.
        /// </summary>
        public static string[] LevelPaths = Directory.GetFiles("Content/BubbleGameLevels/", "*.lvl");

        public static double[] playerResponseTime = new double[4];
        public static string[] playerName = new string[] { "", "", "", "" };
        public static bool[] activePlayer = new bool[4];
        public static bool[] readyPlayer = new bool[4];
        /// <summary>
        /// Players start alive. ResetAllGameplayData restores this state each time it runs.
        /// </summary>
        public static bool[] alivePlayer = { true, true, true, true };
        public static int[] playerTotalScore = new int[4];
        public static int[] playerScore = new int[4];
        public static int[] playerLives = new int[4];
        public static int[] playerPercent = new int[4];
        public static int[] playerGrade = new int[4];
        public static double questionTime=15;
        /// <summary>
        /// Slot 0 gets a different color from slots 1 to 3, which all share one.
        /// </summary>
        public static Color[] colorOfPlayer = new Color[] {
            Color.DarkGray,Color.DarkOrange,Color.DarkOrange,Color.DarkOrange};
        public static bool timeDecrementOn = false;
        public static bool livesDecrementOn = false;
        public static bool moveTimerOn = true;
        public static int startingLayout = 0;
        public static int layoutChangeMode = 0;
        public static int layoutSource = 0;
        public static int tilesetSource = 0;
        public static int startingBubbleSet = 0;
        public static int bubbleSetChangeMode = 0;

        public static float mouseSpeed = 4.0f;
        public static float musicVolume = 0.5f;
        public static float sfxVolume = 0.5f;

        public static double menuTransOnTime = 1.2;
        public static double menuTransOffTime = 1.2;

        public static List<string> screenNames = new List<string>();
        public static bool traceScreens = true;
        public static BubGameSettingsData gameSettings;
        /// <summary>
        /// The constructor sizes every array to eight entries. The default struct value, used
        /// without the constructor, has null arrays and a Count of 0.
        /// </summary>
        public static HighScoreData highScores = new HighScoreData(8);
        public static bool killGameplayScreen = false;
        public static int remainingRounds = 0;

        public static string gameWonMessage = "";
        public static Color gameWonMessageColor = Color.White;
        public static string matchWonMessage = "";
        public static Color matchWonMessageColor = Color.White;

        /// <summary>
        /// Entries come in pairs: the award name sits at index 2k and its text at 2k + 1. Eight
        /// awards fill indices 0 to 15, and the eight empty strings after them bring the array to
        /// 24 entries.
        /// </summary>
        public static string[] awardLevelExplanation = new string[] {
            "Beach Ball",
            "You cannot be trusted with sharp objects.  Learn to observe and strategise.  If you don't then you will be a danger to all around you, especially Mom's nic-nac shelves!",
            "Foam Dart",
            "Your first weapon....  Not deadly, but you can still be the bringer of minor chaos if used unwisely.",
            "Triangular Flapjack",
            "This is claimed to be a dangerous weapon in the school lunch room.  Use with extreme caution.",
            "House Brick",
            "You are not exactly subtle in your strategy.  Will you use the brick to build or destroy?....",
            "4 Pointed Throwing Star",
            "You have the skill of a martial arts novice.  May you have the inner peace that stops you from randomly chucking it around!",
            "2 Pointed Throwing Star",
            "You are becoming an expert in planning and strategy.  Only the skilled get this far....",
            "Nunchucks",
            "You are a master of weaponry and artistic in its use.  You can see your enemy clearly and can anticipate many moves ahead.  Well done!",
            "Yin Yang",
            "You are fully enlightened and can be deadly with the very power of your thoughts. Don't overuse it.....nobody likes a smarty-pants!",
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            ""
            };
            
        /// <summary>
        /// Ten factors are listed, matching the ten entries of iconCharacter. Values range from
        /// -0.3 to 0.2.
        /// </summary>
        public static float[] iconPointFactor = new float[] {0.1f, -0.1f, -0.2f, -0.1f, -0.1f, 0f, 0.2f, 0.1f, 0.1f, -0.3f};

        public static string iconExplanation = "Click an option to find out about that feature";

        public static string gameplayExplanation = "Bubble Blast bubbles must be removed before they swamp you.  Join similar bubble in groups of three or more to make them burst.  Press A to select the next page or B to Exit...";
        public static string[] iconCharacter = {"0", "1", "2", "3", "4", "5", "6", "7", "8", "9"};
        /// <summary>
        /// Text is looked up by index; the last three entries hold the placeholder "Unused".
        /// </summary>
        public static string[] iconDescription = {
                "A FREE tile has at least one SIDE EDGE that is not touching another tile and no tile is touching its top surface.  If you can slide the tile to the left (or right) without disturbing another tile then that tile is FREE",
                "When the option is available, press Y to dim the tiles that are not FREE",
                "When the option is available, press B to show a pair of matching FREE tiles",
                "SEASONS tiles and FLOWERS tiles are special.   These tiles have no identical tiles anywhere in the playfield.   Instead, SEASONS tiles match with other SEASONS and the same is true for FLOWERS.  Note: Some non-traditional tile sets allocate one tile to all seasons and another tile to all flowers.",
                "The full version of the game includes a new Layout Editor that includes over 100 loadable layouts.  We have rewritten the editor to take advantage of our new zooming tiles.  The editor allows you to make custom levels so that the complexity suits your own skills and abilities",
                "The zooming tiles allow us to expand compact layouts.  The tiles are now big enough for you to play from that couch across the room!",
                "Unused", "Unused", "Unused"};

        /// <summary>
        /// Player name, score, time and bubble count for one entry share the same index across the
        /// four parallel arrays. Count records the size they were created with.
        /// </summary>
        public struct HighScoreData
        {
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                TotalTime = new int[count];
                TotalBubbles = new int[count];
                Count = count;
            }

            public string[] PlayerName;
            public int[] Score;
            public int[] TotalTime;
            public int[] TotalBubbles;
            
            public int Count;
        }

        /// <summary>
        /// The fields mirror the static settings in this class, with bubbleSetSource next to the
        /// static tilesetSource. No method here copies values between this struct and the static
        /// fields. The static gameSettings field starts as the default value, which means zeros and
        /// false.
        /// </summary>
        public struct BubGameSettingsData
        {
            public bool moveTimerOn ;
            public int startingLayout ;
            public int layoutChangeMode ;
            public int layoutSource ;
            public int bubbleSetSource ;
            public int startingBubbleSet ;
            public int bubbleSetChangeMode ;
            public float mouseSpeed ;
            public float musicVolume;
            public float sfxVolume;
        }
        /// <summary>
        /// Difficulty is held as an int here, while the static Difficulty field uses the enum. Any
        /// code that saves or loads it has to convert between the two.
        /// </summary>
        public struct GameSettingsData
        {
            public int difficulty;
            public bool useLevelSelect;
            public int startingLevel;
            public int highestLevelCompleted;
            public float musicVolume;
            public float sfxVolume;
        }

    }
}
