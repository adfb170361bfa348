/*
 * Serves as a base MonoBehaviour for user-info detail panels: Init runs InitComponent and then
 * InitClickEvent, and those hooks, like the update, scene, clear and refresh methods, are empty
 * virtuals for subclasses to fill. The concrete helpers load a head avatar with a fallback to a
 * default image chosen by sex, and call into the Android activity to pick or delete a local head
 * image. Results leave the class only as events on v_Dispatcher, and each dispatch checks it for
 * null first.
 */
using System;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    /// <summary>
    /// 用户信息详情插件
    /// </summary>
    public class BaseInfoDetailsPlugin : MonoBehaviour
    {
        protected static readonly string v_maxLevel = "30";
        protected const int HALL_USER_NAME_MAX_WIDTH = 300;
        protected const int ROOM_USER_NAME_MAX_WIDTH = 300;
        protected const int HALL_USER_SIGN_MAX_WIDTH = 421;
        protected const int ROOM_USER_SIGN_MAX_WIDTH = 350;
        protected const int ROOM_OTHER_SIGN_MAX_WIDTH = 290;
        protected const int ROOM_OTHER_LIMIT_LINE = 2;

        protected const int MAX_USER_NAME_CHARS = 14;
        protected const int MAX_USER_SIGN_CHARS = 30;

        /// <summary>
        /// Assigned from outside; while it is null, the avatar fallback and the album result still
        /// run but raise no event.
        /// </summary>
        public IEventDispatcher v_Dispatcher { get; set; }
        public virtual void Init()
        {
            InitComponent();
            InitClickEvent();
        }

        public virtual void PrepareUpdateUserInfo(PersonalShowFromInfo from)
        {

        }

        public virtual void SetScenceShowStatus(bool isHallScene)
        {

        }

        protected virtual void InitComponent()
        {

        }

        protected virtual void InitClickEvent()
        {

        }

        protected virtual void ClearInfoStatus()
        {

        }

        public virtual void RefreshPlayGameInfo(UserGameInfo pGameInfo)
        {

        }

        /// <summary>
        /// Does nothing without a target image. When the loader's callback reports ret false and a
        /// sex value is given, the default head for that sex is loaded into the returned image and
        /// UpdateDefaultHead is dispatched; with an empty sex a failed load is left as it is.
        /// </summary>
        public void UpdateHeadAvatar(string sex, string url, CircleImage circleImg)
        {
            if(circleImg == null)
            {
                return;
            }
            LocalImageLoader.GetInstance().LoadImageTexture(circleImg, url, EM_LocalLoaderType.HeadImg, (img, ret) =>
            {
                if (!ret && !string.IsNullOrEmpty(sex))
                {
                    LocalImageLoader.GetInstance().LoadDefaultHeadImage(sex, img);
                    if (v_Dispatcher != null)
                        v_Dispatcher.Dispatch("UpdateDefaultHead");
                }
            });
        }



        protected void OpenAndroidAlbum()
        {
            try
            {
                // The first two entries are this GameObject's name and the name of
                // JavaCallSetLocalAvatar, a method taking one string; the cache path and Head.jpg
                // name the same file location that DeleteLocalImage passes.
                string[] param = new string[] { gameObject.name, "JavaCallSetLocalAvatar", "3", AsyncImageUploader.GetInstance().ImageCachePath, "Head.jpg" };
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("takePhoto", param);
            }
            catch (Exception ex)
            {
                // Any exception from the Java call is logged and not rethrown, so callers get no
                // sign that the album did not open.
                Debug.LogErrorFormat("BaseInfoDetailsPlugin | OpenAlbum exception. ex:{0}", ex);
            }
        }

        void JavaCallSetLocalAvatar(string avatarData)
        {
            Debug.LogFormat("JavaCallSetLocalAvatar avatarData:{0}", avatarData);

            // A null or empty result raises no event; otherwise the string is forwarded unchanged
            // with ChangeHeadLocalImage.
            if (string.IsNullOrEmpty(avatarData))
                return;

            if (v_Dispatcher != null)
                v_Dispatcher.Dispatch("ChangeHeadLocalImage", avatarData);
        }

        protected void DeleteLocalImage()
        {
            try
            {
                string[] param = new string[] { AsyncImageUploader.GetInstance().ImageCachePath, "Head.jpg" };
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("deleteImage", param);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("UserInfoWindow | DeleteLocalImage exception. ex:{0}", ex);
            }
        }
    }
}
