/*
 * Turns an empty-table notification dictionary into a match type, a description, a timer value and
 * nested blind-room info. FromDictionary reads keys "a" to "c" directly and parses "d" into the
 * nested object only when that key exists.
 */
namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 當該牌桌被判定為 '一張空桌' 時所接收通知
    /// </summary>
    public class AKEmptyDeskNotify : ApiParameter
    {
        public int v_MatchType;
        public string v_Desc;
        public int v_TimerSec;
        /// <summary>
        /// Created at construction so it is non-null even when key "d" is absent.
        /// </summary>
        public AKBlindRoomInfo _roomBlindInfo = new AKBlindRoomInfo();

        public override bool FromDictionary(System.Collections.IDictionary dict)
        {
            if (dict == null)
                return false;

            string key = "a";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out v_MatchType, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkEmptyDeskNotify - FromDictionary - " + key);

            key = "b";
            if (!ApiParamHelper.GetStringFromIDict(dict, key, out v_Desc, ""))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkEmptyDeskNotify - FromDictionary - " + key);

            key = "c";
            if (!ApiParamHelper.GetIntFromIDict(dict, key, out v_TimerSec, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", "AkEmptyDeskNotify - FromDictionary - " + key);

            key = "d";
            // If "d" is missing, no log is written and _roomBlindInfo keeps its constructed
            // defaults.
            if (dict.Contains(key))
            {
                if (!_roomBlindInfo.FromObject(dict[key]))
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AkEmptyDeskNotify - FromDictionary - {0}", key));
            }

            return true;
        }//func FromDictionary
    }//class AkEmptyDeskNotify : ApiParameter
} //namespace VELLAVO.ApiModel
