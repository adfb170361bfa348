/*
 * Connects the room shop view to the payment requests and events inherited from BaseShopMediator.
 * Top-tab events switch between coin purchase and diamond exchange and dispatch the matching load
 * event. Loaded channels are flattened and filtered before the view receives them. Picking a
 * channel requests its goods and refreshes the view. Buy and exchange events are checked and
 * passed on to the base request methods, and a successful exchange opens a reward window. Google
 * goods-detail strings are parsed and passed to GetBoth with that channel's cached goods before
 * the view refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Views;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views {
    public class RoomShopMediator : BaseShopMediator {

        [Inject]
        public RoomShopView _shopView { get; set; }

        public override void OnRegister() {
            base.OnRegister();
            // The view is handed to the base class after base.OnRegister, and the view's Init runs
            // once here.
            base._uiView = _shopView;
            _shopView.Init();
        }

        protected override void UpdateListener(bool toAdd) {
            // The same method adds the handlers when toAdd is true and removes them when it is
            // false, so both directions always cover the same set of events.
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "EventTopTabChange", OnTopTabChange);
            dispatcher.UpdateListener(toAdd, "HideRoomShopEvent", OnHideSelf);
            dispatcher.UpdateListener(toAdd, "HideRoomShopPopDownView", OnHidePopDownView);
            dispatcher.UpdateListener(toAdd, "PointUpRoomShopMoveEvent", OnPointUpRoomShopMove);
            dispatcher.UpdateListener(toAdd, "SeparateRequestExchangeCoins", OnStartToReqExchangeCoins);
            // Diamond balance updates arrive from the socket rather than the local dispatcher.
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
        }

        protected override void OnLoadChannels(IEvent evt) {
            _shopView.ShowDataLoading(false, _shopView.GetRoomShopPosition(), 0.5f);
            RequestPayChannelsWithBarType(delegate () {
                List<Channel> ChannelList = new List<Channel>();
                // The bar-type groups are flattened in order. For example, groups holding 2 and 1
                // channels give a list of 3: the first group's two channels, then the second
                // group's one.
                for (int i = 0; i < PaymentModel.Instance._channelsWithBarType._barTypeChannels.Count; i++) {
                    BarTypeChannels _BarChannel = PaymentModel.Instance._channelsWithBarType._barTypeChannels[i];
                    for (int j = 0; j < _BarChannel._channelList.Count; j++) {
                        ChannelList.Add(_BarChannel._channelList[j]);
                    }
                }
                // Channels with payment type 2 are removed before the view sees them.
                _shopView.SelectChannel(GetListWithoutCrashCard(ChannelList));
            });
        }

        protected override void OnLoadGoodsOfChannel(IEvent evt) {
            if (null == evt || null == evt.data) {
                Debug.LogError("OnLoadGoodsOfChannel | evt == null || evt.data == null");
                return;
            }
            Channel channel = evt.data as Channel;
            string channelName = channel._channelName;
            _shopView.ShowDataLoading(false, _shopView.GetRoomShopPosition(), 0.5f);
            LoadGoodsOfChannel(channel);
        }

        protected override void LoadGoodsOfChannel(Channel channel) {
            if (null == channel) {
                Debug.LogError("LoadGoodsOfChannel | channel == null");
                return;
            }
            RequestGoodsOfChannel(channel._channelName, delegate () {
                // The goods are read from the cache by channel name once the request completes.
                List<Goods> goodsList = PaymentModel.Instance._channelChipListDic[channel._channelName];
                _shopView.SelectChannelAndRefreshGoods(channel, goodsList);
            });
        }

        protected override void OnLoadDiamondExchangeList(IEvent evt) {
            // A cached, non-empty exchange list is shown without a request; the request is made
            // only when the list is null or empty.
            if (null != PaymentModel.Instance._exchangeList && PaymentModel.Instance._exchangeList.Count > 0) {
                _shopView.SetExchangeListPage(PaymentModel.Instance._exchangeList);
                return;
            }
            RequestDiamondExchangeCoinList(delegate () {
                _shopView.SetExchangeListPage(PaymentModel.Instance._exchangeList);
            });
        }

        protected override void OnBuyCoinGoods(IEvent evt) {
            Debug.Log("OnBuyCoinGoods");
            if (null == evt || null == evt.data) {
                Debug.LogError("OnBuyCoinGoods | evt == null || evt.data == null");
                return;
            }
            object[] goodsInfoArray = evt.data as object[];
            // Expects the two-element channel and goods array built by RoomShopItem.
            if (null == goodsInfoArray || goodsInfoArray.Length != 2) {
                Debug.LogError("BuyCoinGoods param error");
                return;
            }
            Channel targetChannel = goodsInfoArray[0] as Channel;
            Goods goods = goodsInfoArray[1] as Goods;
            Debug.Log(StringBuilderHelper.GetPathString("OnBuyCoinGoods Goods._goodsId=", goods._goodsId));
            RequestBuyCoinGoods(targetChannel, goods);
        }

        protected override void OnUseDiamondExchangeCoins(IEvent evt) {
            Debug.Log("RoomShopMediator OnUseDiamondExchangeCoins");
            if (null == evt || null == evt.data) {
                return;
            }
            DiamondsExchangeGoods goods = evt.data as DiamondsExchangeGoods;
            if (null == goods) {
                return;
            }
            // The result goes to HandleExchangeCoinsSuccess or HandleExchangeCoinsFailed.
            RequestUseDiamondBuyCoins(goods, HandleExchangeCoinsSuccess, HandleExchangeCoinsFailed);
        }

        private void OnTopTabChange(IEvent evt) {
            if (null == evt || null == evt.data) {
                Debug.LogError("OnTabChange | evt == null || evt.data = null");
                return;
            }
            // The payload is unboxed as an int. Tab 0 is coin purchase, tab 1 is exchange, and
            // other values do nothing.
            int tabType = (int)evt.data;
            switch (tabType) {
                case 0:
                    _shopView.RefreshPayTypeUI(PayMentTabType.CoinsType);
                    // Old tiles are hidden before the channels reload, so stale goods are not
                    // shown while the request runs.
                    _shopView.ClearAllItem();
                    dispatcher.Dispatch("LoadChannel");
                    break;
                case 1:
                    _shopView.RefreshPayTypeUI(PayMentTabType.ExchangeCoinsType);
                    dispatcher.Dispatch("LoadExchangeLists");
                    break;
            }
        }

        private void OnStartToReqExchangeCoins(IEvent evt) {
            Debug.Log("OnStartToReqExchangeCoins");
            if (null == evt || null == evt.data) {
                Debug.LogError("ShopMediator | OnStartToReqExchangeCoins | evt == null || evt.data == null");
                return;
            }
            DiamondsExchangeGoods goods = evt.data as DiamondsExchangeGoods;
            // Re-dispatches the event as "UseDiamondExchangeCoins" only when the payload is a
            // DiamondsExchangeGoods.
            if (null != goods) {
                dispatcher.Dispatch("UseDiamondExchangeCoins", goods);
            }
        }

        private void OnApiDiamondsChange(IEvent evt) {
            if (null == evt || null == evt.data) {
                Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            // Updates the balance text, then recolors the exchange prices against the new balance;
            // the payload itself is used only in the null check.
            _shopView.UpdateDiamondsText();
            _shopView.RefreshGoodsTextColor();
        }

        public override void ShowBuyGoodsLoading() {
            _shopView.ShowDataLoading(true, _shopView.GetRoomShopPosition());
        }

        public override void SendGoogleGoodsDetail(string goodsDetail) {
            Debug.Log(StringBuilderHelper.GetPathString("SendGoogleGoodsDetail:googleDetail =", goodsDetail));
            ParseGoogleDetailInfo(goodsDetail, "GOOGLE");
        }

        public override void SendGoogleCreditGoodsDetail(string goodsDetail) {
            Debug.Log(StringBuilderHelper.GetPathString("SendGoogleGoodsDetail:googleDetail =", goodsDetail));
            ParseGoogleDetailInfo(goodsDetail, "GOOGLE_CREDIT");
        }

        private void ParseGoogleDetailInfo(string goodsDetail, string ChannelName) {
            // Builds a channel for the Google flow: "GOOGLE" gets payment type 6 and
            // "GOOGLE_CREDIT" gets 7, both with business name "6". Any other name leaves the
            // defaults.
            Channel pChannel = new Channel();
            if (ChannelName == "GOOGLE") {
                pChannel._channelName = "GOOGLE";
                pChannel._paymentType = 6;
                pChannel._businessName = "6";
            } else if (ChannelName == "GOOGLE_CREDIT") {
                pChannel._channelName = "GOOGLE_CREDIT";
                pChannel._paymentType = 7;
                pChannel._businessName = "6";
            }

            if (string.IsNullOrEmpty(goodsDetail)) {
                // An empty detail string refreshes the view with a null list, which leaves every
                // goods tile hidden.
                _shopView.SelectChannelAndRefreshGoods(pChannel, null);
                return;
            }
            List<IDictionary> goodsDetailList = DeserializeGoodsDetail(goodsDetail);
            Debug.Log(StringBuilderHelper.GetPathString("goodDetailList count = ", goodsDetailList.Count.ToString()));
            List<Goods> localGoods = PaymentModel.Instance._channelChipListDic[ChannelName];
            // The cached goods for the channel are passed to GetBoth with the parsed details, and
            // that same list is then shown.
            GetBoth(localGoods, goodsDetailList);
            _shopView.SelectChannelAndRefreshGoods(pChannel, localGoods);
        }

        public override void BuySuccessHandler(string data) {
            base.BuySuccessHandler(data);
            // The input field is cleared after the base success handling.
            _shopView.ClearInputFieldText();
        }

        public override void BuyFailedHandler(string data) {
            base.BuyFailedHandler(data);
        }

        private void OnHideSelf() {
            _shopView.FadeOut(false);
        }

        private void OnHidePopDownView(IEvent evt) {
            Channel channel = evt.data as Channel;
            _shopView.HidePopDownView(channel);
        }

        private void OnPointUpRoomShopMove(IEvent evt) {
            if (null == evt || null == evt.data) {
                return;
            }
            PopDownListItem item = evt.data as PopDownListItem;
            if (null != item) {
                _shopView.PointUpRoomShopMove(item);
            }
        }

        private void HandleExchangeCoinsSuccess(DiamondsExchangeCoinsResponse exchangeResponse) {
            // The reward is shown as type "1", with the changed chip count as its count and an
            // image chosen by ChipImgId from that count.
            CommonRewardInfo rewardInfo = new CommonRewardInfo();
            rewardInfo.m_type = "1";
            rewardInfo.count = exchangeResponse._ChipsChangeCount;
            long currentChips = exchangeResponse._ChipsChangeCount;
            rewardInfo.m_imgId = FormatUtil.ChipImgId(currentChips);
            List<CommonRewardInfo> rewardInfos = new List<CommonRewardInfo>();
            rewardInfos.Add(rewardInfo);
            CommonRewardWindow confirmWindow = new CommonRewardWindow();
            confirmWindow.m_rewardList = rewardInfos;
            // Confirming the reward window requests the user's money and then dispatches
            // "RoomAkPlayNow".
            confirmWindow._confirmBtnEvent = delegate () {
                requestUserMoney();
                dispatcher.Dispatch("RoomAkPlayNow");
            };
            dispatcher.Dispatch("ShowReceiveRewardView", confirmWindow);
        }

        private void HandleExchangeCoinsFailed() {
            TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            tipParam.Content = LocalizationManager.Instance().GetLocalizationText("ExchangeConisFailedTip");
            dispatcher.Dispatch("ShowCommonTip", tipParam);
        }

        private List<Channel> GetListWithoutCrashCard(List<Channel> pList) {
            List<Channel> retList = new List<Channel>();
            for (int i = 0; i < pList.Count; i++) {
                // Drops null entries and payment type 2. For example, types 1, 2 and 6 become 1
                // and 6.
                if (null != pList[i] && pList[i]._paymentType != 2) {
                    retList.Add(pList[i]);
                }
            }
            return retList;
        }
    }
}
