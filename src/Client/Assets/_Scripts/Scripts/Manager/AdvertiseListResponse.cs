/*
 * Parses the shop advert list into one public list that is cleared on every parse. A missing key a
 * leaves the list empty and still counts as success.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 商城广告列表
    public class AdvertiseListResponse : ApiParameter
    {
        public List<AdvertiseInfo> _advertiseList = new List<AdvertiseInfo>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _advertiseList.Clear();
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _advertiseList);
        }
    }
}
