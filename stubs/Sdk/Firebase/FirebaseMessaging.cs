// Stand-in for Firebase Cloud Messaging: listeners can be added, but no token or message ever arrives.
using System;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static bool TokenRegistrationOnInitEnabled { get; set; }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static Task RequestPermissionAsync()
        {
            return Task.CompletedTask;
        }
    }
}
