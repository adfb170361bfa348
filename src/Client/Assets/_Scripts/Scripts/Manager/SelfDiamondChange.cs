/*
 * Reads the new diamond balance from key "a" of a push dictionary, defaulting to 0; parsing fails
 * only when the dictionary itself is null.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 diamonds_change：自己的钻石变化
    public class SelfDiamondChange : ApiParameter
    {
        public long _diamondsCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _diamondsCount = ApiParamHelper.GetInt64FromIDict(dict, "a", 0);
            return true;
        }
    }
}
