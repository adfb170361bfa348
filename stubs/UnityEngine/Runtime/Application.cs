// Stand-in for Unity's Application, Screen, SystemInfo and the like, answering as a desktop does.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void Report(string message, LogType type)
        {
            logMessageReceived?.Invoke(message, "", type);
            logMessageReceivedThreaded?.Invoke(message, "", type);
        }

        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool isPlaying => true;
        /// <summary>
        /// Always LinuxPlayer, whatever the host is; Unity reports the platform it actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0.0";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Where PlayerPrefs and downloaded files live; a setting of the start program.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("AK_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "ak-client");
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; Directory.CreateDirectory(value); }
        }

        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static event Action quitting;

        /// <summary>
        /// Unity ends the player here. This stub only raises quitting and sets QuitRequested, so
        /// code after the call keeps running.
        /// </summary>
        public static void Quit()
        {
            quitting?.Invoke();
            QuitRequested = true;
        }

        /// <summary>Read by the start program: the game asked to quit.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Only logs the URL; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("AK_DEVICE_ID") ?? ("desktop-" + Environment.MachineName);
        public static string deviceModel => "Desktop";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
