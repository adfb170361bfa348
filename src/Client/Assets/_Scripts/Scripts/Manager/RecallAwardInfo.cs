/*
 * Parses a returning-player reward: days away, coin amount and image URL under keys a to c, with
 * 0, 0 and "" for missing keys. Only a null dictionary fails.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 回归奖励 get_recall_login_reward
    public class RecallAwardInfo : ApiParameter
    {
        public int _unLoginDays { get; set; }
        public long _coinCount { get; set; }
        public string _imgUrl { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _unLoginDays = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _coinCount = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            _imgUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            return true;
        }
    }
}
