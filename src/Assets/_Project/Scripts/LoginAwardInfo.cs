/*
 * Parses the online reward state: the remaining count from "a", the countdown seconds from "b" and
 * a reset countdown from "c", each defaulting to 0. Only a null dictionary fails.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 在线奖励 get_login_reward_time：剩余次数和下次可领的倒计时(秒)
    public class LoginAwardInfo : ApiParameter
    {
        public int LeftCount { get; set; }
        public int OutTime { get; set; }
        public int ResetAwardOutTime { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            LeftCount = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            OutTime = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            ResetAwardOutTime = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            return true;
        }
    }
}
