using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using DG.Tweening;
using VELLAVO.Utils;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    public class BaseShopMediator : NetworkMediator
    {
        protected UIView _uiView;

        protected bool _isBankruptPayFlag;

        private static Dictionary<string, string> NormalIconNameDic = new Dictionary<string, string>
        {
            {"GOOGLE","Payment_Google_SMS_1"},
            {"GOOGLE_CREDIT","Payment_Google_1"},

            {"12C_BLUE","Payment_AIS_1"},
            {"TRUE_BLUE","Payment_True_1"},

            {"COINS_BLUE","Payment_BlueCoins_1"},
            {"SMS_AIS_BLUE","Payment_SMS_AIS_1"},
            {"SMS_TRUE_BLUE","Payment_SMS_True_1"},
            {"SMS_DTAC_BLUE","Payment_SMS_DTAC_1"}
        };

        private static Dictionary<string, string> SelectIconNameDic = new Dictionary<string, string>
        {
            {"GOOGLE","Payment_Google_SMS_2"},
            {"GOOGLE_CREDIT","Payment_Google_2"},

            {"12C_BLUE","Payment_AIS_2"},
            {"TRUE_BLUE","Payment_True_2"},

            {"COINS_BLUE","Payment_BlueCoins_2"},
            {"SMS_AIS_BLUE","Payment_SMS_AIS_2"},
            {"SMS_TRUE_BLUE","Payment_SMS_True_2"},
            {"SMS_DTAC_BLUE","Payment_SMS_DTAC_2"}
        };

        private static Dictionary<string, string> RoomSelectIconNameDic = new Dictionary<string, string>
        {
            {"GOOGLE","Payment_Google_SMS_2Table"},
            {"GOOGLE_CREDIT","Payment_Google_2Table"},

            {"12C_BLUE","Payment_AIS_2"},
            {"TRUE_BLUE","Payment_True_2"},

            {"COINS_BLUE","Payment_BlueCoins_2"},
            {"SMS_AIS_BLUE","Payment_SMS_AIS_2Table"},
            {"SMS_TRUE_BLUE","Payment_SMS_True_2"},
            {"SMS_DTAC_BLUE","Payment_SMS_DTAC_2Table"}
        };

        private static Dictionary<string, string> TableSelectChannelIconDic = new Dictionary<string, string>
        {
            {"GOOGLE","Payment_Google_SMS_2Table"},
            {"GOOGLE_CREDIT", "Payment_Google_2Table"},

            {"12C_BLUE","Payment_AIS_2Table"},
            {"TRUE_BLUE","Payment_True_2Table"},

            {"COINS_BLUE", "Payment_BlueCoins_2Table"},
            {"SMS_AIS_BLUE", "Payment_SMS_AIS_2Table"},
            {"SMS_TRUE_BLUE", "Payment_SMS_True_2"},
            {"SMS_DTAC_BLUE", "Payment_SMS_DTAC_2Table"}
        };

        private static Dictionary<string, string> simNameDic = new Dictionary<string, string>
        {
            {"SMS_AIS_BLUE", "AIS_BLUE"},
            {"SMS_TRUE_BLUE", "TRUE_BLUE"},
            {"SMS_DTAC_BLUE", "DATC_BLUE"}
        };

        public static Sprite GetSelectedIcon(string channelName)
        {
            if (SelectIconNameDic.TryGetValue(channelName, out string iconName))
            {
                return AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            }
            return null;
        }

        public static Sprite GetRoomSelectedIcon(string channelName)
        {
            if (RoomSelectIconNameDic.TryGetValue(channelName, out string iconName))
            {
                return AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            }
            return null;
        }

        public static Sprite GetNormalIcon(string channelName)
        {
            if (NormalIconNameDic.TryGetValue(channelName, out string iconName))
            {
                return AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            }
            return null;
        }

        public static Sprite GetTableSelectedIcon(string channelName)
        {
            if (TableSelectChannelIconDic.TryGetValue(channelName, out string iconName))
            {
                return AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            }
            return null;
        }
        #region 生命周期 
        void OnEnable()
        {
            if (this.dispatcher != null)
            {
                UpdateListener(true);
            }
        }

        protected override void OnDisable()
        {
            if (this.dispatcher != null)
            {
                UpdateListener(false);
            }
            base.OnDisable();
        }


        protected override void UpdateListener(bool toAdd)
        {
            dispatcher.UpdateListener(toAdd, "LoadChannel", OnLoadChannels);
            dispatcher.UpdateListener(toAdd, "LoadChannelGoods", this.OnLoadGoodsOfChannel);
            dispatcher.UpdateListener(toAdd, "LoadChannelDiamonds", this.OnLoadDiamondGoodsOfChannel);
            dispatcher.UpdateListener(toAdd, "LoadExchangeLists", this.OnLoadDiamondExchangeList);
            dispatcher.UpdateListener(toAdd, "BuyCoinGoods", this.OnBuyCoinGoods);
            dispatcher.UpdateListener(toAdd, "BuyDiamondsGoods", this.OnBuyDiamondsGoods);
            dispatcher.UpdateListener(toAdd, "UseDiamondExchangeCoins", this.OnUseDiamondExchangeCoins);
            dispatcher.UpdateListener(toAdd, "BuyCardCoinGoods", this.OnBuyCashcardGoods);
            dispatcher.UpdateListener(toAdd, "UserMoneyChanged", this.OnUserMoneyChnanged);
        }
        #endregion
        #region 商城显示方法
        protected virtual void OnLoadChannels(IEvent evt) { }
        protected virtual void OnLoadGoodsOfChannel(IEvent evt) { }
        protected virtual void OnLoadDiamondGoodsOfChannel(IEvent evt) { }

        protected virtual void OnLoadDiamondExchangeList(IEvent evt)
        {

        }

        protected virtual void LoadGoodsOfChannel(Channel channel) { }
        protected virtual void LoadDiamondGoodsOfChannel(Channel channel) { }


        protected virtual void OnBuyCoinGoods(IEvent evt) { }
        protected virtual void OnBuyDiamondsGoods(IEvent evt) { }

        protected virtual void OnUseDiamondExchangeCoins(IEvent evt) { }

        protected virtual void OnUserMoneyChnanged(IEvent evt) { }

        public virtual void BuySuccessHandler(string data)
        {
            Debug.Log(string.Format("BuySuccessHandler:{0}", data));
            if (this._uiView != null)
            {
                _uiView.HideDataLoading();
            }
            List<string> dataList = FormatUtil.DeserializeJsonInfo(data);

            if (dataList != null)
            {
                if (dataList.Count < 1)
                {
                    return;
                }

                if (dataList[0] == "GOOGLE" || dataList[0] == "GOOGLE_CREDIT")
                {
                    Debug.Log("BuySuccessHandler: GOOGLE_PAY");
                    return;
                }

                if (dataList[0] == "BluePay")
                {
                    Debug.Log(string.Format("BuySuccessHandler:{0}", "BluePay"));
                    Debug.Log(string.Format("BuySuccessHandler dataList.Count:{0}", dataList.Count));
                    if (dataList.Count >= 5)
                    {
                        string channelName = dataList[1];
                        string goodsFee = dataList[3];
                        string goodsName = dataList[4];

                        TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip)
                        {
                            Content = string.Format(LocalizationManager.Instance().GetLocalizationText("BuySuccessTips"), goodsName),
                            ShowTime = 2f,
                        };
                        dispatcher.Dispatch("ShowCommonTip", param);
                    }
                }
            }
        }

        public virtual void BuyFailedHandler(string data)
        {
            Debug.Log(string.Format("BuyFailedHandler:{0}", data));
            if (this._uiView != null)
            {
                _uiView.HideDataLoading();
            }

            List<string> dataList = FormatUtil.DeserializeJsonInfo(data);
            if (dataList != null)
            {
                if (dataList.Count < 1)
                {
                    return;
                }

                if (dataList[0] == "GOOGLE" || dataList[0] == "GOOGLE_CREDIT")
                {
                    Debug.Log(string.Format("BuyFailedHandler:{0}", "GOOGLE"));
                    TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip)
                    {
                        Content = string.Format(LocalizationManager.Instance().GetLocalizationText("BuyCoinsFailed"), LocalizationManager.Instance().GetLocalizationText("CoinsText")),
                        ShowTime = 2f,
                    };
                    dispatcher.Dispatch("ShowCommonTip", param);
                    return;
                }

                if (dataList[0] == "BluePay")
                {
                    Debug.Log(string.Format("BuyFailedHandler:{0}", "BluePay"));
                    if (dataList.Count >= 5)
                    {
                        string payCode = dataList[2].ToString();
                        string payNotice = LocalizationManager.Instance().GetLocalizationText(StringBuilderHelper.GetPathString("BluepayCode_Tips_", payCode));
                        if (payCode.Equals("404"))
                        {
                            dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                .Content(payNotice)
                                .OKText(LocalizationManager.Instance().GetLocalizationText("JumpToFeedbackText"))
                                .OKEvent("ShowFeedbackView", true)
                                .CancelText(LocalizationManager.Instance().GetLocalizationText("JumpToSettingText"))
                                .CancelCallBack(OnOpenAppDetailSetting, true)
                                .ShowClose(true)
                                .ShowBlackBg(true));
                            return;
                        }
                        else if (payCode.Equals("403"))
                        {
                            dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                .Content(payNotice)
                                .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                                .ShowClose(true)
                                .ShowTwoBtn(false)
                                .ShowBlackBg(true));
                            return;
                        }
                        else if (!string.IsNullOrEmpty(payNotice))
                        {
                            dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                .Content(payNotice)
                                .OKText(LocalizationManager.Instance().GetLocalizationText("JumpToFeedbackText"))
                                .ShowClose(true)
                                .ShowBlackBg(true)
                                .ShowTwoBtn(false)
                                .OKEvent("ShowFeedbackView", true));
                            return;
                        }
                    }
                    dispatcher.Dispatch("ShowConfirmWindow",
                                ConfirmWindow.WindowInfo()
                                .Content(LocalizationManager.Instance().GetLocalizationText("BluepayCode_Tips_other"))
                                .OKText(LocalizationManager.Instance().GetLocalizationText("JumpToFeedbackText"))
                                .ShowClose(true)
                                .ShowBlackBg(true)
                                .ShowTwoBtn(false)
                                .OKEvent("ShowFeedbackView", true));
                }

            }
        }
        #endregion
        #region 各获取商城方法

        protected void RequestPayChannels(string apiName, Action callback)
        {
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct")
                .ApiRoute("goods")
                .ApiName(apiName)
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ChannelResponseParameter())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestPayChannels:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::RequestPayChannels failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                ChannelResponseParameter data = apiResponse._apiResponse as ChannelResponseParameter;
                if (data != null)
                {
                    if (data._channelList.Count > 0)
                    {
                        PaymentModel.Instance._channelList = data._channelList;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    Debug.Log("RequestPayChannels | parse data fail");
                }
            });
        }


        protected void RequestPayChannelsWithBarType(Action callback)
        {
            _uiView.ShowDataLoading();
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct")
                .ApiRoute("goods")
                .ApiName("channel_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new ChannelsWithBarType())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _uiView.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestChannelsWithBarType:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("RequestChannelsWithBarType failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                ChannelsWithBarType data = apiResponse._apiResponse as ChannelsWithBarType;
                if (data != null)
                {
                    PaymentModel.Instance._channelsWithBarType = data;
                    for (int i = 0; i < data._barTypeChannels.Count; i++)
                    {
                        BarTypeChannels leftBarChannel = data._barTypeChannels[i];
                        if (leftBarChannel._leftBarType == "1")
                        {
                            SortSmsChannels(leftBarChannel._channelList);
                            break;
                        }
                    }
                    callback?.Invoke();
                }
                else
                {
                    Debug.Log("RequestChannelsWithBarType | parse data fail");
                }
            });
        }

        private void SortSmsChannels(List<Channel> channels)
        {
            string[] telcoNames = NativeServiceManager.Instance().AllPhoneSimTelcoName;
            if (telcoNames == null)
                return;

            for (int i = 0; i < telcoNames.Length; i++)
            {
                string telcoName = telcoNames[i];
                for (int k = 0; k < channels.Count; k++)
                {
                    Channel chan = channels[k];
                    if (simNameDic[chan._channelName].Equals(telcoName))
                    {
                        channels.Remove(chan);
                        channels.Insert(Math.Min(i, channels.Count), chan);
                        chan._simCard = SimCardEnum.First + i;
                    }
                }
            }
        }


        /// <summary>
        /// 返回シムカードのインデックス
        /// </summary>
        /// <param name="channelName">SMS_AIS_BLUE,SMS_TRUE_BLUE, SMS_DTAC_BLUE</param>
        /// <returns>シムカードのインデックス、存在しない時はSimCardEnum.None返回</returns>
        public static SimCardEnum GetSimIndex(string channelName)
        {
            string simName;
            if (simNameDic.TryGetValue(channelName, out simName))
            {
                string[] allSimName = NativeServiceManager.Instance().AllPhoneSimTelcoName;
                if (allSimName != null && allSimName.Length > 0)
                {
                    for (int i = 0; i < allSimName.Length; i++)
                    {
                        if (allSimName[i] == simName)
                        {
                            if (i == 0)
                                return SimCardEnum.First;
                            else
                                return SimCardEnum.Second;
                        }
                    }
                }
            }
            return SimCardEnum.None;
        }

