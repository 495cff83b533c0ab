/*
 * Shows the gamers of a network session, marking the host, and on cancel disposes the session and
 * leaves.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace DalvaVo
{
    /// <summary>
    /// The lobby of a joined network session: it lists the session's gamers. Cancelling leaves
    /// the session and goes back to the main menu beneath.
    /// </summary>
    public class LobbyScreen : GameScreen
    {
        NetworkSession networkSession;

        public LobbyScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            // The IsExiting test keeps the session from being disposed again on frames while the
            // screen transitions off.
            if (input.MenuCancel && !IsExiting)
            {
                networkSession.Dispose();
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            // TransitionAlpha runs from 0 to 255, so 255 draws fully opaque and 128 at about half,
            // fading the list with the transition.
            Color color = Color.White * (TransitionAlpha / 255f);
            Vector2 position = new Vector2(200, 150);

            spriteBatch.Begin();
            spriteBatch.DrawString(font, "Lobby", position, color);
            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                // Moving down before drawing puts the first gamer one line below the title.
                position.Y += font.LineSpacing;
                // The host is found by comparing each gamer with the session's Host.
                spriteBatch.DrawString(font, gamer == networkSession.Host ? gamer.Gamertag + " (host)" : gamer.Gamertag, position, color);
            }
            spriteBatch.End();
        }
    }
}
