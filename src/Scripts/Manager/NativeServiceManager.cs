using VELLAVO.ApiModel;
using VELLAVO.Views;
using com.adjust.sdk;
using com.bugu.hybridged;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase;
using Firebase.Messaging;
using System.Collections.Generic;
namespace VELLAVO.Manager
{
    public class NativeServiceManager : NetworkMediator
    {
        public static class LoginRegisteredKey
        {
            public const string NewUserRegisteredPush = "NewUserRegisteredPush";
        }

        private static string Build_Mode_Release = "BUILD_MODE_RELEASE";
        private static string Build_Mode_Debug = "BUILD_MODE_DEBUG";
        private static string Build_Mode_Publish = "BUILD_MODE_PUBLISH";
        //================================================================================
        // Singleton
        //================================================================================

        private static NativeServiceManager _instance = null;

        public static NativeServiceManager Instance()
        {
            return _instance;
        }

        //================================================================================
        // Property
        //================================================================================
        public bool v_AlreadyUploadAidFlag = false;
        Firebase.DependencyStatus _dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
        public string v_GoogleAdvertisingID = string.Empty;
        public string PhoneSimTelcoName { get; set; }
        public string[] AllPhoneSimTelcoName { get; set; }

        //================================================================================
        // Event Handler(MonoBehavior)
        //================================================================================

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);

