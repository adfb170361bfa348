/*
 * Reads the result of a paid spin from keys "a" to "e", and only a null dictionary fails. The two
 * lists are handed to ApiParamHelper to fill in place. Their results are ignored, so a list that
 * does not parse still gives success.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 签到转盘花金币抽奖(一次或多次)的结果 (signin_spin)
    public class SignInChipsRewardResponse : ApiParameter
    {
        public List<string> _rewardIds = new List<string>();
        public long _currentCoins { get; set; }
        public int _freeNum { get; set; }
        public long _oneFreeCoins { get; set; }
        public List<CommonGetRewardResp> _rewardRespList = new List<CommonGetRewardResp>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            ApiParamHelper.TryGetStringListFromIDict(dict, "a", this._rewardIds);
            this._currentCoins = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            this._freeNum = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            this._oneFreeCoins = ApiParamHelper.GetInt64FromIDict(dict, "d", 0);
            ApiParamHelper.TryGetListFromIDict(dict, "e", this._rewardRespList);
            return true;
        }
    }
}
