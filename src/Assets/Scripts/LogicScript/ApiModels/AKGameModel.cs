/*
 * Keeps the client's table of seated players, keyed by server seat id from 0 to MAX_SEAT_ID, in
 * one shared instance reached through Instance. Join messages and server player lists write into
 * the table through the UpdateSeatedPlayer overloads. Profile and role updates patch existing
 * entries through SyncSeatedPlayer, and lookups by user id scan the table linearly. Seat ids
 * convert to and from positions relative to the local player's seat by modular arithmetic over
 * MAX_PLAYER_NUM. A separate fixed list of display slots records which joining player is shown at
 * each seat, and it is searched by each slot's own seat id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// One display slot pairing a seat id with the joining player shown there. A _seatId of -1
    /// marks the slot as unassigned, and GetShownPlayerBySeatId never matches it because it rejects
    /// negative seats before searching.
    /// </summary>
    public class AKJoinLeavePresentInfo
    {
        //用于展示的玩家
        public AKPlayerJoin _currentShownPlayer;

        public int _seatId = -1;

        /// <summary>
        /// Returns the slot to the unassigned state it has after construction, so it no longer
        /// answers seat or shown-user lookups.
        /// </summary>
        public void Clear()
        {
            _seatId = -1;
            _currentShownPlayer = null;
        }
    }


    public class AKGameModel
    {

        /// <summary>
        /// Returns the instance built by the static initializer. The constructor is public, so code
        /// that calls new gets a separate table that Instance callers do not see.
        /// </summary>
        public static AKGameModel Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Highest valid server seat id. The range checks in this class accept 0 to this value
        /// inclusive, so with 4 there are five seats.
        /// </summary>
        public static int MAX_SEAT_ID = 4;

        /// <summary>
        /// Evaluated once during static initialization, giving 4 + 1 = 5. It is the modulus for
        /// position conversion and does not change if MAX_SEAT_ID is reassigned later.
        /// </summary>
        public static int MAX_PLAYER_NUM = MAX_SEAT_ID + 1;

        /// <summary>
        /// Declared after the two seat constants so their static initializers run first. The
        /// constructor reads MAX_SEAT_ID; if this field were placed above them, it would see 0 and
        /// create a single display slot.
        /// </summary>
        private static readonly AKGameModel _instance = new AKGameModel();

        /// <summary>
        /// Origin for position ids: GetPosIdBySeatId maps this seat to position 0, and
        /// GetSeatIdByPosId maps position 0 back to it. It stays 0 until a caller assigns it.
        /// </summary>
        public  int _mySelfSeatId;//自己相对服务器坐标系的 座位id


        //已经坐上的玩家
        private Dictionary<int, AKSeatedPlayer> _playerSeated = new Dictionary<int, AKSeatedPlayer>();


        //需要表现退入的玩家
        public List<AKJoinLeavePresentInfo> _joinLeaveInfoList = new List<AKJoinLeavePresentInfo>();


        public EM_GameState GameState { get; set; }


        private string LogTag = "AKGameModel";

        /// <summary>
        /// 构造
        /// </summary>
        public AKGameModel()
        {
            // Adds MAX_SEAT_ID + 1 slots, five with the current values. Each starts with seat id
            // -1 because the loop counter is not written into it, so a slot only answers seat
            // lookups after a caller sets its _seatId.
            if (_joinLeaveInfoList != null)
            {
                for (int seatId = 0; seatId <= MAX_SEAT_ID; seatId++)
                {
                    AKJoinLeavePresentInfo info = new AKJoinLeavePresentInfo();
                    _joinLeaveInfoList.Add(info);
                }
            }
        }

        //清理model数据
        public void ClearModel()
        {
            // Only the seated-player table is emptied; the display slots, the local seat id and
            // GameState keep their values.
            ClearSeatedPlayers();
        }


        //根据座位id更新玩家
        private void _UpdateSeatedPlayer(int seatId, AKSeatedPlayer player)
        {
            // Shared writer for both public update paths. It rejects seats outside 0..MAX_SEAT_ID
            // and null players with an error log, so the table never gets an out-of-range key or a
            // null value through here.
            if (seatId < 0 || seatId > MAX_SEAT_ID)
            {
                Debug.LogErrorFormat("{0} | _UpdateSeatedPlayer failed. seatId:{1} invalid",
                    LogTag, seatId);
                return;
            }

            if(player == null)
            {
                Debug.LogErrorFormat("{0} | _UpdateSeatedPlayer failed. player param invalid. seatId:{1}",
                    LogTag, seatId);
                return;
            }

            if(_playerSeated != null)
            {
                // Indexer assignment replaces whatever player already sits on the seat, where Add
                // would throw on an occupied key.
                _playerSeated[seatId] = player;
            }
        }

        //根据座位id更新玩家  receive join
        public void UpdateSeatedPlayer(int seatId, AKPlayerJoin joinPlayer)
        {
            // Checked before the new player is built, so an invalid seat creates nothing and skips
            // the table printout.
            if (seatId < 0 || seatId > MAX_SEAT_ID)
            {
                Debug.LogErrorFormat("{0} | UpdateSeatedPlayer failed. seatId:{1} invalid",
                    LogTag, seatId);
                return;
            }
            // A new object each time, so fields and status bits of any earlier player on this seat
            // carry over only as far as SyncFrom copies them.
            AKSeatedPlayer player = new AKSeatedPlayer();
            player.SyncFrom(joinPlayer);
            // Assigns the whole status rather than OR-ing into it, so the joined player holds only
            // the ST_RUN_GAME value and no round flag.
            player._currentStatus = (int)AKUserSessionStatus.ST_RUN_GAME;  //set online
            _UpdateSeatedPlayer(seatId, player);
            PrintCurrentPlayers();
        }


        //根据 玩家列表 更新player
        public bool UpdateSeatedPlayer(List<AKSeatedPlayer> players, bool bClearAllOldPlayers = true)
        {
            // Loads the table from a server list; a null list is the only case that returns false.
            if(players == null)
            {
                Debug.LogErrorFormat("{0} | UpdateSeatedPlayers failed. players invalid",
                    LogTag);
                return false;
            }

            // With the default true, the table ends up holding exactly the valid players in the
            // list. With false, the list is merged in, overwriting the seats it names and keeping
            // all others.
            if(bClearAllOldPlayers)
            {
                ClearSeatedPlayers();
            }

            for(int i=0; i< players.Count; i++)
            {
                AKSeatedPlayer player = players[i];
                // Keyed by each player's own _seatID. An out-of-range seat is logged and skipped
                // while the loop continues, and when two players share a seat the later one stays
                // in the table.
                if(player != null)
                    _UpdateSeatedPlayer(player._seatID, player);
            }

            PrintCurrentPlayers();
            // Still true when some entries were null or skipped, so success only means the list
            // itself was present.
            return true;
        }


        //根据userId更新座位玩家
        public void  SyncSeatedPlayer(OtherBaseInfo baseInfo)
        {
            if(baseInfo == null)
            {
                Debug.LogErrorFormat("{0} | UpdateSeatedPlayer failed. baseInfo null",
                    LogTag);
                return;
            }

            string userId = baseInfo._userID;
            Debug.LogFormat("{0} | UpdateSeatedPlayer by baseInfo. userId:{1} ", LogTag, userId);
            // A user with no seat gives -1, which fails the range check below, so the call does
            // nothing beyond its log line.
            int seatId = GetSeatIdByUserId(userId);
            if (seatId >= 0 && seatId <= MAX_SEAT_ID)
            {
                // Patches the existing object in place, so code already holding this player
                // reference sees the new values.
                AKSeatedPlayer player = GetPlayerBySeatId(seatId);
                if (player != null)
                {
                    player.SyncFrom(baseInfo);
                }
            }

        }

        //根据userId 批量更新座位玩家
        public void SyncSeatedPlayer(List<AKNeedChangeRoleInfo> roleInfos)
        {
            if (roleInfos == null)
            {
                Debug.LogErrorFormat("{0} | SyncSeatedPlayer by ChangeRoleInfo invalid param.", LogTag);
                return;
            }

            if(_playerSeated == null)
            {
                Debug.LogErrorFormat("{0} | SyncSeatedPlayer by ChangeRoleInfo failed. playerSeated null.", LogTag);
                return;
            }
            // Returns early when either side is empty, since no role info could then match a
            // seated user.
            if (roleInfos.Count <= 0 || _playerSeated.Count <= 0)
            {
                return;
            }
            foreach (var baseInfo in roleInfos)
            {
                if (baseInfo != null)
                {
                    string userId = baseInfo._userID;
                    Debug.LogFormat("{0} | UpdateSeatedPlayer by ChangeRoleInfo. userId:{1} ", LogTag, userId);
                    // Each entry costs a linear scan of the table; unknown users are skipped
                    // without an error log.
                    int seatId = GetSeatIdByUserId(userId);
                    if (seatId >= 0 && seatId <= MAX_SEAT_ID)
                    {
                        AKSeatedPlayer player = GetPlayerBySeatId(seatId);
                        if (player != null)
                        {
                            player.SyncFrom(baseInfo);
                        }
                    }
                }
            }
        }



        #region 玩家在回合中状态

        //设置玩家在回合中
        public bool SetPlayerInRoundStatus(AKSeatedPlayer player)
        {
            if (player == null)
            {
                Debug.LogErrorFormat("{0} | SetPlayerInRoundStatus failed. player invalid",
                    LogTag);
                return false;
            }
            // OR adds the round flag while keeping the other status bits, so calling it twice
            // leaves the same value.
            player._currentStatus |= (int)AKUserSessionStatus.ST_ONROUND;
            return true;
        }

        //清除玩家在回合中
        private bool _ClearPlayerInRoundStatus(AKSeatedPlayer player)
        {
            if (player == null)
            {
                Debug.LogErrorFormat("{0} | ClearPlayerInRoundStatus failed. player invalid",
                    LogTag);
                return false;
            }
            // AND with the complement removes only the round flag; for example, a status of
            // ST_RUN_GAME | ST_ONROUND becomes ST_RUN_GAME.
            player._currentStatus &= ~((int)AKUserSessionStatus.ST_ONROUND);
            return true;
        }

        //清除所有玩家在回合中
        public void ClearAllPlayersInRoundStatus()
        {
            if(_playerSeated == null)
            {
                Debug.LogErrorFormat("{0} | ClearAllPlayersInRoundStatus failed. playerSeated null.",
                    LogTag);
                return;
            }

            // Only the player objects are modified, not the dictionary, so enumerating it while
            // clearing flags is allowed. Null values go to _ClearPlayerInRoundStatus, which logs
            // and skips them.
            Dictionary<int, AKSeatedPlayer>.Enumerator enumerator = _playerSeated.GetEnumerator();
            while(enumerator.MoveNext())
            {
                AKSeatedPlayer player = enumerator.Current.Value;
                _ClearPlayerInRoundStatus(player);
            }

        }


        #endregion

        #region 移除玩家

        //根据座位id移除玩家
        public bool RemoveSeatedPlayer(int seatId)
        {
            if (seatId < 0 || seatId > MAX_SEAT_ID)
            {
                Debug.LogErrorFormat("{0} | RemoveSeatedPlayer failed. seatId:{1} invalid",
                    LogTag, seatId);
                return false;
            }

            bool b = false;
            if(_playerSeated != null)
            {
                // Dictionary.Remove returns false for an empty seat, which is reported below as a
                // failure.
                b = _playerSeated.Remove(seatId);
            }

            if (!b)
            {
                Debug.LogErrorFormat("{0} | RemoveSeatedPlayer failed. seatId:{1}",
                    LogTag, seatId);
            }
            return b;
        }


        //根据userId移除玩家
        public bool RemoveSeatedPlayer(string userId)
        {
            bool b = false;
            // An unknown user gives -1, and the method returns false without either error log,
            // though the table is still printed.
            int seatId = GetSeatIdByUserId(userId);

            if (seatId >= 0 && seatId <= MAX_SEAT_ID)
            {
                b =  RemoveSeatedPlayer(seatId);
                if (!b)
                {
                    Debug.LogErrorFormat("{0} | RemoveSeatedPlayer failed. userId:{1}",
                           LogTag, userId);
                }
            }
            PrintCurrentPlayers();
            return b;
        }


        #endregion

        #region 获取玩家

        //根据座位Id 获取玩家
        public AKSeatedPlayer GetPlayerBySeatId(int seatId)
        {
            if (_playerSeated != null)
            {
                AKSeatedPlayer player = null;
                // A stored null counts as a miss. Every miss, including an ordinary check of an
                // empty seat, writes an error log before returning null.
                if(_playerSeated.TryGetValue(seatId, out player) && player != null)
                {
                    return player;
                }
            }
            Debug.LogErrorFormat("{0} | GetPlayer failed. seatId:{1}", LogTag, seatId);
            return null;
        }


        //根据userId获取玩家
        public AKSeatedPlayer GetPlayerByUserID(string pUserID)
        {
            // An unknown user yields seat -1, which GetPlayerBySeatId reports as a failed lookup
            // and answers with null.
            int seatId = GetSeatIdByUserId(pUserID);

            return GetPlayerBySeatId(seatId);
        }



        //是否已落座
        public bool IsSeatHavePlayerSeated(int pSeatID)
        {
			AKSeatedPlayer player = null;
			// No range check: any id without an entry, in range or not, gives false.
			return _playerSeated.TryGetValue(pSeatID, out player);
        }
        #endregion

        #region 相关Id

        //根据userId 获取座位Id
        public int GetSeatIdByUserId(string userId)
        {
            // Walks the table in enumeration order and returns the first seat whose player has
            // this user id, or -1. Because of string ==, a null userId matches only a player whose
            // _userID is also null.
            int seatId = -1;
            if (_playerSeated != null)
            {
                Dictionary<int, AKSeatedPlayer>.Enumerator enumerator = _playerSeated.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    AKSeatedPlayer player = enumerator.Current.Value;
                    if (player != null && userId == player._userID)
                    {
                        seatId = enumerator.Current.Key;
                        break;
                    }
                }
            }
            return seatId;
        }

        //根据服务器seat获取pos
        public int GetPosIdBySeatId(int seatId)
        {
            // Seats below 0, such as -1 from a failed lookup, stay -1. Otherwise, adding
            // MAX_PLAYER_NUM keeps the dividend non-negative for seats 0..4. With the local seat
            // 3, seat 1 gives (1 - 3 + 5) % 5 = 3, and seat 3 gives 0.
            if(seatId < 0)
            {
                return -1;
            }

            //获取 position （相对于自己的 服务器位置）
            return (seatId - _mySelfSeatId + MAX_PLAYER_NUM) % MAX_PLAYER_NUM;
        }

        //根据pos获取seat
        public int GetSeatIdByPosId(int posId)
        {
            // Inverse of GetPosIdBySeatId: with the local seat 3, position 3 gives (3 + 3 + 5) % 5
            // = 1, recovering seat 1. Negative positions stay -1.
            if(posId < 0)
            {
                return -1;
            }

            return (posId + _mySelfSeatId + MAX_PLAYER_NUM) % MAX_PLAYER_NUM;
        }

        //根据userId获取posId
        public int GetPosIdByUserId(string userId)
        {
            int posId = -1;
            // Only seated users get a position; anyone else stays at -1 rather than reaching the
            // modular conversion.
            int seatId = GetSeatIdByUserId(userId);
            if(seatId >= 0 && seatId <= MAX_SEAT_ID)
            {
                posId = GetPosIdBySeatId(seatId);
            }
            return posId;
        }

        //根据座位获取userId
        public string GetUserIDBySeatID(int pSeatID)
        {
            if (_playerSeated != null)
            {
                // Matches on each player's own _seatID field rather than on the dictionary key,
                // and returns string.Empty when no player carries that seat.
                Dictionary<int, AKSeatedPlayer>.Enumerator enumerator = _playerSeated.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    AKSeatedPlayer player = enumerator.Current.Value;
                    if (player != null && pSeatID == player._seatID)
                    {
                        return player._userID;
                    }
                }
            }
            return string.Empty;
        }

        #endregion



        //清除所有座位玩家
        public void ClearSeatedPlayers()
        {
            // Only the seated table is emptied; display slots are reset separately through their
            // own Clear method.
            if(_playerSeated != null)
                _playerSeated.Clear();
        }

        #region joinLeavePlayer相关


        //根据座位Id 获取 present玩家
        public AKPlayerJoin GetShownPlayerBySeatId(int seatId)
        {
            // Out-of-range seats return null without a log. Otherwise, the first slot whose
            // _seatId matches supplies its shown player, which may itself be null.
            if (seatId < 0 || seatId > MAX_SEAT_ID)
            {
                return null;
            }

            if(_joinLeaveInfoList == null)
            {
                Debug.LogErrorFormat("{0} | GetShownPlayerBySeatId joinLeaveList null ", LogTag);
                return null;
            }
            AKJoinLeavePresentInfo presentInfo = null;
            foreach (var item in _joinLeaveInfoList)
            {
                if (item != null && item._seatId == seatId)
                {
                    presentInfo = item;
                    break;
                }
            }

            if(presentInfo == null)
            {
                return null;
            }
            return presentInfo._currentShownPlayer;
        }
        
        //座位上是否显示玩家
        public bool IsPlayerShownSeated(int seatId)
        {
            AKPlayerJoin shownPlayer = GetShownPlayerBySeatId(seatId);
            return shownPlayer != null;
        }


        /// <summary>
        /// Searches the display slots, not the seated table, and returns the seat of the first slot
        /// showing this user, or -1.
        /// </summary>
        public int GetSeatIdByShownUserId(string userId)
        {
            if (_joinLeaveInfoList == null)
            {
                Debug.LogErrorFormat("{0} | GetSeatIdByShownUserId joinLeaveList null ", LogTag);
                return -1;
            }
            int seatId = -1;
            foreach(var item in _joinLeaveInfoList)
            {
                if(item != null && item._currentShownPlayer != null 
                    && item._currentShownPlayer._userID == userId)
                {
                    seatId = item._seatId;
                    break;
                }
            }
            return seatId;
        }


        //根据userId获取posId
        public int GetPosIdByShownUserId(string userId)
        {
            if (_joinLeaveInfoList == null)
            {
                Debug.LogErrorFormat("{0} | GetPosIdByShownUserId joinLeaveList null ", LogTag);
                return -1;
            }
            // A user who is not shown gives -1, which GetPosIdBySeatId passes through unchanged,
            // so the caller gets -1 as well.
            int seatId = GetSeatIdByShownUserId(userId);
            return GetPosIdBySeatId(seatId);
        }


        #endregion


        //打印当前座位玩家
        public void PrintCurrentPlayers()
        {
            // Writes one marker line for an empty table, otherwise one line per seat in dictionary
            // order.
            if(_playerSeated.Count <= 0)
            {
                Debug.LogFormat("{0} |  -----------CurrentSeatedPlayer: Clearrrrrrrrrrr", LogTag);
                return;
            }
            Dictionary<int, AKSeatedPlayer>.Enumerator enumerator = _playerSeated.GetEnumerator();
            while (enumerator.MoveNext())
            {
                AKSeatedPlayer player = enumerator.Current.Value;
                Debug.LogFormat("{0} |  -----------CurrentSeatedPlayer: seatId:{1} userId:{2}",
                   LogTag, player._seatID, player._userID);
            }
        }

    }
}
