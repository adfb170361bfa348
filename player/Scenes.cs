// The scenes as their scene files would build them (the scene files are not written): the first scene "Login"
// with the Launcher and its manager prefabs, and builders for the scenes the game loads by name.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELLAVO.Main;
using VELLAVO.Manager;

namespace Player
{
    public static class Scenes
    {
        /// <summary>Ports of the game server stand-in on this machine; settings AK_HTTP_PORT and AK_TCP_PORT.</summary>
        public static int HttpPort = Setting("AK_HTTP_PORT", 8301);
        public static int TcpPort = Setting("AK_TCP_PORT", 8302);

        private static int Setting(string name, int fallback)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(name), out var v) ? v : fallback;
        }

        /// <summary>Registers every scene's builder and opens the first scene, as the player does at start.</summary>
        public static void Start()
        {
            SceneManager.RegisterBuilder("Login", BuildLogin);
            SceneManager.RegisterBuilder("Lobby", BuildLobby);
            SceneManager.RegisterBuilder("AKGameRoom", BuildAKGameRoom);
            SceneManager.RegisterBuilder("Guide", BuildGuide);
            SceneManager.Open("Login");
        }

        /// <summary>A manager prefab: an asset whose content is not written, so a placeholder; only its copies wake.</summary>
        private static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
        {
            var go = GameObject.PlaceholderPrefab(name);
            var component = go.GetComponent<T>(); // a placeholder adds the prefab's T, its fields set as the prefab would
            setup?.Invoke(component);
            return go;
        }

        /// <summary>A scene object, built inactive: its fields and children are set before it wakes, as a scene's are.</summary>
        private static T SceneObject<T>(string name, Action<T> setup, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            var component = go.AddComponent<T>();
            setup?.Invoke(component);
            return component;
        }

        private static ConfigManager.HostConfig LocalHosts()
        {
            string api = "http://127.0.0.1:" + HttpPort + "/";
            return new ConfigManager.HostConfig
            {
                _apiHost0 = api,
                _apiHost1 = api,
                _apiHost2 = api,
                _ugwHost = "127.0.0.1:" + TcpPort,
                _imageGetHost = api + "img/",
                _imagePostHost = api,
                _paymentHost = api,
            };
        }

        /// <summary>The scene's content under its root is not written: a placeholder that makes what the code asks for.</summary>
        private static void MainView(Transform root)
        {
            GameObject.Placeholder("MainView").transform.SetParent(root, false);
        }

        /// <summary>The table scene: its root, and the camera of the 3D models, whose RayToRole sends a tap on a seated role to its seat;
        /// the curve points of the chips flying between two of the five seats, which the seats list by their names ("ij", seat i to seat j).</summary>
        private static void BuildAKGameRoom()
        {
            BuildRoot<AKRoot>("Root");
            var beizerPos = GameObject.Find("Root/MainView/UIRoot/PlayerInfoPanel/Panel/RootBeizerPos").transform;
            for (int from = 0; from < 5; from++)
                for (int to = 0; to < 5; to++)
                    if (from != to) new GameObject(from.ToString() + to).transform.SetParent(beizerPos, false);
            SceneObject<Camera>("Camera_Model", c => c.gameObject.AddComponent<RayToRole>()).gameObject.SetActive(true);
        }

        /// <summary>A scene of one root: its ContextView with the MainView child.</summary>
        public static void BuildRoot<T>(string name) where T : Component
        {
            var root = SceneObject<T>(name, null);
            MainView(root.transform);
            root.gameObject.SetActive(true);
        }

        /// <summary>The scene "Lobby": its root, and the tip windows' layer beside the pop windows, which the pop window finds by name (GameObject.Find("TipWindows"));
        /// the camera of the pop-up role models, which the role unlock view finds by name.</summary>
        public static void BuildLobby()
        {
            var root = SceneObject<HallRoot>("Root", null);
            MainView(root.transform);
            root.transform.Find("MainView/TipWindows");
            SceneObject<Camera>("Camera_Model_Popup", null).gameObject.SetActive(true);
            root.gameObject.SetActive(true);
        }

        /// <summary>The scene "Guide": its root, and the tip windows' layer that its pop window finds by name (GameObject.Find("TipWindows")).</summary>
        public static void BuildGuide()
        {
            var root = SceneObject<GuideRoot>("Root", null);
            MainView(root.transform);
            root.transform.Find("MainView/GuideCanvas/TipWindows");
            root.gameObject.SetActive(true);
        }

        public static void BuildLogin()
        {
            var launcherObject = SceneObject<Launcher>("Launcher", launcher =>
            {
                launcher._configManager = Prefab<ConfigManager>("ConfigManager", c =>
                {
                    c._currentHostType = ConfigManager.HostContextType.HostLocalTest;
                    c._hostLocalTest = LocalHosts();
                    c._hostOnlineTest = LocalHosts();
                    c._hostOnlineRelease = LocalHosts();
                    c._logOutput = ConfigManager.LogOutputType.Info;
                });
                launcher._assetBundleManger = Prefab<AssetBundleManager>("AssetBundleManager");
                launcher._assetCacheManger = Prefab<AssetCacheManager>("AssetCacheManager");
                launcher._soundManager = Prefab<SoundManager>("SoundManager");
                launcher._socketManager = Prefab<SocketManger>("SocketManager");
                launcher._wwwManager = Prefab<WWWManager>("WWWManager");
                launcher._sceneLoadingManger = Prefab<SceneLoadingManager>("SceneLoadingManager");
                launcher._userinfoManger = Prefab<UserInfoManager>("UserInfoManager");
                launcher._nativeServiceManager = Prefab<NativeServiceManager>("NativeServiceManager");
                launcher._gameQualityManager = Prefab<GameQualityManager>("GameQualityManager");
                launcher._appDataReportManager = Prefab<AppDataReportManager>("AppDataReportManager");
                launcher._loginAwardTimerManager = Prefab<LoginAwardTimerManager>("LoginAwardTimerManager");
                launcher._chestSystemTimerManager = Prefab<ChestSystemTimerManager>("ChestSystemTimerManager");
            });
            // the scene's root holds the start animation (LoginMainView plays it), whose clip is not written
            var root = SceneObject<LoginRoot>("Root", r => r.gameObject.AddComponent<Animation>().clip = new AnimationClip());
            MainView(root.transform);
            launcherObject.gameObject.SetActive(true);
            root.gameObject.SetActive(true);
        }
    }
}
