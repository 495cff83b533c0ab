using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using ProjectMercury;
using ProjectMercury.Renderers;

namespace DalvaVo
{
    /// <summary>
    /// Game-wide settings and tables, shared by the screens, the audio and the combat parts.
    /// </summary>
    public static class WorldRules
    {
        /// <summary>
        /// The pad that pressed Start on the splash screen; the keyboard plays as player one.
        /// </summary>
        public static PlayerIndex controllingPlayer = PlayerIndex.One;

        public static float MusicVolume = BubbleRules.musicVolume;
        public static float SFXVolume = BubbleRules.sfxVolume;

        public static double menuTransOnTime = BubbleRules.menuTransOnTime;
        public static double menuTransOffTime = BubbleRules.menuTransOffTime;

        public static bool gameplayScreenActive = false;
        public static bool killGameplayScreen = false;
        public static bool ShowTrailer = false;

        public static EngagementType currentEngagement = EngagementType.Training;
        public static int MaxPlayers = 1;
        public static int totalBotShips = 0;

        public static StorageDevice storageDevice;

        /// <summary>
        /// The lines of the on-screen network event log (DalvaVo.PrintEvent).
        /// </summary>
        public static List<Text> scoreSharingEvents = new List<Text>();

        /// <summary>
        /// The numbers 0 to 999 as strings, so counters can be drawn without making garbage.
        /// </summary>
        public static string[] stringList;

        public static Texture2D[] primaryShipTextures;
        public static Texture2D[] rankTexture;

        public static ParticleEffect UIVFX;
        public static Renderer basicFXRenderer;

        // Combat: the fire sounds of the laser weapons and the energy a shot costs.
        public static string laser1Sound = "Swish 1";
        public static string laser2Sound = "Swish 3";
        public static string laser3Sound = "Special Move 4";
        public static float laserEnergyDepletion = 0.05f;

        // Path planning: the paths between every pair of mesh nodes, found once.
        public const int MaxMeshNodes = 256;
        public static List<MeshNode>[,] PlannedPaths;
        public static bool PlannedPathsAssigned = false;
        public static int RandomPathGoalIndex = 0;

        public static void GenerateStringList()
        {
            stringList = new string[1000];
            for (int i = 0; i < stringList.Length; i++)
                stringList[i] = i.ToString();
        }

        /// <summary>
        /// The ship texture tables; their textures are loaded by whoever draws ships.
        /// </summary>
        public static void defineShips()
        {
            primaryShipTextures = new Texture2D[8];
            rankTexture = new Texture2D[10];
        }

        /// <summary>
        /// Clears the planned path table, so the first PathPlanner plans every path anew.
        /// </summary>
        public static void loadMissions()
        {
            PlannedPaths = new List<MeshNode>[MaxMeshNodes, MaxMeshNodes];
            PlannedPathsAssigned = false;
            RandomPathGoalIndex = 0;
        }

        /// <summary>
        /// The menu's particle effect (LiveMultiPlayerMenuEntrySelected triggers it).
        /// </summary>
        public static void LoadContent4UIVFX(ContentManager content)
        {
            UIVFX = content.Load<ParticleEffect>("EffectLibrary\\BubbleBurst03").DeepCopy();
            UIVFX.LoadContent(content);
            UIVFX.Initialise();
        }
    }
}
