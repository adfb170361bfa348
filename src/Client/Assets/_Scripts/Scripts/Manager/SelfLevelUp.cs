/*
 * Parses a level-up push into the new level, current exp, total exp for the next level, and a
 * reward amount and URL from keys "a" through "e". Missing numbers become 0 and a missing URL
 * becomes an empty string, so a level of 0 can come from an absent key.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 推送 level_up：升级
    public class SelfLevelUp : ApiParameter
    {
        public int _newLevel { get; set; }
        public long _curExp { get; set; }
        public long _nextTotalExp { get; set; }
        public long _rewardNum { get; set; }
        public string _rewardUrl { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _newLevel = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _curExp = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            _nextTotalExp = ApiParamHelper.GetInt64FromIDict(dict, "c", 0);
            _rewardNum = ApiParamHelper.GetInt64FromIDict(dict, "d", 0);
            _rewardUrl = ApiParamHelper.GetStringFromIDict(dict, "e", "");
            return true;
        }
    }
}
