/*
 * Shows one shop tile in one of two modes: a coin purchase through a payment channel, or a coin
 * exchange paid with diamonds. Each SetItemData overload stores its own data and clears the other
 * mode's data. BtnClickHanlde uses whichever one is set to choose its action. An exchange first
 * checks the diamond balance, then shows a tip or dispatches "ShowExchangeCoinsView". A purchase
 * dispatches "BuyCoinGoods". RefreshPriceColor recolors the exchange price against the current
 * diamond balance. Init must run before either setter, because the setters write to the controls
 * it looks up.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views {
    public class RoomShopItem : UIView {
        /// <summary>
        /// After any SetItemData call, exactly one of _goodsInfo and _exchangeGoods is non-null.
        /// Before the first call both are null, and clicks do nothing.
        /// </summary>
        public Goods _goodsInfo { get; set; }
        public Channel _paymentChannel { get; set; }
        public DiamondsExchangeGoods _exchangeGoods { get; set; }

        private Text _discountText;
        private Text _originalPrice;
        private Text _curPrice;
        private Button _buyButton;
        private Button _exchangeButton;
        private Text _curExchangePrice;
        private Outline _curExchangePriceOutLine;
        private Image _coinIcon;
        private Image _cardRealImg;
        private Image _tagImage;
        private Text _cardRealPrice;
        private Text _comRealPrice;
        /// <summary>
        /// The Chip_Price group, shown in place of the buy button for channels with payment type 2.
        /// </summary>
        GameObject _cardMent;

        /// <summary>
        /// The Normal pair is used when the diamond balance covers the exchange cost, and the
        /// NotEnough pair when it does not.
        /// </summary>
        private Color32 NormalColor = new Color32(255, 246, 230, 255);
        private Color32 NotEnoughColor = new Color32(220, 30, 20, 255);
        private Color32 NormalOutLineColor = new Color32(170, 70, 00, 255);
        private Color32 NotEnoughOutLineColor = new Color32(250, 170, 80, 255);

        internal void Init() {
            _coinIcon = GetChildUIImage("Image_Commodity");
            _discountText = GetChildUIText("Text_Discount");
            _originalPrice = GetChildUIText("Text_PriceOriginal");
            _curPrice = GetChildUIText("Text_Price");
            _comRealPrice = GetChildUIText("Button_Buy/Text");
            _cardRealPrice = GetChildUIText("Chip_Price/Text");
            _cardRealImg = GetChildUIImage("Chip_Price/Image");
            // The chip image is hidden here and nothing in this class shows it again.
            _cardRealImg.gameObject.SetActive(false);
            _cardMent = GetChildGameObject("Chip_Price");
            _exchangeButton = GetChildUIButton("Button_Diamonds");
            _curExchangePrice = GetChildUIText("Button_Diamonds/Text");
            // The Outline sits on the same Text object as the exchange price, so RefreshPriceColor
            // can recolor both together.
            _curExchangePriceOutLine = GetChildGameObject("Button_Diamonds/Text").GetComponent<Outline>();
            _tagImage = GetChildUIImage("Image_Tag");
            _buyButton = GetChildUIButton("Button_Buy");
            _buyButton.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                BtnClickHanlde();
            });
            // Both buttons share one handler, and the tile's mode decides what a click does.
            _exchangeButton.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                BtnClickHanlde();
            });
        }

        private void BtnClickHanlde() {
            if (null != _exchangeGoods && null == _goodsInfo) {
                // The check is a strict less-than, so a balance equal to the cost may exchange.
                // For example, a balance of 50 against a cost of 80 shows the tip, while a cost of
                // 50 opens the exchange view.
                if (UserInfoManager.Instance()._selfBaseInfo._diamondsCount < _exchangeGoods._costDiamondsCount) {
                    TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipParam.Content = LocalizationManager.Instance().GetLocalizationText("DiamondsIsNotEnoughTip");
                    dispatcher.Dispatch("ShowCommonTip", tipParam);
                } else {
                    dispatcher.Dispatch("ShowExchangeCoinsView", _exchangeGoods);
                }
            } else if (null == _exchangeGoods && null != _goodsInfo) {
                // The payload is a two-element array in channel, goods order;
                // RoomShopMediator.OnBuyCoinGoods rejects any other length.
                dispatcher.Dispatch("BuyCoinGoods", new object[] { _paymentChannel, _goodsInfo });
            }
        }

        /**
         * 设置商店商品列表项的数据
         */
        public void SetItemData(Channel channelInfo, Goods goodsInfo) {
            // Clearing _exchangeGoods sends clicks down the purchase path and stops
            // RefreshPriceColor from treating this tile as an exchange.
            _paymentChannel = channelInfo;
            _goodsInfo = goodsInfo;
            _exchangeGoods = null;
            _exchangeButton.gameObject.SetActive(false);
            // Payment type 2 shows the Chip_Price group instead of the buy button. Both price
            // texts are filled below, so whichever is visible shows the price.
            if (channelInfo._paymentType == 2) {
                _buyButton.gameObject.SetActive(false);
                _cardMent.SetActive(true);
            } else {
                _buyButton.gameObject.SetActive(true);
                _cardMent.SetActive(false);
            }
            // Google channels show the price string as it is. Other channels pass it through the
            // localized "Money_Cell" format string.
            if (_paymentChannel._channelName == "GOOGLE" || _paymentChannel._channelName == "GOOGLE_CREDIT") {
                _comRealPrice.text = goodsInfo._price;
                _cardRealPrice.text = goodsInfo._price;
            } else {
                _comRealPrice.text = string.Format(LocalizationManager.Instance().GetLocalizationText("Money_Cell"), goodsInfo._price);
                _cardRealPrice.text = string.Format(LocalizationManager.Instance().GetLocalizationText("Money_Cell"), goodsInfo._price);
            }
            // A discount that is null, empty or "0" hides the discount and original-price texts.
            // Otherwise the label is built from "+", the discount string and "%", and the raw coin
            // count is shown as the original price.
            if (string.IsNullOrEmpty(_goodsInfo._discountInfo) || _goodsInfo._discountInfo.Equals("0")) {
                _originalPrice.gameObject.SetActive(false);
                _discountText.gameObject.SetActive(false);
            } else {
                _originalPrice.gameObject.SetActive(true);
                _discountText.gameObject.SetActive(true);
                _discountText.text = StringBuilderHelper.GetPathString("+", goodsInfo._discountInfo, "%");
                _originalPrice.text = FormatUtil.MoneyFormatFullWithoutSymbol(goodsInfo._rawCoinsCount);
            }
            _curPrice.text = FormatUtil.MoneyFormatFullWithoutSymbol(goodsInfo._buyCoinsCount);
            long buyCoinCount = -1;
            // The coin icon changes only when _buyCoinsCount parses as a long. If it does not, a
            // reused tile keeps the icon from its previous goods.
            if (long.TryParse(_goodsInfo._buyCoinsCount, out buyCoinCount)) {
                string strImgId = FormatUtil.ChipImgId(buyCoinCount);
                string path = LocalImageLoader.GetSpiriteNameByRewardType("1", strImgId);
                _coinIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(path);
            }
            // The tag is hidden first so a reused tile drops its old label. Tag types 1, 2 and 3
            // each pick one label sprite, and any other value leaves it hidden.
            _tagImage.gameObject.SetActive(false);

            if (goodsInfo._tagType == 1) {
                _tagImage.gameObject.SetActive(true);
                _tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_SellWell");
            } else if (goodsInfo._tagType == 2) {
                _tagImage.gameObject.SetActive(true);
                _tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_SpecialSale");
            } else if (goodsInfo._tagType == 3) {
                _tagImage.gameObject.SetActive(true);
                _tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_Recommend");
            }
        }

        public void SetItemData(DiamondsExchangeGoods exchangeGoodsInfo) {
            _exchangeGoods = exchangeGoodsInfo;
            _goodsInfo = null;
            // Only the diamonds button is shown, and all three price texts carry the diamond cost.
            _exchangeButton.gameObject.SetActive(true);
            _buyButton.gameObject.SetActive(false);
            _cardMent.SetActive(false);
            _curExchangePrice.text = exchangeGoodsInfo._costDiamondsCount.ToString();
            _comRealPrice.text = exchangeGoodsInfo._costDiamondsCount.ToString();
            _cardRealPrice.text = exchangeGoodsInfo._costDiamondsCount.ToString();
            if (string.IsNullOrEmpty(exchangeGoodsInfo._discountInfo) || exchangeGoodsInfo._discountInfo.Equals("0")) {
                _originalPrice.gameObject.SetActive(false);
                _discountText.gameObject.SetActive(false);
            } else {
                _originalPrice.gameObject.SetActive(true);
                _discountText.gameObject.SetActive(true);
                _discountText.text = StringBuilderHelper.GetPathString("+", exchangeGoodsInfo._discountInfo, "%");
                _originalPrice.text = FormatUtil.MoneyFormatFullWithoutSymbol(exchangeGoodsInfo._rawCoinsCount);
            }
            _curPrice.text = FormatUtil.MoneyFormatFullWithoutSymbol(exchangeGoodsInfo._buyCoinsCount);
            // The price is colored against the current balance straight away; later balance
            // changes reach it through RoomShopGoodsListView.RefreshGoodsTextColor.
            RefreshPriceColor();
            long buyCoinCount = -1;
            if (long.TryParse(exchangeGoodsInfo._buyCoinsCount, out buyCoinCount)) {
                string strImgId = FormatUtil.ChipImgId(buyCoinCount);
                string path = LocalImageLoader.GetSpiriteNameByRewardType("1", strImgId);
                _coinIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(path);
            }
            // Exchange tiles never show a tag.
            _tagImage.gameObject.SetActive(false);
        }

        public void RefreshPriceColor() {
            // Acts only on exchange-mode tiles. A cost equal to the balance counts as enough,
            // which matches the click check in BtnClickHanlde.
            if (null != _curExchangePrice && null != _exchangeGoods && null == _goodsInfo) {
                if (_exchangeGoods._costDiamondsCount <= UserInfoManager.Instance()._selfBaseInfo._diamondsCount) {
                    _curExchangePrice.color = NormalColor;
                    _curExchangePriceOutLine.effectColor = NormalOutLineColor;
                } else {
                    _curExchangePrice.color = NotEnoughColor;
                    _curExchangePriceOutLine.effectColor = NotEnoughOutLineColor;
                }
            }
        }

    }
}
