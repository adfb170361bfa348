/*
 * Holds inspector-set runtime settings: the host environment, localization, API encryption, log
 * level, build mode, and one HostConfig block of server addresses per environment. GetHostConfig
 * returns the block that matches _currentHostType. Awake registers a single persistent instance
 * that survives scene loads.
 */
using UnityEngine;

namespace VELLAVO.Manager
{
    public class ConfigManager : MonoBehaviour
    {
        [SerializeField]
        public HostContextType _currentHostType = HostContextType.HostOnlineRelease;

        [SerializeField]
        public LocalizationManager.LocalizationType _localization;

        [SerializeField]
        public bool _apiEncrypt;

        /// <summary>
        /// Serializable so that each environment's hosts can be filled in from the inspector on the
        /// three fields below.
        /// </summary>
        [System.Serializable]
        public class HostConfig
        {
            public string _apiHost0;
            public string _apiHost1;

            public string _apiHost2;

            public string _ugwHost;

            public string _imageGetHost;

            public string _imagePostHost;

            public string _paymentHost;
        }

        /// <summary>
        /// Each value selects one of the three HostConfig fields in GetHostConfig.
        /// </summary>
        public enum HostContextType
        {
            HostOnlineRelease = 0,
            HostOnlineTest = 1,
            HostLocalTest = 2,
        }

        public bool _showReport = false;

        public enum LogOutputType
        {
            None = 0,
            Info = 1,
            Warn = 2,
            Error = 3,
        }

        public LogOutputType _logOutput = LogOutputType.None;

        public enum Build_Mode {
            Build_Mode_Debug = 0
            , Build_Mode_Release = 1
            , Build_Mode_Publish = 2
        }

        public Build_Mode _buildMode = Build_Mode.Build_Mode_Debug;

        public HostConfig _hostOnlineRelease;
        public HostConfig _hostOnlineTest;
        public HostConfig _hostLocalTest;

        private static ConfigManager _instance;

        public static ConfigManager Instance()
        {
            return _instance;
        }

        private void Awake()
        {
            // Runs before the duplicate check, so even a second ConfigManager about to destroy
            // itself writes its _localization into LocalizationManager.
            LocalizationManager.Instance()._localizition = _localization;
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                // The duplicate destroys its whole GameObject and skips DontDestroyOnLoad.
                Destroy(gameObject);

                return;
            }
            
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Returns the field for the current environment as it is. A value outside the three enum
        /// members, such as one cast from an int, falls back to the release hosts.
        /// </summary>
        public HostConfig GetHostConfig()
        {
            HostConfig hostConfig = null;

            switch (_currentHostType)
            {
                case HostContextType.HostOnlineRelease:
                    hostConfig = _hostOnlineRelease;
                    break;

                case HostContextType.HostOnlineTest:
                    hostConfig = _hostOnlineTest;
                    break;

                case HostContextType.HostLocalTest:
                    hostConfig = _hostLocalTest;
                    break;

                default:
                    hostConfig = _hostOnlineRelease;
                    break;
            }
            return hostConfig;
        }
    }
}
