/*
 * Shows a timed popup with a title, a shrinking orange countdown bar and a scroll backdrop. When
 * the screen closes it raises Accepted. The constructor starts a seven-unit timer. Update advances
 * that timer only while the system Guide is hidden. Once the timer runs out, the screen raises
 * Accepted and exits, either at once when auto-close is on, or after the B button or B key is
 * pressed. Pressing B early only sets a flag, so the popup never closes before the timer ends.
 * Draw reads the timer's PercentComplete to size the bar.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Highscores2;
#endregion

namespace DalvaVo
{
    public class DontForgetToRateScreen : GameScreen
    {
        #region Fields

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// This timer is shared by Update, which uses IsActive to detect expiry, and by Draw, which
        /// uses PercentComplete for the bar width.
        /// </summary>
        Timer timer = new Timer();
        bool timeOver;
        bool GameSaveRequested = false;
        bool SaveNow = true;
        bool AutoClose = true;
        bool InsertDummy = true;
        bool InsertNow = false;
        bool LoadSettings = false;
        /// <summary>
        /// HandleInput sets this flag, but Update acts on it only after the timer has expired.
        /// </summary>
        bool CloseScreen = false;
        bool ScoresChanged = false;
        bool SettingsChanged = false;

        IAsyncResult result;
        object stateobj;

        GamePadState currentState;

        SpriteFont smallFont;

		Texture2D titleTexture;
		Texture2D questionBoxTexture;
                

        Color saveColor;

		SpriteFont BBFont;
		SpriteFont BBLrgFont;
		
		Texture2D blankTexture;

        #endregion
       
               
        #region Events

        /// <summary>
        /// Accepted is raised immediately before ExitScreen, whether the close came from auto-close
        /// or from a B press.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Initialization

        int flashIndex;


		string myName;
		int myCorrectAnswers, myTotalQuestions, myScore;

		public DontForgetToRateScreen(string myName, int myCorrectAnswers, int myTotalQuestions, int myScore, bool autoClose)
		{
			this.saveColor = Color.Orange;
			this.AutoClose = autoClose;

			this.myName = myName;
			this.myCorrectAnswers = myCorrectAnswers;
			this.myTotalQuestions = myTotalQuestions;
			this.myScore = myScore;
			
			// A score of -1 selects the settings path (LoadSettings) instead of the insert path
			// (InsertNow); any other score sets InsertNow.
			if (myScore == -1)
			{
				this.InsertNow = false;
				this.LoadSettings = true;
			}
			else
			{
				this.InsertNow = true;
				this.LoadSettings = false;
			}

			this.flashIndex = -1;
			// Starting the timer here means the countdown begins on construction, before
			// LoadContent or the first Update.
			timer.Start(7.0);
		}

        /// <summary>
        /// Load graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            // The fonts and the blank texture come from ScreenManager.Content, while the two
            // header textures come from Game.Content.
            smallFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MessageBox");
            BBFont = ScreenManager.Content.Load<SpriteFont>("Fonts/KootenaySmallFont");
            BBLrgFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MirLargeFont2");

            
            blankTexture = ScreenManager.Content.Load<Texture2D>("Textures/blank");

			// Load in THIS_APP's name texture
			titleTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Headers/high_scores_title");

			// Load in the question box
			questionBoxTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Screens/ScrollScreen");
        }

        /// <summary>
        /// Unload graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
        }

        #endregion
               
        #region Update and Draw


        /// <summary>
        /// Updates the state of this menu option.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (timer.IsActive)
            {
                timeOver = false;
                // The timer stops while the Guide overlay is visible, so time spent in it does not
                // count toward the countdown.
                if (!Guide.IsVisible)
                    timer.Update(gameTime);
            }
            else
            {
                timeOver = true;
            }

            if (timeOver)
            {
                // With AutoClose on, expiry forces the close. Without it, the screen stays open
                // after expiry until B sets CloseScreen.
                if(AutoClose)
                    CloseScreen = true;

                if (CloseScreen)
                {
                    // The null check skips raising the event when nothing has subscribed.
                    if (Accepted != null)
                        Accepted(this, EventArgs.Empty);

                    ExitScreen();
                }
            }
        }

        public override void  HandleInput(InputState input)
        {

            // Only a fresh press counts, so a button held down from an earlier screen does not set
            // the flag.
            if (input.IsNewButtonPress(Buttons.B) || input.IsNewKeyPress(Keys.B))
                CloseScreen = true;
        }
        
        /// <summary>
        /// Draws this menu option.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
			// Fade the popup alpha during transitions.
			ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 9 / 10);

			Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
			Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

			Color frameClr = Color.White;
			Vector2 savePos = Vector2.Zero;

			// The title is centred horizontally and placed 3% of the viewport height from the top
			// before the transition shift is applied.
			Vector2 titlePosition = new Vector2((viewportSize.X - titleTexture.Width) / 2, viewportSize.Y * 0.03f);
			
			// Query Box Position/Color

			int boxTLX = 240;
			int boxTLY = 160;
			int boxWidth = 800;
			int boxHeight = 500;
			
			// Answer position/width
			int messageTLX = 280;
			int messageTLY = 200;
			int messageWidth = 700;
			int messageHeight = 150;

			// Squaring TransitionPosition eases the title's upward slide, so halfway through a
			// transition (0.5) it sits 64 pixels above its rest position.
			float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
			// animate the titles when transitioning on or off the screen
			titlePosition.Y -= transitionOffset * 256;


			// Draws THIS_APP's name cute textures.
			Rectangle messageRegion = new Rectangle(boxTLX, boxTLY, boxWidth, boxHeight);
			Rectangle answerRegion = new Rectangle(messageTLX, messageTLY, messageWidth, messageHeight);
			int answerBorderWidth = 5;
			Rectangle borderAnswerRegion = new Rectangle(
			   messageRegion.X - answerBorderWidth,
			   messageRegion.Y - answerBorderWidth,
			   messageRegion.Width + 2 * answerBorderWidth,
			   messageRegion.Height + 2 * answerBorderWidth);


			ScreenManager.SpriteBatch.Begin();

			// The title is tinted 20% of the way from DeepSkyBlue toward White, with its alpha set
			// from TransitionAlpha.
			Color color = Color.Lerp(
			Color.DeepSkyBlue, Color.White, .2f);
			ScreenManager.SpriteBatch.Draw(titleTexture, titlePosition,
				new Color(color.R, color.G, color.B, TransitionAlpha));

			// Transitionp Progress bar

			
			int barLength = 700;

			// Because savePos is zero, the bar sits at (45, 24). Its width shrinks from 700 toward
			// 0 as the timer advances, so 0.5 complete gives 350 pixels.
			Rectangle PBRect = new Rectangle((int)(savePos.X +45), (int)(savePos.Y + 24), barLength-(int)(timer.PercentComplete * barLength), 40);
			// The orange bar fades with the screen transition, scaling TransitionAlpha into a 0 to
			// 1 colour multiplier.
			ScreenManager.SpriteBatch.Draw(blankTexture, PBRect, saveColor * (TransitionAlpha * 1.0f / 255.0f));


			
			// Draws query box texture.
			Color scrollColor = Color.White;
			// The scroll texture is drawn at the origin after the bar, so it is layered over the
			// bar.
			ScreenManager.SpriteBatch.Draw(questionBoxTexture, savePos,
				new Color((int)frameClr.R , (int)frameClr.G , (int)frameClr.B , TransitionAlpha));

          
			ScreenManager.SpriteBatch.End();
        }

                
        #endregion

    }
}
