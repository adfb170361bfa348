/*
 * Packs order details into a string dictionary, one single-letter key per field. Every null field
 * becomes "", so all eight keys are always present. The class only builds this dictionary; nothing
 * here reads one back.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 交给原生Mimopay SDK的下单信息
    public class MimopaySDKInfo : ApiParameter
    {
        public string _transitionId { get; set; }
        public string _merchantCode { get; set; }
        public string _productName { get; set; }
        public string _stagingKey { get; set; }
        public string _gatewayKey { get; set; }
        public string _mimoPayIsOnline { get; set; }
        public string _amount { get; set; }
        public string _channelNema { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["t"] = _transitionId ?? "";
            dict["c"] = _merchantCode ?? "";
            dict["n"] = _productName ?? "";
            dict["k"] = _stagingKey ?? "";
            dict["g"] = _gatewayKey ?? "";
            dict["x"] = _mimoPayIsOnline ?? "";
            dict["a"] = _amount ?? "";
            dict["h"] = _channelNema ?? "";
            return dict;
        }
    }
}
