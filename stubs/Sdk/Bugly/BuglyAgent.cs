// Stand-in for the Bugly crash report agent: it keeps its settings and reports nothing.
namespace com.bugu.hybridged
{
    public sealed class BuglyAgent
    {
        private static bool _debugMode;
        private static string _appId;
        private static string _userId;

        public static bool IsInitialized
        {
            get { return _appId != null; }
        }

        public static void ConfigDebugMode(bool enable)
        {
            _debugMode = enable;
        }

        public static void InitWithAppId(string appId)
        {
            _appId = appId ?? string.Empty;
        }

        /// <summary>
        /// The body is empty in this stub, while the real agent hooks uncaught exceptions here to
        /// report them.
        /// </summary>
        public static void EnableExceptionHandler()
        {
        }

        public static void SetUserId(string userId)
        {
            _userId = userId;
        }
    }
}
