/*
 * Drives one tile of the recharge shop. Init caches the child widgets by path and wires the tile's
 * button. After that, one of two SetItemData overloads fills the tile, either with a
 * diamonds-for-chips exchange offer or with a goods entry bought on a payment channel. Each
 * overload stores its own item and clears the other field, so after either call exactly one of
 * _exchangeGoods and _goodsInfo is set. The click handler and RefreshPriceColor branch on which of
 * the two is set. Both overloads fill the same discount badge, icon, reward text and
 * value-per-price line, and both finish by recoloring the price.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using System;
using VELLAVO.Manager;
using UnityEngine.Events;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class RechargeGoodsItem : UIView
    {
        /// <summary>
        /// Set by the goods overload of SetItemData and cleared to null by the exchange overload.
        /// </summary>
        public Goods _goodsInfo { get; set; }

        /// <summary>
        /// Channel the goods entry is bought through. Its _paymentType decides whether the button
        /// works and what a click does, and its _channelName decides how the price is laid out.
        /// </summary>
        public Channel _paymentChannel { get; set; }

        /// <summary>
        /// Set by the exchange overload of SetItemData and cleared to null by the goods overload.
        /// </summary>
        public DiamondsExchangeGoods _exchangeGoods { get; set; }

        private Text _proportion;
        private Image _goodsIcon;
        private Text _rawBetText;
        private Text _buyBetImageText;
        private GameObject _percentageMent;
        private Text _percentageText;
        private Text _goodPriceText;
        private Text _goodCellText;
        private Image _tagImage;
        private Button _button;
        private GameObject _diamondIcon;

        #region 初始化相关
        /// <summary>
        /// Must run before either SetItemData overload, because those write to the widgets cached
        /// here. The click listener is added only when the tile's own GameObject carries a Button.
        /// </summary>
        internal void Init()
        {
            _proportion = GetChildUIText("Proportion/Text");
            _tagImage = GetChildUIImage("Image_Tag");
            _goodsIcon = GetChildUIImage("Image_Chip");
            _rawBetText = GetChildUIText("Text_Save1");
            _buyBetImageText = GetChildUIText("Text_Save2");
            _percentageMent = GetChildGameObject("Image_Label");
            _percentageText = GetChildUIText("Image_Label/Text");
            _goodPriceText = GetChildUIText("Price/Text/Text_Number");
            _goodCellText = GetChildUIText("Price/Text/Text_unit");
            _diamondIcon = GetChildGameObject("Price/Text/Diamonds");
            _button = gameObject.GetComponent<Button>();
            if (null != _button)
            {
                _button.onClick.AddListener(() =>
                {
                    Debug.Log("start to pay");
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                    this.BtnClickPayHandle();
                });
            }
        }
        #endregion

        #region 按键响应
        /// <summary>
        /// An exchange offer first checks the player's diamond balance. With too few diamonds it
        /// shows a localized tip and stops; otherwise it dispatches ShowExchangeCoinsView with the
        /// offer. A goods entry dispatches BuyCoinGoods with the channel and goods packed in an
        /// object array, except on payment type 2, where nothing is sent. If both or neither item
        /// is set, only a warning is logged.
        /// </summary>
        private void BtnClickPayHandle()
        {
            if (_exchangeGoods != null && _goodsInfo == null)
            {
                if (UserInfoManager.Instance()._selfBaseInfo._diamondsCount < _exchangeGoods._costDiamondsCount)
                {
                    TipParamConfig tipConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipConfig.Content = LocalizationManager.Instance().GetLocalizationText("DiamondsIsNotEnoughTip");
                    dispatcher.Dispatch("ShowCommonTip", tipConfig);
                    return;
                }
                dispatcher.Dispatch("ShowExchangeCoinsView", _exchangeGoods);
            }
            else if (_exchangeGoods == null && _goodsInfo != null)
            {
                Debug.Log(StringBuilderHelper.GetPathString(new string[] { "_goodsInfo.goodsid = ", _goodsInfo._goodsId }));
                // Payment type 2 is the same case in which SetItemData disables the button.
                if (_paymentChannel._paymentType != 2)
                {
                    if (_paymentChannel._paymentType == 1 || _paymentChannel._paymentType == 3)
                    {
                        dispatcher.Dispatch("BuyCoinGoods", new object[] { _paymentChannel, _goodsInfo });
                    }
                    else
                    {
                        dispatcher.Dispatch("BuyCoinGoods", new object[] { _paymentChannel, _goodsInfo });
                    }
                }
            }
            else
            {
                Debug.LogWarning("RechargeGoodsItem btn click failed");
            }
        }
        #endregion

        #region set datas
        /// <summary>
        /// Shows a diamonds-for-chips offer. The price is a diamond count shown with the diamond
        /// icon, the unit label and tag are hidden, and the proportion line uses format type 2.
        /// </summary>
        public void SetItemData(DiamondsExchangeGoods item)
        {
            _exchangeGoods = item;
            _goodsInfo = null;
            // A missing or "0" discount hides the bonus badge and the raw chip count and uses the
            // larger reward font. Otherwise a discount of "20" shows the badge as "+20%" next to
            // the formatted raw count, with the smaller font.
            if (string.IsNullOrEmpty(_exchangeGoods._discountInfo) || _exchangeGoods._discountInfo.Equals("0"))
            {
                _percentageMent.SetActive(false);
                _rawBetText.gameObject.SetActive(false);
                this.NoDiscountFont();
            }
            else
            {
                _percentageMent.SetActive(true);
                _percentageText.text = StringBuilderHelper.GetPathString(new string[] { "+", _exchangeGoods._discountInfo, "%" });
                _rawBetText.gameObject.SetActive(true);
                _rawBetText.text = FormatUtil.MoneyFormatFullWithoutSymbol(_exchangeGoods._rawCoinsCount);
                this.DiscountFont();
            }
            _diamondIcon.SetActive(true);
            _tagImage.gameObject.SetActive(false);
            long coin = -1;
            // If the parse fails, TryParse writes 0 into coin, so the icon is then picked for 0
            // chips.
            long.TryParse(_exchangeGoods._buyCoinsCount, out coin);

            string resName = FormatUtil.ChipImgId(coin);
            string iconName = LocalImageLoader.GetSpiriteNameByRewardType("1", resName);
            _goodsIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            _goodsIcon.SetNativeSize();

            // _buyCoinsCount must be a valid integer here, because long.Parse throws on anything
            // else, unlike the TryParse above.
            _buyBetImageText.text = StringBuilderHelper.GetPathString(new string[] { FormatUtil.MoneyFormatFull(long.Parse(_exchangeGoods._buyCoinsCount)), LocalizationManager.Instance().GetLocalizationText("Chip") });
            _goodPriceText.text = _exchangeGoods._costDiamondsCount.ToString();
            _goodCellText.gameObject.SetActive(false);
            this.SetProportion(_exchangeGoods._costDiamondsCount.ToString(), _exchangeGoods._buyCoinsCount, 2);

            RefreshPriceColor();
        }

        /// <summary>
        /// Only exchange offers can turn red: the price uses NotEnoughColor when the offer costs
        /// more diamonds than the player holds. It uses NormalColor otherwise, and always for goods
        /// entries. It can be called on its own to recolor after the balance changes, and it does
        /// nothing before Init.
        /// </summary>
        public void RefreshPriceColor()
        {
            if (_goodPriceText != null)
            {
                if (_exchangeGoods != null && _goodsInfo == null)
                {
                    if (_exchangeGoods._costDiamondsCount <= UserInfoManager.Instance()._selfBaseInfo._diamondsCount)
                    {
                        _goodPriceText.color = NormalColor;
                    }
                    else
                    {
                        _goodPriceText.color = NotEnoughColor;
                    }
                }
                else
                {
                    _goodPriceText.color = NormalColor;
                }
            }
        }

        private Color32 NormalColor = new Color32(254, 250, 226, 255);
        private Color32 NotEnoughColor = new Color32(202, 000, 000, 255);

        /// <summary>
        /// Shows a goods entry bought on a payment channel. The button is disabled for payment type
        /// 2 and enabled otherwise. The icon and reward word follow the goods' pay type (coins or
        /// diamonds), and the tag sprite follows its tag type.
        /// </summary>
        public void SetItemData(Channel channel, Goods item)
        {
            _goodsInfo = item;
            _paymentChannel = channel;
            _exchangeGoods = null;

            if (channel._paymentType == 2)
            {
                if (null != _button)
                {
                    _button.interactable = false;
                }
            }
            else
            {
                if (null != _button)
                {
                    _button.interactable = true;
                }
            }

            if (string.IsNullOrEmpty(_goodsInfo._discountInfo) || _goodsInfo._discountInfo.Equals("0"))
            {
                _percentageMent.SetActive(false);
                _rawBetText.gameObject.SetActive(false);
                this.NoDiscountFont();
            }
            else
            {
                _percentageMent.SetActive(true);
                _percentageText.text = StringBuilderHelper.GetPathString(new string[] { "+", _goodsInfo._discountInfo, "%" });
                _rawBetText.gameObject.SetActive(true);
                _rawBetText.text = FormatUtil.MoneyFormatFullWithoutSymbol(_goodsInfo._rawCoinsCount);
                this.DiscountFont();
            }

            _diamondIcon.SetActive(false);
            long coin = -1;
            long.TryParse(_goodsInfo._buyCoinsCount, out coin);

            // A pay type other than Coins or Diamonds leaves the previous sprite in place, though
            // it is still resized.
            if (_goodsInfo._payType == MoneyType.Coins)
            {
                string resName = FormatUtil.ChipImgId(coin);
                string iconName = LocalImageLoader.GetSpiriteNameByRewardType("1", resName);
                _goodsIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            }
            else if (_goodsInfo._payType == MoneyType.Diamonds)
            {
                string resName = FormatUtil.DiamondImgId(coin);
                string iconName = LocalImageLoader.GetSpiriteNameByRewardType("2", resName);
                _goodsIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(iconName);
            }
            _goodsIcon.SetNativeSize();
            SetTagImage(_goodsInfo._tagType);
            string rewardDesc = LocalizationManager.Instance().GetLocalizationText("Chip");
            if (_goodsInfo._payType == MoneyType.Diamonds)
            {
                rewardDesc = LocalizationManager.Instance().GetLocalizationText("Diamonds");
            }
            _buyBetImageText.text = StringBuilderHelper.GetPathString(new string[] { FormatUtil.MoneyFormatFull(long.Parse(_goodsInfo._buyCoinsCount)), rewardDesc });


            // On the GOOGLE and GOOGLE_CREDIT channels, _price is shown as given with the unit
            // label hidden. On every other channel the unit label is shown beside it.
            if (_paymentChannel._channelName == "GOOGLE" || _paymentChannel._channelName == "GOOGLE_CREDIT")
            {
                _goodPriceText.text = _goodsInfo._price;
                _goodCellText.gameObject.SetActive(false);
            }
            else
            {
                _goodPriceText.text = _goodsInfo._price;
                _goodCellText.gameObject.SetActive(true);
            }

            // Proportion format 0 is money-to-diamonds and format 1 is money-to-coins.
            int priceType = _goodsInfo._payType == MoneyType.Diamonds ? 0 : 1;
            if (_paymentChannel._channelName == "GOOGLE" || _paymentChannel._channelName == "GOOGLE_CREDIT")
            {
                // On these channels only the digits and dots of the price are kept before parsing.
                // If nothing remains, the proportion line keeps its previous text.
                string pirceStr = this.GetPriceLeaveLetter(_goodsInfo._price);
                if (!string.IsNullOrEmpty(pirceStr))
                {
                    this.SetProportion(pirceStr, _goodsInfo._buyCoinsCount, priceType);
                }
            }
            else
            {
                this.SetProportion(_goodsInfo._price, _goodsInfo._buyCoinsCount, priceType);
            }

            RefreshPriceColor();
        }

        /// <summary>
        /// Larger reward text, allowed to overflow vertically; used when no discount badge is
        /// shown.
        /// </summary>
        private void NoDiscountFont()
        {
            _buyBetImageText.fontSize = 50;
            _buyBetImageText.verticalOverflow = VerticalWrapMode.Overflow;
        }

        /// <summary>
        /// Smaller reward text, truncated vertically; used while the raw count and bonus badge are
        /// shown.
        /// </summary>
        private void DiscountFont()
        {
            _buyBetImageText.fontSize = 35;
            _buyBetImageText.verticalOverflow = VerticalWrapMode.Truncate;
        }

        /// <summary>
        /// Writes the amount received per unit of price into the proportion label. For example,
        /// price "10" and coins "1000000" give 100000, which is formatted and inserted into the
        /// localized template chosen by priceType (0 money to diamonds, 1 money to coins, 2
        /// diamonds to coins). The cast to long truncates the quotient toward zero. If either
        /// string fails to parse, or priceType is none of these, the label is left unchanged.
        /// </summary>
        private void SetProportion(string pricestr, string coins, int priceType = 0)
        {
            float price = 0;
            float buyCoins = 0;
            if (float.TryParse(pricestr, out price) && float.TryParse(coins, out buyCoins))
            {
                string tempStr = FormatUtil.MoneyFormatFullWithoutSymbol((long)(buyCoins / price));
                if (priceType == 0)
                {
                    _proportion.text = string.Format(LocalizationManager.Instance().GetLocalizationText("MoneyToDiamondsProportion"), tempStr);
                }
                else if (priceType == 1)
                {
                    _proportion.text = string.Format(LocalizationManager.Instance().GetLocalizationText("MoneyToConisProportion"), tempStr);
                }
                else if (priceType == 2)
                {
                    _proportion.text = string.Format(LocalizationManager.Instance().GetLocalizationText("DiamondToCoinssProportion"), tempStr);
                }
            }
        }


        /// <summary>
        /// Hides the tag first, so any id other than 1, 2 or 3 leaves no label. Ids 1 to 3 pick the
        /// sell-well, special-sale and recommend sprites in that order.
        /// </summary>
        private void SetTagImage(int tagId)
        {
            _tagImage.gameObject.SetActive(false);
            if (tagId == 1)
            {
                _tagImage.gameObject.SetActive(true);
                _tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_SellWell");
            }
            else if (tagId == 2)
            {
                _tagImage.gameObject.SetActive(true);
                _tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_SpecialSale");
            }
            else if (tagId == 3)
            {
                _tagImage.gameObject.SetActive(true);
                _tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_Recommend");
            }
        }

        /// <summary>
        /// Keeps, in order, each character that parses as a single digit or is a dot, and drops
        /// everything else. For example, "$4.99" becomes "4.99" and "1,000" becomes "1000".
        /// </summary>
        public string GetPriceLeaveLetter(string pirce)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            char[] chars = pirce.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                string temp = chars[i].ToString();
                long tempLong = 0;
                if (long.TryParse(temp, out tempLong))
                {
                    sb.Append(temp);
                    continue;
                }
                if (temp.Equals("."))
                {
                    sb.Append(temp);
                }
            }
            return sb.ToString();
        }
        #endregion
    }
}
