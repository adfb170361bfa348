/*
 * Parses the game record list under key "a" into _gameRecords. The list is cleared first so old
 * records never linger, a missing key counts as an empty list and succeeds, and a null dictionary
 * fails.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 游戏记录列表 game_record_list
    public class GameRecordResponse : ApiParameter
    {
        public List<GameRecord> _gameRecords = new List<GameRecord>();

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _gameRecords.Clear();
            if (!dict.Contains("a"))
            {
                return true;
            }
            return ApiParamHelper.TryGetListFromIDict(dict, "a", _gameRecords);
        }
    }
}
