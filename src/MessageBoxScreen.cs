using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// A popup message box that waits for the player: select raises Accepted, cancel raises
    /// Cancelled, and either way the box then leaves.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        string message;
        Texture2D gradientTexture;

        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// A message box with the usual usage text.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true, null, null)
        {
        }

        /// <summary>
        /// With includeUsageText the box names the keys and buttons that accept and cancel;
        /// without it, it shows the given accept and reject lines.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText, string acceptText, string rejectText)
        {
            if (includeUsageText)
                this.message = message + "\n\nA button, Space, Enter = ok\nB button, Esc = cancel";
            else
                this.message = message + "\n\n" + acceptText + "\n" + rejectText;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            gradientTexture = ScreenManager.Game.Content.Load<Texture2D>("gradient");
        }

        public override void HandleInput(InputState input)
        {
            if (input.MenuSelect)
            {
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);
                ExitScreen();
            }
            else if (input.MenuCancel)
            {
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            DrawMessage(ScreenManager, gradientTexture, message, TransitionAlpha);
        }

        /// <summary>
        /// Darkens the screens beneath a popup and draws its message in the middle of the
        /// screen, on the gradient background.
        /// </summary>
        internal static void DrawMessage(ScreenManager screenManager, Texture2D gradientTexture, string message, byte transitionAlpha)
        {
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            screenManager.FadeBackBufferToBlack(transitionAlpha * 2 / 3);

            Viewport viewport = screenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad, (int)textPosition.Y - vPad,
                                                          (int)textSize.X + hPad * 2, (int)textSize.Y + vPad * 2);

            Color color = Color.White * (transitionAlpha / 255f);

            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, backgroundRectangle, color);
            spriteBatch.DrawString(font, message, textPosition, color);
            spriteBatch.End();
        }
    }
}
