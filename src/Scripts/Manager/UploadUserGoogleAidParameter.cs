/*
 * Sends the Google advertising ID under key "a"; a null ID is sent as an empty string.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // upload_aid 的参数：Google广告ID
    public class UploadUserGoogleAidParameter : ApiParameter
    {
        public string _googleAid { get; set; }

        public override IDictionary ToDictionary()
        {
            IDictionary dict = new Dictionary<string, string>();
            dict["a"] = _googleAid ?? "";
            return dict;
        }
    }
}
