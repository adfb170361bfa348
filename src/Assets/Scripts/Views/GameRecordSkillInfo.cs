/*
 * Parses one step of a record's skill details from keys "a" to "d". Missing keys fall back to type
 * 0 (Lose), empty strings and zero chips; only a null dictionary fails.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 游戏记录技能详情里的一步
    public class GameRecordSkillInfo : ApiParameter
    {
        public GameRecordType _descType { get; set; }
        public string _name { get; set; }           // 技能名
        public string _headUrl { get; set; }        // 技能图标
        public long _chip { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // The integer is cast without a range check, so an unknown value stays an unnamed
            // GameRecordType.
            _descType = (GameRecordType)ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _name = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _headUrl = ApiParamHelper.GetStringFromIDict(dict, "c", "");
            _chip = ApiParamHelper.GetInt64FromIDict(dict, "d", 0);
            return true;
        }
    }
}
