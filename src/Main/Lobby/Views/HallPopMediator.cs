/*
 * Routes dispatcher events for the hall scene to matching show and hide calls on a HallPopWindow,
 * usually casting the event payload and filling in a default when it is missing. On registration
 * it initializes the window and subscribes every handler. It then registers the queued popups
 * according to whether the previous scene was Login or Guide. About 0.6 s later it marks each
 * queued popup in ContinuPopViewManager as Ready or Finished. The queue starts when the lobby
 * guide finishes, or after the hall enter animation when the guide conditions hold. Each queued
 * popup comes back through OnShowContinuPopupView, which re-dispatches its event id with its
 * stored data.
 */
using UnityEngine;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using UnityEngine.Networking;

namespace VELLAVO.Views
{
    public class HallPopMediator : PopMediator
    {
        /// <summary>
        /// The same component as _popWindow, cast to HallPopWindow; every handler below calls
        /// through this reference, so it must be set before any event arrives.
        /// </summary>
        protected HallPopWindow _hallPopWindow { get; set; }

        /// <summary>
        /// Order matters: window setup, then listener subscription, then queue registration, then
        /// the delayed state pass. Handlers therefore exist before any popup state is set or
        /// dispatched.
        /// </summary>
        public override void OnRegister()
        {
            _popWindow = gameObject.GetComponent<PopWindow>();
            _popWindow.Init();

            // The "as" cast yields null when the attached PopWindow is not a HallPopWindow, and
            // the Init call below would then throw.
            _hallPopWindow = (_popWindow as HallPopWindow);
            _hallPopWindow.Init();

            // Subscribing before InitPopupWindow and the coroutine means events dispatched during
            // those steps, such as ShowRegistAwardView in CheckRegisterAwardInfo, already reach
            // their handlers.
            UpdateListener(true);
            InitPopupWindow();
            // The Ready or Finished states are set only after the wait in
            // _waitRegisterPopUpWindow, not during OnRegister itself.
            StartCoroutine(_waitRegisterPopUpWindow());
        }

        /// <summary>
        /// Called with true to add and false to remove, so a single list keeps subscription and
        /// unsubscription symmetric. A handler added here without going through this method would
        /// not be removed.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            this.dispatcher.UpdateListener(toAdd, PersonalInfoEvent.ShowSelfInfoWindow, this.OnShowSelfPersonalInfoWindow);
            this.dispatcher.UpdateListener(toAdd, PersonalInfoEvent.ShowOtherInfoWindow, this.OnShowOtherPersonalInfoWindow);
            this.dispatcher.UpdateListener(toAdd, MessageCenterEvent.ShowMessageWindow, this.OnShowMessageCenterView);
            this.dispatcher.UpdateListener(toAdd, FriendListEvent.ShowFriendListView, this.OnShowFriendListView);
            this.dispatcher.UpdateListener(toAdd, BackpackEvent.ShowBackpackView, this.OnShowBackpackView);

            this.dispatcher.UpdateListener(toAdd, RoleSystemEvent.ShowRoleSystemView, this.OnShowRoleSystemView);
            this.dispatcher.UpdateListener(toAdd, RoleSystemEvent.ShowRolePropertyUnlockView, this.OnShowRolePropertyUnlockView);
            this.dispatcher.UpdateListener(toAdd, RoleSystemEvent.ShowRolePropertySelectMatsView, this.OnShowRolePropertySelectMatsView);
            this.dispatcher.UpdateListener(toAdd, SettingEvent.ShowSettingView, this.OnShowSettingView);
            this.dispatcher.UpdateListener(toAdd, SettingEvent.ShowVersionUpdateView, this.OnShowVersionUpdateView);
            this.dispatcher.UpdateListener(toAdd, SettingEvent.ShowCDKeyView, this.OnShowCDKeyView);
            this.dispatcher.UpdateListener(toAdd, SettingEvent.ShowHelpView, this.OnShowHelpView);

