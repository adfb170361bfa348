/*
 * Drives the login screen from startup to the first game scene. At registration it clears per-user
 * state and waits for assets, then gates every login path behind a storage-permission check that
 * resumes through "VerificationPermissionsComplete". A guest or Facebook login posts to the login
 * API and retries on another API host when it fails. Success may show a maintenance or update
 * notice, or else dispatches "LoadRequiredInfo". That event fires a batch of independent requests
 * whose callbacks set private readiness flags, and a coroutine polls those flags every frame for
 * up to thirty seconds before loading the room, guide or lobby scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MiniJSON;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Text;
using Facebook.Unity;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
	public class LoginMainMediator : NetworkMediator
	{
        /// <summary>
        /// Records which login flow started the permission check, so that OnContinuLogin can resume
        /// it after "VerificationPermissionsComplete". None makes OnContinuLogin do nothing, and
        /// DoUserDataClear puts the field back to None.
        /// </summary>
        enum RqPerCompleteLoginType
        {
            None = 0,
            GuestLogin = 1,
            FacebookLogin = 2,
            AutoLogin = 3
        }

        /// <summary>
        /// Injected view. OnRegister calls its Init before anything else, and the login paths
        /// toggle its buttons with ShowLoginBtns and HideLoginBtns.
        /// </summary>
        [Inject]
        public LoginMainView _loginMainView { get; set; }

        /// <summary>
        /// Milliseconds, compared against DateTime.Now.Ticks / 10000 in LoadRequiredInfo_i. A tick
        /// is 100 ns, so 10,000 ticks make 1 ms, and 30000 gives the thirty-second limit on the
        /// required-info wait.
        /// </summary>
        private long _loadRequiredTimeout = 30000;//超时30秒
        /// <summary>
        /// Handle of the running wait coroutine. It is kept so that a second "LoadRequiredInfo"
        /// stops the earlier poll before starting a new one; otherwise two polls could each reach
        /// OnLoadRequiredFinish.
        /// </summary>
        private Coroutine _routineCheckLoadRequired = null;

        /// <summary>
        /// Event name of the last manual login, either "GuestLogin" or "FBLogin". The timeout
        /// dialog in LoadRequiredInfo_i uses it as its OK event, so pressing OK runs the same login
        /// again. While it is empty, for example after an automatic Facebook replay through
        /// UserFbInfoLogin, OK only brings back the login buttons.
        /// </summary>
        private string _lastLoginEvent = "";

        /// <summary>
        /// Readiness flags read by IsRequiredFinished. Each is reset when its request starts and
        /// set by that request's callback. Some callbacks set their flag even on failure, so that
        /// request cannot hold up the login. Others set it only on a parsed success, and a failure
        /// there keeps the wait going until the timeout.
        /// </summary>
        private bool _isLoadGameStatus = false;
        /// <summary>
        /// Room the server reports the player is still in, filled by LoadGameStatus. When it is
        /// non-null, OnLoadRequiredFinish sends the player back into the room scene instead of the
        /// guide or lobby.
        /// </summary>
        private AKRoomInfo _joinedRoomInfo = null;
        private bool _isLoadBankruptStatus = false;
        private bool _isLoadShopDiscount = false;
        private bool _isLoadLocalPayInfo = false;
        private bool _isLoadShopAdvertise = false;
        private bool _isLoadRewardStatusInfo = false;
        private bool _isLoadRegisterAwardInfo = false;
        private bool _isLoadSignAwardBaseInfo = false;
        private bool _isLoadSignAwardSpinInfo = false;
        private bool _isLoadShopRoleStatus = false;
        private bool _isLoadNativeConfig = false;
        private bool _isHostConfigFinished = false;
        private bool _isLoadSelfInfo =false;
        /// <summary>
        /// Starts true, and no method of this class assigns it. IsRequiredFinished therefore does
        /// not wait on RequestUsingRole, whose callback sets no flag.
        /// </summary>
        private bool _isRequestUsingRole = true; //默认直接设置为TRUE
        /// <summary>
        /// Tracks the finish_op_guide call. LoadSelfInfo sets it straight to true when _noviceAward
        /// is non-zero, so only players whose award value is zero wait for that extra request.
        /// </summary>
        private bool _isMsgToServerAlreadyRegist = false;
        private bool _isLoadingTips = false;
        private bool _isLoadRoleGrowthConfig = false;
        private bool _isLoadUsingSceneTexure = false;
        private RqPerCompleteLoginType _rqPerCompleteLoginType = RqPerCompleteLoginType.None;

        /// <summary>
        /// Runs when the mediator is registered, before any login. It initializes the view and the
        /// Facebook helper and wipes singletons holding a previous account's data. It then shows
        /// any pending Facebook kick-out notice, starts the cached image cleanup and reads the
        /// local loading tips. The login itself starts later, from Start or from the preload event.
        /// </summary>
        public override void OnRegister()
		{
            base.OnRegister();

            _loginMainView.Init();
            FBUtils.Init();
            DoUserDataClear();
            JudgeNeedPopUpFbKickOutTip();
            LocalImageDeleter.AsyncCheckToDeleteCacheImgFileWhileInit();
            LoadingTipsConfig.ReadLoadingTipsConfig();
        }
        
	    /// <summary>
	    /// Unity start-up hook. It first stops the app data report.
	    /// </summary>
	    private void Start()
	    {
	        AppDataReportManager.Instance().StopReport();
	        // When resources are already marked complete, the automatic login runs at once and
	        // skips the permission check. Otherwise nothing starts here, and the login waits for
	        // "PreloadAssetsFinish".
	        if (LoginMainView._isResourceComplete)
	        {
	            CheckAutoLogin();
	        }
	    }

	    /// <summary>
	    /// Called with true to subscribe and with false to unsubscribe, so each event-to-handler
	    /// pair is added and removed by this one method. A handler added here without a matching
	    /// entry would never be detached.
	    /// </summary>
	    protected override void UpdateListener(bool toAdd)
	    {
	        base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd,"GuestLogin",OnGuestLogin);
            dispatcher.UpdateListener(toAdd,"FBLogin",OnFBLogin);
            dispatcher.UpdateListener(toAdd,"LoadRequiredInfo",OnLoadRequiredInfo);
            dispatcher.UpdateListener(toAdd,"PreloadAssetsFinish",OnPreloadAssetsFinished);
            dispatcher.UpdateListener(toAdd, "ApplyOutCurrentScene", OnApplyOut);
            dispatcher.UpdateListener(toAdd, "QuitGame", OnGameQuit);
            dispatcher.UpdateListener(toAdd, "UpLoadingGuideData", UpLoadingGuideData);
            dispatcher.UpdateListener(toAdd, "FBLoginFailedEvent", OnFBLoginFailedEvent);
            dispatcher.UpdateListener(toAdd, "OpenFansPage", OnOpenFansPage);
            dispatcher.UpdateListener(toAdd, "ShowLoginBtn", OnShowLoginBtn);
            dispatcher.UpdateListener(toAdd, "CancleUpdateGoOnGame", OnCancleUpdateGoOnGame);
            dispatcher.UpdateListener(toAdd, "VerificationPermissionsComplete", OnContinuLogin);

            // These two bind native permission callbacks on PermissionManager's own dispatcher
            // rather than on the mediator's dispatcher.
            VELLAVO.Manager.PermissionManager.Instance().UpdateListener(toAdd,"CheckAndRequestPermissionsCallback", OnRqPermissionsResult);
            VELLAVO.Manager.PermissionManager.Instance().UpdateListener(toAdd,"GotoSettingCallback", OnGotoSysSettingResult);
	    }

        /// <summary>
        /// Entry point for the "FBLogin" event. It does not log in yet: it records FacebookLogin
        /// and starts the permission check, and FBLogin runs from OnContinuLogin only once storage
        /// permission is allowed.
        /// </summary>
        private void OnFBLogin()
        {
            VerifyLoginPermissions(RqPerCompleteLoginType.FacebookLogin);
        }

        /// <summary>
        /// Runs after permission is granted. An offline device only gets a dialog. When the server
        /// has flagged Facebook login trouble, the SDK is skipped and the last account saved after
        /// a successful Facebook login is sent again. If no such account exists, a dialog offers
        /// guest login through its OK event. Otherwise the SDK callbacks are bound before
        /// FBUtils.FBLogin, so the result reaches this mediator.
        /// </summary>
        private void FBLogin()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo().ShowBlackBg(true)
                        .Content(LocalizationManager.Instance().GetLocalizationText("Reconnect_Failed_Back_Login"))
                        .ShowTwoBtn(false)
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK")));
                return;
            }

            // Set before the trouble branch, so a later timeout dialog replays "FBLogin" whichever
            // branch runs.
            _lastLoginEvent = "FBLogin";

            // The trouble flag is set only by CheckFbIsInTrouble, which runs after an SDK failure
            // with a code other than 102.
            if (UserInfoManager.Instance()._isFBLoginTrouble)
            {
                Debug.Log("_isFBLoginTrouble is true");

                // Holds the profile saved by ApiFBUserLogin after a server-accepted login; it is
                // null if no Facebook login has succeeded before.
                FBUserInfo fbUserInfo = UserInfoManager.Instance().GetLastFBLoginSuccessAccount();
                if (fbUserInfo != null)
                {
                    UserFbInfoLogin(fbUserInfo);
                }
                else
                {
                    dispatcher.Dispatch("ShowConfirmWindow",
                        ConfirmWindow.WindowInfo()
                            .Content(LocalizationManager.Instance().GetLocalizationText("FBLoginFailedSuggest"))
                            .OKText(LocalizationManager.Instance().GetLocalizationText("FBLoginFailedSuggestBtn"))
                            .OKEvent("GuestLogin", true).ShowClose(false).ShowBlackBg(true).ShowTwoBtn(false)
                        );
                }

                return;
            }

            Debug.Log("_isFBLoginTrouble is false");
            // The callbacks are reassigned on every attempt, right before the login call, so the
            // SDK's result reaches this instance's handlers.
            FBUtils.FBLoginSucced = FBLoginSuccess;
            FBUtils.FBLoginFaild = FBLoginFaild;
            FBUtils.FBGotMyInfo = FBGotMyInfo;

            // The login result comes back through the three callbacks above. A successful login
            // continues only when the profile JSON arrives in FBGotMyInfo.
            FBUtils.FBLogin();
        }

        /// <summary>
        /// Only logs. The server login starts later, when the SDK delivers the profile to
        /// FBGotMyInfo.
        /// </summary>
        private void FBLoginSuccess()
        {
            Debug.Log("LoginMainMediator FBLoginSuccess");
        }



        /// <summary>
        /// FB登录失败
        /// </summary>
        /// <param name="errCode"></param>
        private void FBLoginFaild(int errCode)
        {
            //影响调查： 101, 103, 104
            //可忽略：102, 107, 108, 109
            //可忽略：105, 106（含catch）
            if (errCode == 101 ||
                errCode == 103 ||
                errCode == 104 ||
                errCode == 105 ||
                errCode == 106)
            {
                Debug.LogWarningFormat("FB Loginfailed. errCode: {0}", errCode.ToString());
            }
            else
            {
                Debug.LogWarningFormat("FB Loginfailed. errCode: {0}", errCode.ToString());
            }
            // Every code except 102 asks the server whether Facebook login is in trouble. A true
            // answer sets the trouble flag, so the next FBLogin replays the saved account instead
            // of calling the SDK.
            if (errCode != 102)
            {
                //检查是否FB账户异常了
                CheckFbIsInTrouble();
            }

            // Raised as an event so that OnFBLoginFailedEvent can choose the tip text for this
            // code.
            dispatcher.Dispatch("FBLoginFailedEvent", errCode);
        }

        /// <summary>
        /// 登陆操作
        /// </summary>
        /// <param name="fbUserInfo"></param>
        private void UserFbInfoLogin(FBUserInfo fbUserInfo)
        {
            Debug.Log("userFbInfoLogin");
            if (fbUserInfo != null)
            {
                // Builds the avatar address from the Facebook user ID at a fixed 150 by 150 size
                // and writes it into the profile. The profile that ApiFBUserLogin saves on success
                // then holds the same address that was sent to the server.
                string fbHeadUrl = "https://graph.facebook.com/" + fbUserInfo._userID + "/picture?height=150&width=150";
                fbUserInfo._picture._data._url = fbHeadUrl;
                fbUserInfo._picture._data._width = "150";
                fbUserInfo._picture._data._height = "150";


                LoginRequestParameter requestInfo = new LoginRequestParameter();
                requestInfo._userAccount = fbUserInfo._userID;
                requestInfo._userName = fbUserInfo._name;
                // Type "1" tells the server and AccountManager that this is a Facebook account.
                // CheckAutoLogin later reads that type to choose the Facebook replay.
                requestInfo._userType = "1";//"0"表示:游客登陆，游客登陆时传0，  "1":表示FB登陆，FB或。"2"表示：HTC，HTC登陆时传2
                requestInfo._platform = "0";//"1"表示IOS,"0"表示ANDROID
                requestInfo._fbHeadUrl = fbHeadUrl;
                // Only the exact string "male" maps to "1". Any other value, including a different
                // letter case, sends "0".
                requestInfo._fbSex = fbUserInfo._sex.Equals("male") ? "1" : "0";
                dispatcher.Dispatch("ShowSceneLoading");
                // Passing 2 as retryTimes allows up to three login attempts in all; the count-down
                // is in TryToSwitchApiHost.
                ApiFBUserLogin(requestInfo, fbUserInfo, 2);
            }
            else
            {
                Debug.LogError("UserFbInfoLogin userinfo is null");
            }
        }

        /// <summary>
        /// Receives the profile JSON from the SDK. A payload that is not a JSON object is only
        /// logged. Any exception thrown while parsing or while starting the login is caught and
        /// logged, and in both cases no request reaches the server.
        /// </summary>
        private void FBGotMyInfo(string info)
        {
            try
            {
                Debug.LogFormat("FBGotMyInfo: {0}", info);
                // MiniJSON returns a dictionary only for a JSON object, so an array or scalar
                // payload takes the null branch.
                IDictionary iDict = Json.Deserialize(info) as IDictionary;
                if (iDict != null)
                {
                    FBUserInfo fbUserInfo = new FBUserInfo();
                    fbUserInfo.FromDictionary(iDict);
                    dispatcher.Dispatch("ShowSceneLoading");
                    UserFbInfoLogin(fbUserInfo);
                }
                else
                {
                    Debug.LogErrorFormat("FBGotMyInfo | failed. dict is null. info:{0}", info);
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("FBGotMyInfo invalid data: ex {0}", ex);
            }
        }

        /// <summary>
        /// Works like OnFBLogin: it records GuestLogin and waits for the permission result before
        /// GuestLogin runs.
        /// </summary>
        private void OnGuestLogin()
        {
            VerifyLoginPermissions(RqPerCompleteLoginType.GuestLogin);
        }

        /// <summary>
        /// Sends a login request and handles every outcome in its callback. These all go to
        /// TryToSwitchApiHost, which retries on another host while retryTimes is positive: network
        /// failures, unknown result codes, unparsed bodies, and codes 401, 406 and 405 that arrive
        /// without a body. With a body, a banned account, a forced update or maintenance ends the
        /// attempt with a dialog. Success stores the token in AccountManager and continues in
        /// UpdateOrStopServerAnnounce.
        /// </summary>
        private void ApiUserLogin(LoginRequestParameter parameter, int retryTimes)
        {
            Debug.Log("ApiUserLogin");

            // The builder's timeout and retry count apply inside a single WWWApiCall. The
            // retryTimes parameter is a separate, outer count of host switches.
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("login.direct").ApiRoute("login").ApiName("login")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiSyncParameter(parameter).ApiResponse(new LoginResponseParameter())
            .CallTimeout(5).RetryTimes(3).Build();

            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                // Dispatched first for every response, before any branch, whether or not the call
                // succeeded.
                dispatcher.Dispatch("SceneReadyLoading");
                
                // A transport failure goes straight to the host switch without reading any result
                // code.
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("login net failed");
                    TryToSwitchApiHost(parameter, apiResponse, retryTimes);
                
                    return;
                }

                LoginResponseParameter responseParameter = apiResponse._apiResponse as LoginResponseParameter;

                if (!apiResponse.ApiResultSuccess())
                {
                    // Without a parsed body, the ban branch is skipped and control falls through
                    // to the host retry below.
                    if (apiResponse.ApiResultCode().Equals("401"))
                    {
                        //账号被封
                        Debug.Log("UserLogin failed, User_Account_Forbid");
                        if (responseParameter != null)
                        {
                            UserForbidden(responseParameter);
                            return;
                        }
                    }
                    else if (apiResponse.ApiResultCode().Equals("406"))
                    {
                        //要求更新新版
                        Debug.Log("UserLogin failed, UpdateNewVersion");
                        if (responseParameter != null)
                        {
                            // Stores the version the server demands, so the update view and later
                            // screens can read it from AccountManager.
                            VersionInfo newVersionInfo = new VersionInfo();
                            newVersionInfo.m_newestVersion = responseParameter._lastestVersion;
                            newVersionInfo.m_versionUpdateType = VersionInfo.VersionUpdateType.GOOGLE_PLAY;
                            newVersionInfo.m_detailDesc = responseParameter._updateContent;
                            AccountManager.Instance().m_versionInfo = newVersionInfo;

                            _loginMainView.HideLoginBtns();
                            dispatcher.Dispatch("HideSceneLoading");
                            // A positive update count shows the update view with true as its first
                            // argument. Without one, the player sees only a two-second tip, and
                            // the login buttons stay hidden.
                            if (UserInfoManager.Instance().GetVersionUpdateCount() > 0)
                            {
                                dispatcher.Dispatch("ShowUpdateAnnounceView", new object[] {true, newVersionInfo});
                            }
                            else
                            {
                                TipParamConfig __tempParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                                __tempParam.Content = LocalizationManager.Instance().GetLocalizationText("LoginUpdateNewVersion");
                                __tempParam.ShowTime = 2f;
                                dispatcher.Dispatch("ShowCommonTip", __tempParam);
                            }

                            return;
                        }
                    }
                    else if (apiResponse.ApiResultCode().Equals("405"))
                    {
                        //服务器维护
                        Debug.Log("UserLogin failed, ServerMaitain");
                        if (responseParameter != null)
                        {
                            // The login buttons are hidden while the maintenance text is shown.
                            // Both OK and close dispatch "ShowLoginBtn" to bring them back.
                            _loginMainView.HideLoginBtns();
                            dispatcher.Dispatch("HideSceneLoading");
                            dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                    .Content(responseParameter._stopServingContent)
                                    .ShowClose(true)
                                    .CloseEvent("ShowLoginBtn")
                                    .ShowTwoBtn(false)
                                    .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                                    .OKEvent("ShowLoginBtn", true)
                            );
                            return;
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("userlogin failed, code = {0}", apiResponse.ApiResultCode());
                    }

                    // Reached for unknown codes, and for 401, 406 or 405 when no body was parsed.
                    TryToSwitchApiHost(parameter, apiResponse, retryTimes);
                    return;
                }

                // A successful result code with a body that did not parse is treated like a
                // failure and retried on another host.
                if (responseParameter == null)
                {
                    Debug.LogErrorFormat("login parse failed, resp:{0}", apiResponse._apiResponseData);
                    TryToSwitchApiHost(parameter, apiResponse, retryTimes);
                    return;
                }

                Debug.Log("Login success");

                // A new account is registered with its account name, type and token, and triggers
                // the new-user local push. A returning account only has its token and type stored.
                if (responseParameter._isNewRegister)
                {
                    AccountManager.Instance().OnUserRegister(parameter._userAccount, parameter._userType, responseParameter._userToken);

                    NativeServiceManager.Instance().RegisteredNewUserLocalPush();
                }
                else
                {
                    AccountManager.Instance().OnUserLogin(responseParameter._userToken, parameter._userType);
                }

                // The flag is only ever set to true here. LoadRecallAwardInfo clears it after its
                // own request succeeds.
                if (responseParameter._isNeedLoadRecall)
                {
                    UserInfoManager.Instance()._isNeedLoadRecallFlag = responseParameter._isNeedLoadRecall;
                }

                // Stored on success too, so that the update view shown by
                // UpdateOrStopServerAnnounce gets the same version info.
                VersionInfo newVersionInfo2 = new VersionInfo();
                newVersionInfo2.m_newestVersion = responseParameter._lastestVersion;
                newVersionInfo2.m_versionUpdateType = VersionInfo.VersionUpdateType.GOOGLE_PLAY;
                newVersionInfo2.m_detailDesc = responseParameter._updateContent;
                AccountManager.Instance().m_versionInfo = newVersionInfo2;

                // Decides whether the required-info load starts now or waits behind a stop-serving
                // or update notice.
                UpdateOrStopServerAnnounce(responseParameter, newVersionInfo2);
                AppDataReportManager.Instance()._gameLogicSwitch = responseParameter._gameLogicSwitch;
                AppDataReportManager.Instance()._fpsSwitch = responseParameter._fpsSwitch;
            });
        }

        /// <summary>
        /// Every call switches the API host first, including the last call, and then retries with
        /// one fewer attempt. Retries go through ApiUserLogin with the same parameter, so a
        /// Facebook retry still sends type "1". For example, starting from GuestLogin the attempts
        /// run with 2, 1 and 0. A failure at 0 logs the account out, shows the login buttons and
        /// shows a two-second tip chosen from the last result code.
        /// </summary>
        private void TryToSwitchApiHost(LoginRequestParameter parameter, IWWWPackage apiResponse, int retryTimes)
        {
            Debug.Log(string.Format("ApiUserLogin : retryTime = {0}", retryTimes.ToString()));
            WWWManager.Instance().SwitchApiHost();
            if (retryTimes > 0)
            {
                ApiUserLogin(parameter, retryTimes - 1);
            }
            else
            {
                AccountManager.Instance().OnUserLogout();
                _loginMainView.ShowLoginBtns();
                dispatcher.Dispatch("HideSceneLoading");
                string __tempString = LocalizationManager.Instance().GetLocalizationText("CheckNetwordBad");
                // Maps the last code to a message: "-1" means timeout, "3" a parameter error,
                // "406" an update and "405" maintenance. Any other code keeps the bad-network
                // text.
                if (apiResponse.ApiResultCode().Equals("-1"))
                {
                    Debug.Log("ApiUserLogin : Timeout");
                    __tempString = LocalizationManager.Instance().GetLocalizationText("LoginTimeOut");
                }
                else if (apiResponse.ApiResultCode().Equals("3"))
                {
                    Debug.Log("ApiUserLogin : ParameterError");
                    __tempString = LocalizationManager.Instance().GetLocalizationText("LoginParameterError");
                }
                else if (apiResponse.ApiResultCode().Equals("406"))
                {
                    Debug.Log("ApiUserLogin : UpdateNewVersion");
                    __tempString = LocalizationManager.Instance().GetLocalizationText("LoginUpdateNewVersion");
                }
                else if (apiResponse.ApiResultCode().Equals("405"))
                {
                    Debug.Log("ApiUserLogin : ServerMaitain");
                    __tempString = LocalizationManager.Instance().GetLocalizationText("LoginServerMaitain");
                }
                TipParamConfig __tempParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                __tempParam.Content = __tempString;
                __tempParam.ShowTime = 2f;
                dispatcher.Dispatch("ShowCommonTip", __tempParam);
            }
        }

        /// <summary>
        /// Same flow as ApiUserLogin, with the Facebook profile carried along. On success it also
        /// saves that profile as the last successful Facebook account, which FBLogin and
        /// CheckAutoLogin reuse, and copies the friend-upgrade flag.
        /// </summary>
        private void ApiFBUserLogin(LoginRequestParameter parameter, FBUserInfo fbUserInfo, int retryTimes)
        {
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("login.direct").ApiRoute("login").ApiName("login")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiSyncParameter(parameter).ApiResponse(new LoginResponseParameter())
            .CallTimeout(5).RetryTimes(3).Build();

            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                dispatcher.Dispatch("SceneReadyLoading");
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("login net failed");

                    TryToSwitchApiHost(parameter, apiResponse, retryTimes);

                    return;
                }

                LoginResponseParameter responseParameter = apiResponse._apiResponse as LoginResponseParameter;

                if (!apiResponse.ApiResultSuccess())
                {
                    if (apiResponse.ApiResultCode().Equals("401"))
                    {
                        //账号被封
                        Debug.Log("FbLogin failed, User_Account_Forbid");
                        if (responseParameter != null)
                        {
                            UserForbidden(responseParameter);
                            return;
                        }
                    }
                    else if (apiResponse.ApiResultCode().Equals("406"))
                    {
                        //要求更新新版
                        Debug.Log("FbLogin failed, UpdateNewVersion");
                        if (responseParameter != null)
                        {
                            VersionInfo newVersionInfo = new VersionInfo();
                            newVersionInfo.m_newestVersion = responseParameter._lastestVersion;
                            newVersionInfo.m_versionUpdateType = VersionInfo.VersionUpdateType.GOOGLE_PLAY;
                            newVersionInfo.m_detailDesc = responseParameter._updateContent;
                            AccountManager.Instance().m_versionInfo = newVersionInfo;

                            _loginMainView.HideLoginBtns();
                            dispatcher.Dispatch("HideSceneLoading");
                            if (UserInfoManager.Instance().GetVersionUpdateCount() > 0)
                            {
                                dispatcher.Dispatch("ShowUpdateAnnounceView", new object[] { true, newVersionInfo });
                            }
                            else
                            {
                                TipParamConfig __tempParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                                __tempParam.Content = LocalizationManager.Instance().GetLocalizationText("LoginUpdateNewVersion");
                                __tempParam.ShowTime = 2f;
                                dispatcher.Dispatch("ShowCommonTip", __tempParam);
                            }

                            return;
                        }
                    }
                    else if (apiResponse.ApiResultCode().Equals("405"))
                    {
                        //服务器维护
                        Debug.Log("FbLogin failed, ServerMaitain");
                        if (responseParameter != null)
                        {
                            _loginMainView.HideLoginBtns();
                            dispatcher.Dispatch("HideSceneLoading");
                            dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                    .Content(responseParameter._stopServingContent)
                                    .ShowClose(true)
                                    .CloseEvent("ShowLoginBtn")
                                    .ShowTwoBtn(false)
                                    .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                                    .OKEvent("ShowLoginBtn", true)
                            );
                            return;
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("FbLogin failed, code = {0}", apiResponse.ApiResultCode());
                    }

                    TryToSwitchApiHost(parameter, apiResponse, retryTimes);
                    return;
                }

                if (responseParameter == null)
                {
                    Debug.LogErrorFormat("login parse failed, resp:{0}", apiResponse._apiResponseData);
                    TryToSwitchApiHost(parameter, apiResponse, retryTimes);
                    return;
                }

                Debug.Log("Login FB success");

                if (responseParameter._isNewRegister)
                {
                    Debug.Log("is New Register");
                    AccountManager.Instance().OnUserRegister(parameter._userAccount, parameter._userType, responseParameter._userToken);

                    NativeServiceManager.Instance().RegisteredNewUserLocalPush();
                }
                else
                {
                    Debug.Log("is not New Register");
                    AccountManager.Instance().OnUserLogin(responseParameter._userToken, parameter._userType);
                }

                // Saved only after the server has accepted the login, so the trouble path and the
                // automatic login replay only an account that worked once.
                UserInfoManager.Instance().SaveLastFBLoginSuccessAccount(fbUserInfo);

                if (responseParameter._isNeedLoadRecall)
                {
                    UserInfoManager.Instance()._isNeedLoadRecallFlag = responseParameter._isNeedLoadRecall;
                }

                // Like the recall flag, this is only ever set to true here.
                if (responseParameter._isNeedUpgradeFbFriend)
                    UserInfoManager.Instance()._isNeedUpgradeFbFriend = responseParameter._isNeedUpgradeFbFriend;

                VersionInfo newVersionInfo2 = new VersionInfo();
                newVersionInfo2.m_newestVersion = responseParameter._lastestVersion;
                newVersionInfo2.m_versionUpdateType = VersionInfo.VersionUpdateType.GOOGLE_PLAY;
                newVersionInfo2.m_detailDesc = responseParameter._updateContent;
                AccountManager.Instance().m_versionInfo = newVersionInfo2;

                UpdateOrStopServerAnnounce(responseParameter, newVersionInfo2);
                AppDataReportManager.Instance()._gameLogicSwitch = responseParameter._gameLogicSwitch;
                AppDataReportManager.Instance()._fpsSwitch = responseParameter._fpsSwitch;
            });
        }

        /// <summary>
        /// Runs when asset preloading ends. It enables the permission manager and starts the native
        /// referrer, carrier and advertising-ID services. It then begins the automatic login, which
        /// goes through the permission check.
        /// </summary>
        private void OnPreloadAssetsFinished()
        {
            PermissionManager.Instance().OpenSwitch();
            NativeServiceManager.Instance().SetReferrerReceiverActivate();
            NativeServiceManager.Instance().InitTelcoInfo();
            NativeServiceManager.Instance().GetAdjustGoogleAdId();
            TryToCheckAutoLogin();
        }

        /// <summary>
        /// Records AutoLogin, so that a granted permission leads to CheckAutoLogin in
        /// OnContinuLogin.
        /// </summary>
        private void TryToCheckAutoLogin()
        {
            Debug.Log("TrtToCheckAutoLogin");
            VerifyLoginPermissions(RqPerCompleteLoginType.AutoLogin);
        }

        /// <summary>
        /// Chooses the automatic login from the stored account. An offline device gets a dialog and
        /// the login buttons. With no login, or with type "-1", only the buttons are shown. Type
        /// "0" repeats the guest login. Type "1" replays the last saved Facebook account, or shows
        /// the buttons if none was saved. Any other type does nothing here.
        /// </summary>
        private void CheckAutoLogin()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo().ShowBlackBg(true)
                        .Content(LocalizationManager.Instance().GetLocalizationText("Reconnect_Failed_Back_Login"))
                        .ShowTwoBtn(false)
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK")));
                _loginMainView.ShowLoginBtns();
                return;
            }

            // Type "-1" is treated the same as having no login at all.
            if (!AccountManager.Instance().IsUserLogin() || AccountManager.Instance().GetUserType().Equals("-1"))
            {
                _loginMainView.ShowLoginBtns();
            }
            else if (AccountManager.Instance().GetUserType() == "0")
            {
                GuestLogin();
            }
            else if (AccountManager.Instance().GetUserType() == "1")
            {
                // No saved profile means no Facebook login has succeeded on this device, so there
                // is nothing to replay.
                FBUserInfo fBUserInfo = UserInfoManager.Instance().GetLastFBLoginSuccessAccount();

                if (fBUserInfo == null)
                {
                    _loginMainView.ShowLoginBtns();
                    return;
                }

                // The Facebook SDK is initialized first, and the server login runs inside its
                // completion callback.
                FBUtils.InitFB(
                    delegate
                    {
                        UserFbInfoLogin(fBUserInfo);
                    },
                    null
                );
            }
        }

        /// <summary>
        /// Fires every startup request at once; none waits for another. Their callbacks set the
        /// readiness flags. The recall, gashapon, role and news requests set no flag, so the wait
        /// does not depend on them. LoadSelfInfo may add the finish_op_guide request from its
        /// callback.
        /// </summary>
        private void OnLoadRequiredInfo()
        {
            Debug.Log("OnLoadRequiredInfo");
            RequestLoadingTips();
            LoadSelfInfo();
            RequestUsingRole();
            RequestRoleNewsMsg();
            LoadHostConfig();
            LoadRewardStatusInfo();
            LoadRegisterAwardInfo();
            LoadSignBaseAwardInfo();
            LoadSignSpineInfo();
            LoadRecallAwardInfo();
            LoadShopDiscountInfo();
            LoadLocalPaySwitch();
            LoadShopAdvertise();
            LoadGameStatus();
            LoadAppNativeConfig();
            RequestRoleGrowthDetail();
            OnGetGashaponInfo();
            
           // Stops an earlier poll, so that a repeated "LoadRequiredInfo" restarts the
           // thirty-second window instead of running two waits.
           if (_routineCheckLoadRequired != null)
            {
                StopCoroutine(_routineCheckLoadRequired);
            }

            // The poll starts after all requests are sent, and its timer starts with it.
            _routineCheckLoadRequired = StartCoroutine(LoadRequiredInfo_i());
        }

        /// <summary>
        /// Asks for confirmation. The OK button dispatches "QuitGame", which OnGameQuit handles.
        /// </summary>
        private void OnApplyOut()
        {
            dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                    .Content(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("AskContentQuitGame"))
                                    .CancelText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("Cancel"))
                                    .OKText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("OK"))
                                    .ShowClose(true)
                                    .ShowBlackBg(true)
                                    .ShowTwoBtn(true)
                                    .OKEvent("QuitGame", true)
                               );

        }

        /// <summary>
        /// Application.isPlaying is false when the editor is not in play mode, so Quit is only
        /// called while the game runs.
        /// </summary>
        private void OnGameQuit()
        {
            if (Application.isPlaying)
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Expects an int in the event data, as FBLoginFaild sends. Codes 103 and 104 show the
        /// permission text, and 107 and 108 the profile text. Code 102, like any other code, keeps
        /// the general failure text.
        /// </summary>
        private void OnFBLoginFailedEvent(IEvent evt)
        {
            int errCode = (int)evt.data;

            string content = LocalizationManager.Instance().GetLocalizationText("FbLoginFailed");

            switch (errCode)
            {
                case 102:
                    content = LocalizationManager.Instance().GetLocalizationText("FbLoginFailed");
                    break;
                case 103:
                    content = LocalizationManager.Instance().GetLocalizationText("CanNotGetFbPessmison");
                    break;
                case 104:
                    content = LocalizationManager.Instance().GetLocalizationText("CanNotGetFbPessmison");
                    break;
                case 107:
                    content = LocalizationManager.Instance().GetLocalizationText("CanNotGetFbInfo");
                    break;
                case 108:
                    content = LocalizationManager.Instance().GetLocalizationText("CanNotGetFbInfo");
                    break;
            }

            TipParamConfig __tempParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            __tempParam.Content = content;
            __tempParam.ShowTime = 2f;
            dispatcher.Dispatch("ShowCommonTip", __tempParam);
        }

        /// <summary>
        /// Cancel action of the ban dialog. It restores the login buttons before opening the
        /// Facebook fan page.
        /// </summary>
        private void OnOpenFansPage()
        {
            _loginMainView.ShowLoginBtns();
            FBUtils.FBOpenFanPage();
        }

        private void OnShowLoginBtn()
        {
            _loginMainView.ShowLoginBtns();
        }

        /// <summary>
        /// Final step once all required data has arrived. The novice guide step is reconciled with
        /// the server so the higher value wins. For example, local 5 with server 3 uploads 5
        /// through "UpLoadingGuideData", while server 7 with local 5 overwrites the local value
        /// with 7. Next, the push device is registered, and then the scene is chosen.
        /// </summary>
        private void OnLoadRequiredFinish()
        {
            int curGuideStep = NoviceGuideData.GetInstance().GetGuideData();
            int serverGuideStep = UserInfoManager.Instance()._selfBaseInfo._guideState;
            // Equal values also take this branch, so an upload only happens when the local step is
            // strictly ahead.
            if (serverGuideStep >= curGuideStep)
            {
                NoviceGuideData.GetInstance().SetGuideData(serverGuideStep);
            }
            else
            {
                dispatcher.Dispatch("UpLoadingGuideData",curGuideStep);
            }

            // Registration is timed with realtimeSinceStartup, and the logs report how long the
            // native call took.
            float registerPushBeginTime = Time.realtimeSinceStartup;
            Debug.LogFormat("RegisterGooglePushDevice start:{0}", registerPushBeginTime);
            NativeServiceManager.Instance().RegisterGooglePushDevice();
            Debug.LogFormat("RegisterGooglePushDevice end. cost time:{0}", Time.realtimeSinceStartup - registerPushBeginTime);
            // A room from LoadGameStatus is written as JSON to PlayerPrefs under "##JoinRoomInfo"
            // before the room scene loads, so the room data is still there after the scene change.
            if (_joinedRoomInfo != null)
            {
                PlayerPrefs.SetString("##JoinRoomInfo", MiniJSON.Json.Serialize(_joinedRoomInfo.ToDictionary()));
                SceneLoadingManager.Instance().LoadScene("AKGameRoom");
            }
            else
            {
                // A zero _noviceAward sends the player to the guide; any other value goes to the
                // lobby.
                if (UserInfoManager.Instance()._selfBaseInfo._noviceAward == 0)
                {
                    SceneLoadingManager.Instance().LoadScene("Guide");
                }
                else
                {
                    SceneLoadingManager.Instance().LoadScene("Lobby");
                }
            }
        }

        /// <summary>
        /// Polls once per frame and takes its start time when it begins. With a start of 1,000,000
        /// ms, the timeout fires once the clock passes 1,030,000 ms. The coroutine then ends
        /// without loading a scene. On success it dispatches "SceneReadyLoading" and calls
        /// OnLoadRequiredFinish.
        /// </summary>
        private IEnumerator LoadRequiredInfo_i()
        {
            long loadRequiredTimestamp = DateTime.Now.Ticks / 10000;
            while (!IsRequiredFinished())
            {
                long now = DateTime.Now.Ticks / 10000;
                // The comparison is strict, so the timeout fires only once more than
                // _loadRequiredTimeout milliseconds have passed.
                if (loadRequiredTimestamp + _loadRequiredTimeout < now)
                {
                    dispatcher.Dispatch("HideSceneLoading");
                    // Both dialogs disable Escape, and their close button shows the login buttons.
                    // They differ only in the OK event: with no recorded login, OK shows the
                    // buttons; otherwise it repeats that login.
                    if(string.IsNullOrEmpty(_lastLoginEvent))
                        dispatcher.Dispatch("ShowConfirmWindow",
                            ConfirmWindow.WindowInfo()
                                .Content(LocalizationManager.Instance().GetLocalizationText("CheckNetwordBad"))
                                .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                                .ShowClose(true)
                                .ShowBlackBg(true)
                                .ShowTwoBtn(false).SetCanPressEscape(false)
                                .CloseEvent("ShowLoginBtn")
                                .OKEvent("ShowLoginBtn", true)
                        );
                    else
                        dispatcher.Dispatch("ShowConfirmWindow",
                        ConfirmWindow.WindowInfo()
                            .Content(LocalizationManager.Instance().GetLocalizationText("CheckNetwordBad"))
                            .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                            .ShowClose(true)
                            .ShowBlackBg(true)
                            .ShowTwoBtn(false).SetCanPressEscape(false)
                            .CloseEvent("ShowLoginBtn")
                            .OKEvent(_lastLoginEvent, true)
                    );
                    // Ends the poll, so a response that arrives late no longer leads to a scene
                    // change.
                    yield break;
                }
                yield return null;
            }
            // Tells the loading screen the data is ready before the next scene is chosen.
            dispatcher.Dispatch("SceneReadyLoading");
            OnLoadRequiredFinish();
        }

        /// <summary>
        /// True only when the player's base info is present in UserInfoManager and every flag
        /// listed here is set. A new required request needs its flag added here and reset when that
        /// request starts, or the wait will not cover it.
        /// </summary>
        private bool IsRequiredFinished()
        {
            if ((UserInfoManager.Instance()._selfBaseInfo != null)          //GET SELF INFO
                && _isLoadShopDiscount                                      //GET SHOP DIS
                && _isLoadLocalPayInfo                                      //GET LOCAL PAY SWITCH
                && _isLoadShopAdvertise                                     //GET SHOP ADVERTISE
                && _isLoadRewardStatusInfo                                  //GET REWARDS STATUS
                && _isLoadRegisterAwardInfo                                 //GET REGISTER REWARD
                && _isLoadSignAwardBaseInfo                                 //GET SIGN IN INFO
                && _isLoadSignAwardSpinInfo                                 //GET SPIN INFO
                && _isLoadGameStatus                                        //GET GAME STATUS
                && _isRequestUsingRole                                      //GET ROLE INFO
                && _isLoadNativeConfig                                      //GET NATIVE CONFIG
                && _isHostConfigFinished                                    //GET HOST CONFIG
                && _isLoadSelfInfo                                          //GET Ext Buff
                && _isMsgToServerAlreadyRegist                              //MSG SERVER ALREADY REGISTER
                && _isLoadingTips &&
                _isLoadRoleGrowthConfig                                     //修改支持角色成长
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reports the finished guide step for a player whose _noviceAward is zero. The flag turns
        /// true only on full success, so any failure here holds the login until the thirty-second
        /// timeout.
        /// </summary>
        private void MsgToServerAlreadyRegist()
        {
            _isMsgToServerAlreadyRegist = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("freecoins.direct").ApiRoute("freecoins").ApiName("finish_op_guide")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("MsgToServerAlreadyRegist | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator::MsgToServerAlreadyRegist failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                _isMsgToServerAlreadyRegist = true;
            });
        }

        /// <summary>
        /// The flag is set as soon as any response arrives. A failure leaves _shopDiscountInfo
        /// unchanged and does not block the login.
        /// </summary>
        private void LoadShopDiscountInfo()
        {
            _isLoadShopDiscount = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("goods.direct").ApiRoute("goods").ApiName("goods_hall_offer")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new ShopDiscountInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                // Set before any check, so the wait counts this request as done even when it
                // failed.
                _isLoadShopDiscount = true;

                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadShopDiscountInfo | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator::LoadShopDiscountInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                ShopDiscountInfo responseParameter = apiResponse._apiResponse as ShopDiscountInfo;
                if (responseParameter == null)
                {
                    Debug.LogError("ShopDiscountInfo parse failed");
                    return;
                }

                UserInfoManager.Instance()._shopDiscountInfo = responseParameter;
            });
        }

        /// <summary>
        /// Unlike the discount request, this flag becomes true only after a parsed success, so any
        /// failure blocks the wait until the timeout.
        /// </summary>
        private void LoadLocalPaySwitch()
        {
            _isLoadLocalPayInfo = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("goods.direct").ApiRoute("goods").ApiName("is_open_self_pay")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new ShopLocalPaySwitch())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadLocalPaySwitch | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator::LoadLocalPaySwitch failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                ShopLocalPaySwitch responseParameter = apiResponse._apiResponse as ShopLocalPaySwitch;
                if (responseParameter == null)
                {
                    Debug.LogError("ShopLocalPaySwitch parse failed");
                    return;
                }

                // Marked done only after a body has parsed, and just before the switch is stored.
                _isLoadLocalPayInfo = true;

                UserInfoManager.Instance()._localPaySwitch = responseParameter;
            });
        }

        /// <summary>
        /// Loads the player's own base info. On success the info goes into UserInfoManager, which
        /// IsRequiredFinished also checks. Any failure leaves _isLoadSelfInfo false, so the login
        /// waits for the timeout.
        /// </summary>
        private void LoadSelfInfo()
        {
            _isLoadSelfInfo = false;

            Debug.Log("Login Mediator LoadSelfInfo");
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("baseinfo").ApiName("self_base_info")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new UserBaseInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoginMainMediator LoadSelfInfo:: network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator::LoadSelfInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                UserBaseInfo userBaseInfo = apiResponse._apiResponse as UserBaseInfo;
                if (userBaseInfo == null)
                {
                    Debug.LogError("LoadSelfInfo parse failed");
                    return;
                }

                _isLoadSelfInfo = true;

                Debug.Log("LoadSelfInfo success");
                UserInfoManager.Instance().SetUserInfo(userBaseInfo);

                // A zero _noviceAward triggers the extra finish_op_guide report; the same value
                // later sends the player to the guide scene.
                if (userBaseInfo._noviceAward == 0)
                {
                    MsgToServerAlreadyRegist();
                }
                else
                {
                    // No report is needed here, so that step counts as done at once.
                    _isMsgToServerAlreadyRegist = true;
                }
            });
        }

        /// <summary>
        /// Done as soon as a response arrives, whatever the outcome, like the discount request.
        /// </summary>
        private void LoadShopAdvertise()
        {
            _isLoadShopAdvertise = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("goods.direct").ApiRoute("goods").ApiName("goods_notice_page")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new AdvertiseListResponse())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                _isLoadShopAdvertise = true;
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadShopAdvertise | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoadShopAdvertise failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                AdvertiseListResponse responseParameter = apiResponse._apiResponse as AdvertiseListResponse;
                if (responseParameter == null)
                {
                    Debug.LogError("LoadShopAdvertise | parse failed !");
                    return;
                }

                Debug.Log(" LoadShopAdvertise request success !");
                UserInfoManager.Instance()._shopAdvertise = responseParameter;
            });
        }

        /// <summary>
        /// Runs only when a login response asked for it, and sets no readiness flag, so the wait
        /// never depends on it.
        /// </summary>
        private void LoadRecallAwardInfo()
        {
            if (!UserInfoManager.Instance()._isNeedLoadRecallFlag)
            {
                return;
            }
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("freecoins.direct").ApiRoute("freecoins").ApiName("get_recall_login_reward")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new RecallAwardInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadRecallAwardInfo | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoadRecallAwardInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                RecallAwardInfo responseParameter = apiResponse._apiResponse as RecallAwardInfo;
                if (responseParameter == null)
                {
                    Debug.LogError("LoadRecallAwardInfo | parse failed");
                    return;
                }
                // Cleared only after a parsed success, so a failed request is sent again on the
                // next required-info load.
                UserInfoManager.Instance()._isNeedLoadRecallFlag = false;
                UserInfoManager.Instance()._recallAwardInfo = responseParameter;
            });
        }

        /// <summary>
        /// The flag is true only after a parsed success. Each failure branch sets it back to false
        /// explicitly.
        /// </summary>
        private void LoadRewardStatusInfo()
        {
            _isLoadRewardStatusInfo = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("baseinfo").ApiName("module_disable")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new RewardDisableResponse())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadRewardStatusInfo : net failed");
                    _isLoadRewardStatusInfo = false;
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoadRewardStatusInfo failed, code:{0}", apiResponse.ApiResultCode());
                    _isLoadRewardStatusInfo = false;
                    return;
                }

                RewardDisableResponse responseParameter = apiResponse._apiResponse as RewardDisableResponse;
                if (responseParameter == null)
                {
                    Debug.LogError("LoadRewardStatusInfo parse failed");
                    _isLoadRewardStatusInfo = false;
                    return;
                }

                _isLoadRewardStatusInfo = true;
                UserInfoManager.Instance()._rewardDisableResponse = responseParameter;
            });
        }

        /// <summary>
        /// Sets no readiness flag. On a parsed success it replaces the egg list in NiudanModel; a
        /// failure leaves the earlier list in place.
        /// </summary>
        private void OnGetGashaponInfo()
        {
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("bag.direct").ApiRoute("bag").ApiName("gashapon_info")
             .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new NiudanInfoList())
             .CallTimeout(5).RetryTimes(3).Build();

            WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("OnGetGashaponInfo | request failed ! Code:" + apiResponse.ApiResultCode());
                   
                        return;
                    
                }

                NiudanInfoList responseParameter = apiResponse._apiResponse as NiudanInfoList;
                if(responseParameter!=null)
                {
                    NiudanModel.Instance._niudanInfos = responseParameter._eggInfos;
                }
               
            });
        }
        /// <summary>
        /// Register award info. A server error code sets the flag so that case does not block the
        /// login. A network failure or an unparsed body keeps it false until the timeout. On
        /// success the info is stored and its images are preloaded.
        /// </summary>
        private void LoadRegisterAwardInfo()
        {
            _isLoadRegisterAwardInfo = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("baseinfo").ApiName("get_reg_reward_info")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new RegistRewardInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiRequest.ApiCallSuccess())
                {
                    Debug.Log("RegisterAwardInfo network failed.");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogFormat("RegisterAwardInfo failed. response code: {0}", apiResponse.ApiResultCode());
                    // A server error counts as loaded, so an account without this reward can still
                    // finish logging in.
                    _isLoadRegisterAwardInfo = true;
                    return;
                }

                RegistRewardInfo responseParameter = apiResponse._apiResponse as RegistRewardInfo;
                if (responseParameter == null)
                {
                    Debug.LogError("LoginMainMediator.LoadRegisterAwardInfo responseParameter is null!");
                    return;
                }

                _isLoadRegisterAwardInfo = true;
                RegisterAwardModel.Instance._regAwardInfo = responseParameter;
                PreLoadRegisterSprite();
            });
        }

        /// <summary>
        /// Preloads the main picture and each award's picture into the item image cache, so the
        /// register award screen can show them at once. It reads _regAwardInfo and its award list
        /// without null checks; its only caller runs it right after storing a parsed response.
        /// </summary>
        private void PreLoadRegisterSprite()
        {
            //提前加载注册奖励界面的图片
            RegistRewardInfo registRewardInfo = RegisterAwardModel.Instance._regAwardInfo;
            LocalImageLoader.GetInstance().PreLoadImage(registRewardInfo.image_url, EM_LocalLoaderType.ItemImg);
            // One preload per award entry, in list order; an empty list preloads only the main
            // picture.
            for (int index = 0; index < registRewardInfo.m_awardInfoList.Count; index++)
            {
                LocalImageLoader.GetInstance().PreLoadImage(registRewardInfo.m_awardInfoList[index].m_url, EM_LocalLoaderType.ItemImg);
            }
        }

        /// <summary>
        /// The flag is set first, so any outcome counts as loaded. Only a parsed success updates
        /// the sign-in model.
        /// </summary>
        protected void LoadSignBaseAwardInfo()
        {
            _isLoadSignAwardBaseInfo = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("freecoins.direct").ApiRoute("freecoins").ApiName("get_signin_reward_info")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new SignInDetailInfoResponse())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                Debug.Log("SignBaseAwardInfo response");

                _isLoadSignAwardBaseInfo = true;

                if (!apiRequest.ApiCallSuccess())
                {
                    Debug.Log("SignBaseAwardInfo network failed.");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("SignBaseAwardInfo failed. response code: {0}", apiResponse.ApiResultCode());
                    return;
                }

                SignInDetailInfoResponse respParam = apiResponse._apiResponse as SignInDetailInfoResponse;
                if (respParam == null)
                {
                    Debug.LogErrorFormat("SignBaseAwardInfo | request failed ! resp:{0}", apiResponse._apiResponseData);
                    return;
                }

                SignInAwardModel.Instance._currentCoins = respParam._coinsCount;
                SignInAwardModel.Instance._signInDetailInfoResponse = respParam;
                // Stores the day of the month as two digits, for example the 7th becomes "07",
                // next to the detail it belongs to.
                SignInAwardModel.Instance._lastLoadDetailsInfoDay = System.DateTime.Now.Day.ToString("D2");
            });
        }

        /// <summary>
        /// Same pattern as LoadSignBaseAwardInfo: the flag is set on any response, and the spin
        /// info plus a two-digit day are stored only after a parse.
        /// </summary>
        protected void LoadSignSpineInfo()
        {
            _isLoadSignAwardSpinInfo = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("freecoins.direct").ApiRoute("freecoins").ApiName("get_signin_spin_info")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new SignInSpineInfoResponse())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                Debug.Log("SignSpineInfo response");

                _isLoadSignAwardSpinInfo = true;

                if (!apiRequest.ApiCallSuccess())
                {
                    Debug.Log("SignSpineInfo network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("SignSpineInfo failed. response code: {0}", apiResponse.ApiResultCode());
                    return;
                }

                SignInSpineInfoResponse respParam = apiResponse._apiResponse as SignInSpineInfoResponse;
                if (respParam == null)
                {
                    Debug.LogErrorFormat("SignSpineInfo | request failed ! resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                SignInAwardModel.Instance._signInSpineInfoResponse = respParam;
                SignInAwardModel.Instance._lastLoadSpineInfoDay = System.DateTime.Now.Day.ToString("D2");
            });
        }

        /// <summary>
        /// Host configuration. Only a parsed success sets the flag, so a failure here holds the
        /// login until the timeout.
        /// </summary>
        private void LoadHostConfig()
        {
            _isHostConfigFinished = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("baseinfo").ApiName("get_host_config")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new HostConfigInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoginMainMediator LoadHostConfig:: network failed");
                    _isHostConfigFinished = false;
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator::LoadHostConfig failed, code:{0}", apiResponse.ApiResultCode());
                    _isHostConfigFinished = false;
                    return;
                }

                HostConfigInfo responseParameter = apiResponse._apiResponse as HostConfigInfo;
                if (responseParameter == null)
                {
                    Debug.LogError("LoadHostConfig | parse failed !");
                    _isHostConfigFinished = false;
                    return;
                }

                // Applied to both the HTTP and the socket manager before the flag is set, so the
                // next scene starts with the updated hosts.
                WWWManager.Instance().UpdateHostInfo(responseParameter);
                SocketManger.Instance().UpdateHostInfo(responseParameter);
                _isHostConfigFinished = true;
            });
        }

        /// <summary>
        /// Asks whether the player is still in a game room. Only a parsed success keeps a room,
        /// which OnLoadRequiredFinish then rejoins. A network failure or an unlisted code keeps the
        /// flag false and holds the wait.
        /// </summary>
        private void LoadGameStatus()
        {
            _isLoadGameStatus = false;

            // Cleared before the request, so a result from an earlier login cannot send this one
            // into an old room.
            _joinedRoomInfo = null;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("match.direct").ApiRoute("ak.game.match").ApiName("ak_apply_game_status")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new AKRoomInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadGameStatus net failed");
                    _isLoadGameStatus = false;
                    _joinedRoomInfo = null;
                    return;
                }

                // Codes 1703 and 1701 count as loaded with no room to rejoin. Any other code
                // blocks the wait.
                if (!apiResponse.ApiResultSuccess())
                {
                    //玩家既不在房间中
                    if (apiResponse.ApiResultCode().Equals("1703"))
                    {
                        _isLoadGameStatus = true;
                    }
                    //玩家不在游戏中
                    else if (apiResponse.ApiResultCode().Equals("1701"))
                    {
                        _isLoadGameStatus = true;
                    }
                    else
                    {
                        Debug.LogErrorFormat("LoadGameStatus load failed, code = {0}", apiResponse.ApiResultCode());
                        _isLoadGameStatus = false;
                    }

                    _joinedRoomInfo = null;

                    return;
                }

                AKRoomInfo serverResponseInfo = apiResponse._apiResponse as AKRoomInfo;
                if (serverResponseInfo == null)
                {
                    Debug.LogError("LoadGameStatus parse failed");
                    // An unparsed body also counts as loaded with no room, so it does not block
                    // the login.
                    _isLoadGameStatus = true;
                    _joinedRoomInfo = null;
                    return;
                }

                _isLoadGameStatus = true;
                _joinedRoomInfo = serverResponseInfo;
            });
        }

        private void LoadShopRoleSwitchStatus()
        {
            _isLoadShopRoleStatus = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("goods.direct").ApiRoute("goods").ApiName("goods_switch")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new ShopRoleSwitch())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadShopRoleSwitchStatus net failed");
                    _isLoadShopRoleStatus = false;
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoadShopRoleSwitchStatus load failed, code = {0}", apiResponse.ApiResultCode());
                    _isLoadShopRoleStatus = true;
                    return;
                }

                ShopRoleSwitch serverResponseInfo = apiResponse._apiResponse as ShopRoleSwitch;
                if (serverResponseInfo == null)
                {
                    Debug.LogError("LoadShopRoleSwitchStatus parse failed");
                    _isLoadShopRoleStatus = true;
                    return;
                }

                _isLoadShopRoleStatus = true;
                UserInfoManager.Instance()._shopRoleSwitch = serverResponseInfo;
            });
        }

        /// <summary>
        /// URL configuration. The flag becomes true only after a parsed success, and the config is
        /// then handed to AppConfigPackage.
        /// </summary>
        private void LoadAppNativeConfig()
        {
            _isLoadNativeConfig = false;
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("baseinfo").ApiName("get_url_config")
                .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new AppConfigPackageInfo())
                .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadAppNativeConfig  | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoadAppNativeConfig load failed , code = {0}", apiResponse.ApiResultCode());
                    return;
                }

                AppConfigPackageInfo serverResponseInfo = apiResponse._apiResponse as AppConfigPackageInfo;
                if (serverResponseInfo == null)
                {
                    Debug.LogErrorFormat("LoadAppNativeConfig  | parse failed,  resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                _isLoadNativeConfig = true;
                AppConfigPackage.SetConfig(serverResponseInfo);
            });
        }

        /// <summary>
        /// Sets no readiness flag. On a parsed success it stores the role and tells
        /// RoleExperienceManager that the role changed.
        /// </summary>
        private void RequestUsingRole()
        {
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("bag.direct").ApiRoute("bag").ApiName("query_using_role")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new TFBaseRoleInfo())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.LogError("LoginMainRequestUsingRole : network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainRequestUsingRole | request query_using_role failed ! Code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                TFBaseRoleInfo respParam = apiResponse._apiResponse as TFBaseRoleInfo;
                if (respParam == null)
                {
                    Debug.LogErrorFormat("LoginMainRequestUsingRole | parse failed ! resp:{0}", apiResponse._apiResponseData);
                    return;
                }

                Debug.Log("LoginMainRequestUsingRole | repRoleInfo parse success !");
                UserInfoManager.Instance()._roleInfo = respParam;
                // Called after the role is stored, so the experience manager reads the new role.
                RoleExperienceManager.GetInstance().OnRoleChangeEvent();
            });
        }

        /// <summary>
        /// Sets no readiness flag. On a parsed success it hands the new-role, new-avatar and
        /// upgradable-role ID lists to RoleManager.
        /// </summary>
        private void RequestRoleNewsMsg()
        {
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("bag.direct").ApiRoute("bag").ApiName("is_have_new_msg")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new IsHaveNewMsgApi())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.LogError("RequestRoleNewsMsg : network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("RequestRoleNewsMsg | request is_have_new_msg ! Code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                IsHaveNewMsgApi respParam = apiResponse._apiResponse as IsHaveNewMsgApi;
                if (respParam == null)
                {
                    Debug.LogErrorFormat("RequestRoleNewsMsg | parse failed ! resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                //调用setNewRoleID
                RoleManager.GetInstance().SetNewRoleIDList(respParam.v_ListNewRoleID);
                RoleManager.GetInstance().SetNewAvatarIDList(respParam.v_ListAvatarID);
                
                RoleManager.GetInstance().SetCanUpgradeRoleIDList(respParam.v_ListUpgradeRoleID);
            });
        }

        /// <summary>
        /// Shows the ban dialog and hides the login buttons. Cancel dispatches "OpenFansPage"; OK
        /// and close dispatch "ShowLoginBtn".
        /// </summary>
        private void UserForbidden(LoginResponseParameter param)
        {
            Debug.Log("UserLogin : User_Account_Forbid");
            dispatcher.Dispatch("HideSceneLoading");
            _loginMainView.HideLoginBtns();

            int forbiddenTime;
            string forbiddenTimeString;
            // A value that parses to a positive int is formatted as a date and time down to the
            // minute. Zero, a negative value or a non-numeric string shows the permanent-ban text
            // instead.
            if(int.TryParse(param._forbiddenTime,out forbiddenTime) && forbiddenTime>0)
            {
                forbiddenTimeString = FormatUtil.FormatTimestampToYMDHM(forbiddenTime);
            }
            else
            {
                forbiddenTimeString = LocalizationManager.Instance().GetLocalizationText("UserForbiddenForever");
            }

            // The localized template receives three arguments in order: the ban reason, the end
            // time and the user ID.
            string content = string.Format(LocalizationManager.Instance().GetLocalizationText("LoginUserAccountForbid"), param._forbiddenReason, forbiddenTimeString, param._userID);
            dispatcher.Dispatch("ShowConfirmWindow",
                ConfirmWindow.WindowInfo()
                    .Content(content)
                    .CancelText(LocalizationManager.Instance().GetLocalizationText("FansPage"))
                    .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                    .CancelEvent("OpenFansPage", true)
                    .OKEvent("ShowLoginBtn", true)
                    .CloseEvent("ShowLoginBtn")
            );
        }

        /// <summary>
        /// Asks the server whether Facebook logins are in trouble. Only a true answer is written,
        /// and this method never sets the flag back to false.
        /// </summary>
        private void CheckFbIsInTrouble()
        {
            Debug.Log("CheckFbIsInTrouble");
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("login.direct").ApiRoute("login").ApiName("is_fb_trouble")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new FBLoginTrouble())
            .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("CheckFbIsInTrouble net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("CheckFbIsInTrouble load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }

                FBLoginTrouble fbLoginTroubleResponse = apiResponse._apiResponse as FBLoginTrouble;
                if (fbLoginTroubleResponse == null)
                {
                    Debug.LogError("request CheckFbIsInTrouble parse failed");
                    return;
                }

                Debug.Log("request CheckFbIsInTrouble success");

                // A false answer leaves the current trouble flag unchanged.
                if (fbLoginTroubleResponse._isFBLoginTrouble == false)
                {
                    Debug.Log(" CheckFbIsInTrouble is false");
                    return;
                }

                Debug.Log(" CheckFbIsInTrouble is true");

                UserInfoManager.Instance()._isFBLoginTrouble = fbLoginTroubleResponse._isFBLoginTrouble;
            });
        }

        /// <summary>
        /// Wipes data kept by singletons from a previous account, along with cached images and
        /// timers. Some singletons are null-checked first and others are called directly. The
        /// pending login type is also reset to None.
        /// </summary>
        private void DoUserDataClear()
        {
            if (null != UserInfoManager.Instance())
            {
                UserInfoManager.Instance().clear();
            }

            if (AccountManager.Instance() != null)
            {
                AccountManager.Instance().clear();
            }

            // Both image registries and the local image cache are emptied, so pictures from a
            // previous account are not shown.
            ImageLoadMgr.GetInstance().RemoveAllImageInfo();
            ImageLoadMgr.GetInstance().RemoveAllRawImageInfo();
            LocalImageLoader.GetInstance().ClearCache();

            PaymentModel.Instance.ClearData();


            FlowControlManager.Instance().Clear();

            ActivityCenterModel.Instance.ClearAll();

            if (RoomListModel.Instance != null)
                RoomListModel.Instance.Clear();

            if (LoginAwardModel.Instance != null)
                LoginAwardModel.Instance.Clear();

            if (null != LoginAwardTimerManager.Instance)
                LoginAwardTimerManager.Instance.StopTimer();

            if (SignInAwardModel.Instance != null)
                SignInAwardModel.Instance.Clear();

            if (RegisterAwardModel.Instance != null)
                RegisterAwardModel.Instance.Clear();

            if (MessageCenterModel.Instance != null)
                MessageCenterModel.Instance.Clear();

            if (FeedbackModel.Instance != null)
                FeedbackModel.Instance.Clear();


            if (AkActivityTipsModel.Instance() != null)
                AkActivityTipsModel.Instance().Clear();


            if (LevelUpModel.Instance != null)
                LevelUpModel.Instance.Clear();


            if (null != ChestSystemTimerManager.Instance)
                ChestSystemTimerManager.Instance.StopTimer();

            if (ChestSystemModel.GetInstance() != null)
                ChestSystemModel.GetInstance().Clear();


            RoleManager.GetInstance().Clear();



            // Reset with the user data, so a stale login type cannot be resumed by a later
            // permission result.
            _rqPerCompleteLoginType = RqPerCompleteLoginType.None;
            GameInfoManager.Instance().Clear();
        }

        /// <summary>
        /// 上传当前用户引导位置
        /// </summary>
        /// <param name="evt"></param>
        private void UpLoadingGuideData(IEvent evt)
        {
            // The event data must be an int, as OnLoadRequiredFinish sends, and it goes to the
            // server as a string. The outcome is only logged, and nothing waits on it.
            GuideData guideData = new GuideData();
            guideData._guideStep = ((int)evt.data).ToString();
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("user.status").ApiName("finish_guide")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiParameter(guideData)
            .CallTimeout(5).RetryTimes(3).Build();

            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoginMainMediator UpLoadingGuideData net Fail!");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator UpLoadingGuideData Fail, code = {0}", apiResponse.ApiResultCode());
                    return;
                }
                
                Debug.Log("LoginMainMediator#UpLoadingGuideData Succeed!");
            });
        }

        /// <summary>
        /// Loading tips. The flag turns true once the call reaches the server, even when the server
        /// returns an error code, so only a network failure blocks the wait. Tips are saved only
        /// when the body parses.
        /// </summary>
        private void RequestLoadingTips()
        {
            _isLoadingTips = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("user.direct").ApiRoute("baseinfo").ApiName("get_loading_tips")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new LoadingTipsApi())
            .CallTimeout(5).RetryTimes(3).Build();

            WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoginMainMediator | RequestLoadingTips net Fail!");
                    return;
                }

                // Set before the result check, so a server error still counts as loaded.
                _isLoadingTips = true;

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("LoginMainMediator | RequestLoadingTips Fail, code = {0}", apiResponse.ApiResultCode());
                    return;
                }

                Debug.Log("LoginMainMediator | RequestLoadingTips Succssed!");
                LoadingTipsApi _respParam = apiResponse._apiResponse as LoadingTipsApi;
                if(_respParam!=null)
                {
                    LoadingTipsConfig.SaveServerLoadingTips(_respParam.loadingTips);
                }
            });
        }
        
        /// <summary>
        /// The flag is true only after a parsed success, which then hands the growth config to
        /// RoleManager. Any failure keeps it false until the timeout.
        /// </summary>
        private void RequestRoleGrowthDetail()
        {
            _isLoadRoleGrowthConfig = false;

            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("role_growth_config")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new RoleGrowthCfgApi())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            
            WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    _isLoadRoleGrowthConfig = false;
                    return;
                }

                if (apiResponse.ApiResultSuccess())
                {
                    RoleGrowthCfgApi _respParam = apiResponse._apiResponse as RoleGrowthCfgApi;
                    if (_respParam == null)
                    {
                        Debug.LogError("OnRequestRoleGrowthDetail,resp is null");
                        _isLoadRoleGrowthConfig = false;
                        return;
                    }
                    _isLoadRoleGrowthConfig = true;
                    RoleManager.GetInstance().SetRoleGrowthCfg(_respParam);
                }
                else
                {
                    Debug.LogError("OnRequestRoleGrowthDetail | request failed ! Code:" + apiResponse.ApiResultCode());
                    _isLoadRoleGrowthConfig = false;
                    return;
                }
            });
        }
        
        private void LoadUsingSceneTexture()
        {
            _isLoadUsingSceneTexure = false;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("bag.direct").ApiRoute("bag").ApiName("get_using_scene")
            .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new UsingThemeSceneParameter())
            .CallTimeout(5).RetryTimes(3).Build();

            WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    _isLoadUsingSceneTexure = false;
                    return;
                }

                if (apiResponse.ApiResultSuccess())
                {
                    UsingThemeSceneParameter _respParam = apiResponse._apiResponse as UsingThemeSceneParameter;
                    if (_respParam == null)
                    {
                        Debug.LogError("LoadUsingSceneTexture,resp is null");
                        _isLoadUsingSceneTexure = false;
                        return;
                    }

                    GameInfoManager.Instance().v_UsingThemeScene = _respParam._usingThemeScene;
                    SceneInfoManager.Instance().OnCurSceneChange();
                    SceneInfoManager.Instance().LoadSceneTexture(_respParam._usingThemeScene._sceneImgUrl, delegate (Texture texture, bool ret)
                    {
                        if (ret && texture != null)
                        {
                            _isLoadUsingSceneTexure = true;
                            GameInfoManager.Instance().v_UsingThemeSceneTexture = texture;
                        }
                        else
                        {
                            _isLoadUsingSceneTexure = true;
                        }
                    });
                }
                else
                {
                    Debug.LogError("LoadUsingSceneTexture | request failed ! Code:" + apiResponse.ApiResultCode());
                    _isLoadUsingSceneTexure = false;
                    return;
                }
            });
        }

        #region 登陆权限检测
        /// <summary>
        /// 验证登录权限
        /// 在登录前执行
        /// 验收条件：权限允许并成功登录
        /// 危险行为：程序崩溃、异常，记录用户的操作路径为之后优化做参考
        /// </summary>
        private void VerifyLoginPermissions(RqPerCompleteLoginType type)
        {
            // An exception thrown by the permission check itself is caught and handled like a
            // plain denial.
            try
            {
                Debug.LogFormat("VerifyLoginPermissions : {0}", type);
                // Stored before asking, because the allowed case continues only through an event,
                // and OnContinuLogin reads this field to know which login to run.
                _rqPerCompleteLoginType = type;
                PermissionManager.Instance().CheckAndRequestPermissions(PermissionsGroup.EXTERNAL_STORAGE,
                    delegate (PermissionsStatus ret) {
                        Debug.LogFormat("login do callback : {0}", ret.ToString());
                        if (ret == PermissionsStatus.Allow)
                        {
                            // Resumes through the dispatcher rather than a direct call, so
                            // OnGotoSysSettingResult can resume the same login the same way after
                            // the system settings screen.
                            dispatcher.Dispatch("VerificationPermissionsComplete");
                        }
                        else if (ret == PermissionsStatus.Deny)
                        {
                            // A plain denial restores the login buttons and shows the
                            // missing-permission tip; no login starts.
                            _loginMainView.ShowLoginBtns();
                            string permissionTandlingText = string.Format(LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent"), LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
                            TipParamConfig noPermissionTipConfig = new TipParamConfig(Type_Common_Tip.Type_Authorize_Common_Tip);
                            noPermissionTipConfig.Content = permissionTandlingText;
                            dispatcher.Dispatch("ShowCommonTip", noPermissionTipConfig);
                        }
                        else if (ret == PermissionsStatus.Deny_Anytime)
                        {
                            //NOTE:如果用户勾选"Don't ask me again"之后点击拒绝,英文版本是显示门禁，国人版本显示应用详情界面需让玩家手动开权限
                            _loginMainView.ShowLoginBtns();
                            string permissionTandlingText = string.Format(LocalizationManager.Instance().GetLocalizationText("LoginPermissionsLoseWindowsContent"), LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
                            // The denial that can no longer prompt opens an authorize window.
                            // Confirm goes to the system settings through RqSystemSetting; close
                            // shows the missing-permission tip.
                            dispatcher.Dispatch("ShowAuthorizeWindow", CommonAuthorizeView.WindowInfo().Content(permissionTandlingText).ConfirmText(LocalizationManager.Instance().GetLocalizationText("LoginPermissionsLoseWindowBtnText")).ShowBlackBg(true).ConfirmCallBack(RqSystemSetting, true).CloseCallBack(RqPermissionsCloseBtnEvent));
                        }

                }, true);
            }catch(Exception ex)
            {
                // Handled like a plain denial: the buttons come back and the tip is shown.
                Debug.LogErrorFormat("VerifyLoginPermissions exception. ex:{0}",ex);
                _loginMainView.ShowLoginBtns();
                string permissionTandlingText = string.Format(LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent"), LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
                TipParamConfig noPermissionTipConfig = new TipParamConfig(Type_Common_Tip.Type_Authorize_Common_Tip);
                noPermissionTipConfig.Content = permissionTandlingText;
                dispatcher.Dispatch("ShowCommonTip", noPermissionTipConfig);
            }
        }

        /// <summary>
        /// 应用详情界面设置权限
        /// </summary>
        private void RqSystemSetting()
        {
            Debug.Log("RqSystemSetting");
            // The result returns as "GotoSettingCallback", which OnGotoSysSettingResult handles.
            PermissionManager.Instance().RequestSysytemSetting(PermissionsGroup.EXTERNAL_STORAGE, null);
        }

        /// <summary>
        /// 不设置权限策略
        /// </summary>
        private void RqPermissionsCloseBtnEvent()
        {
            // Shows the same tip as a plain denial; the login buttons were already restored when
            // the window opened.
            string permissionTandlingText = string.Format(LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent"), LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
            TipParamConfig noPermissionTipConfig = new TipParamConfig(Type_Common_Tip.Type_Authorize_Common_Tip);
            noPermissionTipConfig.Content = permissionTandlingText;
            dispatcher.Dispatch("ShowCommonTip", noPermissionTipConfig);
        }

        #endregion

        /// <summary>
        /// Sends the stored guest account with type "0" and platform "0", allowing up to three
        /// attempts. When offline it only shows a dialog and, unlike CheckAutoLogin, does not show
        /// the login buttons itself.
        /// </summary>
        private void GuestLogin()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo().ShowBlackBg(true)
                        .Content(LocalizationManager.Instance().GetLocalizationText("Reconnect_Failed_Back_Login"))
                        .ShowTwoBtn(false)
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK")));

                return;
            }

            Debug.Log("OnGuestLogin");

            // Recorded before the request, so a timeout dialog replays the guest login.
            _lastLoginEvent = "GuestLogin";

            dispatcher.Dispatch("ShowSceneLoading");
            LoginRequestParameter requestInfo = new LoginRequestParameter();
            requestInfo._userAccount = AccountManager.Instance().GetGuestAccount();
            requestInfo._userType = "0";
            requestInfo._platform = "0";
            ApiUserLogin(requestInfo, 2);
        }

        /// <summary>
        /// Takes a code string. "0" continues with the guest login; any other value shows a tip
        /// suggesting Facebook login. A null code throws on Equals.
        /// </summary>
        private void JavaBackHasGuestPower(string code)
        {
            if (code.Equals("0"))
            {
                GuestLogin();
                return;
            }

            TipParamConfig __tempParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            __tempParam.Content = LocalizationManager.Instance().GetLocalizationText("SuggestChooseFBLogin");
            __tempParam.ShowTime = 2f;
            dispatcher.Dispatch("ShowCommonTip", __tempParam);
        }

        /// <summary>
        /// Going to the background sets FBUtils._canRequestFbLogin to true; resuming changes
        /// nothing here.
        /// </summary>
        protected override void OnApplicationPause(bool pauseStatus)
        {
            base.OnApplicationPause(pauseStatus);

            if (pauseStatus == true)
            {
                FBUtils._canRequestFbLogin = true;
            }
        }

        /// <summary>
        /// Shows the Facebook kick-out notice when the flag is set.
        /// </summary>
        private void JudgeNeedPopUpFbKickOutTip()
        {
            Debug.Log("JudgeNeedPopUpFbKickOutTip");
            if (UserInfoManager.Instance()._isFBKickOutFlag)
            {
                Debug.Log("JudgeNeedPopUpFbKickOutTip1");
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo()
                            .Content(LocalizationManager.Instance().GetLocalizationText("FBKickOutEventContent"))
                            .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                            .ShowClose(true).ShowBlackBg(true).ShowTwoBtn(false)
                        );
            }

            // Cleared whether or not the dialog appeared, so the notice is shown at most once per
            // flag.
            UserInfoManager.Instance()._isFBKickOutFlag = false;
        }

        /// <summary>
        /// Routes a successful login. A null response goes straight to LoadRequiredInfo. Non-empty
        /// stop-serving text hides the buttons and is shown in a dialog. Both its OK and close
        /// dispatch "CancleUpdateGoOnGame", which continues the load, so that text does not block
        /// the login.
        /// </summary>
        private void UpdateOrStopServerAnnounce(LoginResponseParameter responseParameter, VersionInfo versionInfo)
        {
			if(responseParameter==null)
			{
				dispatcher.Dispatch("LoadRequiredInfo");
				return;
			}
            // The stop-serving check comes before the version check, so when both apply only the
            // stop-serving text is shown.
            if (!string.IsNullOrEmpty(responseParameter._stopServingContent))
            {
                _loginMainView.HideLoginBtns();
                dispatcher.Dispatch("HideSceneLoading");
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo().Content(responseParameter._stopServingContent)
                            .ShowBlackBg(true)
                            .ShowClose(true)
                            .CloseEvent("CancleUpdateGoOnGame")
                            .ShowTwoBtn(false)
                            .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                            .OKEvent("CancleUpdateGoOnGame",true)
                        );
            }
            else
            {
                // PlayerPrefs returns an empty string when the key is missing, and the list then
                // stays empty, so every version counts as not yet shown.
                string lastedVersionWhichAnnounceShowed = PlayerPrefs.GetString("LatstedVersion2");

                List<string> lastedVersionShowed = new List<string>();
                if(!string.IsNullOrEmpty( lastedVersionWhichAnnounceShowed))
                {
                    lastedVersionShowed = FormatUtil.DeserializeJsonInfo(lastedVersionWhichAnnounceShowed);
                }

                // For example, if the stored list holds only an older version string and the
                // server names a newer one, the count is positive. The update view then opens with
                // false as its first argument, and this method does not dispatch LoadRequiredInfo.
                bool isNotShow = !lastedVersionShowed.Contains(responseParameter._lastestVersion);
                if (UserInfoManager.Instance().GetVersionUpdateCount() > 0 & isNotShow)
                {
                    GameInfoManager.Instance().v_HasNewVersion = true;
                    _loginMainView.HideLoginBtns();
                    dispatcher.Dispatch("HideSceneLoading");
                    dispatcher.Dispatch("ShowUpdateAnnounceView", new object[] {false, versionInfo});
                }
                else
                {
                    dispatcher.Dispatch("LoadRequiredInfo");
                }
            }
        }

        /// <summary>
        /// Continues after the stop-serving dialog. Loading is shown again because
        /// UpdateOrStopServerAnnounce hid it.
        /// </summary>
        private void OnCancleUpdateGoOnGame()
        {
            dispatcher.Dispatch("ShowSceneLoading");
            dispatcher.Dispatch("LoadRequiredInfo");
        }

        /// <summary>
        /// Resumes the login recorded by VerifyLoginPermissions. None, the value after
        /// DoUserDataClear, does nothing.
        /// </summary>
        private void OnContinuLogin()
        {
            if (_rqPerCompleteLoginType == RqPerCompleteLoginType.GuestLogin)
            {
                GuestLogin();
            }
            else if (_rqPerCompleteLoginType == RqPerCompleteLoginType.FacebookLogin)
            {
                FBLogin();
            }
            else if(_rqPerCompleteLoginType == RqPerCompleteLoginType.AutoLogin)
            {
                CheckAutoLogin();
            }
        }

        /// <summary>
        /// Goes straight to CheckAutoLogin and skips the permission check that TryToCheckAutoLogin
        /// performs.
        /// </summary>
        private void OnLongTimeBackgroundHandle()
        {
            CheckAutoLogin();
        }

        #region native event

        /// <summary>
        /// Only logs. Permission results for the login arrive through the callback passed in
        /// VerifyLoginPermissions.
        /// </summary>
        private void OnRqPermissionsResult(IEvent evt)
        {
            Debug.Log("LoginMainMediator OnRqPermissionsResult");
        }

        /// <summary>
        /// Expects a bool in the event data. True resumes through "VerificationPermissionsComplete"
        /// with the login type stored earlier; false shows the missing-permission tip. A null event
        /// is ignored.
        /// </summary>
        private void OnGotoSysSettingResult(IEvent evt)
        {
            Debug.Log("LoginMainMediator OnGotoSysSettingResult");
            if (evt != null)
            {
                if ((bool)evt.data)
                {
                    Debug.Log("LoginMainMediator Go to Login");
                    dispatcher.Dispatch("VerificationPermissionsComplete");
                }
                else
                {
                    //if gotoSet: 参考之前处理方式，弹出我们自己的提示框
                    string permissionTandlingText = string.Format(LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent"), LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
                    TipParamConfig noPermissionTipConfig = new TipParamConfig(Type_Common_Tip.Type_Authorize_Common_Tip);
                    noPermissionTipConfig.Content = permissionTandlingText;
                    dispatcher.Dispatch("ShowCommonTip", noPermissionTipConfig);
                }
            }
        }

        #endregion
    }
}
