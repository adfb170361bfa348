/*
 * Connects the gift-pack detail view to server API calls through dispatcher events. To load a
 * pack, the view dispatches LoadGiftPackageDetailInfo; this mediator fetches the packet info and
 * passes the result to the view's SetDetailInfo. To buy a pack, RequestBuyGiftPackage posts the
 * purchase, and on success the view's SeparateShowRoleInfoView shows the newly owned roles one at
 * a time. Each role popup's two buttons come back here as SeparateShowRoleInfoSure, which moves on
 * to the next role, or RequestUseRole, which equips the role on the server and then moves on.
 * UpdateListener adds or removes all five handlers together.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using System;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using VELLAVO.Define;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    class RoleGiftPackDetailMediator : NetworkMediator
    {
        /// <summary>
        /// View bound by injection; every handler here drives it.
        /// </summary>
        [Inject]
        public RoleGiftPackDetailView _detailView { get; set; }

        /// <summary>
        /// The view is initialised once on registration, before any handler can touch its widgets.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            _detailView.Init();
        }

        /// <summary>
        /// toAdd true registers the handlers and false removes them; the base call keeps
        /// NetworkMediator's own listeners in step.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, CEvent.LoadGiftPackageDetailInfo, OnLoadGiftPackageDetailInfo);
            dispatcher.UpdateListener(toAdd, CEvent.ShowGiftPackageDetailInfo, OnShowGiftPackageDetailInfo);
            dispatcher.UpdateListener(toAdd, CEvent.RequestBuyGiftPackage, OnBuyGiftPackage);
            dispatcher.UpdateListener(toAdd, CEvent.RequestUseRole, OnReqestUseRole);
            dispatcher.UpdateListener(toAdd, CEvent.SeparateShowRoleInfoSure, OnSeparateShowRoleInfoSure);

        }

        /// <summary>
        /// evt.data is expected to be the GiftPackageInfo and is sent as the API parameter; the
        /// call times out after 5 s and retries up to 3 times.
        /// </summary>
        private void OnLoadGiftPackageDetailInfo(IEvent evt)
        {
            GiftPackageInfo data = evt.data as GiftPackageInfo;
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct")
                .ApiRoute("goods")
                .ApiName("get_goods_packet_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(data)
                .ApiResponse(new GiftPackageDetailInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();


            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                // On a transport failure the original request is passed to NetFailedHandle; server
                // error codes are only logged, so the view stays as FadeIn left it, with price "0"
                // and both lists hidden.
                if (!apiResponse.ApiCallSuccess())
                {
                    UnityEngine.Debug.Log("OnLoadGiftPackageDetailInfo: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }

                // Only a result code of "0" counts as success.
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString("OnLoadGiftPackageDetailInfo | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                UnityEngine.Debug.Log("request buy role success !");
                // The response is parsed into the GiftPackageDetailInfo given to ApiResponse; the
                // as-cast yields null if it is some other type.
                GiftPackageDetailInfo roleDetailInfo = apiResponse._apiResponse as GiftPackageDetailInfo;

                if (roleDetailInfo == null)
                {
                    UnityEngine.Debug.LogError("OnLoadGiftPackageDetailInfo | parse failed !");
                    return;
                }
                _detailView.SetDetailInfo(roleDetailInfo);
                UnityEngine.Debug.Log("parse buy role info success !");
            });
        }

        /// <summary>
        /// Shows detail data that was fetched elsewhere, with no network request.
        /// </summary>
        protected void OnShowGiftPackageDetailInfo(IEvent evt)
        {
            GiftPackageDetailInfo data = evt.data as GiftPackageDetailInfo;
            _detailView.SetDetailInfo(data);
        }

        /// <summary>
        /// The purchase request has a 20 s timeout and no typed response, so success is judged by
        /// the result code alone.
        /// </summary>
        protected void OnBuyGiftPackage(IEvent evt)
        {
            GiftPackageInfo data = evt.data as GiftPackageInfo;
            IWWWPackage package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("buy_goods_packet")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(data)
                .CallTimeout(20f)
                .Build();
            WWWApiCall(package, (IWWWPackage apiResponse) => 
            {
                // A network failure here dispatches StartManualConnect instead of going through
                // NetFailedHandle.
                if (!apiResponse.ApiCallSuccess())
                {
                    UnityEngine.Debug.Log("OnBuyGiftPackage: network failed");
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString("OnBuyGiftPackage | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                UnityEngine.Debug.Log("request buy role success !");
                UnityEngine.Debug.Log("parse GiftPackage role info success !");

                // Starts showing the pack's roles that were not owned before the purchase.
                _detailView.SeparateShowRoleInfoView();

               
            });
        }

        /// <summary>
        /// evt.data is the TFShopRoleInfo that the view set as the role popup's second-button
        /// parameter.
        /// </summary>
        private void OnReqestUseRole(IEvent evt)
        {
            TFShopRoleInfo data = evt.data as TFShopRoleInfo;
            RequestUseRole(data);
        }

        /// <summary>
        /// roleInfo must be non-null, because its RoleID is read at once. On success the hall is
        /// told to switch role, and then the next unowned role is shown.
        /// </summary>
        private void RequestUseRole(TFShopRoleInfo roleInfo)
        {
            TFBaseRoleRequestParameter para = new TFBaseRoleRequestParameter();
            para._roleID = roleInfo.RoleID;
            IWWWPackage package = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("use_role")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(para)
                .CallTimeout(20f)
                .Build();
            WWWApiCall(package, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    UnityEngine.Debug.Log("RequestUseRole: network failed");
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString("RoleGiftPackDetail RequestUseRole | request failed ! Code:", apiResponse.ApiResultCode()));
                    return;
                }
                UnityEngine.Debug.Log("request RequestUseRole success !");
                // HallChangeRole is dispatched before the next popup opens.
                dispatcher.Dispatch(CEvent.HallChangeRole, roleInfo);

                _detailView.SeparateShowRoleInfoView();
            });
        }

        /// <summary>
        /// Handles the popup's first button by moving on to the next unowned role without equipping
        /// this one.
        /// </summary>
        private void OnSeparateShowRoleInfoSure()
        {
            _detailView.SeparateShowRoleInfoView();
        }
        
    }
}
