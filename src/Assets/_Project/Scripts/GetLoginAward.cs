/*
 * Extends the online-reward parse. The base fields must parse first, then the chip count is read
 * from "d" with a default of 0; a null dictionary already fails in the base.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // get_login_reward: 领取免费筹码的结果(d 筹码)，及下一次领取的信息 (LoginAwardInfo 的 a b c)
    public class GetLoginAward : LoginAwardInfo
    {
        public long ChipCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (!base.FromDictionary(dict))
            {
                return false;
            }
            ChipCount = ApiParamHelper.GetInt64FromIDict(dict, "d", 0L);
            return true;
        }
    }
}
