/*
 * Mediates the game record view: on register it binds and initializes the view, and on each
 * fade-in it requests the record list from the server with a loading indicator, a 5 second timeout
 * and 3 retries. A network failure hides the loading indicator and goes to NetFailedHandle with a
 * callback that shows it again; a failure result code is only logged; a successful reply of the
 * expected type passes its records to the view.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class GameRecordMediator : NetworkMediator
    {
        [Inject]
        public GameRecordView _gameRecordView { get; set; }

        public override void OnRegister()
        {
            InitBindView(_gameRecordView);

            base.OnRegister();

            _gameRecordView.Init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
        }

        /// <summary>
        /// 当视图淡入
        /// </summary>
        /// <param name="evt"></param>
        protected override void OnViewFadeIn(IEvent evt)
        {
            // Fetching on every fade-in means the list is reloaded each time the view is shown.
            base.OnViewFadeIn(evt);

            //发送请求记录请求
            GetGameRecord();
        }

        /// <summary>
        /// 获取游戏记录
        /// </summary>
        private void GetGameRecord()
        {
            //显示Loading
            ShowDataLoading();

            var request = ApiPackage.Builder()
                   .Url(WWWManager.Instance().GetApiHost())
                   .ApiModule("user.direct")
                   .ApiRoute("baseinfo")
                   .ApiName("game_record_list")
                   .ApiToken(AccountManager.Instance().GetUserToken())
                   .ApiResponse(new GameRecordResponse())
                   .CallTimeout(5f)
                   .RetryTimes(3)
                   .Build();

            WWWApiCall(request, (apiResponse) =>
            {
                // The loading indicator is hidden before any result check, so every reply path
                // removes it.
                _gameRecordView.HideDataLoading(false);

                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("GetGameRecord: network failed");
                    NetFailedHandle(request, () =>
                    {
                        ShowDataLoading();
                    });
                    return;
                }

                // A failure code is only logged and the view keeps whatever it showed before.
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString("GetGameRecord | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }

                // If the reply is not a GameRecordResponse the cast gives null and the view is
                // left unchanged.
                var response = apiResponse._apiResponse as GameRecordResponse;
                if (response != null)
                {
                    _gameRecordView.RefreshView(response._gameRecords);
                }
            });
        }

        /// <summary>
        /// 显示Loading界面
        /// </summary>
        void ShowDataLoading()
        {
            _gameRecordView.ShowDataLoading(false, _gameRecordView._loadingPosition, 0.5f);
        }
    }
}
