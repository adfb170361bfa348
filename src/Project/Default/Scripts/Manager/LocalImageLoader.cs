/*
 * Loads pictures for UI Image and RawImage components from memory, from a disk cache under
 * persistentDataPath with one folder per EM_LocalLoaderType, or from the network, and shares one
 * persistent instance through GetInstance. Each public load call first asks AssetCacheManager for
 * the picture name, then checks the in-memory sprite and texture dictionaries, which are keyed by
 * the full URL. On a miss it registers the target and callback with ImageLoadMgr, and only the
 * first request for a URL starts a coroutine. That coroutine reads the cached file if it exists or
 * downloads it, fills the dictionaries and writes downloaded bytes to disk. UpdateLoadingImgState
 * or UpdateLoadingRawImgState then applies the result to every registered target and clears the
 * registrations. Image requests end in Sprites in the sprite dictionary and RawImage requests in
 * Texture2Ds in the texture dictionary, along parallel but separate paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;
using System;
using VELLAVO.Utils;

namespace VELLAVO.Manager
{
    public class LocalImageLoader : MonoBehaviour
    {
        #region define
        /// <summary>
        /// Upper bound for m_DictCacheTexture; AddTextureToCache evicts ten entries once the count
        /// goes above it.
        /// </summary>
        const int MAX_RAWIMG_CACHE_COUNT = 50;
        /// <summary>
        /// Upper bound for m_DictCacheSprite, enforced the same way by AddSpriteToCache.
        /// </summary>
        const int MAX_IMG_CACHE_COUNT = 100;
        /// <summary>
        /// Limit on the number of head image files on disk, passed to LocalImageDeleter after each
        /// head image download.
        /// </summary>
        const int C_MAX_HEADIMG_COUNT = 300;

        private static LocalImageLoader m_Instance;
        #endregion
        /// <summary>
        /// Creates the instance on first use: a new GameObject gets this component, Init sets the
        /// cache root, and DontDestroyOnLoad keeps the object and its in-memory caches alive across
        /// scene loads.
        /// </summary>
        public static LocalImageLoader GetInstance()
        {
            if (null == m_Instance)
            {
                var obj = new GameObject("LocalImageLoader");
                m_Instance = obj.AddComponent<LocalImageLoader>();
                m_Instance.Init();
                DontDestroyOnLoad(obj);
            }
            return m_Instance;
        }


        #region public
        /// <summary>
        /// Returns true only when the texture was applied at once from AssetCacheManager or
        /// m_DictCacheTexture. False means either bad input, where the callback has already fired
        /// with false, or an asynchronous load whose callback fires later.
        /// </summary>
        public bool LoadRawImageTexture(RawImage pImg, string pImgUrl, EM_LocalLoaderType pType, LoadRawImgCallback pCallBack=null)
        {
            try
            {
                if (null == pImg || string.IsNullOrEmpty(pImgUrl))
                {
                    if (null != pCallBack)
                    {
                        pCallBack(pImg, false);
                    }
                    return false;
                }
                // AssetCacheManager is keyed by the bare picture name, while m_DictCacheTexture is
                // keyed by the whole URL.
                string picKey = GetPictureNameByUrl(pImgUrl);
                Texture tex = AssetCacheManager.Instance().LoadTextureWithCache(picKey);
                if (null != tex)
                {
                    pImg.texture = tex;
                    if (null != pCallBack)
                    {
                        pCallBack(pImg, true);
                    }
                    return true;
                }

                //从本地图片缓存中查找
                if (null != m_DictCacheTexture && m_DictCacheTexture.ContainsKey(pImgUrl))
                {
                    pImg.texture = m_DictCacheTexture[pImgUrl];

                    if (null != pCallBack)
                    {
                        pCallBack(pImg, true);
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                // A failure during the cache lookup is only logged; control falls through to the
                // URL load below, so the caller still gets an asynchronous attempt.
                Debug.LogErrorFormat("LoadRawImageTexture | Cache failed. url:{0} ex:{1}", pImgUrl, ex);
            }

            LoadRawImageWithUrl(pImg, pImgUrl, pType, pCallBack);
            return false;
        }

        /// <summary>
        /// Same contract as LoadRawImageTexture, but for Sprites. It checks AssetCacheManager, then
        /// the sprite dictionary, then the texture dictionary, and only then starts an asynchronous
        /// load.
        /// </summary>
        public bool LoadImageTexture(Image pImg, string pImgUrl, EM_LocalLoaderType pType, LoadImgCallback pCallBack = null)
        {
            try
            {
                if (null == pImg || string.IsNullOrEmpty(pImgUrl))
                {
                    if (null != pCallBack)
                    {
                        pCallBack(pImg, false);
                    }
                    return false;
                }
                // Set before any lookup, so it applies whichever source supplies the sprite.
                pImg.preserveAspect = true;

                //从图片集合中直接取出精灵
                string picKey = GetPictureNameByUrl(pImgUrl);
                Sprite texSprite = AssetCacheManager.Instance().LoadSpriteWithCache(picKey);
                if (null != texSprite)
                {
                    pImg.sprite = texSprite;

                    if (null != pCallBack)
                    {
                        pCallBack(pImg, true);
                    }
                    return true;
                }

                //先从图片精灵缓存中查找，没有再从本地图片缓存中查找
                if (null != m_DictCacheSprite)
                {
                    Sprite tempSprite = null;
                    if (m_DictCacheSprite.TryGetValue(pImgUrl, out tempSprite))
                    {
                        // A stored null sprite counts as a miss here, so the lookup continues to
                        // the texture dictionary.
                        if (null != tempSprite)
                        {
                            pImg.sprite = tempSprite;
                            if (null != pCallBack)
                            {
                                pCallBack(pImg, true);
                            }
                            return true;
                        }
                    }
                }

                //从本地图片缓存中查找
                if (null != m_DictCacheTexture && m_DictCacheTexture.ContainsKey(pImgUrl))
                {
                    Texture2D tempTex = m_DictCacheTexture[pImgUrl];
                    // A texture cached by a RawImage load is wrapped in a full-size sprite with
                    // its pivot at the bottom-left corner. It is then stored in the sprite
                    // dictionary so the next call for this URL hits the sprite cache.
                    Sprite tempsprite = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height), new Vector2(0, 0));
                    AddSpriteToCache(pImgUrl, tempsprite);
                    pImg.sprite = tempsprite;

                    if (null != pCallBack)
                    {
                        pCallBack(pImg, true);
                    }

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("LoadImageTexture | Cache failed. url:{0} ex:{1}", pImgUrl, ex);
            }

            LoadImageWithUrl(pImg, pImgUrl, pType, pCallBack);
            return false;
        }

        /// <summary>
        /// Maps a loader type to its cache folder. For example, HeadImg gives persistentDataPath +
        /// "/ImageCache/HeadImg/". Unlisted types share OtherImg and are logged. Every result ends
        /// with a slash so a file name can be appended directly.
        /// </summary>
        public string ParseDirectoryPathWithType(EM_LocalLoaderType pType)
        {
            // Init normally sets this; the check covers an instance that was not created through
            // GetInstance.
            if (string.IsNullOrEmpty(m_PathProgram))
            {
                m_PathProgram = Application.persistentDataPath;
            }
            string result = string.Empty;
            switch(pType)
            {
                case EM_LocalLoaderType.ActivityImg:
                    result = m_PathProgram + "/ImageCache/ActivityImg/";
                    break;
                case EM_LocalLoaderType.HeadImg:
                    result = m_PathProgram + "/ImageCache/HeadImg/";
                    break;
                case EM_LocalLoaderType.ItemImg:
                    result = m_PathProgram + "/ImageCache/ItemImg/";
                    break;
                case EM_LocalLoaderType.FeedBackImg:
                    result = m_PathProgram + "/ImageCache/FeedBackImg/";
                    break;

                default:
                    result = m_PathProgram + "/ImageCache/OtherImg/";
                    Debug.LogFormat("Type has not defined:{0}", pType);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Clears only the two in-memory dictionaries. Files on disk and entries held by
        /// AssetCacheManager stay.
        /// </summary>
        public void ClearCache()
        {
            //清空纹理缓存和精灵缓存
            if (null != m_DictCacheTexture)
            {
                m_DictCacheTexture.Clear();
            }
            if (null != m_DictCacheSprite)
            {
                m_DictCacheSprite.Clear();
            }
        }

        /// <summary>
        /// Warms the caches without a target by passing a null Image. UpdateLoadingImgState skips
        /// the null target, and the sprite lands in m_DictCacheSprite for later LoadImageTexture
        /// calls.
        /// </summary>
        public void PreLoadImage(string imgUrl, EM_LocalLoaderType type)
        {
            if (string.IsNullOrEmpty(imgUrl))
            {
                return;
            }
            if (IsImageSpriteCached(imgUrl))
            {//图片已缓存
                return;
            }
            LoadImageWithUrl(null, imgUrl, type);
        }

        /// <summary>
        /// 走本地加载的方式来加载默认头像
        /// </summary>
        /// <param name="sex">0是女,1是男</param>
        /// <param name="img"></param>
        /// <returns></returns>
		public Sprite LoadDefaultHeadImage(string sex, Image img = null)
        {
            // "0" selects the female picture; any other value, including null, selects the male
            // one.
            string pictureName = ("0" == sex ? "Head_default_female" : "Head_default_male");
            Sprite tex = AssetCacheManager.Instance().LoadSpriteWithCache(pictureName);
            if (null != img && null != tex)
            {
                img.sprite = tex;
            }

            // May return null when AssetCacheManager has no such sprite; in that case img is left
            // untouched.
            return tex;
        }

        /// <summary>
        /// 判断图片是否已经被缓存
        /// </summary>
        /// <param name="imgUrl"></param>
        /// <returns></returns>
        public bool IsImageSpriteCached(string imgUrl)
        {
            if (string.IsNullOrEmpty(imgUrl))
            {
                return false;
            }

            //从图片集合中直接取出精灵
            string picKey = GetPictureNameByUrl(imgUrl);
            Sprite picSprite = AssetCacheManager.Instance().LoadSpriteWithCache(picKey);
            if (null != picSprite)
            {
                return true;
            }

            //先从图片精灵缓存中查找
            if (null != m_DictCacheSprite)
            {
                if (m_DictCacheSprite.ContainsKey(imgUrl))
                {
                    return true;
                }
            }

            return (null != m_DictCacheTexture && m_DictCacheTexture.ContainsKey(imgUrl));
        }

        #endregion

        #region 业务公用代码

        /// <summary>
        /// 根据奖励类型，生成道具Sprite的Key
        /// </summary>
        /// <param name="type">类型，商品表（shop_list）字段reward_type，见RewardType</param>
        /// <param name="imgId">对应表（shop_item）字段\reward_content中img节点值</param>
        /// <returns></returns>
        public static string GetSpiriteNameByRewardType(string type, string imgId)
        {
            if (string.IsNullOrEmpty(imgId))
            {
                return "";
            }
            string textureKey = "";
            switch (type)
            {
                case "1":
                    textureKey = "ChipPile";
                    break;
                case "2":
                    textureKey = "DiamondPile";
                    break;
                case "3":
                    textureKey = "SmallRole";
                    break;
                case "9":
                    textureKey = "Prop";
                    break;
                case "5":
                    textureKey = "Bean";
                    break;
                default:
                    break;
            }
            if (string.IsNullOrEmpty(textureKey))
            {
                return "";
            }
            int id = 0;
            int.TryParse(imgId, out id);
            if(id<0)
            {
                return "";
            }
            return string.Format("{0}{1}", textureKey, id - 1000);
        }

        public static string GetPictureNameByUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogError("GetPictureNameByUrl 参数url IsNullOrEmpty");
                return null;
            }
            string[] fileName = url.Split('/');
            // Split always returns at least one element, so both indexes are in range for any
            // non-empty url. A url ending in '/' yields an empty name.
            string pictureName = fileName[fileName.Length - 1].Split('.')[0];
            return pictureName;
        }

        #endregion

        #region Img Sprite Texture管理

        /// <summary>
        /// Sprite-side loader. It registers every request, but only the first request for a URL
        /// decides between the disk cache and the network.
        /// </summary>
        void LoadImageWithUrl(Image pTargetImage, string pImgUrl, EM_LocalLoaderType pType, LoadImgCallback callback = null)
        {
            try
            {
                if (string.IsNullOrEmpty(pImgUrl))
                {
                    if (null != callback)
                    {
                        callback(pTargetImage, false);
                    }
                    return;
                }
                // Must be read before AddImageInfo; checking afterwards would see this request's
                // own registration and never start a load.
                bool isLoading = ImageLoadMgr.GetInstance().IsImageLoading(pImgUrl);
                //将加载图片节点来源推送入消息队列缓存
                ImageLoadMgr.GetInstance().AddImageInfo(pImgUrl, pTargetImage, callback);
                if (isLoading)
                {
                    return;
                }

                //检查图片缓存是否存在
                string imageCachePath = ParseDirectoryPathWithType(pType);
                string localImageFileName = GetFileNameByUrl(pImgUrl);
                var filePath = StringBuilderHelper.GetPathString(imageCachePath, localImageFileName);
                // The file name is the sanitized URL, so a URL that was downloaded once before is
                // read from disk instead of the network.
                if (File.Exists(filePath))
                {
                    //这里算是同步加载了，可以进行纹理读取，但仍使用协程去读取缓存

                    LoadImageInStore(pTargetImage, pImgUrl, pType, callback);
                }
                else
                {
                    LoadImageInNet(pTargetImage, pImgUrl, pType, callback);
                }

            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("LoadImageWithUrl failed.url:{0},ex:{1}", pImgUrl, ex);
                // Drops the registrations added above for this URL; their callbacks are not
                // invoked on this path.
                ImageLoadMgr.GetInstance().RemoveImageInfos(pImgUrl);
            }
        }
        /// <summary>
        /// Reads the cached file in a coroutine and reports the result to every request registered
        /// for the URL, not only to pTargetImage.
        /// </summary>
        void LoadImageInStore(Image pTargetImage, string pImgUrl, EM_LocalLoaderType pType, LoadImgCallback callback = null)
        {
            string imageCachePath = ParseDirectoryPathWithType(pType);
            string localImageFileName = GetFileNameByUrl(pImgUrl);

            // Activity images do not refresh their access time, so this read does not renew their
            // age in the disk cache.
            bool pNeedSetAccessTime = (pType != EM_LocalLoaderType.ActivityImg);
            StartCoroutine(LoadLocalImage_i(localImageFileName, imageCachePath, pNeedSetAccessTime, (Texture2D texture) =>
            {
                try
                {
                    if (texture != null)
                    {
                        Sprite picSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                        // Only the sprite dictionary is filled here; the texture dictionary is
                        // left for RawImage loads.
                        AddSpriteToCache(pImgUrl, picSprite);

                        UpdateLoadingImgState(pImgUrl, true, picSprite);
                    }
                    else
                    {
                        UpdateLoadingImgState(pImgUrl, false, null);
                        Debug.Log("LoadImageInStore Failed:texture is null");
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogErrorFormat("LoadImageInStore-DownloadImage callback exception. url: {0}  | ex: {1}", pImgUrl, e);
                    ImageLoadMgr.GetInstance().RemoveImageInfos(pImgUrl);
                }
            }));
        }

        /// <summary>
        /// Downloads the image, caches the sprite, saves the raw bytes to the type's folder, and
        /// then notifies the waiting requests.
        /// </summary>
        void LoadImageInNet(Image pTargetImage, string pImgUrl, EM_LocalLoaderType pType, LoadImgCallback callback = null)
        {
            StartCoroutine(DownloadImage(GetIntactUrl(pImgUrl), (Texture2D texture, byte[] bytes) =>
            {
                try
                {
                    if (null != texture)
                    {
                        Sprite picSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
                        AddSpriteToCache(pImgUrl, picSprite);
                        string imageCachePath = ParseDirectoryPathWithType(pType);
                        // Stores the bytes exactly as downloaded, so a later LoadImageInStore
                        // decodes the same encoded file.
                        SaveTextureInStore(imageCachePath, pImgUrl, bytes);

                        // Runs after the save, so the file just written is included in the count
                        // that LocalImageDeleter checks.
                        CheckIfNeedDelFileOverLimit(pType);
                        UpdateLoadingImgState(pImgUrl, true, picSprite);
                    }
                    else
                    {
                        UpdateLoadingImgState(pImgUrl, false, null);
                        Debug.Log("LoadImageInNet Failed:texture is null");
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogErrorFormat("LoadImageInNet-DownloadImage callback exception. url: {0}  | ex: {1}", pImgUrl, e);
                    ImageLoadMgr.GetInstance().RemoveImageInfos(pImgUrl);
                }
            }));
        }

        /// <summary>
        /// Applies one load result to every Image and callback registered for pUrl. On failure the
        /// targets keep their current sprite and only the callbacks hear about it.
        /// </summary>
        void UpdateLoadingImgState(string pUrl, bool loadSuccess, Sprite pSprite)
        {
            List<ImageLoadInfo> lst = ImageLoadMgr.GetInstance().GetLoadingImageNodes(pUrl);
            if (null != lst)
            {
                foreach (var item in lst)
                {
                    // Each entry has its own try, so one throwing callback does not stop the
                    // others from being notified.
                    try
                    {
                        Image pTargetImage = item.m_imgNode;
                        LoadImgCallback callback = item.m_callback;
                        if (loadSuccess)
                        {
                            if (null != pTargetImage)
                            {
                                pTargetImage.sprite = pSprite;
                            }
                            if (null != callback)
                            {
                                callback(pTargetImage, true);
                            }
                        }
                        else
                        {
                            if (null != callback)
                            {
                                callback(pTargetImage, false);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogErrorFormat("UpdateLoadingImgState callback failed.url:{0},ex:{1}", pUrl, ex);
                    }
                }
            }
            // Runs even when no list was found, so the URL is always cleared from ImageLoadMgr
            // once a result arrives.
            ImageLoadMgr.GetInstance().RemoveImageInfos(pUrl);
        }

        #endregion

        #region RawImage Texture 管理
        /// <summary>
        /// RawImage counterpart of LoadImageWithUrl. Unlike that method, it rejects a null target
        /// up front, so it cannot be used for preloading.
        /// </summary>
        void LoadRawImageWithUrl(RawImage pTargetRawImage, string pImgUrl, EM_LocalLoaderType pType, LoadRawImgCallback callback = null)
        {
            if (string.IsNullOrEmpty(pImgUrl) || pTargetRawImage == null)
            {
                if (null != callback)
                {
                    callback(pTargetRawImage, false);
                }
                return;
            }
            try
            {
                // Checked before registering for the same reason as in LoadImageWithUrl:
                // registering first would make every request look like a duplicate.
                bool isLoading = ImageLoadMgr.GetInstance().IsRawImageLoading(pImgUrl);
                //将加载图片节点来源推送入消息队列缓存
                ImageLoadMgr.GetInstance().AddRawImageInfo(pImgUrl, pTargetRawImage, callback);
                if (isLoading)
                {
                    return;
                }

                //检查图片缓存是否存在
                string imageCachePath = ParseDirectoryPathWithType(pType);
                string localImageFileName = GetFileNameByUrl(pImgUrl);
                var filePath = StringBuilderHelper.GetPathString(imageCachePath, localImageFileName);
                if (File.Exists(filePath))
                {
                    //这里算是同步加载了，可以进行纹理读取，但仍使用协程去读取缓存
                    LoadRawImageInStore(pTargetRawImage, pImgUrl, pType, callback);
                }
                else
                {
                    LoadRawImageInNet(pTargetRawImage, pImgUrl, pType, callback);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("LoadRawImageWithUrl failed.url:{0},ex:{1}", pImgUrl, ex);
                // Clears the RawImage registrations for this URL without invoking their callbacks.
                ImageLoadMgr.GetInstance().RemoveRawImageInfos(pImgUrl);
            }
        }

        void LoadRawImageInStore(RawImage pTargetRawImage, string pImgUrl, EM_LocalLoaderType pType, LoadRawImgCallback callback = null)
        {
            string imageCachePath = ParseDirectoryPathWithType(pType);
            string localImageFileName = GetFileNameByUrl(pImgUrl);

            // Same access-time rule as LoadImageInStore: activity images are excluded.
            bool pNeedSetAccessTime = (pType != EM_LocalLoaderType.ActivityImg);
            StartCoroutine(LoadLocalImage_i(localImageFileName, imageCachePath, pNeedSetAccessTime, (Texture2D texture) =>
            {
                try
                {
                    if (null != texture)
                    {
                        // The decoded texture goes into m_DictCacheTexture, which later serves
                        // both RawImage hits and sprite creation in LoadImageTexture.
                        AddTextureToCache(pImgUrl, texture);
                        UpdateLoadingRawImgState(pImgUrl, true, texture);
                    }
                    else
                    {
                        UpdateLoadingRawImgState(pImgUrl, false, texture);
                        Debug.Log("LoadImageInStore Failed:texture is null");
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogErrorFormat("LoadRawImageInStore-LoadLocalImage_i callback exception. url: {0}  | ex: {1}", pImgUrl, e);
                    ImageLoadMgr.GetInstance().RemoveRawImageInfos(pImgUrl);
                }
            }));
        }

        void LoadRawImageInNet(RawImage pTargetRawImage, string pImgUrl, EM_LocalLoaderType pType, LoadRawImgCallback callback = null)
        {
            StartCoroutine(DownloadImage(GetIntactUrl(pImgUrl), (Texture2D texture, byte[] bytes) =>
            {
                try
                {
                    if (null != texture)
                    {
                        AddTextureToCache(pImgUrl, texture);
                        string imageCachePath = ParseDirectoryPathWithType(pType);
                        // Same on-disk format as the sprite path, so either kind of request can
                        // later read the file the other one saved.
                        SaveTextureInStore(imageCachePath, pImgUrl, bytes);

                        UpdateLoadingRawImgState(pImgUrl, true, texture);
                    }
                    else
                    {
                        UpdateLoadingRawImgState(pImgUrl, false, texture);
                        Debug.Log("LoadImageInNet Failed:texture is null");
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogErrorFormat("LoadRawImageInNet-DownloadImage callback exception. url: {0}  | ex: {1}", pImgUrl, e);
                    ImageLoadMgr.GetInstance().RemoveRawImageInfos(pImgUrl);
                }
            }));
        }

        /// <summary>
        /// Assigns the texture to every registered RawImage on success and reports failure through
        /// the callbacks otherwise. It then always clears the URL's registrations.
        /// </summary>
        void UpdateLoadingRawImgState(string pUrl, bool loadSuccess, Texture2D pTex)
        {
            List<RawImageLoadInfo> lst = ImageLoadMgr.GetInstance().GetLoadingRawImageNodes(pUrl);
            if (null != lst)
            {
                foreach (var item in lst)
                {

                    try
                    {
                        RawImage pTargetImage = item.m_RawImgNode;
                        LoadRawImgCallback callback = item.m_Callback;
                        if (loadSuccess)
                        {
                            if (null != pTargetImage)
                            {
                                pTargetImage.texture = pTex;
                            }
                            if (null != callback)
                            {
                                callback(pTargetImage, true);
                            }
                        }
                        else
                        {
                            if (null != callback)
                            {
                                callback(pTargetImage, false);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogErrorFormat("UpdateLoadingRawImgState callback failed.url:{0},ex:{1}", pUrl, ex);
                    }
                }
            }
            ImageLoadMgr.GetInstance().RemoveRawImageInfos(pUrl);
        }
        #endregion

        /// <summary>
        /// Called once from GetInstance before the instance is returned.
        /// </summary>
        void Init()
        {
            m_PathProgram = Application.persistentDataPath;
        }

        #region private
        /// <summary>
        /// Coroutine that decodes a cached file through UnityWebRequestTexture. It always calls
        /// back exactly once, with null when the request reports an error.
        /// </summary>
        IEnumerator LoadLocalImage_i(string localImageFileName, string imageCachePath, bool pNeedSetAccessTime, Action<Texture2D> callback)
        {
            //检查图片缓存是否存在
            var filePath = StringBuilderHelper.GetPathString(imageCachePath, localImageFileName);
            // The existence check keeps SetLastAccessTime from throwing on a file that has already
            // been deleted; the load below then simply fails.
            if (pNeedSetAccessTime && File.Exists(filePath))
            {
                // the cache keeps what is used: its age (LocalImageDeleter) counts from the last access
                File.SetLastAccessTime(filePath, DateTime.Now);
            }
            //由于只有线程中才能使用File的操作，而Texture的支持却完全相反。所以这里是在同一线程中使用File和Texture的一种折中方式
            //存在一种问题，就是如果某个设备的缓冲比较小，这两步操作之间有可能此文件被清楚掉了，具体的情况只有在用的时候才能考察
            filePath = StringBuilderHelper.GetPathString("file:///",filePath);
            UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(filePath);
            try
            {
                // The yield sits inside try/finally, which C# allows in an iterator, so Dispose
                // runs after the request completes.
                yield return webRequest.SendWebRequest();

                if (webRequest.isDone && string.IsNullOrEmpty(webRequest.error))
                {
                    var _texture = DownloadHandlerTexture.GetContent(webRequest);

                    try
                    {
                        // Callback errors are caught separately so they are logged as callback
                        // failures rather than as load failures.
                        callback?.Invoke(_texture);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogErrorFormat("LoadLocalImage_i callback failed. url:{0}, ex:{1}", localImageFileName, ex);
                    }
                }
                else
                {
                    try
                    {
                        callback?.Invoke(null);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogErrorFormat("LoadLocalImage_i failed and callback failed. url:{0}, ex:{1}", localImageFileName, ex);
                    }
                }
            }
            finally
            {
                webRequest.Dispose();
            }
            webRequest = null;
        }

        /// <summary>
        /// timeout is in seconds. On success the callback receives both the decoded texture and the
        /// raw bytes. On any error, or on an exception while reading the result, it receives nulls.
        /// </summary>
        IEnumerator DownloadImage(string url, Action<Texture2D, byte[]> callback, int timeout = 15)
        {
            UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(url);
            webRequest.timeout = timeout;
            // Kept outside the try because C# forbids yield return inside a try block that has a
            // catch clause.
            yield return webRequest.SendWebRequest();
            try
            {
                if (null != webRequest && string.IsNullOrEmpty(webRequest.error))
                {
                    var _texture = DownloadHandlerTexture.GetContent(webRequest);
                    // The raw response bytes are handed on so the caller can write the original
                    // encoded file to disk.
                    var bytes = webRequest.downloadHandler.data;
                    callback?.Invoke(_texture, bytes);
                }
                else
                {
                    var err = webRequest != null ? webRequest.error : "webRequest is null";
                    Debug.LogErrorFormat("LocalImageLoader | DownloadImage failed. err:{0}， url:{1}", err, url);
                    callback?.Invoke(null, null);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("DownloadImage exception. url: {0}  | ex: {1}", url, ex.ToString());
                callback?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Writes downloaded bytes under a name derived from the URL, creating the folder on first
        /// use. Null bytes skip the write entirely.
        /// </summary>
        void SaveTextureInStore(string pDirectory, string pUrl, byte[] bytes)
        {
            string fp = StringBuilderHelper.GetPathString(pDirectory ,GetFileNameByUrl(pUrl));
            if (null != bytes && !string.IsNullOrEmpty(fp))
            {
                try
                {
                    if (!Directory.Exists(pDirectory))
                    {
                        Directory.CreateDirectory(pDirectory);
                    }
                    File.WriteAllBytes(fp, bytes);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    // A partially written file is removed. Otherwise File.Exists in the load
                    // methods would later send requests to a broken file instead of the network.
                    if (File.Exists(fp))
                    {
                        File.Delete(fp);
                    }
                }
            }
        }

        /// <summary>
        /// 头像缓存超出数量时，异步删除超出部分的图片文件
        /// </summary>
        void CheckIfNeedDelFileOverLimit(EM_LocalLoaderType pType)
        {
            // Only head images have a file-count limit; other types are never trimmed here.
            if (pType == EM_LocalLoaderType.HeadImg)
            {
                LocalImageDeleter.AsyncDeleteCacheImgFileAccordingOutLimit(EM_LocalLoaderType.HeadImg, C_MAX_HEADIMG_COUNT);
            }
        }

        string GetIntactUrl(string url)
        {
            // Any URL containing "http" is used as-is. Anything else, for example "123.png", is
            // appended to the host returned by WWWManager.
            if (url.Contains("http"))
            {
                return url;
            }
            else
            {
                //url默认只返回图片ID即可，完整地址需用BaseUrl拼接
                return WWWManager.Instance().GetImageGetHost() + url;
            }
        }

        string GetFileNameByUrl(string pUrl)
        {
            if (!string.IsNullOrEmpty(pUrl))
            {
                return pUrl.Replace("/", "-").Replace(":", "-").Replace("?", "-").Replace("=", "-").Replace("&", "-");
            }
            return string.Empty;
        }
        #endregion

        ///持有下载下来的Texture，用于更换RawImage的纹理
        void AddTextureToCache(string key, Texture2D texture)
        {
            //以下操作比较耗时，如果频繁在线程调用，可适当优化，但暂时没出现内存溢出问题
            if (null == m_DictCacheTexture)
            {
                // Created on first insert with the limit as its initial capacity.
                m_DictCacheTexture = new Dictionary<string, Texture2D>(MAX_RAWIMG_CACHE_COUNT);
            }
            //超出限制，移除10
            if (m_DictCacheTexture.Count > MAX_RAWIMG_CACHE_COUNT)
            {
                // Dictionary enumeration order is not defined, so the ten removed keys are
                // whichever the enumerator yields first. Keys are collected into a list first
                // because removing while enumerating would invalidate the enumerator.
                var e = m_DictCacheTexture.Keys.GetEnumerator();
                var lst = new List<string>();
                int count = 0;
                while (e.MoveNext() && count < 10)
                {
                    count++;
                    lst.Add(e.Current);
                }
                for (int i = 0; i < lst.Count; i++)
                {
                    m_DictCacheTexture.Remove(lst[i]);
                }
            }
            // The indexer overwrites an existing key instead of throwing, so reloading the same
            // URL replaces the stored texture.
            m_DictCacheTexture[key] = texture;
        }

        ///持有下载下来的Sprite，下次使用可直接更换
        void AddSpriteToCache(string key, Sprite texture)
        {
            //把下载下来的图片添加到缓存中
            if (null == m_DictCacheSprite)
            {
                m_DictCacheSprite = new Dictionary<string, Sprite>(MAX_IMG_CACHE_COUNT);
            }
            //超出限制，移除10
            if (m_DictCacheSprite.Count > MAX_IMG_CACHE_COUNT)
            {
                var e = m_DictCacheSprite.Keys.GetEnumerator();
                var lst = new List<string>();
                int count = 0;
                while (e.MoveNext() && count < 10)
                {
                    count++;
                    lst.Add(e.Current);
                }
                for (int i = 0; i < lst.Count; i++)
                {
                    m_DictCacheSprite.Remove(lst[i]);
                }
            }
            m_DictCacheSprite[key] = texture;
        }

        /// <summary>
        /// Root folder for the disk cache, filled from persistentDataPath by Init or lazily by
        /// ParseDirectoryPathWithType.
        /// </summary>
        private string m_PathProgram = string.Empty;
        /// <summary>
        /// Keyed by full URL and created lazily, so every reader checks it for null first.
        /// </summary>
        Dictionary<string, Texture2D> m_DictCacheTexture = null;
        /// <summary>
        /// Keyed by full URL; it holds sprites from both disk and network loads and sprites built
        /// from cached textures.
        /// </summary>
        Dictionary<string, Sprite> m_DictCacheSprite = null;
    }
}