            this.dispatcher.UpdateListener(toAdd, SettingEvent.ShowServiceView, this.OnShowUserFeedbackView);
            this.dispatcher.UpdateListener(toAdd, RoomListEvent.ShowRoomListView, this.OnShowRoomListView);
            this.dispatcher.UpdateListener(toAdd, ShopEvent.ShowShopView, this.OnShowShopView);
            this.dispatcher.UpdateListener(toAdd, HallEvent.ShowFBInvitePromptView, this.OnShowFBInvitePromptView);
            this.dispatcher.UpdateListener(toAdd, HallEvent.ShowRecallAwardView, this.OnShowRecallAwardView);
            this.dispatcher.UpdateListener(toAdd, LoginAwardEvent.ShowLoginAwardView, this.OnShowLoginAward);
            this.dispatcher.UpdateListener(toAdd, ShopEvent.ShowGiftPackDetailView, this.OnShowGiftPackDetailView);
            this.dispatcher.UpdateListener(toAdd, HallEvent.ShowRegistAwardView, this.OnShowRegistAwardView);
            this.dispatcher.UpdateListener(toAdd, SignInEvent.ShowSignInAwardView, this.OnShowSignInAwardView);
            this.dispatcher.UpdateListener(toAdd, SignInEvent.ShowSignInExchangeView, this.OnShowSignInExchangeView);
            this.dispatcher.UpdateListener(toAdd, SignInEvent.ShowSignInHelpView, this.OnShowSignInHelpView);
            this.dispatcher.UpdateListener(toAdd, ShopEvent.ShowBankruptcyPayView, this.OnShowBankruptcyPayView);
            this.dispatcher.UpdateListener(toAdd, ShopEvent.HideBankruptcyPayView, this.OnHideBankruptcyPayView);
            // Registered on the UserInfoManager singleton rather than this mediator's dispatcher,
            // so that manager can also open the bankruptcy pay view through the same handler.
            VELLAVO.Manager.UserInfoManager.Instance().UpdateListener(toAdd, ShopEvent.ShowBankruptcyPayView, this.OnShowBankruptcyPayView);
            this.dispatcher.UpdateListener(toAdd, GuideEvent.LobbyGuideFinish, this.OnLobbyGuideFinish);
            this.dispatcher.UpdateListener(toAdd, HallEvent.ShowFirstHallEnterAnimOver, this.OnHallEnterAnimOver);
            // The continuous popup queue reaches this mediator through ContinuPopViewManager's own
            // dispatcher; OnShowContinuPopupView forwards each item to this context's dispatcher.
            ContinuPopViewManager.Instance().UpdateListener(toAdd, ContinuPopEvent.ShowContinuPopupView, this.OnShowContinuPopupView);
            this.dispatcher.UpdateListener(toAdd, PersonalInfoEvent.ShowLevelUpAnimation, this.OnShowLevelUpAnimation);
            this.dispatcher.UpdateListener(toAdd, SettingEvent.ShowFeedbackView, this.OnShowFeedbackView);
            this.dispatcher.UpdateListener(toAdd, ActivityCenterEvent.ShowActivityWindow, this.OnShowActivityWindow);
            this.dispatcher.UpdateListener(toAdd, ActivityCenterEvent.ShowRankWindow, this.OnShowActivityRankView);
            this.dispatcher.UpdateListener(toAdd, ActivityCenterEvent.ShowIntegralHelpWindow, this.OnShowActivityHelpView);
            this.dispatcher.UpdateListener(toAdd, ChestSystemEvent.ShowChestView, this.OnShowChestView);
            this.dispatcher.UpdateListener(toAdd, ChestSystemEvent.ShowChestDetailView, this.OnShowChestDetailView);
            this.dispatcher.UpdateListener(toAdd, ChestSystemEvent.HideChestDetailView, this.OnHideChestDetailView);
            this.dispatcher.UpdateListener(toAdd, ChestSystemEvent.ShowChestHelpView, this.OnShowChestHelpView);
            this.dispatcher.UpdateListener(toAdd, ChestSystemEvent.ShowChestRewardView, this.OnShowChestRewardView);
            this.dispatcher.UpdateListener(toAdd, ChestSystemEvent.ShowGetNewChestView, this.OnShowGetNewChestView);
            this.dispatcher.UpdateListener(toAdd, ShopEvent.ShowExchangeCoinsView, this.OnShowExchangeCoinsView);
            this.dispatcher.UpdateListener(toAdd, ShopEvent.ShowRechargeSuccessView, this.OnShowRechargeSuccessView);
            // OnPopLoadFinish has an empty body, so this subscription currently triggers no
            // action.
            this.dispatcher.UpdateListener(toAdd, HallEvent.HallPopLoadAllChildWinFinish, this.OnPopLoadFinish);

