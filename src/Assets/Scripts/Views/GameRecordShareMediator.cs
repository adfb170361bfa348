/*
 * Sends the save or share report to the server. The share view dispatches "GameRecordShareReport"
 * with a GameRecordShareParam. This mediator receives it and posts that parameter to the
 * record_share_report API with the user's token and a 20-second timeout. The response is only
 * checked for logging, so nothing on screen changes either way.
 */
using UnityEngine;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using strange.extensions.dispatcher.eventdispatcher.api;
using Facebook.Unity;

namespace VELLAVO.Views
{
    public class GameRecordShareMediator : NetworkMediator
    {
        [Inject]
        public GameRecordShareView _gameRecordShareView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // Wires the view's buttons once the base registration has run.
            _gameRecordShareView.Init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // Adds or removes the report handler together with the base listeners, depending on
            // toAdd.
            dispatcher.UpdateListener(toAdd, "GameRecordShareReport", this.ShareReport);
        }

        private void ShareReport(IEvent evt)
        {
            GameRecordShareParam data = evt.data as GameRecordShareParam;

            IWWWPackage package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("record_share_report")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(data)
                .CallTimeout(20f)
                .Build();

            // Network failure and a server error code are logged separately. A successful result
            // needs no further handling.
            base.WWWApiCall(package, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("ShareReport: network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] {
                        "ShareReport | request failed ! Code:",
                        apiResponse.ApiResultCode() }));
                    return;
                }
            });
        }
    }
}
