// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net (LIVE network sessions), which MonoGame
// lacks and this machine cannot reach. It is offline: no invite ever arrives, and joining an
// invited session completes at once and then fails.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionJoinError { SessionNotFound, SessionNotJoinable, SessionFull }

    public class NetworkSessionJoinException : Exception
    {
        public NetworkSessionJoinException(string message, NetworkSessionJoinError joinError) : base(message)
        {
            JoinError = joinError;
        }

        public NetworkSessionJoinError JoinError { get; private set; }
    }

    public class NetworkGamer : Gamer
    {
        public NetworkGamer(string gamertag) : base(gamertag) { }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        public InviteAcceptedEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class NetworkSession : IDisposable
    {
        /// <summary>Never raised: no LIVE invite reaches this machine.</summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted { add { } remove { } }

        NetworkSession() { }

        public NetworkGamer Host { get; private set; }

        public ReadOnlyCollection<NetworkGamer> AllGamers { get; private set; }

        public static IAsyncResult BeginJoinInvited(IEnumerable<SignedInGamer> localGamers, AsyncCallback callback, object asyncState)
        {
            CompletedResult result = new CompletedResult(asyncState);
            if (callback != null) callback(result);
            return result;
        }

        /// <summary>Offline: there is no session to join.</summary>
        public static NetworkSession EndJoinInvited(IAsyncResult result)
        {
            throw new NetworkSessionJoinException("LIVE sessions are not available offline.", NetworkSessionJoinError.SessionNotFound);
        }

        public void Dispose() { }
    }
}
