using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalvaVo
{
    /// <summary>
    /// A popup shown while a network operation runs: it shows its message until the
    /// operation has completed, then raises OperationCompleted and leaves.
    /// </summary>
    public class NetworkBusyScreen : GameScreen
    {
        IAsyncResult asyncResult;
        string message;
        Texture2D gradientTexture;

        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;

        public NetworkBusyScreen(string message, IAsyncResult asyncResult)
        {
            this.message = message;
            this.asyncResult = asyncResult;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.1);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            gradientTexture = ScreenManager.Game.Content.Load<Texture2D>("gradient");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (asyncResult != null && asyncResult.IsCompleted)
            {
                if (OperationCompleted != null)
                    OperationCompleted(this, new OperationCompletedEventArgs(asyncResult));

                ExitScreen();
                // Raised once only.
                asyncResult = null;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            MessageBoxScreen.DrawMessage(ScreenManager, gradientTexture, message, TransitionAlpha);
        }
    }

    /// <summary>
    /// Hands the completed operation's result to whoever waited for it.
    /// </summary>
    public class OperationCompletedEventArgs : EventArgs
    {
        public OperationCompletedEventArgs(IAsyncResult asyncResult)
        {
            AsyncResult = asyncResult;
        }

        public IAsyncResult AsyncResult { get; private set; }
    }
}
