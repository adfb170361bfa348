/*
 * Builds the request body for a diamond exchange, sending the goods id under key "g". A null or
 * empty id is sent as "", so the key is always present.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class DiamondsExchangeCoinsParameter : ApiParameter
    {
        public string _goodsId { get; set; }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["g"] = string.IsNullOrEmpty(_goodsId) ? "" : _goodsId;
            return dict;
        }
    }
}
