/*
 * Clears _recordList, fills it with LotteryRecordData entries from key "a", and returns the result
 * of that fill. A null dictionary returns false and leaves the list unchanged.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 签到转盘的中奖播报 get_signin_reward_record
    public class LotteryCarouselRecordResponse : ApiParameter
    {
        public List<LotteryRecordData> _recordList = new List<LotteryRecordData>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _recordList.Clear();
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _recordList);
        }
    }
}
