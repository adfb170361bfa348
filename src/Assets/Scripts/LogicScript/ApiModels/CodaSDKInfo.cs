/*
 * Packs the order details for the native SDK into a string dictionary under keys "a", "e", "o",
 * "m" and "u". A null property becomes an empty string, so all five keys are always present.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 交给原生Coda SDK的下单信息
    public class CodaSDKInfo : ApiParameter
    {
        public string _apiKey { get; set; }
        public string _apiEnv { get; set; }
        public string _orderId { get; set; }
        public string _amount { get; set; }
        public string _userId { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["a"] = _apiKey ?? "";
            dict["e"] = _apiEnv ?? "";
            dict["o"] = _orderId ?? "";
            dict["m"] = _amount ?? "";
            dict["u"] = _userId ?? "";
            return dict;
        }
    }
}
