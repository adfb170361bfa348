/*
 * Singleton that persists across scenes and switches Unity scenes once their asset bundle is
 * ready. LoadScene asks AssetBundleManager to load the scene bundle and polls at every end of
 * frame until it reports loaded. It then sets the frame rate, records the current and previous
 * scene names in PlayerPrefs, stops sounds and loads the scene asynchronously. Once loading
 * completes, the scene bundle is unloaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VELLAVO.Manager
{
    /// <summary>
    /// 场景管理类
    /// </summary>
    public class SceneLoadingManager : MonoBehaviour
    {
        private int _hallFrameRate = 30;
        private int _roomFrameRate = 50;

        private string _LastLoadedSceneName = "Login";
        private static SceneLoadingManager _instance;

        public bool IsShowLoading { get; set; }

        /// <summary>
        /// Only the first instance survives and seeds both PlayerPrefs keys with Login; later
        /// copies destroy themselves. Instance() returns null until such a component has awakened.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                PlayerPrefs.SetString("##CurrentSceneName", "Login");
                PlayerPrefs.SetString("##LastSceneName", "Login");
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
        }

        public static SceneLoadingManager Instance()
        {
            return _instance;
        }

        /// <summary>
        /// 场景加载
        /// </summary>
        /// <param name="pSceneName"></param>
        public void LoadScene(string pSceneName)
        {
            // A repeat of the last requested name is ignored. _LastLoadedSceneName is updated
            // right away, before loading finishes, so a second call for the same scene while it
            // loads does nothing; lastScene captures the previous value first.
            if (!_LastLoadedSceneName.Equals(pSceneName))
            {
                AssetBundleManager.Instance().LoadSceneAsset(pSceneName);
                string lastScene = _LastLoadedSceneName;
                StartCoroutine(TryLoadSceneAsset(() =>
                {
                    Debug.Log(lastScene);
                    SetFrameRateOfScene(pSceneName);
                    PlayerPrefs.SetString("##LastSceneName", lastScene);   // 上一次加载的场景
                    PlayerPrefs.SetString("##CurrentSceneName", pSceneName);  // 当前场景
                    StartCoroutine(LoadSceneInCoroutine(pSceneName));
                }));
                _LastLoadedSceneName = pSceneName;
            }
        }

        private void SetFrameRateOfScene(string pScene)
        {
            // AKGameRoom runs at 50 fps and every other scene at 30.
            if (pScene == "AKGameRoom")
            {
                Application.targetFrameRate = _roomFrameRate;
            }
            else
            {
                Application.targetFrameRate = _hallFrameRate;
            }
        }

        private IEnumerator TryLoadSceneAsset(System.Action pOnFinish)
        {
            yield return Yielders.EndOfFrame;
            if (AssetBundleManager.Instance().v_IsSceneAssetBundleLoaded)
            {
                if (pOnFinish != null)
                {
                    pOnFinish();
                }
            }
            else
            {
                // Each retry starts a new coroutine a frame later instead of looping, so this
                // waits with no time limit.
                StartCoroutine(TryLoadSceneAsset(pOnFinish));
            }
        }

        /// <summary>
        /// 待加载场景
        /// </summary>
        /// <param name="sceneName"></param>
        private void LoadingScene(string sceneName)
        {
            IsShowLoading = false;
            //停止背景音效
            SoundManager.Instance().CloseBackgroundSound(false);
            SoundManager.Instance().CloseActionSound();
            //去下一个场景
            StartCoroutine(LoadingSceneOnAsync(sceneName));
        }

        /// <summary>
        /// 真正的调用  SceneManager.LoadSceneAsync 加载场景 （如果过早PlayBgSound会导致loading界面卡顿）
        /// </summary>
        /// <param name="sceneName"></param>
        /// <returns></returns>
        private IEnumerator LoadingSceneOnAsync(string sceneName)
        {
            AsyncOperation asyncOpation = SceneManager.LoadSceneAsync(sceneName);
            yield return asyncOpation;
            AssetBundleManager.Instance().UnloadSceneAsset();
        }

        private IEnumerator LoadSceneInCoroutine(string sceneName)
        {
            yield return Yielders.EndOfFrame;
            LoadingScene(sceneName);
        }

    }
}
