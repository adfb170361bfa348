/*
 * Links the AKCommonMenu view to the server and the rest of the game. On registration it sets up
 * the view, asks the server for the chest status and subscribes to events from the view, the
 * global dispatcher and two timer managers. Login-reward data arrives either from a server request
 * the view triggers or from a dispatched event, and both paths end in the same int overload, which
 * may start the countdown. Chest status lives in the shared ChestSystemModel singleton: the server
 * response and the timer finish write it, and the refresh handler reads it to pick the button
 * state.
 */
using strange.extensions.injector;
using System;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using strange.extensions.dispatcher.eventdispatcher.api;

using UnityEngine;


namespace VELLAVO.Views
{
    public class AKCommonMenuMediator : NetworkMediator
    {
        [Inject]
        public AKCommonMenu m_view { get; set; }

        public override void OnRegister()
        {
            // The view is set up before the chest request is sent because the response handler
            // updates the view's chest button.
            m_view.Init();
            GetChestSystemStatus();
            base.OnRegister();
        }

        /// <summary>
        /// The same method adds subscriptions when toAdd is true and removes them when it is false,
        /// so every listener added here is also removed on unregister.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            m_view.Dispatcher.UpdateListener(toAdd, "ApplyRefreshFreeAwardInfo", _onApplyRefreshFreeAwardInfo);

            // 刷新活动红点 
            dispatcher.UpdateListener(toAdd, "RefreshTableRedPointState", _onRefreshActRedPointState);
            // 刷新免费商城领取奖状态
            dispatcher.UpdateListener(toAdd, "RefreshLoginRewardGetState", _onRefreshLoginRewardGetState);

            dispatcher.UpdateListener(toAdd, "ShowRightMenuButtons", OnShowRightMenuButtons);

            // Chest
            dispatcher.UpdateListener(toAdd, "RefreshChestEnterButtonView", OnRefreshChestEnterButtonView);
            dispatcher.UpdateListener(toAdd, "PlayChestReactionAnim", OnPlayChestReactionAnim);

            // No tick handler is passed, so only the countdown finish reaches the view.
            LoginAwardTimerManager.Instance.UpdateListener(toAdd, null, m_view.FinishLoginRewardCountDownCallBack);

            ChestSystemTimerManager.Instance.UpdateListener(toAdd, OnChestSystemTimerHandle, OnChestSystemTimerFinished);
        }

        void OnShowRightMenuButtons()
        {
            m_view.ShowRightButtons();
            m_view.UpdateTaskBookAniState();
            // Showing the buttons reapplies the chest state stored in the model.
            OnRefreshChestEnterButtonView();
        }

        void _onApplyRefreshFreeAwardInfo()
        {
            // The call times out after 5 seconds, is retried up to 3 times, and its body is parsed
            // into a LoginAwardInfo.
            var package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_login_reward_time")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new LoginAwardInfo())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(package, (IWWWPackage apiResponse) =>
            {
                // A network failure returns silently, while a result code other than "0" is
                // logged.
                if (!apiResponse.ApiCallSuccess()) return; // call api fail

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("RequestLoginAwardInfo | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }

                var info = apiResponse._apiResponse as LoginAwardInfo;
                if (info == null)
                {
                    Debug.LogError("AKCommonMenu_onApplyRefreshFreeAwardInfo | parse data failed !");
                    return;
                }

                LoginAwardModel.Instance.SaveLoginAwardInfo(info);

                // The int overload is called directly, with no event raised.
                _onRefreshLoginRewardGetState(info.LeftCount, info.OutTime);

            });
        }

        void _onRefreshLoginRewardGetState(IEvent evt)
        {
            try
            {
                // Event data must be an object array of leftCount then outTime; with fewer than
                // two entries nothing happens.
                object[] args = evt.data as object[];
                if (args == null || args.Length < 2)
                    return;
                int leftCount = Convert.ToInt32(args[0]);
                // args[0] goes through Convert.ToInt32, so any numeric type works, but args[1] is
                // unboxed and must be a boxed int; otherwise the InvalidCastException is caught
                // and logged below.
                int outTime = (int)args[1];
                _onRefreshLoginRewardGetState(leftCount, outTime);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("AKCommonMenu | _onRefreshLoginRewardGetState failed. ex: {0}", ex);
            }
        }

        void _onRefreshLoginRewardGetState(int leftCount, int outTime)
        {
            // The flag is cleared on every call, but the countdown starts only when leftCount is
            // above zero; with leftCount 0 no timer is started.
            m_view.bCanGetloginReward = (false);

            if (leftCount > 0)
            {
                LoginAwardTimerManager.Instance.StartTimer(outTime);
            }

            m_view.UpdateTaskBookAniState();
        }

        void _onRefreshActRedPointState(IEvent evt)
        {
            // The data is unboxed straight to int, and a non-int payload throws here because this
            // handler has no catch.
            int state = (int)evt.data;
            m_view._actRedPointCount = (state);

            m_view.UpdateTaskBookAniState();
        }

        #region ChestSystem
        void GetChestSystemStatus()
        {
            // This call allows 20 seconds and sets no retry count.
            var package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_box_status")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ChestSystemStatus())
                .CallTimeout(20)
                .Build();

        WWWApiCall(package, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnGetChestSystemStatus: network failed");
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnGetChestSystemStatus | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }

                ChestSystemStatus info = apiResponse._apiResponse as ChestSystemStatus;
                if (info != null)
                {
                    // The model keeps this status, and OnRefreshChestEnterButtonView reads it back
                    // below.
                    ChestSystemModel.GetInstance()._chestEnterStatus = info._status;
                    ChestSystemModel.GetInstance()._time = info._time;

                    // Only Unlock starts the timer. Its ticks update the unlock time text and its
                    // finish switches the model to Open.
                    if (info._status == ChestStatusEnum.Unlock)
                    {
                        ChestSystemTimerManager.Instance.StartTimer();
                    }

                    OnRefreshChestEnterButtonView();
                }
            });
        }

        void OnPlayChestReactionAnim()
        {
            m_view._chestEnterButtonView.PlayReactionAnim();
        }

        void OnChestSystemTimerHandle(string time)
        {            
            m_view._chestEnterButtonView.UpdateUnlockTime(time);
        }

        void OnChestSystemTimerFinished()
        {
            // The model is set to Open so that later refreshes, such as from ShowRightMenuButtons,
            // keep showing the open state.
            ChestSystemModel.GetInstance()._chestEnterStatus = ChestStatusEnum.Open;
            m_view._chestEnterButtonView.ShowOpenStatus();
        }

        void OnRefreshChestEnterButtonView()
        {
            // A status other than Lock, Unlock or Open leaves the button as it is.
            switch (ChestSystemModel.GetInstance()._chestEnterStatus)
            {
                case ChestStatusEnum.Lock:
                    m_view._chestEnterButtonView.ShowCloseStatus();
                    break;
                case ChestStatusEnum.Unlock:
                    m_view._chestEnterButtonView.ShowUnlockStatus();
                    break;
                case ChestStatusEnum.Open:
                    m_view._chestEnterButtonView.ShowOpenStatus();
                    break;
            }
        }
        #endregion
    }
}
