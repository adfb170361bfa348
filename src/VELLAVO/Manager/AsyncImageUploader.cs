/*
 * Uploads a local image file as the user's head image and reports a status code plus the loaded
 * texture. GetInstance lazily creates a persistent GameObject holding the component and creates
 * the ImageCachePath folder under persistentDataPath. The file name given to UploadHeadImage is
 * resolved inside that folder. UploadHeadImage builds the post URL carrying the user token. A
 * coroutine then reads the file through WWW, re-encodes it by its extension, posts it as a form
 * and maps the server's "r" field to one of the UPLOAD_HEAD codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using VELLAVO;
using VELLAVO.ApiModel;

namespace VELLAVO.Manager
{
    public class AsyncImageUploader : MonoBehaviour
    {
        /// <summary>
        /// Status codes passed to the upload callback; FORBIDDEN is reported when the server
        /// answers with r equal to "7".
        /// </summary>
        public static int UPLOAD_HEAD_SUCCESS = 0;
        public static int UPLOAD_HEAD_FAILED = -1;

        public static int UPLOAD_HEAD_FORBIDDEN = 4;

        public string ImageCachePath { get; private set; } = string.Empty;

        private int _headImageWightMax = 150;

        private static AsyncImageUploader _instance = null;

        /// <summary>
        /// Creates the component on the first call and runs Init right away, so ImageCachePath is
        /// set before any upload. The object is kept across scene loads.
        /// </summary>
        public static AsyncImageUploader GetInstance()
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("AsyncImageUploader");

                _instance = obj.AddComponent<AsyncImageUploader>();
                _instance.Init();

                DontDestroyOnLoad(obj);
            }
            return _instance;
        }

        private void Init()
        {
            ImageCachePath = Application.persistentDataPath + "/ImageCache/";

            if (!System.IO.Directory.Exists(ImageCachePath))
            {
                System.IO.Directory.CreateDirectory(ImageCachePath);
            }
        }

        public void UploadHeadImage(string localImageFileName, Action<int, Texture2D> callback)
        {
            string postURL = WWWManager.Instance().GetImagePostHost()
                            + "?u=" + AccountManager.Instance().GetUserToken() + "&f=head";
            // Only the part before '?' is logged, which keeps the token query string out of the
            // log.
            UnityEngine.Debug.LogFormat("postURL={0}", postURL.Split('?')[0]);
            StartCoroutine(UploadHeadImage_i(localImageFileName, postURL, callback));
        }
        
        private IEnumerator UploadHeadImage_i(string localImageFileName, string postURL, Action<int, Texture2D> callback, string saveName = "")
        {
            // Reads the file back as a file URL so that Unity decodes it into a Texture2D.
            string path = "file:///" + ImageCachePath + localImageFileName;
            UnityEngine.Debug.LogFormat("UploadHeadImage_i. file:{0} postUrl:{1}", path, postURL.Split('?')[0]);
            WWW www = new WWW(path);
            yield return www;

            Texture2D texture = null;
            if (www.isDone)
            {
                texture = www.texture;
            }

            // Re-encodes the decoded texture by the file's extension. An unsupported extension
            // gives null bytes, which are still added to the form and posted.
            byte[] fileBytes = GetBytesByTextureFormat(texture, localImageFileName);

            WWWForm wwwForm = new WWWForm();
            if (string.IsNullOrEmpty(saveName))
            {
                // UploadHeadImage never passes saveName, so the form's Name field is the local
                // file name.
                saveName = localImageFileName;
            }

            wwwForm.AddField("Name", saveName);
            wwwForm.AddBinaryData("Post", fileBytes);

            WWW w = new WWW(postURL, wwwForm);
            yield return w;
            try
            {
                // A transport error reports FAILED with a null texture. Otherwise the callback
                // gets the decoded texture whatever the result code.
                if (w.error != null)
                {
                    UnityEngine.Debug.LogErrorFormat("UploadHeadImage_i failed.error: {0}", w.error);
                    if (callback != null) callback(UPLOAD_HEAD_FAILED, null);
                    yield break;
                }

                UnityEngine.Debug.LogFormat("UploadHeadImage_i success.response:{0}", w.text);

                System.Collections.IDictionary dict = MiniJSON.Json.Deserialize(w.text) as System.Collections.IDictionary;
                // Starts as FAILED, so a response that isn't a JSON object or lacks "r" reports
                // failure. Only "7" maps to FORBIDDEN and only "0" to SUCCESS.
                int result = UPLOAD_HEAD_FAILED;
                if (dict != null && dict.Contains("r"))
                {
                    string STATUS_FORBIDDEN_VALUE_CHECK_FAILED = "7";
                    string STATUS_ALLOW_VALUE_SUCCESS = "0";

                    string r = ApiParamHelper.GetStringFromIDict(dict, "r");

                    if (r.Equals(STATUS_FORBIDDEN_VALUE_CHECK_FAILED))
                    {
                        // 不合法
                        result = UPLOAD_HEAD_FORBIDDEN;
                    }
                    else
                    {
                        //成功
                        result = r.Equals(STATUS_ALLOW_VALUE_SUCCESS) ? UPLOAD_HEAD_SUCCESS : UPLOAD_HEAD_FAILED;
                    }
                }

                if (callback != null) callback(result, texture);
            }
            catch (Exception e)
            {
                // If parsing throws, the exception is only logged and the callback is not called.
                UnityEngine.Debug.LogErrorFormat("UploadImage failed.{0}", e);
            }
        }

        public byte[] GetBytesByTextureFormat(Texture2D texture, string imgName)
        {
            string[] sT = imgName.Split('.');

            // Uses the text after the last '.', compared in lower case: "head.JPG" gives "jpg" and
            // EncodeToJPG. A name without a dot uses the whole name as the extension, so it falls
            // to null.
            string postfix = sT[(sT.Length - 1)];

            switch (postfix.ToLower())
            {
                case "jpg":
                    return texture.EncodeToJPG();
                case "exr":
                    return texture.EncodeToEXR();
                case "png":
                    return texture.EncodeToPNG();
                default:
                    return null;
            }
        }
    }
}
