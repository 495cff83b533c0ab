/*
 * A popup screen that plays a video in a fixed rectangle with a frame around it and a caption
 * underneath. The constructor sets up the layout and the fade timing. LoadContent loads the
 * textures, loads the video only if its compiled asset file exists, and measures the caption. Draw
 * starts playback the first time it finds the player stopped, then grabs the current video frame
 * each call. HandleInput stops the player on cancel and closes the screen. The HasStartedPlaying,
 * IsExiting and VideoExists flags are shared between these methods and decide when playback may
 * start.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace DalvaVo
{
    /// <summary>
    /// A pop up message screen used to display the text for in-game video.
    /// </summary>
    class VideoMessageBox : GameScreen
    {

        #region Fields

        string message;
        string filename;

        Texture2D gradientTexture;
        Texture2D AOKTexture;
        Texture2D BGTexture;
        Texture2D xPurchaseTexture;
        Texture2D bBackTexture;
        Texture2D FrameTexture;
        Texture2D tagLineTexture;
        Texture2D videoTexture;

        Rectangle screenRectangle;
        Rectangle frameRectangle;

        Viewport viewport;
        Vector2 viewportSize;
        Vector2 textSize;
        Vector2 textPosition;

        int frameCounter;
        bool showError = false;
        Video video;
        VideoPlayer vidPlayer;
        bool IsExiting = false;
        bool VideoExists = true;
        bool IsLooping = false;
        bool HasStartedPlaying = false;

        SpriteBatch spriteBatch;
        SpriteFont font;

        #endregion

        #region Initialization

        public VideoMessageBox(string message, string filename, bool loopingOn)
            : this(message, filename, true, loopingOn)
        { }

        public VideoMessageBox(string message, string filename, bool includeUsageText, bool loopingOn)
        {

            screenRectangle = new Rectangle(280, 50, 720, 405);
            // The frame extends 20 px to each side and 15 px above and below the video, which
            // gives (260, 35, 760, 435).
            frameRectangle = new Rectangle(screenRectangle.X - 20 , screenRectangle.Y - 15, screenRectangle.Width + 40, screenRectangle.Height + 30);
            frameCounter = 0;
            showError = false;
            IsExiting = false;
            IsLooping = loopingOn;
            HasStartedPlaying = false;
            // When usage text is requested, two lines describing the buttons are added under the
            // message.
            if (includeUsageText)
                this.message = message + "\nA button - YES\nB button, - NO";
            else
                this.message = message;
            this.filename = filename;

            IsPopup = true;

            // The screen takes 3.5 s to fade in and 0.5 s to fade out, and TransitionAlpha in Draw
            // follows these times.
            TransitionOnTime = TimeSpan.FromSeconds(3.5);
            TransitionOffTime = TimeSpan.FromSeconds(.5);
        }


        /// <summary>
        /// Loads the screen textures and the video, if present.
        /// </summary>
        public override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = ScreenManager.Game.Content;

            BGTexture = content.Load<Texture2D>("Textures/Screens/StaticBGScreen");
            gradientTexture = content.Load<Texture2D>("gradient");
            AOKTexture = content.Load<Texture2D>("AOKBNOWAY");
            xPurchaseTexture = content.Load<Texture2D>("XPurchase");
            bBackTexture = content.Load<Texture2D>("BSkip");
            FrameTexture = content.Load<Texture2D>("Textures/Screens/VideoFrame");


            // The file is checked first so that a missing video does not make Load throw. The
            // video then stays null, and Draw shows "Video Not Found" instead.
            if (File.Exists(content.RootDirectory + @"/Videos/" + filename + ".xnb"))
                video = content.Load<Video>(@"Videos/" + filename);

            vidPlayer = new VideoPlayer();

            if (video == null)
                VideoExists = false;

            // Cache some renderer resources.
            spriteBatch = ScreenManager.SpriteBatch;
            font = ScreenManager.Font;

            // Calculate the position where we want to center our text.
            viewport = ScreenManager.GraphicsDevice.Viewport;
            viewportSize = new Vector2(viewport.Width, viewport.Height);
            textSize = font.MeasureString(message);
            // The text is centred horizontally, for example (1280 - 400) / 2 = 440 for a 400 px
            // caption, and then pinned at Y = 580, below the video frame.
            textPosition = (viewportSize - textSize) / 2;

            textPosition.Y = 580;
        }

        /// <summary>
        /// Releases the video player when the screen is removed.
        /// </summary>
        public override void UnloadContent()
        {
            // The player is created in LoadContent, so this depends on LoadContent having run
            // first.
            vidPlayer.Dispose();
        }

        #endregion


        #region Handle Input


        /// <summary>
        /// Responds to user input, stopping the video and cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (showError)
            {
                // While showError is set, each input pass counts up, and after more than 500
                // passes both the flag and the counter are cleared.
                frameCounter++;
                if (frameCounter > 500)
                {
                    frameCounter = 0;
                    showError = false;
                }
            }
            if (input.MenuCancel)
            {
                // IsExiting is set before stopping the player, so that a Draw that sees the player
                // stopped will not start playback again.
                IsExiting = true;


                // Stop is followed by a busy wait until the player reports Stopped, and only then
                // is the screen closed.
                vidPlayer.Stop();
                while (vidPlayer.State != MediaState.Stopped) ;

                if (vidPlayer.State == MediaState.Stopped)
                    OnCancel();
            }

        }


        /// <summary>
        /// Event raised when the user cancels the message box.
        /// </summary>
        protected void OnCancel()
        {

            
            ExitScreen();

        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Every channel equals TransitionAlpha, so an alpha of 128 gives (128, 128, 128, 128),
            // a premultiplied fade of the whole popup.
            Color color = new Color(255 * TransitionAlpha / 255, 255 * TransitionAlpha / 255, 255 * TransitionAlpha / 255 , (int)TransitionAlpha);

            if (vidPlayer.State == MediaState.Stopped && !IsExiting && VideoExists)
            {
                // HasStartedPlaying limits playback to one start. When the video ends and the
                // player stops, it is not started again.
                if (!HasStartedPlaying)
                {
                    vidPlayer.Play(video);
                    HasStartedPlaying = true;
                }
               
            }

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            

            // The frame is only fetched while the player is not stopped, so after playback ends
            // the last frame stays on screen.
            if (vidPlayer.State != MediaState.Stopped && VideoExists)
                videoTexture = vidPlayer.GetTexture();
            

            // The caption backing extends 32 px beyond the text on each side and 16 px above and
            // below.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32,
                                                          (int)textPosition.Y - 16,
                                                          (int)textSize.X + 64,
                                                          (int)textSize.Y + 32);

            // The background includes a border somewhat larger than the text itself.

            // Draw the background rectangle.
            ScreenManager.SpriteBatch.Begin();
            // The draw order sets the layering: background, video or error text, frame, caption
            // backing, button image, caption.
            ScreenManager.SpriteBatch.Draw(BGTexture, Vector2.Zero, Color.DarkGray);
            if (videoTexture != null)
                ScreenManager.SpriteBatch.Draw(videoTexture, screenRectangle, color);
            else
                if (!VideoExists)
                {
                    string videoString = "Video Not Found";
                    Vector2 stringSize = font.MeasureString(videoString);
                    this.ScreenManager.SpriteBatch.DrawString(font, videoString, new Vector2(screenRectangle.Center.X, screenRectangle.Center.Y), color * 0.5f, 0,
                                                  new Vector2(stringSize.X / 2, stringSize.Y / 2), 1.00f, SpriteEffects.None, 0); 
                }
            ScreenManager.SpriteBatch.Draw(FrameTexture, frameRectangle, color);
            ScreenManager.SpriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            if (Guide.IsTrialMode)
            {
                ScreenManager.SpriteBatch.Draw(bBackTexture, new Vector2(980, 50), color);
            }
            else
            {
                ScreenManager.SpriteBatch.Draw(bBackTexture, new Vector2(980, 50), color);
                
            }
               
            // Draw the message box text.
            ScreenManager.SpriteBatch.DrawString(font, message, textPosition, color);
            ScreenManager.SpriteBatch.End();
        }


        #endregion
    }
}
