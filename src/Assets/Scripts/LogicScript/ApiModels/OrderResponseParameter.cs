/*
 * Holds the request and reply models for placing orders through several payment routes. Each reply
 * type requires all of its keys to be present as strings and returns false otherwise, leaving
 * earlier values untouched. The request types build string maps in which a null or empty value is
 * sent as an empty string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// Order reply that needs six string keys: t, c, n, k, g and x.
    /// </summary>
    public class MimopayOrderResponse : ApiParameter
    {
        public string _transitionId { get; set; }

        public string _merchantCode { get; set; }

        public string _productName { get; set; }

        public string _stagingKey { get; set; }

        public string _gatewayKey { get; set; }

        public string _mimoPayIsOnline { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            // Any single missing or non-string key rejects the whole reply before any property is
            // assigned, so a partial reply never leaves a mix of old and new values.
            if (dict.Contains("t") == false || dict["t"] is string == false
                || dict.Contains("c") == false || dict["c"] is string == false
                || dict.Contains("n") == false || dict["n"] is string == false
                || dict.Contains("k") == false || dict["k"] is string == false
                || dict.Contains("g") == false || dict["g"] is string == false
                || dict.Contains("x") == false || dict["x"] is string == false)
            {
                return false;
            }

            _transitionId = dict["t"] as string;
            _merchantCode = dict["c"] as string;
            _productName = dict["n"] as string;
            _stagingKey = dict["k"] as string;
            _gatewayKey = dict["g"] as string;
            _mimoPayIsOnline = dict["x"] as string;
            return true;
        }
    }

    /// <summary>
    /// Order reply that needs string keys a, e and o for the API key, environment and order id.
    /// </summary>
    public class CodaOrderResponse : ApiParameter
    {
        public string _apiKey { get; set; }

        public string _apiEnv { get; set; }

        public string _orderId { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            // All three keys are checked before assignment, with the same all-or-nothing rule as
            // the reply above.
            if (dict.Contains("a") == false || dict["a"] is string == false
                || dict.Contains("e") == false || dict["e"] is string == false
                || dict.Contains("o") == false || dict["o"] is string == false)
            {
                return false;
            }

            _apiKey = dict["a"] as string;
            _apiEnv = dict["e"] as string;
            _orderId = dict["o"] as string;
            return true;
        }
    }

    /// <summary>
    /// Order reply that carries only a URL under key u.
    /// </summary>
    public class WebOrderResponse : ApiParameter
    {
        public string _url;

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict.Contains("u") == false || dict["u"] is string == false )
            {
                return false;
            }

            _url = dict["u"] as string;
            return true;
        }
    }

    /// <summary>
    /// Sends the goods id under key g and the price under key p, each as an empty string when
    /// unset.
    /// </summary>
    public class GoogleRequestParameter : ApiParameter
    {
        public string _goodsId { get; set; }
        public string _goodsPrice { get; set; }
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["g"] = string.IsNullOrEmpty(_goodsId) ? "" : _goodsId;
            dict["p"] = string.IsNullOrEmpty(_goodsPrice) ? "" : _goodsPrice;
            return dict;
        }
    }

    /// <summary>
    /// Order reply that carries the order string under key o.
    /// </summary>
    public class GoogleOrderResponse : ApiParameter
    {
        public string _order;

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict.Contains("o") == false || dict["o"] is string == false)
            {
                return false;
            }

            _order = dict["o"] as string;
            return true;
        }
    }

    /// <summary>
    /// Sends the purchase data, its signature and the user id under full-word keys, unlike the
    /// single-letter keys of the other models here.
    /// </summary>
    public class GoogleSuccessParameter : ApiParameter
    {
        public string _purchaseData { get; set; }
        public string _dataSignature { get; set; }
        public string _user_id { get; set; }
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["purchase_data"] = string.IsNullOrEmpty(_purchaseData) ? "" : _purchaseData;
            dict["data_signature"] = string.IsNullOrEmpty(_dataSignature) ? "" : _dataSignature;
            dict["user_id"] = string.IsNullOrEmpty(_user_id) ? "" : _user_id;
            return dict;
        }
    }
}