            this.dispatcher.UpdateListener(toAdd, ShopEvent.ShowShopHelpView, this.OnShowShopHelpView);

            this.dispatcher.UpdateListener(toAdd, PropShopEvent.ShowPropShopView, this.OnShowPropShopView);
			this.dispatcher.UpdateListener(toAdd, PropShopEvent.ShowEggRewardView, this.OnShowEggRewardView);
            this.dispatcher.UpdateListener(toAdd, PropShopEvent.ShowSceneUnlockView, this.OnShowSceneUnlockView);
            this.dispatcher.UpdateListener(toAdd, PropShopEvent.HideSceneUnlockView, this.OnHideSceneUnlockView);

            this.dispatcher.UpdateListener(toAdd, PropShopEvent.SetBackgroundScene, this.OnSetBackgroundScene);
            
            this.dispatcher.UpdateListener(toAdd, PropShopEvent.GetUsingScene, this.OnGetUsingScene);
        }

        /// <summary>
        /// Yields one cached 0.6 second wait, then runs the state pass once. It is started only
        /// from OnRegister.
        /// </summary>
        private IEnumerator _waitRegisterPopUpWindow()
        {
            yield return Yielders.GetWaitForSeconds(0.6f);
            EnableRegisterPopUpWindow();
            
        }

        /// <summary>
        /// The PlayerPrefs value read here falls back to "" when the key is absent, and neither
        /// comparison matches "". So with no stored scene the window is registered with false, the
        /// same as for any scene other than Login or Guide.
        /// </summary>
        private void InitPopupWindow()
        {
            string lastSceneName = PlayerPrefs.GetString("##LastSceneName", "");
            if (lastSceneName.Equals("Login") || lastSceneName.Equals("Guide"))
            {
                _hallPopWindow.RegisterContinuPopWindow(true);
            }
            else
            {
                _hallPopWindow.RegisterContinuPopWindow(false);
            }
        }

        /// <summary>
        /// Uses the same stored-scene test as InitPopupWindow. A fresh entry from Login or Guide
        /// queues register, recall, sign-in, activity and bankruptcy popups. Any other previous
        /// scene queues only level-up and bankruptcy. Popups that are not evaluated here keep
        /// whatever state ContinuPopViewManager already holds.
        /// </summary>
        private void EnableRegisterPopUpWindow()
        {
            string lastSceneName = PlayerPrefs.GetString("##LastSceneName", "");
            if (lastSceneName.Equals("Login") || lastSceneName.Equals("Guide"))
            {
                CheckRegisterAwardInfo();
                JudgeRecallAwardInfo();
                CheckSignAwardInfo();
                OpenActivityView();
                JudgeBankruptStatus();
            }
            else
            {
                JudgeLevelUpStatus();
                JudgeBankruptStatus();
            }

        }

