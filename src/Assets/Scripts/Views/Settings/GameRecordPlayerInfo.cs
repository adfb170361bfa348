/*
 * Parses one player's result in a game record from keys "a" to "d". Missing values default to an
 * empty name, zero chips, zero multiple and not self.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 游戏记录里一个玩家的输赢
    public class GameRecordPlayerInfo : ApiParameter
    {
        public string _name { get; set; }
        public long _chips { get; set; }
        public bool _isSelf { get; set; }
        public int _multiple { get; set; }          // 输赢倍数

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _name = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _chips = ApiParamHelper.GetInt64FromIDict(dict, "b", 0);
            // Only the integer 1 marks the local player; 0, 2 or a missing key all give false.
            _isSelf = ApiParamHelper.GetIntFromIDict(dict, "c", 0) == 1;
            _multiple = ApiParamHelper.GetIntFromIDict(dict, "d", 0);
            return true;
        }
    }
}
