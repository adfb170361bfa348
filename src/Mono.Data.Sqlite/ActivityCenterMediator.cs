/*
 * Runs the activity-center screen by turning dispatcher events into activity API requests and
 * applying the typed replies to the injected view. The replies are also cached per label in the
 * shared ActivityCenterModel singleton. Most loaders show the view's loading state and disable the
 * right-side buttons, then build a request carrying the user token. Their callback restores the
 * view, hands network failures to NetFailedHandle, logs result failures, and then applies the
 * response. Detail loaders first render whatever the model already holds for a label, and only
 * cache and display a reply whose requestLabelId still matches the view's current label. Reward
 * claims change the view's local data and red-point state in place instead of reloading.
 */
using System;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class ActivityCenterMediator : NetworkMediator
    {
        /// <summary>
        /// Injected view that every handler reads and writes, including its _labelId, _curType and
        /// activity list fields, so all UI state lives here rather than in the mediator.
        /// </summary>
        [Inject] public ActivityCenterView _actView { get; set; }

        /// <summary>
        /// The view is bound before the base registration runs, and the view's Init is called only
        /// after the base registration has finished.
        /// </summary>
        public override void OnRegister()
        {
            this.InitBindView(this._actView);
            base.OnRegister();
            this._actView.Init();
        }

        /// <summary>
        /// Each registration receives the same toAdd flag, so one method both adds and removes
        /// every listener; an event added here is removed by the same call with false, and a new
        /// event only needs one entry to get both.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // The two left-bar requests hit different endpoints but share
            // ActivityLeftBarDataResponse; only the game-show reply is retagged before it reaches
            // the view.
            dispatcher.UpdateListener(toAdd, "RequestLeftBarData", OnLoadLeftActivityBar);
            dispatcher.UpdateListener(toAdd, "RequestLeftBigShowData", OnLoadGameShowBar);

            dispatcher.UpdateListener(toAdd, "LoadChoiceActivity", OnLoadChoiceActivity);
            dispatcher.UpdateListener(toAdd, "LoadBigShowActivity", OnLoadBigShowActivity);
            dispatcher.UpdateListener(toAdd, "LoadPlayCardActivity", OnLoadPlayCardActivity);
            dispatcher.UpdateListener(toAdd, "LoadRankActivity", OnLoadRankActivity);
            dispatcher.UpdateListener(toAdd, "GetIntegralHelpData", OnShowIntegralHelpWindow);
            dispatcher.UpdateListener(toAdd, "RequestGetAwardData", OnApplyPlayAward);
            dispatcher.UpdateListener(toAdd, "SkipActivityLabel", OnSkipLabel);

            // OnRefreshAllRedPoint, and OnHideAllPage below, take no event argument, so whatever
            // data is dispatched with these events is ignored.
            dispatcher.UpdateListener(toAdd, "GetAllActivityRewards", OnRefreshAllRedPoint);
            dispatcher.UpdateListener(toAdd, "GetNoticeRewards", OnGetNoticeRewards);

            dispatcher.UpdateListener(toAdd, "HideAllPage", OnHideAllPage);
        }

        /// <summary>
        /// Both fade handlers only log; nothing is loaded or cleared when the view fades in or out.
        /// </summary>
        protected override void OnViewFadeIn(IEvent evt)
        {
            Debug.LogFormat("ActivityCenterMediator OnViewFadeIn");
        }

        protected override void OnViewFadeOut(IEvent evt)
        {
            Debug.LogFormat("ActivityCenterMediator OnViewFadeOut");
        }

        /// <summary>
        /// evt.data must hold a boxed int label id; a null event or null data returns silently, and
        /// any other boxed type makes the cast throw InvalidCastException.
        /// </summary>
        private void OnLoadLeftActivityBar(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            // The loading indicator and disabled buttons set here are undone at the top of the
            // callback, before any success check, so no failure path leaves the buttons disabled.
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            // The request times out after 5 and is built with 3 retries; the reply is parsed into
            // the ActivityLeftBarDataResponse instance passed here.
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activities_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ActivityLeftBarDataResponse())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _actView.HideDataLoading(false);
                _actView.SetRightViewBtnEnble(true);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadLeftBar: network failed");
                    // On a failed call, NetFailedHandle receives the same request object and an
                    // action that re-shows the loading indicator, and this callback stops without
                    // touching the left bar.
                    NetFailedHandle(apiRequest, () =>
                    {
                        _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                // The reply is checked twice: first whether the call succeeded, then its result
                // code. A result failure only logs the code and is not handed to NetFailedHandle.
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnLoadLeftBar | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                // The `as` cast yields null when the parsed object is not an
                // ActivityLeftBarDataResponse, which the next check turns into a logged return.
                var response = apiResponse._apiResponse as ActivityLeftBarDataResponse;
                if (response == null)
                {
                    Debug.Log("OnLoadLeftBar: param is null");
                    return;
                }

                // The label id from the event is passed through, so the view can select that label
                // in the refreshed bar.
                _actView.SetLeftBar(ActivityCenterView.ActType.Activity, response._activityLeftBarDataList, labelId);
            });
        }

        /// <summary>
        /// Follows the same request and failure path as OnLoadLeftActivityBar against
        /// get_game_show_info. The reply is either shown as the left bar or used only for top-tab
        /// red points, depending on the view's current type.
        /// </summary>
        private void OnLoadGameShowBar(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_game_show_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ActivityLeftBarDataResponse())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _actView.HideDataLoading(false);
                _actView.SetRightViewBtnEnble(true);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadLeftBar: network failed");
                    NetFailedHandle(apiRequest, () =>
                    {
                        _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnLoadLeftBar | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                var response = apiResponse._apiResponse as ActivityLeftBarDataResponse;
                if (response == null)
                {
                    Debug.Log("OnLoadLeftBar: param is null");
                    return;
                }
                // Every entry is retagged as Show before use, because the shared response type
                // does not say which endpoint produced it.
                for (int i = 0; i < response._activityLeftBarDataList.Count; i++)
                {
                    response._activityLeftBarDataList[i].leftBarType = EActivityLeftBarID.Show;
                }
                // The list replaces the left bar only while the view is on the Notice type. On any
                // other type, such as Activity, the same list only refreshes the top-tab red
                // points.
                if (_actView._curType == ActivityCenterView.ActType.Notice)
                {
                    _actView.SetLeftBar(ActivityCenterView.ActType.Notice, response._activityLeftBarDataList, labelId);
                }
                else
                {
                    _actView.RefreshTopTabRedPoint(response._activityLeftBarDataList);
                }
            });
        }

        /// <summary>
        /// Fetches the red-point count and writes it into the ActivityRedPointModel singleton. It
        /// shows no loading state, and failures are only logged with no retry handler. It also runs
        /// after each successfully parsed big-show reply.
        /// </summary>
        private void OnRefreshAllRedPoint()
        {
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_room_activities_red_count")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new AKGetActivityRedPointCountResp())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            // The request is built in any case, but it is sent only while this GameObject is
            // active in the hierarchy; otherwise the method does nothing.
            if (gameObject.activeInHierarchy == true)
            {
                WWWApiCall(apiRequest, (apiResponse) =>
                {
                    if (!apiResponse.ApiCallSuccess())
                    {
                        Debug.Log("OnRefreshAllRedPoint: network failed");
                        return;
                    }
                    if (!apiResponse.ApiResultSuccess())
                    {
                        Debug.LogError(StringBuilderHelper.GetPathString("OnRefreshAllRedPoint | request failed ! Code:", apiResponse.ApiResultCode()));
                        return;
                    }
                    var response = apiResponse._apiResponse as AKGetActivityRedPointCountResp;
                    if (response == null)
                    {
                        Debug.Log("OnRefreshAllRedPoint: param is null");
                        return;
                    }
                    // Only the model's field is set here; nothing in this method redraws the view.
                    ActivityRedPointModel.Instance().redPointCount = response.m_redPointCount;
                });
            }
        }

        /// <summary>
        /// evt.data must be an ActivityBigShowData, because its activityId is read straight away to
        /// fill the ActivityId parameter.
        /// </summary>
        private void OnGetNoticeRewards(IEvent evt)
        {
            var param = evt.data as ActivityBigShowData;
            var activityId = new ActivityId();
            activityId._activityId = param.activityId;
            // No response type is set and the timeout is 20 with no retry count, so only the call
            // and result flags of the reply are used.
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_reward_of_show")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(activityId)
                .CallTimeout(20)
                .Build();

            if (gameObject.activeInHierarchy == true)
            {
                WWWApiCall(apiRequest, (apiResponse) =>
                {
                    if (!apiResponse.ApiCallSuccess())
                    {
                        Debug.Log("OnRefreshAllRedPoint: network failed");
                        return;
                    }
                    // On success, the rewards shown come from the event's own awardInfoList and
                    // not from the reply, so the window lists what the client already held for
                    // that activity.
                    if (apiResponse.ApiResultSuccess())
                    {
                        ShowAwardView(param.awardInfoList);
                    }
                    else
                    {
                        Debug.LogError(StringBuilderHelper.GetPathString("OnRefreshAllRedPoint | request failed ! Code:", apiResponse.ApiResultCode()));
                    }
                });
            }
        }

        private void OnHideAllPage()
        {
            // Delegates wholly to the view; this handler adds no state of its own.
            _actView.HideAllPage();
        }

        /// <summary>
        /// Switches the page and renders the cached choice data at once, then requests from the
        /// server only if the label is not yet marked as requested.
        /// </summary>
        private void OnLoadChoiceActivity(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            _actView.SwithActivityPage(EActivityLeftBarID.Choice, labelId);
            _actView.SetChoiceActivityList(ActivityCenterModel.Instance.GetActivityChoice(labelId));

            // A label is marked as requested only after a matching reply is stored. Example: the
            // user opens label 3 and moves to label 5 before 3's reply arrives; 3 is not marked,
            // so reopening 3 fetches it again.
            if (ActivityCenterModel.Instance.IsRequestedLabel(labelId))
            {
                return;
            }
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            var param = new ActivityLabelId();
            param._labelId = labelId.ToString();
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_detail_of_sift")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new ActivityChoiceDataResponse())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            if (gameObject.activeInHierarchy == false)
                return;
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                // The indicator is cleared only if the user is still on this request's label.
                // Example: label 3 is requested, the user switches to 5, and 3's reply arrives;
                // _labelId is 5, so 5's pending request keeps its indicator.
                if (_actView._labelId == labelId)
                {
                    _actView.HideDataLoading(false);
                    _actView.SetRightViewBtnEnble(true);
                }
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadChoiceActivity: network failed");
                    NetFailedHandle(apiRequest, () =>
                    {
                        _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnLoadChoiceActivity | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                var response = apiResponse._apiResponse as ActivityChoiceDataResponse;
                if (response == null)
                {
                    Debug.Log("OnLoadChoiceActivity: param is null");
                    return;
                }
                //Check Current Data
                if (_actView._labelId == response.requestLabelId)
                {
                    ActivityCenterModel.Instance.AddRequestedLabel(response.requestLabelId);
                    ActivityCenterModel.Instance.SetActivityChoice(response.requestLabelId, response.choiceData);
                    _actView.SetChoiceActivityList(response.choiceData);
                }
            });
        }

        /// <summary>
        /// Follows the same cache-first path as OnLoadChoiceActivity, using
        /// get_activity_detail_of_show. The parsed ActivityBigShowData object itself is the cached
        /// and displayed value.
        /// </summary>
        private void OnLoadBigShowActivity(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            _actView.SwithActivityPage(EActivityLeftBarID.Show, labelId);
            _actView.SetBigShowActivityList(ActivityCenterModel.Instance.GetActivityShow(labelId));

            if (ActivityCenterModel.Instance.IsRequestedLabel(labelId))
            {
                return;
            }
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            var param = new ActivityLabelId();
            param._labelId = labelId.ToString();

            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_detail_of_show")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new ActivityBigShowData())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            if (gameObject.activeInHierarchy == false)
                return;
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (_actView._labelId == labelId)
                {
                    _actView.HideDataLoading(false);
                    _actView.SetRightViewBtnEnble(true);
                }
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadBigShowActivity: network failed");
                    NetFailedHandle(apiRequest, () =>
                    {
                        _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnLoadBigShowActivity | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                var response = apiResponse._apiResponse as ActivityBigShowData;
                if (response == null)
                {
                    Debug.Log("OnLoadBigShowActivity: param is null");
                    return;
                }
                //Check Current Data
                if (_actView._labelId == response.requestLabelId)
                {
                    ActivityCenterModel.Instance.AddRequestedLabel(response.requestLabelId);
                    // The whole response object is stored, so the model and the view hold the same
                    // ActivityBigShowData instance.
                    ActivityCenterModel.Instance.SetActivityShow(response.requestLabelId, response);
                    _actView.SetBigShowActivityList(response);
                }
                // The red-point refresh runs after every successfully parsed reply, whether or not
                // its label still matched the view.
                OnRefreshAllRedPoint();
            });
        }

        /// <summary>
        /// Unlike the choice and show loaders, this one does not consult IsRequestedLabel. Cached
        /// play data is rendered first, and then a request is always sent and its reply replaces
        /// the cached data.
        /// </summary>
        private void OnLoadPlayCardActivity(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            _actView.SwithActivityPage(EActivityLeftBarID.Play, labelId);
            // The play list setter also takes the label id, unlike the choice and show setters.
            _actView.SetPlayActivityList(ActivityCenterModel.Instance.GetActivityPlay(labelId),labelId);

            #region Remove Request
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            var param = new ActivityLabelId();
            param._labelId = labelId.ToString();

            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_detail_of_game")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new ActivityPlayDataResponse())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            if (gameObject.activeInHierarchy == false)
                return;
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (_actView._labelId == labelId)
                {
                    _actView.HideDataLoading(false);
                    _actView.SetRightViewBtnEnble(true);
                }
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadPlayCardActivity: network failed");
                    NetFailedHandle(apiRequest, () =>
                    {
                        _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnLoadPlayCardActivity | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                var response = apiResponse._apiResponse as ActivityPlayDataResponse;
                if (response == null)
                {
                    Debug.Log("OnLoadPlayCardActivity: param is null");
                    return;
                }
                //Check Current Data
                if (_actView._labelId == response.requestLabelId)
                {
                    ActivityCenterModel.Instance.AddRequestedLabel(response.requestLabelId);
                    ActivityCenterModel.Instance.SetActivityPlay(response.requestLabelId, response.playDatas);
                    // The captured labelId equals requestLabelId here, because both were just
                    // compared against the view's current label.
                    _actView.SetPlayActivityList(response.playDatas, labelId);
                }
            });
            #endregion
        }

        /// <summary>
        /// Like the play loader, this one always sends a request after rendering cached rank data
        /// for the label.
        /// </summary>
        private void OnLoadRankActivity(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            _actView.SwithActivityPage(EActivityLeftBarID.Rank, labelId);
            _actView.SetRankActivityList(ActivityCenterModel.Instance.GetActivityRank(labelId));

            #region Remove Request
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            var param = new ActivityLabelId();
            param._labelId = labelId.ToString();

            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_detail_of_rank")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new ActivityRankViewData())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            if (gameObject.activeInHierarchy == false)
                return;
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (_actView._labelId == labelId)
                {
                    _actView.HideDataLoading(false);
                    _actView.SetRightViewBtnEnble(true);
                }
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadRankActivity: network failed");
                    NetFailedHandle(apiRequest, () =>
                    {
                        _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("OnLoadRankActivity | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                ActivityRankViewData response = apiResponse._apiResponse as ActivityRankViewData;
                if (response == null)
                {
                    Debug.Log("OnLoadRankActivity: param is null");
                    return;
                }
                //Check Current Data
                if (_actView._labelId == response.requestLabelId)
                {
                    // The label id is stamped onto the reply as a string before caching, so the
                    // cached rank data carries its own label.
                    response.labelId = labelId.ToString();
                    ActivityCenterModel.Instance.AddRequestedLabel(response.requestLabelId);
                    ActivityCenterModel.Instance.SetActivityRank(response.requestLabelId, response);
                    _actView.SetRankActivityList(response);
                }
            });
            #endregion
        }

        /// <summary>
        /// Forwards the integral list from the rank list's current data as SetIntegralHelpData; it
        /// relies on rankActivityList already holding data from a rank load.
        /// </summary>
        private void OnShowIntegralHelpWindow()
        {
            dispatcher.Dispatch("SetIntegralHelpData", _actView.rankActivityList.GetData().rankViewIntegralList);
        }

        /// <summary>
        /// evt.data must be an ActivityPlayTaskAward. Its ids and reward list are copied into
        /// locals before the async call, so the deferred handler works on the values of this
        /// request.
        /// </summary>
        private void OnApplyPlayAward(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            ActivityPlayTaskAward param = evt.data as ActivityPlayTaskAward;
            ActivityAwardParam activityAwardParam = new ActivityAwardParam();
            activityAwardParam.activityId = param.activityId;
            activityAwardParam.stageId = param.stageId;
            string strActId = param.activityId;
            string strStageId = param.stageId;
            List<RewardData> taskRewards = param.taskRewards;
            _actView.ShowDataLoading(false, Vector3.zero, 0.5f);
            _actView.SetRightViewBtnEnble(false);
            var apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_all_reward_of_game")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(activityAwardParam)
                .CallTimeout(20)
                .Build();

            WWWApiCall(apiRequest, (apiResponse) =>
            {
                // Handling of the reply is deferred through DelayInvoke, under the key
                // "OnGetPlayAwardResp", by 0.1.
                DelayInvoke("OnGetPlayAwardResp",()=> {
                    OnPlayAwardResp(apiResponse, strActId, strStageId, param.labelId, taskRewards);
                }, 0.1f);
            });
        }

        /// <summary>
        /// Restores the view first. A network failure dispatches StartManualConnect instead of
        /// using NetFailedHandle, so the claim is not re-sent automatically.
        /// </summary>
        private void OnPlayAwardResp(IWWWPackage apiResponse, string actId, string stageId, int labelId, List<RewardData> taskRewards)
        {
            _actView.HideDataLoading(false);
            _actView.SetRightViewBtnEnble(true);
            if (apiResponse.ApiCallSuccess() == false)
            {
                Debug.Log("OnApplyPlayAward: network failed");
                dispatcher.Dispatch("StartManualConnect");
                return;
            }
            if (apiResponse.ApiResultSuccess() == false)
            {
                Debug.LogErrorFormat("OnApplyPlayAward | request failed ! Code: {0}", apiResponse.ApiResultCode());
                // Result code "1905" shows a middle common tip using the "AlreadyReward" localized
                // text and then runs the same local updates as a success. Any other failure code
                // is only logged.
                string strCode = "1905";
                if (apiResponse.ApiResultCode().Equals(strCode))
                {
                    TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    param.Content = LocalizationManager.Instance().GetLocalizationText("AlreadyReward");
                    dispatcher.Dispatch("ShowCommonTip", param);
                    ShowAwardView(taskRewards);
                    SetPlayRewardData(actId);//现实区域数据不是最新，所以做本地改变
                    RefreshLeftBarData(labelId);
                    // TryParse leaves the out value at 0 when parsing fails, so an id such as
                    // "abc" reaches DeleteData as 0.
                    int actIdInt = 0;
                    int.TryParse(actId, out actIdInt);
                    int stageIdInt = 0;
                    int.TryParse(stageId, out stageIdInt);
                    VELLAVO.ApiModel.AkActivityTipsModel.Instance().DeleteData(actIdInt, stageIdInt);
                    dispatcher.Dispatch("ApplyActRedPointCount");
                }
                return;
            }

            // On success, the rewards displayed are the taskRewards sent with the request. The
            // play tasks, the left-bar red count and the tip data are then updated locally, and
            // ApplyActRedPointCount is dispatched so other listeners recount.
            ShowAwardView(taskRewards);
            SetPlayRewardData(actId);//现实区域数据不是最新，所以做本地改变
            RefreshLeftBarData(labelId);
            int actIdIntTemp = 0;
            int.TryParse(actId, out actIdIntTemp);
            int stageIdIntTemp = 0;
            int.TryParse(stageId, out stageIdIntTemp);
            VELLAVO.ApiModel.AkActivityTipsModel.Instance().DeleteData(actIdIntTemp, stageIdIntTemp);
            dispatcher.Dispatch("ApplyActRedPointCount");
        }

        /// <summary>
        /// Sets playRedCount to 0 on every left-bar entry whose labelId matches, including
        /// duplicates, and then asks the view to redraw its play red points from that data.
        /// </summary>
        private void RefreshLeftBarData(int labelId)
        {
            List<ActivityLeftBarListData> leftBarList = _actView.GetLeftBarData();
            for (int i = 0; i < leftBarList.Count; i++)
            {
                ActivityLeftBarListData artltybarData = leftBarList[i];
                if (artltybarData.labelId == labelId)
                {
                    artltybarData.playRedCount = 0;
                }
            }
            _actView.RefreshPlayRedPoint();
        }

        /// <summary>
        /// A null or empty list returns without dispatching anything. Otherwise each RewardData is
        /// copied field by field into a CommonRewardInfo, with roleCardType and matLevel cast to
        /// int, and the whole list is dispatched once as ShowReceiveRewardView.
        /// </summary>
        private void ShowAwardView(List<RewardData> pRewards)
        {
            if (pRewards == null || pRewards.Count <= 0)
            {
                return;
            }
            List<CommonRewardInfo> rewards = new List<CommonRewardInfo>();
            foreach (RewardData itemReward in pRewards)
            {
                CommonRewardInfo commonRewardInfo = new CommonRewardInfo();
                commonRewardInfo.m_type = itemReward.type;
                commonRewardInfo.count = itemReward.count;
                commonRewardInfo.roleCardType = (int)itemReward.roleCardType;
                commonRewardInfo.roleCardTime = itemReward.roleCardTime;
                commonRewardInfo.roleCardRound = itemReward.roleCardRound;
                commonRewardInfo.m_matLevel = (int)itemReward.matLevel;
                commonRewardInfo.m_desc = itemReward.name;
                commonRewardInfo.m_url = itemReward.url;

                rewards.Add(commonRewardInfo);
            }
            CommonRewardWindow param = new CommonRewardWindow();
            param.m_rewardList = rewards;
            dispatcher.Dispatch("ShowReceiveRewardView", param);
        }

        /// <summary>
        /// A null or empty id does nothing. For every play whose activityId equals the id, each
        /// task at taskStage 1 moves to 2 and the play is flagged isRefresh; tasks at other stages
        /// are left as they are. Example: stages 1, 0 and 1 become 2, 0 and 2.
        /// </summary>
        public void SetPlayRewardData(string activityId)
        {
            if (string.IsNullOrEmpty(activityId))
                return;
            foreach (ActivityPlayData play in _actView._playActivityList._playActivityDataList)
            {
                if (activityId == play.activityId)
                {
                    foreach (ActivityPlayTaskData task in play.taskList)
                    {
                        if (task.taskStage == 1)
                        {
                            task.taskStage = 2;
                            play.isRefresh = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// evt.data must be a boxed int label id, which is passed unchanged to the view's
        /// SkipActivityLabel; a null event or null data returns silently.
        /// </summary>
        private void OnSkipLabel(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            int labelId = (int)evt.data;
            _actView.SkipActivityLabel(labelId);
        }
    }
}
