// Stand-in for Firebase Cloud Messaging: a token listener gets this device's registration token on the main thread (when
// registration on init is enabled), as Firebase hands it once it is registered; no message ever arrives.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        private static EventHandler<TokenReceivedEventArgs> _tokenReceived;

        public static bool TokenRegistrationOnInitEnabled { get; set; }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                _tokenReceived += value;
                if (TokenRegistrationOnInitEnabled)
                {
                    string token = "fcm-" + SystemInfo.deviceUniqueIdentifier;
                    EngineLoop.Post(() => value(null, new TokenReceivedEventArgs(token)));
                }
            }
            remove { _tokenReceived -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static Task RequestPermissionAsync()
        {
            return Task.CompletedTask;
        }
    }
}
