/*
 * Holds one friend-list entry and fills it from a dictionary whose single-letter keys "a" to "i"
 * each give one field. FromDictionary fails only on a null dictionary. For any other input it
 * reads every field, passing an empty string or 0 as the fallback argument, and reports success.
 */
using System.Collections;

namespace VELLAVO.ApiModel
{
    // 好友列表中的一个好友 friend_list
    public class FriendInfo : ApiParameter
    {
        public string _userId { get; set; }
        public string _name { get; set; }
        public int _sex { get; set; }               // 0女 1男
        public string _headUrl { get; set; }
        public long _chipCount { get; set; }
        /// <summary>
        /// Kept as an int rather than FriendState, so numbers outside that enum pass through
        /// unchanged.
        /// </summary>
        public int _state { get; set; }             // FriendState
        public long _roomBet { get; set; }          // 所在牌桌的底注
        public long _lateOnLineTime { get; set; }   // 最近在线时间戳
        public int _platform { get; set; }          // 1 FB好友

        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }
            _userId = ApiParamHelper.GetStringFromIDict(dict, "a", "");
            _name = ApiParamHelper.GetStringFromIDict(dict, "b", "");
            _sex = ApiParamHelper.GetIntFromIDict(dict, "c", 0);
            _headUrl = ApiParamHelper.GetStringFromIDict(dict, "d", "");
            _chipCount = ApiParamHelper.GetInt64FromIDict(dict, "e", 0);
            _state = ApiParamHelper.GetIntFromIDict(dict, "f", 0);
            _roomBet = ApiParamHelper.GetInt64FromIDict(dict, "g", 0);
            // The time value is stored as received, with no unit conversion.
            _lateOnLineTime = ApiParamHelper.GetInt64FromIDict(dict, "h", 0);
            _platform = ApiParamHelper.GetIntFromIDict(dict, "i", 0);
            return true;
        }
    }
}
