/*
 * Mediator for the in-room pop-up layer. On registration it binds to its BaseRoomPopWindow,
 * restores the joined room's info from a JSON string in PlayerPrefs, and subscribes to a long list
 * of dispatcher events and two socket messages. Most handlers simply forward their payload to a
 * matching Show/Hide method on the window. The few with real logic decide which shop tab to open,
 * whether leaving needs a confirmation dialog, how kick-out codes end the session, when to refresh
 * the player's role and warn about experience cards, and which background texture to display. The
 * handlers share two fields: _baseRoomPopWindow and _roomInfo.
 */
using System;
using System.Collections;
using MiniJSON;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class BaseRoomPopMediator : PopMediator
    {
        public override void OnRegister()
        {
            // The window's Init runs through the base reference and again through the
            // BaseRoomPopWindow cast. The GameObject's PopWindow component must actually be a
            // BaseRoomPopWindow, because the cast result is dereferenced immediately.
            _popWindow = gameObject.GetComponent<PopWindow>();
            _popWindow.Init();
            
            _baseRoomPopWindow = _popWindow as BaseRoomPopWindow;
            _baseRoomPopWindow.Init();
            // Subscribing comes after both window fields are set, because almost every handler
            // dereferences _baseRoomPopWindow.
            UpdateListener(true);

            // Any exception while parsing or filling the room info is logged and swallowed.
            // _roomInfo then keeps whatever FromDictionary or its constructor left, and the window
            // still receives it below.
            try
            {
                string joinRoomInfoString = PlayerPrefs.GetString("##JoinRoomInfo","");
                IDictionary dictionary = Json.Deserialize(joinRoomInfoString) as IDictionary;
                if (!_roomInfo.FromDictionary(dictionary))
                {
                    Debug.LogError("invalid room info."+joinRoomInfoString);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("invalid room info."+e.ToString());
                
            }
            _baseRoomPopWindow.SetRoomInfo(_roomInfo);
            // The role query runs only when no role ID is cached, so later registrations reuse the
            // role already held by UserInfoManager.
            if (string.IsNullOrEmpty(UserInfoManager.Instance()._roleInfo.RoleID))
            {
                RequestUsingRole();
            }
            
            NativeServiceManager.Instance().TryUploadGoogleAid();
        }

        /// <summary>
        /// Typed view of the same component held in _popWindow. It is set in OnRegister and is null
        /// before that.
        /// </summary>
        protected BaseRoomPopWindow _baseRoomPopWindow;
        /// <summary>
        /// Filled from PlayerPrefs in OnRegister. OnUpdateRoomInfo later overwrites only its room
        /// ID, so fields such as _roomCarryMin keep their restored values.
        /// </summary>
        protected AKRoomInfo _roomInfo = new AKRoomInfo();

        /// <summary>
        /// One list serves both subscribing (toAdd true) and unsubscribing (false), so every pair
        /// added here is removed by the same call. The two socket messages are registered on the
        /// SocketManger singleton rather than the mediator's dispatcher. That singleton keeps
        /// references to these handlers until this method runs with false.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "AKShowRoomShop", OnShowRoomShop);
            dispatcher.UpdateListener(toAdd, "AKShowActivityView", OnShowRoomActivity);
            dispatcher.UpdateListener(toAdd, "AKShowChatView", OnShowRoomChatView);
            dispatcher.UpdateListener(toAdd, "ShowSelfInfoWindow", OnShowSelfPersonalInfoWindow);
            dispatcher.UpdateListener(toAdd, "ShowOtherInfoWindow", OnShowOtherPersonalInfoWindow);
            dispatcher.UpdateListener(toAdd, "AKMenuSwitch", OnShowRoomMenuPopView);
            dispatcher.UpdateListener(toAdd, "ShowFeedbackView", OnShowFeedbackView);
            dispatcher.UpdateListener(toAdd, "ShowActivityWindow", OnShowActivityWindow);
            dispatcher.UpdateListener(toAdd, "ShowRankWindow", OnShowActivityRankView);
            dispatcher.UpdateListener(toAdd, "ShowIntegralHelpWindow", OnShowActivityHelpView);
            SocketManger.Instance().UpdateListener(toAdd,"player_room_chat",OnApiPlayerRoomChat);
            SocketManger.Instance().UpdateListener(toAdd,"kickout",OnApiFbAccountKickOut);
            dispatcher.UpdateListener(toAdd, "ApplyOutCurrentScene", OnApplyOutScene);
            dispatcher.UpdateListener(toAdd, "ShowLevelUpAnimation", OnShowLevelUpAnimation);
            dispatcher.UpdateListener(toAdd, "FbKickOutOutCurrnetScene", OnFBKickOutCurrnetScene);
            dispatcher.UpdateListener(toAdd, "UpdateRoomInfo", OnUpdateRoomInfo);
            dispatcher.UpdateListener(toAdd, "ShowWifiTips", OnShowWifiTips);
            dispatcher.UpdateListener(toAdd, "HideWifiTips", OnHideWifiTips);
            dispatcher.UpdateListener(toAdd, "ShowExchangeCoinsView", OnShowExchangeCoinsView);
            dispatcher.UpdateListener(toAdd, "ShowChestView", OnShowChestView);
            dispatcher.UpdateListener(toAdd, "ShowChestDetailView", OnShowChestDetailView);
            dispatcher.UpdateListener(toAdd, "HideChestDetailView", OnHideChestDetailView);
            dispatcher.UpdateListener(toAdd, "ShowChestHelpView", OnShowChestHelpView);
            dispatcher.UpdateListener(toAdd, "ShowChestRewardView", OnShowChestRewardView);
            dispatcher.UpdateListener(toAdd, "ShowGetNewChestView", OnShowGetNewChestView);
            dispatcher.UpdateListener(toAdd, "EventExperienceCardTimeOut", OnExperienceCardTimeOut);
            dispatcher.UpdateListener(toAdd, "ExperienceCardTimerMinusOne", OnExperienceCardTimerMinusOne);
            dispatcher.UpdateListener(toAdd, "RoomCommonClickBtnEvent", OnRoomCommonClickBtnEvent);
            dispatcher.UpdateListener(toAdd,"ShowGameRecordView",OnShowGameRecordView);
            dispatcher.UpdateListener(toAdd,"ShowAKEmptyTableView",OnShowAKEmptyTableView);
            dispatcher.UpdateListener(toAdd,"HideAKEmptyTableView",OnHideAKEmptyTableView);
            dispatcher.UpdateListener(toAdd,"EmptyViewPressEscapeEvent",OnEmptyViewPressEscapeEvent);
            dispatcher.UpdateListener(toAdd,"ShowGameRecordShareView",OnShowGameRecordShareView);
            dispatcher.UpdateListener(toAdd,"ShowRechargeSuccessView",OnShowRechargeSuccessView);
            dispatcher.UpdateListener(toAdd,"SetBackgroundScene",OnSetBackgroundScene);
            dispatcher.UpdateListener(toAdd,"GetUsingScene",OnGetUsingScene);
        }

        

        private void OnShowRoomMenuPopView()
        {
            _baseRoomPopWindow.ShowRoomMenuPopView();
        }


        /// <summary>
        /// Null data opens the window with a default ActivityEvetData. Non-null data of another
        /// type becomes null through the "as" cast.
        /// </summary>
        private void OnShowActivityWindow(IEvent evt)
        {
            ActivityEvetData data;
            if (evt.data != null)
            {
                data = evt.data as ActivityEvetData;
            }
            else
            {
                data = new ActivityEvetData();
            }
            _baseRoomPopWindow.ShowActivityWindow(data);
        }
        
        private void OnShowActivityRankView(IEvent evt)
        {
            // Tab 0 is used when no data is sent. Otherwise the data must be a boxed int, or the
            // unboxing cast throws.
            int tabType = 0;
            if (evt.data != null)
            {
                tabType = (int) evt.data;
            }
            _baseRoomPopWindow.ShowActivityRankView(tabType);
        }
        private void OnShowActivityHelpView()
        {
            _baseRoomPopWindow.ShowActivityHelpView();
        }


        private void OnShowFeedbackView()
        {
            _baseRoomPopWindow.ShowFeedbackView();
        }

        private void OnApiPlayerRoomChat(IEvent evt)
        {
            RoomChatData roomChatData = evt.data as RoomChatData;
            // Chat messages are dropped when their content is empty or when the room's interactive
            // status flag is off.
            if (string.IsNullOrEmpty(roomChatData._chatContent))
            {
                return;
            }
            if (!RoomInteractiveStatusData.isRoomInteractiveStatus )
            {
                return;
            }
            _baseRoomPopWindow.UpdateChatList(roomChatData);
        }

        private void OnShowLevelUpAnimation(IEvent evt)
        {
            SelfLevelUp selfLevelUp = evt.data as SelfLevelUp;
            _baseRoomPopWindow.ShowLevelUpAnimationView(selfLevelUp);
        }
        
        /// <summary>
        /// The shop opens on the coins tab unless a diamonds-to-coins exchange would let the player
        /// reach the room's minimum carry.
        /// </summary>
        private void OnShowRoomShop()
        {
            ShopOpenType shopOpenType = new ShopOpenType();
            shopOpenType._areaType = ShopJumpAreaType.COINS_TYPE;
            if (_roomInfo != null)
            {
                if (PaymentModel.Instance._exchangeList != null && PaymentModel.Instance._exchangeList.Count > 0)
                {
                    DiamondsExchangeGoods exchangeGoods = null;
                    
                    // The loop stops at the first entry the player cannot afford and keeps the
                    // last affordable one. It finds the largest affordable exchange only if the
                    // list is ordered by ascending diamond cost. Example: 50 diamonds against
                    // costs 10, 30, 80 selects the 30-cost entry.
                    for (int j = 0; j < PaymentModel.Instance._exchangeList.Count; j++)
                    {
    
                        if (UserInfoManager.Instance()._selfBaseInfo._diamondsCount <
                            PaymentModel.Instance._exchangeList[j]._costDiamondsCount)
                        {
                            break;
                        }
                        exchangeGoods = PaymentModel.Instance._exchangeList[j];
                    }

                    if (exchangeGoods != null )
                    {
                     

                        long tmpCoinsCount = 0;
                        // A non-numeric _buyCoinsCount leaves the coins tab selected.
                        if (long.TryParse(exchangeGoods._buyCoinsCount,out tmpCoinsCount))
                        {
                            // Example: the exchange gives 5000 coins, the player holds 2000 chips
                            // and the carry minimum is 6000. The total is 7000, which is at least
                            // 6000, so the exchange tab opens.
                            if ((tmpCoinsCount +
                                 UserInfoManager.Instance()._selfBaseInfo._chipsCount) >= _roomInfo._roomCarryMin)
                            {
                                shopOpenType._areaType = ShopJumpAreaType.EXCHANGE_TYPE;
                            }
                        }
                       
                    }
                }
            }
           
            _baseRoomPopWindow.ShowRoomShopView(shopOpenType);
        }
        
        private void OnShowRoomActivity()
        {
            _baseRoomPopWindow.ShowRoomActivityView();
        }
        private void OnShowRoomChatView(IEvent evt)
        {
            // Missing event or data is ignored. Otherwise the data must be a boxed ChatType, or
            // the cast throws.
            if (evt == null || evt.data == null)
            {
                return;
            }
            ChatType chatType = (ChatType) evt.data;
            _baseRoomPopWindow.ShowRoomChatView( chatType);
        }

        /// <summary>
        /// Both the self and the other info events call the same ShowInfoWindow, so whose profile
        /// to show must be carried inside PersonalShowFromInfo.
        /// </summary>
        private void OnShowSelfPersonalInfoWindow(IEvent evt)
        {
            PersonalShowFromInfo personalShowFromInfo = evt.data as PersonalShowFromInfo;
            _baseRoomPopWindow.ShowInfoWindow(personalShowFromInfo);
        }

        private void OnShowOtherPersonalInfoWindow(IEvent evt)
        {
            PersonalShowFromInfo personalShowFromInfo = evt.data as PersonalShowFromInfo;
            _baseRoomPopWindow.ShowInfoWindow(personalShowFromInfo);
        }
        /// <summary>
        /// Only the room ID is copied into the mediator's own _roomInfo, while the window is handed
        /// the whole incoming object. The shop check in OnShowRoomShop therefore still uses the
        /// carry minimum restored at registration.
        /// </summary>
        private void OnUpdateRoomInfo(IEvent evt)
        {
            AKRoomInfo tmp = evt.data as AKRoomInfo;
            _roomInfo._roomID = tmp._roomID;
            _baseRoomPopWindow._roomInfo = tmp;
        }
        
        private void OnShowWifiTips(IEvent evt)
        {
            // The wifi tip is suppressed while any other pop-up window is open. Hiding it is
            // unconditional.
            if (!_baseRoomPopWindow.HavePopWindowShow())
            {
                _baseRoomPopWindow.ShowWifiTips();
            }
        }

        private void OnHideWifiTips()
        {
            _baseRoomPopWindow.HideWifiTips();
        }
        private void OnShowExchangeCoinsView(IEvent evt)
        {
            Debug.Log("OnShowExchangeCoinsView");
            DiamondsExchangeGoods exchange = evt.data as DiamondsExchangeGoods;
            _baseRoomPopWindow.ShowExchangeCoinsView( exchange);
        }
        
        
        private void OnShowChestView(){
            _baseRoomPopWindow.ShowChestView();
        }

        private void OnShowChestDetailView(IEvent evt){
            // The data must be a boxed int chest level, or the unboxing cast throws.
            int chestLevel = (int)evt.data;
            _baseRoomPopWindow.ShowChestDetailView(chestLevel);
        }

        private void OnHideChestDetailView(){
            _baseRoomPopWindow.HideChestDetailView();
        }

        private void OnShowChestHelpView(){
            _baseRoomPopWindow.ShowChestHelpView();
        }

        private void OnShowChestRewardView(){
            _baseRoomPopWindow.ShowChestRewardView();
        }

        private void OnShowGetNewChestView(){
            _baseRoomPopWindow.ShowGetNewChestView();
        }
        
        private void OnShowGameRecordView()
        {
            _baseRoomPopWindow.ShowGameRecordView();
        }

        private void OnShowAKEmptyTableView(IEvent evt)
        {
            // The empty-table view is never shown while the desk reports a game in progress.
            if (_baseRoomPopWindow._gameDesk.IsGaming)
            {
                return;    
            }
            AKEmptyDeskNotify emptyDeskNotify = evt.data as AKEmptyDeskNotify;
            _baseRoomPopWindow.ShowAKEmptyTableView(emptyDeskNotify);
        }
        
        private void OnHideAKEmptyTableView()
        {
            _baseRoomPopWindow.HideAKEmptyTableView();
        } 
        
        private void OnShowGameRecordShareView(IEvent evt)
        {
            _baseRoomPopWindow.ShowGameRecordShareView(evt.data as GameRecord);
        }
        
        private void OnShowRechargeSuccessView(IEvent evt)
        {
            OrderDeliverSuccess orderDeliverSuccess = evt.data as OrderDeliverSuccess;
            _baseRoomPopWindow.ShowRechargeSuccessView(orderDeliverSuccess);
        }

        /// <summary>
        /// Escape from the empty-table view is resolved in a fixed order. With no desk, nothing
        /// happens. A player who is not playing leaves at once, even mid-game. During a running or
        /// about-to-start game, a confirmation dialog is shown whose OK dispatches ApplyLeave.
        /// Otherwise the player leaves directly.
        /// </summary>
        private void OnEmptyViewPressEscapeEvent()
        {
            if (null == _baseRoomPopWindow._gameDesk)
            {
                return;
            }

            if (_baseRoomPopWindow._gameDesk.IsSelfNotPlayingGame())
            {
                dispatcher.Dispatch("ApplyLeave");
                return;
            }
            if (_baseRoomPopWindow._gameDesk.IsGaming || _baseRoomPopWindow._gameDesk.IsGameNearlyStart())
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText("MenuPopupExitContent"))
                        .CancelText(LocalizationManager.Instance().GetLocalizationText("MenuPopupCancel"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("MenuPopupExitOk"))
                        .ShowClose(true)
                        .ShowBlackBg(true)
                        .OKEvent("ApplyLeave",true)
                );
            }
            else
            {
                dispatcher.Dispatch("ApplyLeave");
            }
        }

        /// <summary>
        /// Virtual so room subclasses can change the leave rule. Here a confirmation is shown only
        /// while a game is running and the player takes part in it. Unlike the escape path, a game
        /// that is about to start does not prompt.
        /// </summary>
        public virtual void OnApplyOutScene()
        {
            if (null == _baseRoomPopWindow._gameDesk)
            {
                return;
            }
            
            if (_baseRoomPopWindow._gameDesk.IsGaming && !_baseRoomPopWindow._gameDesk.IsSelfNotPlayingGame())
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText("MenuPopupExitContent"))
                        .CancelText(LocalizationManager.Instance().GetLocalizationText("MenuPopupCancel"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("MenuPopupExitOk"))
                        .ShowClose(true)
                        .ShowBlackBg(true)
                        .OKEvent("ApplyLeave",true)
                );
            }
            else
            {
                dispatcher.Dispatch("ApplyLeave");
            }
        }

        /// <summary>
        /// Virtual. This version ends the session by dispatching LogOut. It is reached through the
        /// FbKickOutOutCurrnetScene event dispatched in OnApiFbAccountKickOut.
        /// </summary>
        public virtual void OnFBKickOutCurrnetScene()
        {
            
            dispatcher.Dispatch("LogOut");
        }

        private void OnApiFbAccountKickOut(IEvent evt)
        {
            FbAccountKickOut kickOut = evt.data as FbAccountKickOut;
            Debug.Log("OnApiFbAccountKickOut type: " + kickOut._accountType);
            // Account type 1 sets the kick-out flag before dispatching, so listeners of
            // FbKickOutOutCurrnetScene can already read it. Type 401 logs out directly. Any other
            // type is only logged.
            if (kickOut._accountType == 1)
            {
                UserInfoManager.Instance()._isFBKickOutFlag = true;
                dispatcher.Dispatch("FbKickOutOutCurrnetScene");
                return;
            }

            if (kickOut._accountType == 401)
            {
                dispatcher.Dispatch("LogOut");
            }
        }
        
        /// <summary>
        /// Queries the player's active role from the bag module with a 5-second timeout and 3
        /// retries. A network failure, a non-success result code or a response that does not parse
        /// as TFBaseRoleInfo is logged and returns without invoking the callback. The callback runs
        /// only after a successful fetch.
        /// </summary>
        private void RequestUsingRole(Action callback = null)
        {
            var request = ApiPackage.Builder()
                          .Url(WWWManager.Instance().GetApiHost())
                          .ApiModule("bag.direct")
                          .ApiRoute("bag")
                          .ApiName("query_using_role")
                          .ApiToken(AccountManager.Instance().GetUserToken())
                          .ApiResponse(new TFBaseRoleInfo())
                          .CallTimeout(5f)
                          .RetryTimes(3)
                          .Build();
            WWWApiCall(request,
                (apiResponse) =>
                {
                    if (!apiResponse.ApiCallSuccess())
                    {
                        Debug.Log("BaseRoomPopMediator RequestUsingRole net failed ");
                        return;
                    }

                    if (!apiResponse.ApiResultSuccess())
                    {
                        Debug.LogErrorFormat("BaseRoomPopMediator RequestUsingRole load failed , code :{0}",
                            apiResponse.ApiResultCode());
                        return;
                    }

                    TFBaseRoleInfo response = apiResponse._apiResponse as TFBaseRoleInfo;
                    if (response == null)
                    {
                        Debug.LogErrorFormat("BaseRoomPopMediator RequestUsingRole parse failed , resp :{0}",
                            apiResponse._apiResponseData);
                        return;
                    }

                    // The role is stored before the callback runs, so the callback reads the
                    // freshly fetched values.
                    UserInfoManager.Instance()._roleInfo = response;
                    callback?.Invoke();
                });
        }

        private void OnExperienceCardTimeOut(IEvent evt)
        {
            Debug.Log("OnExperienceCardTimeOut");
            // Null data logs a warning, and data of any other type returns silently.
            if (evt.data == null)
            {
                Debug.LogWarning("HallFrameMediator | OnExperienceCardTimeOut | evt.data = null");
                return;
            }

            RoleExperienceManager.ExperienceTimeOutTip timeOutTip = evt.data as RoleExperienceManager.ExperienceTimeOutTip;
            if (timeOutTip == null)
            {
                return;
            }
            TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip) ;
            // The tip type selects a localized template, and the role name fills its {0}
            // placeholder. Types other than LessThanOnce and LessThanThreeMins show no tip.
            if (timeOutTip._type == RoleExperienceManager.ExperienceTimeOutType.LessThanOnce)
            {
                string str = LocalizationManager.Instance().GetLocalizationText("ExperienceCardTimerLessThanOneTimer");
                str = string.Format(str, timeOutTip._roleName);
                tipParam.Content = str;
                dispatcher.Dispatch("ShowCommonTip", tipParam);
            }
            else if (timeOutTip._type == RoleExperienceManager.ExperienceTimeOutType.LessThanThreeMins)
            {
                string str = LocalizationManager.Instance().GetLocalizationText("ExperienceCardTimeLessThanThreeMins");
                str = string.Format(str, timeOutTip._roleName);
                tipParam.Content = str;
                dispatcher.Dispatch("ShowCommonTip", tipParam);
            }
        }

        private void OnExperienceCardTimerMinusOne()
        {
            // Refetches the role after the experience counter drops. If the role expires by rounds
            // and exactly one remains, it re-dispatches EventExperienceCardTimeOut, which this
            // mediator handles in OnExperienceCardTimeOut to show the LessThanOnce tip. A failed
            // fetch shows nothing.
            RequestUsingRole(() =>
            {
                if (UserInfoManager.Instance()._roleInfo.GetIsExpireRoundType() &&
                    UserInfoManager.Instance()._roleInfo.ExperienceCount == 1)
                {
                    RoleExperienceManager.ExperienceTimeOutTip timeOutTip = new RoleExperienceManager.ExperienceTimeOutTip();
                    timeOutTip._roleName = UserInfoManager.Instance()._roleInfo.RoleName;
                    timeOutTip._type = RoleExperienceManager.ExperienceTimeOutType.LessThanOnce;
                    dispatcher.Dispatch("EventExperienceCardTimeOut", timeOutTip);
                }
            });
        }

        private void OnRoomCommonClickBtnEvent()
        {
            if (null == _baseRoomPopWindow._gameDesk)
            {
                return;
            }
            // Any common click inside the room hides every user's skill description, provided a
            // desk exists.
            _baseRoomPopWindow._gameDesk.HideAllUsersSkillDesc();
        }
        
        /// <summary>
        /// Background priority: an already cached theme texture is used first. Failing that, a
        /// theme scene with an image URL is loaded asynchronously, falling back to the default
        /// scene if the load fails. A theme with an empty URL, or no theme at all, goes straight to
        /// the default. Textures loaded here are not stored in v_UsingThemeSceneTexture.
        /// </summary>
        public void InitRoomScene()
        {
            if (GameInfoManager.Instance().v_UsingThemeSceneTexture != null)
            {
                Debug.Log("Set v_UsingThemeSceneTexture");
                _baseRoomPopWindow.SetBackgroundScene(GameInfoManager.Instance().v_UsingThemeSceneTexture);
            }
            else if (GameInfoManager.Instance().v_UsingThemeScene != null)
            {
                if (!string.IsNullOrEmpty(GameInfoManager.Instance().v_UsingThemeScene._sceneImgUrl))
                {
                    SceneInfoManager.Instance().LoadSceneTexture(
                        GameInfoManager.Instance().v_UsingThemeScene._sceneImgUrl, (texture, ret) =>
                        {
                            if (ret && texture != null)
                            {
                                _baseRoomPopWindow.SetBackgroundScene(texture);
                            }
                            else
                            {
                                Debug.LogError("Load texture failed, So Set default scene");
                                SetDefaultScene();
                            }

                        });
                }
                else
                {
                    SetDefaultScene();
                }
            }
            else
            {
                Debug.LogError("InitHallScene v_UsingThemeScene's _sceneImgUrl is empty");
                Debug.Log("Set default scene");
                SetDefaultScene();
            }
            
        }

        private void SetDefaultScene()
        {
            // Loads the default scene by the key "Scene_0". If that load also fails, the outcome
            // is only logged and the background is left unchanged.
            var usingScene = "Scene_0";
            SceneInfoManager.Instance().LoadSceneTexture(usingScene,
                (texture, ret) =>
                {
                    if (ret && texture != null)
                    {
                        _baseRoomPopWindow.SetBackgroundScene(texture);
                        Debug.LogError("Load defaultSceneImg success");
                    }
                    else
                    {
                        Debug.LogError("Load defaultSceneImg failed");
                    }
                });
        }
        
        private void OnSetBackgroundScene(IEvent evt)
        {
            if (evt == null ||  evt.data == null)
            {
                return;
            }

            // Data that is not a Texture reaches the window as null through the "as" cast.
            Texture texture = evt.data as Texture;
            _baseRoomPopWindow.SetBackgroundScene(texture);
        }
        
        private void OnGetUsingScene()
        {
        }

        /// <summary>
        /// Handles a using-scene API response. Each failure case returns before any shared state
        /// changes.
        /// </summary>
        private void OnGetUsingSceneResponse(IWWWPackage apiResponse)
        {
            if (!apiResponse.ApiCallSuccess())
            {
                return;
            }

            if (!apiResponse.ApiResultSuccess())
            {
                Debug.LogError(StringBuilderHelper.GetPathString(
                    new string[] {"OnGetUsingScene | request failed ! Code:", apiResponse.ApiResultCode()}));
                return;
            }

            UsingThemeSceneParameter resp = apiResponse._apiResponse as UsingThemeSceneParameter;
            if (resp == null)
            {
                Debug.LogError("OnGetUsingScene,resp is null");
                return;
            }

            // The new theme is recorded and SceneInfoManager is notified before its texture is
            // loaded.
            GameInfoManager.Instance().v_UsingThemeScene = resp._usingThemeScene;
            SceneInfoManager.Instance().OnCurSceneChange();
            SceneInfoManager.Instance().LoadSceneTexture(resp._usingThemeScene._sceneImgUrl,
                (texture, ret) =>
                {
                    if (ret && texture != null)
                    {
                        // Caching the loaded texture lets a later InitRoomScene take its first
                        // branch and skip reloading. A failed load leaves the previous cached
                        // texture in place.
                        GameInfoManager.Instance().v_UsingThemeSceneTexture = texture;
                        _baseRoomPopWindow.SetBackgroundScene(texture);
                    }
                    else
                    {
                        Debug.Log("OnGetUsingScene ret = false || texture == null");
                    }
                });
        }
    }
}
