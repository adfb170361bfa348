/*
 * Parses one game record. Scalar fields come from keys "a" to "d" and "g" to "j" with defaults,
 * and the nested player and skill lists under "e" and "f" parse as GameRecordPlayerInfo and
 * GameRecordSkillInfo. A list that is present but fails to parse returns false at once, so the
 * role fields that follow are not updated.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 一局的游戏记录 game_record_list
    public class GameRecord : ApiParameter
    {
        public GameRecordType _winType { get; set; }
        public long _winChips { get; set; }
        public string _minChips { get; set; }       // 房间最小筹码
        public long _agoTime { get; set; }          // 距今秒数
        public List<GameRecordPlayerInfo> _playerInfos = new List<GameRecordPlayerInfo>();
        public List<GameRecordSkillInfo> _skillInfos = new List<GameRecordSkillInfo>();
        public string _roleId { get; set; }
        public int _roleLevel { get; set; }
        public int _roleStar { get; set; }
        public string _roleImgUrl { get; set; }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _winType = (GameRecordType)ApiParamHelper.GetIntFromIDict(dict, "a", 0);
            _winChips = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            // The minimum chips stay a string and default to "0", unlike the numeric 0 defaults
            // used elsewhere.
            _minChips = ApiParamHelper.GetStringFromIDict(dict, "c", "0");
            _agoTime = ApiParamHelper.GetInt64FromIDict(dict, "d", 0);
            // Both lists are cleared before reading, so reparsing the same object never appends to
            // old entries; a missing key leaves the list empty instead of failing.
            _playerInfos.Clear();
            if (dict.Contains("e") && !ApiParamHelper.TryGetListFromIDict(dict, "e", _playerInfos))
            {
                return false;
            }
            _skillInfos.Clear();
            if (dict.Contains("f") && !ApiParamHelper.TryGetListFromIDict(dict, "f", _skillInfos))
            {
                return false;
            }
            _roleId = ApiParamHelper.GetStringFromIDict(dict, "g", "");
            // Role level defaults to 1, not 0, when key "h" is absent.
            _roleLevel = ApiParamHelper.GetIntFromIDict(dict, "h", 1);
            _roleStar = ApiParamHelper.GetIntFromIDict(dict, "i", 0);
            _roleImgUrl = ApiParamHelper.GetStringFromIDict(dict, "j", "");
            return true;
        }
    }
}
