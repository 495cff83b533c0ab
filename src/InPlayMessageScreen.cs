/*
 * Shows a timed popup with a tinted frame and a message, and optionally accept and reject prompts
 * with button glyphs. HandleInput runs once per update: it counts those calls against a frame
 * limit, and it raises Accepted or Cancelled before exiting. Draw moves the message 1.5 pixels
 * down on each call. It draws the frame band chosen by the popup type, and draws the frame and
 * message only while the transition alpha is at or above a threshold. The constructors differ only
 * in how they set the frame limit, fade timing, threshold, type and prompt texts, and they all
 * chain to the one-argument constructor.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace DalvaVo
{
    /// <summary>
    /// A popup message screen shown during play.
    /// </summary>
    public class InPlayMessageScreen : GameScreen
    {
        #region Fields


        const string usageTextA = "";
        const string usageTextB = "";
       const string ButtonTextA = "A";
        const string ButtonTextB = "B";
        const string ButtonTextX = "X";
        const string ButtonTextY = "Y";
        string message;
        SpriteFont smallFont;
        SpriteFont buttonsFont;
        Texture2D frameTexture;
        string userTextA;
        string userTextB;
        /// <summary>
        /// Assigned but never read by the code shown here.
        /// </summary>
        int showDuration = 5;
        /// <summary>
        /// Minimum TransitionAlpha (0 to 255) at which the frame and message are drawn; 255 means
        /// they show only when fully transitioned on.
        /// </summary>
        int transitionThreshold = 10;

        bool pauseMenu = false;

        PopupScreenType type = PopupScreenType.Awardment;



        #endregion

        #region Events


        public event EventHandler<EventArgs> Accepted;

        public event EventHandler<EventArgs> Cancelled;
        int timerCounter = 0;
        /// <summary>
        /// HandleInput exits the screen once its call count passes this value; at 0 the first call
        /// already exits.
        /// </summary>
        int duration = 0; // in frames
        int delay = 0; //in frames
        int scrollCounter = 0;


        #endregion

        #region Initialization


        public InPlayMessageScreen(string message)
        {
            this.message = message;
            IsPopup = true;
            userTextA = "";
            userTextB = "";
            timerCounter = 0;
            TransitionOnTime = TimeSpan.FromSeconds(0.05);
            TransitionOffTime = TimeSpan.FromSeconds(0.25);
        }
        public InPlayMessageScreen(string message, PopupScreenType type)
            : this(message)
        {
            this.type = type;
        }



        /// <summary>
        /// fadeDuration sets only the fade-off time. With a frame limit of 3, the screen starts
        /// exiting on the fourth input frame and then fades over fadeDuration seconds.
        /// </summary>
        public InPlayMessageScreen(string message, PopupScreenType type, float fadeDuration)
            : this(message)
        {
            TransitionOffTime = TimeSpan.FromSeconds(fadeDuration);
            duration = 3;
            this.type = type;
            transitionThreshold = 5;
         
           
        }
       public InPlayMessageScreen(string message, PopupScreenType type, float OnTime, float OffTime)
            : this(message)
        {
            TransitionOnTime = TimeSpan.FromSeconds(OnTime);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // The cast applies before the multiply, so OffTime 4 gives 240 frames and 2.7 gives 2
            // * 60 = 120.
            duration =(int) OffTime * 60;
            // Threshold 255 hides the frame and message while this popup is still fading in.
            transitionThreshold = 255;
            this.type = type;

        }
        public InPlayMessageScreen(string message, bool pauseMenu, string acceptText, string rejectText)
            : this(message)
        {
            this.pauseMenu = pauseMenu;
            userTextA = acceptText;
            userTextB = rejectText;

        }

        public InPlayMessageScreen(string message, bool pauseMenu)
            : this(message)
        {
            this.pauseMenu = pauseMenu;
            userTextA ="";
            userTextB = "";

        }



        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            frameTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/Screens/PopupFrames3");
            smallFont = ScreenManager.Content.Load<SpriteFont>("Fonts/MessageBox");
            buttonsFont = ScreenManager.Content.Load<SpriteFont>("Fonts/buttonsFont");
            // A space default lets characters missing from the button font draw as blanks instead
            // of failing.
            buttonsFont.DefaultCharacter = (" ").ToCharArray()[0];
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            timerCounter++;

            if (timerCounter > duration)
                ExitScreen();


            // In a pause menu, accept needs A to be held on the current pad state; elsewhere
            // MessageAccept alone is enough.
            if (input.MessageAccept && (!pauseMenu || input.CurrentGamePadState.Buttons.A== ButtonState.Pressed))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
                ExitScreen();
            }
            else if (input.MessageCancel || (input.MenuSelect && pauseMenu && input.CurrentGamePadState.Buttons.A == ButtonState.Released))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }

         
        }

        #endregion

        #region Draw

        /// <summary>
        /// Maps the first letter of a prompt (A, B, X or Y) to entries 1 to 4 of the button font's
        /// character list; an empty prompt or any other letter gives a space.
        /// </summary>
        public String getButtonCharacter(string inputString)
        {
            char buttonChar =(inputString.Length <1) ? ' ': inputString[0];
            string newCharacter = " ";

            switch(buttonChar)
            {
                case 'A':
                    newCharacter = buttonsFont.Characters[1].ToString();
                break;
                case 'B':
                    newCharacter = buttonsFont.Characters[2].ToString();
                break;
                case 'X':
                    newCharacter = buttonsFont.Characters[3].ToString();
                break;
                case 'Y':
                    newCharacter = buttonsFont.Characters[4].ToString();
                break;
                default:
                    newCharacter = " ";
                break;

            }

            return newCharacter;


        }

        /// <summary>
        /// Draws the popup screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            scrollCounter++;


            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = ScreenManager.Font.MeasureString(message);
            // Horizontally centered; vertically it starts at Height / 1.15 (626 on a 720-high
            // viewport) and moves 1.5 pixels down on each Draw call.
            Vector2 textPosition = new Vector2(viewport.Width/2, (int)(viewport.Height / 1.15f) + scrollCounter*1.5f);


            // Center the prompt text.
            Vector2 usageSize = smallFont.MeasureString(userTextA);
            Vector2 usagePosition = (viewportSize - usageSize) / 2;
            usagePosition.Y = textPosition.Y + ScreenManager.Font.LineSpacing * 1.5f;

            // Fade the popup alpha during transitions.
            float alpha = TransitionAlpha / 255f;

            Color frameColor = Color.DarkOrange;

            Color shadowColor = Color.Black * 0.7f * alpha;

            if (type == PopupScreenType.Mission)
                frameColor = Color.Green ;
            if (type == PopupScreenType.Message)
                frameColor = Color.Red;
           

            Vector2 shadowOffset = new Vector2(2, 3);
            Color mainTextColor = frameColor * alpha;

            const int padding = 120;
            // The frame is at least 600 wide and 200 high, and extends 120 pixels of padding on
            // each side of the text when the text is wider.
            Rectangle position = new Rectangle((int) Math.Min(textPosition.X - textSize.X/2 -padding, textPosition.X - 300), (int) Math.Min(textPosition.Y - textSize.Y*1.7 ,  textPosition.Y+50) , (int)Math.Max(textSize.X+2*padding, 600), (int)Math.Max(textSize.Y, 200));
            // The frame texture holds one 900x450 band per popup type, stacked vertically and
            // chosen by the enum value.
            Rectangle srcRectangle = new Rectangle(0, (int)type*450, 900,450);
            ScreenManager.SpriteBatch.Begin();

            // Below the threshold only the prompts are drawn, so a popup fading in shows no frame
            // until it is visible enough.
            if (TransitionAlpha >= transitionThreshold)
            {
                ScreenManager.SpriteBatch.Draw(frameTexture, position, srcRectangle, Color.White * alpha);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, message, textPosition + shadowOffset, shadowColor, 0, new Vector2(textSize.X / 2, textSize.Y / 2), 1, SpriteEffects.None, 0);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, message, textPosition, mainTextColor, 0, new Vector2(textSize.X / 2, textSize.Y / 2), 1, SpriteEffects.None, 0);

            }
         

            // Draw buttons commands

            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, userTextA, usagePosition, mainTextColor);
           // The reject prompt is drawn one line spacing plus 15 pixels below the accept prompt.
           // Each button glyph sits 25 pixels left of its prompt, at 0.7 scale.
           usagePosition.Y = usagePosition.Y + -4;
            ScreenManager.SpriteBatch.DrawString(buttonsFont, getButtonCharacter(userTextA), new Vector2(usagePosition.X - 25, usagePosition.Y - 15), Color.White * alpha, 0, Vector2.Zero, .7f, SpriteEffects.None, 0);
            usagePosition.Y = usagePosition.Y + (ScreenManager.Font.LineSpacing + 15);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, userTextB, usagePosition, mainTextColor);
            if (userTextB.Length > 0)
                ScreenManager.SpriteBatch.DrawString(buttonsFont, getButtonCharacter(userTextB), new Vector2(usagePosition.X - 25, usagePosition.Y - 15), Color.White * alpha, 0, Vector2.Zero, .7f, SpriteEffects.None, 0);
            ScreenManager.SpriteBatch.End();
        }


        #endregion
    }
}
