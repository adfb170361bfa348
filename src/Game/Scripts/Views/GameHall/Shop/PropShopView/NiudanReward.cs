/*
 * One gashapon prize: reward type string, count, image URL and material level from keys "a" to
 * "d". Missing keys take the helper's defaults, and only a null dictionary makes parsing fail.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 扭出的一个奖励
    public class NiudanReward : ApiParameter
    {
        public string _type { get; set; }   // 奖励类型，同CommonRewardInfo.m_type
        public long _count { get; set; }
        public string _imgUrl { get; set; }
        public int _matLevel { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _type = ApiParamHelper.GetStringFromIDict(dict, "a");
            _count = ApiParamHelper.GetInt64FromIDict(dict, "b");
            _imgUrl = ApiParamHelper.GetStringFromIDict(dict, "c");
            _matLevel = ApiParamHelper.GetIntFromIDict(dict, "d");
            return true;
        }
    }
}
