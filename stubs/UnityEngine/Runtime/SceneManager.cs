// Stand-in for Unity's scene management: a load destroys what is not kept and runs the builder the start program registered.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }

        public string name { get; }
        public int buildIndex { get; }

    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<string> _buildOrder = new List<string>();
        private static readonly List<(string name, AsyncOperation op)> _pending = new List<(string, AsyncOperation)>();
        private static Scene _active = new Scene("", -1);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>The start program registers how each named scene is built (the scene files are not written).</summary>
        public static void RegisterBuilder(string sceneName, Action build)
        {
            _builders[sceneName] = build;
            if (!_buildOrder.Contains(sceneName)) _buildOrder.Add(sceneName);
        }


        public static Scene GetActiveScene() { return _active; }

        internal static Scene SceneOf(GameObject go) { return go._dontDestroyOnLoad ? new Scene("DontDestroyOnLoad", -1) : _active; }

        /// <summary>Builds a scene at once, as the first scene of the player is.</summary>
        public static void Open(string sceneName)
        {
            Unload();
            var previous = _active;
            _active = new Scene(sceneName, _buildOrder.IndexOf(sceneName));
            _builders[sceneName]();
            activeSceneChanged?.Invoke(previous, _active);
            sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
        }

        private static void Unload()
        {
            foreach (var go in GameObject.Roots())
                if (!go._dontDestroyOnLoad) Object.DestroyNow(go);
            if (_active.name != "") sceneUnloaded?.Invoke(_active);
        }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
        /// <summary>
        /// The mode is dropped, so an Additive load replaces the open scene as Single does; Unity
        /// adds the scene beside the open ones.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName); }
        /// <summary>
        /// An index past the registered scenes throws here, where Unity logs an error instead.
        /// </summary>
        public static void LoadScene(int buildIndex) { LoadSceneAsync(_buildOrder[buildIndex]); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add((sceneName, op));
            return op;
        }

        /// <summary>
        /// As with LoadScene, the mode is dropped and the load acts as Single.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
        public static AsyncOperation LoadSceneAsync(int buildIndex) { return LoadSceneAsync(_buildOrder[buildIndex]); }

        internal static void Reset()
        {
            _pending.Clear();
            _active = new Scene("", -1);
        }

        internal static void ProcessLoads()
        {
            foreach (var item in _pending.ToArray())
            {
                if (!item.op.allowSceneActivation) continue;
                _pending.Remove(item);
                Open(item.name);
                item.op.Complete();
            }
        }
    }
}
