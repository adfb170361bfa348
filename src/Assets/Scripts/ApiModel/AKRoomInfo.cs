/*
 * Converts room settings (id, carry limits, small blind and seat count) to and from a letter-keyed
 * dictionary. Outgoing requests use keys "a" to "e". Incoming data adds "f", which only sets
 * _isAlreadyInRoom. Parsing fails only for a null dictionary: each unreadable field is logged to
 * the "AKGameApi" filter and the rest are still read.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class AKRoomInfo : ApiParameter
    {
        public string _roomID = "";
        public long _roomCarryMin = 0;
        public long _roomCarryMax = 0;
        public long _roomSmallBlind = 0;   // 小盲注
        /// <summary>
        /// Starts at 5, but FromDictionary passes 0 as the default for "e".
        /// </summary>
        public int _roomSeatCount = 5;   // 座位数量
        /// <summary>
        /// ToDictionary never sends this; it is set only from "f".
        /// </summary>
        public bool _isAlreadyInRoom = false; //是否已登陆房间

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["a"] = _roomID;
            param["b"] = _roomCarryMin.ToString();
            param["c"] = _roomCarryMax.ToString();
            param["d"] = _roomSmallBlind.ToString();
            param["e"] = _roomSeatCount.ToString();

            return param;
        }

        /// <summary>
        /// Returns true even when none of the keys could be read, so callers cannot use the result
        /// to tell a complete room from an empty one.
        /// </summary>
        public override bool FromDictionary(IDictionary dict)
        {
            if (dict == null)
            {
                return false;
            }

            if (!ApiParamHelper.GetStringFromIDict(dict, "a", out _roomID, ""))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKRoomInfo - FromDictionary - a");
            }

            if (!ApiParamHelper.GetInt64FromIDict(dict, "b", out _roomCarryMin, 0))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKRoomInfo - FromDictionary - b");
            }

            if (!ApiParamHelper.GetInt64FromIDict(dict, "c", out _roomCarryMax, 0))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKRoomInfo - FromDictionary - c");
            }

            if (!ApiParamHelper.GetInt64FromIDict(dict, "d", out _roomSmallBlind, 0))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKRoomInfo - FromDictionary - d");
            }

            if (!ApiParamHelper.GetIntFromIDict(dict, "e", out _roomSeatCount, 0))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKRoomInfo - FromDictionary - e");
            }

            int inroom = 0;
            if (!ApiParamHelper.GetIntFromIDict(dict, "f", out inroom, 0))
            {
                ConsoleProDebug.LogToFilter("AKGameApi", "AKRoomInfo - FromDictionary - f");
            }

            // Any positive "f" counts as already in the room; 0 or a negative value, such as -1,
            // does not.
            if (inroom > 0)
            {
                _isAlreadyInRoom = true;
            }
            else
            {
                _isAlreadyInRoom = false;
            }

            return true;
        }
    }
}
