/*
 * Parses the notice that a player has left trustee mode, reading the game ID from "a", the user ID
 * from "b" and the seat from "c". Each failed read is logged under AKGameApi and parsing
 * continues; only a null dictionary returns false.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKPlayerTrusteeOff : ApiParameter
    {
        #region Interface

        public string _gameID = "";
        public string _userID = "";
        public int _seatID;

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKPlayerTrusteeOff - FromDictionary - a"));

            if (false == ApiParamHelper.GetStringFromIDict(dict, "b", out _userID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKPlayerTrusteeOff - FromDictionary - b"));

            // The seat is the only field here read with an explicit fallback argument, 0.
            if (false == ApiParamHelper.GetIntFromIDict(dict, "c", out _seatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKPlayerTrusteeOff - FromDictionary - c"));

            return true;
        }

        #endregion //Interface
    }
}
