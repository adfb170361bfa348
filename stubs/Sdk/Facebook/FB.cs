// Stand-in for the Facebook SDK: it initialises, but sign-in is refused and nothing is ever logged in.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class FB
    {
        private const string Refused = "Facebook sign-in is not available here";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            // Fixed false in this stub; the Facebook SDK reports whether a user session is live.
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Empty here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null)
            {
                callback(new FacebookResult(Refused));
            }
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null)
            {
                callback(new FacebookResult(Refused));
            }
        }
    }
}
