/*
 * Parses a wait countdown notice: the game ID from "a", the seconds from "b", and a status from
 * "c" that decides whether the wait is starting.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKNotifyWaitStart : ApiParameter
    {
        #region Interface

        public string _gameID = "";
        public int _countSecs;
        // 是否开始等待
        public bool _isStart = true;

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNotifyWaitStart - FromDictionary - a"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "b", out _countSecs))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNotifyWaitStart - FromDictionary - b"));

            int tmpStatus = 0;
            if (false == ApiParamHelper.GetIntFromIDict(dict, "c", out tmpStatus,0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKNotifyWaitStart - FromDictionary - c"));
            // Only a status of exactly 1 sets _isStart; 0, 2 or any other value clears it, and
            // since both branches assign, the initial true never survives a parse.
            if (1 == tmpStatus)
            {
                _isStart = true;
            }
            else
            {
                _isStart = false;
            }


            return true;
        }

        #endregion //Interface
    }
}
