/*
 * One shop advert read from the server: an image URL under a and a jump target under b, with ""
 * and 0 when a key is missing.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 一条商城广告
    public class AdvertiseInfo : ApiParameter
    {
        public string _advertiseLogoUrl { get; set; }
        public long _jumpEventId { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _advertiseLogoUrl = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _jumpEventId = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            return true;
        }
    }
}
