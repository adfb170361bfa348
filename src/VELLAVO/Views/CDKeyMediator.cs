/*
 * Redeems a CD key typed into CDKeyView against the server. OnRegister initialises the injected
 * view, and UpdateListener subscribes _requestExchange to the view's own dispatcher for its
 * RequestExchange event, so the view validates the code and this mediator makes the network call.
 * While the request is in flight the view's left button is disabled. The reply is handled through
 * DelayInvoke: it hides the loading state, then shows a reward window, shows a tip for a known
 * error code, or asks for a manual reconnect.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Views;
using UnityEngine;

namespace VELLAVO.Views
{
    public class CDKeyMediator : NetworkMediator
    {
        /// <summary>
        /// Must be injected before OnRegister runs, because every method here uses it directly.
        /// </summary>
        [Inject]
        public CDKeyView _cdkView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            _cdkView._init();
        } 

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // Subscribes on the view's dispatcher rather than the mediator's, because CDKeyView
            // dispatches RequestExchange on its own dispatcher. A toAdd of false removes the same
            // handler.
            _cdkView.dispatcher.UpdateListener(toAdd, CDKeyView.RequestExchange, _requestExchange);
        }

        private void _requestExchange(IEvent evt)
        {
            if (null == evt || null == evt.data)
            {
                Debug.LogError("CDKeyMediator._requestExchange param is null");
                return;
            }
            CDKeyRewardParam param = new CDKeyRewardParam();
            // The payload is the space-stripped, upper-cased code built by CDKeyView, so it is
            // sent here without further checks.
            param.cdkey = evt.data.ToString();
            _cdkView.ShowDataLoading(false);
            // Disabling the Button component stops its clicks from firing. It is turned back on
            // only after a call that itself succeeded, or when CDKeyView.FadeIn runs.
            _cdkView._leftBtn.enabled = false;
             IWWWPackage request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("use_cdkey")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new CDKeyRewardList())
                .CallTimeout(20f)
                .Build();

            WWWApiCall(request, (IWWWPackage apiResponse) =>
             {
                // The reply is handled under the key "CDKEY" after a 0.01 second delay, not
                // directly inside the callback.
                DelayInvoke("CDKEY", () =>
                 {
                     _cdkView.HideDataLoading();
                     // When ApiCallSuccess is false the handler stops here. It shows no tip,
                     // dispatches StartManualConnect and leaves the left button disabled.
                     if (!apiResponse.ApiCallSuccess())
                     {
                         dispatcher.Dispatch("StartManualConnect");
                         return;
                     }

                     _cdkView._leftBtn.enabled = true;
                     if (apiResponse.ApiResultSuccess())
                     {
                         CDKeyRewardList response = apiResponse._apiResponse as CDKeyRewardList;
                         if (response == null)
                         {
                             Debug.LogError("CDKeyMediator._requestExchange,responseParameter is null!");
                             return;
                         }
                         // The server's m_infolist becomes the reward list of a
                         // CommonRewardWindow, which is shown through ShowReceiveRewardView.
                         CommonRewardWindow data = new CommonRewardWindow();
                         data.m_rewardList = response.m_infolist;
                        dispatcher.Dispatch("ShowReceiveRewardView", data);

                     }
                     else
                     {
                         // Codes 822, 823 and 824 each show a localized tip and record a reason in
                         // NoviceGuideData. Codes 823 and 824 record the same ExchangeCodeError
                         // reason, and any other code shows no tip.
                         string errorCode = apiResponse.ApiResultCode();
                         if (errorCode.Equals("822"))
                         {//兑换次数已用完
                            _cdkView.ShowTips("CDKey_ExchangeTimesNotEnough");
                            NoviceGuideData.GetInstance()._settingGuideReason = SettingGuideReason.NoExchangeNum;
                        }
                         else if (errorCode.Equals("824"))
                         {//兑换码不正确
                             _cdkView.ShowTips("InputError");
                             NoviceGuideData.GetInstance()._settingGuideReason = SettingGuideReason.ExchangeCodeError;
                         }
                         else if (errorCode.Equals("823")) 
                         {//已经兑换过了
                             _cdkView.ShowTips("CDKey_AlreadyExchanged");
                             NoviceGuideData.GetInstance()._settingGuideReason = SettingGuideReason.ExchangeCodeError;
                         }

                     }
                 }, 0.01f);
             });
         }
    }
}
