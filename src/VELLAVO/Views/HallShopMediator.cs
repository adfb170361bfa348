/*
 * Mediator that connects the hall shop view to the payment logic it inherits. It turns tab
 * switches, channel selections, and buy or exchange events into requests, and it feeds the results
 * back into the view. UpdateListener attaches or detaches, as one set, the dispatcher events and
 * the socket "coins_change" and "diamonds_change" pushes. Loading a list or a channel's goods
 * shows a loading overlay only while the recharge panel is active; when the request completes, the
 * overlay is hidden and the view gets the data from PaymentModel. The diamond exchange starts from
 * the popup's "SeparateRequestExchangeCoins" event, is relayed as "UseDiamondExchangeCoins", and
 * ends in a reward window or a failure tip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    class HallShopMediator : BaseShopMediator
    {
        /// <summary>
        /// Set by injection; OnRegister also stores it as the base class's _uiView.
        /// </summary>
        [Inject]
        public HallShopView _shopView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // _uiView is pointed at the injected view before Init, so the base class's view
            // reference is in place by the time the view is set up.
            _uiView = _shopView;
            _shopView.Init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            // toAdd true registers and false removes the same handlers, so each event added here
            // is also detached when listeners are removed. The two socket events go through
            // SocketManger, not the dispatcher.
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "EventTopTabChange", OnTopTabChange);
            dispatcher.UpdateListener(toAdd, "RequestShopAdvertise", OnRequestAdvertise);
            dispatcher.UpdateListener(toAdd, "JumpShopAreaEvent", OnJumpShopArea);
            dispatcher.UpdateListener(toAdd, "SeparateRequestExchangeCoins", OnStartToReqExchangeCoins);
            dispatcher.UpdateListener(toAdd, "NoticeShopUpdateMeneyInfo", OnNoticeShopUpdateMeneyInfo);
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
        }
        protected override void OnLoadChannels(IEvent evt)
        {
            // The overlay appears only when the recharge panel is visible. The callback below only
            // fills in payment channels and does not hide the overlay.
            if (_shopView._shopRechargeView.gameObject.activeInHierarchy)
            {
                _shopView.ShowDataLoading(false, _shopView._shopRechargeView.GetTabDetailsPosition(), 0.5f);
            }
            RequestPayChannelsWithBarType(() =>
            {
                _shopView.SetRechargePaymentChannel();
            });
        }
        /// <summary>
        /// 显示商城兑换金币列表
        /// </summary>
        /// <param name="evt"></param>
        protected override void OnLoadDiamondExchangeList(IEvent evt)
        {
            // A cached exchange list that is non-empty is shown at once, with no request and no
            // overlay. A null or empty list triggers a fresh request.
            if (PaymentModel.Instance._exchangeList != null && PaymentModel.Instance._exchangeList.Count > 0)
            {
                _shopView.SetExchangeListPage(PaymentModel.Instance._exchangeList);
                return;
            }
            if (_shopView._shopRechargeView.gameObject.activeInHierarchy)
            {
                _shopView.ShowDataLoading(false, _shopView._shopRechargeView.GetTabDetailsPosition(), 0.5f);
            }
            RequestDiamondExchangeCoinList(
                () =>
                {
                    // When the request completes, the overlay is hidden and the view reads the
                    // list that PaymentModel now holds.
                    _shopView.HideDataLoading(false);
                    _shopView.SetExchangeListPage(PaymentModel.Instance._exchangeList);
                });
        }
        protected override void OnLoadGoodsOfChannel(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            Channel channel = evt.data as Channel;
            string channelName = channel._channelName;
            if (_shopView._shopRechargeView.gameObject.activeInHierarchy)
            {
                _shopView.ShowDataLoading(false, _shopView._shopRechargeView.GetTabDetailsPosition(), 0.5f);
            }
            // Overlay first, then the shared request path, which can also be entered directly
            // through LoadGoodsOfChannel.
            LoadGoodsOfChannel(channel);
        }
        protected override void LoadGoodsOfChannel(Channel channel)
        {
            if (channel == null)
            {
                return;
            }
            //发送请求
            RequestGoodsOfChannel(channel._channelName,
                () =>
                {
                    _shopView.HideDataLoading(false);
                    // Reads the list that RequestGoodsOfChannel stored under this channel name.
                    // The dictionary indexer throws if nothing was stored under that key.
                    List<Goods> goodsOfChannel = PaymentModel.Instance._channelChipListDic[channel._channelName];
                    // One SetRechargeChannelGoods call serves both coin and diamond goods; the
                    // PayMentTabType argument tells the view which tab the list is for.
                    _shopView.SetRechargeChannelGoods(channel, goodsOfChannel, PayMentTabType.CoinsType);
                });
        }
        protected override void OnLoadDiamondGoodsOfChannel(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            Channel channel = evt.data as Channel;
            string channelName = channel._channelName;
            if (_shopView._shopRechargeView.gameObject.activeInHierarchy)
            {
                _shopView.ShowDataLoading(false, _shopView._shopRechargeView.GetTabDetailsPosition(), 0.5f);
            }
            // Diamond version of OnLoadGoodsOfChannel. It differs only in the request it sends and
            // in reading _channelDiamondListDic instead of the chip dictionary.
            LoadDiamondGoodsOfChannel(channel);
        }
        protected override void LoadDiamondGoodsOfChannel(Channel channel)
        {
            if (channel == null)
            {
                return;
            }
            //发送请求
            RequestDiamondsOfChannel(channel._channelName,
                () =>
                {
                    _shopView.HideDataLoading(false);
                    List<Goods> goodsOfChannel = PaymentModel.Instance._channelDiamondListDic[channel._channelName];
                    _shopView.SetRechargeChannelGoods(channel, goodsOfChannel, PayMentTabType.DiamondsType);
                });
        }
        public override void HideChannelDataLoading(string channelName)
        {
            // The overlay is hidden only when isHideRechangeLoading returns 0 and the tab reported
            // by IsHideSelectTabLoading equals channelName. Example: data for channel A that
            // arrives while tab B is selected leaves the overlay up for B's own request.
            if (_shopView.isHideRechangeLoading() != 0)
            {
                return;
            }
            if (_shopView._shopRechargeView.IsHideSelectTabLoading() != channelName)
            {
                return;
            }
            _shopView.HideDataLoading(false);
        }

        protected override void OnBuyCoinGoods(IEvent evt)
        {
            Debug.Log("OnBuyCoinGoods");
            if (evt == null || evt.data == null)
            {
                return;
            }
            // The payload must be an object[] of exactly two items, Channel then Goods; any other
            // shape is logged and dropped.
            object[] param = evt.data as object[];
            if (param == null || param.Length != 2)
            {
                Debug.LogError("BuyCoinGoods param error");
                return;
            }
            Channel _channel = param[0] as Channel;
            Goods _goods = param[1] as Goods;
            Debug.Log(StringBuilderHelper.GetPathString(
                "OnBuyCoinGoods Goods._goodsId=",
                _goods._goodsId));
            RequestBuyCoinGoods(_channel, _goods);
        }

        /// <summary>
        /// 响应用钻石兑换商品事件
        /// </summary>
        /// <param name="evt"></param>
        protected override void OnUseDiamondExchangeCoins(IEvent evt)
        {
            Debug.Log("ShopMediator OnUseDiamondExchangeCoins");
            if (evt == null || evt.data == null)
            {
                return;
            }
            DiamondsExchangeGoods diamondExchange = evt.data as DiamondsExchangeGoods;
            if (diamondExchange == null)
            {
                return;
            }
            // On success, HandleExchangeCoinsSuccess opens the reward window; on failure,
            // HandleExchangeCoinsFailed shows the localized tip.
            RequestUseDiamondBuyCoins(diamondExchange, HandleExchangeCoinsSuccess, HandleExchangeCoinsFailed);
        }

        protected override void OnUserMoneyChnanged(IEvent evt)
        {
            Debug.Log("ShopMediator OnUserMoneyChnanged");
            long _coinsCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;//自身的免费金币数量
            _shopView.SetSelfCoinsCount(_coinsCount);
            long _diamondsCount = UserInfoManager.Instance()._selfBaseInfo._diamondsCount;//自身的钻石数量
            _shopView.SetSelfDiamondsCount(_diamondsCount);
            // Called right after the diamond count is set, as in OnApiDiamondsChange; the
            // coin-only socket update does not call it.
            _shopView.RefreshExchangePriceColor();
        }

        public override void BuySuccessHandler(string data)
        {
            base.BuySuccessHandler(data);
            // The input field is cleared after the base success handling; the same clearing
            // follows ToRequestBluePaySuccess.
            _shopView.ClearInputFieldText();
        }

        public override void BuyFailedHandler(string data)
        {
            base.BuyFailedHandler(data);
            // The failure reason is recorded for the novice guide whether or not the shop is
            // visible. The feedback event, with the panel's feedback position, is sent only while
            // this mediator's object is active.
            NoviceGuideData.GetInstance()._shopGuideReason = ShopGuideReason.BuyFaile;
            if(base.gameObject.activeInHierarchy)
            {
                dispatcher.Dispatch("StoreFeedBack", _shopView._shopRechargeView.GetFeedBackPos());
            }
        }

        public override void ShowBuyGoodsLoading()
        {
            // Shown without the visibility check that the list loads use.
            _shopView.ShowDataLoading(true, _shopView._shopRechargeView.GetTabDetailsPosition(), 0.5f);
        }

        protected override void ToRequestBluePaySuccess()
        {
            base.ToRequestBluePaySuccess();
            _shopView.ClearInputFieldText();
        }

        private void OnTopTabChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("OnTabChange | evt == null || evt.data = null");
                return;
            }
            // The data is unboxed straight to TabType, so a payload of another type throws here
            // instead of being ignored.
            TabType tabType = (TabType)evt.data;
            // Each case shows the recharge view and sets _curPayMentType before dispatching, so
            // the load handler runs with the new tab's type. Both recharge tabs reload channels,
            // the exchange tab loads exchange lists, and any other value does nothing.
            switch (tabType)
            {
                case TabType.RechargeDiamondsType://钻石购买
                    _shopView.ShowRechargeView(true);
                    _shopView._shopRechargeView._curPayMentType = PayMentTabType.DiamondsType;
                    dispatcher.Dispatch("LoadChannel");
                    break;
                case TabType.RechargeCoinsType:
                    _shopView.ShowRechargeView(true);
                    _shopView._shopRechargeView._curPayMentType = PayMentTabType.CoinsType;
                    dispatcher.Dispatch("LoadChannel");
                    break;
                case TabType.ExchangeCoinsType:
                    _shopView.ShowRechargeView(true);
                    _shopView._shopRechargeView._curPayMentType = PayMentTabType.ExchangeCoinsType;
                    dispatcher.Dispatch("LoadExchangeLists");
                    break;
            }
        }
        /// <summary>
        /// 通知页面更新用户的钻石和金钱数量
        /// </summary>
        private void OnNoticeShopUpdateMeneyInfo()
        {
            // Does nothing until the self info exists, so the view keeps its previous counts.
            if (UserInfoManager.Instance()._selfBaseInfo != null)
            {
                _shopView.SetSelfCoinsCount(UserInfoManager.Instance()._selfBaseInfo._chipsCount);
                _shopView.SetSelfDiamondsCount(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);
            }
        }
        void OnRequestAdvertise()
        {
            IWWWPackage request = ApiPackage.Builder()
            .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("goods.direct")
            .ApiRoute("goods")
            .ApiName("goods_notice_page")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiResponse(new AdvertiseListResponse())
            .CallTimeout(5f)
            .RetryTimes(3)
            .Build();
            // Every outcome calls SetAdvertise. It passes the list on success, and null on network
            // failure, on a failing result code, or when the response is not an
            // AdvertiseListResponse.
            WWWApiCall(request,
                (IWWWPackage apiResponse) =>
                {
                    if (!apiResponse.ApiCallSuccess())
                    {
                        Debug.Log("OnRequestAdvertise: network failed");
                        _shopView.SetAdvertise(null);
                        return;
                    }
                    if (!apiResponse.ApiResultSuccess())
                    {
                        Debug.LogError(StringBuilderHelper.GetPathString("OnRequestAdvertise | request failed ! Code:",  apiResponse.ApiResultCode()));
                        _shopView.SetAdvertise(null);
                        return;
                    }

                    AdvertiseListResponse serverResponse = apiResponse._apiResponse as AdvertiseListResponse;
                    if (serverResponse != null)
                    {
                        Debug.Log("request success !");
                        _shopView.SetAdvertise(serverResponse._advertiseList);
                    }
                    else
                    {
                        Debug.Log("OnRequestAdvertise | data parse failed");
                        _shopView.SetAdvertise(null);
                    }
                });
        }
        /// <summary>
        /// 跳转到某个商城页
        /// </summary>
        /// <param name="evt"></param>
        void OnJumpShopArea(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("OnJumpShopArea | evt == null || evt.data == null");
                return;
            }
            // A payload that is not an AdvertiseInfo becomes null and is still passed to
            // JumpToShopArea.
            AdvertiseInfo advertiseInfo = evt.data as AdvertiseInfo;
            _shopView.JumpToShopArea(advertiseInfo);
        }
        /// <summary>
        /// 处理金币变更
        /// </summary>
        /// <param name="evt"></param>
        void OnApiCoinsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            // A socket push only updates the displayed coin count; the payload must be a
            // SelfCoinChange.
            SelfCoinChange coinChange = evt.data as SelfCoinChange;
            _shopView.SetSelfCoinsCount(coinChange._coinsCount);
        }
        void OnApiDiamondsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            SelfDiamondChange diamondsChange = evt.data as SelfDiamondChange;
            _shopView.SetSelfDiamondsCount(diamondsChange._diamondsCount);
            _shopView.RefreshExchangePriceColor();
        }
        /// <summary>
        /// 开始兑换金币的网络请求
        /// </summary>
        /// <param name="evt"></param>
        void OnStartToReqExchangeCoins(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                Debug.LogError("ShopMediator | OnStartToReqExchangeCoins | evt == null || evt.data == null");
                return;
            }
            // Only a DiamondsExchangeGoods payload is relayed; any other payload is dropped
            // without a log.
            DiamondsExchangeGoods exchangeGoods = evt.data as DiamondsExchangeGoods;
            if (exchangeGoods != null)
            {
                //向服务器发送请求
                dispatcher.Dispatch("UseDiamondExchangeCoins", exchangeGoods);
            }
        }
        /// <summary>
        /// 处理兑换金币成功
        /// </summary>
        /// <param name="exchangeResponse"></param>
        void HandleExchangeCoinsSuccess(DiamondsExchangeCoinsResponse exchangeResponse)
        {
            // Builds a reward list with a single entry. Type "1" and the chip image id match how
            // ComExchangeCoinsView picks the offer icon. Example: _ChipsChangeCount 5000 gives
            // count 5000 and image id FormatUtil.ChipImgId(5000).
            CommonRewardInfo chip = new CommonRewardInfo();
            chip.m_type = "1";
            chip.count = exchangeResponse._ChipsChangeCount;
            long chips = exchangeResponse._ChipsChangeCount;
            chip.m_imgId = FormatUtil.ChipImgId(chips);
            List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
            rewardList.Add(chip);
            CommonRewardWindow openParam = new CommonRewardWindow();
            openParam.m_rewardList = rewardList;
            dispatcher.Dispatch("ShowReceiveRewardView", openParam);
        }
        void HandleExchangeCoinsFailed()
        {
            // The tip is the middle common type, and its text is the localized
            // "ExchangeConisFailedTip".
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            param.Content = LocalizationManager.Instance().GetLocalizationText("ExchangeConisFailedTip");
            dispatcher.Dispatch("ShowCommonTip", param);
        }

        #region GooglePay相关
        /// <summary>
        /// 收到谷歌谷歌商品详情
        /// </summary>
        /// <param name="goodsDetail"></param>
        public override void SendGoogleGoodsDetail(string goodsDetail)
        {
            // The four Send methods differ only in the money type and channel name they pass.
            // Goods methods pass CoinsType and diamond methods pass DiamondsType; the Credit
            // variants use "GOOGLE_CREDIT" instead of "GOOGLE".
            Debug.Log("SendGoogleGoodsDetail:googleDetail =" + goodsDetail);
            ParseGoogleDetailInfo(goodsDetail, PayMentTabType.CoinsType, "GOOGLE");
        }
        /// <summary>
        /// 收到谷歌钻石详情
        /// </summary>
        /// <param name="goodsDetail"></param>
        public override void SendGoogleDiamondsDetail(string goodsDetail)
        {
            Debug.Log("SendGoogleDiamondsDetail:googleDetail =" + goodsDetail);
            ParseGoogleDetailInfo(goodsDetail, PayMentTabType.DiamondsType, "GOOGLE");
        }

        public override void SendGoogleCreditGoodsDetail(string goodsDetail)
        {
            Debug.Log("SendGoogleCreditGoodsDetail:googleDetail =" + goodsDetail);
            ParseGoogleDetailInfo(goodsDetail, PayMentTabType.CoinsType, "GOOGLE_CREDIT");
        }

        public override void SendGoogleCreditDiamondsDetail(string goodsDetail)
        {
            Debug.Log("SendGoogleCreditDiamondsDetail:googleDetail =" + goodsDetail);
            ParseGoogleDetailInfo(goodsDetail, PayMentTabType.DiamondsType, "GOOGLE_CREDIT");
        }
        private void ParseGoogleDetailInfo(string goodsDetail, PayMentTabType moneyType, string ChannelName)
        {
            Debug.Log("ParseGoogleDetailInfo");
            // Channel fields are set only for the two known names; any other name leaves a default
            // Channel.
            Channel channel = new Channel();
            if(ChannelName == "GOOGLE")
            {
                channel._channelName = "GOOGLE";
                channel._paymentType = 6;
                channel._businessName = "6";
            }
            else if(ChannelName == "GOOGLE_CREDIT")
            {
                channel._channelName = "GOOGLE_CREDIT";
                channel._paymentType = 7;
                channel._businessName = "6";
            }
            //解析数据
            if (string.IsNullOrEmpty(goodsDetail))
            {
                _shopView.SetRechargeChannelGoods(channel, new List<Goods>(), moneyType);
                return;
            }

            //反序列化服务器返回的信息
            List<IDictionary> goodDetailList = DeserializeGoodsDetail(goodsDetail);
            Debug.Log(StringBuilderHelper.GetPathString("goodDetailList count = ", goodDetailList.Count.ToString()));
            //从数据模型 获取列表和对应的详情
            List<Goods> models = null;
            if (moneyType == PayMentTabType.CoinsType)
            {
                models = PaymentModel.Instance._channelChipListDic[ChannelName];
            }
            else if (moneyType == PayMentTabType.DiamondsType)
            {
                models = PaymentModel.Instance._channelDiamondListDic[ChannelName];
            }
            //结合 服务器返回的具体商品信息与本地商品的信息
            GetBoth(models, goodDetailList);

            // The overlay is hidden only after the details have been merged, right before the view
            // receives the cached list.
            _shopView.HideDataLoading(false);
            //通知视图展示商品
            _shopView.SetRechargeChannelGoods(channel, models, moneyType);
            
        }
        #endregion
    }
}
