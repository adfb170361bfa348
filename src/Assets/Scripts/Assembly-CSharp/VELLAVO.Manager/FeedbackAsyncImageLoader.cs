/*
 * Loads, uploads and caches images for feedback chat, keeping the files under an
 * ImageCache/FeedBackImg folder in the app's persistent data. ShareInstance lazily creates that
 * folder and a single component on a GameObject kept across scene loads, and the loading and
 * uploading coroutines run on that component. Two caches work side by side. One is an in-memory
 * name-to-Sprite dictionary holding at most five entries, filled by AsyncLoadLocalImage and read
 * by both loading and uploading. The other is a list of file names persisted in PlayerPrefs as
 * JSON, also capped at five, whose overflow deletes the oldest files from disk.
 * bNeedGetTextureFromNetwork reports a name as locally available only after
 * SaveFeedbackImageCacheName has recorded it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using VELLAVO.Utils;
using VELLAVO.Common;
using VELLAVO.Views;

namespace VELLAVO.Manager
{
    ///异步加载图片 为了给客服聊天用而定制的加载器
    ///继承自Network，全局dontdestroy
    public class FeedbackAsyncImageLoader : NetworkMediator
    {
        /// <summary>
        /// Ends with a slash, so file names are appended directly; ShareInstance creates this
        /// directory on its first call.
        /// </summary>
        public static string imageCachePath = StringBuilderHelper.GetPathString(new string[]{Application.persistentDataPath, "/ImageCache/FeedBackImg/"});

        private static FeedbackAsyncImageLoader _instance = null;

        private const string FeedbackTextureCacheNameKey = "FeedbackImageCacheName";
        /// <summary>
        /// In-memory sprites keyed by local file name; AddSpriteToLocalCache keeps this at five
        /// entries or fewer, and UploadImage_i reuses a sprite's texture from here instead of
        /// re-reading the file.
        /// </summary>
        private Dictionary<string, Sprite> _cachedFeedbackLocalSprite = new Dictionary<string, Sprite>();
        /// <summary>
        /// File names in the order they were saved, oldest first; it mirrors the JSON stored under
        /// FeedbackTextureCacheNameKey and is filled from it lazily by
        /// _initFeedbackImageCacheNameList.
        /// </summary>
        public List<string> _cachedFeedbackTextureNameList = new List<string>();
        /// <summary>
        /// Cap for the persisted name list only; the sprite dictionary uses its own literal 5 in
        /// AddSpriteToLocalCache.
        /// </summary>
        private const int _cachedFeedbackTextureMaxCount = 5;

        public static FeedbackAsyncImageLoader ShareInstance()
        {
            // The first call also creates the cache folder, so it exists before any load or save;
            // later calls return the same component.
            if (null == _instance)
            {
                #region 创建本地目录
                if (!Directory.Exists(imageCachePath))
                {
                    Directory.CreateDirectory(imageCachePath);
                }
                #endregion

                GameObject ownerObj = new GameObject("FeedbackAsyncImageLoader");
                _instance = ownerObj.AddComponent<FeedbackAsyncImageLoader>();

                // Keeps the component, and any coroutine running on it, alive across scene loads.
                GameObject.DontDestroyOnLoad(ownerObj);
            }
            return _instance;
        }

        public void SaveFeedbackImageCacheName(string imgCacheName)
        {
            if (string.IsNullOrEmpty(imgCacheName))
            {
                return;
            }
            // Loads the stored list first, so the new name is appended to what earlier sessions
            // saved rather than overwriting it in PlayerPrefs.
            _initFeedbackImageCacheNameList();
            _cachedFeedbackTextureNameList.Add(imgCacheName);
            int count1 = _cachedFeedbackTextureNameList.Count;
            // Trims from the front, oldest first, walking indices downward so removals don't shift
            // entries still to visit. Example: five saved names plus a new one give count 6; i
            // starts at 6-5-1 = 0, so only the first name loses its file and list entry, leaving
            // five.
            if (count1 > _cachedFeedbackTextureMaxCount)
            {
                //超过最大纹理文件缓存时
                for (int i = count1 - _cachedFeedbackTextureMaxCount - 1; i >= 0; i--)
                {
                    string tempPath = _cachedFeedbackTextureNameList[i];
                    // The file is deleted before the name leaves the list; a failed delete is only
                    // logged, and the name is still dropped.
                    _deleteFeedbackTextureCacheName(tempPath);
                    if (_cachedFeedbackTextureNameList.Contains(tempPath))
                    {
                        _cachedFeedbackTextureNameList.Remove(tempPath);
                    }
                }
            }
            // Rewrites the whole list on every call, including when nothing was trimmed.
            PlayerPrefs.SetString(FeedbackTextureCacheNameKey, MiniJSON.Json.Serialize(_cachedFeedbackTextureNameList));
        }

        /// <summary>
        /// 判断该Cache图片(通过本地cacheName来)是否需要重新从网络获取
        /// </summary>
        /// <param name="cacheName"></param>
        /// <returns></returns>
        public bool bNeedGetTextureFromNetwork(string cacheName)
        {
            if (string.IsNullOrEmpty(cacheName))
            {
                return true;
            }
            // Only membership in the persisted list is checked, not whether the file still exists
            // on disk; an empty or unknown name means the image must come from the network.
            _initFeedbackImageCacheNameList();
            if (null == _cachedFeedbackTextureNameList)
            {
                return true;
            }
            if (_cachedFeedbackTextureNameList.Contains(cacheName))
            {
                //存在此列表中，说明是已经缓存下来进而能通过本地加载的文件
                return false;
            }
            return true;
        }

        private void _initFeedbackImageCacheNameList()
        {
            if (null == _cachedFeedbackTextureNameList)
            {
                _cachedFeedbackTextureNameList = new List<string>();
            }
            // PlayerPrefs is read only while the in-memory list is empty, so once filled, the list
            // in memory is what this session uses; an empty stored string leaves it empty.
            if (0 == _cachedFeedbackTextureNameList.Count)
            {
                string feedbackLocalCach = PlayerPrefs.GetString(FeedbackTextureCacheNameKey, string.Empty);
                if (!string.IsNullOrEmpty(feedbackLocalCach))
                {
                    // The stored value is the JSON array of strings written by
                    // SaveFeedbackImageCacheName, and each element is added back as a string.
                    foreach (string path in (MiniJSON.Json.Deserialize(feedbackLocalCach) as System.Collections.IList))
                    {
                        _cachedFeedbackTextureNameList.Add(path);
                    }
                }
            }
        }

        private void _deleteFeedbackTextureCacheName(string imgCacheName)
        {
            Debug.LogFormat("AsyncImageLoader._deleteFeedbackTextureCacheName,imgCacheName:{0}", imgCacheName);
            if (string.IsNullOrEmpty(imgCacheName))
            {
                return;
            }
            // Names are relative to imageCachePath; a missing file is skipped and IO errors are
            // logged, not rethrown, so trimming in SaveFeedbackImageCacheName carries on.
            string localPath = StringBuilderHelper.GetPathString(imageCachePath, imgCacheName);
            try
            {
                if (File.Exists(localPath))
                {
                    File.Delete(localPath);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }


        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="localImageFileName"></param>
        /// <param name="imgUrl">应该用于服务器的名字,带'/'且为文件夹名</param>
        /// <param name="callback"></param>
        public void UploadFeedbackImage(string localImageFileName, string imgUrl, Action<Texture2D> callback)
        {
            if (string.IsNullOrEmpty(localImageFileName) || string.IsNullOrEmpty(imgUrl))
            {
                if (null != callback)
                    callback(null);
                return;
            }
            // The last '/'-separated segment becomes the server save name. Example: "fb/2/a.jpg"
            // gives "a.jpg". A value with no '/' splits into one piece and leaves the name empty,
            // so UploadImage_i falls back to the local file name.
            string[] peces = imgUrl.Split('/');
            string tmpImageName = "";
            if(peces.Length>1) tmpImageName = peces[peces.Length-1];

            string postUrl = WWWManager.Instance().GetImagePostHost();
            // The query carries the user token, the full imgUrl and the device model, each
            // appended as given.
            postUrl += "?u=" + AccountManager.Instance().GetUserToken() + "&f=" + imgUrl + "&x=" + SystemInfo.deviceModel;

            UploadImage(localImageFileName, postUrl, callback, tmpImageName);
        }

        /// <summary>
        /// 上传本地图片
        /// </summary>
        /// <param name="localImageFileName"></param>
        /// <param name="postURL"></param>
        /// <param name="callback"></param>
        /// <param name="saveName">不是临时图像的话，应该用于服务器的名字,名字中可以带'/'</param>
        public void UploadImage(string localImageFileName, string postURL, Action<Texture2D> callback, string saveName = "")
        {
            // Returns at once; the callback runs later on this component's coroutine, getting the
            // texture on success or null on failure.
            base.StartCoroutine(UploadImage_i(localImageFileName, postURL, callback, saveName));
        }

        private IEnumerator UploadImage_i(string localImageFileName, string postURL, Action<Texture2D> callback, string saveName = "")
        {
            Texture2D texture = null;
            Sprite localSprite = null;
            // A sprite cached by AsyncLoadLocalImage spares the file read; its texture is what
            // gets encoded and later handed back.
            if (_cachedFeedbackLocalSprite.TryGetValue(localImageFileName, out localSprite) && null != localSprite)
            {
                texture = localSprite.texture;
                Debug.LogFormat("FeedbackAsyncImageLoader.UploadImage_i From local success!");
            }
            if (null == texture)
            {
                // Reads the file from the cache folder; if that fails, the callback gets null and
                // nothing is posted.
                string fileUrl = "file:///" + imageCachePath + localImageFileName;
                WWW localFile = new WWW(fileUrl);
                yield return localFile;
                if (localFile.isDone && string.IsNullOrEmpty(localFile.error))
                {
                    texture = localFile.texture;
                }
                else
                {
                    Debug.LogErrorFormat("UploadImage failed.error: {0}", localFile.error);
                    if (null != callback)
                        callback(null);
                    yield break;
                }
            }

            // AsyncImageUploader picks the encoding from the texture and the file name.
            byte[] encodedBytes = AsyncImageUploader.GetInstance().GetBytesByTextureFormat(texture, localImageFileName);

            WWWForm form = new WWWForm();
            if (string.IsNullOrEmpty(saveName))
            {
                saveName = localImageFileName;
            }

            // The form fields are Name, the server-side save name, and Post, the encoded bytes.
            form.AddField("Name", saveName);
            form.AddBinaryData("Post", encodedBytes);
            WWW w = new WWW(postURL, form);
            yield return w;
            try
            {
                // On a network error the callback gets null; on success it gets the texture that
                // was uploaded, not anything from the response. Exceptions thrown by the callback
                // are caught and logged here.
                if (w.error != null)
                {
                    Debug.LogErrorFormat("UploadImage failed.error: {0}", w.error);

                    if (null != callback)
                    {
                        callback(null);
                        yield break;
                    }
                }
                else
                {
                    Debug.LogFormat("UploadImage success.response:{0}", w.text);
                    if (null != callback)
                        callback(texture);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("UploadImage failed.{0}", e);
            }
        }


        /// <summary>
        /// 异步加载本地图片
        /// </summary>
        /// <param name="localImageFileName"></param>
        /// <param name="localImage"></param>
        /// <param name="callback"></param>
        public void AsyncLoadLocalImage(string localImageFileName, Image localImage, LoadImgCallback callback)
        {
            // A missing Image or name reports failure through the callback right away.
            if (null == localImage || string.IsNullOrEmpty(localImageFileName))
            {
                Debug.LogError("AsyncImageLoader.AsyncLoadLocalImage,localImage || localImageFileName  is null");
                if (callback != null)
                {
                    callback(localImage, false);
                }
                return;
            }

            Sprite localSprite = null;
            // A memory hit is applied and reported synchronously, before this method returns; the
            // disk path below calls back later from the coroutine.
            if (_cachedFeedbackLocalSprite.TryGetValue(localImageFileName, out localSprite))
            {
                localImage.sprite = localSprite;
                localImage.gameObject.SetActive(true);
                ImageHelper.AdaptImageSize(localImage);
                if (callback != null)
                {
                    callback(localImage, true);
                }
                return;
            }

            // Checking existence first makes a missing file fail at once without starting a
            // coroutine; this failure leaves the image's active state unchanged, unlike the
            // failures inside the callback, which hide it.
            if (!File.Exists(StringBuilderHelper.GetPathString(imageCachePath, localImageFileName)))
            {
                Debug.LogFormat("AsyncImageLoader.AsyncLoadLocalImage failed,not exit {0}", localImageFileName);
                if (callback != null)
                {
                    callback(localImage, false);
                }
                return;
            }

            LoadLocalImage(localImageFileName, delegate(Texture2D texture)
            {
                if (null == texture)
                {
                    localImage.gameObject.SetActive(false);
                    Debug.LogFormat("AsyncImageLoader.AsyncLoadLocalImage failed,texture is null!,load:{0}", localImageFileName);
                    if (callback != null)
                    {
                        callback(localImage, false);
                    }
                    return;
                   
                }
                else
                {
                    // Builds a sprite over the whole texture with a centred pivot and caches it
                    // under the file name, so later loads and uploads skip the disk; the image is
                    // then shown and resized.
                    localSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    if (null == localSprite)
                    {
                        localImage.gameObject.SetActive(false);
                        if (callback != null)
                        {
                            callback(localImage, false);
                        }
                        Debug.LogFormat("AsyncImageLoader.AsyncLoadLocalImage failed,sprite is null!,load:{0}", localImageFileName);
                        return;
                    }
                    AddSpriteToLocalCache(localImageFileName, localSprite);
                    localImage.sprite = localSprite;
                    localImage.gameObject.SetActive(true);
                    ImageHelper.AdaptImageSize(localImage);

                    if (callback != null)
                    {
                        callback(localImage, true);
                    }
                }
            }
            );
        }

        /// <summary>
        /// 加载本地缓存图片方法
        /// </summary>
        /// <param name="localImageFileName">图片文件名</param>
        /// <param name="callback">回调</param>
        private void LoadLocalImage(string localImageFileName, Action<Texture2D> callback)
        {
            base.StartCoroutine(LoadLocalImage_i(localImageFileName, callback));
        }
        private IEnumerator LoadLocalImage_i(string localImageFileName, Action<Texture2D> callback)
        {
            string url = StringBuilderHelper.GetPathString("file:///", imageCachePath, localImageFileName);
            WWW www = new WWW(url);
            yield return www;
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Texture2D texture2d = www.texture;
                // Only the success callback is wrapped; an exception there is logged and the
                // coroutine still ends normally.
                try
                {
                    if (null != callback)
                    {
                        callback(texture2d);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("callback failed.{0}", e);
                }
            }
            else
            {
                // Failure passes null, which AsyncLoadLocalImage treats as a failed load.
                if (null != callback)
                {
                    callback(null);
                }
            }
        }

        /// <summary>
        /// 清除本地缓存
        /// </summary>
        /// <param name="key"></param>
        public void RemoveSpriteFromLocalCache(string key)
        {
            // Drops only the dictionary entry; the file and the persisted name list stay, so the
            // next AsyncLoadLocalImage reads the file again.
            if (null == _cachedFeedbackLocalSprite || string.IsNullOrEmpty(key))
                return;
            if (_cachedFeedbackLocalSprite.ContainsKey(key))
            {
                _cachedFeedbackLocalSprite.Remove(key);
            }
        }

        /// <summary>
        /// 将图片保存在本地
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sprite"></param>
        private void AddSpriteToLocalCache(string key, Sprite sprite)
        {
            if (null == sprite || string.IsNullOrEmpty(key))
                return;

            // At five or more entries, one key is evicted before inserting: the loop stops once j
            // reaches 1, taking the first key the dictionary's enumerator yields. Example: with
            // five sprites, adding a sixth name removes one and leaves five.
            if (_cachedFeedbackLocalSprite.Count >= 5)
            {
                int j = 0;
                var itor = _cachedFeedbackLocalSprite.Keys.GetEnumerator();
                List<string> keyList = new List<string>();
                while (itor.MoveNext() && j < (1))
                {
                    j++;
                    keyList.Add(itor.Current);
                }
                for (int i = 0; i < keyList.Count; i++)
                {
                    _cachedFeedbackLocalSprite.Remove(keyList[i]);
                }
            }
            // Indexer assignment replaces the sprite when the key already exists instead of
            // throwing.
            _cachedFeedbackLocalSprite[key] = sprite;
        }
    }
}
