/*
 * Reads only the game ID from key "a" of a game-over notice; a failed read is logged and true is
 * still returned, while a null dictionary returns false.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKGameOver : ApiParameter
    {
        #region Interface

        public string _gameID = "";

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameOver - FromDictionary - a"));

            return true;
        }

        #endregion //Interface
    }
}
