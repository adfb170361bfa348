/*
 * Builds and runs the hall scene's pop-up layer. Init loads every child window synchronously by
 * prefab name and marks most of them exclusive. It then parks the room list off-screen, applies
 * the background-music setting and starts two coroutines before announcing that loading has
 * finished. Each public Show method pairs PrepShowWindow with a call that sets up that view; some
 * set data before the window is prepared and some after. RegisterContinuPopWindow queues a
 * different set of windows with ContinuPopViewManager depending on whether the player came from
 * login. Escape handling is filtered by guide, lottery and loading state before it reaches the
 * base window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.api;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using DG.Tweening;

namespace VELLAVO.Views
{
	public class HallPopWindow : PopWindow
	{
	    /// <summary>
	    /// Container found under the parent object by the name "AboveModelPopWindows"; the role
	    /// gift pack view is moved into it so it sits in that separate branch of the hierarchy.
	    /// </summary>
	    private GameObject _aboveModelPopView;
        private PersonalInfoView _personalInfoView;
        private FriendView _friendView;
        public BackpackView _backpackView;
        private MessageCenterView _messageCenterView;
        private SettingView _setupView;
        private VersionUpdateView _versionUpdateView;
        private CDKeyView _cdkeyView;
        private RoomListView _roomListView;
        private HallShopView _shopView;
        private RoleSystemView _roleSystemView;
        private RolePropertyUnlockView _rolePropertyUnlockView;
        private RolePropertySelectMatsView _rolePropertySelectMatsView;
        private FacebookInvitePromptView _fbInvitePromptView;
        private LoginAwardView _loginAwardView;
        private RoleGiftPackDetailView _roleGiftPackView;
        private RegistAwardView _registAwardView;
        private SignInAwardView _signInAwardView;
        private SignInExchangeView _signInExchangeView;
        private SignInHelpView _signInHelpView;
        private BankruptcyPayView _bankruptcyView;
        private RecallAwardWindow _recallAwardView;
        private FeedbackView _feedbackView;
        protected ActivityCenterView _actCenterView;
        private ActivityRankList _actCenterRankView;
        private ActivityIntegralHelpList _actCenterIntegralHelpView;
        private ChestView _chestView;
        private ChestDetailView _chestDetailView;
        private ChestHelpView _chestHelpView;
        private ChestRewardView _chestRewardView;
        private GetNewChestView _getNewChestView;
        private ComExchangeCoinsView _exchangeCoinsView;
        private PopRechargeSuccessView _popRechargeSuccessView;
        private ShopHelpView _shopHelpView;
        private PropShopView _propShopView;
        private EggRewardView _eggRewardView;
        private PropSceneUnlockView _sceneUnlokcView;

	    public bool _isAllChildViewLoad = false;

		/// <summary>
		/// Must run before any Show, Hide or Register method, because those dereference the view
		/// fields that are only filled in here and in _loadChildWindows.
		/// </summary>
		public void Init ()
        {		
            Debug.Log("HallPopWindowInit");
            // The parent object is treated as the model root, and the above-model container has to
            // be found under it before _loadChildWindows reparents the gift pack view.
            GameObject modelRoot = transform.parent.gameObject;
            if (modelRoot != null)
            {
                _aboveModelPopView = modelRoot.transform.Find("AboveModelPopWindows").gameObject;
            }
			// 动态加载所有弹出子窗口
			_authorizeView = LoadChildWindowSync<CommonAuthorizeView>("Common_Authorize_Tips");
			// The authorize view is moved under the common tips window only when that window
			// exists; passing false keeps its local position, rotation and scale instead of its
			// world placement.
			if(_commonTipsWindow != null)
			{
				_authorizeView.transform.SetParent(_commonTipsWindow.transform, false);
			}
			
            // Runs after _commonTipsWindow is known, because the gold-coin helper created inside
            // hands that window to LoadRewardTip.
            _loadChildWindows();
			
			// The room list is loaded after the other child windows and handled separately from
			// them.
			_roomListView = LoadChildWindowSync<RoomListView>("Room_List_Panel");
			MarkExclusiveWindow(_roomListView);
            // The view is kept active but shifted 9000 units left, so it stays out of sight while
            // its active state is unchanged.
            _roomListView.gameObject.SetActive(true);
            _roomListView.transform.localPosition = new Vector3(-9000, 0, 0);
			// When a refresh finishes, the view fades out unless it has been moved to x = 0; at
			// the parked -9000 it is hidden, at 0 it stays visible.
			_roomListView.refreshViewFinished = delegate ()
			{ 
                if(_roomListView.transform.localPosition.x != 0)
                {
                    _roomListView.FadeOut(false);
                }
			};

			_playBgMusic();
            // Frame-rate monitoring only starts for players who have not finished the PlayNowStage
            // guide, and only when a GameQualityManager instance exists.
            if(!NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.PlayNowStage)&& GameQualityManager.Instance()!=null)
            {
                GameQualityManager.Instance().Init(dispatcher);
                GameQualityManager.Instance().StartHallFrameListener();
            }
			// Started here so the leave-reason tip appears half a second after the hall opens;
			// OnDestroy stops it if the window goes away first.
			StartCoroutine(_checkLastGameLeaveReason());
            // Sent last, so listeners can rely on every child window above already being loaded
            // and registered.
            dispatcher.Dispatch("HallPopLoadAllChildWinFinish");
        }

        /// <summary>
        /// Loads each hall child window synchronously from its prefab name, marks most as
        /// exclusive, and calls Init right after loading on the views that need it.
        /// </summary>
        private void _loadChildWindows()
        {
            _friendView = LoadChildWindowSync<FriendView>("FriendSystem");
            MarkExclusiveWindow(_friendView);

            _backpackView = LoadChildWindowSync<BackpackView>("BackpackCenter");
            MarkExclusiveWindow(_backpackView);

            _personalInfoView = LoadChildWindowSync<PersonalInfoView>("PersonalCenter");
            MarkExclusiveWindow(_personalInfoView);

            _setupView = LoadChildWindowSync<SettingView>("Setting");
            MarkExclusiveWindow(_setupView);

            _shopView = LoadChildWindowSync<HallShopView>("Story");
            MarkExclusiveWindow(_shopView);

            _cdkeyView = LoadChildWindowSync<CDKeyView>("CDkey");
            MarkExclusiveWindow(_cdkeyView);

            _versionUpdateView = LoadChildWindowSync<VersionUpdateView>("VersionUpdate");
            MarkExclusiveWindow(_versionUpdateView);

            _roleGiftPackView = LoadChildWindowSync<RoleGiftPackDetailView>("Role_Gift_Details");
            // Needs _aboveModelPopView, so this method must run after Init has looked it up.
            _roleGiftPackView.transform.SetParent(_aboveModelPopView.transform);
            MarkExclusiveWindow(_roleGiftPackView);

            _loginAwardView = LoadChildWindowSync<LoginAwardView>("Login_Award");
            MarkExclusiveWindow(_loginAwardView);

            // The following calls go through ShowEffectGoldCoinHelper.Instance right after
            // AddComponent, so they depend on that component being reachable through Instance as
            // soon as it is added.
            GameObject goldCoinHelper = new GameObject("GoldCoinHelper");
            goldCoinHelper.AddComponent<ShowEffectGoldCoinHelper>();
            ShowEffectGoldCoinHelper.Instance.LoadEffectGlodCoin(this.transform);
            // The reward tip is attached to the common tips window, while the gold-coin effect is
            // attached to this window's transform.
            ShowEffectGoldCoinHelper.Instance.LoadRewardTip(_commonTipsWindow);

            _registAwardView = LoadChildWindowSync<RegistAwardView>("RegistAward");
            MarkExclusiveWindow(_registAwardView);

            _signInAwardView = LoadChildWindowSync<SignInAwardView>("SignInAward");
            MarkExclusiveWindow(_signInAwardView);

            _signInExchangeView = LoadChildWindowSync<SignInExchangeView>("SignInExchange");
            MarkExclusiveWindow(_signInExchangeView);

            _signInHelpView = LoadChildWindowSync<SignInHelpView>("SignInHelp");
            _signInHelpView.Init();
            MarkExclusiveWindow(_signInHelpView);

            _bankruptcyView = LoadChildWindowSync<BankruptcyPayView>("BankruptDiscount");
            MarkExclusiveWindow(_bankruptcyView);

            _recallAwardView = LoadChildWindowSync<RecallAwardWindow>("Recall");
            _recallAwardView.Init();
            MarkExclusiveWindow(_recallAwardView);

            _messageCenterView = LoadChildWindowSync<MessageCenterView>("MessageCenter");
            MarkExclusiveWindow(_messageCenterView);

            _levelUpView = LoadChildWindowSync<LevelUpView>("LevelUp");
            // Only the level-up view is null-checked before Init; MarkExclusiveWindow below is
            // called for it either way.
            if (null != _levelUpView)
            {
                _levelUpView.Init();
            }
            MarkExclusiveWindow(_levelUpView);

            _feedbackView = LoadChildWindowSync<FeedbackView>("Feedback");
            MarkExclusiveWindow(_feedbackView);

            _actCenterView = LoadChildWindowSync<ActivityCenterView>("ActivityCenter");
            MarkExclusiveWindow(_actCenterView);

            _actCenterRankView = LoadChildWindowSync<ActivityRankList>("RankingCenter");
            MarkExclusiveWindow(_actCenterRankView);

            _actCenterIntegralHelpView = LoadChildWindowSync<ActivityIntegralHelpList>("IntegrationCenter");
            MarkExclusiveWindow(_actCenterIntegralHelpView);

            // This view is loaded without MarkExclusiveWindow, as are the role unlock, material
            // select, chest detail, egg reward and scene unlock views.
            _exchangeCoinsView = LoadChildWindowSync<ComExchangeCoinsView>("Common_Buy_Diamonds");


            _roleSystemView = LoadChildWindowSync<RoleSystemView>("Role_System");
            MarkExclusiveWindow(_roleSystemView);

            _rolePropertyUnlockView = LoadChildWindowSync<RolePropertyUnlockView>("Role_Unlock");
            _rolePropertyUnlockView.Init();

            _rolePropertySelectMatsView = LoadChildWindowSync<RolePropertySelectMatsView>("Role_SelectMats");
            _rolePropertySelectMatsView.Init();

            _chestView = LoadChildWindowSync<ChestView>("SurpriseTreasureChest");
            MarkExclusiveWindow(_chestView);

            _chestDetailView = LoadChildWindowSync<ChestDetailView>("SurpriseTreasureChestDetails");
         
            _chestHelpView = LoadChildWindowSync<ChestHelpView>("SurpriseTreasureChestHelp");
            _chestHelpView.Init();
            MarkExclusiveWindow(_chestHelpView);

            _chestRewardView = LoadChildWindowSync<ChestRewardView>("SurpriseTreasureChest_Receive");
            _chestRewardView.Init();
            MarkExclusiveWindow(_chestRewardView);

            _getNewChestView = LoadChildWindowSync<GetNewChestView>("TreasureChestRewardPop");
            _getNewChestView.Init();
            MarkExclusiveWindow(_getNewChestView);

            _popRechargeSuccessView = LoadChildWindowSync<PopRechargeSuccessView>("Pop_RechargeSuccess");
            _popRechargeSuccessView.Init();
            MarkExclusiveWindow(_popRechargeSuccessView);

            _shopHelpView = LoadChildWindowSync<ShopHelpView>("RechargeHelpPage");
            _shopHelpView.Init();
            MarkExclusiveWindow(_shopHelpView);

            _propShopView = LoadChildWindowSync<PropShopView>("PropShop");
            MarkExclusiveWindow(_propShopView);

            _eggRewardView = LoadChildWindowSync<EggRewardView>("EggRewardView");
            _eggRewardView.Init();

            _sceneUnlokcView = LoadChildWindowSync<PropSceneUnlockView>("UnlockScene_Pop");
            _sceneUnlokcView.Init();
        }

		/// <summary>
		/// Defers the request to a coroutine, so the event is sent one frame end later rather than
		/// during the caller's frame.
		/// </summary>
		public void RequestRoomList(bool bIsRequest)
		{
            StartCoroutine(DelayRequestRoomList(bIsRequest)); 
		}

        /// <summary>
        /// After waiting for the end of the frame, true dispatches "EnterRoomList" and false
        /// dispatches "OpenRoomByEnterHall".
        /// </summary>
        private IEnumerator DelayRequestRoomList(bool bIsRequest)
        {
            yield return Yielders.EndOfFrame;
			if(bIsRequest)
			{
				dispatcher.Dispatch("EnterRoomList");
			}
			else
			{
				dispatcher.Dispatch("OpenRoomByEnterHall");
			}
        }
		private IEnumerator _checkLastGameLeaveReason()
		{
			// The half-second wait lets the hall finish setting up before a top tip is shown.
			yield return Yielders.GetWaitForSeconds(0.5f);

			// 游戏离开原因
			UserInfoManager userInfo = UserInfoManager.Instance();
			// The tip is only considered when the saved last scene is "AKGameRoom"; with no saved
			// key the default "" fails the check and nothing is shown.
			if(userInfo != null && PlayerPrefs.GetString("##LastSceneName", "").Equals("AKGameRoom"))
			{
				var localizationKey = "";
				// Only three reasons map to a localization key; any other reason leaves the key
				// empty, so no tip is shown and the stored reason is not reset.
				switch(userInfo._lastGameLeaveRoomResonType)
				{
					case LeaveRoomResonType.ChipnNotEnough:
					localizationKey = "LevelRoom_ChipnNotEnough";
					break;
					case LeaveRoomResonType.OperateTimeOut:
					localizationKey = "LevelRoom_OperateTimeOut";
					break;
					case LeaveRoomResonType.DroppedTooLong:
					localizationKey = "LevelRoom_DroppedTooLong";
					break;					
				}
				if(!string.IsNullOrEmpty(localizationKey))
				{
			   		// Top tip without title or button, shown for 4 and carrying the localized
			   		// text.
			   		TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Top_Common_Tip);
			    	tipParam.Content = LocalizationManager.Instance().GetLocalizationText(localizationKey);
			    	tipParam.TopTipConfig.TopTipType = TipParamConfig.TypeTopTip.Type_Without_Title_Button;
					tipParam.ShowTime = 4;
			    	dispatcher.Dispatch("ShowCommonTip",tipParam);
					userInfo._lastGameLeaveRoomResonType = LeaveRoomResonType.None; // 离开原因显示后重置
				}
			}
		}
        /// <summary>
        /// Reapplies the stored background-sound flag when the hall opens: open when the flag is
        /// set, closed otherwise.
        /// </summary>
        private void _playBgMusic()
        {
            if (SoundManager.Instance()._backgroundSoundOpen)
            {
                SoundManager.Instance().OpenBackgroundSound(false);
            }
            else
            {
                SoundManager.Instance().CloseBackgroundSound(false);
            }
        }

        /// <summary>
        /// The window is prepared first, then the animation is started with the level-up data.
        /// </summary>
        public void ShowLevelUpAnimationView(SelfLevelUp info)
        {
            PrepShowWindow(_levelUpView);
            _levelUpView.ShowLevelUpAniamtion(info);
        }

	    /// <summary>
	    /// The personal info view is prepared, then its fade-in is requested through the dispatcher
	    /// along with where it was opened from.
	    /// </summary>
	    public void ShowInfoWindow(PersonalShowFromInfo from)
		{
            PrepShowWindow(_personalInfoView);
			dispatcher.Dispatch("PersonalNoticeFadeIn",from);
		}

        public void ShowRegistAwardView(RegistRewardInfo info)
        {
            // Data is set before PrepShowWindow here, unlike most Show methods, which prepare the
            // window first.
            _registAwardView.SetData(info);
            PrepShowWindow(_registAwardView);
        }

		public void ShowMessageCenterView()
		{
            PrepShowWindow(_messageCenterView);
			dispatcher.Dispatch("MsgCenterFadeInEvent");
		}

		public void ShowFriendListView(EFriendPage eFriendPage)
		{
            PrepShowWindow(_friendView);
			// Opens the friend view on the requested page after it is prepared.
			_friendView.OpenFriendView(eFriendPage);
		}

        public void HideFriendListView()
        {
            _friendView.FadeOut(false);
        }

		public void ShowBackpackView()
		{
            PrepShowWindow(_backpackView);
		}

        /// <summary>
        /// A null GroupID leaves the role manager's current selection unchanged; any other value
        /// replaces it before the window opens.
        /// </summary>
        public void ShowRoleSystemView(string GroupID = null)
        {
            if (GroupID != null)
            {
                RoleManager.GetInstance().SelectedGroupID = GroupID;
            }
            PrepShowWindow(_roleSystemView);
        }

        /// <summary>
        /// Expects an object array of at least three items: [0] the unlock type, [1] the group ID
        /// and [2] the item ID, both turned into strings with ToString.
        /// </summary>
        public void ShowRolePropertyUnlockView(object data)
        {
            object[] tmpData = data as object[];
            // Anything that is not such an array, or has fewer than three items, returns without
            // showing the window.
            if (tmpData == null || tmpData.Length < 3)
                return;

            RolePropertyUnlockView.RolePropertyUnlockType eType = (RolePropertyUnlockView.RolePropertyUnlockType)tmpData[0];
            string groupID = tmpData[1].ToString();
            string id = tmpData[2].ToString();

            _rolePropertyUnlockView.SeRoleAndSkinInfo(eType, groupID, id);
            PrepShowWindow(_rolePropertyUnlockView);
        }

        public void ShowRolePropertySelectMatsView()
        {
            PrepShowWindow(_rolePropertySelectMatsView);
        }

		public void ShowSetupView()
		{
            PrepShowWindow(_setupView);
		}

        public void ShowShopView(ShopOpenType openType)
        {
            PrepShowWindow(_shopView);
            // Selects the shop area to open after the window is prepared.
            _shopView.OpenShopArea(openType);
        }

        public void ShowVersionUpdateView()
		{
            PrepShowWindow(_versionUpdateView);
		}

		public void ShowCDKeyView()
		{
            PrepShowWindow(_cdkeyView);
		}

		public void ShowRoomListView()
		{
            PrepShowWindow(_roomListView);
		}

        public void ShowActivityWindow(ActivityEvetData pData)
        {
            PrepShowWindow(_actCenterView);
            // The label ID and the isRoom and isClick flags are passed straight from the event
            // data to the activity view.
            _actCenterView.OpenActivityView(pData.labelId,pData.isRoom,pData.isClick);
        }

        public void ShowActivityRankView(int pLabelId)
        {
            PrepShowWindow(_actCenterRankView);
            // Sets the rank list to the given label with 0 as the second argument.
            _actCenterRankView.SetLabelId(pLabelId, 0);
        }

        public void ShowActivityHelpView()
        {
            PrepShowWindow(_actCenterIntegralHelpView);
        }

		public void ShowFBInvitePromptView()
		{
            PrepShowWindow(_fbInvitePromptView);
		}

		public void ShowLoginAwardView() {
            PrepShowWindow(_loginAwardView);
        }

        public void ShowShopRoleGiftPackView(GiftPackageInfo info)
        {
            PrepShowWindow(_roleGiftPackView);
            _roleGiftPackView.SetGiftPackageInfo(info);
        }

        public void ShowSignInAwardView()
        {
            PrepShowWindow(_signInAwardView);
        }

        public void ShowSignInExchangeView()
        {
            PrepShowWindow(_signInExchangeView);
        }

        public void ShowSignInHelpView()
        {
            PrepShowWindow(_signInHelpView);
        }

        public void ShowBankruptcyPayView()
        {
            PrepShowWindow(_bankruptcyView);
        }

        public void HideBankruptcyPayView()
        {
            // Fades out only when the view is active in the hierarchy; otherwise the call does
            // nothing.
            if (_bankruptcyView.gameObject.activeInHierarchy)
            {
                _bankruptcyView.FadeOut(false);
            }
        }

        public void ShowRecallAwardView(RecallAwardInfo info)
        {
            PrepShowWindow(_recallAwardView);
            _recallAwardView.SetAwardInfo(info);
        }

        public void ShowFeedbackView()
        {
            PrepShowWindow(_feedbackView);
        }

        public void ShowChestView()
        {
            PrepShowWindow(_chestView);
        }

        public void ShowChestDetailView(int index)
        {
            // The chest index is stored on the detail view before it is prepared, so it is already
            // set when the window opens.
            _chestDetailView._index = index;
            PrepShowWindow(_chestDetailView);
        }

        public void HideChestDetailView()
        {
            _chestDetailView.FadeOut(false);
        }

        public void ShowChestHelpView()
        {
            PrepShowWindow(_chestHelpView);
        }

        public void ShowChestRewardView()
        {
            PrepShowWindow(_chestRewardView);
        }

        public void ShowGetNewChestView()
        {
            PrepShowWindow(_getNewChestView);
        }

        public void ShowExchangeCoinsView(DiamondsExchangeGoods param)
        {
            PrepShowWindow(_exchangeCoinsView);
            _exchangeCoinsView.UpdateExchangeInfo(param);
        }

        public void ShowRechargeSuccessView(OrderDeliverSuccess msg)
        {
            // While the hall shop is open, the pop-up success window shows the delivered order.
            // Otherwise a recharge-success common tip carrying the same message is dispatched
            // instead.
            if (_shopView.gameObject.activeInHierarchy)
            {
                _popRechargeSuccessView.SetChip(msg);
                PrepShowWindow(_popRechargeSuccessView);
            }
            else
            {
                TipParamConfig tip = new TipParamConfig(Type_Common_Tip.Type_Recharge_Success_Tip);
                tip._orderDeliverSuccess = msg;
                dispatcher.Dispatch("ShowCommonTip", tip);
            }
        }

        public void ShowShopHelpPopView()
        {
            PrepShowWindow(_shopHelpView);
        }

        public void ShowPropShopView(PropShopJumpAreaType opentype)
        {
            PrepShowWindow(_propShopView);
            _propShopView.OpenShopArea(opentype);
        }

        public void ShowEggRewardView(NiudanSpinResult msg)
        {
            // The spin result is handed over before the window is prepared.
            _eggRewardView.SetRewardInfo(msg);
            PrepShowWindow(_eggRewardView);
        }

        public void ShowSceneUnlockView(ThemeSceneInfo info)
        {
            PrepShowWindow(_sceneUnlokcView);
            _sceneUnlokcView.SetSceneInfo(info);
        }

        public void HideSceneUnlockView()
        {
            _sceneUnlokcView.FadeOut(false);
        }

        /// <summary>
        /// After login, five windows are queued: regist, recall, sign-in, activity and bankruptcy
        /// pay. Otherwise level-up, bankrupt award tip and bankruptcy pay are queued, so bankruptcy
        /// pay is registered in both cases.
        /// </summary>
        public void RegisterContinuPopWindow(bool lastSceneIsLogin)
        {
            Debug.Log("RegisterContinuPopWindow");
            if (lastSceneIsLogin)
            {
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowRegistAwardView", _registAwardView);
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowRecallAwardView", _recallAwardView);
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowSignInAwardView", _signInAwardView);
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowActivityWindow", _actCenterView);
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowBankruptcyPayView", _bankruptcyView);
            }
            else
            {
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowLevelUpAnimation",_levelUpView);
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowBankruptAwardTip", _bankruptAwardTipView);
                ContinuPopViewManager.Instance().RegisterShowWindowEvent("ShowBankruptcyPayView", _bankruptcyView);
            }
        }

        public override void OnHandleEsapeEvent()
        {
                // Escape is ignored entirely during the finger guide or while a sign-in lottery is
                // running.
                if (NoviceGuideData.GetInstance()._isFingerGuide|| VELLAVO.ApiModel.SignInAwardModel.Instance.isCurrentLottery)
                {
                    return;
                }
                // With no layer windows shown, escape hides the dialogue guide. This runs before
                // the loading check, so the guide is hidden even when a loading screen then blocks
                // the base handling.
                if (_showLayerWindows.Count <= 0 && NoviceGuideData.GetInstance()._isDialogueGuide)
                {
                    dispatcher.Dispatch("HideDialogueGuide");
                }
                if (SceneLoadingManager.Instance().IsShowLoading)
                {
                    return;
                }
                base.OnHandleEsapeEvent();
        }

		/// <summary>
		/// Base teardown runs first, then coroutines are stopped, so a pending room-list dispatch
		/// or leave-reason tip never fires after destruction.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy ();
            StopAllCoroutines();
		}
        
        /// <summary>
        /// A null texture is a no-op. Otherwise the object named "ModelRoot" is found, and the
        /// texture is applied to the renderer at "Background/Room1_background".
        /// </summary>
        public void SetBackgroundScene(Texture texture)
        {
            if (texture == null)
                return;
            GameObject ModelRoot = GameObject.Find("ModelRoot");
            if (ModelRoot != null)
            {
                GameObject Room1Bg = ModelRoot.transform.Find("Background/Room1_background").gameObject;
                if (Room1Bg != null)
                {
                    MeshRenderer render = Room1Bg.GetComponent<MeshRenderer>();
                    if (render != null)
                    {
                        if (render.sharedMaterial.mainTexture != texture)
                        {
                            // Writing to sharedMaterial changes the material asset itself, so
                            // every renderer that uses this material shows the new texture.
                            render.sharedMaterial.mainTexture = texture;
                            Debug.Log("reset material's texture success");
                        }
                        else
                        {
                            Debug.Log("reset material's texture is same");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While the prop shop window is open, the background texture is left as it is; otherwise
        /// it is applied through SetBackgroundScene.
        /// </summary>
        public void TryToChangeScene(Texture texture) {
            if ((_propShopView != null)&& _propShopView.gameObject.activeInHierarchy) {
                return;
            }
            SetBackgroundScene(texture);
        }
	}
}
