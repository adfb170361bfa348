/*
 * Connects the hall view to the game's web APIs and to several singleton models. On registration
 * it first fills the top and bottom bars from values already cached in UserInfoManager and
 * RoomListModel, then starts requests for the last blind room, the chest status and sometimes the
 * current role; each callback writes its result into a model before refreshing the view.
 * UpdateListener attaches or detaches one set of handlers on the context dispatcher,
 * UserInfoManager, SocketManger and two timer managers, so add and remove always cover the same
 * handlers. The login award and role flows chain requests, dispatched events and timers, so the
 * view is updated from model state that has just been stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using UnityEngine;
using Hashtable = System.Collections.Hashtable;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using strange.extensions.pool.impl;

namespace VELLAVO.Views
{
    /// <summary>
    /// Mediator for HallFrameView; WWWApiCall, DelayInvoke and dispatcher are not declared here and
    /// come from the NetworkMediator base chain.
    /// </summary>
    public class HallFrameMediator : NetworkMediator
    {
        /// <summary>
        /// Injected view; every UI change in this class goes through _hallFrameView._hallUiPanel
        /// and its top bar, down bar and centre view.
        /// </summary>
        [Inject]
        public HallFrameView _hallFrameView { get; set; }

        public override void OnRegister()
        {
            // Init is called before any of the panel calls below, so the view is set up before its
            // bars are used.
            _hallFrameView.Init();

            //显示破产图标
            if (UserInfoManager.Instance().GetBankruptPayNtfy() != null &&
                UserInfoManager.Instance().GetBankruptPayNtfy()._countDown > 0)
            {
                // The icon shows only when a bankrupt pay notification is cached and its countdown
                // is above zero; a null notification or a countdown of 0 or less hides it.
                _hallFrameView._hallUiPanel._hallTopBar.ShowBankruptIcon(true);
            }
            else
            {
                _hallFrameView._hallUiPanel._hallTopBar.ShowBankruptIcon(false);
            }
            //设置商店折扣状态
            if (UserInfoManager.Instance()._shopDiscountInfo != null)
            {
                // Applied only when a discount is already cached; OnRequestShopDiscount stores a
                // fresh one later and calls the same setter.
                _hallFrameView._hallUiPanel._hallDownBar.SetShopDiscountStatus(UserInfoManager.Instance()._shopDiscountInfo);

            }
            //请求是否显示签到转盘图标
            bool isShow = UserInfoManager.Instance().IsSignAwardEnable();
            // The sign-in award icon follows IsSignAwardEnable on every registration, whether true
            // or false.
            _hallFrameView._hallUiPanel._hallTopBar.ShowSignInAwardIcon(isShow);
            //向服务器请求最近一次的比赛场信息
            if(RoomListModel.Instance.RoomInfoList.Count > 0)
            {
                // The last blind is requested only when the room list is already loaded; otherwise
                // OnResponseRoomListInfo sends the request once the list arrives, so GetAKRoomInfo
                // has rooms to resolve the blind against.
                ReqApplyLastBlind();
            }
            //请求宝箱系统状态
            GetChestSystemStatus();

            //推荐玩法的
            AKLastBlind recently = RoomListModel.Instance.GetAKLastBlink();
            // Uses the last blind cached from an earlier reply; ReqApplyLastBlind overwrites this
            // text again when its own reply arrives.
            if(recently == null)
            {
                _hallFrameView._hallUiPanel._hallCentreView.RefreshPlayNowRecommendText();
            }
            else
            {
                // Resolves the cached blind to a room entry, which is passed to the text refresh
                // as it is.
                AKBlindRoomInfo roomInfo = RoomListModel.Instance.GetAKRoomInfo(recently._roomBlind);
                _hallFrameView._hallUiPanel._hallCentreView.RefreshPlayNowRecommendText(roomInfo);
            }

            //发送体验卡轮询判断
            if(!"Login".Equals(PlayerPrefs.GetString("##LastSceneName", ""))) 
            {
                // The role is queried unless the previous scene was Login; a missing key reads as
                // "" and so also triggers the query. With default arguments no change effect plays
                // and no callback runs.
                RequestUsingRole();
            }

            base.OnRegister();
        }

        /// <summary>
        /// Extends the base listener set; the same toAdd flag goes to every source, so a call with
        /// false removes exactly what a call with true added.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            // The base class registers its own listeners first.
            base.UpdateListener(toAdd);

            dispatcher.UpdateListener(toAdd, "ChangeHeadSysImage", OnChangeHeadSysImage);
            dispatcher.UpdateListener(toAdd, "RefreshHeadImage", OnRefreshHeadImage);
            dispatcher.UpdateListener(toAdd, "UpdateUserName", OnUpdateName);
            dispatcher.UpdateListener (toAdd, "RequestUpdateUserName", OnRequestUpdateUserName);

            //选房间界面显示
            dispatcher.UpdateListener(toAdd, "ShowLobbyWindows", OnShowLobbyWindows);
            // When the server's room list arrives, the last blind is requested, because
            // ReqApplyLastBlind needs room data to resolve it.
            dispatcher.UpdateListener(toAdd, "ResponseRoomListInfo", OnResponseRoomListInfo);

            dispatcher.UpdateListener(toAdd, "RespLoginAwardInfo", OnRespLoginAwardInfo);
            // The button event starts the reward claim in OnRequestGetLoginAward.
            dispatcher.UpdateListener(toAdd, "RequestGetLoginAward", OnRequestGetLoginAward);
            dispatcher.UpdateListener(toAdd, "HallChangeRole", OnChangeRole);
            dispatcher.UpdateListener(toAdd, "PlayRoleChangeEffect", OnPlayRoleChangeEffect);
            // This event route plays the role change effect; the call made from OnRegister does
            // not.
            dispatcher.UpdateListener(toAdd, "EventRequestUsingRole", OnRequestUsingRole);
            // Each timer tick queries the role again and may raise the time-out tip.
            dispatcher.UpdateListener(toAdd, "ExperienceCardTimerMinusOne", OnExperienceCardTimerMinusOne);
            dispatcher.UpdateListener(toAdd, "EventExperienceCardTimeOut", OnExperienceCardTimeOut);

            dispatcher.UpdateListener(toAdd, "ShowHallCenterMode", OnShowHallCenterMode);
            dispatcher.UpdateListener(toAdd, "HideHallCenterMode", OnHideHallCenterMode);
            dispatcher.UpdateListener(toAdd, "SignInIconAnimation", OnSignInIconAnimation);
            dispatcher.UpdateListener(toAdd, "HallPopLoadAllChildWinFinish", OnPopLoadFinish);
            dispatcher.UpdateListener(toAdd, "ShowFirstHallEnterAnimOver", OnHallEnterAnimOver);
            dispatcher.UpdateListener(toAdd, "UserMoneyChanged", OnUserMoneyChnanged);
            //破产
            UserInfoManager.Instance().UpdateListener(toAdd, "ShowBankruptcyIcon", OnShowBankruptIcon);
            // Bankruptcy icon events are raised on UserInfoManager itself, not on the context
            // dispatcher.
            UserInfoManager.Instance().UpdateListener(toAdd, "HideBankruptcyIcon", OnHideBankruptIcon);

            dispatcher.UpdateListener(toAdd, "AppRequestCheckRoleMsg", OnAppRequestCheckRoleNewsMsg);
			dispatcher.UpdateListener(toAdd, "RefreshRequestGroupInfo", OnAppRequestGroupInfo);
			dispatcher.UpdateListener(toAdd, "RefreshRoleSystemRedDot", OnRefreshSystemRedDot);
            //商店折扣
            dispatcher.UpdateListener(toAdd, "RequestShopDiscount", OnRequestShopDiscount);
			//socket
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            // Server pushes arrive through SocketManger under these message names and carry typed
            // payloads.
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
            SocketManger.Instance().UpdateListener(toAdd, "bankrupt_reward", OnBankruptReward);
            SocketManger.Instance().UpdateListener(toAdd, "level_up", OnLevelUp);
            //登录奖励计时器
            LoginAwardTimerManager.Instance.UpdateListener(toAdd, OnLoginAwardTimerHandle, OnLoginAwardTimerFinished);
            // Each timer manager takes a tick callback and a finished callback for the hall top
            // bar.
            ChestSystemTimerManager.Instance.UpdateListener(toAdd, OnChestSystemTimerHandle, OnChestSystemTimerFinished);
        }

        /// <summary>
        /// Shows the loading screen and signals readiness before the "Tangkas" scene load starts,
        /// so listeners react before the scene switch.
        /// </summary>
        private void OnShowLobbyWindows()
        {
            dispatcher.Dispatch("ShowSceneLoading");
            dispatcher.Dispatch("SceneReadyLoading");
            SceneLoadingManager.Instance().LoadScene("Tangkas");
        }

        /// <summary>
        /// Waits until the end of the current frame, then replays the cached role through
        /// "HallChangeRole" if it has a non-empty RoleID, and finally requests login award info;
        /// started when the hall enter animation ends.
        /// </summary>
        private IEnumerator _waitForRequestRelatedInfo()
        {
            yield return Yielders.EndOfFrame;

            if (UserInfoManager.Instance()._roleInfo != null && !string.IsNullOrEmpty(UserInfoManager.Instance()._roleInfo.RoleID))
            {
                // Sent through the dispatcher rather than called directly, so OnChangeRole and any
                // other listener receive the role.
                dispatcher.Dispatch("HallChangeRole", UserInfoManager.Instance()._roleInfo);
            }
            OnRequestLoginAwardInfo();
        }

        private void OnChangeHeadSysImage(IEvent evt)
        {
            // A payload that is not a string becomes null through the as-cast and is passed on as
            // null.
            string str = evt.data as string;
            _hallFrameView._hallUiPanel._hallTopBar.ChangeHeadSysImage(str);
        }

        private void OnRefreshHeadImage(IEvent evt)
        {
            // A payload that is not a Texture2D becomes null through the as-cast and is passed on
            // as null.
            Texture2D texture = evt.data as Texture2D;
            _hallFrameView._hallUiPanel._hallTopBar.RefreshHeadImage(texture);
        }

        /// <summary>
        /// Sends modify_base_info with the given ModifyBaseInfo; a null payload or one of another
        /// type ends here with no request.
        /// </summary>
        private void OnRequestUpdateUserName(IEvent evt)
        {
            if(evt.data == null)
            {
                return;
            }
            ModifyBaseInfo modifyInfo = evt.data as ModifyBaseInfo;
            if(modifyInfo == null)
            {
                return;
            }

            // 5 second timeout with 3 retries; the ModifyBaseInfo object itself is the request
            // parameter.
            ApiPackage apiPkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
            .ApiModule("user.direct").ApiRoute("baseinfo")
            .ApiName("modify_base_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(modifyInfo).CallTimeout(5f).RetryTimes(3).Build();

            WWWApiCall(apiPkg, (apiResponse) => {
                if (apiResponse.ApiCallSuccess() == false)
                {
                    Debug.Log("OnLoadOtherGameInfo:: network failed");
                    return;
                }
                // Only result code "0" counts as success here; the local user info is updated
                // before "UpdateUserName" fires, so listeners read the new values.
                if (apiResponse.ApiResultCode().Equals("0"))
                {
                    UserInfoManager.Instance().UpdateUserInfo(modifyInfo);
                    // OnUpdateName picks this up and writes the new name into the top bar.
                    dispatcher.Dispatch("UpdateUserName", modifyInfo);
                }
                else
                {
                    Debug.Log("OnRequestUpdateUserInfo fail");
                }
            });
        }

        private void OnUpdateName(IEvent evt)
        {
            ModifyBaseInfo temp = evt.data as ModifyBaseInfo;
            if (temp != null)
            {
                // Only the _name field is shown; other fields of ModifyBaseInfo are ignored by
                // this handler.
                _hallFrameView._hallUiPanel._hallTopBar.SetName(temp._name);
            }
        }

        private void OnAppRequestCheckRoleNewsMsg(IEvent evt)
        {
            // A null event or payload ends here without a request.
            if(evt == null || evt.data == null){return;}
            // A direct cast, so a payload of another type throws instead of becoming null.
            RequestCheckRoleNewsMsgInfo info = (RequestCheckRoleNewsMsgInfo)evt.data;
            if(info == null){return;}
            // Copies the new role, new skin and upgradable role ID lists into the check_role_msg
            // request.
            RequestCheckRoleMsg requestCheckRoleMsg = new RequestCheckRoleMsg();
            requestCheckRoleMsg.v_ListNewRoleID = info.NewRoleID;
            requestCheckRoleMsg.v_ListAvatarID = info.NewSkinID;
            requestCheckRoleMsg.v_ListUpgradeRoleID = info.CanUpgradeRoleID;
            ApiPackage apiPkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).
                ApiModule("bag.direct").ApiRoute("bag").
                ApiName("check_role_msg").
                ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new CheckRoleMessageResponse()).
                ApiParameter(requestCheckRoleMsg).CallTimeout(5f).RetryTimes(3).Build();

            WWWApiCall(apiPkg, (apiResponse) =>
            {
                // On success the reported IDs are removed from RoleManager's three lists, group
                // info is requested with false, and the role system red dot is refreshed.
                if(apiResponse.ApiResultSuccess())
                {
                    //发送检测红点消息，成功后移除。
                    RoleManager.GetInstance().RemoveNewRoleIDList(info.NewRoleID);
                    RoleManager.GetInstance().RemoveNewAvatarIDList(info.NewSkinID);
                    RoleManager.GetInstance().RemoveCanUpgradeRoleIDList(info.CanUpgradeRoleID);
                    dispatcher.Dispatch("AppRequestGroupInfo", false);
                    dispatcher.Dispatch("RefreshRoleSystemRedDot");
                }
                else
                {
                    // Code "1545" is handled separately from other failures; any other code is
                    // only logged.
                    if(apiResponse.ApiResultCode().Equals("1545"))//已拥有
                    {
                         //发送检测红点消息，如果拥有清空，如果不是设置红点为true。
                         RoleManager.GetInstance().RemoveNewRoleIDList(info.NewRoleID);
                         RoleManager.GetInstance().RemoveNewAvatarIDList(info.NewSkinID);
                         // Here only the new role and skin lists are cleared; the upgrade list is
                         // replaced below with the server's list from the response body.
                         CheckRoleMessageResponse resp = apiResponse._apiResponse as CheckRoleMessageResponse;
                         if(resp == null)
                         {
                             Debug.LogError("OnAppRequestCheckRoleNewsMsg,resp is null");
                             return;
                         }
                         // Replaces the local upgrade list with the response's list, not with the
                         // IDs that were sent.
                         RoleManager.GetInstance().SetCanUpgradeRoleIDList(resp.v_ListUpgradeRoleID);
                         dispatcher.Dispatch("RefreshRoleSystemRedDot");
                    }
                    else
                    {
                        Debug.LogError("OnAppRequestRoleNewsMsg | request failed ! Code:" + apiResponse.ApiResultCode());  
                    }
                }
            });
        }

        /// <summary>
        /// Sends get_role_group with no parameter and stores the returned group list in
        /// RoleManager.
        /// </summary>
        private void OnAppRequestGroupInfo()
        {
            ApiPackage apiPkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).
                ApiModule("bag.direct").ApiRoute("bag").
                ApiName("get_role_group").
                ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new RoleGroupListDictApi()).
                CallTimeout(5f).RetryTimes(3).Build();

            WWWApiCall(apiPkg, (apiResponse) =>
            {
                if (apiResponse.ApiCallSuccess() == false)
                {
                    return;
                }
                
                if (apiResponse.ApiResultSuccess())
                {
                    RoleGroupListDictApi resp = apiResponse._apiResponse as RoleGroupListDictApi;
                    if(resp == null)
                    {
                        Debug.LogError("OnAppRequestGroupInfo,resp is null");
                        return;
                    }
                    // Stores resp.GetList in RoleManager; a failed parse is logged and leaves the
                    // old group list in place.
                    RoleManager.GetInstance().SetRoleGroupList(resp.GetList);
                }
                else
                {
                    Debug.LogError("OnRefreshAllRedPoint | request failed ! Code:" + apiResponse.ApiResultCode());  
                }
            });
        }

        private void OnRefreshSystemRedDot()
        {
            // Refreshes only the RoleSystem red point and passes false; OnShowHallCenterMode
            // passes true with AllRedPoint.
            _hallFrameView._hallUiPanel.OnRefreshRedPoints(false, UserInfoManager.HallRedPointType.RoleSystem);
        }

        /// <summary>
        /// Socket push for the chip count; a null event or a payload of another type is logged and
        /// ignored.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
		{
			if(evt == null)
			{
                Debug.LogError("HallFrameMediator | OnApiCoinsChange() | evt = null");
				return;
            }
            
            SelfCoinChange coinChange = evt.data as SelfCoinChange;
            if(coinChange == null)
			{
                Debug.LogError("HallFrameMediator | OnApiCoinsChange() | coinChange = null");
				return;
			}
            
            // The cached count is written before the view, so OnUserMoneyChnanged later reads the
            // same value.
            UserInfoManager.Instance()._selfBaseInfo._chipsCount = coinChange._coinsCount;
			_hallFrameView._hallUiPanel._hallTopBar.SetChips(coinChange._coinsCount);
        }
        
        private void OnApiDiamondsChange(IEvent evt)
		{
			if(evt == null)
			{
                Debug.LogError("HallFrameMediator | OnApiDiamondsChange() | evt = null");
				return;
            }
            
            SelfDiamondChange coinChange = evt.data as SelfDiamondChange;
            if(coinChange == null)
			{
                Debug.LogError("HallFrameMediator | OnApiDiamondsChange() | coinChange = null");
				return;
			}
            
            // Same order as the chip handler: diamonds go into the cache first, then into the top
            // bar.
            UserInfoManager.Instance()._selfBaseInfo._diamondsCount = coinChange._diamondsCount;
			_hallFrameView._hallUiPanel._hallTopBar.SetDiamonds(coinChange._diamondsCount);
		}

        /// <summary>
        /// Marks the level-up animation window ready in the pop view queue with the payload, then
        /// stores the info in LevelUpModel with the flag true.
        /// </summary>
        protected void OnLevelUp(IEvent evt)
        {
            SelfLevelUp temp  = evt.data as SelfLevelUp;
            ContinuPopViewManager.Instance().SetWindowDicState("ShowLevelUpAnimation", PopViewState.State_Ready, temp);

            LevelUpModel.Instance.SetLevelUpInfo(temp, true);
        }

        /// <summary>
        /// 破产恢复筹码
        /// </summary>
        /// <param name="evt"></param>
        protected void OnBankruptReward(IEvent evt)
        {
            // Queues the bankruptcy award tip with the payload and clears the cached award
            // notification; a null payload is logged first.
            BankruptAwardNotify data  = evt.data as BankruptAwardNotify;
            if(data == null)
            {
                Debug.LogError("OnBankruptNotify failed");
            }
            ContinuPopViewManager.Instance().SetWindowDicState("ShowBankruptAwardTip", PopViewState.State_Ready,data);
            // The cached notification is cleared after the tip is queued.
            UserInfoManager.Instance()._bankruptAwardNtfy = null;
        }

        /// <summary>
        /// Adds one to the hall entry counter held in UserInfoManager.
        /// </summary>
        private void IncreaseEnterHallTimes()
        {
            UserInfoManager.Instance()._enterHallTimes++;
        }

        private void OnShowClubView()
        {

        }

        private void OnHideClubView()
        {
        }
        //响应服务器发过来的房间列表数据
        private void OnResponseRoomListInfo()
        {
            // The room list has just arrived, so the last blind can now be resolved to a room.
            ReqApplyLastBlind();
        }

        /// <summary>
        /// Asks ak_apply_last_blind for the player's most recent blind room and updates the "play
        /// now" recommendation text.
        /// </summary>
        private void ReqApplyLastBlind()
        {
            ApiPackage apiPackage = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("match.direct").ApiRoute("ak.game.match")
                .ApiName("ak_apply_last_blind")
                .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new AKLastBlind()).
                CallTimeout(5f).RetryTimes(3).Build();

            WWWApiCall(apiPackage, (apiResponse) =>
            {
                // Trace: a successful result sets hasRecently to true; a failed result, a network
                // failure or code "1707" leaves it false and the default text is shown.
                bool hasRecently = false;
                if (apiResponse.ApiCallSuccess() == false)
                {
                    Debug.Log("ReqApplyLastBlind: network failed");
                    hasRecently = false;
                }

                if(apiResponse.ApiResultSuccess() == false)
                {
                    hasRecently = false;
                    // Code "1707" is the one failure code not logged as an error.
                    if (apiResponse.ApiResultCode() != "1707") {
                        Debug.LogError("ReqApplyLastBlind | request failed ! Code:" + apiResponse.ApiResultCode());  
                    }
                }
                else
                {
                    hasRecently = true;
                }
                bool isSet = true;
                if(hasRecently)
                {
                    // If the body does not parse, the callback returns and keeps the text set
                    // during OnRegister.
                    AKLastBlind akResp = apiResponse._apiResponse as AKLastBlind;
                    if(akResp == null)
                    {
                        Debug.Log("ReqApplyLastBlind: param is null");
                        return;
                    }

                    // Cached in RoomListModel so the next OnRegister reads it through
                    // GetAKLastBlink.
                    RoomListModel.Instance.SetAKLastBlind(akResp);
                    AKBlindRoomInfo roomInfo = RoomListModel.Instance.GetAKRoomInfo(akResp._roomBlind);
                    // The refresh returns whether it set the text; false falls through to the
                    // default text below.
                    isSet = _hallFrameView._hallUiPanel._hallCentreView.RefreshPlayNowRecommendText(roomInfo);
                }

                // The default text is shown when there is no recent blind or when the view could
                // not use the room info.
                if(hasRecently == false || isSet == false)
                {
                    _hallFrameView._hallUiPanel._hallCentreView.RefreshPlayNowRecommendText();
                }

                return;
            });
        }

        /// <summary>
        /// 处理登陆奖励定时器
        /// </summary>
        /// <param name="outTime"></param>
        private void OnLoginAwardTimerHandle(int outTime)
        {
            // Remaining time from LoginAwardTimerManager, passed to the top bar on each tick.
            _hallFrameView._hallUiPanel._hallTopBar.OnHandleLoginAwardTimer(outTime);
        }
        /// <summary>
        /// 登陆奖励计时器完成
        /// </summary>
        private void OnLoginAwardTimerFinished()
        {
            // The top bar is told the award timer has finished.
            _hallFrameView._hallUiPanel._hallTopBar.OnFinishedLoginAwardTimer();
        }

        /// <summary>
        /// 请求登陆奖励信息
        /// </summary>
        private void OnRequestLoginAwardInfo()
        {
            // Requests get_login_reward_time with a 5 second timeout and 3 retries, expecting a
            // LoginAwardInfo body.
            ApiPackage apiRequestRewardTime = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_login_reward_time").ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new LoginAwardInfo())
                .CallTimeout(5f).RetryTimes(3).Build();

            WWWApiCall(apiRequestRewardTime, (apiResponse) =>
           {
               // Sends the reply to the two-argument overload; the IEvent overload with the same
               // name handles the "RespLoginAwardInfo" event.
               OnRespLoginAwardInfo(apiRequestRewardTime, apiResponse);
           });	
        }
        //请求登录奖励回调
        private void OnRespLoginAwardInfo(IWWWPackage apiRequest, IWWWPackage apiResponse)
        {
            // A network failure is dropped silently here, unlike in the claim path.
            if (apiResponse.ApiCallSuccess() == false)
            {
                return;
            }

            // Any result code other than "0" is logged and nothing is stored.
            if(apiResponse.ApiResultCode().Equals("0") == false)
            {
                Debug.LogError("OnRespLoginAwardInfo | request failed ! Code:" + apiResponse.ApiResultCode());
                return;
            }

            LoginAwardInfo loginAwardInfoData = apiResponse._apiResponse as LoginAwardInfo;
            if (loginAwardInfoData == null)
            {
                Debug.LogError("HallFrameMediator | OnRespLoginAwardInfo | parse failed !");
                return;
            }
            //先保存登录信息
            LoginAwardModel.Instance.SaveLoginAwardInfo(loginAwardInfoData);
            //初始化状态
            LoginAwardModel.Instance.SetAwardStatus(LoginAwardModel.GetLoginAwardStatus.None);
            //登陆奖励计时器重设
            LoginAwardTimerManager.Instance.StartTimer(loginAwardInfoData.OutTime);
            // Dispatched after the model and timer are set, so the IEvent overload refreshes the
            // icon from saved data.
            dispatcher.Dispatch("RespLoginAwardInfo", loginAwardInfoData);
        }

        /// <summary>
        /// Handles the dispatched event by refreshing the login award icon from the LoginAwardInfo
        /// payload.
        /// </summary>
        private void OnRespLoginAwardInfo(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("HallFrameMediator | OnRespLoginAward | evt = null");
                return;
            }
            LoginAwardInfo info = evt.data as LoginAwardInfo;
            if (info == null)
            {
                Debug.LogError("HallFrameMediator | OnRespLoginAward | awardInfo = null");
                return;
            }
            // Refreshes the icon with the LoginAwardInfo carried by the event.
            _hallFrameView._hallUiPanel._hallTopBar.RefreshLoginAwardIconStatu(info);
        }

        //请求领取金币
        private void OnRequestGetLoginAward()
        {
            // Loading is set before the request; each failure path below sets Failed and success
            // resets the status to None.
            LoginAwardModel.Instance.SetAwardStatus(LoginAwardModel.GetLoginAwardStatus.Loading);
            // 20 second timeout and no retries, so a claim is sent at most once per call.
            ApiPackage apiRequestGetReward = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_login_reward").ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new GetLoginAward()).
                CallTimeout(20f).Build();

            WWWApiCall(apiRequestGetReward, (apiResponse) =>
            {
				OnRespGetLoginAward(apiRequestGetReward, apiResponse);
            });
        }
		
		/// <summary>
		/// Handles the claim reply; only code "0" with a parsed GetLoginAward updates the model,
		/// timer and icon.
		/// </summary>
		private void OnRespGetLoginAward(IWWWPackage apiRequest, IWWWPackage apiResponse)
		{
			if (apiResponse.ApiCallSuccess() == false)
            {
                LoginAwardModel.Instance.SetAwardStatus(LoginAwardModel.GetLoginAwardStatus.Failed);
                Debug.Log("OnRespGetLoginAward:: network failed");
                // A network failure also dispatches "StartManualConnect" after marking the claim
                // Failed.
                dispatcher.Dispatch("StartManualConnect");
                return;
            }
            if (apiResponse.ApiResultCode().Equals("0") == false)
            {
                LoginAwardModel.Instance.SetAwardStatus(LoginAwardModel.GetLoginAwardStatus.Failed);
                // Code "817" is only logged; code "806" also schedules a fresh award info request.
                if(apiResponse.ApiResultCode().Equals("817"))
                {
                    Debug.LogError("OnRespGetLoginAward failed: LoginAwardAllCompleted");
                }else if(apiResponse.ApiResultCode().Equals("806"))
                {
                    Debug.LogError("OnRespGetLoginAward failed: LoginAwardTimeNotReach");
                    // After 2 seconds OnRequestLoginAwardInfo runs again under the key
                    // "GetLoginAwardInfo", which reloads the time and restarts the timer.
                    DelayInvoke("GetLoginAwardInfo", OnRequestLoginAwardInfo, 2.0f);
                }
                else
                {
                    Debug.LogErrorFormat("Hall-OnRespGetLoginAward | request failed ! Code:{0}", apiResponse.ApiResultCode());
                }
                return;
            }

            // A body that does not parse marks the claim Failed.
            GetLoginAward loginAwardInfoData = apiResponse._apiResponse as GetLoginAward;
            if (loginAwardInfoData == null)
            {
                LoginAwardModel.Instance.SetAwardStatus(LoginAwardModel.GetLoginAwardStatus.Failed);
                Debug.LogError("OnRespGetLoginAward | parse failed !");
                return;
            }

            //后台接口有坑，领取完成，客户端又会发起请求奖励时间就会跳转界面提示结束
            LoginAwardModel.Instance.SetAwardStatus(LoginAwardModel.GetLoginAwardStatus.None);

            // Builds a LoginAwardInfo from the claim reply, so the model holds the same type that
            // get_login_reward_time stores.
            LoginAwardInfo getLoginAwardInfo = new LoginAwardInfo();
            getLoginAwardInfo.LeftCount = loginAwardInfoData.LeftCount;
            getLoginAwardInfo.OutTime = loginAwardInfoData.OutTime;
            getLoginAwardInfo.ResetAwardOutTime = loginAwardInfoData.ResetAwardOutTime;
            LoginAwardModel.Instance.SaveLoginAwardInfo(getLoginAwardInfo);
            // The timer restarts from the new OutTime, which drives the icon countdown again.
            LoginAwardTimerManager.Instance.StartTimer(getLoginAwardInfo.OutTime);
            // The icon reads the model entry saved just above.
            UpdateLoginAwardIcon();
            // The full claim reply is dispatched as "RespGetLoginAward"; this class does not
            // listen for it.
            dispatcher.Dispatch("RespGetLoginAward", loginAwardInfoData);
		}

        //更新登陆领取金币状态
        private void UpdateLoginAwardIcon()
        {
            // Reads the saved award info; if none has been saved, the icon is left unchanged.
            LoginAwardInfo loginAwardInfo = LoginAwardModel.Instance.GetLoginAwardInfo;
            if(loginAwardInfo != null)
            {
                _hallFrameView._hallUiPanel._hallTopBar.RefreshLoginAwardIconStatu(loginAwardInfo);
            }            
        }

        //请求宝箱系统特殊状态
        private void GetChestSystemStatus()
        {
            // Requests get_box_status with a 20 second timeout and no retries.
            ApiPackage apiGetChestSystemStatus = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_box_status").ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ChestSystemStatus())
                .CallTimeout(20f).Build();
            WWWApiCall(apiGetChestSystemStatus, (apiResponse) =>
             {
                 if (apiResponse.ApiCallSuccess() == false)
                 {
                     Debug.Log("OnGetChestSystemStatus: network failed");
                     return;
                 }
                 if(apiResponse.ApiResultSuccess() == false)
                 {
                     Debug.LogError("OnGetChestSystemStatus | request failed ! Code:" + apiResponse.ApiResultCode());  
                     return;
                 }
                 ChestSystemStatus statusInfo = apiResponse._apiResponse as ChestSystemStatus;
                 if(statusInfo != null)
                 {
                     // Status and time are stored before any timer or view change, since
                     // RefreshChestEnterButtonView reads the model.
                     ChestSystemModel.GetInstance()._chestEnterStatus = statusInfo._status;
                     ChestSystemModel.GetInstance()._time = statusInfo._time;

                     // The countdown timer starts only for the Unlock status; its finish handler
                     // later moves the model to Open.
                     if (statusInfo._status == ChestStatusEnum.Unlock) {
                         ChestSystemTimerManager.Instance.StartTimer();
                     }
                    // The button is refreshed for any parsed status; if the body does not parse,
                    // nothing changes.
                    RefreshChestEnterButtonView();
                 }
             });
        }
        /// <summary>
        /// 宝箱系统计时器
        /// </summary>
        /// <param name="time"></param>
        private void OnChestSystemTimerHandle(string time)
        {
            // The time arrives as a string and is passed to the top bar as it is.
            _hallFrameView._hallUiPanel._hallTopBar.UpdateUnlockTime(time);
        }
        private void OnChestSystemTimerFinished()
        {
            // The model is set to Open as well as the view, so a later RefreshChestEnterButtonView
            // keeps the open state.
            ChestSystemModel.GetInstance()._chestEnterStatus = ChestStatusEnum.Open;
            _hallFrameView._hallUiPanel._hallTopBar.ShowOpenStatus();
        }

        private void RefreshChestEnterButtonView()
        {
            // Lock, Open and Unlock each have a view; any other value leaves the button unchanged.
            switch (ChestSystemModel.GetInstance()._chestEnterStatus)
            {
                case ChestStatusEnum.Lock:
                    _hallFrameView._hallUiPanel._hallTopBar.ShowCloseStatus();
                    break;
                case ChestStatusEnum.Open:
                    _hallFrameView._hallUiPanel._hallTopBar.ShowOpenStatus();
                    break;
                case ChestStatusEnum.Unlock:
                    _hallFrameView._hallUiPanel._hallTopBar.ShowUnlockStatus();
                    break;
            }
        }

        /// <summary>
        /// 请求体验卡轮询发送角色消息
        /// </summary>
        private void OnRequestUsingRole()
        {
            // Passes true, so the change effect plays when the server's role or skin differs from
            // the cached one.
            RequestUsingRole(null, true);
        }

        /// <summary>
        /// 经验卡计时器每一秒-1
        /// </summary>
        private void OnExperienceCardTimerMinusOne ()
        {
            // Runs after the cached role has been replaced; if the new role is an expire-round
            // type with ExperienceCount 1, a TimeOut tip is dispatched.
            RequestUsingRole(()=> {
                if(UserInfoManager.Instance()._roleInfo.GetIsExpireRoundType() && UserInfoManager.Instance()._roleInfo.ExperienceCount == 1)
				{
					RoleExperienceManager.ExperienceTimeOutTip tip = new RoleExperienceManager.ExperienceTimeOutTip();
					tip._roleName = UserInfoManager.Instance()._roleInfo.RoleName;
					tip._type = RoleExperienceManager.ExperienceTimeOutType.TimeOut;
					dispatcher.Dispatch("EventExperienceCardTimeOut", tip);
                }
            }, false);
        }

        /// <summary>
        /// 请求使用角色
        /// </summary>
        private void RequestUsingRole(Action callback = null, bool isNeedPlayChangeRoleEff = false) 
        {
            // Requests query_using_role with a 5 second timeout and 3 retries, expecting a
            // TFBaseRoleInfo body.
            ApiPackage apiGetChestSystemStatus = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("query_using_role").ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new TFBaseRoleInfo())
                .CallTimeout(5f).RetryTimes(3).Build();

            WWWApiCall(apiGetChestSystemStatus, (apiResponse) =>
            {
                if (apiResponse.ApiCallSuccess() == false)
                {
                    Debug.Log("HallFrameRequestUsingRole net failed");
                    return;
                }

                if (apiResponse.ApiResultSuccess() == false)
                {
                    Debug.LogErrorFormat("HallFrameRequestUsingRole | request query_using_role failed ! Code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                TFBaseRoleInfo info = apiResponse._apiResponse as TFBaseRoleInfo;
                if(info == null)
                {
                    Debug.LogErrorFormat("HallFrameRequestUsingRole | request query_using_role parse failed ! resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                
                // Reads RoleID and SkinId of the cached role, so _roleInfo must be non-null here;
                // a difference in either one triggers the effect when requested.
                if (!UserInfoManager.Instance()._roleInfo.RoleID.Equals(info.RoleID) ||
                    !UserInfoManager.Instance()._roleInfo.SkinId.Equals(info.SkinId)
                    )
                {
                    if(isNeedPlayChangeRoleEff)
                    {
                        dispatcher.Dispatch("PlayRoleChangeEffect");
                    }
                }
                // The cache is replaced on every successful reply, even an unchanged one, and then
                // RoleExperienceManager and "HallChangeRole" listeners are notified.
                UserInfoManager.Instance()._roleInfo = info;
                RoleExperienceManager.GetInstance().OnRoleChangeEvent();
                dispatcher.Dispatch("HallChangeRole", info);
                if(callback != null)
                {
                    // The callback runs only on success; each failure returns earlier without
                    // calling it.
                    callback();
                }
            });
        }


        /// <summary>
        /// 经验卡倒计时结束，弹窗
        /// </summary>
        private void OnExperienceCardTimeOut(IEvent evt)
        {
            // Shows a middle common tip for an experience card warning or time-out; a null payload
            // or a payload of another type ends without a tip.
            Debug.Log("OnExperienceCardTimeOut");
            if(evt.data == null)
            {
                Debug.LogWarning("HallFrameMediator | OnExperienceCardTimeOut | evt.data = null");
                return;
            }
            RoleExperienceManager.ExperienceTimeOutTip timeOutTip = evt.data as RoleExperienceManager.ExperienceTimeOutTip;
            if(timeOutTip == null)
            {
                return;
            }

            // Content is chosen by _type below; a type not matched by any branch still dispatches
            // the tip without content.
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);

            if(timeOutTip._type == RoleExperienceManager.ExperienceTimeOutType.LessThanOnce)
            {
                string tip = LocalizationManager.Instance().
                    GetLocalizationText("ExperienceCardTimerLessThanOneTimer");
                // The role name fills {0} of the localized text; the TimeOut text below is used
                // without formatting.
                tip = string.Format(tip, timeOutTip._roleName);
                param.Content = tip;
            }
            else if(timeOutTip._type == RoleExperienceManager.ExperienceTimeOutType.LessThanThreeMins)
            {
                string tip = LocalizationManager.Instance().
                    GetLocalizationText("ExperienceCardTimeLessThanThreeMins");
                tip = string.Format(tip, timeOutTip._roleName);
                param.Content = tip;
            }
            else if(timeOutTip._type == RoleExperienceManager.ExperienceTimeOutType.TimeOut)
            {
                string tip = LocalizationManager.Instance().
                    GetLocalizationText("ExperienceCardIsOverTips");
                param.Content = tip;
            }
            // Dispatched in every case that reaches this line, with or without content.
            dispatcher.Dispatch("ShowCommonTip", param);
        }

        /// <summary>
        /// 角色改变
        /// </summary>
        private void OnChangeRole(IEvent evt)
        {
            // Stores the role from the event and rebuilds the hall model from its role and skin
            // IDs.
            Debug.Log("OnChangeRole");
            if(evt.data == null)
            {
                Debug.LogWarning("HallFrameMediator | OnChangeRole | evt.data = null");
                return;
            }
            TFBaseRoleInfo info = evt.data as TFBaseRoleInfo;
            if(info == null)
            {
                return;
            }
            // Written again here, since events sent from elsewhere reach this handler as well.
            UserInfoManager.Instance()._roleInfo = info;
            _hallFrameView._hallUiPanel.InitHallModel(info.RoleID, info.SkinId);
        }

        private void OnPlayRoleChangeEffect()
        {
            // Guards against a missing view or panel before the effect is played.
            if (_hallFrameView == null || _hallFrameView._hallUiPanel == null)
            {
                return;
            }
            _hallFrameView._hallUiPanel.PlayRoleChangeEff();
        }

        /// <summary>
        /// Activates the panel and model, refreshes all red points, and redraws the chest button
        /// from the model.
        /// </summary>
        private void OnShowHallCenterMode()
        {
            _hallFrameView._hallUiPanel.SetPanelActive(true);

            _hallFrameView._hallUiPanel.ShowHallModel(true);
            _hallFrameView._hallUiPanel.OnRefreshRedPoints(true, UserInfoManager.HallRedPointType.AllRedPoint);
            RefreshChestEnterButtonView();
        }

        private void OnHideHallCenterMode()
        {
            // Hiding the hall centre also hides the middle common tip and the lobby guide.
            _hallFrameView._hallUiPanel.SetPanelActive(false);
            _hallFrameView._hallUiPanel.ShowHallModel(false);
            dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip);
            dispatcher.Dispatch("HideLobbyGuideView");
        }
        private void OnShowBankruptIcon(IEvent evt)
        {
            // Raised by UserInfoManager to show the bankruptcy icon.
            _hallFrameView._hallUiPanel._hallTopBar.ShowBankruptIcon(true);
        }
        private void OnHideBankruptIcon(IEvent evt)
        {
            Debug.Log("OnHideBankruptIcon");
            // Hides the icon and then also closes the bankruptcy pay view.
            _hallFrameView._hallUiPanel._hallTopBar.ShowBankruptIcon(false);
            dispatcher.Dispatch("HideBankruptcyPayView");
        }

        private void OnSignInIconAnimation()
        {
            // Plays the sign-in award display on the top bar.
            _hallFrameView._hallUiPanel._hallTopBar.ShowSignInAward();
        }

        private void OnPopLoadFinish()
        {
            
        }

        private void OnHallEnterAnimOver()
        {
            // Runs the coroutine above on this component once the first hall enter animation ends.
            StartCoroutine(_waitForRequestRelatedInfo());
        }

        private void OnUserMoneyChnanged()
        {
            // Reloads chips and diamonds from the cached base info, which the socket handlers also
            // update.
            long coinCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            _hallFrameView._hallUiPanel._hallTopBar.SetChips(coinCount);
            //砖石
            long diamonds = UserInfoManager.Instance()._selfBaseInfo._diamondsCount;
            _hallFrameView._hallUiPanel._hallTopBar.SetDiamonds(diamonds);
        }
        //商店折扣
        private void OnRequestShopDiscount(){
			// Requests goods_hall_offer with a 5 second timeout and 3 retries, expecting a
			// ShopDiscountInfo body.
			ApiPackage apiPkg = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
				.ApiModule("goods.direct")
				.ApiRoute("goods")
				.ApiName("goods_hall_offer")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new ShopDiscountInfo())
				.CallTimeout(5f).RetryTimes(3).Build();
			WWWApiCall(apiPkg, (apiResponse) => {
				if(apiResponse.ApiCallSuccess() == false)
                {
                    Debug.Log ("LoadShopDiscountInfo | net failed");
                    return;
                }
				
				if(apiResponse.ApiResultSuccess() == false)
                {
					Debug.LogErrorFormat("LoginMainMediator::LoadShopDiscountInfo failed, code:{0}", apiResponse.ApiResultCode());
					return;
				}
				
				ShopDiscountInfo parseData = apiResponse._apiResponse as ShopDiscountInfo;
				if(parseData == null)
				{
					Debug.LogError ("ShopDiscountInfo parse failed");
					return;
				}
				// Cached so the next OnRegister applies it, and also pushed to the down bar
				// straight away.
				UserInfoManager.Instance()._shopDiscountInfo = parseData;
                _hallFrameView._hallUiPanel._hallDownBar.SetShopDiscountStatus(parseData);
            });
		}
    }
}
