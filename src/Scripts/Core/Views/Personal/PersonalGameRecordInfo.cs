/*
 * Parses one game record from a response. It reads keys "a" through "g" with defaults for missing
 * values and exposes the win type as GameRecordType and the experience flag as a bool.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 个人信息战绩页的一局 get_user_base_outcome_info
    public class PersonalGameRecordInfo : ApiParameter
    {
        public int _winType { get; set; }           // GameRecordType
        public long _winChips { get; set; }
        public long _roomSmallBlind { get; set; }
        public string _roleImgUrl { get; set; }
        public int _roleLevel { get; set; }
        public int _roleStar { get; set; }
        public int _isExperience { get; set; }      // 1 使用的是体验角色

        public GameRecordType GetGameRecordType
        {
            // A plain cast, so any integer from the server becomes an enum value, even one with no
            // named member.
            get { return (GameRecordType)_winType; }
        }

        public bool IsExperienceRole
        {
            // Only exactly 1 counts as an experience role.
            get { return _isExperience == 1; }
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _winType = ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _winChips = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            _roomSmallBlind = ApiParamHelper.GetInt64FromIDict(dict, "c", 0);
            _roleImgUrl = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            // Level defaults to 1 when the key is missing, while the other numbers default to 0.
            _roleLevel = ApiParamHelper.GetIntFromIDict(dict, "e", 1);
            _roleStar = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            _isExperience = ApiParamHelper.GetIntFromIDict(dict, "g", 0);
            // Returns true for any non-null dictionary, whatever keys it has.
            return true;
        }
    }
}
