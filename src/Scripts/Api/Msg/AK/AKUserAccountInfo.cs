/*
 * Holds one player's settlement line: user and seat, the final hand, total points, chips won,
 * chips carried after the win, a minimum-point flag and two chip totals. AKCompareAccount and
 * AKSpecialAccount keep lists of these, read from their key "b"; a failed read is logged under
 * AKGameApi and parsing continues.
 */
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKUserAccountInfo : ApiParameter
    {
        #region Interface

        public string _userID = "";
        public int _seatID;
        public List<AKPokerCard> _handCards = new List<AKPokerCard>();
        /// <summary>
        /// Integer and long fields from "d" onward pass 0 as the fallback argument, while the seat
        /// read from "b" passes none.
        /// </summary>
        public int _totalPoint;
        public long _winChipsCount;
        public long _carryAfterWin;
        public bool _bMinPoint;
		public long v_TotalChipCount;
		public long v_ChipCountOfSkill;

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            // The hand list is read before the other fields; its result is not checked and nothing
            // is logged for it.
            ApiParamHelper.TryGetListFromIDict(dict, "c", _handCards);

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _userID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - a"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "b", out _seatID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - b"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "d", out _totalPoint, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - d"));

            if (false == ApiParamHelper.GetInt64FromIDict(dict, "e", out _winChipsCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - e"));

            if (false == ApiParamHelper.GetInt64FromIDict(dict, "f", out _carryAfterWin, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - f"));

            int tempMinPoint = 0;
            // Key "g" is read without any log on failure, and only the value exactly 1 sets the
            // flag; 0, 2 or any other number gives false.
            ApiParamHelper.GetIntFromIDict(dict, "g", out tempMinPoint, 0);

            _bMinPoint = (tempMinPoint == 1);

            if (false == ApiParamHelper.GetInt64FromIDict(dict, "h", out v_TotalChipCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - h"));

            if (false == ApiParamHelper.GetInt64FromIDict(dict, "i", out v_ChipCountOfSkill, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKUserAccountInfo - FromDictionary - i"));

            return true;
        }

        #endregion //Interface
    }
}
