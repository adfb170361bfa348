/*
 * Keeps loaded Unity assets in memory, keyed by asset name, so a later request by path returns the
 * object already loaded. Callers pass arrays of loaded objects to AddInCache, which sorts them by
 * runtime type into separate GameObject, Sprite, Texture and AudioClip maps. They can instead pass
 * them to AddInExtraCache, which keeps only GameObjects and also records their names per bundle so
 * ClearExtraAssetCache can drop one bundle's entries together. Every lookup strips the path up to
 * the last '/' and matches the remaining name, and a GameObject lookup falls back to the extra map
 * when the main one misses. One instance registers itself in Awake and survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


// A script that cache all externally loaded resources, including GameObject,Sprite and AudioClip
namespace VELLAVO.Manager
{
    public class AssetCacheManager : MonoBehaviour
    {
        // 每次額外加載的Asset數量 - 防呆
        private const int C_MAX_PER_EXTRA_ASSET = 20;
        
        private static AssetCacheManager _instance;

        // 額外加載的AssetDic
        private Dictionary<string, GameObject> m_DictCacheExtraObj = new Dictionary<string, GameObject>();

        // 大廳解压更新出来的包 <BundleName, <AssetName>>
        private Dictionary<string, List<string>> m_DictExtraAssetNameList = new Dictionary<string, List<string>>();

        // 需要缓存的AssetDic
        private Dictionary<string, GameObject> _cachedGameObject = new Dictionary<string, GameObject>();
        /// <summary>
        /// Like the GameObject map above, these maps are keyed by the object's bare name with no
        /// path, and the first object added under a name stays until RemoveInCache drops it.
        /// </summary>
        private Dictionary<string, Sprite> _cachedSprite = new Dictionary<string, Sprite>();
        private Dictionary<string, Texture> _cachedTexture = new Dictionary<string, Texture>();
        private Dictionary<string, AudioClip> _cachedAudio = new Dictionary<string, AudioClip>();

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                // A second copy destroys its whole GameObject and returns before
                // DontDestroyOnLoad, leaving the first instance and its caches in place.
                Destroy(gameObject);

                return;
            }

            DontDestroyOnLoad(gameObject);

           
        }

        /// <summary>
        /// Always returns false; no platform or editor check is made.
        /// </summary>
        public static bool IsInEditorMode()
        {
            return false;
        }

        /// <summary>
        /// Set only by Awake on a scene object carrying this component; nothing here creates one,
        /// so this returns null until such an object has woken.
        /// </summary>
        public static AssetCacheManager Instance()
        {
            return _instance;
        }



        #region -- for Load Asset from cache -- // for common Asset
        public AudioClip LoadAudioClipWithCache(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) return null;

            try
            {
                // Takes the text after the last '/', or the whole name when there is no slash:
                // "ui/click" gives index 3 and key "click". LastIndexOf returns -1 without a
                // slash, so the index is never negative. The upper check returns null for a path
                // ending in '/' or leaving one character after it, as in "ui/a", where 3 >= 3.
                int assetIdx = assetName.LastIndexOf("/") + 1;
                if (assetIdx < 0 || assetIdx >= assetName.Length - 1) return null;

                string assetNameClean = assetName.Substring(assetIdx);
                AudioClip clip = null;
                // TryGetValue leaves clip null on a miss, so an uncached name returns null instead
                // of throwing.
                _cachedAudio.TryGetValue(assetNameClean, out clip);
                return clip;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into a null result, so callers see the same
                // null for a failure as for a miss.
                UnityEngine.Debug.LogErrorFormat("LoadAudioClipWithCache failed.{0}", e);
                return null;
            }
        }

        /// <summary>
        /// Checks the main GameObject map first, then passes the full path, not the stripped name,
        /// to LoadExtraObjWithAsset. A name cached both ways resolves to the AddInCache copy.
        /// </summary>
        public GameObject LoadGameObjectWithCache(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) return null;

            try
            {
                int assetIdx = assetName.LastIndexOf("/") + 1;
                if (assetIdx < 0 || assetIdx >= assetName.Length - 1) return null;

                string assetNameClean = assetName.Substring(assetIdx);
                GameObject Object = null;
                if (_cachedGameObject.TryGetValue(assetNameClean, out Object))
                {
                    return Object;
                }

                // 去額外加載的cache內找
                return LoadExtraObjWithAsset(assetName);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("LoadGameObjectWithCache failed.{0}", e);
                return null;
            }
        }

        public Sprite LoadSpriteWithCache(string assetName)
        {
            if (string.IsNullOrEmpty(assetName)) return null;

            try
            {
                Sprite sprite = null;
                int assetIdx = assetName.LastIndexOf("/") + 1;
                // Same parsing rule as LoadAudioClipWithCache, written as a positive range check:
                // an out-of-range path skips the lookup and returns the still-null sprite.
                if (assetIdx >= 0 && assetIdx < assetName.Length - 1)
                {
                    string assetNameClean = assetName.Substring(assetIdx);
                    _cachedSprite.TryGetValue(assetNameClean, out sprite);
                }
                return sprite;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("LoadSpriteWithCache failed.{0}", e);
                return null;
            }
        }

        /// <summary>
        /// Same rule as the sprite lookup; only objects that AddInCache routed as Texture are found
        /// here.
        /// </summary>
        public Texture LoadTextureWithCache(string assetName)
        {
            Texture texture = null;
            if (string.IsNullOrEmpty(assetName)) return null;

            try
            {
                int assetIdx = assetName.LastIndexOf("/") + 1;
                if (assetIdx >= 0 && assetIdx < assetName.Length - 1)
                {
                    string assetNameClean = assetName.Substring(assetIdx);
                    _cachedTexture.TryGetValue(assetNameClean, out texture);
                }
                return texture;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogErrorFormat("LoadTextureWithCache failed.{0}", e);
                return null;
            }
        }

        /// <summary>
        /// Routes each element by its runtime type. Null entries and objects of any other type fail
        /// every is-test and are skipped.
        /// </summary>
        public void AddInCache(UnityEngine.Object[] allAsts)
        {
            if (allAsts == null)
            {
                return;
            }

            for (int i = 0; i < allAsts.Length; ++i)
            {
                UnityEngine.Object astObj = allAsts[i];
                if (astObj is GameObject)
                {
                    AddObjInCache(astObj);
                }
                else if(astObj is Sprite)
                {
                    AddSpriteInCache(astObj);
                }
                else if(astObj is Texture)
                {
                    AddTextureInCache(astObj);
                }
                else if(astObj is AudioClip)
                {
                    AddAudioClipInCache(astObj);
                }
            }
        }

        public void AddObjInCache(UnityEngine.Object o)
        {
            if (o == null)
            {
                return;
            }

            // The first object wins: a later object with the same name is ignored, so the earlier
            // reference stays cached.
            if (!_cachedGameObject.ContainsKey(o.name))
            {
                _cachedGameObject[o.name] = o as GameObject;
            }
        }


        public void AddSpriteInCache(UnityEngine.Object o)
        {
            if (o == null)
            {
                return;
            }

            if (!_cachedSprite.ContainsKey(o.name))
            {
                _cachedSprite[o.name] = o as Sprite;
            }
        }

        public void AddTextureInCache(UnityEngine.Object o)
        {
            if (o == null)
            {
                return;
            }

            if (!_cachedTexture.ContainsKey(o.name))
            {
                _cachedTexture[o.name] = o as Texture;
            }
        }

        public void AddAudioClipInCache(UnityEngine.Object o)
        {
            if (o == null)
            {
                return;
            }

            if (!_cachedAudio.ContainsKey(o.name))
            {
                _cachedAudio[o.name] = o as AudioClip;
            }
        }

        /// <summary>
        /// Removes the name from the first map that holds it, checked in the order GameObject,
        /// Sprite, Texture, AudioClip. If the same name sits in two maps, one call removes only the
        /// earlier one. The argument must be the bare asset name used as the key, not a path, and a
        /// null name throws ArgumentNullException from Dictionary.
        /// </summary>
        public void RemoveInCache(string pAssetName)
        {
            if (_cachedGameObject.ContainsKey(pAssetName))
            {
                _cachedGameObject.Remove(pAssetName);
            }
            else if(_cachedSprite.ContainsKey(pAssetName))
            {
                _cachedSprite.Remove(pAssetName);
            }
            else if (_cachedTexture.ContainsKey(pAssetName))
            {
                _cachedTexture.Remove(pAssetName);
            }
            else if (_cachedAudio.ContainsKey(pAssetName))
            {
                _cachedAudio.Remove(pAssetName);
            }
        }

        /// <summary>
        /// 将非様式/外部加载的AssetBundle存起来
        /// </summary>
        /// <param name="pBundleName"></param>
        /// <param name="allAsts"></param>
        public void AddInExtraCache(string pBundleName, UnityEngine.Object[] allAsts)
        {
            // A null array does nothing.
            if (allAsts == null)
            {
                return;
            }

            for (int i = 0; i < allAsts.Length; ++i)
            {
                UnityEngine.Object astObj = allAsts[i];
                
                // Only GameObjects are stored in the extra cache; other asset types in the array
                // are ignored.
                if (astObj is GameObject)
                {
                    // 存储 AssetName
                    if (!m_DictCacheExtraObj.ContainsKey(astObj.name))
                    {
                        // The object is kept only if no bundle has already stored this name.
                        m_DictCacheExtraObj[astObj.name] = astObj as GameObject;
                    }

                    // 以BundleName为基准, 存储AssetNameList
                    if (!m_DictExtraAssetNameList.ContainsKey(pBundleName))
                    {
                        // The constant is only the list's starting capacity; the list grows past
                        // 20 names when a bundle has more.
                        m_DictExtraAssetNameList[pBundleName] = new List<string>(C_MAX_PER_EXTRA_ASSET);
                    }

                    // The name is appended even when the map already held it from another bundle
                    // or from an earlier call. A list can therefore carry duplicates, and clearing
                    // any bundle that listed a name removes the shared entry.
                    m_DictExtraAssetNameList[pBundleName].Add(astObj.name);
                }
            }
        }


        /// <summary>
        /// 清除 额外的Object和Sprite的Cache (非打开游戏的AssetBundle -> 包括allpackage和大厅oasis下的action)
        /// </summary>
        public void ClearExtraAssetCache(string pBundleName)
        {
            if (m_DictExtraAssetNameList != null)
            {
                List<string> pAssetNameList = null;
                // An unknown bundle name does nothing.
                if (m_DictExtraAssetNameList.TryGetValue(pBundleName, out pAssetNameList))
                {
                    for (int i = 0; i < pAssetNameList.Count; ++i)
                    {
                        if (m_DictCacheExtraObj.ContainsKey(pAssetNameList[i]))
                        {
                            m_DictCacheExtraObj.Remove(pAssetNameList[i]);
                        }
                    }

                    // The bundle's key stays with an empty list, so a later AddInExtraCache for
                    // that bundle reuses it.
                    pAssetNameList.Clear();
                }
            }
        }

        /// <summary>
        /// 加载 额外的Object和Sprite通过Cache (非打开游戏的AssetBundle -> 包括allpackage和大厅oasis下的action)
        /// </summary>
        private GameObject LoadExtraObjWithAsset(string pAssetName)
        {
            GameObject pGameObj = null;

            if (m_DictCacheExtraObj != null)
            {
                // Re-derives the bare name from the full path with the same index rule as the
                // public lookups.
                int pAssetIdx = pAssetName.LastIndexOf("/") + 1;
                if (pAssetIdx >= 0 && pAssetIdx < pAssetName.Length - 1)
                {
                    string pAssetNameClean = pAssetName.Substring(pAssetIdx);
                    if (!string.IsNullOrEmpty(pAssetNameClean))
                    {
                        m_DictCacheExtraObj.TryGetValue(pAssetNameClean, out pGameObj);
                    }
                }
            }

            return pGameObj;
        }

        #endregion
    }
}
