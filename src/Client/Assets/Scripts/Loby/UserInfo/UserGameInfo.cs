/*
 * Holds a player's game statistics. Count and win rate stay strings as sent, and the constructor
 * sets the same defaults that FromDictionary falls back to.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 玩家的游戏统计 self_game_info / other_game_info
    public class UserGameInfo : ApiParameter
    {
        public string _totalCount { get; set; }     // 总局数
        public string _rate { get; set; }           // 胜率，如 "52%"
        public long _bigWin { get; set; }           // 单局最大赢取

        public UserGameInfo()
        {
            _totalCount = "0";
            _rate = "0%";
        }

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            // Missing keys give "0", "0%" and 0, so a reply with no fields reads the same as a new
            // object.
            _totalCount = ApiParamHelper.GetStringFromIDict(dict, "a", "0");
            _rate = ApiParamHelper.GetStringFromIDict(dict, "b", "0%");
            _bigWin = ApiParamHelper.GetInt64FromIDict(dict, "c", 0);
            return true;
        }
    }
}
