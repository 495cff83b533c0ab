// Compile-only skeleton of the network screens (issue 8); replaced by the real classes.
using System;
using Microsoft.Xna.Framework.Net;

namespace DalvaVo
{
    public class NetworkBusyScreen : GameScreen
    {
        public NetworkBusyScreen(string message, IAsyncResult asyncResult) { }
        public event EventHandler<OperationCompletedEventArgs> OperationCompleted;
    }
    public class OperationCompletedEventArgs : EventArgs { public IAsyncResult AsyncResult; }
    public class LobbyScreen : GameScreen { public LobbyScreen(NetworkSession networkSession) { } }
    public class LocalNetworkPlayMenuScreen : GameScreen { }
    public class LiveNetworkPlayMenuScreen : GameScreen { }
}
