/*
 * Drives the bankruptcy purchase popup, which lists coin goods for one selected payment channel.
 * Init looks up each child widget by path and wires the buttons. FadeIn then dispatches
 * BankruptInitData, AddChannelDropDownoptions hands the channel list to the drop-down and requests
 * goods for the first channel, and RefreshView lays out the goods that come back. Channels with
 * payment type 2 get a cash-card code field and a pooled scroll list of PayDiscountBtn items,
 * while other channels reuse two fixed discount buttons. Purchases leave the view only as
 * dispatched events that carry the channel and a Goods object.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.api;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class BankruptcyPayView : UIView
    {
        #region field

        private Button _closeBtn;
        private Text _noContentText;

        /// <summary>
        /// The channel list panel; SetDropDownEnable keeps it and the two arrow images in step.
        /// </summary>
        private GameObject _dropDownMement;
        private Button _dropDownClickGo;

        private Button _chooseChannelBtn;
        private Image _channelBtnImg;

        private Image _channelUpArrow;
        private Image _channelDownArrow;

        private GameObject _inputBar;
        private TFInputField _cashCardInput;
        private Button _cashcardPayBtn;

        /// <summary>
        /// Set only by RefreshView, so it stays null until the first goods list arrives, and until
        /// then the cash-card pay button does nothing.
        /// </summary>
        private BankruptcyChannelView _payChannelView;
        private Channel _selectChannel;

        // non-cashcard goods
        private GameObject _normalView;
        private PayDiscountBtn _discountBtn1;
        private PayDiscountBtn _discountBtn2;

        // cashcard goods
        private GameObject _cardView;
        private EnhanceScrollView _cardScrollView;
        /// <summary>
        /// Pool of card buttons for the cash-card layout; it only grows, and surplus entries are
        /// hidden rather than destroyed.
        /// </summary>
        private List<PayDiscountBtn> _cardGoodList;
        /// <summary>
        /// World-space x of the background image, captured once in Init and passed to the scroll
        /// view with each item list.
        /// </summary>
        private float _cardViewCenterX;

        #endregion field


        #region method

        /// <summary>
        /// Must run once before the view is used, because the click handlers, FadeOut and
        /// RefreshView all rely on the fields it fills. The two fixed discount buttons reuse an
        /// existing PayDiscountBtn component and add one only when it is missing.
        /// </summary>
        internal void Init()
        {
            // init fields
            _popUpViewType = PopUpViewType.MiddleType;

            _closeBtn = GetChildUIButton("Panel/Button_Close");

            _normalView = GetChildGameObject("Panel/NormalView");
            var discountGo1 = GetChildGameObject("Panel/NormalView/Button_Discount1");
            var discountGo2 = GetChildGameObject("Panel/NormalView/Button_Discount2");
            // The fixed buttons are set up only when both objects exist; if either is missing,
            // both fields stay null.
            if (discountGo1 != null && discountGo2 != null) {
                _discountBtn1 = discountGo1.GetComponent<PayDiscountBtn>();
                if (_discountBtn1 == null) {
                    _discountBtn1 = discountGo1.AddComponent<PayDiscountBtn>();
                }
                _discountBtn2 = discountGo2.GetComponent<PayDiscountBtn>();
                if (_discountBtn2 == null) {
                    _discountBtn2 = discountGo2.AddComponent<PayDiscountBtn>();
                }
            }

            _cardView = GetChildGameObject("Panel/CardView");
            _cardScrollView = GetChildGameObject("Panel/CardView/ScrollView").GetComponent<EnhanceScrollView>();

            _noContentText = GetChildUIText("Panel/Text_NoData");
            _noContentText.text = LocalizationManager.Instance().GetLocalizationText("No_Goods");

            _chooseChannelBtn = GetChildUIButton("Panel/Button_PayChannel");
            _channelBtnImg = GetChildUIImage("Panel/Button_PayChannel/Image_PayChannel_BG/Image_PayChannel");
            _channelUpArrow = GetChildUIImage("Panel/Button_PayChannel/Image_Select/Image_Arrow1");
            _channelDownArrow = GetChildUIImage("Panel/Button_PayChannel/Image_Select/Image_Arrow2");

            _dropDownMement = GetChildGameObject("Panel/Button_PayChannel/PayChannelView");
            if (_dropDownMement != null &&
                _channelUpArrow != null &&
                _channelDownArrow != null) {
                // Starts with the drop-down closed: the panel is hidden and the down arrow is
                // shown.
                SetDropDownEnable(false);
            }

            // The channel list component is added to the drop-down panel at runtime and
            // initialised here.
            _payChannelView = _dropDownMement.AddComponent<BankruptcyChannelView>();
            _payChannelView.Init();

            _dropDownClickGo = GetChildUIButton("Panel/Button_PayChannel/PayChannelView/Click_Mask");

            _inputBar = GetChildGameObject("Panel/PaymentCode");
            _cashCardInput = GetChildUITFInputField("Panel/PaymentCode/BankruptInputField");
            _cashcardPayBtn = GetChildUIButton("Panel/PaymentCode/Button");

            _cardGoodList = new List<PayDiscountBtn>();

            _cardViewCenterX = GetChildTransform("Panel/Image_BG").position.x;

            // Listeners are attached last because their handlers use the widgets found above.
            InitClick();
        }

        private void InitClick()
        {
            _closeBtn.onClick.AddListener(delegate
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                FadeOut();
            });
            _chooseChannelBtn.onClick.AddListener(delegate
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                // Opens the channel list; the Click_Mask button inside the list closes it again.
                SetDropDownEnable(true);
            });
            _dropDownClickGo.onClick.AddListener(delegate
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                SetDropDownEnable(false);
            });
            _cashcardPayBtn.onClick.AddListener(delegate
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                // The card code is read as typed. An empty code shows a two-second tip instead of
                // buying.
                var cardCode = _cashCardInput.text;
                if (!string.IsNullOrEmpty(cardCode)) {
                    // With a code but no channel chosen yet, the click does nothing.
                    if (_selectChannel == null) {
                        return;
                    }
                    var cashCardGoods = new Goods();
                    // The goods id comes from the first pooled card button, which RefreshView
                    // fills when the channel uses payment type 2. Only that id and the typed code
                    // go into the dispatched Goods.
                    cashCardGoods._goodsId = _cardGoodList[0]._goods._goodsId;
                    cashCardGoods._cashCardId = cardCode;
                    dispatcher.Dispatch("BuyCardCoinGoods", new object[] { _selectChannel, cashCardGoods });
                    return;
                }

                Debug.Log("please input correct cardId");
                var tipConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                tipConfig.Content = LocalizationManager.Instance().GetLocalizationText("PayCardCode_Is_Null");
                tipConfig.ShowTime = 2;
                dispatcher.Dispatch("ShowCommonTip", tipConfig);
            });
        }

        public override void FadeIn()
        {
            base.FadeIn();
            // Each time the popup opens, it asks again for channel data.
            dispatcher.Dispatch("BankruptInitData");
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // Clears the typed card code so it is not shown the next time the popup opens.
            _cashCardInput.text = "";
            base.FadeOut(isNeedDestroy);
        }

        private void OnDropDownValueChange(int value)
        {
            dispatcher.Dispatch("LoadChannelGoods", value);
        }

        /// <summary>
        /// The up arrow shows while the list is open and the down arrow while it is closed.
        /// </summary>
        public void SetDropDownEnable(bool active)
        {
            _dropDownMement.SetActive(active);
            _channelUpArrow.gameObject.SetActive(active);
            _channelDownArrow.gameObject.SetActive(!active);
        }

        /// <summary>
        /// Also requests goods for the first channel, so the popup opens with a default selection.
        /// An empty list requests nothing.
        /// </summary>
        public void AddChannelDropDownoptions(List<Channel> channellist)
        {
            _payChannelView.SetChannels(channellist);
            _curChannelList = channellist;
            if (channellist.Count > 0) {
                dispatcher.Dispatch("LoadChannelGoods", channellist[0]);
            }
        }

        /// <summary>
        /// Makes the channel current and shows its icon, hides all four content areas, then turns
        /// on exactly one layout: the no-goods text, the card view with its input bar, or the
        /// normal view.
        /// </summary>
        public void RefreshView(List<BankruptGoods> goodList, Channel channel)
        {
            _selectChannel = channel;
            _channelBtnImg.sprite = BaseShopMediator.GetSelectedIcon(channel._channelName);
            _channelBtnImg.SetNativeSize();

            _inputBar.SetActive(false);
            _normalView.SetActive(false);
            _cardView.SetActive(false);
            _noContentText.gameObject.SetActive(false);

            // Fewer than two goods, or a null list, counts as no content for every payment type.
            if (goodList == null || goodList.Count < 2) {
                _noContentText.gameObject.SetActive(true);
                return;
            }

            if (channel._paymentType == 2) {
                _inputBar.SetActive(true);
                _cardView.SetActive(true);
                // Grows the pool from the Button_Discount prefab until there is one button per
                // goods entry. Each new button gets a DiscountEnhanceItem so the scroll view can
                // handle it.
                while (goodList.Count > _cardGoodList.Count) {
                    var go = LoadChildWindowSync<PayDiscountBtn>("Button_Discount");
                    go.gameObject.AddComponent<DiscountEnhanceItem>();
                    go.transform.SetParent(_cardScrollView.transform, false);
                    _cardGoodList.Add(go);
                }

                var items = new List<EnhanceItem>();
                // Buttons past the goods count are hidden and left out of the scroll items.
                // Example: with a pool of 5 and 3 goods, buttons 0 to 2 are filled and shown,
                // buttons 3 and 4 are hidden, and 3 items go to the scroll view.
                for (var i = 0; i < _cardGoodList.Count; ++i) {
                    var go = _cardGoodList[i];
                    if (i > goodList.Count - 1) {
                        go.gameObject.SetActive(false);
                    } else {
                        go.gameObject.SetActive(true);
                        go.SetGoodsBtnInfo(channel, goodList[i]);
                        items.Add((EnhanceItem)go.gameObject.GetComponent<DiscountEnhanceItem>());
                    }
                }
                _cardScrollView.SetEnhanceItems(items, _cardViewCenterX);
                return;
            }

            // Other payment types show only the first two goods; any further entries are not
            // displayed.
            _normalView.SetActive(true);
            _discountBtn1.SetGoodsBtnInfo(channel, goodList[0]);
            _discountBtn2.SetGoodsBtnInfo(channel, goodList[1]);
        }

        public Channel GetSelectChannel()
        {
            return _selectChannel;
        }

        /// <summary>
        /// The coroutine decrements the count once per second and stops after secondTimes + 1
        /// waits; for example, 2 gives three one-second waits.
        /// </summary>
        public void StartUpdateCountDown(int secondTimes)
        {
            StartCoroutine(UpdateCountDownText(secondTimes));
        }

        private IEnumerator UpdateCountDownText(int secondTimes)
        {
            while (secondTimes >= 0) {
                --secondTimes;
                yield return Yielders.GetWaitForSeconds(1.0f);
            }
        }
        #endregion method

        #region field

        /// <summary>
        /// Holds the list last passed to AddChannelDropDownoptions.
        /// </summary>
        private List<Channel> _curChannelList = new List<Channel>();

        #endregion field

        #region SubClass

        /// <summary>
        /// One goods button. It shows the price, coin counts, discount label and icon, and
        /// dispatches a purchase for its channel and goods when clicked.
        /// </summary>
        public class PayDiscountBtn : UIView
        {
            private Channel _channel;
            /// <summary>
            /// Public because the cash-card pay handler reads the goods id from the first pooled
            /// button.
            /// </summary>
            public Goods _goods;
            private Button _btn;
            private Text _price;
            private Text _perBuyChips;
            private Text _curBuyChips;
            private Text _name;
            private Text _discountText;
            private GameObject _discount;
            private Image _icon;

            /// <summary>
            /// Widgets are found by child path in Awake, so they are ready before SetGoodsBtnInfo
            /// runs on a freshly loaded button.
            /// </summary>
            protected override void Awake()
            {
                base.Awake();
                _btn = GetComponent<Button>();
                _price = GetChildUIText("Image_Price_BG/Text_Price");
                _perBuyChips = GetChildUIText("Text_Save1");
                _curBuyChips = GetChildUIText("Text_Save2");
                _name = GetChildUIText("Text_Title");
                _discountText = GetChildUIText("Image_Label/Text");
                _discount = GetChildGameObject("Image_Label");
                _icon = GetChildUIImage("Image_Chip");
                InitClick();
            }

            private void InitClick()
            {
                if (_btn != null) {
                    _btn.onClick.AddListener(OnClick);
                }
            }

            /// <summary>
            /// Stores the channel and a Goods copy of the entry before checking the widgets. Clicks
            /// therefore still carry data even when a missing widget makes the method return before
            /// the UI is touched.
            /// </summary>
            public void SetGoodsBtnInfo(Channel channel, BankruptGoods goodsInfo)
            {
                if (goodsInfo == null) {
                    Debug.Log("null == goodsInfo");
                    return;
                }

                // update data
                _channel = channel;
                var goods = new Goods();
                goods._goodsId = goodsInfo._goodsId;
                goods._price = goodsInfo._price;
                goods._rawCoinsCount = goodsInfo._rawCoinsCount;
                goods._buyCoinsCount = goodsInfo._buyCoinsCount;
                goods._brokeTime = goodsInfo._brokeTime;
                goods._isBroke = goodsInfo._isBroke;
                goods._discountInfo = goodsInfo._discountInfo;
                goods._imageId = goodsInfo._url;
                _goods = goods;

                if (null == _btn ||
                    _price == null ||
                    _perBuyChips == null ||
                    _curBuyChips == null ||
                    _name == null ||
                    _discountText == null ||
                    _discount == null ||
                    _icon == null) {
                    Debug.Log("null == cell");
                    return;
                }

                // update UI
                _name.text = goodsInfo._title;

                // The two Google channels show the price string as it is; other channels combine
                // it with the localized ShopMoneyCell text.
                if (channel._channelName == "GOOGLE" ||
                    channel._channelName == "GOOGLE_CREDIT")
                {
                    _price.text = goodsInfo._price;
                } else {
                    _price.text = StringBuilderHelper.GetPathString(goodsInfo._price,
                        LocalizationManager.Instance().GetLocalizationText("ShopMoneyCell"));
                }

                // An empty or "0" discount hides the original count and the label and shows only
                // the bought count. Any other value, such as "20", shows as "+20%" next to both
                // counts. The counts go through long.Parse, which throws on text that is not a
                // whole number.
                if (string.IsNullOrEmpty(goodsInfo._discountInfo) ||
                    goodsInfo._discountInfo.Equals("0"))
                {
                    _perBuyChips.gameObject.SetActive(false);
                    _discount.SetActive(false);
                    _curBuyChips.text = FormatUtil.MoneyFormatFull(long.Parse(goodsInfo._buyCoinsCount));
                } else {
                    _perBuyChips.gameObject.SetActive(true);
                    _discount.SetActive(true);
                    _discountText.text = StringBuilderHelper.GetPathString("+", goodsInfo._discountInfo, "%");
                    _perBuyChips.text = FormatUtil.MoneyFormatFull(long.Parse(goodsInfo._rawCoinsCount));
                    _curBuyChips.text = FormatUtil.MoneyFormatFull(long.Parse(goodsInfo._buyCoinsCount));
                }

                // update icon
                _icon.gameObject.SetActive(false);
                if (string.IsNullOrEmpty(goodsInfo._url)) {
                    Debug.LogError("MessageItemView._showRewardIcon,rewardUrl is null!");
                    return;
                }

                var iconName = LocalImageLoader.GetPictureNameByUrl(goodsInfo._url);
                var icon = AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
                if (null != icon) {
                    _icon.sprite = icon;
                    ImageHelper.AdaptImageSize(_icon);
                    _icon.gameObject.SetActive(true);
                    return;
                }

                LocalImageLoader.GetInstance().LoadImageTexture(_icon, goodsInfo._url, EM_LocalLoaderType.ItemImg, delegate(Image img, bool ret)
                {
                    if (ret) {
                        _icon.gameObject.SetActive(true);
                    }
                });
            }

            private void OnClick()
            {
                // Cash-card goods are bought through the code field of the enclosing view, so
                // their buttons ignore clicks. Every other payment type dispatches BuyCoinGoods
                // with the stored channel and goods.
                if (_channel._paymentType == 2) {
                    return;
                }

                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                if (_channel._paymentType == 1 ||
                    _channel._paymentType == 3) {

                    dispatcher.Dispatch("BuyCoinGoods", new object[] { _channel, _goods });
                    return;
                }
                dispatcher.Dispatch("BuyCoinGoods", new object[] { _channel, _goods });
            }
        }
        #endregion SubClass
    }
}
