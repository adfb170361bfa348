/*
 * Mediates the chest detail popup. When the popup opens, it reads the chest's status by the view's
 * index, fetches the reward description from the server, picks which action bar to show, and
 * colours diamond costs red when the player has too few diamonds. While the popup is open, it
 * follows the shared chest timer: it updates the countdown and cost on each tick and closes the
 * popup when the timer finishes. On close, it resets the bars, removes the guide tip and
 * unsubscribes from the timer. A one-time novice tip appears the first time the diamond bar is
 * shown for a locked chest.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class ChestDetailMediator : NetworkMediator
    {
        [Inject]
        public ChestDetailView _chestDetailView { get; set; }

        private ChestStatus _chestStatus;
        private bool _isNeedGuide;

        /// <summary>
        /// The view is initialised after base registration, and the guide flag is read once per
        /// registration.
        /// </summary>
        public override void OnRegister()
        {
            InitBindView(_chestDetailView);
            base.OnRegister();
            _chestDetailView.Init();

            _isNeedGuide = !NoviceGuideData.GetInstance().HaveGuided(ENoviceGuideStage.NewChestStage);
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "RefreshChestDetailView", RefreshView);
        }

        protected override void OnViewFadeIn(IEvent evt)
        {
            base.OnViewFadeIn(evt);
            // Status is read on every opening, so the view's _index must be set before it fades
            // in.
            _chestStatus = ChestSystemModel.GetInstance().GetChestStatus(_chestDetailView._index);
            GetChestDetail();
            RefreshView();

            // This subscription is matched by the removal in OnViewFadeOut.
            ChestSystemTimerManager.Instance.UpdateListener(true, OnChestSystemTimerHandle, OnChestSystemTimerFinished);
        }

        protected override void OnViewFadeOut(IEvent evt)
        {
            base.OnViewFadeOut(evt);
            _chestDetailView.ResetBar();
            DestroyGuideTip();

            ChestSystemTimerManager.Instance.UpdateListener(false, OnChestSystemTimerHandle, OnChestSystemTimerFinished);
        }

        private void RefreshView()
        {
            // Unlock status shows the open-now bar. Lock status shows the diamond bar only while
            // the model reports a chest unlocking, and the start-unlock bar otherwise. Any other
            // status changes no bar but still updates the time and icon.
            if (_chestStatus._status == ChestStatusEnum.Unlock) {
                var diamonds = _chestStatus.GetOpenDiamonds();
                // Red marks a cost above the player's diamond count; an exactly equal count stays
                // normal.
                if (UserInfoManager.Instance()._selfBaseInfo._diamondsCount < diamonds) {
                    _chestDetailView.UnlockOpenBarGradientColorRed();
                } else {
                    _chestDetailView.UnlockOpenBarGradientColorNormal();
                }
                _chestDetailView.ShowUnlockOpenBar();
            } else if (_chestStatus._status==ChestStatusEnum.Lock) {
                if (ChestSystemModel.GetInstance().IsUnlocking()) {
                    var diamonds = _chestStatus.GetOpenDiamonds();
                    if (UserInfoManager.Instance()._selfBaseInfo._diamondsCount < diamonds) {
                        _chestDetailView.LockOpenBarGradientColorRed();
                    } else {
                        _chestDetailView.LockOpenBarGradientColorNormal();
                    }
                    _chestDetailView.UpdateLockOpenBarDiamond(diamonds.ToString());
                    _chestDetailView.ShowLockOpenBar();

                    if (_isNeedGuide) {
                        GetNewChestGuide();
                    }

                } else {
                    _chestDetailView.ShowUnlockBar();
                }
            }
            UpdateChestInfo(_chestStatus);

        }

        // 宝箱新手提示
        private void GetNewChestGuide()
        {
            var newChestTip = LocalizationManager.Instance().GetLocalizationText("GetNewChestTip");
            // The localized text holds literal backslash-n pairs, which are turned into real line
            // breaks here.
            newChestTip = newChestTip.Replace("\\n", "\n");
            _chestDetailView.ShowNewChestTip(newChestTip);

            // 不再需要宝箱新手提示
            _isNeedGuide = false;
            NoviceGuideData.GetInstance().SetGuideData(ENoviceGuideStage.NewChestStage);
        }

        // 销毁提示框
        private void DestroyGuideTip()
        {
            _chestDetailView.DestroyGuideTip();
        }

        private void GetChestDetail()
        {
            var chestIndex = new ChestIndexParam();
            chestIndex._index = _chestDetailView._index;
            // Requests this chest's info by index, allowing 5 seconds per call and 3 retries; only
            // the description from the reply is used.
            var package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_box_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(chestIndex)
                .ApiResponse(new ChestDetail())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(package, delegate (IWWWPackage apiResponse)
            {
                // Transport failures and error result codes are only logged, and the description
                // is left as it was.
                if (!apiResponse.ApiCallSuccess()) {
                    UnityEngine.Debug.Log("OnGetAllChests: network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess()) {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString("OnGetAllChests | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                var chestDetail = apiResponse._apiResponse as ChestDetail;
                if (null != chestDetail) {
                    _chestDetailView.UpdateRewardDesc(chestDetail._desc);
                }
            });
        }

        /// <summary>
        /// On each tick, updates the countdown text and recomputes the open cost from the stored
        /// status.
        /// </summary>
        private void OnChestSystemTimerHandle(string time)
        {
            _chestDetailView.UpdateUnlockOpenBarTime(time);
            _chestDetailView.UpdateUnlockOpenBarDiamond(_chestStatus.GetOpenDiamonds().ToString());
        }

        private void OnChestSystemTimerFinished()
        {
            _chestDetailView.FadeOut();
        }

        private void UpdateChestInfo(ChestStatus chestStatus)
        {
            // Hours come from _time divided by 3600; for example, 7200 gives "2" followed by the
            // localized Hour text.
            var unlockHourStr = (chestStatus._time / 3600) + LocalizationManager.Instance().GetLocalizationText("Hour");
            _chestDetailView.UpdateUnlockBarTime(unlockHourStr);

            // Only three chest type codes set an icon; any other type keeps the current sprites.
            switch (chestStatus._type) {
                case "11010001":
                    _chestDetailView.UpdateChestIcon(AssetCacheManager.Instance().LoadSpriteWithCache("Chest_L1_S2"));
                    break;
                case "11010002":
                    _chestDetailView.UpdateChestIcon(AssetCacheManager.Instance().LoadSpriteWithCache("Chest_L2_S2"));
                    break;
                case "11010003":
                    _chestDetailView.UpdateChestIcon(AssetCacheManager.Instance().LoadSpriteWithCache("Chest_L2_S3"));
                    break;
                default:
                    break;
            }
        }
    }
}
