// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): the events can be subscribed; with no server, no token or message ever arrives.
using System;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
    }

    public class MessageReceivedEventArgs : EventArgs
    {
    }

    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> tokenReceived;
        static EventHandler<MessageReceivedEventArgs> messageReceived;

        // Subscribing is what starts the real SDK (it then asks for a token); here it is logged.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { tokenReceived += value; UnityEngine.Debug.Log("[messaging] TokenReceived subscribed"); }
            remove { tokenReceived -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { messageReceived += value; UnityEngine.Debug.Log("[messaging] MessageReceived subscribed"); }
            remove { messageReceived -= value; }
        }
    }
}
