/*
 * Fills the new coin balance, the change amount and a reason code from keys "a", "b" and "c" of a
 * push dictionary. Any missing key reads as 0, and only a null dictionary makes parsing fail.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 coins_change：自己的金币变化
    public class SelfCoinChange : ApiParameter
    {
        public long _coinsCount { get; set; }       // 变化后的金币
        public long _changeCount { get; set; }      // 变化量
        public int _changeReason { get; set; }      // 变化原因

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _coinsCount = ApiParamHelper.GetInt64FromIDict(dict, "a", 0);
            _changeCount = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            _changeReason = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            return true;
        }
    }
}
