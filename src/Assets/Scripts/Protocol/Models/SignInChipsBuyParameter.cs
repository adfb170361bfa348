/*
 * Builds the request body for buying a sign-in goods item, sending the id under key "i". A null or
 * empty id is sent as "".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // buy_signin_goods: 用签到币兑换的商品id
    public class SignInChipsBuyParameter : ApiParameter
    {
        public string _goodId { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["i"] = string.IsNullOrEmpty(_goodId) ? "" : _goodId;
            return dict;
        }
    }
}