#region Get_Goods
        protected void RequestGoodsOfChannel(string channelName, Action callback)
        {
            GoodsListRequestParameter parameter = new GoodsListRequestParameter();
            parameter._channelName = channelName;
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct")
                .ApiRoute("goods")
                .ApiName("coins_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new GoodsListResponseParameter())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                this.HideChannelDataLoading(channelName);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestGoodsOfChannel:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::RequestGoodsOfChannel failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                GoodsListResponseParameter data = apiResponse._apiResponse as GoodsListResponseParameter;
                if (data != null)
                {
                    data.SetGoodsType(MoneyType.Coins);
                    DictionaryHelper.AddOrSet(PaymentModel.Instance._channelChipListDic, channelName, data._goodsList);
                    if (channelName == "GOOGLE" || channelName == "GOOGLE_CREDIT")
                    {
                        RequestGoogleGoodsDetail(data._goodsList, channelName, PayMentTabType.CoinsType);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    Debug.Log("LoadGoodsList | parse data fail");
                    return;
                }
            });
        }

        protected void RequestDiamondsOfChannel(string channelName, Action callback)
        {
            GoodsListRequestParameter parameter = new GoodsListRequestParameter();
            parameter._channelName = channelName;
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct")
                .ApiRoute("goods")
                .ApiName("diamonds_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new GoodsListResponseParameter())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                this.HideChannelDataLoading(channelName);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestGoodsOfChannel:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::RequestGoodsOfChannel failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                GoodsListResponseParameter data = apiResponse._apiResponse as GoodsListResponseParameter;
                if (data != null)
                {
                    data.SetGoodsType(MoneyType.Diamonds);
                    DictionaryHelper.AddOrSet(PaymentModel.Instance._channelDiamondListDic, channelName, data._goodsList);
                    if (channelName == "GOOGLE" || channelName == "GOOGLE_CREDIT")
                    {
                        RequestGoogleGoodsDetail(data._goodsList, channelName, PayMentTabType.DiamondsType);
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    Debug.Log("LoadGoodsList | parse data fail");
                    return;
                }
            });
        }
        #endregion

        #region 兑换
        protected void RequestDiamondExchangeCoinList(Action callback)
        {
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("goods.direct")
                .ApiRoute("goods")
                .ApiName("diamonds_exchange_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new DiamondExchangeListResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _uiView.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestDiamondExchangeCoinList:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::RequestDiamondExchangeCoinList failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                DiamondExchangeListResponse data = apiResponse._apiResponse as DiamondExchangeListResponse;
                if (data != null)
                {
                    if (data._exchangeList.Count > 0)
                    {
                        PaymentModel.Instance._exchangeList = data._exchangeList;
                        if (callback != null)
                        {
                            callback();
                        }
                    }
                }
                else
                {
                    Debug.Log("RequestDiamondExchangeCoinList | parse data fail");
                    return;
                }
            });
        }

        public void RequestUseDiamondBuyCoins(DiamondsExchangeGoods goods, Action<DiamondsExchangeCoinsResponse> successCallback = null, Action failedCallback = null)
        {
            DiamondsExchangeCoinsParameter parameter = new DiamondsExchangeCoinsParameter();
            parameter._goodsId = goods._goodsId;
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("use_diamonds_buy_chips")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new DiamondsExchangeCoinsResponse())
                .CallTimeout(20)
                .Build();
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
                    failedCallback?.Invoke();
                    return;
                }
                DiamondsExchangeCoinsResponse data = apiResponse._apiResponse as DiamondsExchangeCoinsResponse;
                if (data != null)
                {
                    successCallback?.Invoke(data);
                }
                else
                {
                    Debug.Log("RequestUseDiamondBuyCoins | parse data fail");
                    failedCallback?.Invoke();
                    return;
                }
            });
        } 
        #endregion

        #region 购买画面显示关闭
        public virtual void ShowBuyGoodsLoading()
        {
            _uiView.ShowDataLoading(true, Vector3.zero, 0f);
        }

        public virtual void HideChannelDataLoading(string channelName)
        {
            _uiView.HideDataLoading();
        }
        #endregion

        #region 获取Google商品信息
        public virtual void SendGoogleGoodsDetail(string goodsDetail)
        {
        }

        public virtual void SendGoogleDiamondsDetail(string goodsDetail)
        {
        }

        public virtual void SendGoogleCreditGoodsDetail(string goodsDetail)
        {
        }

        public virtual void SendGoogleCreditDiamondsDetail(string goodsDetail)
        {
        }

        protected void RequestGoogleGoodsDetail(List<Goods> goodList, string channelName, PayMentTabType payType = PayMentTabType.CoinsType)
        {
            Debug.Log("RequestGoogleGoodsDetail");
            if (goodList == null || goodList.Count == 0) return;
            string split = "#";
            string[] arrayOfIds = new string[goodList.Count];
            for (int i = 0; i < goodList.Count; i++)
            {
                arrayOfIds[i] = goodList[i]._goodsId;
            }

            if (payType == PayMentTabType.CoinsType)
            {
                if (channelName.Equals("GOOGLE"))
                {
                    CallNativeManager.Instance().CallGoogleGoodsDetail(split, string.Join(split, arrayOfIds), this.gameObject.name, "SendGoogleGoodsDetail");
                }
                else if (channelName.Equals("GOOGLE_CREDIT"))
                {
                    CallNativeManager.Instance().CallGoogleGoodsDetail(split, string.Join(split, arrayOfIds), this.gameObject.name, "SendGoogleCreditGoodsDetail");
                }
            }
            else if (payType == PayMentTabType.DiamondsType)
            {
                if (channelName.Equals("GOOGLE"))
                {
                    CallNativeManager.Instance().CallGoogleGoodsDetail(split, string.Join(split, arrayOfIds), this.gameObject.name, "SendGoogleDiamondsDetail");
                }
                else if (channelName.Equals("GOOGLE_CREDIT"))
                {
                    CallNativeManager.Instance().CallGoogleGoodsDetail(split, string.Join(split, arrayOfIds), this.gameObject.name, "SendGoogleCreditDiamondsDetail");
                }
            }
        }
        #endregion


        #endregion
        #region 购买
        #region 筹码购买
        protected void RequestBuyCoinGoods(Channel channel, Goods good)
        {
            Debug.Log(string.Format("RequestBuyCoinGoods:{0}", channel._businessName));
            switch (channel._businessName)
            {
                case "6":
                    BuyGoogleGoods(good);
                    break;
                case "1":
                    BuyUnipinGoods(channel._channelName, good);
                    break;
                case "4":
                    BuyMinopayGoods(channel._channelName, good);
                    break;
                case "2":
                    BuyCodaGoods(channel._channelName, good);
                    break;
                case "3":
                    BuyBluePayGoods(channel, good);
                    break;
                default:
                    break;
            }
        }
        #region Google内購入をリクエスト
        private void BuyGoogleGoods(Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            _uiView.ShowDataLoading();
            GoogleRequestParameter parameter = new GoogleRequestParameter();
            parameter._goodsId = goodsInfo._goodsId;
            parameter._goodsPrice = goodsInfo._price;

            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("pay.direct")
                .ApiRoute("payment")
                .ApiName(_isBankruptPayFlag?"google_bankrupt_pay":"google_pay")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new GoogleOrderResponse())
                .CallTimeout(20)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _uiView.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("BuyGoogleGoods:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::BuyGoogleGoods failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                GoogleOrderResponse data = apiResponse._apiResponse as GoogleOrderResponse;
                if (data != null)
                {
                    string payHandle = "GoogleBuyChipsSuccess";
                    if (goodsInfo._payType == MoneyType.Diamonds)
                    {
                        payHandle = "GoogleBuyDiamondsSuccess";
                    }

                    string[] info = { goodsInfo._goodsId, data._order, this.gameObject.name, payHandle, "GoogleBuyFailed" };
                    CallNativeManager.Instance().CallStartGooglePay(info);
                }
                else
                {
                    Debug.Log("OnGoogleOrder | parse data fail");
                    return;
                }
            });
        }
        #endregion
        private void BuyUnipinGoods(string channelName, Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            ApiWebOrder(channelName, goodsInfo._goodsId, "unipin_pay");
        }

        private void ApiWebOrder(string channelName, string goodsID, string apiName)
        {
            _uiView.ShowDataLoading();
            OrderRequestParameter parameter = new OrderRequestParameter();
            parameter._channelName = channelName;
            parameter._goodsID = goodsID;
            parameter._platformId = "0";
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("pay.direct")
                .ApiRoute("payment")
                .ApiName(apiName)
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new WebOrderResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _uiView.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("ApiWebOrder:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::ApiWebOrder failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                WebOrderResponse data = apiResponse._apiResponse as WebOrderResponse;
                if (data != null)
                {
                    CallNativeManager.Instance().CallStartWebPay(data._url);
                }
                else
                {
                    Debug.LogError("OnWebOrder|parse data failed");
                    return;
                }
            });
        }

        private void BuyMinopayGoods(string channelName, Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            if (channelName.Equals("TELKOMSEL_MIMOPAY") || channelName.Equals("INDOSAT_MIMOPAY") || channelName.Equals("XL_MIMOPAY") || channelName.Equals("THREE_MIMOPAY"))
            {
                ApiSmsMimopayOrder(channelName, goodsInfo);
            }
            else
            {
                ApiWebOrder(channelName, goodsInfo._goodsId, "mimopay_bank");
            }
        }
        private void ApiSmsMimopayOrder(string channelName, Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            _uiView.ShowDataLoading();
            OrderRequestParameter parameter = new OrderRequestParameter();
            parameter._channelName = channelName;
            parameter._goodsID = goodsInfo._goodsId;
            parameter._platformId = "0";
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("pay.direct")
                .ApiRoute("payment")
                .ApiName("mimopay_sms")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new MimopayOrderResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _uiView.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("ApiSmsMimopayOrder:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::ApiSmsMimopayOrder failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                MimopayOrderResponse data = apiResponse._apiResponse as MimopayOrderResponse;
                if (data != null)
                {
                    MimopaySDKInfo info = new MimopaySDKInfo()
                    {
                        _transitionId = data._transitionId,
                        _merchantCode = data._merchantCode,
                        _productName = data._productName,
                        _stagingKey = data._stagingKey,
                        _gatewayKey = data._gatewayKey,
                        _mimoPayIsOnline = data._mimoPayIsOnline,
                        _amount = goodsInfo._price,
                        _channelNema = channelName
                    };
                    string json = Json.Serialize(info.ToDictionary());

                    CallNativeManager.Instance().CallStartMimopay(json);
                }
                else
                {
                    Debug.LogError("ApiSmsMimopayOrder|parse data failed");
                    return;
                }
            });
        }

        private void BuyCodaGoods(string channelName, Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            if (channelName.Equals("H3L_CODA") ||
                channelName.Equals("XL_CODA") ||
                channelName.Equals("INDOSAT_CODA") ||
                channelName.Equals("TELKOMSEL_CODA"))
            {
                ApiSmsCodaOrder(channelName, goodsInfo);
            }
            else
            {
                ApiWebOrder(channelName, goodsInfo._goodsId, "coda_bank_pay");
            }
        }
        private void ApiSmsCodaOrder(string channelName, Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            _uiView.ShowDataLoading();
            OrderRequestParameter parameter = new OrderRequestParameter();
            parameter._channelName = channelName;
            parameter._goodsID = goodsInfo._goodsId;
            parameter._platformId = "0";
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("pay.direct")
                .ApiRoute("payment")
                .ApiName("coda_sms_pay")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new CodaOrderResponse())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                _uiView.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("ApiSmsCodaOrder:: network failed");
                    NetFailedHandle(apiRequest, () => { _uiView.ShowDataLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("BaseShopMediator::ApiSmsCodaOrder failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                CodaOrderResponse data = apiResponse._apiResponse as CodaOrderResponse;
                if (data != null)
                {
                    CodaSDKInfo info = new CodaSDKInfo()
                    {
                        _apiKey = data._apiKey,
                        _apiEnv = data._apiEnv,
                        _orderId = data._orderId,
                        _amount = goodsInfo._price,
                        _userId = UserInfoManager.Instance()._selfBaseInfo._userID
                    };
                    string json = Json.Serialize(info.ToDictionary());

                    CallNativeManager.Instance().CallStartCodaPay(json);
                }
                else
                {
                    Debug.LogError("ApiSmsCodaOrder | parse data failed");
                    return;
                }
            });
        }
        #endregion



        protected void OnRequestSendGoods(IEvent evt)
        {
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }
            if (evt == null || evt.data == null)
            {
                return;
            }
            ShopOrderManager.OrderInfo info = evt.data as ShopOrderManager.OrderInfo;
            ShopOrderManager.Instance().RequestSendGoods(info, true, null, null);
        }
        private void BuyBluePayGoods(Channel channel, Goods goodsInfo)
        {
            if (goodsInfo == null) { return; }
            if (channel._paymentType == 2)
            {
                ToRequestBluePay(false, channel._channelName, goodsInfo);
            }
            else if (channel._paymentType == 1)
            {
                ToRequestBluePay(true, channel._channelName, goodsInfo);
            }
        }

        #region 购买Handler
        private void OnBuyCashcardGoods(IEvent evt)
        {
            Debug.Log("OnBuyCashcardGoods");
            object[] mBuyCashCardData = evt.data as object[];
            if (mBuyCashCardData == null || mBuyCashCardData.Length != 2)
            {
                Debug.LogError("BuyCashcardGoods param error");
                return;
            }
            Channel channel = mBuyCashCardData[0] as Channel;
            Goods good = mBuyCashCardData[1] as Goods;
            Debug.Log(string.Format("BuyCashcardGoods Goods._goodsId={0}", good._goodsId));
            RequestBuyCoinGoods(channel, good);
        }
        #endregion
        #endregion
        #region Google购买回调
        public void GoogleBuyChipsSuccess(string data)
        {
            Debug.Log("GoogleBuyChipsSuccess");
            ParseGoogleBuySuccessInfo(data, MoneyType.Coins);
        }

        public void GoogleBuyDiamondsSuccess(string data)
        {
            Debug.Log("GoogleBuyDiamondsSuccess");
            ParseGoogleBuySuccessInfo(data, MoneyType.Diamonds);
        }

        public void ParseGoogleBuySuccessInfo(string data, MoneyType moneytType)
        {
            Debug.Log(string.Format("ParseGoogleBuySuccessInfo google buy:{0}", data));
            List<string> dataList = FormatUtil.DeserializeJsonInfo(data);
            if (dataList != null && dataList.Count >= 2)
            {
                ShopOrderManager.OrderInfo info = new ShopOrderManager.OrderInfo();
                info._purchaseData = dataList[0];
                info._dataSignature = dataList[1];
                info._coinsType = moneytType;

                Debug.Log(StringBuilderHelper.GetPathString("google _purchaseData:", info._purchaseData));
                Debug.Log(StringBuilderHelper.GetPathString("google _dataSignature:", info._dataSignature));
                ShopOrderManager.Instance().RequestSendGoods(info, false, OnGoogleReqSendGoodsSuccess, OnGoogleReqSendGoodsFailed);
            }
            else
            {
                Debug.Log("GoogleBuy dataList == null or dataList.Count < 2");
                List<string> infoList = new List<string>();
                infoList.Add("GOOGLE");
                BuyFailedHandler(Json.Serialize(infoList));
            }
        }

        public void GoogleBuyFailed(string data)
        {
            Debug.Log(string.Format("GooglePay failed , reason:{0}", data));
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                .Content(LocalizationManager.Instance().GetLocalizationText("GooglePayBuyFailedReason"))
                .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                .OKEvent("LogOut", true)
                .ShowTwoBtn(false)
                .ShowClose(true)
                .ShowBlackBg(true));
        }

        protected virtual void OnGoogleReqSendGoodsSuccess(ShopOrderManager.OrderInfo info)
        {
            Debug.Log("OnGoogleReqSendGoodsSuccess");
            List<string> infoList = new List<string>();
            infoList.Add("GOOGLE");
            BuySuccessHandler(Json.Serialize(infoList));
            ReqConsumeOrder(info);
            if (_uiView.gameObject.activeInHierarchy)
            {
                StartCoroutine(waitForReqestUserMoney());
            }
        }

        protected virtual void OnGoogleReqSendGoodsFailed(ShopOrderManager.OrderInfo info)
        {
            Debug.Log("OnGoogleReqSendGoodsFailed");
            List<string> infoList = new List<string>();
            infoList.Add("GOOGLE");
            BuyFailedHandler(Json.Serialize(infoList));
        }

        private void ReqConsumeOrder(ShopOrderManager.OrderInfo order)
        {
            if (order == null)
            {
                Debug.LogError("BaseShopMediator ReqConsumeOrder order = null");
                return;
            }
            Debug.Log(StringBuilderHelper.GetPathString("ReqConsumeOrder _purchaseData=", order._purchaseData));
            Debug.Log(StringBuilderHelper.GetPathString("ReqConsumeOrder _dataSignature=", order._dataSignature));
            ShopOrderManager.Instance().ConsumePurchasedOrder(order._purchaseData);
        }
        #endregion

        #region setupChips
        protected void GetBoth(List<Goods> goodList , List<IDictionary> goodDetailList)
        {
            if (goodDetailList == null) { return; }
            List<Goods> notFoundGoodList = new List<Goods>();
            for (int i = 0; i < goodList.Count; i++)
            {
                if (IsDeleteGood(goodList[i], goodDetailList))
                {
                    notFoundGoodList.Add(goodList[i]);
                }
            }
            for (int i = 0; i < notFoundGoodList.Count; i++)
            {
                goodList.Remove(notFoundGoodList[i]);
            }
        }

        protected List<IDictionary> DeserializeGoodsDetail(string goodsDetail)
        {
            try
            {
                List<object> goodsListInfo = Json.Deserialize(goodsDetail) as List<object>;
                List<IDictionary> goodsInfo = new List<IDictionary>();
                for (int i = 0; i < goodsListInfo.Count; i++)
                {
                    goodsInfo.Add(Json.Deserialize(goodsListInfo[i].ToString()) as IDictionary);
                }
                return goodsInfo;
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return null;
            }
        }

        protected bool IsDeleteGood(Goods good, List<IDictionary> goodDetailList)
        {
            for (int i = 0; i < goodDetailList.Count; i++)
            {
                IDictionary goodDetail = goodDetailList[i];
                string goodsId = ApiParamHelper.GetStringFromIDict(goodDetail, "productId", "");
                if (good._goodsId == goodsId)
                {
                    good._price = ApiParamHelper.GetStringFromIDict(goodDetail, "price", "");
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 其他校验

        /// <summary>
        /// APP内设定画面を空く
        /// </summary>
        private void OnOpenAppDetailSetting()
        {
#if !UNITY_EDITOR && UNITY_ANDROID
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jc.GetStatic<AndroidJavaObject>("currentActivity").Call("OpenAppDetailSettingIntent");
#endif
        }

        protected void requestUserMoney()
        {
            IWWWPackage apiRequest = ApiPackage.Builder()
               .Url(WWWManager.Instance().GetApiHost())
               .ApiModule("user.direct")
               .ApiRoute("baseinfo")
               .ApiName("self_base_info")
               .ApiToken(AccountManager.Instance().GetUserToken())
               .ApiResponse(new UserBaseInfo())
               .CallTimeout(5f)
               .RetryTimes(3)
               .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("requestUserMoney:: network failed");
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("BaseShopMediator::requestUserMoney failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                UserBaseInfo data = apiResponse._apiResponse as UserBaseInfo;
                if (data != null)
                {
                   
                    Debug.Log("requestUserMoney");
                    UserInfoManager.Instance().SetUserInfo(data);
                    if (_uiView.gameObject.activeInHierarchy)
                    {
                        dispatcher.Dispatch("UserMoneyChanged");
                    }
                }
                else
                {
                    Debug.Log("requestUserMoney | parse data failed");
                }
            });
        }

        IEnumerator waitForReqestUserMoney()
        {
            yield return Yielders.GetWaitForSeconds(1f);
            requestUserMoney();
            dispatcher.Dispatch("RoomAkPlayNow");
        }

        private void OnApiBroadcastOrderDeliverSuccess(IEvent evt)
        {
            if (evt == null || evt.data == null)   // データ不正の場合、エラーを出し返します
            {
                Debug.LogErrorFormat("OnApiBroadcastOrderDeliverSuccess param is null");
                return;
            }
            OrderDeliverSuccess odvs = evt.data as OrderDeliverSuccess;
        }
        #endregion

        #region BluePay相関

        private void ToRequestBluePay(bool pIsSMS, string channelName, Goods goodsInfo)
        {
            BluePayRequest parameter = new BluePayRequest();
            parameter.v_RequestType = pIsSMS ? "1" : "2";//smsだったら1
            parameter.v_ChannelName = channelName;
            parameter.v_GoodsID = goodsInfo._goodsId;
            parameter.v_PlatformID = "0";
            parameter.v_CashCardID = goodsInfo._cashCardId;
            parameter.v_GoodType = goodsInfo._payType == MoneyType.Coins ? "0" : "1";


            if (!pIsSMS)
                dispatcher.Dispatch("ShowSceneLoading"); // URL payment don't call byNative

            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("pay.direct")
                .ApiRoute("payment")
                .ApiName(_isBankruptPayFlag ? "blue_bankrupt_pay" : "bluepay")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new BluePayResponse())
                .CallTimeout(20)
                .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                dispatcher.Dispatch("HideSceneLoading");

                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("ApiRequestBluePay:: network failed");
                    NetFailedHandle(apiRequest, () => { ShowBuyGoodsLoading(); });
                    return;
                }
                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("BaseShopMediator::ApiRequestBluePay failed, code:{0}", apiResponse.ApiResultCode());
                    if(apiResponse.ApiResultCode().Equals("1501"))
                    {
                        Debug.Log("ApiRequestBluePay fail, Shop_Goods_Changed");
                    }else if(apiResponse.ApiResultCode().Equals("1503"))
                    {
                        IDictionary prompt = apiResponse._apiResult["p"] as IDictionary;
                        string code = prompt["a"] as string;
                        BluePayCodeHandle(code);
                    }
                    return;
                }
                BluePayResponse data = apiResponse._apiResponse as BluePayResponse;
                if (data != null)
                {
                    string code = data.m_Code;
                    if (code.Equals("200"))
                    {
                        ToRequestBluePaySuccess();
                    }
                    else
                    {
                        if (pIsSMS && data.IsSMSRightStatus)
                        {
                            Debug.LogErrorFormat("ToRequestBluePay SMS: TargetCode:{0}, Content:{1}", data.v_SMS_TargetCode, data.v_SMS_Content);
                            string[] info = { data.v_SMS_TargetCode, data.v_SMS_Content };
                            CallNativeManager.Instance().CallDealBluePaySms(info);
                        }
                        else
                        {
                            BluePayCodeHandle(code);
                        }
                    }
                }
                else
                {
                    Debug.Log("ApiRequestBluePay : parse data fail");
                }
            });
        }

        private void BluePayCodeHandle(string payCode)
        {
            string payNotice = LocalizationManager.Instance().GetLocalizationText(StringBuilderHelper.GetPathString("BluepayCode_Tips_", payCode));
            if (payCode.Equals("404"))
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo()
                    .Content(payNotice)
                    .OKText(LocalizationManager.Instance().GetLocalizationText("JumpToFeedbackText"))
                    .OKEvent("ShowFeedbackView", true)
                    .CancelText(LocalizationManager.Instance().GetLocalizationText("JumpToSettingText"))
                    .CancelCallBack(OnOpenAppDetailSetting, true)
                    .ShowClose(true)
                    .ShowBlackBg(true));
            }
            else if (payCode.Equals("403"))
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo()
                    .Content(payNotice)
                    .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                    .ShowClose(true)
                    .ShowTwoBtn(false)
                    .ShowBlackBg(true));
            }
            else if (string.IsNullOrEmpty(payNotice))
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo()
                    .Content(LocalizationManager.Instance().GetLocalizationText("BluepayCode_Tips_other"))
                    .OKText(LocalizationManager.Instance().GetLocalizationText("JumpToFeedbackText"))
                    .ShowClose(true)
                    .ShowBlackBg(true)
                    .ShowTwoBtn(false)
                    .OKEvent("ShowFeedbackView", true));
            }
            else
            {
                dispatcher.Dispatch("ShowConfirmWindow",
                    ConfirmWindow.WindowInfo()
                    .Content(payNotice)

                    .OKText(LocalizationManager.Instance().GetLocalizationText("JumpToFeedbackText"))
                    .ShowClose(true)
                    .ShowBlackBg(true)
                    .ShowTwoBtn(false)
                    .OKEvent("ShowFeedbackView", true));
            }
        }

        protected virtual void ToRequestBluePaySuccess()
        {
        }
        #endregion
    }
}
