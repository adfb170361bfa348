/*
 * Fills a delay notice from a server dictionary, taking the game ID from "a" and the delay from
 * "b". A failed read is logged under the AKGameApi filter and parsing carries on.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKActionDelay : ApiParameter
    {
        #region Interface

        public string _gameID = "";
        public int _delayTime;

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKActionDelay - FromDictionary - a"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "b", out _delayTime, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKActionDelay - FromDictionary - b"));

            // The result is true for any non-null dictionary, even when both reads failed.
            return true;
        }

        #endregion //Interface
    }
}
