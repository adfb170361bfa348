/*
 * Builds an order request as a string dictionary under the keys "t", "n", "g", "p", "c" and "y".
 * Each property left null or empty is sent as an empty string, so all six keys are always present
 * and no value is null. For example, an unset v_CashCardID sends "c" as "".
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // bluepay / blue_bankrupt_pay 下单参数
    public class BluePayRequest : ApiParameter
    {
        public string v_RequestType { get; set; }  // 1 短信 2 网页
        public string v_ChannelName { get; set; }
        public string v_GoodsID { get; set; }
        public string v_PlatformID { get; set; }
        public string v_CashCardID { get; set; }
        public string v_GoodType { get; set; }     // 0 筹码 1 钻石

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["t"] = string.IsNullOrEmpty(v_RequestType) ? "" : v_RequestType;
            dict["n"] = string.IsNullOrEmpty(v_ChannelName) ? "" : v_ChannelName;
            dict["g"] = string.IsNullOrEmpty(v_GoodsID) ? "" : v_GoodsID;
            dict["p"] = string.IsNullOrEmpty(v_PlatformID) ? "" : v_PlatformID;
            dict["c"] = string.IsNullOrEmpty(v_CashCardID) ? "" : v_CashCardID;
            dict["y"] = string.IsNullOrEmpty(v_GoodType) ? "" : v_GoodType;
            return dict;
        }
    }
}