        /// <summary>
        /// A missing or empty register award marks the popup Finished and dispatches
        /// ShowLobbyGuideView with false.
        /// </summary>
        private void CheckRegisterAwardInfo()
        {
            RegistRewardInfo regController = RegisterAwardModel.Instance._regAwardInfo;
            if (regController == null || !regController.hasAward)
            {
                ContinuPopViewManager.Instance().SetWindowDicState(HallEvent.ShowRegistAwardView, PopViewState.State_Finished, null);
                dispatcher.Dispatch(HallEvent.ShowLobbyGuideView, false);
            }
            else
            {
                // Treats the lobby guide as done in two cases: the knapsack stage is guided and
                // _lobbyFeedbackGuideReason is 0, or the lobby feedback stage is guided.
                // OnHallEnterAnimOver uses the same test before starting the queue.
                if ((NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.KnapsackStage) && (int)NoviceGuideData.GetInstance()._lobbyFeedbackGuideReason == 0) ||
                    NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.LobbyFeedbackStage))
                {
                    // Guide done: the award waits in the queue as Ready, carrying its info as
                    // payload.
                    ContinuPopViewManager.Instance().SetWindowDicState(HallEvent.ShowRegistAwardView, PopViewState.State_Ready, regController);
                }
                else
                {
                    // Guide not done: the award view is shown at once and the entry is marked
                    // Finished, so the queue will not show it a second time.
                    this.dispatcher.Dispatch(HallEvent.ShowRegistAwardView, regController);
                    ContinuPopViewManager.Instance().SetWindowDicState(HallEvent.ShowRegistAwardView, PopViewState.State_Finished, regController);
                }
            }
        }

        /// <summary>
        /// Queues the recall award only when UserInfoManager holds one.
        /// </summary>
        private void JudgeRecallAwardInfo()
        {
            if (UserInfoManager.Instance()._recallAwardInfo != null)
            {
                ContinuPopViewManager.Instance().SetWindowDicState(HallEvent.ShowRecallAwardView, PopViewState.State_Ready, UserInfoManager.Instance()._recallAwardInfo);
                // Cleared after queuing, so a later hall entry does not queue the same recall
                // award again.
                UserInfoManager.Instance()._recallAwardInfo = null;
            }
            else
            {
                ContinuPopViewManager.Instance().SetWindowDicState(HallEvent.ShowRecallAwardView, PopViewState.State_Finished);
            }
        }

        /// <summary>
        /// Both bankruptcy popups are considered only when the stored previous scene is
        /// "AKGameRoom"; from any other scene both are marked Finished. This method reads the scene
        /// through PrefsKey.ksLastSceneName rather than the literal key used by the two methods
        /// above.
        /// </summary>
        private void JudgeBankruptStatus()
        {
            var lastSceneName = PlayerPrefs.GetString(PrefsKey.ksLastSceneName, "");
            if ("AKGameRoom".Equals(lastSceneName))
            {
                // The pay view is queued only if a pay notification exists and
                // _bankruptNotifyShowFlag is still false. Setting the flag makes it queue once
                // until something resets the flag.
                if(UserInfoManager.Instance().GetBankruptPayNtfy() != null && !UserInfoManager.Instance()._bankruptNotifyShowFlag)
                {
                    UserInfoManager.Instance()._bankruptNotifyShowFlag = true;
                    ContinuPopViewManager.Instance().SetWindowDicState(ShopEvent.ShowBankruptcyPayView, PopViewState.State_Ready);
                }
                else
                {
                    ContinuPopViewManager.Instance().SetWindowDicState(ShopEvent.ShowBankruptcyPayView, PopViewState.State_Finished);
                }

                // The award tip works differently from the pay view: the notification is passed as
                // payload and then nulled, so each notification is consumed once.
                if (UserInfoManager.Instance()._bankruptAwardNtfy != null)
                {
                    BankruptAwardNotify parm = UserInfoManager.Instance()._bankruptAwardNtfy;
                    ContinuPopViewManager.Instance().SetWindowDicState(ShopEvent.ShowBankruptAwardTip, PopViewState.State_Ready, parm);
                    UserInfoManager.Instance()._bankruptAwardNtfy = null;
                }
                else
                {
                    ContinuPopViewManager.Instance().SetWindowDicState(ShopEvent.ShowBankruptAwardTip, PopViewState.State_Finished);
                }
            }
            else
            {
                ContinuPopViewManager.Instance().SetWindowDicState(ShopEvent.ShowBankruptAwardTip, PopViewState.State_Finished);
                ContinuPopViewManager.Instance().SetWindowDicState(ShopEvent.ShowBankruptcyPayView, PopViewState.State_Finished);
            }
        }

        /// <summary>
        /// Queues the level-up animation only when level-up info exists and has not yet been marked
        /// as shown. Marking it shown right away keeps later hall entries from queuing the same
        /// level-up.
        /// </summary>
        protected void JudgeLevelUpStatus()
        {
            SelfLevelUp opt = LevelUpModel.Instance.GetLevelUpInfo();
            if (opt != null && !LevelUpModel.Instance.GetLevelUpInfoStatus(opt))
            {
                ContinuPopViewManager.Instance().SetWindowDicState(PersonalInfoEvent.ShowLevelUpAnimation, PopViewState.State_Ready, opt);
                LevelUpModel.Instance.SetLevelUpInfo(LevelUpModel.Instance.GetLevelUpInfo(), true);
            }
            else
            {
                ContinuPopViewManager.Instance().SetWindowDicState(PersonalInfoEvent.ShowLevelUpAnimation, PopViewState.State_Finished);
            }
        }

        /// <summary>
        /// When sign-in awards are disabled, the popup is marked Finished and the method returns
        /// before the icon animation is dispatched.
        /// </summary>
        private void CheckSignAwardInfo()
        {
            if (!VELLAVO.Manager.UserInfoManager.Instance().IsSignAwardEnable())
            {
                ContinuPopViewManager.Instance().SetWindowDicState(SignInEvent.ShowSignInAwardView, PopViewState.State_Finished);
                return;
            }
            this.dispatcher.Dispatch(SignInEvent.SignInIconAnimation);
            bool isHaveSignInAward = VELLAVO.ApiModel.SignInAwardModel.Instance.IsHaveSignInAward();
            bool isHavaSignInFreeNum = VELLAVO.ApiModel.SignInAwardModel.Instance.IsHavaSignInFreeNum();
            // Ready if either an award or a free sign-in count is available. For example, no award
            // but one free count still gives Ready; with neither, the popup is Finished.
            PopViewState state = (isHaveSignInAward || isHavaSignInFreeNum) ? PopViewState.State_Ready : PopViewState.State_Finished;
            ContinuPopViewManager.Instance().SetWindowDicState(SignInEvent.ShowSignInAwardView, state);
        }

        /// <summary>
        /// Requests the activity red-point count with a 5 s timeout and 3 retries, and marks the
        /// activity window Ready without waiting for the reply.
        /// </summary>
        private void OpenActivityView()
        {
            var reqPackage = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activities_red_count")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new AKGetActivityRedPointCountResp())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(reqPackage, (IWWWPackage apiResponse) =>
            {
                // Transport failures and non-success result codes only log and return, leaving
                // ActivityRedPointModel's count unchanged and dispatching no refresh.
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OpenActivityView: network failed");
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OpenActivityView | request failed ! Code:", apiResponse.ApiResultCode() }));
                    return;
                }

                var resp = apiResponse._apiResponse as AKGetActivityRedPointCountResp;
                if (resp == null)
                {
                    Debug.Log("OpenActivityView: param is null");
                    return;
                }
                // Stores the count before dispatching RefreshHallAnimation, so refresh handlers
                // can read the new value.
                ActivityRedPointModel.Instance().redPointCount = resp.m_redPointCount;
                this.dispatcher.Dispatch(ActivityCenterEvent.RefreshHallAnimation);

            });
            // Runs right after the request is issued, so the activity window is queued as Ready
            // whether the request later succeeds or fails.
            ContinuPopViewManager.Instance().SetWindowDicState(ActivityCenterEvent.ShowActivityWindow, PopViewState.State_Ready);
        }

        private void OnShowLevelUpAnimation(IEvent evt)
        {
            // A payload that is missing or of another type becomes null here and is passed on as
            // null.
            SelfLevelUp param = evt.data as SelfLevelUp;
            _hallPopWindow.ShowLevelUpAnimationView(param);
        }

        public override void OnViewFadeOut(IEvent evt)
        {
            base.OnViewFadeOut(evt);
        }

        private void OnShowSelfPersonalInfoWindow(IEvent evt)
        {
            var param = evt.data as PersonalShowFromInfo;
            _hallPopWindow.ShowInfoWindow(param);
        }

        private void OnShowOtherPersonalInfoWindow(IEvent evt)
        {
            var param = evt.data as PersonalShowFromInfo;
            _hallPopWindow.ShowInfoWindow(param);
        }


        private void OnShowMessageCenterView()
        {
            _hallPopWindow.ShowMessageCenterView();
        }

        private void OnShowBackpackView()
        {
            _hallPopWindow.ShowBackpackView();
        }

        /// <summary>
        /// A missing event or payload opens the role view with a null role id. Otherwise the
        /// payload is cast directly to string, which throws if it holds another type.
        /// </summary>
        private void OnShowRoleSystemView(IEvent evt)
        {
            if( evt == null||evt.data == null)
            {
                _hallPopWindow.ShowRoleSystemView(null);
            }
            else
            {
                string roleID = (string)evt.data;
                _hallPopWindow.ShowRoleSystemView(roleID);
            }
            // AppRequestGroupInfo is dispatched with true after every opening, whether or not a
            // role id was given.
            dispatcher.Dispatch(RoleSystemEvent.AppRequestGroupInfo, true);
        }
        private void OnShowRolePropertyUnlockView(IEvent evt)
        {
            _hallPopWindow.ShowRolePropertyUnlockView(evt.data);
        }
        private void OnShowRolePropertySelectMatsView()
        {
            _hallPopWindow.ShowRolePropertySelectMatsView();
        }

        /// <summary>
        /// Defaults to the FriendList tab. A non-null payload is unboxed as EFriendPage, so it must
        /// be that enum type.
        /// </summary>
        private void OnShowFriendListView(IEvent evt)
        {
            EFriendPage curTab = EFriendPage.FriendList;
            if (evt.data != null)
                curTab = (EFriendPage)evt.data;
            _hallPopWindow.ShowFriendListView(curTab);
        }

        private void OnShowSettingView()
        {
            _hallPopWindow.ShowSetupView();
        }
        private void OnShowVersionUpdateView()
        {
            _hallPopWindow.ShowVersionUpdateView();
        }
        private void OnShowCDKeyView()
        {
            _hallPopWindow.ShowCDKeyView();
        }
        private void OnShowHelpView()
        {

        }
        /// <summary>
        /// Exceptions thrown while showing the register award are logged here and do not propagate
        /// back into the dispatcher.
        /// </summary>
        private void OnShowRegistAwardView(IEvent evt)
        {
            try
            {
                RegistRewardInfo parm = evt.data as RegistRewardInfo;
                _hallPopWindow.ShowRegistAwardView(parm);
            }
            catch (Exception ee)
            {
                Debug.LogException(ee);
            }
        }

        private void OnShowUserFeedbackView(IEvent evt)
        {

        }

        private void OnShowSignInAwardView(IEvent evt)
        {
            _hallPopWindow.ShowSignInAwardView();
        }
        private void OnShowSignInExchangeView(IEvent evt)
        {
            _hallPopWindow.ShowSignInExchangeView();
        }
        private void OnShowSignInHelpView(IEvent evt)
        {
            _hallPopWindow.ShowSignInHelpView();
        }
        private void OnShowBankruptcyPayView(IEvent evt)
        {
            _hallPopWindow.ShowBankruptcyPayView();
        }
        private void OnHideBankruptcyPayView()
        {
            _hallPopWindow.HideBankruptcyPayView();
        }
        /// <summary>
        /// One of the two points that start the queued popups; the other is OnHallEnterAnimOver.
        /// </summary>
        private void OnLobbyGuideFinish()
        {
            ContinuPopViewManager.Instance().StartToPopUp();
        }

        private void OnHallEnterAnimOver()
        {
            // needSyncDiamond is true only when no rooms are cached. For example, a count of 0
            // requests the list with true, and a count of 5 with false.
            var needSyncDiamond = (RoomListModel.Instance.RoomInfoList.Count == 0);
            _hallPopWindow.RequestRoomList(needSyncDiamond);
            // The queue starts here only when the guide-done test from CheckRegisterAwardInfo
            // holds. Otherwise it waits for LobbyGuideFinish.
            if ((NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.KnapsackStage) && (int)NoviceGuideData.GetInstance()._lobbyFeedbackGuideReason == 0) ||
                NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.LobbyFeedbackStage))
            {
                ContinuPopViewManager.Instance().StartToPopUp();
            }
        }

        /// <summary>
        /// Expects an object[] of exactly two items: the event id as a string and an optional
        /// payload. Any other shape is logged and dropped.
        /// </summary>
        private void OnShowContinuPopupView(IEvent evt)
        {
            Debug.Log("OnShowContinuPopupView");
            object[] datas = evt.data as object[];
            if(datas==null || datas.Length != 2)
            {
                Debug.LogError("BuyCashcardGoods param error");
                return;
            }
            string cid = datas[0] as string;
            Debug.Log(string.Format("ShowContinuPopupView:{0}",cid));
            // When the stored payload is null, the id is dispatched with no data, so handlers such
            // as OnShowActivityWindow or OnShowShopView fall back to their defaults.
            if (datas[1] != null)
            {
                dispatcher.Dispatch(cid, datas[1]);
            }
            else
            {
                dispatcher.Dispatch(cid);
            }
        }

        /// <summary>
        /// The room list view is shown before EnterRoomList is dispatched. A payload that is not a
        /// Dictionary&lt;string, object&gt; is sent on as null.
        /// </summary>
        private void OnShowRoomListView(IEvent evt)
        {
            _hallPopWindow.ShowRoomListView();
            
            Dictionary<string, object> roomType = null;
            if (evt.data != null)
            {
                roomType = evt.data as Dictionary<string, object>;
            }
            dispatcher.Dispatch(RoomListEvent.EnterRoomList, roomType);
        }
        /// <summary>
        /// When the payload is missing or not a ShopOpenType, the shop opens on the diamonds area.
        /// </summary>
        private void OnShowShopView(IEvent evt)
        {
            ShopOpenType param = evt.data as ShopOpenType;
            if (param == null)
            {
                param = new ShopOpenType();
                param._areaType = ShopJumpAreaType.DIAMONDS_TYPE;
            }
            _hallPopWindow.ShowShopView(param);
        }

        private void OnShowFBInvitePromptView()
        {
            _hallPopWindow.ShowFBInvitePromptView();
        }

        private void OnShowRecallAwardView(IEvent evt)
        {
            RecallAwardInfo param = evt.data as RecallAwardInfo;
            _hallPopWindow.ShowRecallAwardView(param);
        }

        private void OnShowLoginAward(IEvent evt)
        {
            _hallPopWindow.ShowLoginAwardView();
        }
        private void OnShowGiftPackDetailView(IEvent evt)
        {
            GiftPackageInfo param = evt.data as GiftPackageInfo;
            _hallPopWindow.ShowShopRoleGiftPackView(param);
        }

        /// <summary>
        /// A missing payload is replaced with a new ActivityEvetData. A payload of another type
        /// still becomes null through the "as" cast.
        /// </summary>
        private void OnShowActivityWindow(IEvent evt)
        {
            ActivityEvetData param;
            if (evt.data != null)
            {
                param = evt.data as ActivityEvetData;
            }
            else
            {
                param = new ActivityEvetData();
            }
            _hallPopWindow.ShowActivityWindow(param);
        }

        /// <summary>
        /// Rank type defaults to 0. A non-null payload must be a boxed int, or the unboxing cast
        /// throws.
        /// </summary>
        private void OnShowActivityRankView(IEvent evt)
        {
            int type = 0;
            if (evt.data != null)
            {
                type = (int)evt.data;
            }
            _hallPopWindow.ShowActivityRankView(type);
        }
        private void OnShowActivityHelpView()
        {
            _hallPopWindow.ShowActivityHelpView();
        }
        private void OnShowFeedbackView()
        {
            _hallPopWindow.ShowFeedbackView();
        }

        private void OnShowChestView()
        {
            _hallPopWindow.ShowChestView();
        }
        /// <summary>
        /// There is no default here: the payload must be a boxed int, and a null or differently
        /// typed payload throws on unboxing.
        /// </summary>
        private void OnShowChestDetailView(IEvent evt)
        {
            int type = (int)evt.data;
            _hallPopWindow.ShowChestDetailView(type);
        }
        private void OnHideChestDetailView()
        {
            _hallPopWindow.HideChestDetailView();
        }
        private void OnShowChestHelpView()
        {
            _hallPopWindow.ShowChestHelpView();
        }
        private  void OnShowChestRewardView()
        {
            _hallPopWindow.ShowChestRewardView();
        }
        private void OnShowGetNewChestView()
        {
            _hallPopWindow.ShowGetNewChestView();
        }

        private void OnShowExchangeCoinsView(IEvent evt)
        {
            DiamondsExchangeGoods parm = evt.data as DiamondsExchangeGoods;
            _hallPopWindow.ShowExchangeCoinsView(parm);
        }
        private void OnShowRechargeSuccessView(IEvent evt)
        {
            OrderDeliverSuccess parm = evt.data as OrderDeliverSuccess;
            _hallPopWindow.ShowRechargeSuccessView(parm);
        }

        private void OnPopLoadFinish()
        {
        }

        private void OnShowShopHelpView()
        {
            _hallPopWindow.ShowShopHelpPopView();
        }

        /// <summary>
        /// Area defaults to 0 when the event or payload is missing. The int is then cast to
        /// PropShopJumpAreaType, so 0 selects whichever member has value 0.
        /// </summary>
        private void OnShowPropShopView(IEvent evt)
        {
            int area = 0;
            if (evt != null && evt.data != null)
            {
                area = (int)evt.data;
            }
            _hallPopWindow.ShowPropShopView((PropShopJumpAreaType)area);
        }

        private void OnShowEggRewardView(IEvent evt)
        {
            NiudanSpinResult parm = evt.data as NiudanSpinResult;
            _hallPopWindow.ShowEggRewardView(parm);
        }

        private void OnShowSceneUnlockView(IEvent evt)
        {
            ThemeSceneInfo scene = evt.data as ThemeSceneInfo;
            _hallPopWindow.ShowSceneUnlockView(scene);
           
        }

        private void OnHideSceneUnlockView()
        {
            _hallPopWindow.HideSceneUnlockView();
        }

        /// <summary>
        /// Picks the background in priority order: an already loaded texture from GameInfoManager,
        /// then the current theme's image URL, then the default scene. Only the URL path is
        /// asynchronous, so that background appears when the load callback runs.
        /// </summary>
        public void InitHallScene()
        {
            if (GameInfoManager.Instance().v_UsingThemeSceneTexture != null)
            {
                Debug.Log("Set v_UsingThemeSceneTexture");
                _hallPopWindow.SetBackgroundScene(GameInfoManager.Instance().v_UsingThemeSceneTexture);
            }
            else
            {
                if (GameInfoManager.Instance().v_UsingThemeScene != null && !string.IsNullOrEmpty(GameInfoManager.Instance().v_UsingThemeScene._sceneImgUrl))
                {
                    SceneInfoManager.Instance().LoadSceneTexture(GameInfoManager.Instance().v_UsingThemeScene._sceneImgUrl, (Texture texture, bool ret) =>
                    {
                        // A successful load needs both the success flag and a non-null texture;
                        // anything else falls through to the default scene.
                        if (ret && texture != null)
                        {
                            _hallPopWindow.SetBackgroundScene(texture);
                            return;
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
                    Debug.LogError("InitHallScene v_UsingThemeScene's _sceneImgUrl is empty");
                    Debug.Log("Set default scene");
                    SetDefaultScene();
                }
            }
        }

        /// <summary>
        /// Loads the image named "Scene_0" through the same loader. If that load also fails, the
        /// current background is left unchanged.
        /// </summary>
        private void SetDefaultScene()
        {
            var defaultSceneImgName = "Scene_0";

            SceneInfoManager.Instance().LoadSceneTexture(defaultSceneImgName, (Texture texture, bool ret) =>
                 {
                     if (ret && texture != null)
                     {
                         _hallPopWindow.SetBackgroundScene(texture);
                         Debug.LogError("Load defaultSceneImg success");
                     }
                     else
                     {
                         Debug.LogError("Load defaultSceneImg failed");
                     }
                 });
        }

        /// <summary>
        /// A null event or null payload leaves the background unchanged. A payload that is not a
        /// Texture becomes null through the cast and is still passed on.
        /// </summary>
        private void OnSetBackgroundScene(IEvent evt)
        {
            if (evt == null)
            {
                return;
            }
            if (evt.data == null)
            {
                return;
            }
            Texture t = evt.data as Texture;
            _hallPopWindow.SetBackgroundScene(t);
        }

        /// <summary>
        /// Subscribed to GetUsingScene, but has an empty body, so that event currently triggers no
        /// action here.
        /// </summary>
        private void OnGetUsingScene()
        {
        }
    }
}
