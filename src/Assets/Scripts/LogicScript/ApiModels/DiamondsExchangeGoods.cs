/*
 * Describes one item that can be bought with diamonds, parsed from a server dictionary. The
 * diamond cost is read as a long, while the coin counts and the discount text stay strings.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 钻石兑换筹码的商品 (diamonds_exchange_list)
    public class DiamondsExchangeGoods : ApiParameter
    {
        public string _goodsId { get; set; }
        public long _costDiamondsCount { get; set; }
        public string _buyCoinsCount { get; set; }
        public string _rawCoinsCount { get; set; }
        public string _discountInfo { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            // An entry without "i", or whose "i" holds a non-string such as a number, is rejected
            // as a whole, and no field is written.
            if (dict == null || dict.Contains("i") == false || dict["i"] is string == false)
            {
                return false;
            }

            _goodsId = ApiParamHelper.GetStringFromIDict(dict, "i");
            _costDiamondsCount = ApiParamHelper.GetInt64FromIDict(dict, "a");
            _buyCoinsCount = ApiParamHelper.GetStringFromIDict(dict, "b");
            _rawCoinsCount = ApiParamHelper.GetStringFromIDict(dict, "c");
            _discountInfo = ApiParamHelper.GetStringFromIDict(dict, "d");
            return true;
        }
    }
}
