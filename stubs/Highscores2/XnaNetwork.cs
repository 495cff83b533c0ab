// Small working replacement for the Highscores2 library's XnaNetwork, which shared
// highscores over LIVE. It is a stand-in that never connects: its events are never raised,
// no reconnect is ever required and sharing does nothing.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Highscores2
{
    public class XnaNetwork
    {
        static XnaNetwork instance;

        XnaNetwork() { }

        public static XnaNetwork Instance
        {
            get { return instance; }
        }

        public static XnaNetwork Attach(Game game)
        {
            if (instance == null)
                instance = new XnaNetwork();
            return instance;
        }

        /// <summary>Never raised: there is no session.</summary>
        public event EventHandler SessionDisconnected { add { } remove { } }
        /// <summary>Never raised: there is no session.</summary>
        public event SessionEstablishedHandler SessionEstablished { add { } remove { } }
        /// <summary>Never raised: no connection is tried.</summary>
        public event EventHandler TryingConnection { add { } remove { } }
        /// <summary>Never raised: no other gamer is seen.</summary>
        public event GamerEventHandler GamerJoined { add { } remove { } }
        /// <summary>Never raised: no other gamer is seen.</summary>
        public event GamerEventHandler GamerLeft { add { } remove { } }
        /// <summary>Never raised.</summary>
        public event MessageEventHandler ErrorMessage { add { } remove { } }

        /// <summary>Always false: nothing was ever connected.</summary>
        public bool ReconnectRequired
        {
            get { return false; }
        }

        /// <summary>Seconds left in the current sharing round; there is none, so 0.</summary>
        public int SecondsLeft
        {
            get { return 0; }
        }

        /// <summary>Does nothing: there is no one to share with.</summary>
        public void ShareSomeHighscores()
        {
        }
    }

    public class SessionEstablishedEventArgs : EventArgs
    {
        public SessionEstablishedEventArgs(NetworkSession session) { Session = session; }
        public NetworkSession Session { get; private set; }
    }

    public delegate void SessionEstablishedHandler(object sender, SessionEstablishedEventArgs e);

    public class GamerEventArgs : EventArgs
    {
        public GamerEventArgs(Gamer gamer) { Gamer = gamer; }
        public Gamer Gamer { get; private set; }
    }

    public delegate void GamerEventHandler(object sender, GamerEventArgs e);

    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string message) { Message = message; }
        public string Message { get; private set; }
    }

    public delegate void MessageEventHandler(object sender, MessageEventArgs e);
}
