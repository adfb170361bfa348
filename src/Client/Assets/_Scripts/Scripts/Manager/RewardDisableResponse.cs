/*
 * Parses the reward-module switch: key "a" equal to exactly "1" disables the sign-in award, and
 * IsSignAwardEnable returns the inverse.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 功能开关 module_disable：被关闭的奖励模块
    public class RewardDisableResponse : ApiParameter
    {
        private bool _signAwardDisable;

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // A missing key reads as "0", so the award stays enabled unless "1" is sent.
            _signAwardDisable = ApiParamHelper.GetStringFromIDict(dict, "a", "0").Equals("1");
            return true;
        }

        public bool IsSignAwardEnable()
        {
            return !_signAwardDisable;
        }
    }
}
