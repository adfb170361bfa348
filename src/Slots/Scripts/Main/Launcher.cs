/*
 * Bootstraps the app's persistent services at startup: Awake instantiates each manager prefab
 * whose singleton does not yet exist, sets screen sleep, frame rate and log filtering from
 * ConfigManager, and runs the role model and skin setup helpers. The null checks stop a second
 * Launcher, as when its scene loads again, from creating duplicate managers. Order matters because
 * later steps read ConfigManager, and WWWManager reads its host settings from it in its own Awake.
 * Start and end times are recorded for startup timing.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Config;

namespace VELLAVO.Main
{
    public class Launcher : MonoBehaviour
    {
        /// <summary>
        /// Manager prefabs assigned on the component; each is instantiated only when its manager
        /// has no live instance.
        /// </summary>
        public GameObject _socketManager;
        public GameObject _wwwManager;
        public GameObject _soundManager;
        public GameObject _testReporter;
        public GameObject _configManager;
        public GameObject _sceneLoadingManger;
        public GameObject _assetCacheManger;
        public GameObject _assetBundleManger;
        public GameObject _userinfoManger;
        public GameObject _nativeServiceManager;
        public GameObject _gameQualityManager;
        public GameObject _appDataReportManager;
        public GameObject _loginAwardTimerManager;
        public GameObject _chestSystemTimerManager;


        /// <summary>
        /// Creates the asset bundle and asset cache managers ahead of every other manager in Awake.
        /// </summary>
        void InitAsset()
        {
            if (null == AssetBundleManager.Instance())
            {
                Instantiate(_assetBundleManger);
            }
            if (null == AssetCacheManager.Instance())
            {
                Instantiate(_assetCacheManger);
            }
        }

        void Awake()
        {
            float startTime = Time.realtimeSinceStartup;
            
            TFDebugTimeRecord.LauncherStartTime = startTime;

            TFDebugUtils.GetTimeDeltaMs(0, "Launcher", "AwakeStartTime");
            //initialize the asset manager and cache manager
            InitAsset();


            // Keeps the screen awake and caps rendering at 30 frames per second for the whole
            // session.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;

            if (ConfigManager.Instance() == null)
            {
                Instantiate(_configManager);
            }

            // ConfigManager must exist by here; the reporter is created only when the config asks
            // for it, a prefab is set and no reporter is already running.
            if (ConfigManager.Instance()._showReport && _testReporter != null && !Reporter.Initialized)
            {
                Debug.Log("init reporter");
                Instantiate(_testReporter);
            }

            // None turns logging off entirely; Info, Warn and Error set the least severe log type
            // still shown, and any other value falls back to showing all levels.
            switch (ConfigManager.Instance()._logOutput)
            {
                case ConfigManager.LogOutputType.None:
                    Debug.unityLogger.logEnabled = false;
                    break;
                case ConfigManager.LogOutputType.Info:
                    Debug.unityLogger.filterLogType = LogType.Log;
                    break;
                case ConfigManager.LogOutputType.Warn:
                    Debug.unityLogger.filterLogType = LogType.Warning;
                    break;
                case ConfigManager.LogOutputType.Error:
                    Debug.unityLogger.filterLogType = LogType.Error;
                    break;
                default:
                    Debug.unityLogger.filterLogType = LogType.Log;
                    break;
            }

            if (SoundManager.Instance() == null)
            {
                Instantiate(_soundManager);
            }

            if (SocketManger.Instance() == null)
            {
                Instantiate(_socketManager);
            }

            if (WWWManager.Instance() == null)
            {
                Instantiate(_wwwManager);
            }

            if (SceneLoadingManager.Instance() == null)
            {
                Instantiate(_sceneLoadingManger);
            }

            if (UserInfoManager.Instance() == null)
            {
                Instantiate(_userinfoManger);
            }

            if (NativeServiceManager.Instance() == null)
            {
                Instantiate(_nativeServiceManager);
            }

            //create DBManager

            {
                DBManager.Instance();
            }

            {
                // Both helpers use this launcher's GameObject as their context view, so it is
                // assigned before each Execute call.
                RoleModelInitHelper.contextView = this.gameObject;
                RoleModelInitHelper.Execute();
            }

            {
                RoleSkinInitHelper.contextView = this.gameObject;
                RoleSkinInitHelper.Execute();
            }

            //create GameQualityManager
            if (GameQualityManager.Instance() == null)
            {
                Instantiate(_gameQualityManager);
            }

            if(AppDataReportManager.Instance() == null)
            {
                Instantiate(_appDataReportManager);
            }



            // The login award timer is optional: with no prefab set it is not created.
            if (LoginAwardTimerManager.Instance == null && _loginAwardTimerManager != null)
            {
                Instantiate(_loginAwardTimerManager);
            }

            if (ChestSystemTimerManager.Instance == null)
            {
                Instantiate(_chestSystemTimerManager);
            }

            TFDebugUtils.GetTimeDeltaMs(startTime, "Launcher", "AwakeEndDelta");


        }
    }
}
