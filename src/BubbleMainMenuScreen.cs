/*
 * Shows the game's main menu and keeps its entries in step with the controlling player's sign-in
 * status and with trial mode. Each Update works out whether that player is signed in to Live,
 * signed in locally or signed out, and assigns State; its setter rebuilds MenuEntries only when
 * the state, the trial flag or the updateState request changes. OnSelectEntry maps the chosen
 * index back to an action using that same entry order. JoinInvitedGame starts an asynchronous
 * invite join that finishes in InvitedSessionJoined, and Draw fades and slides the header and
 * tagline with the screen transition.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using ProjectMercury.Renderers;

namespace DalvaVo
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    public class BubbleMainMenuScreen : MenuScreen
    {      
        GameTime gameTime;
        /// <summary>
        /// Trial flag as it was at the last menu rebuild; the State setter compares it with
        /// Guide.IsTrialMode, so buying the game rebuilds the entries even when the sign-in state
        /// is unchanged.
        /// </summary>
        bool trialMode;
        /// <summary>
        /// Set by JoinInvitedGame to force the next State assignment to rebuild the entries; the
        /// setter clears it again.
        /// </summary>
        bool updateState;
 

        Texture2D titleTexture;
        /// <summary>
        /// Draw picks one of the two taglines each frame from Guide.IsTrialMode.
        /// </summary>
        Texture2D normalTagLineTexture;
        Texture2D trialModeTagLineTexture;

        Texture2D cursorTexture;

        MouseState mouseState;

        float cursorAngle = 0f;

        MainMenuState State
        {

            get
            {

                return state;
            }

            set
            {
                // Update assigns State every frame, so this early return is what keeps the entries
                // from being cleared and re-added when nothing relevant changed.
                if (state == value && trialMode == Guide.IsTrialMode && !updateState) return;
                updateState = false;
                state = value;
                trialMode = Guide.IsTrialMode;
                // The state and trial flag are recorded even when there are no entries yet, so a
                // later assignment of the same state will not rebuild either.
                if (MenuEntries == null) return;
                switch (state)
                {
                    // The order added here fixes the indexes OnSelectEntry switches on: 0 Normal
                    // Game, 1 Practice Mode, 2 Progress, 3 Options, 4 Get More or Top Tips, 5
                    // Exit.
                    case MainMenuState.SignedInLive:
                        MenuEntries.Clear();
                        MenuEntries.Add("Normal Game");
                        MenuEntries.Add("Practice Mode");
                        MenuEntries.Add("Progress");                    
                        MenuEntries.Add("Options");
                        // Slot 4 changes its label with trial mode; GetMoreMenuEntrySelected makes
                        // the same trial check to choose which video screen to open.
                        if (Guide.IsTrialMode) MenuEntries.Add("Get More");
                        else MenuEntries.Add("Top Tips");
                        MenuEntries.Add("Exit");
                        break;
                    // Same entries as the Live case; only the recorded state value differs.
                    case MainMenuState.SignedInLocal:
                        MenuEntries.Clear();
                        MenuEntries.Add("Normal Game");
                        MenuEntries.Add("Practice Mode");
                        MenuEntries.Add("Progress");
                        MenuEntries.Add("Options");
                        if (Guide.IsTrialMode) MenuEntries.Add("Get More");
                        else MenuEntries.Add("Top Tips");
                        MenuEntries.Add("Exit");
                        break;
                    // A signed-out player gets only Sign In at index 0 and Exit at index 1.
                    case MainMenuState.SignedOut:
                        MenuEntries.Clear();
                        MenuEntries.Add("Sign In");
                        MenuEntries.Add("Exit");
                        break;
                }
            }
        }
        /// <summary>
        /// True until achievements have been loaded for a signed-in controlling player; lets Update
        /// reload them once per sign-in instead of every frame.
        /// </summary>
        bool wasSignedOut = true;
        /// <summary>
        /// Empty is only the starting value, so the first State assignment always differs from it
        /// and builds the menu.
        /// </summary>
        enum MainMenuState
        {
            Empty,
            SignedOut,
            SignedInLocal,
            SignedInLive

        }
        MainMenuState state = MainMenuState.Empty;
        /// <summary>
        /// Constructor.
        /// </summary>
        public BubbleMainMenuScreen()
        {
            // Transition times come from the shared settings in WorldRules.
            TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);

        }


        /// <summary>
        /// Loads graphics content used by this screen.
        /// </summary>
        public override void LoadContent()
        {

            

            titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/BubbleGame/Headers/MainMenu");
            normalTagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/MainMenuTagline01");
            trialModeTagLineTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/TrialModeTagline01");
            if (WorldRules.primaryShipTextures[0] == null)
            {
            }

            int w = ScreenManager.GraphicsDevice.Viewport.Width;
            int h = ScreenManager.GraphicsDevice.Viewport.Height;

            // The renderer is stored in WorldRules.basicFXRenderer, where Draw uses it to render
            // the UIVFX particle effect.
            SpriteBatchRenderer myRenderer = new SpriteBatchRenderer { GraphicsDeviceService = DalvaVo.graphics };
            WorldRules.basicFXRenderer = myRenderer;

            // Achievement values are read for whichever gamer is at the controlling player's index
            // when content loads.
            DalvaVo._achievementManager.LoadAchievementValues(Gamer.SignedInGamers[WorldRules.controllingPlayer]);

            // Loads the UIVFX effect that Update advances and Draw renders.
            WorldRules.LoadContent4UIVFX(ScreenManager.Content);

            base.LoadContent();
        }


        /// <summary>
        /// Updates the main menu screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Reapplied on every update so the base menu layout always uses this vertical offset.
            menuYOffset = -250;

            // ShowTrailer acts as a one-time start flag here: the first update that sees it
            // registers the Start achievement event, saves the values for the controlling player
            // and clears the flag.
            if (WorldRules.ShowTrailer == true)
            {
                DalvaVo._achievementManager.RegisterEvent(AchievementType.Start);
                DalvaVo._achievementManager.SaveAchievementValues(Gamer.SignedInGamers[WorldRules.controllingPlayer]);
                WorldRules.ShowTrailer = false;
            }

            // Advances the menu particle effect by the frame's elapsed seconds.
            WorldRules.UIVFX.Update((float)(gameTime.ElapsedGameTime.TotalSeconds));
            bool isSignedIn = false;
            bool isSignedInLocal = false;            
            // Every update starts from SignedOut; the checks below overwrite it when the
            // controlling player is found signed in, and it stays SignedOut while another screen
            // covers this one.
            State = MainMenuState.SignedOut;            

            if (coveredByOtherScreen == false)
            {
                if (Gamer.SignedInGamers.Count > 0)
                {
                    // Only the gamer at the controlling player's index decides the state; other
                    // signed-in gamers are passed over.
                    foreach (SignedInGamer g in Gamer.SignedInGamers)
                    {
                        if (g.PlayerIndex == WorldRules.controllingPlayer)
                        {
                            if (g.IsSignedInToLive)
                            {
                                isSignedIn = true;
                                State = MainMenuState.SignedInLive;
                                // Achievements are reloaded once on the change from signed out to
                                // signed in; wasSignedOut then stays false until that player is no
                                // longer found.
                                if (wasSignedOut)
                                {
                                    DalvaVo._achievementManager.LoadAchievementValues(Gamer.SignedInGamers[WorldRules.controllingPlayer]);
                                    wasSignedOut = false;
                                }


                            }
                            else
                            {
                                isSignedInLocal = true;
                                State = MainMenuState.SignedInLocal;
                                if (wasSignedOut)
                                {
                                    DalvaVo._achievementManager.LoadAchievementValues(Gamer.SignedInGamers[WorldRules.controllingPlayer]);
                                    wasSignedOut = false;
                                }
                            }
                        }
                    }
                    // Gamers are signed in, but none at the controlling index, which counts as
                    // signed out and re-arms the achievement reload.
                    if (!isSignedIn && !isSignedInLocal)
                    {
                        State = MainMenuState.SignedOut;
                        wasSignedOut = true;
                    }
                }
                else
                    State = MainMenuState.SignedOut;


            }
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected override void OnSelectEntry(int entryIndex)
        {

            

            // Switches on the state recorded at the last rebuild, so the indexes line up with the
            // entries that rebuild added.
            switch (state)
            {


                case MainMenuState.SignedInLive:
                    {
                        switch (entryIndex)
                        {

                            // Cases 0 to 5 follow the order added in the State setter; changing
                            // that order means changing these cases too.
                            case 0:
                                PlayLocal();
                                break;
                            case 1:
                                Practice();
                                break;
                            case 2:
                                HighScoresMenuEntrySelected();
                                break;
                            case 3:
                                OptionsMenuEntrySelected();
                                break;
                            // Index 4 is Get More in trial mode and Top Tips otherwise; one
                            // handler serves both labels.
                            case 4:
                                GetMoreMenuEntrySelected();
                                break;
                            // Exit goes through OnCancel, which asks for confirmation before
                            // quitting.
                            case 5:
                                OnCancel();
                                break;
                        }
                        break;
                    }
                // Same index mapping as the Live case.
                case MainMenuState.SignedInLocal:
                    {
                        switch (entryIndex)
                        {

                            case 0:
                                PlayLocal();
                                break;
                            case 1:
                                Practice();
                                break;
                            case 2:
                                HighScoresMenuEntrySelected();
                                break;
                            case 3:
                                OptionsMenuEntrySelected();
                                break;
                            case 4:
                                GetMoreMenuEntrySelected();
                                break;
                            case 5:
                                OnCancel();
                                break;
                        }
                        break;
                    }
                case MainMenuState.SignedOut:
                    {

                        switch (entryIndex)
                        {
                            case 0:
                                // The sign-in guide opens only when the Guide is not already
                                // showing; it asks for one sign-in pane and does not require a
                                // Live account.
                                if (!Guide.IsVisible)
                                {
                                    Guide.ShowSignIn(1, false);
                                }
                                break;
                            case 1: OnCancel();
                                break;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Start an online network session and connect to someone elses session. Which session
        /// depends upon who had logged in at the time? If on live then level online. If not
        /// then level 1 but locally.
        /// </summary>
        public void JoinInvitedGame()
        {

            
            // Configures an online match with no bot ships and up to ten players before the join
            // starts.
            WorldRules.totalBotShips = 0;
            WorldRules.MaxPlayers = 10;
            WorldRules.currentEngagement = EngagementType.OnlineCombat;

            List<SignedInGamer> localGamers = new List<SignedInGamer>();
            SignedInGamer player = Gamer.SignedInGamers[WorldRules.controllingPlayer];

            // This throw sits outside the try below, so when no gamer is at the controlling index
            // the exception reaches the caller instead of a message box.
            if (player == null)
                throw new GamerPrivilegeException();

            localGamers.Add(player);          
            try
            {
                IAsyncResult result;
                // The join runs asynchronously: the busy screen watches the result and raises
                // OperationCompleted, and InvitedSessionJoined completes the join from there.
                result = NetworkSession.BeginJoinInvited(localGamers, null, null);

                NetworkBusyScreen busyScreen = new NetworkBusyScreen("Joining the invited session...",
                    result);
                busyScreen.OperationCompleted += new EventHandler<OperationCompletedEventArgs>(
                    InvitedSessionJoined);


                ScreenManager.AddScreen(busyScreen);
            }
            catch (Exception exception)
            {
                // Errors thrown while starting the join are shown in a message box; both of its
                // buttons go to FailedMessageBox.
                MessageBoxScreen messageBox = new MessageBoxScreen(
                     "Failed joining the session (" + exception.Message + ").");
                messageBox.Accepted += FailedMessageBox;
                messageBox.Cancelled += FailedMessageBox;
                ScreenManager.AddScreen(messageBox);
            }
            // The pending invite and a forced menu rebuild happen even when the call above threw
            // (after its message box), so a failed invite is not tried again.
            ScreenManager.invited = null;
            updateState = true;
        }
        /// After joining a matchmade session (or failing to), we just push a lobby screen onto
        /// the existing gameplay screen.
        void InvitedSessionJoined(object sender, OperationCompletedEventArgs e)
        {
            // Stays null on any failure, so the lobby is pushed only after EndJoinInvited
            // succeeds.
            NetworkSession session = null;

            try
            {
                // Completes the join started by BeginJoinInvited; any error from the join is
                // thrown here.
                session = NetworkSession.EndJoinInvited(e.AsyncResult);
            }
            catch (NetworkSessionJoinException exception)
            {
                // Make a message box to tell the player something went wrong.
                MessageBoxScreen messageBox = new MessageBoxScreen(
                    "Failed joining the session (" + exception.JoinError + ").");
                messageBox.Accepted += FailedMessageBox;
                messageBox.Cancelled += FailedMessageBox;
                ScreenManager.AddScreen(messageBox);

                Console.WriteLine("Failed to join session:  " + exception.Message);

            }
            catch (Exception exception)
            {

                // Any other exception is reported with its message; the join-specific case above
                // reports its JoinError value instead.
                MessageBoxScreen messageBox = new MessageBoxScreen(
                     "Failed joining the session (" + exception.Message + ").");
                messageBox.Accepted += FailedMessageBox;
                messageBox.Cancelled += FailedMessageBox;
                ScreenManager.AddScreen(messageBox);

                Console.WriteLine("Failed to join session:  " + exception.Message);

            }

            if (session != null)
            {
                LobbyScreen lobbyScreen = new LobbyScreen(session);
                lobbyScreen.ScreenManager = this.ScreenManager;
                ScreenManager.AddScreen(lobbyScreen);
            }

        }

        void FailedMessageBox(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the game.
        /// </summary>
        protected override void OnCancel()
        {
            // The game exits only when this box is accepted; no handler is attached for
            // cancelling.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Exit Bubble Booster?");          
            confirmExitMessageBox.Accepted += ExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox);
        }
        /// <summary>
        /// Sets up a training game with five bot ships and two players, removing the main menu
        /// before the gameplay screen is added.
        /// </summary>
        protected void PlayCDLocal()
        {
            WorldRules.totalBotShips = 5;
            ExitScreen();
            
            WorldRules.MaxPlayers = 2;
            WorldRules.currentEngagement = EngagementType.Training;
            ScreenManager.AddScreen(new LocalBubbleGameplayScreen(ScreenManager.Game, false));
        }
        protected void PlayLocal()
        {
            // Normal game: lives and time count down. Practice differs only in turning both off,
            // and unlike PlayCDLocal neither path calls ExitScreen.
            BubbleRules.livesDecrementOn = true;
            BubbleRules.timeDecrementOn = true;
            
            // The Start achievement event is registered each time a game is started from this
            // menu.
            DalvaVo._achievementManager.RegisterEvent(AchievementType.Start);
            ScreenManager.AddScreen(new LocalBubbleGameplayScreen(ScreenManager.Game, false));
        }
        protected void Practice()
        {

            BubbleRules.livesDecrementOn = false;
            BubbleRules.timeDecrementOn = false;

            DalvaVo._achievementManager.RegisterEvent(AchievementType.Start);
            ScreenManager.AddScreen(new LocalBubbleGameplayScreen(ScreenManager.Game, false));
        }
        void ExitMessageBoxAccepted(object sender, EventArgs e)
        {
            ScreenManager.Game.Exit();
        }


        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void CreditsMenuEntrySelected()
        {
            ScreenManager.AddScreen(new CreditsScreen());
        }
        /// <summary>
        /// Event handler for when the High Scores menu entry is selected.
        /// </summary>
        void HighScoresMenuEntrySelected()
        {
            ScreenManager.AddScreen(new HighScoreScreen());
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected()
        {
            ScreenManager.AddScreen(new OptionsMenuScreen());
        }
        /// <summary>
        /// Event handler for when the Briefing menu option is selected.
        /// </summary>
        void BriefingMenuEntrySelected()
        {
            ScreenManager.AddScreen(new VideoMessageBox("Briefing", "BriefingVVLBR", false, false));
        }
        void ShowTheTrailer()
        {
            // Clears ShowTrailer, which Update would otherwise consume to register and save the
            // Start achievement.
            WorldRules.ShowTrailer = false;
            ScreenManager.AddScreen(new VideoMessageBox("Elrenia Prirator", "Trailer04", false, false));
        }
        void RaiseStartAchievement()
        {
            DalvaVo._achievementManager.RegisterEvent(AchievementType.Start);
        }

        void GetMoreMenuEntrySelected()
        {
            // Trial players get the purchase screen with its trailer, and full-game players get
            // the tips video, matching the label shown in slot 4.
            if (Guide.IsTrialMode)
            {
                ScreenManager.AddScreen(new PurchaseScreenVideoMessageBox("Support Indie Game Development", "BubbleBoosterTrailer02", false, false));
            }
            else
            {
                ScreenManager.AddScreen(new VideoMessageBox("Bubble Booster - Top Tips", "BBTutorial3", false, false));
            }

            
        }

        /// <summary>
        /// Event handler for when the Multiplayer  menu entry is selected.
        /// </summary>
        void LocalMultiPlayerMenuEntrySelected()
        {
            // Local multiplayer runs with no bot ships and up to ten players; the main menu is
            // removed before the network play menu is added.
            WorldRules.totalBotShips = 0;
            WorldRules.currentEngagement = EngagementType.LocalCombat;
            ExitScreen();
            WorldRules.MaxPlayers = 10;
            ScreenManager.AddScreen(new LocalNetworkPlayMenuScreen());
        }
        /// <summary>
        /// Event handler for when the Multiplayer  menu entry is selected.
        /// </summary>
        void LiveMultiPlayerMenuEntrySelected()
        {
            // In trial mode this option only fires the menu particle effect at (640, 580) instead
            // of opening online play.
            if (Guide.IsTrialMode)
                WorldRules.UIVFX.Trigger(new Vector2(640f, 580f));
            else
            {
                WorldRules.currentEngagement = EngagementType.OnlineCombat;
                WorldRules.totalBotShips = 0;
                ExitScreen();
                WorldRules.MaxPlayers = 10;
                ScreenManager.AddScreen(new LiveNetworkPlayMenuScreen());



            }
        }



        /// <summary>
        /// Draws the background screen. Normally the background screen is not transparent since 
        /// it is the first thing drawn in the game but since this menu comes up at the start of 
        /// the game there already is something drawn underneath the menu. So for this screen we
        /// need it to be transparent.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {


            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // The titlePosition is used to place the header.
            Vector2 titlePosition = new Vector2(viewportSize.X / 2, viewportSize.Y * 0.12f);
            // Squaring eases the slide: at a transition position of 0.5 the offset is 0.25, which
            // moves the title up and the tagline down by 64 pixels each.
            float transitionOffset = (float) Math.Pow(TransitionPosition, 2);

            // The Header is an animating piece so its position is updated as he screen
            // transitions.
            if (ScreenState == ScreenState.TransitionOn)
                titlePosition.Y += transitionOffset * 256;
            else
                titlePosition.Y += transitionOffset * 512;
            
            
            // Centers the title horizontally; for example, a 1280-wide viewport and an 800-wide
            // texture give x = 240, with y at 4.5% of the viewport height.
            Vector2 titleOrigin = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * 0.045f);
            
            // Only the width of the tagline that will actually be drawn is used, so the trial and
            // full taglines each center correctly.
            float tagLineWidth;
            if (Guide.IsTrialMode)
                tagLineWidth = trialModeTagLineTexture.Width;

            else
                tagLineWidth = normalTagLineTexture.Width;

            Vector2 tagLineOrigin = new Vector2((viewportSize.X - tagLineWidth) / 2, viewportSize.Y * 0.76f);

            titleOrigin.Y -= transitionOffset * 256;
            tagLineOrigin.Y += transitionOffset * 256;

            // TransitionAlpha is treated as a 0 to 255 value and scaled to 0 to 1; multiplying
            // White by it fades all four channels together.
            float transitionAlpha = TransitionAlpha / 255f;
            Color color = Color.White;
            Color colorFaded = color * transitionAlpha;

            ScreenManager.SpriteBatch.Begin();

            ScreenManager.SpriteBatch.Draw(titleTexture, titleOrigin, colorFaded);

            if (Guide.IsTrialMode)
                ScreenManager.SpriteBatch.Draw(trialModeTagLineTexture, tagLineOrigin, colorFaded);
            else
                ScreenManager.SpriteBatch.Draw(normalTagLineTexture, tagLineOrigin, colorFaded);

            // The UIVFX effect is rendered inside the same Begin/End pair as the header graphics,
            // before base.Draw.
            WorldRules.basicFXRenderer.RenderEffect(WorldRules.UIVFX);
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
            

        }


    }
}
