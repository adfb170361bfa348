/*
 * Reads the user name from key "a" and the reward name from key "b", each with "" passed as the
 * fallback. Only a null dictionary fails.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 一条中奖播报
    public class LotteryRecordData : ApiParameter
    {
        public string _userName { get; set; }
        public string _rewardName { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userName = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _rewardName = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            return true;
        }
    }
}
