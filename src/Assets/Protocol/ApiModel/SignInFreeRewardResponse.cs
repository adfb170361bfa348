/*
 * Reads the result of a free spin from keys "a" to "e"; only a null dictionary makes
 * FromDictionary fail.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 签到转盘免费抽奖的结果 (signin_free_spin)
    public class SignInFreeRewardResponse : ApiParameter
    {
        public string _rewardId { get; set; }
        public long _currentCoins { get; set; }
        public int _freeNum { get; set; }
        public long _onceSpinCost { get; set; }
        public CommonGetRewardResp _rewardResp { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            this._rewardId = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            this._currentCoins = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            this._freeNum = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            this._onceSpinCost = ApiParamHelper.GetInt64FromIDict(dict, "d", 0);
            // The nested result is built only when "e" holds a dictionary; otherwise _rewardResp
            // stays null, so readers must check it. The nested FromDictionary result is not
            // checked.
            if (dict.Contains("e") && dict["e"] is IDictionary)
            {
                this._rewardResp = new CommonGetRewardResp();
                this._rewardResp.FromDictionary(dict["e"] as IDictionary);
            }
            return true;
        }
    }
}
