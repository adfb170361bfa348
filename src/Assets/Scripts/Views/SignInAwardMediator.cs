/*
 * Drives the daily sign-in and lottery spin panel. It listens for dispatcher events, calls the
 * "freecoins" API endpoints, and stores the responses in the shared SignInAwardModel singleton
 * before pushing them into the injected view. When the panel opens, cached sign-in and spin data
 * are reused only if they were loaded on the same two-digit day of the month. The lottery record
 * is reused for one minute. Spin results update the cached coin count and spin info before the
 * view animates them, and failed results clear the cache and reload it from the server.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class SignInAwardMediator : NetworkMediator
    {
        /// <summary>
        /// Refresh interval for the lottery record, in milliseconds: 1 * 60 * 1000 = 60000, one
        /// minute. It is compared with timestamps computed as DateTime.Now.Ticks / 10000, because a
        /// tick is 100 ns and 10000 ticks make one millisecond.
        /// </summary>
        private long _lastLoadIntervalTime = 1 * 60 * 1000;

        [Inject]
        public SignInAwardView _signInAwardView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // The view is initialised once, when the mediator is registered.
            _signInAwardView.Init();
        }

        /// <summary>
        /// One method both adds and removes listeners, chosen by toAdd, so registration and removal
        /// stay symmetric. Only OnSignInMaskIsShow takes the IEvent argument; the other handlers
        /// take none.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "FadeInSignInView", OnFadeInSignInView);
            //拉取虚拟轮盘转动的奖励列表
            dispatcher.UpdateListener(toAdd, "LoadSignLotteryAward", OnLoadSpinAwardInfo);
            //拉取轮盘中奖数据  
            dispatcher.UpdateListener(toAdd, "LoadLotteryRecordInfo", OnLoadLotteryRecordInfo);
            //点击免费轮盘获取全部的奖励
            dispatcher.UpdateListener(toAdd, "ApplyFreeLotteryReward", OnApplyFreeLotteryReward);
            //消耗金币转动一次
            dispatcher.UpdateListener(toAdd, "ApplyChipSpinRewardOnce", OnApplyChipSpinOnce);
            //消耗金币转动多次
            dispatcher.UpdateListener(toAdd, "ApplyChipSpinRewardMultiTimes", OnApplyChipSpinMultiTimes);
            //点击其他位置时
            dispatcher.UpdateListener(toAdd, "SignInMaskIsShow", OnSignInMaskIsShow);
            //判断是否又角色奖励
            dispatcher.UpdateListener(toAdd, "IsHaveRoleAward", OnIsHaveRoleAward);
        }

        /// <summary>
        /// Runs when the panel fades in and decides, per section, whether to reuse cached model
        /// data or request it again. Staleness is checked by comparing DateTime.Now.Day formatted
        /// "D2" (for example "05") with the stored day string, so only the day of the month is
        /// compared.
        /// </summary>
        protected void OnFadeInSignInView()
        {
            //每日签到
            if (SignInAwardModel.Instance._signInDetailInfoResponse == null ||
                !SignInAwardModel.Instance._lastLoadDetailsInfoDay.Equals(System.DateTime.Now.Day.ToString("D2")) ||
                !SignInAwardModel.Instance.IsHaveSignInAward())
            {
                // Reached when no detail response is cached, when it was loaded on another day, or
                // when IsHaveSignInAward() is false. The request's callback refreshes the view and
                // may then claim the reward.
                OnLoadBaseSignInfo();
            }
            else
            {
                // The cached response is shown at once, without a network round trip, and the
                // pending reward is then claimed.
                _signInAwardView.RefreshSignInView(SignInAwardModel.Instance._signInDetailInfoResponse);
                if (SignInAwardModel.Instance.IsHaveSignInAward())
                {
                    OnApplySignInReward();//apply sign in reward.
                }
            }

            //轮盘抽奖
            if (SignInAwardModel.Instance._signInSpineInfoResponse == null ||
                !SignInAwardModel.Instance._lastLoadSpineInfoDay.Equals(System.DateTime.Now.Day.ToString("D2")))
            {
                OnLoadSpinAwardInfo();
            }
            else
            {
                UpdateSpinPanel(SignInAwardModel.Instance._signInSpineInfoResponse);
            }

            //turn table record
            if (SignInAwardModel.Instance._lotteryRecordResponse != null)
            {
                // A record loaded at time t milliseconds is reloaded once now exceeds t + 60000.
                // Within that window the cached record is shown.
                if (SignInAwardModel.Instance._lastLoadLotteryRecordTime + _lastLoadIntervalTime <
                    (DateTime.Now.Ticks / 10000))
                {
                    _signInAwardView.LoadRecordInfo();
                }
                else
                {
                    _signInAwardView.SetLotteryRecoredData(SignInAwardModel.Instance._lotteryRecordResponse);
                }
            }
            else
            {
                _signInAwardView.LoadRecordInfo();
            }

            // Spin button states are set only when spin info is cached and the spin panel reports
            // itself initialised. Otherwise UpdateSpinPanel does this after the spin info request
            // completes.
            _signInAwardView.SetCoins(SignInAwardModel.Instance._currentCoins);
            var spinInfo = SignInAwardModel.Instance._signInSpineInfoResponse;
            if (null != spinInfo && _signInAwardView.IsSpinPanelInited())
            {
                _signInAwardView.UpdateSpinBtnStatus(spinInfo._freeNum, spinInfo._onceSpinCost, spinInfo._multiSpinCost, spinInfo._multiSpinCount);
            }
        }

        /// <summary>
        /// Requests the sign-in details with a 5 s timeout and 3 retries. A transport failure goes
        /// to NetFailedHandle with no callback, and a non-"0" result code or a wrong response type
        /// is only logged. On success it stores the coins, the response and today's day string in
        /// the model, refreshes the view, and claims the reward when one is pending.
        /// </summary>
        protected void OnLoadBaseSignInfo()
        {
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_signin_reward_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new SignInDetailInfoResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest,
                apiResponse =>
                {
                    if (!apiResponse.ApiCallSuccess())
                    {
                        NetFailedHandle(apiRequest, null);
                        return;
                    };

                    if (!apiResponse.ApiResultCode().Equals("0"))
                    {
                        Debug.LogErrorFormat("OnLoadBaseSignInfo | request failed ! Code: {0}", apiResponse.ApiResultCode());
                        return;
                    };

                    var signInDetailInfoResponse = apiResponse._apiResponse as SignInDetailInfoResponse;
                    if (null == signInDetailInfoResponse)
                    {
                        Debug.LogError("OnLoadBaseSignInfo | parse data failed !");
                        return;
                    }
                    SignInAwardModel.Instance._currentCoins = signInDetailInfoResponse._coinsCount;
                    SignInAwardModel.Instance._signInDetailInfoResponse = signInDetailInfoResponse;
                    SignInAwardModel.Instance._lastLoadDetailsInfoDay = System.DateTime.Now.Day.ToString("D2");
                    _signInAwardView.RefreshSignInView(signInDetailInfoResponse);
                    if (SignInAwardModel.Instance.IsHaveSignInAward())
                    {
                        OnApplySignInReward();//apply sign in reward.
                    }
                });
        }

        /// <summary>
        /// Shows the loading state and blocks the other buttons while the spin info request is in
        /// flight. The callback undoes both before it inspects the result.
        /// </summary>
        protected void OnLoadSpinAwardInfo()
        {
            _signInAwardView.ShowDataLoading();
            _signInAwardView.ShowOtherBtnIsClick(false, false);
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_signin_spin_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new SignInSpineInfoResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest,
                apiResponse =>
                {
                    _signInAwardView.HideDataLoading();
                    _signInAwardView.ShowOtherBtnIsClick(true, false);
                    if (!apiResponse.ApiCallSuccess())
                    {
                        // The callback given to NetFailedHandle puts the loading state and the
                        // blocked buttons back, since they were cleared just above.
                        NetFailedHandle(apiRequest, () =>
                        {
                            _signInAwardView.ShowDataLoading();
                            _signInAwardView.ShowOtherBtnIsClick(false, false);
                        });
                        return;
                    };

                    if (!apiResponse.ApiResultCode().Equals("0"))
                    {
                        Debug.LogErrorFormat("OnLoadSpinAwardInfo | request failed ! Code:{0}", apiResponse.ApiResultCode());
                        return;
                    };

                    var spinInfoResponse = apiResponse._apiResponse as SignInSpineInfoResponse;
                    if (null == spinInfoResponse)
                    {
                        Debug.LogError("OnLoadSpinAwardInfo | parse data failed !");
                        return;
                    }
                    // Storing the day string lets OnFadeInSignInView reuse this response until the
                    // day of the month changes.
                    SignInAwardModel.Instance._signInSpineInfoResponse = spinInfoResponse;
                    SignInAwardModel.Instance._lastLoadSpineInfoDay = System.DateTime.Now.Day.ToString("D2");
                    UpdateSpinPanel(spinInfoResponse);
                });
        }

        /// <summary>
        /// Loads the lottery winning records. A transport failure returns silently, with nothing
        /// logged and no retry handler. On success the model gets the record and a millisecond
        /// timestamp that drives the one-minute reuse in OnFadeInSignInView.
        /// </summary>
        protected void OnLoadLotteryRecordInfo()
        {
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_signin_reward_record")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new LotteryCarouselRecordResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest,
                apiResponse =>
                {
                    if (!apiResponse.ApiCallSuccess())
                    {
                        return;
                    };

                    if (!apiResponse.ApiResultCode().Equals("0"))
                    {
                        Debug.LogErrorFormat("OnLoadLotteryRecordInfo | request failed ! Code:{0}", apiResponse.ApiResultCode());
                        return;
                    };

                    var lotteryRecordResponse = apiResponse._apiResponse as LotteryCarouselRecordResponse;
                    if (null == lotteryRecordResponse)
                    {
                        Debug.LogError("OnLoadLotteryRecordInfo | parse data failed !");
                        return;
                    }
                    SignInAwardModel.Instance._lotteryRecordResponse = lotteryRecordResponse;
                    SignInAwardModel.Instance._lastLoadLotteryRecordTime = (DateTime.Now.Ticks / 10000);
                    _signInAwardView.SetLotteryRecoredData(lotteryRecordResponse);
                });
        }

        /// <summary>
        /// Claims the daily sign-in reward with a 20 s timeout and no retry count. A transport
        /// failure dispatches "StartManualConnect". A non-"0" result code reloads the base sign-in
        /// info, so the view reflects the server's state.
        /// </summary>
        protected void OnApplySignInReward()
        {
            _signInAwardView.ShowDataLoading();
            _signInAwardView.ShowOtherBtnIsClick(false, false);
            Debug.Log("OnApplySignInReward");
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_signin_reward")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new SignInRewardInfo())
                .CallTimeout(20f)
                .Build();

            WWWApiCall(apiRequest,
            apiResponse =>
            {
                _signInAwardView.HideDataLoading();
                _signInAwardView.ShowOtherBtnIsClick(true, false);
                if (!apiResponse.ApiCallSuccess())
                {
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                };

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnApplySignInReward | request failed ! Code:{0}", apiResponse.ApiResultCode());
                    OnLoadBaseSignInfo();
                    return;
                };

                var signInSpinRewardInfo = apiResponse._apiResponse as SignInRewardInfo;
                if (null == signInSpinRewardInfo)
                {
                    Debug.LogError("OnApplySignInReward | parse data failed !");
                    return;
                }

                //更新我的金币数量
                SignInAwardModel.Instance._currentCoins = signInSpinRewardInfo._currentCoins;
                // Clearing the cached detail response forces OnFadeInSignInView to request fresh
                // sign-in info the next time the panel opens.
                SignInAwardModel.Instance._signInDetailInfoResponse = null;
                //先播个动画
                PlaySignInAwardAnimation(signInSpinRewardInfo);
            });
        }

        /// <summary>
        /// Requests a free spin. Success is judged by ApiResultSuccess() rather than a "0" code
        /// check. On a failed result the cached spin info is dropped and reloaded, so the free
        /// count shown comes from the server again.
        /// </summary>
        void OnApplyFreeLotteryReward()
        {
            _signInAwardView.ShowDataLoading();
            _signInAwardView.ShowOtherBtnIsClick(false, true);
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("signin_free_spin")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new SignInFreeRewardResponse())
                .CallTimeout(20f)
                .Build();
            WWWApiCall(apiRequest,
            apiResponse =>
            {
                _signInAwardView.HideDataLoading();

                if (!apiResponse.ApiCallSuccess())
                {
                    _signInAwardView.ShowOtherBtnIsClick(true, true);
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                };

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("OnApplyFreeLotteryReward | request failed ! Code:{0}", apiResponse.ApiResultCode());
                    _signInAwardView.ShowOtherBtnIsClick(true, true);
                    SignInAwardModel.Instance._signInSpineInfoResponse = null;
                    OnLoadSpinAwardInfo();
                    return;
                };
                var signInFreeInfo = apiResponse._apiResponse as SignInFreeRewardResponse;
                if (null == signInFreeInfo)
                {
                    Debug.LogError("OnApplyFreeLotteryReward | parse data failed !");
                    _signInAwardView.ShowOtherBtnIsClick(true, true);
                    return;
                }

                //更新免费次数和金币数量
                var currentCoins = signInFreeInfo._currentCoins;
                // The stored coin count is replaced only by a positive value. A reply with 0 or
                // less coins keeps the previous model value.
                if (currentCoins > 0)
                {
                    SignInAwardModel.Instance._currentCoins = currentCoins;
                }
                // Writes into the cached spin response, so this relies on the spin info having
                // been loaded before a free spin was requested.
                SignInAwardModel.Instance._signInSpineInfoResponse._freeNum = signInFreeInfo._freeNum;
                SignInAwardModel.Instance._signInSpineInfoResponse._onceSpinCost = signInFreeInfo._onceSpinCost;
                //先播个动画
                _signInAwardView.PlayFreeSpinAnimation(signInFreeInfo);
            });
        }

        /// <summary>
        /// Spins once for coins. With 500 coins and a cost of 100, the spin is sent with
        /// coinsAfterCost = 400. With 80 coins, the not-enough-coins tip is shown and nothing is
        /// sent.
        /// </summary>
        void OnApplyChipSpinOnce()
        {
            var spineInfo = SignInAwardModel.Instance._signInSpineInfoResponse;
            if (null == spineInfo)
            {
                Debug.LogError("SignInAwardMediator | OnApplyChipSpinOnce failed. _signInAawardInfoResponse null");
                return;
            }

            //金币不够，弹出金币不足的弹框
            if (SignInAwardModel.Instance._currentCoins < spineInfo._onceSpinCost)
            {
                ShowNotEnoughBeanTips();
                return;
            }
            ApplyChipSpinReward(1, SignInAwardModel.Instance._currentCoins - spineInfo._onceSpinCost);
        }

        /// <summary>
        /// Spins _multiSpinCount times for the bundled _multiSpinCost. With a count of 10, a cost
        /// of 900 and 1000 coins, the spin is sent with coinsAfterCost = 100.
        /// </summary>
        void OnApplyChipSpinMultiTimes()
        {
            var spineInfo = SignInAwardModel.Instance._signInSpineInfoResponse;
            if (null == spineInfo)
            {
                Debug.LogError("SignInAwardMediator | OnApplyChipSpinMultiTimes failed. _signInAawardInfoResponse null");
                return;
            }
            //金币不够，弹出金币不足的弹框
            if (SignInAwardModel.Instance._currentCoins < spineInfo._multiSpinCost)
            {
                ShowNotEnoughBeanTips();
                return;
            }
            ApplyChipSpinReward(spineInfo._multiSpinCount, SignInAwardModel.Instance._currentCoins - spineInfo._multiSpinCost);
        }

        /// <summary>
        /// Sends the number of spins as _num. On a failed result both the sign-in and spin caches
        /// are cleared and reloaded, because the server's coin count and spin state may differ from
        /// the local ones.
        /// </summary>
        void ApplyChipSpinReward(int times, long coinsAfterCost)
        {
            var chipsParam = new SignInChipsNumParameter();
            chipsParam._num = times;
            _signInAwardView.ShowDataLoading();
            _signInAwardView.ShowOtherBtnIsClick(false, true);
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("signin_spin")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(chipsParam)
                .ApiResponse(new SignInChipsRewardResponse())
                .CallTimeout(20f).Build();
            WWWApiCall(apiRequest,
            apiResponse =>
            {
                _signInAwardView.HideDataLoading();

                if (!apiResponse.ApiCallSuccess())
                {
                    _signInAwardView.ShowOtherBtnIsClick(true, true);
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                };

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("ApplyChipSpinReward | request failed ! Code:" + apiResponse.ApiResultCode());
                    _signInAwardView.ShowOtherBtnIsClick(true, true);
                    SignInAwardModel.Instance._signInDetailInfoResponse = null;
                    OnLoadBaseSignInfo();
                    SignInAwardModel.Instance._signInSpineInfoResponse = null;
                    OnLoadSpinAwardInfo();
                    return;
                };

                var chipsReward = apiResponse._apiResponse as SignInChipsRewardResponse;
                if (null == chipsReward)
                {
                    Debug.LogError("ApplyChipSpinReward | parse data failed !");
                    _signInAwardView.ShowOtherBtnIsClick(true, true);
                    return;
                }
                // The view first shows the locally computed balance after the cost is paid. The
                // model, however, takes the server's _currentCoins, which already includes the
                // winnings, for later reads.
                _signInAwardView.SetCoins(coinsAfterCost);
                //更新我的金币数量 
                SignInAwardModel.Instance._currentCoins = chipsReward._currentCoins;
                SignInAwardModel.Instance._signInSpineInfoResponse._freeNum = chipsReward._freeNum;
                // The once-spin cost is taken from the reply's _oneFreeCoins field.
                SignInAwardModel.Instance._signInSpineInfoResponse._onceSpinCost = chipsReward._oneFreeCoins;
                //播个动画
                _signInAwardView.PlayCostSpinAnimation(chipsReward);

            });
        }

        /// <summary>
        /// A null event is ignored. The event data is unboxed with a direct cast, so anything other
        /// than a bool throws InvalidCastException.
        /// </summary>
        void OnSignInMaskIsShow(IEvent evt)
        {
            if (null == evt) { return; }
            bool isShow = (bool)evt.data;
            _signInAwardView.ShowOtherBtnIsClick(isShow, true);
        }

        void OnIsHaveRoleAward()
        {
            _signInAwardView.RoleRewardView();
        }


        /// <summary>
        /// A null spin response is skipped, so the view is never refreshed with missing data.
        /// </summary>
        private void UpdateSpinPanel(SignInSpineInfoResponse spinInfo)
        {
            if (null != spinInfo)
            {
                _signInAwardView.RefreshSpineView(spinInfo);
            }
        }

        /// <summary>
        /// Shows a middle common tip, with text from the "CoinsNotworthNotLottery" localization key
        /// and ShowTime set to 2, through the "ShowCommonTip" event.
        /// </summary>
        private void ShowNotEnoughBeanTips()
        {
            TipParamConfig tipConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            tipConfig.Content = LocalizationManager.Instance().GetLocalizationText("CoinsNotworthNotLottery");
            tipConfig.ShowTime = 2;
            dispatcher.Dispatch("ShowCommonTip", tipConfig);
        }

        /// <summary>
        /// Runs the reward sequence as a coroutine on this mediator, so it stops if the mediator's
        /// GameObject is disabled or destroyed.
        /// </summary>
        private void PlaySignInAwardAnimation(SignInRewardInfo rewardInfo)
        {
            StartCoroutine(SignInAwardAnimation_i(rewardInfo._rewardCoins, rewardInfo._currentCoins));
        }

        /// <summary>
        /// Stops any running sign-in animation, then waits until the view's enter animation ends or
        /// WaitTimeout(2) expires. After one more end of frame it plays the reward animation and
        /// waits for its task. Only then does it show the server's coin total, so the balance
        /// changes after the award is displayed.
        /// </summary>
        private IEnumerator SignInAwardAnimation_i(long rewardCoins, long curCoins)
        {
            _signInAwardView.StopSignInAnimation();

            CoroutineWaitStateTask waitAnimationEnd = CoroutineWaitStateTask.Create();
            waitAnimationEnd.SetStateCallback(
                (o) =>
                {
                    return !_signInAwardView.IsPlayingEnterAnimation();
                }
            ).WaitTimeout(2);

            yield return waitAnimationEnd;

            yield return Yielders.EndOfFrame;

            CoroutineSynTask coroutineSynTask = _signInAwardView.PlaySignInAnimation(rewardCoins);
            yield return coroutineSynTask;

            _signInAwardView.SetCoins(curCoins);
        }
    }
}
