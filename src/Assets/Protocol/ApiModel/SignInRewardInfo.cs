/*
 * Reads the reward coins and the current coin total from keys "a" and "b"; only a null dictionary
 * makes FromDictionary fail.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 领取签到奖励的结果 (get_signin_reward)
    public class SignInRewardInfo : ApiParameter
    {
        public long _rewardCoins { get; set; }
        public long _currentCoins { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            this._rewardCoins = ApiParamHelper.GetInt64FromIDict(dict, "a", 0);
            this._currentCoins = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            return true;
        }
    }
}
