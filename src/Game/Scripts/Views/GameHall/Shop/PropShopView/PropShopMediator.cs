/*
 * Connects the prop shop view to the backend for three features: capsule spins, theme scene
 * browsing with unlock and use, and diamond-to-coin exchange. Dispatcher events start HTTP calls
 * through WWWApiCall. Each response callback checks the network result, then the server result,
 * then casts the payload before it updates singleton models and the view. Some success events fan
 * out into further refresh events handled here, so one unlock can trigger three requests. The
 * _spining flag and the PaymentModel exchange-list cache are the state shared across calls, and
 * socket pushes update the displayed balances outside the HTTP flow.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using strange.extensions.mediation.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    /// <summary>
    /// WWWApiCall, NetFailedHandle, dispatcher and the UpdateListener override point are inherited
    /// members used throughout. Every handler below runs either from a dispatcher event or inside
    /// an asynchronous response callback.
    /// </summary>
    internal class PropShopMediator : NetworkMediator
    {
        /// <summary>
        /// Filled by injection before OnRegister runs, which is why OnRegister can call Init on it
        /// without a null check.
        /// </summary>
        [Inject]
        public PropShopView _propShopView {get;set;}

        /// <summary>
        /// Set to true just before a spin request is sent and cleared when its response arrives or
        /// the shop fades out. While it is true, further SpinEgg events are dropped, so only one
        /// spin request is in flight from this mediator.
        /// </summary>
        private bool _spining = false;

        public override void OnRegister()
        {
            base.OnRegister();
            this._propShopView.Init();
        }

        /// <summary>
        /// One method both adds and removes every subscription, so registration and teardown stay
        /// symmetric. The socket listeners sit on the SocketManger singleton rather than the local
        /// dispatcher, so they also have to be removed through the toAdd false call.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "PropShopFadeOut", OnPropShopFadeOut);
            dispatcher.UpdateListener(toAdd, "GetGashaponInfo", OnGetGashaponInfo);
            dispatcher.UpdateListener(toAdd, "SpinEgg", OnSpinEgg);
            dispatcher.UpdateListener(toAdd, "RequestThemeSceneInfo", OnRequestThemeSceneInfo);
            dispatcher.UpdateListener(toAdd, "ShowSceneExhibitionView", OnShowSceneExhibitionView);
            dispatcher.UpdateListener(toAdd, "HideSceneExhibitionView", OnHideSceneExhibitionView);
            dispatcher.UpdateListener(toAdd, "RequestUnlockScene", OnRequestUnlockScene);
            dispatcher.UpdateListener(toAdd, "RequestUseScene", OnRequestUseScene);
            dispatcher.UpdateListener(toAdd, "RequestUnlockSceneSuccess", OnRequestUnlockSceneSuccess);
            dispatcher.UpdateListener(toAdd, "RequestUseSceneSuccess", OnRequestUseSceneSuccess);
            dispatcher.UpdateListener(toAdd, "GetUsingSceneInPropShopView", OnGetUsingScene);
            dispatcher.UpdateListener(toAdd, "LoadExchangeLists", OnLoadDiamondExchangeList);
            dispatcher.UpdateListener(toAdd, "SeparateRequestExchangeCoins", OnStartToReqExchangeCoins);
            dispatcher.UpdateListener(toAdd, "RefreshNiudanRedPoint", OnRefreshNiudanRedPoint);
            dispatcher.UpdateListener(toAdd, "RefreshAllChipsAndDiamonds", OnRefreshAllChipsAndDiamonds);
            // Socket pushes carry new balances directly. The shop counters therefore change even
            // when no HTTP request from this mediator is involved.
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
        }

        /// <summary>
        /// Restores the view's current scene and releases the spin guard. A later spin is then
        /// accepted even if the previous response never arrived before the fade-out.
        /// </summary>
        private void OnPropShopFadeOut()
        {
            _propShopView.RevertCurScene();
            _spining = false;
        }

        private void OnGetGashaponInfo()
        {
            // The loading indicator is shown before the request, and the callback hides it first
            // thing, whatever the outcome.
            _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
            // Uses a short 5 second timeout with 3 retries, because this is a plain read that is
            // harmless to repeat.
            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct").ApiRoute("bag").ApiName("gashapon_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new NiudanInfoList()).CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                _propShopView.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    // The request is handed on together with an action that shows the loading
                    // indicator again, since it was just hidden above.
                    NetFailedHandle(apiRequest, () =>
                    {
                        _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
                    });
                    return;
                }

                // A server-side failure is only logged, so the egg list in the model and the view
                // keeps its previous contents.
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("OnGetGashaponInfo | request failed ! Code:" + apiResponse.ApiResultCode());
                    return;
                }

                NiudanInfoList resp = apiResponse._apiResponse as NiudanInfoList;
                if (resp != null)
                {
                    // The list goes onto the shared NiudanModel first. The free-time timer is then
                    // started, and the view is rebuilt from the same list object.
                    NiudanModel.Instance._niudanInfos = resp._eggInfos;
                    NiudanTimerManager.Instance().StartTimer();
                    _propShopView.RefreshEggView(resp._eggInfos);
                }
                
            });
        }
        
        /// <summary>
        /// Each spin goes through the guard flag, a single request, and then branching on the
        /// network result, the result code and the free-spin flag.
        /// </summary>
        private void OnSpinEgg(IEvent evt)
        {
            if (_spining)
            {
                return;
            }

            // The payload must be a NiudanSpinParam. Any other payload returns before the guard is
            // set, so it cannot lock out later spins.
            var p = evt.data as NiudanSpinParam;
            if (p == null)
            {
                return;
            }

            _spining = true;
            _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
            // Uses a 20 second timeout and no retry count, unlike the info loads, so a spin
            // request is not sent again automatically.
            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct").ApiRoute("bag").ApiName("gashapon_spin")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(p)
                .ApiResponse(new NiudanSpinResult()).CallTimeout(20).Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                // Cleared before any branching, so every response path, including failures, allows
                // the next spin.
                _spining = false;
                _propShopView.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    // A network failure here starts the manual reconnect flow instead of
                    // NetFailedHandle. The request is therefore not re-sent with the original
                    // parameters.
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("OnSpinEgg | request failed ! Code:" + apiResponse.ApiResultCode());
                    // Only two result codes get visible feedback. 1544 shows the localized
                    // AtRoomCanNotUseChip tip, 908 is handled below, and any other code is only
                    // logged.
                    if (apiResponse.ApiResultCode().Equals("1544"))
                    {
                        TipParamConfig toastParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        toastParam.Content = LocalizationManager.Instance().GetLocalizationText("AtRoomCanNotUseChip");
                        dispatcher.Dispatch("ShowCommonTip", toastParam);
                    }
                    else if (apiResponse.ApiResultCode().Equals("908"))
                    {
                        // For 908, the self base info is reloaded and the view is sent to its
                        // recharge path for the same capsule id that was spun.
                        dispatcher.Dispatch("LoadSelfBaseInfo");
                        _propShopView.GoRecharge(p._niudanId);
                    }
                    
                    return;
                }
                
                NiudanSpinResult resp = apiResponse._apiResponse as NiudanSpinResult;
                if (resp != null)
                {
                    // The view receives the capsule id together with the result so it can animate
                    // the matching machine.
                    _propShopView.SpinResponse(p._niudanId, resp);
                }

                // Runs only after a successful result code, and independently of whether the
                // payload cast worked. A free spin restarts that capsule's free-time countdown,
                // and the view then switches its label between free and price.
                if (p._isFree)
                {
                    NiudanTimerManager.Instance().ResetFreeTime(p._niudanId);
                    _propShopView.ShowFreeOrPrice(p._niudanId);
                }
                
            });
        }

        private void OnRefreshNiudanRedPoint()
        {
            _propShopView.RefreshNiudanRedPoint();
        }

        /// <summary>
        /// Loads the theme scene list. The callback hides the loading indicator, but this method
        /// does not show it itself.
        /// </summary>
        private void OnRequestThemeSceneInfo()
        {
            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule(ModuleConstant.BAG_MODULE).ApiRoute(RouteConstant.BAG_ROUTE).ApiName(NameConstant.THEME_SCENE_INFO)
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ThemeSceneListParameter()).CallTimeout(20).Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                _propShopView.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    // On network failure the request is handed to NetFailedHandle together with an
                    // action that shows the loading indicator again.
                    NetFailedHandle(apiRequest, () =>
                    {
                        _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("OnSpinEgg | request failed ! Code:" + apiResponse.ApiResultCode());
                    return;
                }
                ThemeSceneListParameter resp = apiResponse._apiResponse as ThemeSceneListParameter;
                if (resp == null) return;
                // The same list is stored in ThemeSceneInfoModel and passed to the view. Other
                // screens reading the model therefore see what the shop shows.
                ThemeSceneInfoModel.Instance.SetSceneList(resp.GetList());
                _propShopView.RefreshThemeSceneInfo(resp.GetList());
            }); 
        }



        /// <summary>
        /// Opens the exhibition view for one scene. A payload that is not a ThemeSceneInfo reaches
        /// the view as null, because the cast uses as.
        /// </summary>
        private void OnShowSceneExhibitionView(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            var data = evt.data as ThemeSceneInfo;
            _propShopView.SetSceneExhibitionView(true, data);
        }

        private void OnHideSceneExhibitionView()
        {
            _propShopView.SetSceneExhibitionView(false, null);
        }
        
        /// <summary>
        /// Unlocks a scene. The request declares no response type, so success is judged only by the
        /// network and result-code checks.
        /// </summary>
        private void OnRequestUnlockScene(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            
            var data = evt.data as UnlockSceneApiParameter;

            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct").ApiRoute("bag").ApiName("unlock_scene")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(data)
                .CallTimeout(20).Build();
            
            WWWApiCall(apiRequest, apiResponse =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    // As with spins, a network failure starts manual reconnect rather than
                    // retrying the request.
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("OnSpinEgg | request failed ! Code:" + apiResponse.ApiResultCode());
                    // Only result code 1544 shows a tip, the same localized text used by the spin
                    // path. Any other failure is only logged.
                    if (apiResponse.ApiResultCode().Equals("1544"))
                    {
                        TipParamConfig toastParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        toastParam.Content = LocalizationManager.Instance().GetLocalizationText("AtRoomCanNotUseChip");
                        dispatcher.Dispatch("ShowCommonTip", toastParam);
                    }
                    return;
                }
                Debug.Log("RequestUnlockSceneSuccess" );
                // Success is re-dispatched as an event that this mediator also handles, in
                // OnRequestUnlockSceneSuccess below.
                dispatcher.Dispatch("RequestUnlockSceneSuccess");
            }); 
        }

        /// <summary>
        /// Switches the active scene. It has a 5 second timeout with 3 retries, and it hides the
        /// loading indicator on every response.
        /// </summary>
        private void OnRequestUseScene(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }

            var data = evt.data as UseSceneApiParameter;

            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct").ApiRoute("bag").ApiName("use_scene")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(data)
                .CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                _propShopView.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
                    });
                 
                }
                else if(!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("OnSpinEgg | request failed ! Code:" + apiResponse.ApiResultCode());
                }
                else
                {
                    Debug.Log("RequestUseSceneSuccess");
                    // The event is picked up by OnRequestUseSceneSuccess, which refreshes the
                    // scene list and the active scene.
                    dispatcher.Dispatch("RequestUseSceneSuccess");
                }
            }); 
        }

        /// <summary>
        /// Closes the unlock view, then refetches both the scene list and the active scene, so the
        /// newly unlocked scene's state is reloaded from the server rather than patched locally. A
        /// success tip is shown last.
        /// </summary>
        private void OnRequestUnlockSceneSuccess()
        {
            dispatcher.Dispatch("HideSceneUnlockView");
            dispatcher.Dispatch("RequestThemeSceneInfo");
            dispatcher.Dispatch("GetUsingSceneInPropShopView");
            TipParamConfig toastParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            toastParam.Content = LocalizationManager.Instance().GetLocalizationText("UnlockSceneSuccessTip");
            dispatcher.Dispatch("ShowCommonTip", toastParam);
        }
        
        /// <summary>
        /// Same refresh chain as after an unlock, but without closing an unlock view, and with the
        /// use-success tip.
        /// </summary>
        private void OnRequestUseSceneSuccess()
        {
            dispatcher.Dispatch("RequestThemeSceneInfo");
            dispatcher.Dispatch("GetUsingSceneInPropShopView");
            TipParamConfig toastParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            toastParam.Content = LocalizationManager.Instance().GetLocalizationText("UseSceneSuccessTip");
            dispatcher.Dispatch("ShowCommonTip", toastParam);
        }

        /// <summary>
        /// Fetches the active scene. A network failure returns silently, without reconnect or retry
        /// handling.
        /// </summary>
        private void OnGetUsingScene()
        {
            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule(ModuleConstant.BAG_MODULE).ApiRoute(RouteConstant.BAG_ROUTE).ApiName(NameConstant.USING_SCENE)
                .ApiToken(AccountManager.Instance().GetUserToken()).ApiResponse(new UsingThemeSceneParameter()).CallTimeout(20).Build();
            WWWApiCall(apiRequest, apiResponse =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    return;
                }
                
                if (apiResponse.ApiResultSuccess())
                {
                    UsingThemeSceneParameter resp = apiResponse._apiResponse as UsingThemeSceneParameter ;
                    if (resp == null)
                    {
                        Debug.LogError("OnGetUsingScene,resp is null");
                        return;
                    }

                    // The scene is stored and the change is announced before the texture arrives.
                    // Listeners reacting to OnCurSceneChange can therefore still see the previous
                    // texture.
                    GameInfoManager.Instance().v_UsingThemeScene = resp._usingThemeScene;
                    SceneInfoManager.Instance().OnCurSceneChange();
                    SceneInfoManager.Instance().LoadSceneTexture(resp._usingThemeScene._sceneImgUrl,
                        (texture, ret) =>
                        {
                            // The texture is replaced only when the load reports success and
                            // returns a texture. A failed load keeps whatever texture was set
                            // before.
                            if (ret && texture != null)
                            {
                                GameInfoManager.Instance().v_UsingThemeSceneTexture = texture;
                            }
                        }
                    );

                }
                else
                {
                    Debug.LogError("OnGetUsingScene | request failed ! Code:" + apiResponse.ApiResultCode());
                }
            });
        }

        /// <summary>
        /// Copies chips and diamonds from the cached self base info into the view. If that info is
        /// not loaded yet, the view keeps its current numbers.
        /// </summary>
        private void OnRefreshAllChipsAndDiamonds()
        {
            Debug.Log("OnRefreshAllChipsAndDiamonds");
            if (UserInfoManager.Instance()._selfBaseInfo != null)
            {
                _propShopView.SetSelfCoinsCount(UserInfoManager.Instance()._selfBaseInfo._chipsCount);
                _propShopView.SetSelfDiamondsCount(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);
                _propShopView.RefreshExchangePriceColor();
            }
        }

        #region ---------- 兑换金币逻辑 ----------

        /// <summary>
        /// Serves from the PaymentModel cache when it holds at least one entry. Otherwise it shows
        /// loading, fetches the list, and fills the page in the callback.
        /// </summary>
        protected void OnLoadDiamondExchangeList(IEvent evt)
        {
            if (PaymentModel.Instance._exchangeList != null && PaymentModel.Instance._exchangeList.Count > 0)
            {
                _propShopView.SetExchangeListPage(PaymentModel.Instance._exchangeList);
            }
            else
            {
                _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
                RequestDiamondExchangeCoinList(()=>
                {
                    _propShopView.HideDataLoading(false);
                    _propShopView.SetExchangeListPage(PaymentModel.Instance._exchangeList);
                });
            }
        }

        /// <summary>
        /// The callback runs only when the response parses and holds a non-empty list. An empty
        /// list or any failure leaves both the cache and the page unchanged, although the loading
        /// indicator is still hidden.
        /// </summary>
        protected void RequestDiamondExchangeCoinList(Action callback)
        {
            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct").ApiRoute("goods").ApiName("diamonds_exchange_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new DiamondExchangeListResponse()).CallTimeout(5).RetryTimes(3).Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _propShopView.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestDiamondExchangeCoinList:: network failed");
                    NetFailedHandle(apiRequest, () =>
                    {
                        _propShopView.ShowDataLoading(false, default(Vector3), 0.5f);
                    });
                    return;
                }
                // Success is tested here by comparing the result code with "0" rather than by
                // calling ApiResultSuccess.
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::RequestDiamondExchangeCoinList failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                DiamondExchangeListResponse response = apiResponse._apiResponse as DiamondExchangeListResponse;
                if (response != null)
                {
                    if (response._exchangeList.Count > 0)
                    {
                        PaymentModel.Instance._exchangeList = response._exchangeList;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    Debug.Log("RequestDiamondExchangeCoinList | parse data fail");
                }
            });
        }

        /// <summary>
        /// Turns an exchange event into a purchase request, with fixed handlers for the reward
        /// window and the failure tip.
        /// </summary>
        private void OnStartToReqExchangeCoins(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("ShopMediator | OnStartToReqExchangeCoins | evt == null || evt.data == null");
                return;
            }
            DiamondsExchangeGoods goods = evt.data as DiamondsExchangeGoods;
            if (goods != null)
            {
                RequestUseDiamondBuyCoins(goods, HandleExchangeCoinsSuccess, HandleExchangeCoinsFailed);
            }
        }

        /// <summary>
        /// Exchanges diamonds for coins using only the goods id. When the network call fails, the
        /// failure is only logged and neither callback runs. A non-zero code or a payload that
        /// fails to parse runs failedCallback. Both callbacks are optional.
        /// </summary>
        public void RequestUseDiamondBuyCoins(DiamondsExchangeGoods goods, Action<DiamondsExchangeCoinsResponse> successCallback = null, Action failedCallback = null)
        {
            DiamondsExchangeCoinsParameter param = new DiamondsExchangeCoinsParameter();
            param._goodsId = goods._goodsId;
            var apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct").ApiRoute("baseinfo").ApiName("use_diamonds_buy_chips")
                .ApiParameter(param).ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new DiamondsExchangeCoinsResponse()).CallTimeout(20).Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestUseDiamondBuyCoins:: network failed");
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::RequestUseDiamondBuyCoins failed, code:{0}", apiResponse.ApiResultCode());
                    if (failedCallback != null)
                    {
                        failedCallback();
                    }
                    return;
                }
                DiamondsExchangeCoinsResponse response = apiResponse._apiResponse as DiamondsExchangeCoinsResponse;
                if (response != null)
                {
                    if (successCallback != null)
                    {
                        successCallback(response);
                    }
                }
                else
                {
                    Debug.Log("RequestUseDiamondBuyCoins | parse data fail");
                    if (failedCallback != null)
                    {
                        failedCallback();
                    }
                }
            });
        }

        /// <summary>
        /// Wraps the exchanged chips in a one-item reward list. For example, a _ChipsChangeCount of
        /// 5000 gives a reward with count 5000 and the image id that FormatUtil.ChipImgId returns
        /// for 5000.
        /// </summary>
        private void HandleExchangeCoinsSuccess(DiamondsExchangeCoinsResponse exchangeResponse)
        {
            CommonRewardInfo reward = new CommonRewardInfo();
            reward.m_type = "1";
            reward.count = exchangeResponse._ChipsChangeCount;
            long count = exchangeResponse._ChipsChangeCount;
            reward.m_imgId = FormatUtil.ChipImgId(count);
            List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
            rewardList.Add(reward);
            CommonRewardWindow param = new CommonRewardWindow();
            param.m_rewardList = rewardList;
            dispatcher.Dispatch("ShowReceiveRewardView", param);
        }

        /// <summary>
        /// Shows the localized exchange-failed tip in the middle-of-screen style.
        /// </summary>
        private void HandleExchangeCoinsFailed()
        {
            TipParamConfig configParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            configParam.Content = LocalizationManager.Instance().GetLocalizationText("ExchangeConisFailedTip");
            dispatcher.Dispatch("ShowCommonTip", configParam);
        }

        /// <summary>
        /// Handles the socket coin push and updates the displayed coin count from its payload.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            SelfCoinChange response = evt.data as SelfCoinChange;
            _propShopView.SetSelfCoinsCount(response._coinsCount);
        }

        /// <summary>
        /// A diamond push also calls RefreshExchangePriceColor, which the coin push does not, so
        /// exchange prices are recoloured only when diamonds change.
        /// </summary>
        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            SelfDiamondChange response = evt.data as SelfDiamondChange;
            _propShopView.SetSelfDiamondsCount(response._diamondsCount);
            _propShopView.RefreshExchangePriceColor();
        }

        #endregion
    }
}
