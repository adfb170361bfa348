/*
 * Rebuilds the full table state of one game from a sync dictionary: status, waiting time, seated
 * players, dealer and blind, heap size, own hand, the active seat with its allowed actions,
 * followable and discardable cards, the followed seat, a remaining-card block and a chips value.
 * Each scalar read logs its key under AKGameApi on failure and parsing continues, so one bad field
 * does not reject the message. The Is…State helpers decode _actionMask, and IsCanFollow checks the
 * followable card list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VELLAVO.ApiModel {
    public class AKGameSync : ApiParameter
    {
        #region Interface

        public string _gameID = "";
        public int _currentGameStatus;
        public int _currentWaittingLeft;
        public List<AKSeatedPlayer> _playerSeated = new List<AKSeatedPlayer>();
        public int _dealerSeatID;
        public long _blindCount;
        public int _heapCardCount;
        public List<AKPokerCard> _selfHandCards = new List<AKPokerCard>();
        public int _currentActiveSeatID;
        public int _actionMask;
        /// <summary>
        /// Starts at 1 and is read with 1 as the fallback argument, unlike most other integers
        /// here, which pass 0.
        /// </summary>
        public int _countdown = 1;
        public List<AKPokerCard> _CanFollowHandCards = new List<AKPokerCard>();
        public List<AKPokerCard> _CanDiscardHandCards = new List<AKPokerCard>();
        public int _followedSeatID;
        public long _outRoomTipChips;

        /// <summary>
        /// Parsed from key "o" only when that key is present; if it is absent this object keeps
        /// whatever it already holds.
        /// </summary>
        public AKRemainCardNumChangeInfo info = new AKRemainCardNumChangeInfo();

        public bool _isHaveActivePlayer {
            get {
                // Only the exact value -1 means no seat is acting; 0 or any other number counts as
                // an active seat.
                return !(_currentActiveSeatID == -1);
            }
        }

        public override bool FromDictionary(IDictionary dict) {
            if (null == dict) {
                return false;
            }

            if (false == ApiParamHelper.GetStringFromIDict(dict, "a", out _gameID))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - a"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "b", out _currentGameStatus, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - b"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "c", out _currentWaittingLeft))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - c"));

            // List keys fill the instances created by the field initializers; these calls are not
            // checked and log nothing.
            ApiParamHelper.TryGetListFromIDict(dict, "d", _playerSeated);

            if (false == ApiParamHelper.GetIntFromIDict(dict, "e", out _dealerSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - e"));

            if (false == ApiParamHelper.GetInt64FromIDict(dict, "f", out _blindCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - f"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "g", out _heapCardCount, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - g"));

            ApiParamHelper.TryGetListFromIDict(dict, "h", _selfHandCards);

            if (false == ApiParamHelper.GetIntFromIDict(dict, "i", out _currentActiveSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - i"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "j", out _actionMask, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - j"));

            if (false == ApiParamHelper.GetIntFromIDict(dict, "k", out _countdown, 1))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - k"));

            ApiParamHelper.TryGetListFromIDict(dict, "l", _CanFollowHandCards);

            ApiParamHelper.TryGetListFromIDict(dict, "m", _CanDiscardHandCards);

            string strKey = "o";
            // The nested object is parsed only when "o" exists, so a missing key is silent while a
            // present value that FromObject rejects is logged.
            if (dict.Contains(strKey)) {
                if (!info.FromObject(dict[strKey])) {
                    ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - {0}", strKey));
                }
            }

            if (false == ApiParamHelper.GetIntFromIDict(dict, "p", out _followedSeatID, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - p"));

            if (false == ApiParamHelper.GetInt64FromIDict(dict, "q", out _outRoomTipChips, 0))
                ConsoleProDebug.LogToFilter("AKGameApi", string.Format("AKGameSync - FromDictionary - q"));

            return true;
        }
        public bool IsCanFollow() {
            // True when at least one card arrived under "l"; an empty list gives false.
            return _CanFollowHandCards.Count > 0;
        }

        public bool IsDrawState()
        {
            // Each state tests one bit of _actionMask: 0x01 draw, 0x02 follow, 0x04 compare, 0x08
            // discard. For a mask of 6 (binary 0110), IsFollowState and IsCompareState are true
            // while IsDrawState and IsDiscardState are false.
            return (_actionMask & 0x01) > 0;
        }
        public bool IsFollowState()
        {
            return (_actionMask & 0x02) > 0;
        }
        public bool IsCompareState()
        {
            return (_actionMask & 0x04) > 0;
        }
        public bool IsDiscardState()
        {
            return (_actionMask & 0x08) > 0;
        }

        #endregion //Interface
    }
}
