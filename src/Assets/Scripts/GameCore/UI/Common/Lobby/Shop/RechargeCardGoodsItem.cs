/*
 * Card for one purchasable goods entry in the recharge list. Init caches the child widgets.
 * SetItemData then fills them from a Goods record: the discount label, the original and purchased
 * counts, the amount icon, the price, the amount-per-price ratio and an optional tag. The Goods
 * and its Channel are kept in properties with private setters.
 */
using System;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class RechargeCardGoodsItem : UIView
    {
        private Image _goodsIcon;

        //原始值
        private Text _rawChipText;
        //购买值
        private Transform _buyTextParent;
        private Text _buyBetText;
        private Text _buyTextUnit;

        private Text _priceText;

        //chips/钻石的折扣信息
        private GameObject _percentageMent;
        private Text _percentageText;

        private Image _tagImage;

        private Text _ratioText;

        public ApiModel.Goods _goodsInfo { get; private set; }
        public ApiModel.Channel _paymentChannel { get; private set; }

        /// <summary>
        /// Scale for the purchased-count text when no discount is shown; Init sets it to 1.3.
        /// </summary>
        private Vector3 _scale;

        internal void Init()
        {
            this._goodsIcon = this.GetChildUIImage("Image_Chip");
            this._rawChipText = this.GetChildUIText("VerLayout/Text_Discount");
            this._buyTextParent = this.GetChildTransform("VerLayout/Number");
            this._buyBetText = this.GetChildUIText("VerLayout/Number/Text_Number");
            this._buyTextUnit = this.GetChildUIText("VerLayout/Number/Text2");

            this._priceText = this.GetChildUIText("Text_Price");

            this._tagImage = this.GetChildUIImage("Image_Tag");

            this._percentageMent = this.GetChildGameObject("Image_Label");
            this._percentageText = this.GetChildUIText("Image_Label/Text");

            this._ratioText = this.GetChildUIText("Text_Ratio");

            _scale = Vector3.one * 1.3f;

        }

        //设置Item数据
        public void SetItemData(ApiModel.Channel channel, ApiModel.Goods good)
        {
            this._goodsInfo = good;
            this._paymentChannel = channel;

            // With no discount (empty or "0"), the label and original count are hidden and the
            // purchased count is enlarged. With a discount of "20", the label reads "+20%", the
            // original count is shown and the purchased count is drawn at scale 1.
            if(string.IsNullOrEmpty(_goodsInfo._discountInfo) || _goodsInfo._discountInfo.Equals("0"))
            {
                _percentageMent.SetActive(false);
                _rawChipText.gameObject.SetActive(false);
                _buyTextParent.localScale = _scale;
            }
            else
            {
                _percentageMent.SetActive(true);
                _percentageText.text = "+" + _goodsInfo._discountInfo + "%";

                _rawChipText.gameObject.SetActive(true);
                _rawChipText.text = FormatUtil.MoneyFormatFullWithoutSymbol(_goodsInfo._rawCoinsCount);
                _buyTextParent.localScale = Vector3.one;
            }
            // The displayed count falls back to _rawCoinsCount when _buyCoinsCount does not parse.
            // If neither parses, TryParse leaves the count at 0.
            long buyCount;
            if (!long.TryParse(_goodsInfo._buyCoinsCount, out buyCount))
            {
                long.TryParse(_goodsInfo._rawCoinsCount, out buyCount);
            }
            this._buyBetText.text = FormatUtil.MoneyFormatFull(buyCount);
            string unitText = LocalizationManager.Instance().GetLocalizationText("Chip");
            if (_goodsInfo._payType == ApiModel.MoneyType.Diamonds)
            {
                unitText = LocalizationManager.Instance().GetLocalizationText("Diamonds");
            }
            this._buyTextUnit.text = unitText;

            // The icon is picked by amount tier, and only when _buyCoinsCount parses; otherwise
            // the sprite from earlier data stays. Reward type "1" is used for coins and "2" for
            // diamonds.
            long chip = -1;
            if (long.TryParse(_goodsInfo._buyCoinsCount, out chip))
            {
                string imgId = null;
                string spirName = null;
                if (_goodsInfo._payType == ApiModel.MoneyType.Coins)
                {
                    imgId = FormatUtil.ChipImgId(chip);
                    spirName = LocalImageLoader.GetSpiriteNameByRewardType("1", imgId);
                    this._goodsIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spirName);
                }
                else if (_goodsInfo._payType == ApiModel.MoneyType.Diamonds)
                {
                    imgId = FormatUtil.DiamondImgId(chip);
                    spirName = LocalImageLoader.GetSpiriteNameByRewardType("2", imgId);
                    this._goodsIcon.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(spirName);
                }
            }


            this._priceText.text = good._price;
            // Unlike the display code above, these Parse calls throw if _price is not a number or
            // if the chosen count is not an integer. An empty _buyCoinsCount falls back to
            // _rawCoinsCount.
            float price = float.Parse(good._price);
            long rawCoin = 0;
            if(!String.IsNullOrEmpty(good._buyCoinsCount))
            {
                rawCoin = long.Parse(good._buyCoinsCount);
            }
            else
            {
                rawCoin = long.Parse(good._rawCoinsCount);
            }
            string radioStr;
            string unit;
            // The ratio is the count divided by the price as a float. Coins are rounded to a whole
            // number, e.g. 5000 for 50 gives 100. Diamonds keep two decimals, e.g. 120 for 35
            // gives 3.43.
            if(good._payType == ApiModel.MoneyType.Coins)
            {
                unit = StringBuilderHelper.GetPathString(" ", LocalizationManager.Instance().GetLocalizationText("Chip"));
                radioStr = (rawCoin / price).ToString("#0.");              
            }
            else
            {
                unit = StringBuilderHelper.GetPathString(" ", LocalizationManager.Instance().GetLocalizationText("Diamonds"));
                radioStr = (rawCoin / price).ToString("#0.00");
            }
            
            this._ratioText.text = "1 บาท=" + radioStr + unit;

            // The tag is hidden first, so a reused card loses its old tag. Types 1, 2 and 3 each
            // show their own label sprite; any other value leaves the tag hidden.
            this._tagImage.gameObject.SetActive(false);
            if (good._tagType == 1)
            {
                this._tagImage.gameObject.SetActive(true);
                this._tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_SellWell");
            }
            else if (good._tagType == 2)
            {
                this._tagImage.gameObject.SetActive(true);
                this._tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_SpecialSale");
            }
            else if (good._tagType == 3)
            {
                this._tagImage.gameObject.SetActive(true);
                this._tagImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Label_Recommend");
            }

        }


    }
}
