/*
 * Builds and runs the room's pop-up layer. Init loads the room's child windows synchronously by
 * prefab name and registers most of them as exclusive. It also starts the background music, the
 * enter-room sound, the GameQualityManager frame listener and the PropHelper object. Most Show
 * methods call PrepShowWindow and then give the view its data, and a successful PrepShowWindow is
 * followed by a HideWifiTips event. Incoming chat is checked against the room given to
 * SetRoomInfo, shown over the sender's seat on _gameDesk, and kept in a bounded shared list. Esc
 * closes the topmost pop window or asks to leave the scene, and OnDestroy stops the listener that
 * Init started.
 */
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class BaseRoomPopWindow : PopWindow
    {
        private PersonalInfoView _personalInfoView;

        //数据
        public AKRoomInfo _roomInfo;

        //成员
        private RoomShopView _roomShopView;
        private AKActivityView _activityView;
        private RoomChatView _chatView;
        private AKGameMenuView _roomMenuPopView;
        private FeedbackView _feedbackView;

        protected ActivityCenterView _actCenterView;    //新的活动中心，统一预制体
        private ActivityRankList _actCenterRankView;
        private ActivityIntegralHelpList _actCenterIntegralHelpView;

        private WifiTips _wifiTips;                    // WiFi提示框
        private ComExchangeCoinsView _exchangeCoinsView;

        /// <summary>
        /// Set from outside this class. UpdateChatList needs it for messages from other players,
        /// and the Esc handler does nothing while it is null.
        /// </summary>
        public AKGameDesk _gameDesk { get; set; }
        private ChestView _chestView;
        private ChestDetailView _chestDetailView;
        private ChestHelpView _chestHelpView;
        private ChestRewardView _chestRewardView;
        private GetNewChestView _getNewChestView;
        private GameRecordView _gameRecordView;
        private GameRecordShareView _gameRecordShareView;
        private AKEmptyTableView _emptyTableView;

        /// <summary>
        /// Must run before any Show method, because each Show method dereferences a view loaded
        /// here. The authorize view is moved under _commonTipsWindow only when that window exists;
        /// otherwise it keeps its default parent.
        /// </summary>
        public void Init()
        {
            _authorizeView = LoadChildWindowSync<CommonAuthorizeView>("Common_Authorize_Tips");

            if(_commonTipsWindow != null)
            {
                _authorizeView.transform.SetParent(_commonTipsWindow.transform, false);
            }

            //商场
            _roomShopView = LoadChildWindowSync<RoomShopView>("PfbStoreUI");
            MarkExclusiveWindow(_roomShopView);

            //聊天
            _chatView = LoadChildWindowSync<RoomChatView>("Communication");
            MarkExclusiveWindow(_chatView);

            //个人信息界面初始化
            _personalInfoView = LoadChildWindowSync<PersonalInfoView>("PersonalCenter");
            //设置独占界面
            MarkExclusiveWindow(_personalInfoView);

            _activityView = LoadChildWindowSync<AKActivityView>("Activity_Table");
            // Gives the activity view a back reference to this pop window.
            _activityView.v_PopWin = this;
            MarkExclusiveWindow(_activityView);

            _roomMenuPopView = LoadChildWindowSync<AKGameMenuView>("PfbMenuList");
            //设置独占界面
            MarkExclusiveWindow(_roomMenuPopView);

            //反馈
            _feedbackView = LoadChildWindowSync<FeedbackView>("Feedback");
            MarkExclusiveWindow(_feedbackView);

            //活动中心
            _actCenterView = LoadChildWindowSync<ActivityCenterView>("ActivityCenter");
            MarkExclusiveWindow(_actCenterView);

            //活动排行
            _actCenterRankView = LoadChildWindowSync<ActivityRankList>("RankingCenter");
            MarkExclusiveWindow(_actCenterRankView);

            //积分帮助说明
            _actCenterIntegralHelpView = LoadChildWindowSync<ActivityIntegralHelpList>("IntegrationCenter");

            // 钻石兑换积分
            _exchangeCoinsView = LoadChildWindowSync<ComExchangeCoinsView>("Common_Buy_Diamonds");

            // 升级控件
            _levelUpView = LoadChildWindowSync<LevelUpView>("LevelUp");
            // Init on the level-up view runs only if the prefab loaded, but MarkExclusiveWindow is
            // called either way.
            if (null != _levelUpView)
            {
                _levelUpView.Init();
            }
            //设置独占界面
            MarkExclusiveWindow(_levelUpView);

            //播放背景音乐
            _playBgMusic();

            SoundManager.Instance().PlayActionSound("Table_EnterRoomSelf");

            //检测是否需要开启大屏模式
            if(null != GameQualityManager.Instance())
            {
                // The quality manager receives this window's dispatcher before its frame listener
                // starts; OnDestroy later calls FinishListener on the same instance.
                GameQualityManager.Instance().Init(dispatcher);
                GameQualityManager.Instance().StartAKGameFrameListener();
            }

            // WiFi提示窗口初始化
            _wifiTips = LoadChildWindowSync<WifiTips>("WiFi_Tips");
            // The WiFi tip is placed under the common tips window with worldPositionStays false,
            // then initialised at the zero position.
            _wifiTips.transform.SetParent(_commonTipsWindow, false);
            _wifiTips.Init(Vector3.zero);

            //初始化PropHelper相关素材
            _initPropHelper();

            //宝箱
            _chestView = LoadChildWindowSync<ChestView>("Popup_SurpriseTreasureChest");
            MarkExclusiveWindow(_chestView);

            //宝箱详情
            _chestDetailView = LoadChildWindowSync<ChestDetailView>("SurpriseTreasureChestDetails");

            //宝箱攻略介绍界面初始化
            _chestHelpView = LoadChildWindowSync<ChestHelpView>("SurpriseTreasureChestHelp");
            _chestHelpView.Init();
            MarkExclusiveWindow(_chestHelpView);

            //宝箱钥匙界面
            _chestRewardView = LoadChildWindowSync<ChestRewardView>("SurpriseTreasureChest_Receive");
            _chestRewardView.Init();
            MarkExclusiveWindow(_chestRewardView);

            _getNewChestView = LoadChildWindowSync<GetNewChestView>("TreasureChestRewardPop");
            _getNewChestView.Init();
            MarkExclusiveWindow(_getNewChestView);

            //提前加载对局记录
            _gameRecordView = LoadChildWindowSync<GameRecordView>("Game_Record");
            MarkExclusiveWindow(_gameRecordView);

            _gameRecordShareView = LoadChildWindowSync<GameRecordShareView>("Share");
            MarkExclusiveWindow(_gameRecordShareView);

            //空缺桌
            _emptyTableView = LoadChildWindowSync<AKEmptyTableView>("Empty_Table");
            MarkExclusiveWindow(_emptyTableView);
        }
        
        /// <summary>
        /// Instantiates the PropHelerManager prefab from the asset cache each time Init runs. If
        /// the cache returns null, nothing is created. The instance is neither parented nor stored
        /// here.
        /// </summary>
        void _initPropHelper()
        {
            GameObject prefab = AssetCacheManager.Instance().LoadGameObjectWithCache("PropHelerManager");
            if (null != prefab)
            {
                GameObject.Instantiate(prefab);
            }
        }

        /// <summary>
        /// Every pop window opened through this class passes through here. When the base class
        /// accepts the view, a HideWifiTips event is dispatched, and the base result is returned
        /// unchanged.
        /// </summary>
        protected override bool PrepShowWindow(UIView view)
        {
            bool result = base.PrepShowWindow(view);
            if (result)
            {
                dispatcher.Dispatch("HideWifiTips");
            }
            return result;
        }

        //显示背景音乐
        private void _playBgMusic()
        {
            // Applies the stored background-music switch: when it is on, music is opened;
            // otherwise CloseBackgroundSound(false) keeps it off.
            if (SoundManager.Instance()._backgroundSoundOpen)
            {
                SoundManager.Instance().OpenBackgroundSound();
            }
            else
            {
                SoundManager.Instance().CloseBackgroundSound(false);
            }
        }

        #region 界面显示接口

        public bool HavePopWindowShow()
        {
            // True while _showLayerWindows holds at least one entry.
            return _showLayerWindows.Count > 0;
        }

        //等级升级, 显示对应的升级动画
        public void ShowLevelUpAnimationView(SelfLevelUp info)
        {
            PrepShowWindow(_levelUpView);
            _levelUpView.ShowLevelUpAniamtion(info);
        }

        /// <summary>
        /// 设置房间信息
        /// </summary>
        /// <param name="roomInfo"></param>
        public void SetRoomInfo(AKRoomInfo roomInfo)
        {
            // Only stored here. UpdateChatList compares every incoming message's room ID with this
            // value, so it must be set before chat arrives.
            _roomInfo = roomInfo;
        }

        //显示商城界面
        public void ShowRoomShopView(ShopOpenType openType)
        {
            PrepShowWindow(_roomShopView);
            _roomShopView.OpenShopArea(openType);
        }

        //显示活动界面

        public void ShowRoomActivityView()
        {
            PrepShowWindow(_activityView);
        }

        //显示聊天界面
        public void ShowRoomChatView(ChatType chatType)
        {
            PrepShowWindow(_chatView);
        }

        //显示菜单界面
        public void ShowRoomMenuPopView()
        {
            PrepShowWindow(_roomMenuPopView);
        }
        /// <summary>
        /// 显示个人信息界面
        /// </summary>
        public void ShowInfoWindow(PersonalShowFromInfo from)
        {
            PrepShowWindow(_personalInfoView);
            // The personal window is shown first, and the PersonalNoticeFadeIn event then carries
            // the caller's origin to its listeners.
            dispatcher.Dispatch("PersonalNoticeFadeIn", from);
        }



        //显示反馈界面
        public void ShowFeedbackView()
        {
            PrepShowWindow(_feedbackView);
        }

        /// <summary>
        /// 活动中心界面 - 活动界面
        /// </summary>
        /// <param name="pData"></param>
        public void ShowActivityWindow(ActivityEvetData pData)
        {
            PrepShowWindow(_actCenterView);
            // The label ID, room flag and click flag are forwarded unchanged to the activity
            // centre.
            _actCenterView.OpenActivityView(pData.labelId,pData.isRoom,pData.isClick);
        }

        /// <summary>
        /// 活动中心界面 - 排行界面
        /// </summary>
        /// <param name="pLabelId"></param>
        public void ShowActivityRankView(int pLabelId)
        {
            PrepShowWindow(_actCenterRankView);
            _actCenterRankView.SetLabelId(pLabelId);
        }

        //显示积分规则说明界面
        public void ShowActivityHelpView()
        {
            PrepShowWindow(_actCenterIntegralHelpView);
        }

        /// <summary>
        /// 显示WiFi提示界面
        /// </summary>
        public void ShowWifiTips()
        {
            // 房间页面才会弹出网络弱的提示
            if(_wifiTips != null)
            {
                // ShowWifiTips and HideWifiTips act directly on the tip and bypass PrepShowWindow,
                // so they neither touch the pop layer nor raise HideWifiTips.
                _wifiTips.Show();
            }
        }

        // 隐藏WiFi提示界面
        public void HideWifiTips()
        {
            if(_wifiTips != null)
            {
                _wifiTips.Hide();
            }          
        }

        public void ShowExchangeCoinsView(DiamondsExchangeGoods param)
        {
            PrepShowWindow(_exchangeCoinsView);
            _exchangeCoinsView.UpdateExchangeInfo(param);
        }

        #endregion

        /// <summary>
        /// 刷新界面聊天列表
        /// </summary>
        /// <param name="chatContent"></param>
        private int _maxChatContentCount = 100;
        /// <summary>
        /// Handles one incoming chat message. Messages for another room are logged and dropped. For
        /// the local user, name and avatar come from the self info. For anyone else, the seat on
        /// _gameDesk plays its talk animation, the name and avatar are taken from the player shown
        /// at that seat, and the text appears over the seat. Messages from a user without a seat
        /// are still stored, with their fields unchanged.
        /// </summary>
        public void UpdateChatList(RoomChatData chatContent)
        {
            if (!chatContent._roomID.Equals(_roomInfo._roomID))
            {
                Debug.Log("[BaseRoomPopWindowWarning] ROOMID IS NOT SAME");
                return;
            }
            if (chatContent._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                chatContent._userName = UserInfoManager.Instance()._selfBaseInfo._name;
                chatContent._headUrl = UserInfoManager.Instance()._selfBaseInfo._headUrl;
            }
            else
            {
                // Returns null when the sender has no seat at this desk; in that case nothing is
                // shown or played.
                AKOtherSeat otherUserSeat = _gameDesk.GetOtherUserGameSeat(chatContent._userID);
                if (null != otherUserSeat)
                {
                    otherUserSeat.PlaySayAnim();
                }
                if (otherUserSeat != null)
                {
                    int seatID = otherUserSeat.v_SeatId;
                    AKPlayerJoin tempModel = AKGameModel.Instance.GetShownPlayerBySeatId(seatID);
                    if (tempModel != null)
                    {
                        chatContent._headUrl = tempModel._userImage;
                        chatContent._userName = tempModel._userName;
                    }
                    // A quick chat has an ID that is neither empty nor "-1". Its voice line plays
                    // only when the ID parses as an integer, but the text is shown either way and
                    // is not reformatted.
                    if (!string.IsNullOrEmpty(chatContent._quickChatID) && !chatContent._quickChatID.Equals("-1"))
                    {
                        int quickChatPlayEffectId = 0;
                        if (int.TryParse(chatContent._quickChatID, out quickChatPlayEffectId))
                        {
                            string quickAudioName = SoundManager.GetQuickQuotationName(quickChatPlayEffectId);
                            SoundManager.Instance().PlayAKGameRoleSound(
                                otherUserSeat.m_RoleView.RoleSexAudioName,
                                quickAudioName
                                );
                        }
                        otherUserSeat.ShowChat(chatContent._chatContent, _gameDesk.IsStartedGame);
                    }
                    else
                    {
                        // Free text passes through FormatUtil.SetMsgFormat with 24 and a newline
                        // separator before it is shown over the seat.
                        int numberForWrap = 24;
                        string finalConvertString = chatContent._chatContent;
                        finalConvertString = FormatUtil.SetMsgFormat(finalConvertString, numberForWrap, "\n", false);
                        otherUserSeat.ShowChat(finalConvertString, _gameDesk.IsStartedGame);
                    }
                }
            }
			
            // The shared history keeps the newest 100 entries. Appending a 101st entry removes
            // index 0, the oldest, which brings the count back to 100.
            UserInfoManager.Instance()._roomChatList.Add(chatContent);
            while(UserInfoManager.Instance()._roomChatList.Count > _maxChatContentCount)
            {
                UserInfoManager.Instance()._roomChatList.RemoveAt(0);
            }
        }

        //宝箱红包弹窗
        public void ShowChestView()
        {
            PrepShowWindow(_chestView);
        }

        //宝箱详情
        public void ShowChestDetailView(int index)
        {
            // The index is assigned before PrepShowWindow, so it is already in place when the view
            // is shown.
            _chestDetailView._index = index;
            PrepShowWindow(_chestDetailView);
        }

        public void HideChestDetailView()
        {
            // Hides the detail view through its own FadeOut rather than through the pop layer.
            _chestDetailView.FadeOut();
        }

        //宝箱攻略
        public void ShowChestHelpView()
        {
            PrepShowWindow(_chestHelpView);
        }

        //宝箱钥匙
        public void ShowChestRewardView()
        {
            PrepShowWindow(_chestRewardView);
        }

        public void ShowGetNewChestView()
        {
            PrepShowWindow(_getNewChestView);
        }

        //对局记录
        public void ShowGameRecordView()
        {
            PrepShowWindow(_gameRecordView);
        }

        #region 空缺桌界面

        public void ShowAKEmptyTableView(AKEmptyDeskNotify param)
        {
            PrepShowWindow(_emptyTableView);
            // The status is refreshed after the view has been prepared for display.
            _emptyTableView.RefreshStatus(param);
        }

        public void ShowRechargeSuccessView(OrderDeliverSuccess msg)
        {
            // Opens no child window. Instead it dispatches ShowCommonTip with a recharge-success
            // tip config that carries the order message.
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Recharge_Success_Tip);
            param._orderDeliverSuccess = msg;
            dispatcher.Dispatch("ShowCommonTip", param);
        }

        public void HideAKEmptyTableView()
        {
            // Fades the view out first and then clears its info.
            _emptyTableView.FadeOut();
            _emptyTableView.ClearInfo();
        }

        #endregion

        public void ShowGameRecordShareView(GameRecord record)
        {
            if (record == null)
            {
                Debug.LogWarning("ShowGameRecordShareView : record is null");
            }
            PrepShowWindow(_gameRecordShareView);
            _gameRecordShareView.RefreshView(record);
        }

        /// <summary>
        /// 逻辑Esc事件处理
        /// </summary>
        public override void OnHandleEsapeEvent()
        {
            // Esc does nothing without a desk, while the loading screen is shown, before room info
            // has synced, or while the local player is in trustee mode.
            if (null != _gameDesk)
            {
                // 不处于loading界面
                if (SceneLoadingManager.Instance().IsShowLoading)
                {
                    return;
                }
                if (!_gameDesk.v_IsRoomInfoHasSync)
                {
                    return;
                }

                if (_gameDesk.v_IsSelfTrusteeOn)
                {
                    return;
                }

                if (_showLayerWindows.Count > 0)
                {
                    // The last entry of _showLayerWindows is treated as the topmost window. The
                    // confirm and authorize windows first run HandleClose so their close event or
                    // callback fires. Every view, including those two, then receives
                    // OnPressEscape.
                    UIView view = _showLayerWindows[_showLayerWindows.Count - 1];
                    if (null != view)
                    {
                        if (view == _confirmWindow)
                        {
                            _confirmWindow.HandleClose();
                        }
                        if (view == _authorizeView)
                        {
                            _authorizeView.HandleClose();
                        }
                        view.OnPressEscape();
                    }
                }
                else
                {
                    // With no pop window open, Esc plays the open sound, asks to leave the current
                    // scene and turns off the full-screen back mask.
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                    dispatcher.Dispatch("ApplyOutCurrentScene");
                    //关闭默认的全屏透明遮挡
                    SetBackMaskStatus(false);
                }
            }
        }

        protected override void OnDestroy()
        {
            if(null != GameQualityManager.Instance())
            {
                // Stops the frame listener that Init started, before base cleanup runs.
                GameQualityManager.Instance().FinishListener();
            }
            base.OnDestroy();
        }

        /// <summary>
        /// Replaces the texture on the room background mesh at
        /// ModelRoot/BaseScene/Room1_background. A null texture is ignored, and nothing happens
        /// when ModelRoot is not in the scene.
        /// </summary>
        public void SetBackgroundScene(Texture texture)    //设置背景图
        {
            if(texture == null)
            {
                return;
            }

            GameObject modelRootObject = GameObject.Find("ModelRoot"); //获取3d场景

            if (modelRootObject != null)
            {
                GameObject modelObject = modelRootObject.transform.Find("BaseScene/Room1_background").gameObject; //获取3d场景下的预制体
                if (modelObject != null)
                {
                    MeshRenderer meshRenderer = modelObject.GetComponent<MeshRenderer>(); //获取预制体的渲染器
                    if (meshRenderer != null)
                    {
                        if(meshRenderer.sharedMaterial.mainTexture != texture)
                        {
 
                            // The shared material is changed in place, so every renderer using
                            // that material shows the new texture. When the texture is already
                            // set, the assignment is skipped and only logged.
                            meshRenderer.sharedMaterial.mainTexture = texture;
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
    }
}
