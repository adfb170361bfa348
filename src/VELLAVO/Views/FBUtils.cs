/*
 * Wraps the Facebook SDK calls the game needs and reports results through static delegates rather
 * than return values. FBLogin first initializes if needed and refuses a second request until the
 * first one answers. On success it fires FBLoginSucced and requests the user's own profile, whose
 * raw JSON goes to FBGotMyInfo; each failure on that path reaches FBLoginFaild as a numeric code.
 * The friend lookup needs an initialized, logged-in state, while the fan-page helper only checks
 * whether the app is installed.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    // Facebook SDK 封装: 初始化、登录、取自己的信息和在玩的好友、打开粉丝页
    // 登录失败错误码: 101 登录出错, 102 用户取消, 103 没有token, 104 取个人信息出错, 105 异常
    public static class FBUtils
    {
        /// <summary>
        /// Subscribers attach to these static delegates. Each one is null-checked before firing, so
        /// with no subscriber the result is simply dropped.
        /// </summary>
        public static Action FBLoginSucced;
        public static Action<int> FBLoginFaild;
        public static Action<string> FBGotMyInfo;

        // 登录请求未返回时不再发起; 切到后台(去FB应用授权)后可重新请求
        public static bool _canRequestFbLogin = true;

        /// <summary>
        /// Read permissions requested on every login: the public profile and the friends list.
        /// </summary>
        private static readonly List<string> _readPermissions = new List<string> { "public_profile", "user_friends" };

        public static void Init()
        {
            InitFB(null, null);
        }

        /// <summary>
        /// onInitComplete runs after initialization finishes, or immediately if it already has; in
        /// both cases FB.ActivateApp is called before it.
        /// </summary>
        public static void InitFB(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
                return;
            }

            FB.Init(delegate
            {
                FB.ActivateApp();
                if (onInitComplete != null)
                {
                    onInitComplete();
                }
            }, onHideUnity);
        }

        public static bool CheckIsLogin()
        {
            return FB.IsInitialized && FB.IsLoggedIn;
        }

        /// <summary>
        /// When not yet initialized, it initializes with FBLogin itself as the completion callback,
        /// so the login is tried again once initialization is done. The guard flag is cleared only
        /// when a request is actually sent.
        /// </summary>
        public static void FBLogin()
        {
            if (!_canRequestFbLogin)
            {
                Debug.Log("FBUtils | FBLogin | last request not returned");
                return;
            }

            if (!FB.IsInitialized)
            {
                InitFB(FBLogin, null);
                return;
            }

            _canRequestFbLogin = false;
            FB.LogInWithReadPermissions(_readPermissions, OnLoginResult);
        }

        /// <summary>
        /// The guard is released before any check, so a new login can start even after this one
        /// failed. The checks run in order: error, then cancel, then missing token. Only when all
        /// pass does the success delegate fire and the profile request go out, so a later profile
        /// failure (104) can follow a success that was already reported.
        /// </summary>
        private static void OnLoginResult(ILoginResult result)
        {
            _canRequestFbLogin = true;
            try
            {
                if (result == null || !string.IsNullOrEmpty(result.Error))
                {
                    Debug.LogWarningFormat("FBUtils | login error: {0}", result == null ? "null" : result.Error);
                    LoginFailed(101);
                    return;
                }
                if (result.Cancelled)
                {
                    LoginFailed(102);
                    return;
                }
                if (result.AccessToken == null)
                {
                    LoginFailed(103);
                    return;
                }

                if (FBLoginSucced != null)
                {
                    FBLoginSucced();
                }
                FB.API("/me?fields=id,name,gender,picture", HttpMethod.GET, OnMyInfoResult);
            }
            catch (Exception ex)
            {
                // Any exception thrown in the block above, including one from inside an
                // FBLoginSucced subscriber, is reported as code 105.
                Debug.LogErrorFormat("FBUtils | login result ex: {0}", ex);
                LoginFailed(105);
            }
        }

        private static void OnMyInfoResult(IGraphResult result)
        {
            if (result == null || !string.IsNullOrEmpty(result.Error))
            {
                Debug.LogWarningFormat("FBUtils | me error: {0}", result == null ? "null" : result.Error);
                LoginFailed(104);
                return;
            }
            if (FBGotMyInfo != null)
            {
                FBGotMyInfo(result.RawResult);
            }
        }

        private static void LoginFailed(int errCode)
        {
            if (FBLoginFaild != null)
            {
                FBLoginFaild(errCode);
            }
        }

        // 在玩本游戏的FB好友, 回调 {"data":[...]} 原文, 失败时为空
        public static void GetFBFriendInGame(Action<string> callback)
        {
            // If the SDK is not initialized or the user is not logged in, the callback gets null
            // at once and no request is sent.
            if (!CheckIsLogin())
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }

            FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, delegate (IGraphResult result)
            {
                // With no callback the request is still sent, but its result is ignored.
                if (callback == null)
                {
                    return;
                }
                if (result == null || !string.IsNullOrEmpty(result.Error))
                {
                    Debug.LogWarningFormat("FBUtils | friends error: {0}", result == null ? "null" : result.Error);
                    callback(null);
                    return;
                }
                callback(result.RawResult);
            });
        }

        // 是否装了Facebook应用
        public static bool FaceBookAppIsPresent()
        {
            try
            {
                // Asks the Android package manager, through the Unity player's current activity,
                // for a launch intent for the Facebook package; getting one means the app is
                // installed. Any exception returns false.
                AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
                if (packageManager == null)
                {
                    return false;
                }
                return packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", AppConfigPackage.Facebook.PackageName) != null;
            }
            catch (Exception ex)
            {
                Debug.LogWarningFormat("FBUtils | FaceBookAppIsPresent ex: {0}", ex);
                return false;
            }
        }

        // 打开粉丝页: 装了FB应用用应用打开, 否则用浏览器
        public static void FBOpenFanPage()
        {
            if (FaceBookAppIsPresent())
            {
                Application.OpenURL(AppConfigPackage.Facebook.FansAppUrl);
            }
            else
            {
                Application.OpenURL(AppConfigPackage.Facebook.FansWebUrl);
            }
        }
    }
}
