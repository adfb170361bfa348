/*
 * Loads ranking data for ActivityRankList. On registration it initialises the view, then answers
 * each "LoadRankWindow" event by calling the activity rank API and handing a matching response to
 * SetRankData. A loading indicator is shown at the list's position while the call runs. When
 * disabled, it removes the cached response stored under the view's todayId.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class ActivityRankListMediator : NetworkMediator
    {
        [Inject]
        public ActivityRankList _rankView { get; set; }
        public override void OnRegister()
        {
            base.OnRegister();
            _rankView.Init();
        }

        private void OnDisable() {
            ActivityCenterModel.Instance.DeleteActivityRankData(_rankView.todayId);
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "LoadRankWindow", OnShowRankWindow);
        }

        private void OnShowRankWindow(IEvent evt)
        {
            // The indicator goes up before the event is checked and is hidden in the response
            // callback.
            _rankView.ShowDataLoading(false, _rankView.GetTabDetailsPosition(), 0.5f);

            if (evt == null || evt.data == null)
            {
                return;
            }

            ActivityRankRequest parameter = evt.data as ActivityRankRequest;


            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activities_rank_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new ActivityRankDataResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, delegate(IWWWPackage apiResponse)
            {
                _rankView.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnShowRankWindow: network failed");
                    // On a transport failure, NetFailedHandle gets a callback that shows the
                    // loading indicator again.
                    NetFailedHandle(apiRequest, delegate() {
                        _rankView.ShowDataLoading(false, _rankView.GetTabDetailsPosition(), 0.5f);
                    });
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnShowRankWindow | request failed ! Code:", apiResponse.ApiResultCode() }));
                    // A server-side error shows the empty state with the today tip, whichever tab
                    // was requested.
                    _rankView.ShowRankView(false, true);
                    return;
                }

                ActivityRankDataResponse data = apiResponse._apiResponse as ActivityRankDataResponse;


                if (data == null)
                {
                    Debug.Log("OnShowRankWindow: param is null");
                    return;
                }

                // The response is applied only if it echoes the label and time type this request
                // sent. SetLabelId wrote both as integer strings, so the parses succeed.
                if (int.Parse(parameter._labelId) == data.requestLabelId &&
                int.Parse(parameter._type) == data.timeType)
                {
                    _rankView.SetRankData(data);
                }
            });
        }
    }
}