            InitPlaformServiece();
        }

        public void OnDestroy()
        {
            OverPlaformServiece();
        }

        //================================================================================
        // Plaform Service
        //================================================================================

        // 初始化連結各平台功能
        private void InitPlaformServiece()
        {
            try
            {
                #if UNITY_EDITOR
                InitPCService();
                #elif UNITY_ANDROID
                InitAndroidService();
                #elif UNITY_IOS
                InitIOSService();
                #endif
            }
            catch (System.Exception ex)
            {
                TDebug.LogErrorFormat("NativeServiceManager | InitPlaformServiece exeption ex: {0}", ex);
            }
        }

        // 結束各平台功能
        private void OverPlaformServiece()
        {
            clearData();

            try
            {
                #if UNITY_EDITOR
                OverPCService();
                #elif UNITY_ANDROID
                OverAndroidService();
                #elif UNITY_IOS
                OverIOSService();
                #endif
            }
            catch (System.Exception ex)
            {
                TDebug.LogErrorFormat("NativeServiceManager | OverPlaformServiece exeption ex: {0}", ex);
            }

        }
        private void clearData()
        {
            v_GoogleAdvertisingID = string.Empty;
            v_AlreadyUploadAidFlag = false;
        }


        //================================================================================
        // Android Platform Service
        //================================================================================

        // Android services initial
        private void InitAndroidService()
        {
            TDebug.Log("InitAndroidService");
            // 初始化Bugly
            BuglyToolInit();

            //初始化Android Log 輸出模式
            InitAndroidLogType();

            InitAdjust();
        }

        // Android services dinitial
        private void OverAndroidService()
        {
            TDebug.Log("OverAndroidService");
            UnRegisterGooglePushDevice();
        }

        //================================================================================
        // Android Function
        //================================================================================

        //初始化Bugly崩潰監控工具
        private void BuglyToolInit()
        {
            BuglyAgent.ConfigDebugMode(false);
            
            if (!BuglyAgent.IsInitialized)
            {
                TDebug.Log("Bugly is not inited");
                BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            }
            BuglyAgent.EnableExceptionHandler();
        }
        public void SetBuglyUserId(string userId)
        {
            BuglyAgent.SetUserId(userId);
        }
        // 初始化 BluePay SDK
        public void InitBluePaySdk()
        {
            TDebug.Log("InitBluePaySdk");

            // 連動Java Initialize
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("InitBluePay");
        }

        // 註冊 Google 推播
        public void RegisterGooglePushDevice()
        {
            TDebug.Log("RegisterGooglePushDevice");
            try
            {
                string[] param = { gameObject.name, "StartRegisterGooglePush" };
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jc.GetStatic<AndroidJavaObject>("currentActivity").Call("CheckGoogleServices", param);
            }
            catch (System.Exception ex)
            {
                TDebug.LogErrorFormat("RegisterGooglePushDevice failed. ex:{0}", ex);
            }

        }

        // Firebase解除Google推播
        public void UnRegisterGooglePushDevice()
        {
            TDebug.Log("UnRegisterGooglePushDevice");
            string[] param = { gameObject.name, "FinishRegisterGooglePush" };
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("CheckGoogleServices", param);
        }
        public void StartRegisterGooglePush(string code)
        {
            TDebug.Log("StartRegisterGooglePush");
            try
            {
                FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
                {

                    _dependencyStatus = task.Result;
                    if (_dependencyStatus == Firebase.DependencyStatus.Available)
                    {
                        //冗錯 有些裝置會發生看起來註冊成功但實際沒有 需要記錄查問題所在 
                        try
                        {
                            Debug.Log("Firebase.FirebaseApp.ContinueWith");
                            FirebaseMessaging.TokenRegistrationOnInitEnabled = true;
                            FirebaseMessaging.TokenReceived += OnTokenReceived;
                            FirebaseMessaging.MessageReceived += OnMessageReceived;

                            Debug.Log("Firebase Messaging Initialized");
                            // This will display the prompt to request permission to receive
                            // notifications if the prompt has not already been displayed before. (If
                            // the user already responded to the prompt, thier decision is cached by
                            // the OS and can be changed in the OS settings).
                            FirebaseMessaging.RequestPermissionAsync();
                        }
                        catch (System.Exception e)
                        {
                            Debug.Log("RegisterGooglePushDevice Failed");
                            Debug.LogException(e);
                        }
                    }
                    else
                    {
                        TDebug.LogErrorFormat(
                          "Could not resolve all Firebase dependencies: {0}", _dependencyStatus);
                    }
                });
            }
            catch (System.Exception e)
            {
                Debug.Log("RegisterGooglePushDevice Failed");
                Debug.LogException(e);
            }
        }

        public void FinishRegisterGooglePush(string code)
        {
            TDebug.Log("FinishRegisterGooglePush");
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
        }

        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            Debug.LogFormat("Received Registration Token: {0}", token.Token);
            if (string.IsNullOrEmpty(token.Token))
            {
                Debug.LogError("Received Registration Token is null or empty");
                return;
            }
            RequestSendRegId(token.Token);
        }

        public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Debug.LogFormat("Received a new message from: {0}", e.Message.From);
            Debug.LogFormat("Message ID: {0}", e.Message.MessageId);
        }

        /// <summary>
        /// 請求更新玩家的devicetoken , 讓後台進行 pushnotification
        /// </summary>
        /// <param name="regId">手機端提供的id</param>
        public void RequestSendRegId(string regId)
        {
            Debug.LogFormat("RequestSendRegId:{0}", regId);
            GooglePushTokenInfo nGooglePushTokenInfo = new GooglePushTokenInfo();
            nGooglePushTokenInfo._pushKey = regId;
            IWWWPackage package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("user.status")
                .ApiName("refresh_push_key")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(nGooglePushTokenInfo)
                .CallTimeout(5.0f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(package, apiResponse =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    TDebug.LogError("RequestSendRegId net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    TDebug.LogErrorFormat("RequestSendRegId load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }
            });
        }

        /// <summary>
        /// 上傳 GoogleAid 到後台 (透過推播 UI 連動到遊戲換區)
        /// </summary>
        public void TryUploadGoogleAid()
        {
            if(v_AlreadyUploadAidFlag == false && !string.IsNullOrEmpty(v_GoogleAdvertisingID))
            {
                UploadGoogleAid();
            }
            else
            {
                TDebug.LogFormat("TryUploadGoogleAid in scene:{0}", SceneManager.GetActiveScene().name);
            }
        }

        private void UploadGoogleAid()
        {
            UploadUserGoogleAidParameter nUploadUserGoogleAidParameter = new UploadUserGoogleAidParameter();
            nUploadUserGoogleAidParameter._googleAid = v_GoogleAdvertisingID;
            IWWWPackage package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("upload_aid")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(nUploadUserGoogleAidParameter)
                .CallTimeout(5.0f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(package, apiResponse =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    TDebug.LogError("UploadGoogleAid net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    TDebug.LogErrorFormat("UploadGoogleAid load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }

                TDebug.Log("upload_aid Success");
                v_AlreadyUploadAidFlag = true;
            });
        }

        /// <summary>
        /// 設定用戶 Userid 給計費廣告 SDK，
        /// 讓使用者透過我們發放的廣告連結，連動對應的 Userid，進而串接廣告成效。
        /// </summary>
        public void SetReferrerReceiverUserId(string uid)
        {
            TDebug.Log("SetReferrerReceiverUserId");
            string[] param = { uid };
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("SetReferrerReceiverUserId", param);
        }

        //1. 判斷玩家是否是透過安裝推廣後第一次啟動遊戲
        //2. 透過 GooglePlay InstallReferrer 取得推廣來源連結帶來的 UserId (透過推播 UI 連動到遊戲自動登入+換區達成)
        public void SetReferrerReceiverActivate()
        {
            TDebug.Log("SetReferrerReceiverActivate");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("SetReferrerReceiverActivate");
        }

        //傳送localnotification
        private void JavaCallStartLocalNotication(string context, string seconds, string requestCode)
        {
            TDebug.Log("JavaCallStartLocalNotication");
            TDebug.Log(string.Format("context:{0}", context));
            TDebug.Log(string.Format("seconds:{0}", seconds));
            string[] param = { "ไพ่แคง3D", context, seconds, requestCode };
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("StartLocalNotication", param);
        }
        //安裝遊戲後5天 推三天發放舊3日
        public void RegisteredNewUserLocalPush()
        {
            TDebug.Log("RegisteredNewUserLocalPush");
            //本地化文字列表
            List<String> contextList = new List<string>();
            contextList.Add(LocalizationManager.Instance().GetLocalizationText("NewUserRegisteredFirstDay"));
            contextList.Add(LocalizationManager.Instance().GetLocalizationText("NewUserRegisteredSecondDay"));
            contextList.Add(LocalizationManager.Instance().GetLocalizationText("NewUserRegisteredThirdDay"));
            contextList.Add(LocalizationManager.Instance().GetLocalizationText("NewUserRegisteredFourthDay"));
            contextList.Add(LocalizationManager.Instance().GetLocalizationText("NewUserRegisteredFivehDay"));
            //請求代碼累加
            int nRequestCode = PlayerPrefs.GetInt(LoginRegisteredKey.NewUserRegisteredPush, 0);
            TDebug.Log(string.Format("RegisteredNewUserLocalPush requestCode = {0}", nRequestCode.ToString()));
            //一小時的秒數
            int nOneHourSecond = 3600;
            //今天剩餘時間
            int nTodayLeaveSecond = CalculateTodayLeaveSecond();
            //括時間
            int nLessHourForPushNewUserEvent = 19 * nOneHourSecond;
            //1天的秒數
            int nOneDay = 24 * nOneHourSecond;
            for (int i = 0; i < contextList.Count; i++)
            {
                int nPushTime = nTodayLeaveSecond + nLessHourForPushNewUserEvent + (nOneDay * i);
                JavaCallStartLocalNotication(contextList[i], nPushTime.ToString(), nRequestCode.ToString());
                //請求代碼累加
                nRequestCode += 1;
                PlayerPrefs.SetInt(LoginRegisteredKey.NewUserRegisteredPush, nRequestCode);
            }
        }


        private void InitAndroidLogType()
        {
            int nLogType = (int)ConfigManager.Instance()._logOutput;
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("initLogOutType", nLogType.ToString());
        }

        //================================================================================
        // Adjust
        //================================================================================
        private void InitAdjust()
        {
            string appToken = "YOUR_ADJUST_APP_TOKEN";
            AdjustEnvironment environment = AdjustEnvironment.Sandbox;
            if (ConfigManager.Instance()._buildMode == ConfigManager.Build_Mode.Build_Mode_Publish)
            {
                Debug.LogWarning("Adjust sdk's environment already set to Production");
                Debug.LogError("Build_Mode_Publish");
                environment = AdjustEnvironment.Production;
            }
            AdjustConfig config = new AdjustConfig(appToken, environment, true);

            if (ConfigManager.Instance()._logOutput == ConfigManager.LogOutputType.None)
            {
                config.setLogLevel(AdjustLogLevel.Suppress);
            }
            else if (ConfigManager.Instance()._logOutput == ConfigManager.LogOutputType.Info)
            {
                config.setLogLevel(AdjustLogLevel.Info);
            }
            else if (ConfigManager.Instance()._logOutput == ConfigManager.LogOutputType.Warn)
            {
                config.setLogLevel(AdjustLogLevel.Warn);
            }
            else if (ConfigManager.Instance()._logOutput == ConfigManager.LogOutputType.Error)
            {
                config.setLogLevel(AdjustLogLevel.Error);
            }

            config.setAppSecret(1, 0, 0, 0, 0);
            try
            {
                Adjust.start(config);
            }
            catch (Exception ex)
            {
                TDebug.LogErrorFormat("NativeServiceManager | InitAdjust exeption ex: {0}", ex);
            }

        }
        private void GetAdjustGoogleAdId(Action<string> callback)
        {
            TDebug.Log("GetAdjustGoogleAdId");
            Adjust.getGoogleAdId((googleAdId) =>
            {
                if (string.IsNullOrEmpty(googleAdId))
                {
                    TDebug.LogWarning("GetAdjustGoogleAdId is empty");
                    if (callback != null)
                    {
                        callback(string.Empty);
                    }
                    return;
                }

                TDebug.LogWarningFormat("GetAdjustGoogleAdId: {0}", googleAdId);
                if (callback != null)
                {
                    callback(googleAdId);
                }
                return;
            });
        }
        public void GetAdjustGoogleAdId()
        {
            GetAdjustGoogleAdId((string adid) =>
            {
                if (string.IsNullOrEmpty(adid))
                {
                    return;
                }
                TDebug.LogFormat("v_GoogleAdvertisingID : {0}", adid);
                v_GoogleAdvertisingID = adid;
                if (SceneManager.GetActiveScene().name.Equals("Lobby") || SceneManager.GetActiveScene().name.Equals("AKGameRoom"))
                {
                    TryUploadGoogleAid();
                }
            });

        }

        public string GetAdid()
        {
            String adid = Adjust.getAdid();
            TDebug.LogFormat("Adjust GetAdid: {0}", adid);
            return adid;

        }

        #region Event
        private void TraceEvent(string evenToken)
        {
            Adjust.trackEvent(new AdjustEvent(evenToken));
        }
        #endregion

        public void OnCallSetAllPhoneSimTelcoName(string pTelcoNames)
        {
            TDebug.LogFormat("OnCallSetAllPhoneSimTelcoName : {0}", pTelcoNames);
            if (string.IsNullOrEmpty(pTelcoNames) == false)
            {
                AllPhoneSimTelcoName = pTelcoNames.Split('-');
                for (int i = 0; i < AllPhoneSimTelcoName.Length; i++)
                {
                    if (string.IsNullOrEmpty(AllPhoneSimTelcoName[i]) == false)
                    {
                        PhoneSimTelcoName = AllPhoneSimTelcoName[i];
                        break;
                    }
                }
            }
        }

        public void InitTelcoInfo()
        {
            string[] param = { gameObject.name, "OnCallSetAllPhoneSimTelcoName" };
            CallNativeManager.Instance().CallInitTelcoInfo(param);
        }

        //================================================================================
        // IOS Platform Service
        //================================================================================

        // IOS services initial
        private void InitIOSService()
        {
        }

        // IOS services dinitial
        private void OverIOSService()
        {
        }
        //================================================================================
        // PC Platform Service
        //================================================================================

        // PC services initial
        private void InitPCService()
        {
            TDebug.Log("InitPCService");
        }

        // PC services dinitial
        private void OverPCService()
        {
            TDebug.Log("OverPCService");
        }
        /// <summary>
        /// 計算今天剩餘時間
        /// </summary>
        private int CalculateTodayLeaveSecond()
        {
            int nNowHour = DateTime.Now.Hour;
            int nNowMinute = DateTime.Now.Minute;
            int nNowSecond = DateTime.Now.Second;
            int nLeaveSecond = 0;
            if (nNowMinute == 0 && nNowSecond == 0)
            {
                nLeaveSecond = (24 - nNowHour) * 60 * 60;
            }
            else if (nNowSecond == 0)
            {
                nLeaveSecond = ((23 - nNowHour) * 60 * 60) + ((60 - nNowMinute) * 60);
            }
            else
            {
                nLeaveSecond = ((23 - nNowHour) * 60 * 60) + ((59 - nNowMinute) * 60) + (60 - nNowSecond);
            }
            return nLeaveSecond;

        }
    }

}
