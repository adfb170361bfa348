/*
 * Reads the coin balance from key "a", with "0" as the fallback, and the reward details from the
 * nested dictionary under "b". If that nested parse fails, _rewardResp is set to null, but the
 * method still returns true.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // buy_signin_goods的结果：剩余签到币、奖励折算信息
    public class SignInChipsBuyResponse : ApiParameter
    {
        public string _currentCoins { get; set; }
        public CommonGetRewardResp _rewardResp { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _currentCoins = ApiParamHelper.GetStringFromIDict(dict, "a", "0");
            _rewardResp = new CommonGetRewardResp();
            if (!_rewardResp.FromDictionary(dict["b"] as IDictionary))
            {
                _rewardResp = null;
            }
            return true;
        }
    }
}
