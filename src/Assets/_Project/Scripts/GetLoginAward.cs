using System.Collections;

namespace VELLAVO.ApiModel
{
    // get_login_reward: 领取免费筹码的结果，及下一次领取的信息 (同 LoginAwardInfo 的 a b c)
    public class GetLoginAward : ApiParameter
    {
        public int LeftCount { get; set; }
        public int OutTime { get; set; }
        public int ResetAwardOutTime { get; set; }
        public long ChipCount { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            LeftCount = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            OutTime = ApiParamHelper.GetIntFromIDict(dict, "b", 0);
            ResetAwardOutTime = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            ChipCount = ApiParamHelper.GetInt64FromIDict(dict, "d", 0L);
            return true;
        }
    }
}
