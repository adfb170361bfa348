/*
 * Describes one top-up item parsed from a server dictionary, mapping single-letter keys to the
 * price, coin counts, discount, image, tag and broke fields. FromDictionary never touches
 * _cashCardId or _payType, so they keep whatever the client assigned.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 充值商品 (coins_list / diamonds_list)
    public class Goods : ApiParameter
    {
        public string _goodsId { get; set; }
        public string _price { get; set; }
        public string _buyCoinsCount { get; set; }
        public string _rawCoinsCount { get; set; }
        public string _discountInfo { get; set; }
        public string _imageId { get; set; }
        public int _tagType { get; set; }  // 1 热卖 2 特价 3 推荐
        public string _brokeTime { get; set; }
        public string _isBroke { get; set; }

        // 客户端设置
        public string _cashCardId { get; set; }
        public MoneyType _payType { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            // The goods id must be present and must be a string; otherwise the item is rejected
            // before any field is written.
            if (dict == null || dict.Contains("i") == false || dict["i"] is string == false)
            {
                return false;
            }

            _goodsId = ApiParamHelper.GetStringFromIDict(dict, "i");
            _price = ApiParamHelper.GetStringFromIDict(dict, "p");
            _buyCoinsCount = ApiParamHelper.GetStringFromIDict(dict, "b");
            _rawCoinsCount = ApiParamHelper.GetStringFromIDict(dict, "c");
            _discountInfo = ApiParamHelper.GetStringFromIDict(dict, "d");
            _imageId = ApiParamHelper.GetStringFromIDict(dict, "m");
            // The tag is the only value read as an int.
            _tagType = ApiParamHelper.GetIntFromIDict(dict, "t");
            _brokeTime = ApiParamHelper.GetStringFromIDict(dict, "e");
            _isBroke = ApiParamHelper.GetStringFromIDict(dict, "f");
            return true;
        }
    }
}
