/*
 * Reads the unhandled system and reward message counts from keys "a" and "b".
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 undispose_msg_count_new：未处理的系统/奖励消息数，-1表示没有变化
    public class UndisposeMsgCountNew : ApiParameter
    {
        public int _sysCount { get; set; }
        public int _rewardCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // Absent keys default to -1, the no-change marker, not 0, so a missing count is never
            // read as zero messages.
            _sysCount = ApiParamHelper.GetIntFromIDict(dict, "a", -1);
            _rewardCount = ApiParamHelper.GetIntFromIDict(dict, "b", -1);
            return true;
        }
    }
}
