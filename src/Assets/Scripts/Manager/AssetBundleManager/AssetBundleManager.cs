/*
 * Loads Unity asset bundles in three groups: common bundles at startup, per-scene bundles when a
 * scene is entered, and extra bundles on request. Each bundle's bytes are fetched with
 * UnityWebRequest, passed through DecodeBytes, and built with AssetBundle.LoadFromMemoryAsync.
 * Common and scene loading each run in two phases: the first name list starts at once, the second
 * starts when the completed count reaches the first list's size, and a public flag turns true when
 * the count reaches the sum of both. The name lists and scene dictionaries come in through the
 * setter methods and must be set before Init or LoadSceneAsset reads them. Loaded scene bundles
 * and their asset names are recorded so UnloadSceneAsset can take them out of AssetCacheManager
 * and unload them. Extra bundles are tracked by name, announced through the event dispatcher, and
 * unloaded singly or all except the current role's bundle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine.Networking;
using VELLAVO.Utils;
namespace VELLAVO.Manager
{
    /// <summary>
    /// Singleton MonoBehaviour that survives scene loads; the one instance is chosen in Awake and
    /// returned by Instance().
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        private const int C_MAX_PER_EXTRA_ASSET = 20; //每次加载20个
        /// <summary>
        /// Names already requested through LoadExtraAssetBundle. A name is added before its load
        /// starts and stays even if that load only logs an error, so it can be requested again only
        /// after UnloadSingleExtraBundle removes it.
        /// </summary>
        private List<string> m_ListTryLoadExtraBundleNames = new List<string>();
        /// <summary>
        /// Extra bundles whose assets are cached, keyed by the requested name; filled in the load
        /// callback right after the "AssetLoaded" dispatch.
        /// </summary>
        private Dictionary<string, AssetBundle> m_DictExtraAssetBundle = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Substring that, like "obj", "audio" and "music", marks a bundle whose assets go into
        /// AssetCacheManager's main cache.
        /// </summary>
        private const string C_PREFIX_DYMANIC_LOAD = "dyload_";
        /// <summary>
        /// Set by the first Awake; later instances destroy themselves.
        /// </summary>
        private static AssetBundleManager _instance;
        /// <summary>
        /// Raises "AssetLoaded" with the requested bundle name as payload once an extra bundle's
        /// assets are cached.
        /// </summary>
        public IEventDispatcher _dispatcher = new EventDispatcher();
        //是否加载完基础资源包
        private List<AssetBundle> m_ListCommonAssetBundle;
        /// <summary>
        /// First-phase common bundle names. Init reads its Count with no null check, so it must be
        /// set before initialisation finishes.
        /// </summary>
        private List<string> m_ListCommonAssetBundleName;
        /// <summary>
        /// Second-phase common bundle names, loaded only after every first-phase bundle has
        /// finished. Init also reads its Count, so it must be non-null as well, even if it is
        /// empty.
        /// </summary>
        private List<string> m_ListLastCommonAssetBundleName;

        //添加一个字典(场景名字->场景需要的资源包)
        private Dictionary<string, List<string>> m_DictSceneCommonCacheBundleName;
        /// <summary>
        /// Scene name to second-phase bundle names. It may be null or lack a scene, and then that
        /// scene loads only its first phase.
        /// </summary>
        private Dictionary<string, List<string>> m_DictSceneLastCacheBundleName;
        //资源包名字->资源包里面的资源列表
        private Dictionary<string, List<string>> m_DictSceneAssetBundleNameToAssetName;
        //资源包名字->资源包
        private Dictionary<string, AssetBundle> m_DictSceneAssetBundleNameToAssetBundle;


        /// <summary>
        /// Bundles created for the current scene; cleared at the start of each scene load.
        /// </summary>
        private List<AssetBundle> m_ListCurSceneAssetBundle;

        /// <summary>
        /// Size of the first common phase; reaching it starts the second phase.
        /// </summary>
        private int m_NeedLoadCommonAssetCount;
        /// <summary>
        /// First plus second common list sizes; reaching it sets v_IsCommonAssetBundleLoaded.
        /// </summary>
        private int m_NeedTotalLoadCommonAssetCount;
        /// <summary>
        /// Incremented once per common bundle whose assets finished loading, in whatever order the
        /// coroutines complete.
        /// </summary>
        private int m_LoadedCommonAssetCount;

        /// <summary>
        /// Scene counters mirror the common ones: first-phase size, second-phase size, its list,
        /// the total, and completions so far.
        /// </summary>
        private int m_NeedLoadCommonSceneAssetCount;
        private int m_NeedLoadLastSceneAssetCount;
        private List<string> m_NeedLoadLastSceneAbList;
        private int m_NeedTotalLoadSceneAssetCount;
        private int m_LoadedSceneAssetCount;

        public bool v_IsCommonAssetBundleLoaded
        {
            get { return m_IsCommonAssetBundleLoaded; }
            set { m_IsCommonAssetBundleLoaded = value; }
        }

        /// <summary>
        /// Set false when LoadSceneAsset begins, and true on any early exit or when every scene
        /// bundle has finished.
        /// </summary>
        public bool v_IsSceneAssetBundleLoaded
        {
            get; set;
        }

        private bool m_IsCommonAssetBundleLoaded;
        private long m_TestTimeA;
        private long m_TestTimeB;

        /// <summary>
        /// Returns null until some instance has run Awake.
        /// </summary>
        public static AssetBundleManager Instance()
        {
            return (_instance);
        }

        /// <summary>
        /// Checks only the first-phase common list; names in the second list give false.
        /// </summary>
        public bool IsCommonAssetBundleLoaded(string pAssetBundleName)
        {
            if (m_ListCommonAssetBundleName != null &&
                m_ListCommonAssetBundleName.Contains(pAssetBundleName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the caller's list object itself, so later changes the caller makes to that list
        /// are seen here.
        /// </summary>
        public void SetCommonAssetBundleNameList(List<string> pListAbName)
        {
            m_ListCommonAssetBundleName = pListAbName;
        }

        public void SetLastCommonAssetBundleNameList(List<string> pListAbName)
        {
            m_ListLastCommonAssetBundleName = pListAbName;
        }

        public void SetSceneCacheBundleNameDict(Dictionary<string, List<string>> pDict)
        {
            m_DictSceneCommonCacheBundleName = pDict;
        }

        public void SetLastSceneCacheBundleNameDict(Dictionary<string, List<string>> pDict)
        {
            m_DictSceneLastCacheBundleName = pDict;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool CheckIfNeedLoadLastAsset()
        {
            return false;
        }

        /// <summary>
        /// Starts two-phase loading of the bundles listed for pTargetScene. In editor mode, with no
        /// scene dictionary, with an unknown scene or with an empty list, it only sets the loaded
        /// flag true. Example: 3 first-phase and 2 second-phase names give a total of 5; the second
        /// phase starts after 3 completions and the flag turns true at 5.
        /// </summary>
        public void LoadSceneAsset(string pTargetScene)
        {
            v_IsSceneAssetBundleLoaded = false;
            if (AssetCacheManager.IsInEditorMode())
            {
                v_IsSceneAssetBundleLoaded = true;
                return;
            }

            if (m_DictSceneCommonCacheBundleName == null || m_DictSceneCommonCacheBundleName.Count == 0)
            {
                v_IsSceneAssetBundleLoaded = true;
                return;
            }

            List<string> listTipDiface = null;
            if (!m_DictSceneCommonCacheBundleName.TryGetValue(pTargetScene, out listTipDiface))
            {
                v_IsSceneAssetBundleLoaded = true;
                return;
            }

            if (listTipDiface.Count == 0)
            {
                v_IsSceneAssetBundleLoaded = true;
                return;
            }

            m_NeedLoadCommonSceneAssetCount = listTipDiface.Count;
            m_NeedLoadLastSceneAssetCount = 0;
            if (m_DictSceneLastCacheBundleName != null)
            {
                // TryGetValue writes null into the field when the scene has no entry, so a
                // previous scene's second-phase list is not reused.
                m_DictSceneLastCacheBundleName.TryGetValue(pTargetScene, out m_NeedLoadLastSceneAbList);
                if (m_NeedLoadLastSceneAbList != null)
                {
                    m_NeedLoadLastSceneAssetCount = m_NeedLoadLastSceneAbList.Count;
                }
            }
            m_NeedTotalLoadSceneAssetCount = m_NeedLoadCommonSceneAssetCount + m_NeedLoadLastSceneAssetCount;
            m_LoadedSceneAssetCount = 0;
            // Launches the first phase; the second waits for the completion callback.
            PrepareUnloadSceneAssetBundleList(listTipDiface);
        }

        /// <summary>
        /// Clears the current-scene bundle list and starts one coroutine per name. They run
        /// concurrently, so bundles finish in no fixed order.
        /// </summary>
        private void PrepareUnloadSceneAssetBundleList(List<string> pCacheBundleNameList)
        {
            if (pCacheBundleNameList != null)
            {
                if (m_ListCurSceneAssetBundle == null)
                {
                    m_ListCurSceneAssetBundle = new List<AssetBundle>();
                }
                m_ListCurSceneAssetBundle.Clear();
                for (int i = 0; i < pCacheBundleNameList.Count; ++i)
                {
                    string bundleName = pCacheBundleNameList[i];
                    StartCoroutine(UnzipSceneAssetBundleInDecode(bundleName));
                }
            }
        }

        /// <summary>
        /// Fetches one scene bundle, decodes it, builds it from memory, records it for the current
        /// scene, and hands it to LoadBundleInCoroutine with a callback that advances the scene
        /// counters.
        /// </summary>
        private IEnumerator UnzipSceneAssetBundleInDecode(string pAssetBundleName)
        {
            long tStart = System.DateTime.Now.Ticks;
            string path = string.Format("{0}/AssetBundle/{1}", Application.streamingAssetsPath, pAssetBundleName);
            // This value replaces the one above, so the request reads from a jar: URL under
            // Application.dataPath (inside an Android package) rather than from the
            // streamingAssetsPath string.
            path = StringBuilderHelper.GetPathString(new string[] { "jar:file://" + Application.dataPath + "!/assets/AssetBundle/", pAssetBundleName });
            using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(path))
            {
                yield return www.SendWebRequest();
                if (www.isDone)
                {
                    byte[] bytes = DecodeBytes(www.downloadHandler.data);
                    AssetBundleCreateRequest assetReq = AssetBundle.LoadFromMemoryAsync(bytes);
                    yield return assetReq;
                    if (assetReq.assetBundle != null)
                    {
                        m_ListCurSceneAssetBundle.Add(assetReq.assetBundle);
                        // Substring match on the bundle name: "dyload_ui" or "bgm_music" would be
                        // cached, "ui_main" would not. Uncached bundles still count toward
                        // completion.
                        bool status = (assetReq.assetBundle.name.IndexOf(C_PREFIX_DYMANIC_LOAD) != -1 ||
                            assetReq.assetBundle.name.IndexOf("obj") != -1 ||
                            assetReq.assetBundle.name.IndexOf("audio") != -1 ||
                            assetReq.assetBundle.name.IndexOf("music") != -1);
                        StartCoroutine(LoadBundleInCoroutine(assetReq.assetBundle,
                            status,
                            () =>
                            {
                                // Only bundles that were created reach this callback, so only they
                                // count toward the totals.
                                m_LoadedSceneAssetCount++;
                                if (m_LoadedSceneAssetCount == m_NeedTotalLoadSceneAssetCount)
                                {
                                    v_IsSceneAssetBundleLoaded = true;
                                }
                                else if (m_LoadedSceneAssetCount == m_NeedLoadCommonSceneAssetCount &&
                                        m_LoadedSceneAssetCount < m_NeedTotalLoadSceneAssetCount)
                                {
                                    StartUnzipLastSceneAssetBundle();
                                }
                            }));
                    }
                    else
                    {
                        Debug.LogErrorFormat("assetbundle is null:{0}", pAssetBundleName);
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }

        /// <summary>
        /// Loads every asset of pAb and registers the bundle by name for later unloading. When
        /// pNeedCache is set, it also adds the assets to AssetCacheManager and records their names
        /// under the bundle. A null bundle logs an error and never calls pOnFinish.
        /// </summary>
        private IEnumerator LoadBundleInCoroutine(AssetBundle pAb, bool pNeedCache, Action pOnFinish = null)
        {
            if (null == pAb)
            {
                Debug.LogError("AssetBundle is null ");
                yield break;
            }

            AssetBundleRequest assetReq = pAb.LoadAllAssetsAsync();
            yield return assetReq;
            // Created lazily, so UnloadSceneAssetWithBundleList returns early until some scene
            // bundle has loaded.
            if (m_DictSceneAssetBundleNameToAssetBundle == null)
            {
                m_DictSceneAssetBundleNameToAssetBundle = new Dictionary<string, AssetBundle>();
            }

            // When a bundle name repeats, the first bundle registered under it is kept.
            if (!m_DictSceneAssetBundleNameToAssetBundle.ContainsKey(pAb.name))
            {
                m_DictSceneAssetBundleNameToAssetBundle[pAb.name] = pAb;
            }
            if (pNeedCache)
            {
                AssetCacheManager.Instance().AddInCache(assetReq.allAssets);
                CacheSceneAssetWithName(assetReq.allAssets, pAb.name);
            }

            if (pOnFinish != null)
            {
                pOnFinish();
            }
        }

        /// <summary>
        /// Starts the second-phase scene bundles. They use the same callback and counter, so the
        /// last of them sets the loaded flag.
        /// </summary>
        private void StartUnzipLastSceneAssetBundle()
        {
            if (m_NeedLoadLastSceneAbList != null)
            {
                for (int i = 0; i < m_NeedLoadLastSceneAbList.Count; ++i)
                {
                    string bundleName = m_NeedLoadLastSceneAbList[i];
                    StartCoroutine(UnzipSceneAssetBundleInDecode(bundleName));
                }
            }
        }

        /// <summary>
        /// Appends each asset's name to the list for pAssetBundleName, so
        /// UnloadSceneAssetWithBundleList knows which cache entries to remove. Loading the same
        /// bundle again appends the names a second time.
        /// </summary>
        private void CacheSceneAssetWithName(UnityEngine.Object[] allAsts, string pAssetBundleName = "")
        {
            if (allAsts == null)
            {
                return;
            }
            for (int i = 0; i < allAsts.Length; ++i)
            {
                UnityEngine.Object ast = allAsts[i];
                if (m_DictSceneAssetBundleNameToAssetName == null)
                {
                    m_DictSceneAssetBundleNameToAssetName = new Dictionary<string, List<string>>();
                }

                List<string> listAssetName = null;
                if (!m_DictSceneAssetBundleNameToAssetName.TryGetValue(pAssetBundleName, out listAssetName))
                {
                    listAssetName = new List<string>();
                    m_DictSceneAssetBundleNameToAssetName[pAssetBundleName] = listAssetName;
                }

                listAssetName.Add(ast.name);
            }
        }

        public void UnloadSceneAsset()
        {
            // The previous scene's name is read from PlayerPrefs; both its first- and second-phase
            // bundle lists are unloaded.
            string lastScene = PlayerPrefs.GetString("##LastSceneName");
            UnloadSceneAssetWithBundleList(lastScene, m_DictSceneCommonCacheBundleName);
            UnloadSceneAssetWithBundleList(lastScene, m_DictSceneLastCacheBundleName);
        }

        /// <summary>
        /// For every bundle listed for pSceneName, it removes each recorded asset name from
        /// AssetCacheManager and then unloads the bundle. Nothing happens until both tracking
        /// dictionaries exist.
        /// </summary>
        private void UnloadSceneAssetWithBundleList(string pSceneName, Dictionary<string, List<string>> pDictSceneCacheBundleName)
        {
            if (pDictSceneCacheBundleName == null)
            {
                return;
            }

            if (m_DictSceneAssetBundleNameToAssetName == null ||
                m_DictSceneAssetBundleNameToAssetBundle == null)
            {
                return;
            }

            List<string> listAssetBundle = null;
            if (pDictSceneCacheBundleName.TryGetValue(pSceneName, out listAssetBundle) && listAssetBundle != null)
            {
                for (int i = 0; i < listAssetBundle.Count; ++i)
                {
                    string assetBundleName = listAssetBundle[i];
                    //卸载基础包
                    List<string> listAssetName = null;
                    if (m_DictSceneAssetBundleNameToAssetName.TryGetValue(assetBundleName, out listAssetName))
                    {
                        if (listAssetName != null)
                        {
                            for (int j = 0; j < listAssetName.Count; ++j)
                            {
                                //清理缓存
                                AssetCacheManager.Instance().RemoveInCache(listAssetName[j]);
                            }
                            // Empties the list but keeps the key, so a later load of this bundle
                            // appends into the same list.
                            listAssetName.Clear();
                        }
                    }
                    //清理资源包
                    AssetBundle ab = null;
                    if (m_DictSceneAssetBundleNameToAssetBundle.TryGetValue(assetBundleName, out ab)
                        && ab != null)
                    {
                        // Unload(true) also destroys the objects loaded from the bundle, so
                        // anything still referencing them becomes invalid; the entry is then
                        // removed so the bundle can be registered again.
                        ab.Unload(true);
                        m_DictSceneAssetBundleNameToAssetBundle.Remove(assetBundleName);
                    }
                }
            }
        }

        /// <summary>
        /// The first instance claims the singleton, gives its GameObject to AssetBundleInitHelper,
        /// runs Execute, and starts waiting for initialisation. A later duplicate destroys its own
        /// GameObject and returns before DontDestroyOnLoad.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                AssetBundleInitHelper.contextView = gameObject;
                AssetBundleInitHelper.Execute();
                StartCoroutine(UpdateInitTiming());
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Polls once per frame at end of frame until AssetBundleInitHelper._ParseXmlCompleted is
        /// true, so Init runs only after that flag is set.
        /// </summary>
        IEnumerator UpdateInitTiming()
        {
            while (true)
            {
                if (AssetBundleInitHelper._ParseXmlCompleted)
                {
                    break;
                }

                yield return Yielders.EndOfFrame;
            }

            Init();
        }

        /// <summary>
        /// Routes each asset path by its ending: "prefab" to LoadPrefab, "png" or "renderTexture"
        /// to LoadPictures, "mp3" or "wav" to LoadAudio; any other ending is skipped.
        /// </summary>
        void LoadAssetsAtEditor(string abName)
        {
            string[] allAssetName = null;
            for (int j = 0; j < allAssetName.Length; ++j)
            {
                string assetName = allAssetName[j];
                if (assetName.EndsWith("prefab"))
                {
                    LoadPrefab(assetName);
                    continue;
                }

                if (assetName.EndsWith("png") || assetName.EndsWith("renderTexture"))
                {
                    LoadPictures(assetName);
                    continue;
                }

                if (assetName.EndsWith("mp3") || assetName.EndsWith("wav"))
                {
                    LoadAudio(assetName);
                    continue;
                }
            }
        }

        /// <summary>
        /// Logs an error and returns when no GameObject was obtained; otherwise adds it to
        /// AssetCacheManager's object cache.
        /// </summary>
        private void LoadPrefab(string assetPath)
        {
            GameObject obj = null;
            if (obj == null)
            {
                Debug.LogErrorFormat("Asset is null:{0}", assetPath);
                return;
            }
            AssetCacheManager.Instance().AddObjInCache(obj);
        }

        /// <summary>
        /// Sends Sprites and Textures to separate AssetCacheManager caches; objects of any other
        /// type are skipped.
        /// </summary>
        private void LoadPictures(string assetPath)
        {
            UnityEngine.Object[] sprites = null;
            for (int i = 0; i < sprites.Length; ++i)
            {
                UnityEngine.Object spr = sprites[i];
                if (spr is Sprite)
                {
                    AssetCacheManager.Instance().AddSpriteInCache(spr);
                }
                else if (spr is Texture)
                {
                    AssetCacheManager.Instance().AddTextureInCache(spr);
                }
            }
        }


        /// <summary>
        /// Same pattern as LoadPrefab, adding the clip to the audio cache.
        /// </summary>
        private void LoadAudio(string assetPath)
        {
            AudioClip clip = null;
            if (clip == null)
            {
                Debug.LogErrorFormat("Asset is null:{0}", assetPath);
                return;
            }
            AssetCacheManager.Instance().AddAudioClipInCache(clip);
        }


        /// <summary>
        /// In editor mode it runs the editor loaders and marks common loading done at once.
        /// Otherwise it resets state and starts the first common phase. Example: 4 first-phase and
        /// 2 second-phase names set the phase size to 4 and the total to 6.
        /// </summary>
        private void Init()
        {
            if (AssetCacheManager.IsInEditorMode())
            {
                string[] abNames = null;
                for (int i = 0; i < abNames.Length; ++i)
                {
                    string abName = abNames[i];
                    LoadAssetsAtEditor(abName);
                }
                v_IsCommonAssetBundleLoaded = true;
                return;
            }

            // Lets Unity spend more time per frame on the asynchronous loads that follow.
            Application.backgroundLoadingPriority = ThreadPriority.High;
            v_IsCommonAssetBundleLoaded = false;
            if (m_ListCommonAssetBundle == null)
            {
                m_ListCommonAssetBundle = new List<AssetBundle>();
            }

            m_ListCommonAssetBundle.Clear();

            m_NeedLoadCommonAssetCount = m_ListCommonAssetBundleName.Count;
            m_NeedTotalLoadCommonAssetCount = m_ListCommonAssetBundleName.Count + m_ListLastCommonAssetBundleName.Count;
            for (int i = 0; i < m_ListCommonAssetBundleName.Count; ++i)
            {
                string abName = m_ListCommonAssetBundleName[i];
                StartCoroutine(UnzipCommonAssetBundleInDecode(abName));
            }
        }

        /// <summary>
        /// Starts the second common phase; these bundles report to the same callback, whose total
        /// check then sets the loaded flag.
        /// </summary>
        private void StartUnzipLastCommonAssetBundle()
        {
            for (int i = 0; i < m_ListLastCommonAssetBundleName.Count; ++i)
            {
                string abName = m_ListLastCommonAssetBundleName[i];
                StartCoroutine(UnzipCommonAssetBundleInDecode(abName));
            }
        }

        /// <summary>
        /// Same fetch, decode and in-memory build as the scene loader, but the bundle goes straight
        /// to LoadCommonAsset, which logs a null bundle and skips the callback.
        /// </summary>
        private IEnumerator UnzipCommonAssetBundleInDecode(string pAssetBundleName)
        {
            string path = string.Format("{0}/AssetBundle/{1}", Application.streamingAssetsPath, pAssetBundleName);
            path = StringBuilderHelper.GetPathString(new string[] { "jar:file://" + Application.dataPath + "!/assets/AssetBundle/", pAssetBundleName });
            using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(path))
            {
                yield return www.SendWebRequest();
                if (www.isDone)
                {
                    byte[] bytes = DecodeBytes(www.downloadHandler.data);
                    AssetBundleCreateRequest assetReq = AssetBundle.LoadFromMemoryAsync(bytes);
                    yield return assetReq;
                    StartCoroutine(LoadCommonAsset(assetReq.assetBundle, () =>
                    {
                        m_LoadedCommonAssetCount++;
                        // With 4 first-phase and 2 second-phase bundles, count 4 starts the second
                        // phase and count 6 sets v_IsCommonAssetBundleLoaded.
                        if (m_NeedTotalLoadCommonAssetCount > 0)
                        {
                            if (m_LoadedCommonAssetCount == m_NeedLoadCommonAssetCount)
                            {
                                StartUnzipLastCommonAssetBundle();
                            }
                            else if (m_LoadedCommonAssetCount == m_NeedTotalLoadCommonAssetCount)
                            {
                                v_IsCommonAssetBundleLoaded = true;
                            }
                        }
                    }));
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }

        /// <summary>
        /// Variant that builds the bundle directly from the file under streamingAssetsPath, without
        /// DecodeBytes, and then applies the same counting callback.
        /// </summary>
        private IEnumerator UnzipCommonAssetBundle(string pAssetBundleName)
        {
            string path = string.Format("{0}/AssetBundle/{1}", Application.streamingAssetsPath, pAssetBundleName);

            AssetBundleCreateRequest assetReq = AssetBundle.LoadFromFileAsync(path);
            yield return assetReq;
            StartCoroutine(LoadCommonAsset(assetReq.assetBundle, () =>
            {
                m_LoadedCommonAssetCount++;
                if (m_NeedTotalLoadCommonAssetCount > 0)
                {
                    if (m_LoadedCommonAssetCount == m_NeedLoadCommonAssetCount)
                    {
                        StartUnzipLastCommonAssetBundle();
                    }
                    else if (m_LoadedCommonAssetCount == m_NeedTotalLoadCommonAssetCount)
                    {
                        v_IsCommonAssetBundleLoaded = true;
                    }
                }
            }));
        }

        //加载出common里面对应的内容
        private IEnumerator LoadCommonAsset(AssetBundle pAb, Action pOnFinish = null)
        {
            if (null == pAb)
            {
                Debug.LogError("AssetBundle is null ");
                yield break;
            }

            AssetBundleRequest assetReq = pAb.LoadAllAssetsAsync();
            yield return assetReq;
            // The same name rule as the scene loader decides which common bundles have their
            // assets put into AssetCacheManager's main cache.
            if (pAb.name.IndexOf(C_PREFIX_DYMANIC_LOAD) != -1
                || pAb.name.IndexOf("obj") != -1
                || pAb.name.IndexOf("audio") != -1
                || pAb.name.IndexOf("music") != -1)
            {
                AssetCacheManager.Instance().AddInCache(assetReq.allAssets);
            }

            if (pOnFinish != null)
            {
                pOnFinish();
            }
        }
        #region 额外资源

        /// <summary>
        /// Fetches, decodes and builds one extra bundle. A null decode result and a null bundle
        /// each log an error and stop, leaving the name in the requested list but not in the loaded
        /// dictionary.
        /// </summary>
        private IEnumerator UnzipExtraAssetBundleInDecode(string pAssetBundleName)
        {
            string path = string.Format("{0}/AssetBundle/{1}", Application.streamingAssetsPath, pAssetBundleName);
            path = StringBuilderHelper.GetPathString(new string[] { "jar:file://" + Application.dataPath + "!/assets/AssetBundle/", pAssetBundleName });

            using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(path))
            {
                yield return www.SendWebRequest();
                if (www.isDone)
                {
                    byte[] fileBytes = DecodeBytes(www.downloadHandler.data);
                    if (fileBytes != null)
                    {
                        AssetBundleCreateRequest assetReq = AssetBundle.LoadFromMemoryAsync(fileBytes);
                        yield return assetReq;
                        if (assetReq.assetBundle != null)
                        {
                            StartCoroutine(LoadExtraAsset(assetReq.assetBundle, () =>
                            {
                                // The event is dispatched before the bundle is stored, so a
                                // handler that runs during Dispatch and calls
                                // IsExtraAssetBundleLoaded sees false.
                                _dispatcher.Dispatch("AssetLoaded", pAssetBundleName);
                                m_DictExtraAssetBundle[pAssetBundleName] = assetReq.assetBundle;
                            }));
                        }
                        else
                        {
                            Debug.LogErrorFormat("UnzipExtraAssetBundle fail:{0}", pAssetBundleName);
                        }
                    }
                    else
                    {
                        Debug.LogError("fileBytes is null");
                    }
                }
                else
                {
                    Debug.LogError(www.error);
                }
            }
        }

        /// <summary>
        /// Every in-memory loader in this class passes the downloaded bytes through
        /// NativeUtil.DecodeBytes before building the bundle.
        /// </summary>
        private byte[] DecodeBytes(byte[] pOrigin)
        {
            return NativeUtil.DecodeBytes(pOrigin);
        }

        /// <summary>
        /// File-based variant of the extra loader: no request and no decoding, same completion
        /// callback.
        /// </summary>
        private IEnumerator UnzipExtraAssetBundle(string pAssetBundleName)
        {
            string path = string.Format("{0}/AssetBundle/{1}", Application.streamingAssetsPath, pAssetBundleName);

            AssetBundleCreateRequest assetReq = AssetBundle.LoadFromFileAsync(path);
            yield return assetReq;
            //抛出事件
            if (assetReq.assetBundle != null)
            {
                StartCoroutine(LoadExtraAsset(assetReq.assetBundle, () =>
                {
                    _dispatcher.Dispatch("AssetLoaded", pAssetBundleName);
                    m_DictExtraAssetBundle[pAssetBundleName] = assetReq.assetBundle;
                }));
            }
            else
            {
                Debug.LogErrorFormat("UnzipExtraAssetBundle fail:{0}", pAssetBundleName);
            }
        }

        //加载出对应内容
        private IEnumerator LoadExtraAsset(AssetBundle pAb, Action pOnFinish = null)
        {
            if (null == pAb)
            {
                Debug.LogError("AssetBundle is null ");
                yield break;
            }

            AssetBundleRequest assetReq = pAb.LoadAllAssetsAsync();
            yield return assetReq;
            // The extra cache is keyed by the bundle's own name, while this class keys its
            // dictionary by the requested name.
            AssetCacheManager.Instance().AddInExtraCache(pAb.name, assetReq.allAssets);

            if (pOnFinish != null)
            {
                pOnFinish();
            }
        }

        /// <summary>
        /// Unloads the bundle and its loaded objects but leaves the dictionary entry;
        /// UnloadSingleExtraBundle removes it.
        /// </summary>
        private void UnloadExtraAssetBundle(string pAssetBundleName)
        {
            if (m_DictExtraAssetBundle != null)
            {
                AssetBundle ab = null;
                if (m_DictExtraAssetBundle.TryGetValue(pAssetBundleName, out ab))
                {
                    ab.Unload(true);
                }
            }
        }
        #endregion

        #region 单个bundle的缓存

        /// <summary>
        /// 判断额外资源是否加载
        /// </summary>
        public bool IsExtraAssetBundleLoaded(string pAssetBundleName)
        {
            if (m_DictExtraAssetBundle != null && m_DictExtraAssetBundle.ContainsKey(pAssetBundleName))
                return true;

            return false;
        }

        /// <summary>
        /// 加载额外资源
        /// </summary>
        public void LoadExtraAssetBundle(string pAssetBundleName)
        {
            // Null or empty names are ignored.
            if (string.IsNullOrEmpty(pAssetBundleName))
            {
                return;
            }

            // Only the first request for a name starts a load; repeated calls do nothing until
            // UnloadSingleExtraBundle clears the name.
            if (m_ListTryLoadExtraBundleNames != null && !m_ListTryLoadExtraBundleNames.Contains(pAssetBundleName))
            {
                m_ListTryLoadExtraBundleNames.Add(pAssetBundleName);

                //加载资源部分修改为异步模式
                StartCoroutine(UnzipExtraAssetBundleInDecode(pAssetBundleName));
            }
        }

        /// <summary>
        /// 卸载bundle
        /// </summary>
        public void UnloadExtraRoleBundle()
        {
            // Unloads every extra bundle except the one RoleAnimManager maps to the current role's
            // ID. If that mapping gives no name, nothing is unloaded.
            if (m_DictExtraAssetBundle == null) { return; }

            string roleId = UserInfoManager.Instance()._roleInfo.RoleID;
            string curRoleBundleName = RoleAnimManager.GetInstance().GetRoleBundleName(roleId);
            if (string.IsNullOrEmpty(curRoleBundleName)) { return; }
            // Keys are copied first because UnloadSingleExtraBundle removes entries, and changing
            // a Dictionary while enumerating its keys throws InvalidOperationException.
            List<string> listBundleName = new List<string>(m_DictExtraAssetBundle.Keys.Count);
            foreach (var item in m_DictExtraAssetBundle.Keys)
            {
                if (item != curRoleBundleName)
                {
                    listBundleName.Add(item);
                }
            }

            foreach (string bundleName in listBundleName)
            {
                UnloadSingleExtraBundle(bundleName);
            }
        }
        /// <summary>
        /// 卸载单个额外bundle;
        /// </summary>
        /// <param name="pBundleName"></param>
        public void UnloadSingleExtraBundle(string pBundleName)
        {
            // Clears the cached assets, unloads the bundle, then forgets the name in both
            // collections, so a later LoadExtraAssetBundle loads it afresh.
            if (m_DictExtraAssetBundle == null || m_ListTryLoadExtraBundleNames == null) { return; }
            AssetCacheManager.Instance().ClearExtraAssetCache(pBundleName);
            UnloadExtraAssetBundle(pBundleName);
            m_DictExtraAssetBundle.Remove(pBundleName);
            m_ListTryLoadExtraBundleNames.Remove(pBundleName);
        }
        #endregion
    }
}
