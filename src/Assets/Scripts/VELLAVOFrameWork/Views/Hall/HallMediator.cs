/*
 * Drives the game lobby screen. On registration it initialises the injected HallView, reopens the
 * socket after a reconnect, and fetches Facebook friend and gashapon data when they are still
 * missing. It subscribes both to local dispatcher events and to SocketManger server pushes, and
 * turns each one into a view update, a popup request or an HTTP API call built with ApiPackage and
 * sent through WWWApiCall. Play-now and join-room requests both end in MatchRoomResp, which on
 * success stores the room in PlayerPrefs and loads the AKGameRoom scene. Logout, kick-out and long
 * background pauses all close the channel, set the retry flag and load the Login scene.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    /// <summary>
    /// Relies on inherited members (dispatcher, WWWApiCall, NetFailedHandle, StartCoroutine), so
    /// every API call here goes through the same request helper and failure handler.
    /// </summary>
    public class HallMediator : NetworkMediator
    {
        /// <summary>
        /// Filled by injection before OnRegister runs, which calls Init on it straight away, so it
        /// must be bound for this mediator.
        /// </summary>
        [Inject]
        public HallView _hallView { get; set; }

        private string _sceneLoadingTimerName = "HallSceneLoadingTimer";
        private AKRoomInfo _waitJoinRoomInfo;
        private const int _showSceneLoadingTimeTotalNum = 5;
        private const float _showSceneLoadingInterval = 0.1f;

        private AKApplyBlindMatch _roomBlindParameter;

        private RankReward _rankRewardData;

        /// <summary>
        /// Timestamp taken from FormatUtil.GetTimeStamp when OnApplicationPause is called with
        /// true; it is compared against the timestamp taken when the pause ends.
        /// </summary>
        private float _appUnFocusTime;
        /// <summary>
        /// Longest allowed pause, 1200 in FormatUtil.GetTimeStamp units, written as 20 * 60; a
        /// longer gap sends the player back to Login instead of reopening the socket.
        /// </summary>
        private float _appFocusLimitTime = 20 * 60;

        public enum ReqEnterRoomType
        {
            Type_Play_Now,
            Type_Join_Room,
            Type_Trace_Friend
        }

        /// <summary>
        /// Runs once when the hall is registered; each step depends on state left behind by earlier
        /// scenes or earlier visits.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            _hallView.Init();

            // The retry flag is set by OnLogout and OnApplicationPause after they close the
            // channel, so entering the hall after either path reopens the socket here.
            if (NetReconnectState.IsRetryConnecting)
            {
                SocketManger.Instance().OpenChannel();
            }

            // The flag is cleared at the start of OnGetFBFriendGameInfo, so the friend upload is
            // attempted at most once per flag set, even if it fails.
            if (UserInfoManager.Instance()._isNeedUpgradeFbFriend)
            {
                FBUtils.GetFBFriendInGame(OnGetFBFriendGameInfo);
            }

            // Gashapon data is cached in NiudanModel; once OnGetGashaponInfo has stored a list,
            // later hall registrations skip this request.
            if (NiudanModel.Instance._niudanInfos == null)
            {
                OnGetGashaponInfo();
            }
            NativeServiceManager.Instance().TryUploadGoogleAid();
        }

        /// <summary>
        /// Started only from OnHallEnterAnimOver, so these requests wait until the hall entry
        /// animation has finished.
        /// </summary>
        private void _requestNeedInfo()
        {
            StartCoroutine(_waitLoadNeedInfo());
        }

        private IEnumerator _waitLoadNeedInfo()
        {
            // Waiting one end-of-frame lets the current frame finish before the purchase check and
            // self-info request are issued.
            yield return Yielders.EndOfFrame;
            ShopOrderManager.Instance().RequestCheckPurchasedOrders();
            // Self info is reloaded only when the stored last scene name is exactly AKGameRoom;
            // with no stored key the default empty string fails the comparison and nothing is
            // reloaded.
            if ("AKGameRoom".Equals(PlayerPrefs.GetString("##LastSceneName", "")))
            {
                LoadSelfInfo();
            }
        }

        /// <summary>
        /// Tears down hall-wide state so it does not leak into the next scene: queued popups stop,
        /// every DOTween tween is cleared, and the object pool is collected before the extra role
        /// bundle is unloaded.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();

            ContinuPopViewManager.Instance().Stop();
            DG.Tweening.DOTween.Clear();

            GameObjectPool.GC();
            // 通过切个场景回大厅的方式移除单品形象资源
            AssetBundleManager.Instance().UnloadExtraRoleBundle();
        }

        /// <summary>
        /// Called with true to subscribe and with false to unsubscribe, so every handler below is
        /// listed once and both directions stay in step.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // LogOut is also the OK event of the quit confirmation built in OnApplyOutScene, so
            // confirming quit lands in OnLogout.
            dispatcher.UpdateListener(toAdd, "LogOut", OnLogout);

            // Play-now and both join-room events lead into MatchRoomResp; only AKJoinRoomShowAni
            // and AKPlayNow allow the exit animation.
            dispatcher.UpdateListener(toAdd, "AKPlayNow", OnAKPlayNow);
            dispatcher.UpdateListener(toAdd, "TXJoinRoom", OnAKJoinRoom);
            dispatcher.UpdateListener(toAdd, "AKJoinRoomShowAni", OnAKJoinRoomShowAni);

            dispatcher.UpdateListener(toAdd, "LoadSelfBaseInfo", OnLoadSelfInfo);
            dispatcher.UpdateListener(toAdd, "UpdateDefaultHead", OnUpdateDefaultHead);

            dispatcher.UpdateListener(toAdd, "ShowHallWinNumAnimation", OnShowHallWinNumAnim);
            dispatcher.UpdateListener(toAdd, "TraceFriend", OnTraceFriend);
            dispatcher.UpdateListener(toAdd, "ApplyOutCurrentScene", OnApplyOutScene);

            /* Api Handler */
            SocketManger.Instance().UpdateListener(toAdd, "undispose_msg_count_new", OnApiUndisposeMsgCountNew);
            // Server pushes arrive through the socket manager rather than the local dispatcher;
            // most of them only refresh a hall red point or forward the data as a local event.
            SocketManger.Instance().UpdateListener(toAdd, "feedback_reply", OnApiFeedBackMsg);
            SocketManger.Instance().UpdateListener(toAdd, "pending_friend", OnPendingFriend);
            SocketManger.Instance().UpdateListener(toAdd, "pending_fans_msg_count", OnMessageFriend);
            SocketManger.Instance().UpdateListener(toAdd, "have_new_msg", OnApiRoleSysHaveNews);
            SocketManger.Instance().UpdateListener(toAdd, "order_deliver_sucess", OnPayOrderDeliverSuccess);
            // A rank reward push first shows a tip, and the reward is claimed only when the player
            // presses the tip's button.
            SocketManger.Instance().UpdateListener(toAdd, "receive_rank_reward", _RankReward);
            // Handles both kick-out codes; code 1 comes back to this mediator through the
            // FbKickOutOutCurrnetScene event registered below.
            SocketManger.Instance().UpdateListener(toAdd, "kickout", OnApiFbAccountKickOut);

            dispatcher.UpdateListener(toAdd, "RequestSendGoods", OnRequestSendGoods);
            dispatcher.UpdateListener(toAdd, "FbKickOutOutCurrnetScene", OnFBKickOutScene);
            dispatcher.UpdateListener(toAdd, "ShowFirstHallEnterAnimOver", OnHallEnterAnimOver);
            dispatcher.UpdateListener(toAdd, "UserHeadForbiddenTips", OnUserHeadForbidden);

            SocketManger.Instance().UpdateListener(toAdd, "room_activity_hint", OnRoomActivityHint);
            SocketManger.Instance().UpdateListener(toAdd, "ak_game_start", OnApiGameEvent);
            // After a socket connection succeeds, LoadSelfBaseInfo is dispatched to this same
            // mediator, so the top bar is refreshed from the server.
            SocketManger.Instance().UpdateListener(toAdd, "ConnectionSuccess", OnConnectSuccess);

            dispatcher.UpdateListener(toAdd, "RequestUpgradeInfo", OnRequestUpgradeInfo);

            dispatcher.UpdateListener(toAdd, "RefreshNiudanRedPoint", OnRefreshNiudanRedPoint);
        }

        private void OnRoomActivityHint(IEvent evt)
        {
            FlowControlManager.Instance().ResetAllHallActivityInfo();
        }

        private void OnApiGameEvent(IEvent evt)
        {
            RoleExperienceManager.GetInstance().OnGameStartEvent();
        }

        private void OnConnectSuccess(IEvent evt)
        {
            dispatcher.Dispatch("LoadSelfBaseInfo");
        }

        /// <summary>
        /// Called with true: stores the current timestamp, sets the retry flag and closes the
        /// socket. Called with false: compares the elapsed time with _appFocusLimitTime. For
        /// example, a pause at 1000 and a return at 2300 gives 1300 &gt; 1200, so the last scene is
        /// reset to Lobby and Login is loaded; a return at 2000 gives 1000, so the socket is simply
        /// reopened.
        /// </summary>
        protected override void OnApplicationPause(bool hasFocus)
        {
            if (hasFocus)
            {
                Debug.Log("CloseHallChannel");

                _appUnFocusTime = FormatUtil.GetTimeStamp();
                NetReconnectState.IsRetryConnecting = true;
                SocketManger.Instance().CloseChannel();
            }
            else
            {
                if (FormatUtil.GetTimeStamp() - _appUnFocusTime > _appFocusLimitTime)
                {
                    PlayerPrefs.SetString("##LastSceneName", "Lobby");
                    SocketManger.Instance().CloseChannel();
                    NetReconnectState.IsRetryConnecting = true;
                    SceneLoadingManager.Instance().LoadScene("Login");
                }
                else
                {
                    Debug.Log("OpenHallChannel");
                    SocketManger.Instance().OpenChannel();
                }
            }
        }

        private void _RankReward(IEvent evt)
        {
            // Kept in a field rather than captured, because _RequestRankReward and _ShowRewardView
            // read it later; a newer push before the button is pressed replaces the data that gets
            // claimed and shown.
            _rankRewardData = evt.data as RankReward;
            if (_rankRewardData != null)
            {
                TipParamConfig paramConfig = new TipParamConfig(Type_Common_Tip.Type_Top_Common_Tip);
                paramConfig.Content = _rankRewardData.showText;
                paramConfig.ShowTime = 3.0f;
                paramConfig.TopTipConfig.TopTipType = TipParamConfig.TypeTopTip.Type_With_Btn;
                // When the tip button is pressed, the claim request is sent for the message id in
                // _rankRewardData.
                paramConfig.TopTipConfig.OnClickedWithTopBtn = _RequestRankReward;
                dispatcher.Dispatch("ShowCommonTip", paramConfig);
            }
        }

        /// <summary>
        /// The optional GameObject parameter lets this method be assigned directly as the tip
        /// button callback; the argument itself is never used.
        /// </summary>
        private void _RequestRankReward(GameObject go = null)
        {
            RankRewardId parameter = new RankRewardId()
            {
                _msgId = _rankRewardData.mesageId
            };
            // Uses a 20 second timeout and sets no retry count, unlike the 5 second, 3 retry
            // requests elsewhere in this mediator.
            var apiRequest = ApiPackage.Builder()
                                .Url(WWWManager.Instance().GetApiHost())
                                .ApiModule("notice.direct")
                                .ApiRoute("notice.loader")
                                .ApiName("get_msg_reward")
                                .ApiToken(AccountManager.Instance().GetUserToken())
                                .ApiParameter(parameter)
                                .CallTimeout(20f)
                                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                // Network failures and server error codes are only logged, so the tip is gone and
                // the reward is not shown; another push is needed to try again.
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("_RequestRankReward | net failed");
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("_RequestRankReward load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }
                _ShowRewardView();
            });
        }

        /// <summary>
        /// Maps each reward item's name and icon URL onto a CommonRewardInfo, keeping the server's
        /// order, and asks the reward view to show the list; an empty rewardDatas gives an empty
        /// window.
        /// </summary>
        private void _ShowRewardView()
        {
            var rewardList = new List<CommonRewardInfo>();
            foreach (RankRewardItem item in _rankRewardData.rewardDatas)
            {
                var tmp = new CommonRewardInfo();
                tmp.m_desc = item.name;
                tmp.m_url = item.iconUrl;
                rewardList.Add(tmp);
            }
            var commonWindow = new CommonRewardWindow();
            commonWindow.m_rewardList = rewardList;
            dispatcher.Dispatch("ShowReceiveRewardView", commonWindow);
        }

        private void OnApplyOutScene(IEvent evt)
        {
            // The confirm window has no close button and a black background, so the player must
            // choose cancel or OK; OK raises LogOut with true as its second argument.
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText("AskContentQuitGame")).CancelText(LocalizationManager.Instance().GetLocalizationText("CancelQuitGame")).OKText(LocalizationManager.Instance().GetLocalizationText("OK")).ShowClose(false).ShowBlackBg(true).OKEvent("LogOut", true));
        }

        private void OnShowHallWinNumAnim(IEvent evt)
        {
            string num = evt.data as string;
            _hallView.ShowHallWinNumAnim(num);
        }

        /// <summary>
        /// Same reload as LoadSelfInfo, but on success it also dispatches
        /// RefreshAllChipsAndDiamonds so other views holding currency totals update.
        /// </summary>
        private void OnLoadSelfInfo()
        {
            LoadSelfInfo(() =>
            {
                dispatcher.Dispatch("RefreshAllChipsAndDiamonds");
            });
        }

        /// <summary>
        /// Fetches the player's base info (5 second timeout, 3 retries). The callback runs only
        /// after a successful call, a result code of exactly "0" and a response that parses as
        /// UserBaseInfo; every failure is only logged.
        /// </summary>
        private void LoadSelfInfo(System.Action callback = null)
        {
            var apiRequest = ApiPackage.Builder()
                                .Url(WWWManager.Instance().GetApiHost())
                                .ApiModule("user.direct")
                                .ApiRoute("baseinfo")
                                .ApiName("self_base_info")
                                .ApiToken(AccountManager.Instance().GetUserToken())
                                .ApiResponse(new UserBaseInfo())
                                .CallTimeout(5f)
                                .RetryTimes(3)
                                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("LoadSelfInfo:: network failed");
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("HallMediator::LoadSelfInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                var userInfo = apiResponse._apiResponse as UserBaseInfo;
                if (userInfo != null)
                {
                    Debug.Log("LoadSelfInfo");
                    // The manager is updated before the top bar, so anything reading
                    // UserInfoManager from the shop update or callback below sees the new values.
                    UserInfoManager.Instance().SetUserInfo(userInfo);
                    _hallView._hallFrameView._hallUiPanel._hallTopBar.SetAvatar(userInfo);
                    _hallView._hallFrameView._hallUiPanel._hallTopBar.SetName(userInfo._name);
                    _hallView._hallFrameView._hallUiPanel._hallTopBar.SetChips(userInfo._chipsCount);
                    _hallView._hallFrameView._hallUiPanel._hallTopBar.SetDiamonds(userInfo._diamondsCount);
                    dispatcher.Dispatch("NoticeShopUpdateMeneyInfo");
                    callback?.Invoke();
                }
                else
                {
                    Debug.LogError("LoadSelfInfo | parse data failed");
                }
            });

        }

        private void OnUpdateDefaultHead()
        {
            // Redraws the avatar from the cached base info without a server request, so it shows
            // whatever UserInfoManager currently holds.
            _hallView._hallFrameView._hallUiPanel._hallTopBar.SetAvatar(UserInfoManager.Instance()._selfBaseInfo);
        }

        private void OnApiUndisposeMsgCountNew(IEvent evt)
        {
            // The data is forwarded even when the cast fails, so OnRecevieNewMessage listeners can
            // receive null.
            UndisposeMsgCountNew apiResponse = evt.data as UndisposeMsgCountNew;
            dispatcher.Dispatch("OnRecevieNewMessage", apiResponse);
            _hallView.OnRefreshRedPoints(false, UserInfoManager.HallRedPointType.MessageCenter);
        }

        private void OnApiRoleSysHaveNews(IEvent evt)
        {
            var msgInfo = evt.data as HaveNewMsgApi;
            // A push of another type is ignored; otherwise all three role ID lists are replaced
            // before the role red point is refreshed, so the refresh sees the new lists.
            if (msgInfo != null)
            {
                RoleManager.GetInstance().SetNewRoleIDList(msgInfo.v_ListNewRoleID);
                RoleManager.GetInstance().SetNewAvatarIDList(msgInfo.v_ListAvatarID);
                RoleManager.GetInstance().SetCanUpgradeRoleIDList(msgInfo.v_ListUpgradeRoleID);
                _hallView.OnRefreshRedPoints(false, UserInfoManager.HallRedPointType.RoleSystem);
            }
        }

        private void OnRefreshNiudanRedPoint()
        {
            _hallView.OnRefreshRedPoints(false, UserInfoManager.HallRedPointType.Niudan);
        }

        /// <summary>
        /// Loads gashapon egg info into NiudanModel (5 second timeout, 3 retries). A network
        /// failure returns silently and leaves the cache null, so the next OnRegister asks again.
        /// </summary>
        private void OnGetGashaponInfo()
        {
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("gashapon_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new NiudanInfoList())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new[] { "HallMediator OnGetGashaponInfo | request failed ! Code:", apiResponse.ApiResultCode() }));
                    return;
                }

                var niudanInfoList = apiResponse._apiResponse as NiudanInfoList;
                if (niudanInfoList != null)
                {
                    NiudanModel.Instance._niudanInfos = niudanInfoList._eggInfos;
                    _hallView.OnRefreshRedPoints(false, UserInfoManager.HallRedPointType.Niudan);
                }
            });
        }

        /// <summary>
        /// After a top-up is delivered, shows the success view, reloads self info without the chip
        /// refresh callback and asks for new shop discounts; bankruptcy orders also close the
        /// bankruptcy pay view and clear its stored notice.
        /// </summary>
        private void OnPayOrderDeliverSuccess(IEvent evt)
        {
            OrderDeliverSuccess success = evt.data as OrderDeliverSuccess;
            if (success != null)
            {
                dispatcher.Dispatch("ShowRechargeSuccessView", success);
                LoadSelfInfo();
                dispatcher.Dispatch("RequestShopDiscount");
                if (success.IsBankrupty())
                {
                    dispatcher.Dispatch("HideBankruptcyPayView");
                    UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                }
            }
        }

        private void OnApiFeedBackMsg(IEvent evt)
        {
            GetServerFeedbackManualResponseParameter parameter = evt.data as GetServerFeedbackManualResponseParameter;
            // A reply with no info is ignored, so the settings red point is only lit when there is
            // reply content to show.
            if (parameter.info != null)
            {
                dispatcher.Dispatch("FeedbackReply", parameter.info);
                _hallView.OnRefreshRedPoints(false, UserInfoManager.HallRedPointType.SettingCenter);
            }
        }

        /// <summary>
        /// Pending friend requests and fan message counts both light the same friend red point in
        /// the bottom bar.
        /// </summary>
        private void OnPendingFriend(IEvent evt)
        {
            _hallView._hallFrameView._hallUiPanel._hallDownBar.ShowFriendRedPoint();
        }

        private void OnMessageFriend(IEvent evt)
        {
            _hallView._hallFrameView._hallUiPanel._hallDownBar.ShowFriendRedPoint();
        }

        private void OnHallEnterAnimOver()
        {
            _requestNeedInfo();
        }

        private void OnUserHeadForbidden()
        {
            TipParamConfig paramConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            paramConfig.Content = LocalizationManager.Instance().GetLocalizationText("UserHeadForbiddenTips");
            paramConfig.ShowTime = 2.0f;
            dispatcher.Dispatch("ShowCommonTip", paramConfig);
        }

        /// <summary>
        /// The room is written to PlayerPrefs as JSON under ##JoinRoomInfo before the scene load
        /// starts, so it is still available after the hall is torn down; a null room only logs an
        /// error and stays in the hall.
        /// </summary>
        protected void RqRoomInfoSuccess(AKRoomInfo roomInfo)
        {
            if (roomInfo == null)
            {
                Debug.LogError("HallMediator | RqRoomInfoSuccess() | roomInfo = null");
                return;
            }

            PlayerPrefs.SetString("##JoinRoomInfo", Json.Serialize(roomInfo.ToDictionary()));

            SceneLoadingManager.Instance().LoadScene("AKGameRoom");
        }

        /// <summary>
        /// The lobby buttons are disabled first so repeated taps cannot send more match requests;
        /// MatchRoomResp enables them again on a server error.
        /// </summary>
        private void OnAKPlayNow()
        {
            _hallView.SetLobbyBtnStatus(false);
            ReqAKPlayerNow();
        }

        private void ReqAKPlayerNow()
        {
            dispatcher.Dispatch("ShowSceneLoading");
            // Asks the matchmaking service for any room (5 second timeout, 3 retries); the
            // response always goes to MatchRoomResp with the exit animation allowed.
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("match.direct")
                .ApiRoute("ak.game.match")
                .ApiName("ak_apply_play_now")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new AKRoomInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                MatchRoomResp(apiResponse, true);
            });
        }

        /// <summary>
        /// Handles every match result. A network failure hides the loading screen and passes to
        /// NetFailedHandle with a callback that shows loading again. A server error, or a response
        /// that does not parse as AKRoomInfo, hides loading, enables the lobby buttons, shows a tip
        /// for codes 1702 or 1701, and raises AKJoinRoomFaied when no exit animation was requested.
        /// </summary>
        private void MatchRoomResp(IWWWPackage apiResponse, bool bIsShowExitAnimation)
        {
            if (!apiResponse.ApiCallSuccess())
            {
                Debug.Log("HallMediator Match Room net failed");
                dispatcher.Dispatch("HideSceneLoading");

                NetFailedHandle(apiResponse, () =>
                {
                    dispatcher.Dispatch("ShowSceneLoading");
                });

                if (AppDataReportManager.Instance()._gameLogicSwitch)
                {
                    AppDataReportManager.Instance().MatchRoomFailedRecord(apiResponse.ApiResultCode());
                }

                return;
            }
            bool bHasError = false;
            if (!apiResponse.ApiResultSuccess())
            {
                bHasError = true;
            }
            var roomInfo = apiResponse._apiResponse as AKRoomInfo;
            // The parse failure is logged only when the server reported success, so the server's
            // own error code is not hidden behind a parse message.
            if (roomInfo == null && !bHasError)
            {
                Debug.LogErrorFormat("Match Room  parse failed, resp:{0}", apiResponse._apiResponseData);
                bHasError = true;
            }

            if (bHasError)
            {
                dispatcher.Dispatch("HideSceneLoading");
                _hallView.SetLobbyBtnStatus(true);
                // For example, code "1702" shows the Less_Chip_Tip text and "1701" shows
                // Match_Room_Failed, each for 2 seconds; any other code is only logged.
                if (apiResponse.ApiResultCode().Equals("1702"))
                {
                    TipParamConfig paramConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    paramConfig.Content = LocalizationManager.Instance().GetLocalizationText("Less_Chip_Tip");
                    paramConfig.ShowTime = 2.0f;
                    dispatcher.Dispatch("ShowCommonTip", paramConfig);
                }
                else if (apiResponse.ApiResultCode().Equals("1701"))
                {
                    TipParamConfig paramConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    paramConfig.Content = LocalizationManager.Instance().GetLocalizationText("Match_Room_Failed");
                    paramConfig.ShowTime = 2.0f;
                    dispatcher.Dispatch("ShowCommonTip", paramConfig);
                }
                else
                {
                    Debug.LogErrorFormat("HallMediator MatchRoomResp failed, code = {0}", apiResponse.ApiResultCode());
                }
                if (AppDataReportManager.Instance()._gameLogicSwitch)
                {
                    AppDataReportManager.Instance().MatchRoomFailedRecord(apiResponse.ApiResultCode());
                }
                if (!bIsShowExitAnimation)
                {
                    dispatcher.Dispatch("AKJoinRoomFaied");
                }
                return;
            }

            Debug.Log("match room success");
            _waitJoinRoomInfo = roomInfo;
            // The exit animation plays only when it was requested and the player is not already
            // seated; a player who is already in a room goes to the game scene at once.
            if (bIsShowExitAnimation && !roomInfo._isAlreadyInRoom)
            {
                StartCoroutine(PlayNowAction(roomInfo));
            }
            else
            {
                RqRoomInfoSuccess(roomInfo);
            }
            // The room's small blind is saved as the last blind on every success, whether or not
            // the animation plays.
            var aKLastBlind = new AKLastBlind();
            aKLastBlind._roomBlind = roomInfo._roomSmallBlind;
            RoomListModel.Instance.SetAKLastBlind(aKLastBlind);
        }

        private IEnumerator PlayNowAction(AKRoomInfo roomInfo)
        {
            // Yielding the animation's IEnumerator makes the scene load wait until the hall exit
            // animation has finished.
            yield return _hallView._hallFrameView._hallUiPanel.ShowExitAnimation();
            RqRoomInfoSuccess(roomInfo);
        }

        /// <summary>
        /// The join variant without the exit animation, so a failure is reported through
        /// AKJoinRoomFaied.
        /// </summary>
        private void OnAKJoinRoom(IEvent evt)
        {
            AKApplyBlindMatch parameter = evt.data as AKApplyBlindMatch;
            _roomBlindParameter = parameter;
            ReqAKJoinRoom(parameter, false);
            dispatcher.Dispatch("ShowSceneLoading");
        }

        private void OnAKJoinRoomShowAni(IEvent evt)
        {
            AKApplyBlindMatch parameter = evt.data as AKApplyBlindMatch;
            _roomBlindParameter = parameter;
            ReqAKJoinRoom(parameter, true);
        }

        /// <summary>
        /// A null parameter returns before the loading screen or any request; otherwise the
        /// blind-match request (5 second timeout, 3 retries) is sent and the response goes to
        /// MatchRoomResp.
        /// </summary>
        private void ReqAKJoinRoom(AKApplyBlindMatch parameter, bool bIsShowExitAnimation)
        {
            if (parameter == null)
            {
                return;
            }

            dispatcher.Dispatch("ShowSceneLoading");
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("match.direct")
                .ApiRoute("ak.game.match")
                .ApiName("ak_apply_blind_match")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new AKRoomInfo())
                .ApiParameter(parameter)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                MatchRoomResp(apiResponse, bIsShowExitAnimation);
            });
        }

        /// <summary>
        /// Following a friend only closes the friend list here.
        /// </summary>
        private void OnTraceFriend(IEvent evt)
        {
            _hallView._hallPopWindows.HideFriendListView();
        }

        private void OnApiFbAccountKickOut(IEvent evt)
        {
            FbAccountKickOut kickOut = evt.data as FbAccountKickOut;
            Debug.Log("OnApiFbAccountKickOut type: " + kickOut._accountType);
            // Type 1 sets the manager's kick-out flag and raises FbKickOutOutCurrnetScene, which
            // OnFBKickOutScene turns into OnLogout; type 401 logs out directly; any other type is
            // only logged.
            if (kickOut._accountType == 1)
            {
                UserInfoManager.Instance()._isFBKickOutFlag = true;
                dispatcher.Dispatch("FbKickOutOutCurrnetScene");
            }
            else if (kickOut._accountType == 401)
            {
                OnLogout();
            }
        }

        /// <summary>
        /// The last scene is reset to Lobby, so the self-info reload in _waitLoadNeedInfo is
        /// skipped after the next login. The retry flag makes the next OnRegister reopen the
        /// socket. The account is logged out before Login is loaded.
        /// </summary>
        private void OnLogout()
        {
            PlayerPrefs.SetString("##LastSceneName", "Lobby");
            SocketManger.Instance().CloseChannel();
            NetReconnectState.IsRetryConnecting = true;
            AccountManager.Instance().OnUserLogout();
            SceneLoadingManager.Instance().LoadScene("Login");
        }

        private void OnNetReconnectCancel()
        {
            OnLogout();
        }

        /// <summary>
        /// Sends the goods request again for the order carried by the event, passing true and no
        /// callbacks.
        /// </summary>
        private void OnRequestSendGoods(IEvent evt)
        {
            Debug.Log("RequestSendGoods Again");
            ShopOrderManager.OrderInfo orderInfo = evt.data as ShopOrderManager.OrderInfo;
            ShopOrderManager.Instance().RequestSendGoods(orderInfo, true, null, null);
        }

        private void OnFBKickOutScene(IEvent evt)
        {
            OnLogout();
        }

        /// <summary>
        /// Receives the Facebook friends JSON started in OnRegister. The upgrade flag is cleared
        /// before any check, so empty, unparsable or failed results are not fetched again while the
        /// flag stays false.
        /// </summary>
        private void OnGetFBFriendGameInfo(string jsonStr)
        {
            Debug.Log("OnGetFBFriendGameInfo");
            UserInfoManager.Instance()._isNeedUpgradeFbFriend = false;
            // 数据不能为空
            if (string.IsNullOrEmpty(jsonStr))
            {
                return;
            }

            var dict = Json.Deserialize(jsonStr) as IDictionary;
            if (dict == null)
            {
                Debug.LogErrorFormat("GetFBFriendInGame | failed. dict is null. info:{0}", jsonStr);
                return;
            }

            var fb_game_info = new FBGameFriendInfo();
            fb_game_info.FromDictionary(dict);

            UpgradeGameFriendInfo(fb_game_info);
        }

        /// <summary>
        /// Each guard returns without sending anything: no friend info, an empty friend list, no
        /// stored Facebook login, or no id list. Otherwise the player's Facebook id and the friend
        /// ids are uploaded (5 second timeout, 3 retries), and the result is only logged.
        /// </summary>
        private void UpgradeGameFriendInfo(FBGameFriendInfo friendInfo)
        {
            if (friendInfo == null)
            {
                return;
            }

            if (friendInfo.v_FriendList == null || friendInfo.v_FriendList.Count <= 0)
            {
                Debug.Log("UpgradeGameFriendInfo friend's list is null or friend's count = 0");
                return;
            }

            FBUserInfo account = UserInfoManager.Instance().GetLastFBLoginSuccessAccount();
            if (account == null)
            {
                return;
            }
            List<string> idList = FbGameFriendsApiParameter.GetFbFriendIdList(friendInfo.v_FriendList);
            if (idList == null)
            {
                return;
            }

            FbGameFriendsApiParameter parameter = new FbGameFriendsApiParameter();
            parameter.v_selfFBId = account._userID;
            parameter.v_FbFriendIdList = idList;

            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("fans.direct")
                .ApiRoute("fans")
                .ApiName("upload_fb_friend")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("HallMediator:upload_fb_friend network failed");
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("HallMediator:upload_fb_friend failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                Debug.Log("UpgradeGameFriendInfo success");
            });
        }
        
        /// <summary>
        /// 请求上传昵称, 头像
        /// </summary>
        private void OnRequestUpgradeInfo(IEvent evt)
        {
            Debug.Log("OnRequestUpgradeInfo");

            // A missing event or payload returns before any request is built.
            if (evt == null || evt.data == null)
            {
                return;
            }

            ModifyBaseInfo info = evt.data as ModifyBaseInfo;

            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("modify_base_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(info)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnRequestUpgradeInfo:: network failed");
                    // Receives the request package rather than the response, unlike the call in
                    // MatchRoomResp.
                    NetFailedHandle(apiRequest, null);
                    return;
                }
                
                // Local user info is changed only after the server returns code "0", so a rejected
                // change leaves the cached name and avatar as they were.
                if (apiResponse.ApiResultCode().Equals("0"))
                {
                    UserInfoManager.Instance().UpdateUserInfo(info);
                    Debug.Log("OnRequestUpgradeInfo success");
                }
                else
                {
                    Debug.Log("OnRequestUpgradeInfo fail");
                }
            });
        }
    }
}
