/*
 * Sends the push token under key "a"; a null token is sent as an empty string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // refresh_push_key 的参数：推送token
    public class GooglePushTokenInfo : ApiParameter
    {
        public string _pushKey { get; set; }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = _pushKey ?? "";
            return dict;
        }
    }
}
