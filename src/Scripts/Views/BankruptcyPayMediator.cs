/*
 * Runs the bankruptcy purchase popup. On the BankruptInitData event it fetches the bankruptcy
 * offer from the freecoins API and stores it with UserInfoManager. It then splits the offer's pay
 * items into an ordered channel list for the dropdown and a goods lookup keyed by channel. When a
 * channel's goods are requested, goods for other channels go straight to the view, while GOOGLE
 * and GOOGLE_CREDIT goods are first sent for store details and are shown only when the detail
 * string comes back through SendGoogleGoodsDetail or SendGoogleCreditGoodsDetail. The channel list
 * and lookup are rebuilt only by a successful info request, so goods loading and detail parsing
 * find nothing before one. A successful purchase clears the stored offer and fades the view out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;
using UnityEngine.Events;
using UnityEngine.UI;
using VELLAVO;
using VELLAVO.ApiModel;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    class BankruptcyPayMediator : BaseShopMediator
    {
        [Inject]
        public BankruptcyPayView _bankruptcyPayView { get; set; }

        /// <summary>
        /// Goods for each channel, keyed by the Channel objects taken from _payItemList.
        /// </summary>
        private Dictionary<Channel, List<BankruptGoods>> _channelGoodListDic = new Dictionary<Channel, List<BankruptGoods>>();
        private List<BankruptRecommendPayParameter> _payItemList = new List<BankruptRecommendPayParameter>();
        /// <summary>
        /// Channels in the order the server sent them; ParseGoogleDetailInfo searches it by name to
        /// find the Channel that a returned detail string belongs to.
        /// </summary>
        private List<Channel> _dropDownValueChannelList = new List<Channel>();

        /// <summary>
        /// Goods of the last Google channel whose goods were requested; ParseGoogleDetailInfo
        /// matches returned details against it, so a second Google request made before the first
        /// detail arrives replaces it.
        /// </summary>
        private List<Goods> _googleGoods = new List<Goods>();

        public override void OnRegister()
        {
            base.OnRegister();
            _uiView = _bankruptcyPayView;

            _bankruptcyPayView.Init();
            _isBankruptPayFlag = true;
        }
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // Besides the base listeners, BankruptInitData starts the info request and
            // HideBankruptChannelChoose disables the channel dropdown; toAdd false removes both.
            dispatcher.UpdateListener(toAdd, ViewEvent.BankruptInitData, OnInitData);
            dispatcher.UpdateListener(toAdd, ViewEvent.HideBankruptChannelChoose, OnHideChannelChoose);
        }

        protected override void OnLoadGoodsOfChannel(IEvent evt)
        {
            if (null == evt || null == evt.data)
            {
                Debug.LogError("OnLoadGoodsOfChannel | evt == null || evt.data == null");
                return;
            }

            Channel channelInfo = evt.data as Channel;
            List<Goods> apiGoodList = new List<Goods>();
            List<BankruptGoods> goodList = null;

            // A channel missing from the lookup, as before the info request succeeds, shows
            // nothing and logs nothing.
            if (_channelGoodListDic.TryGetValue(channelInfo, out goodList))
            {
                for (int i = 0; i < goodList.Count; i++)
                {
                    // Converted Goods copies are sent with the Google request; the stored
                    // BankruptGoods stay untouched until detail parsing copies prices onto them.
                    Goods broketGood = ConvertedBankruptGoodsToGoods(goodList[i]);
                    if (broketGood != null)
                    {
                        apiGoodList.Add(broketGood);
                    }
                }

                // Google channels wait for store details, so the view is refreshed later by
                // ParseGoogleDetailInfo rather than here.
                if ("GOOGLE" == channelInfo._channelName || "GOOGLE_CREDIT" == channelInfo._channelName)
                {
                    Debug.LogFormat("BankruptcyPayMediator:{0}", "OnLoadGoodsOfChannel");
                    _googleGoods = apiGoodList;
                    RequestGoogleGoodsDetail(apiGoodList, channelInfo._channelName , PayMentTabType.CoinsType);
                }
                else
                {
                    SetGoodsView(goodList, channelInfo);
                }
            }
        }

        protected override void OnBuyCoinGoods(IEvent evt)
        {
            Debug.Log("OnBuyCoinGoods");
            if (null == evt || null == evt.data)
            {
                Debug.LogError("OnBuyCoinGoods | evt == null || evt.data == null");
                return;
            }

            // Event data must be an object array of exactly two entries, with the Channel first
            // and the Goods second.
            object[] param = evt.data as object[];
            if (null == param || param.Length != 2)
            {
                Debug.LogError("BuyCoinGoods param error");
                return;
            }

            Channel channelInfo = param[0] as Channel;
            Goods goodsInfo = param[1] as Goods;
            Debug.Log(string.Format("OnBuyCoinGoods Goods._goodsId={0}", goodsInfo._goodsId));
            RequestBuyCoinGoods(channelInfo, goodsInfo);
        }

        public override void BuySuccessHandler(string data)
        {
            base.BuySuccessHandler(data);
            UserInfoManager.Instance().SetBankruptPayNtfyToNull();
            _bankruptcyPayView.FadeOut(false);
        }

        private void OnInitData()
        {
            RequestBankruptcyInfo();
        }

        private void OnHideChannelChoose()
        {
            _bankruptcyPayView.SetDropDownEnable(false);
        }

        /// <summary>
        /// Fills a list rather than a dictionary, copying each pay item's channel in server order
        /// and keeping duplicates.
        /// </summary>
        private void InitDropDownValueChannelDic()
        {
            _dropDownValueChannelList.Clear();

            for (int i = 0; i < _payItemList.Count; i++)
            {
                _dropDownValueChannelList.Add(_payItemList[i]._channel);
            }
        }

        /// <summary>
        /// Copies a BankruptGoods into a shop Goods field by field, mapping _url to _imageId; a
        /// null input gives null, which OnLoadGoodsOfChannel skips.
        /// </summary>
        private Goods ConvertedBankruptGoodsToGoods(BankruptGoods bankruptGoods)
        {
            if (bankruptGoods == null)
            {
                return null;
            }

            Goods commonGoods = new Goods();
            commonGoods._goodsId = bankruptGoods._goodsId;
            commonGoods._price = bankruptGoods._price;
            commonGoods._rawCoinsCount = bankruptGoods._rawCoinsCount;
            commonGoods._buyCoinsCount = bankruptGoods._buyCoinsCount;
            commonGoods._brokeTime = bankruptGoods._brokeTime;
            commonGoods._isBroke = bankruptGoods._isBroke;
            commonGoods._discountInfo = bankruptGoods._discountInfo;
            commonGoods._imageId = bankruptGoods._url;
            return commonGoods;
        }

        /// <summary>
        /// Reverse of the overload above, mapping _imageId back to _url.
        /// </summary>
        private BankruptGoods ConvertedBankruptGoodsToGoods(Goods goods)
        {
            if (goods == null)
            {
                return null;
            }

            BankruptGoods bankruptGoods = new BankruptGoods();
            bankruptGoods._goodsId = goods._goodsId;
            bankruptGoods._price = goods._price;
            bankruptGoods._rawCoinsCount = goods._rawCoinsCount;
            bankruptGoods._buyCoinsCount = goods._buyCoinsCount;
            bankruptGoods._brokeTime = goods._brokeTime;
            bankruptGoods._isBroke = goods._isBroke;
            bankruptGoods._discountInfo = goods._discountInfo;
            bankruptGoods._url = goods._imageId;
            return bankruptGoods;
        }

        private void InitChannelGoodListDic()
        {
            // Cleared first so channels from an earlier response do not linger in the lookup.
            _channelGoodListDic.Clear();

            for (int i = 0; i < _payItemList.Count; i++)
            {
                Channel singleChannel = _payItemList[i]._channel;
                List<BankruptGoods> singleGoodList = _payItemList[i]._goodsList;
                DictionaryHelper.AddOrSet(_channelGoodListDic, singleChannel, singleGoodList);
            }
        }

        private void InitChannelDropDown()
        {
            // 只有一个支付渠道 隐藏打开商城下拉菜单的按钮
            // 因为没有可以下拉的菜单
            if (1 == _dropDownValueChannelList.Count)
            {
                _bankruptcyPayView.SetDropDownEnable(false);
            }
            // Options are always added, even when a single channel has hidden the button; with
            // zero channels the enable state is left as it was.
            _bankruptcyPayView.AddChannelDropDownoptions(_dropDownValueChannelList);
        }

        private void SetGoodsView(List<BankruptGoods> goodList, Channel channel)
        {
            _bankruptcyPayView.RefreshView(goodList, channel);
        }

        public override void SendGoogleGoodsDetail(string goodsDetail)
        {
            Debug.Log(string.Format("SendGoogleGoodsDetail goodsDetail={0}", goodsDetail));
            ParseGoogleDetailInfo(goodsDetail, "GOOGLE");
        }

        public override void SendGoogleCreditGoodsDetail(string goodsDetail)
        {
            Debug.Log(string.Format("SendGoogleCreditGoodsDetail goodsDetail={0}", goodsDetail));
            ParseGoogleDetailInfo(goodsDetail, "GOOGLE_CREDIT");
        }

        private void ParseGoogleDetailInfo(string goodsDetail, string ChannelName)
        {
            // Details that arrive before any channel list has been built are dropped.
            if (null == _dropDownValueChannelList || _dropDownValueChannelList.Count <= 0)
            {
                Debug.Log("_dropDownValueChannelList == null || _dropDownValueChannelList.Count <= 0");
                return;
            }

            // The first channel whose name equals ChannelName is used.
            Channel channelInfo = null;
            for (int i = 0; i < _dropDownValueChannelList.Count; i++)
            {
                if (_dropDownValueChannelList[i]._channelName == ChannelName)
                {
                    channelInfo = _dropDownValueChannelList[i];
                    break;
                }
            }
                
            if (null == channelInfo)
            {
                Debug.Log("channelInfo == null");
                return;
            }
                
            // An empty detail string still refreshes the view, with no goods.
            if (string.IsNullOrEmpty(goodsDetail))
            {
                SetGoodsView(new List<BankruptGoods>(), channelInfo);
                return;
            }

            List<IDictionary> list = DeserializeGoodsDetail(goodsDetail);
            GetBoth(_googleGoods, list);
            List<BankruptGoods> bankruptGoodsList = null;
            if (null != _channelGoodListDic)
            {
                if (_channelGoodListDic.TryGetValue(channelInfo, out bankruptGoodsList))
                {
                    // Only goods present both in _googleGoods and in this channel's lookup are
                    // shown, in _googleGoods order.
                    List<BankruptGoods> goodList = GetBothBankruptGoods(_googleGoods, channelInfo);
                    SetGoodsView(goodList, channelInfo);
                }
            }
        }

        /// <summary>
        /// Returns the channel's stored BankruptGoods whose _goodsId appears in list, in list
        /// order, after overwriting each match's _price with the price from list, so the stored
        /// objects themselves change. Example: list ids A,B and stored goods B,C,A give A then B
        /// with the list's prices, and C is dropped. A null argument or an unknown channel gives an
        /// empty list.
        /// </summary>
        private List<BankruptGoods> GetBothBankruptGoods(List<Goods> list, Channel channelInfo)
        {
            List<BankruptGoods> intersection = new List<BankruptGoods>();
            if (null == list || null == channelInfo)
            {
                Debug.LogError("GetBothBankruptGoods | list == null || channelInfo == null");
                return intersection;
            }
            List<BankruptGoods> bankruptGoodsList = null;
            if (_channelGoodListDic.TryGetValue(channelInfo, out bankruptGoodsList))
            {
                for (int m = 0; m < list.Count; m++)
                {
                    for (int n = 0; n < bankruptGoodsList.Count; n++)
                    {
                        if (bankruptGoodsList[n]._goodsId == list[m]._goodsId)
                        {
                            bankruptGoodsList[n]._price = list[m]._price;
                            intersection.Add(bankruptGoodsList[n]);
                        }
                    }
                }
            }
            return intersection;
        }

        private void RequestBankruptcyInfo()
        {
            Debug.Log("OnRequestBankruptcyInfo");
            // The response is parsed into BankruptRecommendPayNotify and read back below from
            // _apiResponse.
            IWWWPackage IIAPReceipt = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("freecoins.direct")
                .ApiRoute("freecoins")
                .ApiName("get_bankrupt_info_new")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new BankruptRecommendPayNotify())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(IIAPReceipt, delegate (IWWWPackage apiResponse)
            {
                // Every failure path, whether network, result code or parse, clears the stored
                // offer so no earlier offer remains; code 811 does this without logging an error.
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestBankruptcyInfo | NET FAILED");
                    UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    if (apiResponse.ApiResultCode().Equals("811"))
                    {
                        UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                        return;
                    }
                    Debug.LogErrorFormat("RequestBankruptcyInfo load FAILED, code = {0}", apiResponse.ApiResultCode());
                    UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                    return;
                }

                BankruptRecommendPayNotify rpn = apiResponse._apiResponse as BankruptRecommendPayNotify;
                if (null == rpn)
                {
                    Debug.LogErrorFormat("RequestBankruptcyInfo parse failed, resp:{0}", apiResponse._apiResponseData);
                    UserInfoManager.Instance().SetBankruptPayNtfyToNull();
                    return;
                }

                UserInfoManager.Instance().SetBankruptPayNtfy(rpn, false);
                // Replaces the pay items by reference; both builders below read from it.
                _payItemList = rpn._payItemList;

                // InitChannelDropDown reads the list built here, so this call must come first.
                InitDropDownValueChannelDic();
                InitChannelGoodListDic();
                InitChannelDropDown();
            });
        }
    }
}
