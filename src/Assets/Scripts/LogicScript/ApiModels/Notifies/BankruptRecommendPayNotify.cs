/*
 * Reads the recommended-purchase notice: a countdown, a discount type and a list of pay options.
 * Each option pairs a Channel under key a with its BankruptGoods list under key b. Goods fields
 * are kept as raw strings, so any number parsing is left to whoever reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class BankruptRecommendPayNotify : ApiParameter
    {
        /// <summary>
        /// Numbered 0 to 2 in declaration order; the integer read from key b is cast straight onto
        /// these values.
        /// </summary>
        public enum DiscountType
        {
            FirstRechargeDiscount,
            OnlyOnceDiscount,
            DailyDiscount
        };

        public int _countDown { get; set; }
        public DiscountType _discountType { get; set; }
        public List<BankruptRecommendPayParameter> _payItemList = new List<BankruptRecommendPayParameter>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                Debug.Log("[ActivityTaskAchieveNotify] invalid param: not a IDictionary");
                return false;
            }

            // Read as an int from key a through ApiParamHelper.
            _countDown = ApiParamHelper.GetIntFromIDict(dict, "a");

            // The integer is cast directly, so a value outside 0..2 yields an enum value with no
            // name rather than an error.
            _discountType = (DiscountType)ApiParamHelper.GetIntFromIDict(dict, "b");

            // Each element becomes a BankruptRecommendPayParameter. The helper's result is not
            // checked, so the method returns true whenever dict is non-null.
            ApiParamHelper.TryGetListFromIDict(dict, "c", _payItemList);

            return true;
        }
    }


    /// <summary>
    /// One purchasable item in the notice. Every field, including price, coin counts and the broke
    /// flag, is kept as the string the helper returns.
    /// </summary>
    public class BankruptGoods : ApiParameter
    {
        public string _title { get; set; }
        public string _goodsId { get; set; }
        public string _url { get; set; }
        public string _price { get; set; }
        public string _buyCoinsCount { get; set; }
        public string _rawCoinsCount { get; set; }
        public string _discountInfo { get; set; }
        public string _brokeTime { get; set; }
        public string _isBroke { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                Debug.Log("[ActBtnInfo] invalid param: not a IDictionary");
                return false;
            }

            _title = ApiParamHelper.GetStringFromIDict(dict, "a");
            _goodsId = ApiParamHelper.GetStringFromIDict(dict, "i");
            _url = ApiParamHelper.GetStringFromIDict(dict, "m");
            _price = ApiParamHelper.GetStringFromIDict(dict, "p");
            _buyCoinsCount = ApiParamHelper.GetStringFromIDict(dict, "b");
            _rawCoinsCount = ApiParamHelper.GetStringFromIDict(dict, "c");
            _discountInfo = ApiParamHelper.GetStringFromIDict(dict, "d");
            _brokeTime = ApiParamHelper.GetStringFromIDict(dict, "e");
            _isBroke = ApiParamHelper.GetStringFromIDict(dict, "f");

            return true;
        }
    }


    public class BankruptRecommendPayParameter : ApiParameter
    {
        /// <summary>
        /// Starts as an empty Channel, which stays in place when key a is missing.
        /// </summary>
        public Channel _channel = new Channel();
        public List<BankruptGoods> _goodsList = new List<BankruptGoods>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                Debug.Log("[ActivityDetails] invalid param: not a IDictionary");
                return false;
            }

            // Key a is parsed only when it holds a dictionary. A missing or non-dictionary value
            // keeps the default Channel, while a dictionary that fails Channel parsing returns
            // false before any goods are read.
            if (dict.Contains("a") && dict["a"] is IDictionary && !_channel.FromDictionary(dict["a"] as IDictionary))
            {
                return false;
            }

            ApiParamHelper.TryGetListFromIDict(dict, "b", _goodsList);

            return true;
        }
    }
}
