/*
 * Drives the chest panel: it fetches every chest slot from the server, caches each status in
 * ChestSystemModel and paints the matching ChestItem. It then reacts to unlock and open requests
 * that arrive as dispatcher events. The chest being unlocked is tracked in _unlockItem and
 * _unlockStatus, and ChestSystemTimerManager ticks refresh its countdown and diamond cost until
 * the finish callback makes it openable. Timer listeners are attached when the view fades in and
 * detached when it fades out, so timer callbacks reach this mediator only while the panel is
 * shown. Opening a chest removes it from the model and hands the converted rewards to the reward
 * view.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace VELLAVO.Views
{
    /// <summary>
    /// Gets network calls (WWWApiCall, NetFailedHandle), delayed calls and the dispatcher from
    /// NetworkMediator; the injected ChestView is bound to the base before base registration runs.
    /// </summary>
    public class ChestMediator : NetworkMediator
    {
        [Inject]
        public ChestView _chestView { get; set; }

        /// <summary>
        /// Eight localized tips, filled only when the active scene is Lobby; ShowOneTip is only
        /// called under the same scene check.
        /// </summary>
        private string[] _chestTips;
        
        /// <summary>
        /// Slot and status of the chest currently unlocking; set by HandleChestStatus or
        /// OnUnlockChest, read on each timer tick and cleared on fade out.
        /// </summary>
        private ChestItem _unlockItem;
        private ChestStatus _unlockStatus;

        /// <summary>
        /// True until the first-enter guide has been shown; read once at registration and cleared
        /// by ShowFirstEnterTip, so the guide appears a single time.
        /// </summary>
        private bool _isNeedGuide;

        private string _chip = LocalizationManager.Instance().GetLocalizationText("Chip");
        private string _count = LocalizationManager.Instance().GetLocalizationText("Count");
        public override void OnRegister()
        {
            InitBindView(_chestView);
            base.OnRegister();
            _chestView.Init();

            if (SceneManager.GetActiveScene().name.Equals("Lobby"))
            {
                _chestTips = new[]
                {
                    LocalizationManager.Instance().GetLocalizationText("ChestTip1"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip2"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip3"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip4"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip5"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip6"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip7"),
                    LocalizationManager.Instance().GetLocalizationText("ChestTip8")
                };    
            }

            _isNeedGuide = !NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.EnterChestStage);
        }
        
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // Unlock and open requests come in as dispatcher events: UnlockChest carries the slot
            // index as an int, and OpenChest carries an OpenChestParam.
            dispatcher.UpdateListener(toAdd, "UnlockChest", OnUnlockChest);
            dispatcher.UpdateListener(toAdd, "OpenChest", OnOpenChest);
        }

        protected override void OnViewFadeIn(IEvent evt)
        {
            base.OnViewFadeIn(evt);
            //显示宝箱列表
            GetAllChests();
            //显示一个宝箱提示文本
            if (SceneManager.GetActiveScene().name.Equals("Lobby"))
            {
                ShowOneTip();
            }
            //开启计时器监控
            ChestSystemTimerManager.Instance.UpdateListener(true, OnChestSystemTimerHandle, OnChestSystemTimerFinished);
        }

        protected override void OnViewFadeOut(IEvent evt)
        {
            base.OnViewFadeOut(evt);
            // Clearing the tracked chest lets a later fade-in start empty; GetAllChests sets it
            // again if the server still reports a chest as unlocking.
            _unlockItem = null;
            _unlockStatus = null;
            ChestSystemTimerManager.Instance.UpdateListener(false, OnChestSystemTimerHandle, OnChestSystemTimerFinished);
            DestroyFirstEnterGuide();
        }

        //获取宝箱列表
        private void GetAllChests()
        {
            // The loading indicator stays up until the response arrives; the call uses 5 as its
            // timeout and allows up to 3 retries.
            _chestView.ShowDataLoading();
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_all_box")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new AllChestsStatus())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                _chestView.HideDataLoading();

                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log(@"OnGetAllChests: network failed");
                    // A network failure goes to NetFailedHandle with a callback that shows the
                    // loading indicator again, since it was hidden just above.
                    NetFailedHandle(apiRequest, () => _chestView.ShowDataLoading());
                
                    return;
                }

                // A server-side failure is only logged; the slots are left as they were and the
                // loading indicator stays hidden.
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnGetAllChests | request failed ! Code:",
                        apiResponse.ApiResultCode()));
                    return;
                }

                if (apiResponse._apiResponse is AllChestsStatus resp)
                {
                    // The cache is emptied before the loop, so chests the server no longer reports
                    // do not linger in the model.
                    ChestSystemModel.GetInstance().ClearChestStatus();
                    
                    for (int i = 0; i < resp._boxStatusList.Count; i++)
                    {
                        var status = resp._boxStatusList[i];
                        //缓存宝箱数据
                        ChestSystemModel.GetInstance().SetChestStatus(status);
                        //本地数据处理
                        HandleChestStatus(status);
                    }

                    if (_isNeedGuide)
                    {
                        // The guide text and its position depend on whether the server returned at
                        // least one chest.
                        ShowFirstEnterTip(resp._boxStatusList.Count > 0);
                    }
                }
            });
        }


        private void ShowFirstEnterTip(bool haveChest)
        {
            if (haveChest)
            {
                // The localized text stores line breaks as a backslash followed by n; Replace
                // turns them into real newlines.
                string _oneChestTip = LocalizationManager.Instance().GetLocalizationText("FirstEnterGuideTipHaveChest").Replace("\\n", "\n");
                _chestView.ShowFirstEnterTip(_oneChestTip, new Vector3(310f, -340f, 0f));
            }
            else
            {
                string _guideTipCommonText = LocalizationManager.Instance().GetLocalizationText("FirstEnterGuideTipNoChest").Replace("\\n", "\n");
                _chestView.ShowFirstEnterTip(_guideTipCommonText, new Vector3(250f, -340f, 0f));
            }

            _isNeedGuide = false;
            // Recording the stage makes HaveGuided true at the next registration, so the guide is
            // not shown again.
            NoviceGuideData.GetInstance().SetGuideData(ENoviceGuideStage.EnterChestStage);
        }

        private void DestroyFirstEnterGuide()
        {
            _chestView.DestroyFirstEnterTip();
        }
        
        //本地数据处理
        private void HandleChestStatus(ChestStatus status)
        {
            var _chestItem = _chestView.GetChestItem(status._index);
            // Each status picks one of three visual states; a status outside these three leaves
            // the slot's look unchanged, but its time and icon are still updated below.
            if (status._status == ChestStatusEnum.Lock)
            {
                _chestItem.ShowLockStatus();

                // A locked chest offers the unlock button only while the model reports no chest
                // unlocking; otherwise it shows the wait button.
                if (ChestSystemModel.GetInstance().IsUnlocking())
                {
                    _chestItem.ShowWaitButton();
                }
                else
                {
                    _chestItem.ShowUnlockButton();
                }
            }
            else if (status._status == ChestStatusEnum.Unlock)
            {
                // An unlocking chest becomes the tracked one, and the model's enter status and
                // time are set before StartTimer is called.
                _unlockItem = _chestItem;
                _unlockStatus = status;
                UpdateGradientColor(_chestItem, status);
                _chestItem.ShowUnlockStatus();

                ChestSystemModel.GetInstance()._chestEnterStatus = ChestStatusEnum.Unlock;
                ChestSystemModel.GetInstance()._time = _unlockStatus._time;
                ChestSystemTimerManager.Instance.StartTimer();
            }
            else if (status._status == ChestStatusEnum.Open)
            {
                _chestItem.ShowOpenStatus();
            }

            UpdateChestInfo(_chestItem, status);
        }

        private void UpdateGradientColor(ChestItem chestItem, ChestStatus status)
        {
            // Red when the player holds fewer diamonds than the open cost, normal otherwise; e.g.
            // 10 held against a cost of 12 gives red, and 12 against 12 gives normal.
            var diamonds = status.GetOpenDiamonds();
            if (UserInfoManager.Instance()._selfBaseInfo._diamondsCount < diamonds)
            {
                chestItem.GradientColorRed();
            }
            else
            {
                chestItem.GradientColorNormal();
            }
        }

        //更新宝箱信息 倒计时和宝箱总类
        private void UpdateChestInfo(ChestItem chestItem, ChestStatus chestStatus)
        {
            // The time is divided by 3600 and the localized hour word is appended, e.g. 7200 gives
            // 2 followed by that word.
            var time = chestStatus._time / 3600 +
                       LocalizationManager.Instance().GetLocalizationText("Hour");
            chestItem.InitLockStatusTime(time);

            var type = chestStatus._type;
            // Each known type code selects a chest sprite; any other code leaves the current icon
            // unchanged.
            switch (type)
            {
               case "11010001":
                   chestItem.UpdateChestIcon(AssetCacheManager.Instance().LoadSpriteWithCache("Chest_L1_S2"));
                   break;
                case "11010002":
                    chestItem.UpdateChestIcon(AssetCacheManager.Instance().LoadSpriteWithCache("Chest_L2_S2"));
                    break;
                case "11010003":
                    chestItem.UpdateChestIcon(AssetCacheManager.Instance().LoadSpriteWithCache("Chest_L2_S3"));
                    break;
            }
        }

        //解锁宝箱
        private void OnUnlockChest(IEvent evt)
        {
            var unlockParam = new ChestIndexParam();
            // The event data must be a boxed int slot index, or the cast throws.
            var index = (int)evt.data;
            unlockParam._index = index;
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("unknock_box")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(unlockParam)
                .ApiResponse(new UnlockStatus())
                .CallTimeout(20)
                .Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.LogWarning(@"OnUnlockChest: network failed");
                    // Unlike GetAllChests, a network failure here is not retried; it dispatches
                    // StartManualConnect and leaves the slot unchanged.
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }
                
                
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogWarning(StringBuilderHelper.GetPathString("OnUnlockChest | request failed ! Code:",
                        apiResponse.ApiResultCode()));
                    return;
                }

                if (apiResponse._apiResponse is UnlockStatus resp)
                {
                    ChestSystemModel.GetInstance()._chestEnterStatus = ChestStatusEnum.Unlock;
                    ChestSystemModel.GetInstance()._time = resp._time;

                    // The cached status is changed in place with the server's time and Unlock
                    // state, so readers of the model see the change before RefreshChestDetailView
                    // is dispatched.
                    _unlockStatus = ChestSystemModel.GetInstance().GetChestStatus(index);
                    _unlockStatus._time = resp._time;
                    _unlockStatus._status = ChestStatusEnum.Unlock;
                    //刷新开箱面板
                    dispatcher.Dispatch("RefreshChestDetailView");
                    
                    _unlockItem = _chestView.GetChestItem(index);
                    UpdateGradientColor(_unlockItem, _unlockStatus);
                    // Other locked chests switch to the wait button, the same choice
                    // HandleChestStatus makes while a chest is unlocking.
                    OtherChestShowWaitButton();
                    _unlockItem.ShowUnlockStatus();
                    ChestSystemTimerManager.Instance.StartTimer();
                    
                    dispatcher.Dispatch("RefreshChestEnterButtonView");
                }
            });
        }

        //倒计时回调
        private void OnChestSystemTimerHandle(string time)
        {
            Debug.LogWarning(_unlockStatus != null);
            // Ticks can arrive before any chest is tracked, so the update runs only when a status
            // is set.
            if (_unlockStatus != null)
            {
                _unlockItem.UpdateUnLockStatusTime(time);
                // The status time is refreshed from the model before the diamond cost is read, so
                // the cost shown is computed from the same time as the countdown.
                _unlockStatus._time = ChestSystemModel.GetInstance()._time;
                _unlockItem.UpdateUnLockStatusDiamond(_unlockStatus.GetOpenDiamonds().ToString());
            }
        }
        
        //倒计时结束回调
        private void OnChestSystemTimerFinished()
        {
            // On finish the tracked chest becomes openable, and the remaining locked chests get
            // their unlock button back.
            _unlockItem.ShowOpenStatus();
            OtherChestShowUnlockButton();
        }
        
        //其他宝箱显示解锁按钮
        private void OtherChestShowUnlockButton()
        {
            // Walks the model's slot array by position, skips null slots, and addresses the view
            // item by the status's own _index.
            for (int i = 0; i < ChestSystemModel.GetInstance().StatusArrLength(); i++)
            {
                var status = ChestSystemModel.GetInstance().GetChestStatus(i);
                if (status != null)
                {
                    if (status._status == ChestStatusEnum.Lock) //锁住的宝箱
                    {
                        _chestView.GetChestItem(status._index).ShowUnlockButton();
                    }
                }
            }
        }
        
        //其他宝箱显示等待按钮
        private void OtherChestShowWaitButton()
        {
            for (int i = 0; i < ChestSystemModel.GetInstance().StatusArrLength(); i++)
            {
                var status = ChestSystemModel.GetInstance().GetChestStatus(i);
                if (status != null)
                {
                    if (status._status == ChestStatusEnum.Lock) //锁住的宝箱
                    {
                        _chestView.GetChestItem(status._index).ShowWaitButton();
                    }
                }
            }
        }
        
        //开启宝箱
        private void OnOpenChest(IEvent evt)
        {
            var param = evt.data as OpenChestParam;
            // Only diamond unlocks need the cost and time filled from the cache; ChestItem's open
            // click sends _isDiamondUnlock as false.
            if (param._isDiamondUnlock)
            {
                var _chestStatus = ChestSystemModel.GetInstance().GetChestStatus(param._index);
                param._unlockDiamonds = _chestStatus.GetOpenDiamonds();
                param._time = _chestStatus._time;
            }
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("open_box")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new OpenChestResp())
                .CallTimeout(20)
                .Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.LogWarning(@"OnOpenChest: network failed");
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogWarning(StringBuilderHelper.GetPathString("OnOpenChest | request failed ! Code:",
                        apiResponse.ApiResultCode()));
                    //钻石不足
                    if (apiResponse.ApiResultCode().Equals("911"))
                    {
                        var param1 = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        param1.Content = LocalizationManager.Instance().GetLocalizationText("DiamondsIsNotEnoughTip");
                        param1.ShowTime = 2;
                        dispatcher.Dispatch("ShowCommonTip",param1);
                    }
                    // Any other failure code is only logged.
                    return;
                }

                if (apiResponse._apiResponse is OpenChestResp resp)
                {
                    // The status is read before RemoveChestStatus below and kept in a local, so
                    // its type and state stay usable after the cache entry is gone.
                    var _chestStatus = ChestSystemModel.GetInstance().GetChestStatus(param._index);
                    if (_chestStatus._status == ChestStatusEnum.Unlock)
                    {
                        // The timer is stopped only when the opened chest was the one still
                        // unlocking.
                        ChestSystemTimerManager.Instance.StopTimer();
                    }

                    // When the chest qualifies, its type is stored in the model as _newChestType.
                    if (CanGetNewSameChest(_chestStatus))
                    {
                        ChestSystemModel.GetInstance()._newChestType = _chestStatus._type;
                    }
                    //开箱后移除data缓存
                    ChestSystemModel.GetInstance().RemoveChestStatus(param._index);
                    ChestSystemModel.GetInstance().UpdateChestEnterStatus();
                    dispatcher.Dispatch("RefreshChestEnterButtonView");
                    dispatcher.Dispatch("HideChestDetailView");
                    _chestView.GetChestItem(param._index).ShowNoChestStatus();

                    //获得的奖励
                    ChestSystemModel.GetInstance()._openChestType = _chestStatus._type;
                    HandleChestRewardReceive(resp._chestRewards);
                }
            });
        }

        /// <summary>
        /// True when the chest's type has a threshold and its time is at or above it: 8640, 23040
        /// or 34560 for the three known codes. For example, type 11010002 with time 23040 gives
        /// true and with 23039 gives false; any unknown type gives false.
        /// </summary>
        public bool CanGetNewSameChest(ChestStatus chestStatus)
        {
            if (chestStatus._type == "11010001" && chestStatus._time >= 8640)
            {
                return true;
            }

            if (chestStatus._type == "11010002" && chestStatus._time >= 23040)
            {
                return true;
            }

            if (chestStatus._type == "11010003" && chestStatus._time >= 34560)
            {
                return true;
            }

            return false;
        }

        private void HandleChestRewardReceive(List<ChestRewardInfo> _chestRewards)
        {
            List<CommonRewardInfo> _commonRewardList = new List<CommonRewardInfo>();
            for (int i = 0; i < _chestRewards.Count; i++)
            {
                CommonRewardInfo _reward = new CommonRewardInfo();
                var rewardInfo = _chestRewards[i];
                _reward.m_url = rewardInfo._imageUrl;
                _reward.count = rewardInfo._count;
                _reward.m_type = rewardInfo._type;
                
                // Type 1 rewards get an image id derived from the count, and type 8 rewards copy
                // matLevel; other types keep only url, count and type.
                switch (rewardInfo._type)
                {
                    case "1":
                        _reward.m_imgId = FormatUtil.ChipImgId(rewardInfo._count);
                        break;
                    case "8":
                        _reward.m_matLevel = rewardInfo.matLevel;
                        break;
                }
                _commonRewardList.Add(_reward);
            }

            // The list is stored in the model before the dispatch, so it is already in place when
            // ShowChestRewardView fires after the 0.1 delay.
            ChestSystemModel.GetInstance()._commonRewardList = _commonRewardList;

            DelayInvoke("ShowChestRewardView", () =>
            {
                dispatcher.Dispatch("ShowChestRewardView");
            }, 0.1f);
        }

        private void ShowOneTip()
        {
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to 7 and
            // covers the eight tips.
            var index = Random.Range(0, 8);
            _chestView.UpdateTipText(_chestTips[index]);
        }
    }
}
