/*
 * Turns game-room notifications into table, seat, card and chip changes for a card game with a
 * fixed number of seats, one of which is the local player's. Init creates the table, one self seat
 * and seat-count-minus-one other seats, but v_AllSeats stays full of nulls until GameSync_x lays
 * the seats out around the self seat. Most Show* handlers return CoroutineSynTask objects built
 * from CoroutineCustomTask callbacks, queued in MultiSequenceSyncTask or grouped in
 * MultiCombSyncTask, with data-setting callbacks placed before the animations that read that data.
 * Seated players from a sync wait in m_DictSyncCacheSeatedPlayer until SetAllPlayerSeatInfo
 * applies them once, which m_HasSetPlayerInfo records, and m_isAccountting blocks coin refreshes
 * while a settlement is shown. Per-seat player data is read from AKGameModel, and other views are
 * reached only through dispatcher events.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

#region utils

using VELLAVO.Basement;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

#endregion utils

namespace VELLAVO.Views
{

    /// <summary>
    /// 德州扑克游戏桌面视图，显示桌面
    /// </summary>
    public class AKGameDesk : UIView
    {
        /// <summary>
        /// 等待玩家进入允许的时间
        /// </summary>
        private const float C_Wait_PlayerJoinTime = 0.5f;

        /// <summary>
        /// 最大玩家数
        /// </summary>
        private const int C_MAX_PLAYERNUM = 5;
        /// <summary>
        /// 桌面默认手牌数
        /// </summary>
        private const int C_DEFAULT_POKER_NUM = 5;

        /// <summary>
        /// 弹窗界面根节点
        /// </summary>
        private const string C_POPWIN_ROOT = "CommonPopWindowPanel";

        /// <summary>
        /// 黑色小条通知显示时间
        /// </summary>
        private const float C_TIPS_SHOWING_TIME = 2f;

        #region variable

        /// <summary>
        /// 上一次操作的类型
        /// </summary>
        private enum EM_LastOperateType
        {
            /// <summary>
            /// 无操作类型
            /// </summary>
            None = 0,
            Discard = 1,
            Follow = 2
        }

        /// <summary>
        /// 上一轮操作玩家标识
        /// </summary>
        protected int m_LastActiveSeatID = -1;
        /// <summary>
        /// 庄家ID
        /// </summary>
        protected int m_DealerSeatID;
        /// <summary>
        /// 自己位置ID
        /// </summary>
        protected int m_SelfSeatID = 0;

        /// <summary>
        /// 扑克牌比较器
        /// </summary>
        private CompareAKPokerCardIndex m_ComparePoker = new CompareAKPokerCardIndex();

        /// <summary>
        /// 看玩家简单信息的时候，打开过的那些弹窗界面
        /// </summary>
        private List<GameObject> m_ListPopViews;
        /// <summary>
        /// 是否是正在实施检查的操作
        /// </summary>
        private bool m_isAccountting { get; set; }

        /// <summary>
        /// Backing field for IsGameViewBehaveNormal. It starts false and is written only through
        /// that property's setter, so once IsStartedGame is true every later write leaves it true.
        /// </summary>
        bool m_IsGameViewBehaveNormal = false;
        /// <summary>
        /// 上一把是不是第一轮，用来在让庄家出牌后回收手牌
        /// </summary>
        bool m_IsFirstRoundPoker = true;
        /// <summary>
        /// 游戏桌面管理者,ak乱玩德州游戏桌面
        /// </summary>
        private AKGameRoom m_akGameRoom;
        /// <summary>
        /// 同步数据是玩家，玩家加入列表，玩家相关信息的采集先于桌布加入回调进行采集
        /// Key为玩家ID，Value为玩家数据
        /// </summary>
        private Dictionary<int, AKSeatedPlayer> m_DictJoinedPlayer;
        /// <summary>
        /// 同步数据是玩家，玩家加入列表，玩家相关信息的采集先于桌布加入回调进行采集
        /// 故这里缓存
        /// </summary>
        private Dictionary<string, AKSeatedPlayer> m_DictSyncCacheSeatedPlayer;
        /// <summary>
        /// 已经设置玩家信息的标识，为了减少重复操作数据变量保留时间
        /// </summary>
        private bool m_HasSetPlayerInfo = false;

        /// <summary>
        /// 网络重连设置，主界面对其进行缓存
        /// </summary>
        NetReconnectManager _netReconnectView;

        /// <summary>
        /// 进入房间的最低筹码
        /// </summary>
        private long _outRoomTipChips;
        #endregion variable

        #region property
        /// <summary>
        /// 游戏设置桌面
        /// </summary>
        public AKTable v_Table { get; set; }

        /// <summary>
        /// 本游戏中可以容纳玩家总数的最高玩家数
        /// </summary>
        public AKBaseSeat[] v_AllSeats { get; protected set; }

        /// <summary>
        /// 当前游戏id
        /// </summary>
        public string v_CurGameID { get; set; }

        /// <summary>
        /// 自个玩家的桌法
        /// </summary>
        public AKSelfSeat m_SelfSeat { get; set; }
        /// <summary>
        /// 其他玩家位置
        /// </summary>
        public AKOtherSeat[] m_OtherSeats { get; set; }


        /// <summary>
        /// 游戏桌面物件是否正常显示的操作，在显示倒计时的时候隐藏游戏界面其他元素
        /// </summary>
        public bool IsGameViewBehaveNormal
        {
            get
            {
                return this.m_IsGameViewBehaveNormal;
            }
            private set
            {
                // Once the game has started, the view is pinned to normal whatever is assigned.
                // For example, a reconnect sync in GAME_UNREADY assigns false, but if
                // IsStartedGame was already true the stored value stays true. Before the start,
                // the assigned value is stored as given.
                if (this.IsStartedGame)
                {
                    this.m_IsGameViewBehaveNormal = true;
                }
                else
                {
                    this.m_IsGameViewBehaveNormal = value;
                }
            }
        }

        /// <summary>
        /// 获取房间信息
        /// </summary>
        public AKRoomInfo v_RoomInfo
        {
            get;
            set;
        }

        /**
         * 类型:bool
         * 检测是否为坐下未开始游戏身份
         * @return bool
         **/
        public bool IsSelfNotPlayingGame()
        {
            // Looks up the model player on the self seat's id and asks whether that player is
            // seated without taking part in the game. With no self seat or no player on that seat
            // the answer is false, so the sync handlers then go on to show the self hand point.
            if(this.m_SelfSeat != null)
            {
                AKSeatedPlayer player = AKGameModel.Instance.GetPlayerBySeatId(this.m_SelfSeat.v_SeatId);
                if(player != null)
                {
                    return player.IsPlayerSeatedAndNotPlayGame();
                }
            }

            return false;
        }

        /// <summary>
        /// 是否正在游戏中，游戏开始会置为true，游戏中断线重连业置为true
        /// </summary>
        public bool IsGaming { get; set; }

        /// <summary>
        /// 自己的托管设置
        /// </summary>
        public bool v_IsSelfTrusteeOn { get; set; }

        /// <summary>
        /// 是否已经同步过房间状态
        /// </summary>
        public bool v_IsRoomInfoHasSync { get; set; }
        #endregion property

        #region public

        /**
            * 检测游戏是否即将开始
            * 
            * @return bool
            **/
        public bool IsGameNearlyStart()
        {
            if (this.v_Table != null)
            {
                // Passes the table's own flag through; before Init has created a table this
                // reports false instead of throwing.
                return this.v_Table.IsGameNearlyStart;
            }

            return false;
        }

        /// <summary>
        /// 已经开始过游戏并进入游戏桌面后才置为true，已经进入游戏桌面（游戏中途进入游戏桌面置为true）
        /// </summary>
        /// 
        public bool IsStartedGame { get; set; }

        /// <summary>
        /// 根据位置ID获得本游戏中存储的位置对象，主要是用于给UI使用的
        /// </summary>
        /// <param name="pPos">用于指定的额位置ID</param>
        /// <returns>返回玩家位置数据对象</returns>
        public AKBaseSeat GetSeatWithPosId(int pPos)
        {
            if (this.v_AllSeats != null)
            {
                // Matches on v_SeatIndex, the display position set by
                // SetAllPlayerSeatWithSelfSeatID, not on the server seat id. With five seats and
                // the local player on seat id 3, position 0 returns the self seat and position 1
                // returns the seat holding id 4. The first match wins, and null comes back when no
                // seat matches or the array is unset.
                foreach (AKBaseSeat seat in this.v_AllSeats)
                {
                    if (seat.v_SeatIndex == pPos)
                    {
                        return seat;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 获取自己的牌局对象
        /// </summary>
        /// <returns>返回自己的牌局对象</returns>
        public AKSelfSeat GetSelfGameSeat()
        {
            return this.m_SelfSeat;
        }

        /**
         *其他赌玩家牌局
         * 
         * @param userID 玩家的userID
         * @return
         */
        public AKOtherSeat GetOtherUserGameSeat(string userID)
        {
            // The user id is turned into a seat id through AKGameModel, then the other seats are
            // searched for that id. The self seat is not in m_OtherSeats, so passing the local
            // user's id returns null.
            int seatId = AKGameModel.Instance.GetSeatIdByShownUserId(userID);

            foreach (AKOtherSeat seat in this.m_OtherSeats)
            {
                if (seat != null && seat.v_SeatId == seatId)
                {
                    return seat;
                }
            }
            return null;
        }

        /**
         * 刷新其他玩家的金币数量
         * @param userid 用户的userid
         * @param chips 用户的chips
         */
        public void RefreshOtherUserCoins(OtherBaseInfo otherinfo)
        {
            // While a settlement sequence is running, coin pushes for other players are dropped so
            // they do not overwrite the chip values the settlement is showing. The flag is cleared
            // again by GameSync_x and by the countdown handlers.
            if (this.m_isAccountting)
            {
                return;
            }

            RefreshOtherPlayerSeatCoinsInfo(otherinfo);
        }

        /// <summary>
        /// 桌子上给出获得宝箱的提示
        /// </summary>
        /// <param name="type"></param>
        public CoroutineSynTask ShowGetChestAnimation(ChestTypeParam type)
        {
            // The chest effect is started directly on the room component; the null return gives
            // callers nothing to wait on, so any following task starts without waiting for the
            // effect.
            this.m_akGameRoom.ShowTableWinGetChest(type);
            return null;
        }

        /**
          * 清除可跟牌的状态
          */
        public void ClearCanFollowList()
        {
            if (null != this.m_SelfSeat)
            {
                this.m_SelfSeat.ClearCanFollowList();
            }
        }

        /**
          * 设置跟牌状态为取消
          */
        public void SetFollowCancelState()
        {
            //设置为不可跟牌状态
            this.ClearCanFollowList();
        }

        /**
          * 获得自己选择的弃牌牌型
          * 
          * @return List<PokerCard>
          */
        public List<AKPokerCard> GetWillingDiscardList()
        {
            if (this.m_SelfSeat == null)
            {
                return null;
            }

            // Returns the same selection list that GetWillingFollowList returns; which action the
            // cards are meant for depends only on which caller asks.
            return this.m_SelfSeat.GetSelectedList();
        }

        /**
         * 类型:List<PokerCard>
         * 获得跟牌按钮点下去之前所有选择了的牌组成的可跟牌列表
         * @return List<PokerCard>
         **/
        public List<AKPokerCard> GetWillingFollowList()
        {
            if (this.m_SelfSeat == null)
            {
                return null;
            }

            return this.m_SelfSeat.GetSelectedList();
        }

        public void HideSelfBtns(bool isNeedShowOperateLoading = false) //hide eff and normal
        {
            // EM_CurSelfOperateState.None matches no case in ShowSelfOperateBtn, so follow, draw,
            // discard and compare buttons all end up hidden. The loading indicator is shown only
            // when the caller asks for it and is hidden otherwise.
            this.ShowSelfOperateBtn(EM_CurSelfOperateState.None);
            this.SetOperateLoadingStatus(isNeedShowOperateLoading);
        }

        /**
         * 刷新其他玩家的皮肤
         * @param otherUser id
         * @param chips chips
         */
        public void ShowGameChangeRole(AKChangeRoleNotify param)
        {
            if (null == this.v_Table)
            {
                return;
            }

            // No role change is applied before Init and a sync have produced the table, the self
            // seat and the seat array.
            if (null == this.m_SelfSeat || null == this.v_AllSeats)
            {
                return;
            }

            if (param._NeedChangeRoleList != null)
            {
                this.RefreshAllChangeRoleInfo(param._NeedChangeRoleList);
            }
        }

        private void RefreshAllChangeRoleInfo(List<AKNeedChangeRoleInfo> needChangeRoleList)
        {
            // For each seated seat, the change list is searched by that seat's user id. Seats with
            // no entry are left as they are; for a match, the model player's role, skin and skill
            // fields are overwritten and the seat view is rebuilt from that player.
            if (needChangeRoleList != null && needChangeRoleList.Count > 0)
            {
                for (int i = 0; i < this.v_AllSeats.Length; i++)
                {
                    AKBaseSeat seat = this.v_AllSeats[i];
                    if (seat != null)
                    {
                        if (AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                        {
                            string uid = AKGameModel.Instance.GetUserIDBySeatID(seat.v_SeatId);
                            AKNeedChangeRoleInfo needChangeRoleInfo = this.GetNeedChangeRoleInfoFromUID(needChangeRoleList, uid);
                            if (needChangeRoleInfo != null)
                            {
                                AKSeatedPlayer player = AKGameModel.Instance.GetPlayerBySeatId(seat.v_SeatId);
                                if (player != null)
                                {
                                    // Copies every role, skin and skill field from the change
                                    // entry onto the player returned for this seat, so the seat
                                    // rebuilt below reads the new values.
                                    player._modelID = needChangeRoleInfo._modelID;
                                    player._modelName = needChangeRoleInfo._modelName;
                                    player._SkinID = needChangeRoleInfo._SkinID;
                                    player._SkillName = needChangeRoleInfo._SkillName;
                                    player._SkillIconUrl = needChangeRoleInfo._SkillIconUrl;
                                    player._SkillIconId = needChangeRoleInfo._SkillIconId;
                                    player._SkillDesc = needChangeRoleInfo._SkillDesc;
                                    player._SkillStarLevel = needChangeRoleInfo._SkillStarLevel;
                                    player._SkillLevel = needChangeRoleInfo._SkillLevel;
                                    player.v_SkillDescDetail = needChangeRoleInfo.v_SkillDescDetail;

                                    // The seat is cleared before it is filled again from the
                                    // updated player, then carried chips, view, chip display and
                                    // the change effect follow in that order, so the effect plays
                                    // on the rebuilt seat.
                                    seat.ClearPlayerInfo();
                                    seat.SetPlayerInfo(player);
                                    seat.SetTotalChip(player._userCarryChips);
                                    seat.ShowView();
                                    seat.ShowChip();
                                    seat.PlayChangeRoleEff();

                                    //如果是自己，且自己在体验卡结束后第一次进去玩游戏，弹出toast提示
                                    if (UserInfoManager.Instance()._selfBaseInfo != null&&uid.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
                                    {
                                        var tipContent = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                                        tipContent.Content = LocalizationManager.Instance().GetLocalizationText("ExperienceCardIsOverTips");

                                        dispatcher.Dispatch("ShowCommonTip", tipContent);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 游戏桌面初始化，不含游戏设置桌面
        /// </summary>
        /// <param name="roomInfo">roomInfo.playerCount to get how many other player</param>
        public void Init(AKRoomInfo roomInfo)
        {
            // The table object is created only once and reused on later calls. The self seat and
            // the other seats are created again on every call.
            if (null == this.v_Table)
            {
                GameObject tableObj = new GameObject();
                tableObj.transform.SetParent(this.transform);
                this.v_Table = tableObj.AddComponent<AKTable>();
                this.v_Table.Init();
            }
            // The array length is the room's seat count, but its entries stay null until
            // SetAllPlayerSeatWithSelfSeatID fills them during a sync. This is why most loops
            // below skip null seats.
            this.v_AllSeats = new AKBaseSeat[roomInfo._roomSeatCount];

            GameObject selfSeatObj = new GameObject();
            selfSeatObj.transform.SetParent(this.transform);
            this.m_SelfSeat = selfSeatObj.AddComponent<AKSelfSeat>();
            this.m_SelfSeat.v_Dispatcher = this.dispatcher;

            // The self seat takes one place, so a five-seat room gets four other seats; a room
            // count of 0 would give a negative array size and throw.
            this.m_OtherSeats = new AKOtherSeat[roomInfo._roomSeatCount - 1];
            for (int i = 0; i < this.m_OtherSeats.Length; i++)
            {
                GameObject otherSeatObj = new GameObject();
                otherSeatObj.transform.SetParent(this.transform);
                this.m_OtherSeats[i] = otherSeatObj.AddComponent<AKOtherSeat>();
                this.m_OtherSeats[i].v_Dispatcher = this.dispatcher;
            }

            // The reconnect helper is built once as a named child and given the same dispatcher as
            // the seats.
            if (null == this._netReconnectView)
            {
                GameObject reconnectObj = new GameObject();
                reconnectObj.transform.SetParent(this.transform);
                reconnectObj.name = "NetReconnectObj";
                _netReconnectView = reconnectObj.AddComponent<NetReconnectManager>();
                _netReconnectView.Init(this.dispatcher);
            }

            // Room data is applied after the seats exist so the table shows this room's blind and
            // id.
            this.UpdateRoomInfo(roomInfo);

            if (null == this.m_akGameRoom)
            {
                // The room component is looked up on this same GameObject once and cached for the
                // chest, menu and friend-animation calls.
                this.m_akGameRoom = this.GetComponent<AKGameRoom>();
            }
        }

        /**
         * roomid:房间iD
         * playercount:玩家人数
         * baseionbalance:底注
         * handsionbalance:每次下注的金额
         * 设置初始化桌面参数
         * @param roomID
         * @param playerCount
         * @param baseionBalance
         * @param handBalance
         */
        public void UpdateRoomInfo(AKRoomInfo roomInfo)
        {
            // The room info is stored for later checks such as the minimum carry in ShowGameStart.
            // The table receives the small blind as text with the room id, and the shared room
            // chat list is emptied so earlier messages do not carry over into this room.
            this.v_RoomInfo = roomInfo;
            if (null != this.v_Table)
            {
                this.v_Table.SetRoomInfo(roomInfo._roomSmallBlind.ToString(), roomInfo._roomID);
            }

            UserInfoManager.Instance()._roomChatList.Clear();
        }

        /**
         * 渲染别的玩家进入的操作
         * @param player 玩家对象
         */
        public CoroutineSynTask ShowPlayerJoin(AKPlayerJoin player)
        {
            // The join message's seat id is used directly as the array index, so a seat id at or
            // past the array length, or a seat not yet laid out, produces no task.
            if (this.v_AllSeats == null || this.v_AllSeats.Length <= player._seatID)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[player._seatID];
            if (seat == null)
            {
                return null;
            }

            //生成多个地方的时间差：
            MultiSequenceSyncTask combTask = MultiSequenceSyncTask.Create();
            //玩家加入所产生的声音
            CoroutineCustomTask playVoiceJoinTask = CoroutineCustomTask.Create();
            // This callback runs as the first step of the sequence. It plays the enter sound for
            // anyone but the local user, builds a seated player from the join message, and shows
            // the seat before the enter animation appended after it runs.
            playVoiceJoinTask.SetTargetCallback((System.Object param) =>
            {
                if (!player._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
                {
                    VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Table_EnterRoomOther");
                }

                AKSeatedPlayer seatPlayer = new AKSeatedPlayer();
                seatPlayer.SyncFrom(player);
                seat.SetPlayerInfo(seatPlayer);
                seat.SetTotalChip(player._userCarryChips);
                // Gaming here is read from the model's game state, not from this class's IsGaming
                // flag, and it decides the watch style of the new seat.
                bool isGaming = AKGameModel.Instance.GameState == EM_GameState.Gaming;
                //设置显示
                seat.ShowView();
                seat.PlayIdleAnimWithoutPoker();
                if (this.IsStartedGame)
                {
                    // Chair visuals are refreshed only after a game has started; a player joining
                    // mid-game is passed false and one joining between games is passed true.
                    seat.RefreshChairView(!isGaming);
                }

                seat.SetGameRoleWatchStyle(isGaming);
                // A player joining a running game shows a watching view, self or other. Otherwise
                // the normal view is shown only once the table's enter animation has finished;
                // before that, RefreshGameInfo shows the seat later.
                if (isGaming)
                {
                    //轮到操作的玩家头像会一直显示，这里只需要加载观战状态下的
                    if (seat.v_SeatId == m_SelfSeatID)
                    {
                        seat.ShowPlayerPropertyInfo(EM_PropertyViewType.SelfWatching);
                    }
                    else
                    {
                        seat.ShowPlayerPropertyInfo(EM_PropertyViewType.OtherWatching);
                    }
                    seat.ShowChip();
                }
                //如果已经进入过桌面，则加载常规桌面
                else if (this.v_Table.bFinishPlayEnterPartAni())
                {
                    seat.ShowPlayerPropertyInfo(EM_PropertyViewType.Normal);
                    seat.ShowChip();

                }

                //进入桌子提示
                if (this.v_Table != null)
                {
                    // The join tip is keyed by the user id read back from the model for this seat,
                    // which RemoveJoinTips later uses when the player leaves.
                    string uid = AKGameModel.Instance.GetUserIDBySeatID(seat.v_SeatId);
                    this.v_Table.ShowJoinTips(uid);
                }

                return 0f;
            });
            //玩家进入桌子的动画
            CoroutineSynTask playEnterTask = seat.PlayEnterAnim();

            // The data-and-sound callback comes first, so the seat already holds the player when
            // its enter animation plays.
            combTask.Append(playVoiceJoinTask).Append(playEnterTask);

            return combTask;
        }

        /**
          * 更新玩家离开信息，为服务器下发推送协议用
          * 
          * @param player: 玩家离开对象
          */
        public CoroutineSynTask UpdatePlayerLeaveInfo(string pLeaveUserID)
        {
            if (this.v_AllSeats == null)
            {
                return null;
            }

            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                // Before SetAllPlayerSeatInfo has run, the leaver is removed from the sync cache
                // so the pending layout does not seat them. After that the cache is already empty
                // and nothing is removed here.
                if (!m_HasSetPlayerInfo)
                {
                    if (m_DictSyncCacheSeatedPlayer != null)
                    {
                        if (m_DictSyncCacheSeatedPlayer.ContainsKey(pLeaveUserID))
                        {
                            m_DictSyncCacheSeatedPlayer.Remove(pLeaveUserID);
                        }
                    }
                }

                // Logs the real time at which the leave was processed.
                float curTime = Time.realtimeSinceStartup;
                UnityEngine.Debug.LogFormat("SubCtrlHelper | UpdatePlayerLeaveInfo A end time: {0}", curTime);

                // After the leave, if no one but the local user is seated, the empty-table match
                // countdown starts.
                ParsePlayerLeaveUserEmptyDesk();
                return 0;
            });
            return logTask;
        }

        /// <summary>
        /// 玩家离开
        /// </summary>
        /// <param name="player">玩家离开对象</param>
        public CoroutineSynTask ShowPlayerLeave(AKPlayerLeave leaveInfo)
        {
            if (this.v_AllSeats == null)
            {
                return null;
            }

            // 生成多个地方的时间差：
            CoroutineCustomTask combTask = CoroutineCustomTask.Create();
            combTask.SetTargetCallback((System.Object param) =>
            {
                // Finds the first seat whose server seat id matches the leaver; after a game has
                // started its chair is shown as empty, then the seat is cleared. The join tip is
                // removed by user id even when no seat matched.
                for (int i = 0; i < this.v_AllSeats.Length; i++)
                {
                    AKBaseSeat seat = this.v_AllSeats[i];
                    if (null == seat)
                    {
                        continue;
                    }

                    if (seat.v_SeatId == leaveInfo._seatID)
                    {
                        if (this.IsStartedGame)
                        {
                            seat.RefreshChairView(false);
                        }
                        seat.ClearPlayerInfo();
                        break;
                    }
                }

                if (this.v_Table != null)
                {
                    this.v_Table.RemoveJoinTips(leaveInfo._userID);
                }

                return 0f;
            });

            return combTask;
        }

        /**
         * 类型:void
         * 重置页面的同步信息
         **/
        public CoroutineSynTask ShowGameSync(AKGameSync gameSync)
        {
            // The returned task is finished by GameSync_x near its end, so anything queued behind
            // it waits for the whole sync, including one frame per status branch.
            CoroutineSynTask syncTask = CoroutineSynTask.Create();
            StartCoroutine(GameSync_x(syncTask, gameSync));
            return syncTask;
        }
        protected IEnumerator GameSync_x(CoroutineSynTask task, AKGameSync gameSync)
        {
            if (gameSync == null)
            {
                UnityEngine.Debug.LogError("AKGameDesk.GameSync_x,gameSync is null!");
                yield break;
            }
            if (null != this.v_Table)
            {
                // Table and seats are reset before the cache is rebuilt, and ClearAllPlayerInfo
                // also sets m_HasSetPlayerInfo to false, so the coming SetAllPlayerSeatInfo call
                // lays the seats out again.
                this.v_Table.Reset();
            }

            //每次重连都重置所有座位，防止服务器记录了座位，但是没有做状态推送
            this.ClearAllPlayerInfo();

            if (this.m_DictSyncCacheSeatedPlayer == null)
            {
                // The cache is created once with room for C_MAX_PLAYERNUM entries and emptied on
                // every sync. Players are keyed by user id, so two entries with the same id leave
                // only the later one.
                this.m_DictSyncCacheSeatedPlayer = new Dictionary<string, AKSeatedPlayer>(C_MAX_PLAYERNUM);
            }
            this.m_DictSyncCacheSeatedPlayer.Clear();

            bool isSelfJoined = false;
            //根据教师与学院数据标识玩家身份
            foreach (AKSeatedPlayer player in gameSync._playerSeated)
            {
                if (player == null)
                {
                    continue;
                }

                this.m_DictSyncCacheSeatedPlayer[player._userID] = player;

                // The local player is found by user id. If they are not in the list, m_SelfSeatID
                // keeps its previous value, which starts at 0.
                if (player._userID.Equals(UserInfoManager.Instance()._userId))
                {
                    this.m_SelfSeatID = player._seatID;

                    isSelfJoined = player.IsPlayerJoinGame();
                }
            }

            // The seats must be laid out before the status branches run, because those handlers
            // index v_AllSeats by server seat id.
            this.SetAllPlayerSeatWithSelfSeatID(this.m_SelfSeatID);

            this._outRoomTipChips = gameSync._outRoomTipChips;

            if (gameSync._isHaveActivePlayer)
            {
                // The last active seat changes only when the server reports an active player;
                // otherwise the earlier value, -1 after a game over, is kept.
                this.m_LastActiveSeatID = gameSync._currentActiveSeatID;
            }

            // Cleared so that after a reconnect the dealer's next discard recycles the cards on
            // the desk instead of being treated as the first play of a new game.
            this.m_IsFirstRoundPoker = false;

            // One bit of the raw status is cleared before matching, so a raw value that equals a
            // known status plus that bit selects the same case as the status alone. Values
            // matching no case skip all branches and only the shared steps below run.
            AKGameControl.GameStatus curGameStatus = (AKGameControl.GameStatus)((int)gameSync._currentGameStatus & ~0x10000000);
            switch (curGameStatus)
            {
                case AKGameControl.GameStatus.GAME_UNREADY:
                    //游戏未准备
                    this.IsGaming = false;
                    this.IsGameViewBehaveNormal = false;
                    // Each branch yields the handler's task; all five handlers return null, and a
                    // Unity coroutine that yields null resumes on the next frame.
                    yield return GameSyncUnready(gameSync);
                    break;
                case AKGameControl.GameStatus.GAME_WAITING_START:
                    //游戏等待开始，轮数未开始
                    this.IsGaming = false;
                    yield return GameSyncWaitStart(gameSync);
                    break;
                case AKGameControl.GameStatus.GAME_DEAL_CARD:
                    //发牌
                    this.IsStartedGame = true;
                    this.IsGameViewBehaveNormal = true;
                    this.IsGaming = true;
                    yield return GameSyncDealCard(gameSync);
                    break;
                case AKGameControl.GameStatus.GAME_ACTIVE_ROUND1:
                    //游戏进行中，第一轮
                    this.IsStartedGame = true;
                    this.IsGameViewBehaveNormal = true;
                    this.IsGaming = true;
                    yield return GameSyncActiveRound1(gameSync);
                    break;
                case AKGameControl.GameStatus.GAME_ACTIVE_ROUND2:
                    //游戏进行中，第二轮
                    this.IsStartedGame = true;
                    this.IsGameViewBehaveNormal = true;
                    this.IsGaming = true;
                    yield return GameSyncActiveRound2(gameSync);
                    break;
                case AKGameControl.GameStatus.GAME_OVER:
                    //游戏进行中，结束
                    this.IsStartedGame = true;
                    this.IsGameViewBehaveNormal = true;
                    this.IsGaming = false;
                    yield return GameSyncGameOver(gameSync);
                    break;
            }

            if (this.v_Table != null)
            {
                // The table switches to watch style when a game is running and the local player is
                // not taking part in it.
                bool isIfSelfWatchStyle = !isSelfJoined && this.IsGaming;
                this.v_Table.SetIfSelfWatchStyle(isIfSelfWatchStyle);
                // Outside game over the heap count from the sync is shown in both styles; at game
                // over both are set to 0.
                if (curGameStatus != AKGameControl.GameStatus.GAME_OVER)
                {
                    this.v_Table.SetHeapCardCountInCommonStyle(gameSync._heapCardCount);
                    this.v_Table.SetHeapCardCountInWatchStyle(gameSync._heapCardCount);
                }
                else
                {
                    this.v_Table.SetHeapCardCountInCommonStyle(0);
                    this.v_Table.SetHeapCardCountInWatchStyle(0);
                }
            }

            this.m_isAccountting = false;
            //显示庄家动画
            this.m_DealerSeatID = gameSync._dealerSeatID;
            // The dealer marker is shown without its start effect and only while a game is
            // running; ShowGameStart passes true for the live start.
            if (this.m_DealerSeatID < this.v_AllSeats.Length && this.IsGaming)
            {
                AKBaseSeat seat = this.v_AllSeats[this.m_DealerSeatID];
                if (seat != null && null != seat)
                {
                    seat.PlayShowDealerAnim(false);
                }
            }

            //情况上一局余额变动备份
            if (null != UserInfoManager.Instance())
            {
                // Clears the previous game's balance change record so it is not shown again after
                // the sync.
                UserInfoManager.Instance()._curGameBalanceCoinChangeInfo = null;
            }

            //进入游戏手牌剩余能力信息
            if (null != this.m_SelfSeat)
            {
                this.m_SelfSeat.UpdateRemainPokerInfo(gameSync.info);
            }

            //处理正在游戏的玩家的角色消失状态
            if (this.IsGaming)
            {
                // Every seat except the one whose turn it is checks its special idle animation;
                // the active seat keeps the animation started by its countdown.
                for (int i = 0; i < this.v_AllSeats.Length; i++)
                {
                    AKBaseSeat seat = this.v_AllSeats[i];
                    if (i != this.m_LastActiveSeatID)
                    {
                        if (null != seat)
                        {
                            seat.CheckPlaySpecialIdleAni();
                        }
                    }
                }
            }

            if (null != TimerManager.Instance)
            {
                // Drops the ChatLimit timer so no chat limit from before the sync stays active.
                TimerManager.Instance.UnRegister("ChatLimit");
            }

            if (null != this.m_akGameRoom)
            {
                this.m_akGameRoom.ClearAddFriendAni();
            }

            if (task != null)
            {
                task.Finish();
            }

            // Set only at the very end, so v_IsRoomInfoHasSync turns true after every sync step
            // above has run.
            this.v_IsRoomInfoHasSync = true;
        }

        /// <summary>
        /// 类型:void
        /// 设置游戏未准备的状态
        /// @param gameSync 同步数据
        /// </summary>
        protected CoroutineSynTask GameSyncUnready(AKGameSync gameSync)
        {
            // When the table still has to play the first part of its enter animation,
            // RefreshGameInfo is passed as that animation's end callback; otherwise it runs at
            // once.
            if (this.v_Table.GetNeedPlayStartPart())
            {
                this.v_Table.PlayEnterAnimStartPart(this.RefreshGameInfo);
            }
            else
            {
                this.RefreshGameInfo();
            }

            return null;
        }

        /// <summary>
        /// 游戏的等待开始状态
        /// </summary>
        /// <param name="gameSync"></param>
        protected CoroutineSynTask GameSyncWaitStart(AKGameSync gameSync)
        {
            if (gameSync == null || null == this.v_Table)
            {
                return null;
            }

            //显示倒计时
            int pExpireIntervalSecs = this.GetWaitingSecs(gameSync._currentWaittingLeft);
            this.v_Table.StartGameCountDown(pExpireIntervalSecs);

            //游戏倒计时在2秒后结束
            if (pExpireIntervalSecs > 2)
            {
                if (this.v_Table.GetNeedPlayStartPart())
                {
                    this.IsGameViewBehaveNormal = false;
                    this.v_Table.PlayEnterAnimStartPart(this.RefreshGameInfo);
                }
                else
                {
                    this.IsGameViewBehaveNormal = true;
                    this.RefreshGameInfo();
                }
            }
            //2秒内显示桌面
            else
            {
                this.IsGameViewBehaveNormal = true;
                this.v_Table.PlayRestoreEnterAnim();
                this.RefreshGameInfo();
            }
            return null;
        }

        /// <summary>
        /// 游戏的结束状态
        /// </summary>
        /// <param name="gameSync"></param>
        protected CoroutineSynTask GameSyncGameOver(AKGameSync gameSync)
        {
            // Game-over sync shows the table like an unready one and then turns on the
            // waiting-for-start tip.
            if (this.v_Table.GetNeedPlayStartPart())
            {
                this.v_Table.PlayEnterAnimStartPart(this.RefreshGameInfo);
            }
            else
            {
                this.RefreshGameInfo();
            }

            if (null != this.v_Table)
            {
                this.v_Table.SetWaitingStartTipsVisible(true);
            }

            return null;
        }

        /// <summary>
        /// 类型:void
        /// 设置游戏部分状态进入的初始化状态
        /// @param gameSync 游戏同步对象
        /// </summary>
        protected CoroutineSynTask GameSyncDealCard(AKGameSync gameSync)
        {
            // Seats are filled, chips shown, idle animations with cards played and five card
            // models forced on every seated seat, because during dealing the real hand counts are
            // not used.
            if (null != this.v_Table)
            {
                this.v_Table.PlayRestoreEnterAnim();
            }

            this.SetAllPlayerSeatInfo();
            this.SetPlayerInfoVisible(true);
            this.SetAllPlayerShowChipInfo();
            this.SyncSendPopUpMessage();
            this.AllPlayerPlayIdleAnim(true);
            this.ShowAllPlayerPokerModel(true);

            if (null == this.m_SelfSeat || gameSync == null)
            {
                return null;
            }

            this.m_SelfSeat.SetHandCardsOnSync(gameSync._selfHandCards, true);

            // The hand point is summed locally from the synced cards; hands worth 3, 5 and 7 show
            // 15. It is always set on the view, but shown only when the local player is in the
            // game.
            int handPoint = this.CalHandPoint(gameSync._selfHandCards);
            this.m_SelfSeat.RefreshHandPointView(handPoint);
            if (!this.IsSelfNotPlayingGame())
            {
                this.m_SelfSeat.ShowHandPoint();
            }

            return null;
        }

        /// <summary>
        /// 类型:void
        /// 游戏第一轮开始
        /// @param gameSync 游戏同步对象
        /// </summary>
        protected CoroutineSynTask GameSyncActiveRound1(AKGameSync gameSync)
        {
            if (gameSync == null)
            {
                return null;
            }

            if (null != this.v_Table)
            {
                this.v_Table.PlayRestoreEnterAnim();
            }

            this.SetAllPlayerSeatInfo();
            this.AllPlayerPlayIdleAnim(true);
            this.ShowAllPlayerPokerModel(false);
            this.SetPlayerInfoVisible(true);
            this.SetAllPlayerShowChipInfo();
            this.SyncSendPopUpMessage();

            if (null == this.m_SelfSeat)
            {
                return null;
            }

            // In the rounds the synced hand is set with false, where the deal phase passes true,
            // and card models come from the model's hand counts, not the forced five.
            this.m_SelfSeat.SetHandCardsOnSync(gameSync._selfHandCards, false);

            int activeSeatID = gameSync._currentActiveSeatID;

            // The active seat is read from the array without a range check and gets a countdown
            // that includes the remaining seconds from the sync, plus the active property view.
            AKBaseSeat seat = this.v_AllSeats[activeSeatID];
            if (seat != null)
            {
                //显示倒计时
                int restTimeSec = this.GetWaitingSecs(gameSync._currentWaittingLeft);
                seat.ShowActiveCountDown(gameSync._countdown, restTimeSec);
                //显示玩家属性
                seat.ShowPlayerPropertyInfo(EM_PropertyViewType.Active);
            }

            // When it is the local player's turn, the server's follow state decides between the
            // follow and the draw buttons, and in follow state the followable cards are set for
            // selection.
            if (activeSeatID == this.m_SelfSeatID)
            {
                bool isFollowState = gameSync.IsFollowState();
                //显示可跟牌状态
                this.ShowSelfOperateBtn(isFollowState ? EM_CurSelfOperateState.WaitFollowCard : EM_CurSelfOperateState.WaitDrawCard);

                if (isFollowState)
                {
                    //刷新可跟牌列表
                    this.m_SelfSeat.SetCanFollowPokerList(gameSync._CanFollowHandCards);
                }
            }

            int handPoint = this.CalHandPoint(gameSync._selfHandCards);
            this.m_SelfSeat.RefreshHandPointView(handPoint);
            if (!this.IsSelfNotPlayingGame())
            {
                this.m_SelfSeat.ShowHandPoint();
            }

            return null;
        }

        /// <summary>
        /// 类型:void
        /// 游戏第二轮开始
        /// @param gameSync 游戏同步对象
        /// </summary>
        protected CoroutineSynTask GameSyncActiveRound2(AKGameSync gameSync)
        {
            if (gameSync == null)
            {
                return null;
            }

            if (null != this.v_Table)
            {
                this.v_Table.PlayRestoreEnterAnim();
            }

            this.SetAllPlayerSeatInfo();
            this.AllPlayerPlayIdleAnim(true);
            this.ShowAllPlayerPokerModel(false);
            this.SetPlayerInfoVisible(true);
            this.SetAllPlayerShowChipInfo();
            this.SyncSendPopUpMessage();

            if (null == this.m_SelfSeat)
            {
                return null;
            }

            this.m_SelfSeat.SetHandCardsOnSync(gameSync._selfHandCards, false);

            int activeSeatID = gameSync._currentActiveSeatID;

            AKBaseSeat seat = this.v_AllSeats[activeSeatID];
            if (seat != null)
            {
                //显示倒计时
                int restTimeSec = this.GetWaitingSecs(gameSync._currentWaittingLeft);
                seat.ShowActiveCountDown(gameSync._countdown, restTimeSec);
                //显示玩家属性
                seat.ShowPlayerPropertyInfo(EM_PropertyViewType.Active);
            }

            // In round two the local player's turn means discarding: only the discard button
            // shows, the cards allowed to be discarded are set and the selected animation plays.
            if (activeSeatID == this.m_SelfSeatID)
            {
                this.ShowSelfOperateBtn(EM_CurSelfOperateState.WaitDiscard);
                List<AKPokerCard> canDiscardCardList = gameSync._CanDiscardHandCards;
                this.m_SelfSeat.SetCanDiscardPokerList(canDiscardCardList);
                this.m_SelfSeat.PlaySelectedAnim();
            }

            int handPoint = this.CalHandPoint(gameSync._selfHandCards);
            this.m_SelfSeat.RefreshHandPointView(handPoint);
            if (!this.IsSelfNotPlayingGame())
            {
                this.m_SelfSeat.ShowHandPoint();
            }

            return null;
        }

        /// <summary>
        /// 类型:void
        /// 展现游戏倒计时，服务器端下发该推送
        /// 在游戏即将开始的时候倒计时进行
        /// @param pPj
        /// </summary>
        public CoroutineSynTask ShowGameCountDown(AKNotifyWaitStart pPj)
        {
            // The flag is set at once, before the task runs. Inside the task the empty-table state
            // is cleared, settlement mode ends and the countdown starts from the pushed seconds;
            // the callback hands 0.39 back to the task.
            this.IsGameViewBehaveNormal = true;
            CoroutineCustomTask combTask = CoroutineCustomTask.Create();
            combTask.SetTargetCallback((System.Object param) =>
            {
                if (null == this.v_Table)
                {
                    return 0;
                }

                // A countdown means a game is about to start, so any empty-table view, tip or
                // match timer is removed first.
                this.ClearEmptyDesk();

                this.m_isAccountting = false;
                this.v_Table.SetWaitingStartTipsVisible(false);
                this.v_Table.StartGameCountDown(pPj._countSecs);
                return 0.39f;
            });

            return combTask;
        }

        /// <summary>
        /// 类型:void
        /// 隐藏游戏倒计时，服务器端下发该推送
        /// 在游戏即将开始的时候倒计时进行
        /// @param pPj
        /// </summary>
        public CoroutineSynTask HideGameCountDown(AKNotifyWaitStart pPj)
        {
            CoroutineCustomTask combTask = CoroutineCustomTask.Create();
            combTask.SetTargetCallback((System.Object param) =>
            {
                if (null == this.v_Table)
                {
                    return 0;
                }

                // Stopping the countdown also leaves settlement mode, so coin refreshes are
                // accepted again.
                this.m_isAccountting = false;
                this.v_Table.StopGameCountDown();
                return 0f;
            });

            return combTask;
        }

        /**
         * 进入游戏倒计时结束,游戏正式开始
         * @param pGameStart
         */
        public CoroutineSynTask ShowGameStart(AKGameStart pGameStart)
        {
            if (pGameStart == null)
            {
                UnityEngine.Debug.LogError("AKGameDesk.ShowGameStart,pGameStart is null!");
                return null;
            }

            if (null == this.v_Table || this.v_AllSeats == null)
            {
                return null;
            }

            CoroutineCustomTask combTask = CoroutineCustomTask.Create();
            combTask.SetTargetCallback((System.Object param) =>
            {
                // If the cached sync players were never applied, they are applied now and the
                // table jumps to its restored state. Otherwise only carried chips are refreshed
                // from the start message for seated players whose values differ.
                if (!this.m_HasSetPlayerInfo)
                {
                    this.SetAllPlayerSeatInfo();
                    this.v_Table.ClearAllEnterAnim();
                    this.v_Table.PlayRestoreEnterAnim();
                }
                else
                {
                    //这种情况下要刷新用户的金币
                    for (int i = 0; i < this.v_AllSeats.Length; i++)
                    {
                        AKBaseSeat seat = this.v_AllSeats[i];
                        if (seat == null)
                        {
                            continue;
                        }

                        if (AKGameModel.Instance.IsSeatHavePlayerSeated(seat.v_SeatId))
                        {
                            string uid = AKGameModel.Instance.GetUserIDBySeatID(seat.v_SeatId);
                            AKStartUserInfo userinfo = this.GetAKStartUserInfoByUid(pGameStart._startOtherUserInfoList, uid);
                            if (userinfo != null)
                            {
                                AKSeatedPlayer sPlayer = AKGameModel.Instance.GetPlayerBySeatId(seat.v_SeatId);
                                if (sPlayer != null)
                                {
                                    long chips = userinfo._userCarryChips;
                                    // Example: the model holds 800 and the start message 950, so
                                    // the seat shows 950 and the other-user cache gets 950; equal
                                    // values are left alone.
                                    if (chips != sPlayer._userCarryChips)
                                    {
                                        seat.SetTotalChip(chips);
                                        this.SetOtherPlayerCoins(uid, chips);
                                    }
                                }
                            }
                        }
                    }
                }

                // When the second part of the enter animation is still due, the start sound and
                // effect wait for it through OnGameEnterAnimEnd; otherwise they play at once.
                if (this.v_Table.GetNeedPlayEndPart())
                {
                    this.v_Table.PlayEnterAnimEndPart(this.OnGameEnterAnimEnd);//延后播开局的声音
                }
                else
                {
                    this.PlayGameStartAnimAudio();
                }

                // Only seats with a seated player are reset for the new game.
                for (int i = 0; i < this.v_AllSeats.Length; i++)
                {
                    AKBaseSeat seat = this.v_AllSeats[i];
                    if (null != seat && AKGameModel.Instance.IsSeatHavePlayerSeated(seat.v_SeatId))
                    {
                        seat.Reset();
                    }
                }

                this.SendStartGameMessage();

                this.ClearEmptyDesk();

                this.v_CurGameID = pGameStart._gameID;
                this.m_DealerSeatID = pGameStart._dealerSeatID;
                // The dealer seat id is checked on both ends here before the start effect plays on
                // that seat.
                if (this.m_DealerSeatID < this.v_AllSeats.Length && this.m_DealerSeatID >= 0)
                {
                    AKBaseSeat seat = this.v_AllSeats[this.m_DealerSeatID];
                    if (seat != null && null != seat)
                    {
                        seat.PlayShowDealerAnim(true);
                    }
                }

                this.IsGaming = true;
                // Marks the first play of the game so the dealer's first discard does not recycle
                // desk cards; see DiscardRecycleTask.
                this.m_IsFirstRoundPoker = true;

                this.IsStartedGame = true;
                this.IsGameViewBehaveNormal = true;

                long chipsCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
                // The leave-room tip plays when the local chips are at least the room's carry
                // minimum but below the sync's tip threshold: with a minimum of 1000 and a
                // threshold of 5000, 3000 chips play it, while 800 or 6000 do not.
                if (chipsCount >= this.v_RoomInfo._roomCarryMin
                    && chipsCount < this._outRoomTipChips)
                {
                    this.m_akGameRoom.v_CommonMenu.StartOutRoomTipAnim();
                }

                // Occupied chairs are shown as taken and free ones as empty, now that
                // IsStartedGame is true.
                this.RefreshAllPlayerChairView();

                return 0f;
            });
            return combTask;
        }

        private void OnGameEnterAnimEnd()
        {
            // Runs when the table's enter animation ends, so the start sound and seat chips appear
            // after it.
            this.PlayGameStartAnimAudio();
            this.SetPlayerInfoVisible(true);
        }

        /// <summary>
        /// 类型:void
        /// 游戏结束，服务器端下发该推送
        /// 倒计时结束，游戏结束，开始准备下一局游戏
        /// </summary>
        public CoroutineSynTask ShowGameOver()
        {
            // Clears the active seat and the local hand, turns off the table's watch style and
            // heap counts, plays idle without cards and leaves game mode. IsGaming is false before
            // ClearEmptyDesk, so the empty-desk flow works again for the next game.
            this.m_LastActiveSeatID = -1;
            this.m_SelfSeat.ResetHandCardOnReady();
            this.m_SelfSeat.ResetHandPokerOperateBtn();
            if (null != this.v_Table)
            {
                this.v_Table.SetIfSelfWatchStyle(false);
                this.v_Table.SetHeapCardCountInCommonStyle(0);
                this.v_Table.SetHeapCardCountInWatchStyle(0);
            }

            this.AllPlayerPlayIdleAnim(false);
            this.SetAllPlayerShowChipInfo();

            this.IsGaming = false;

            this.ClearEmptyDesk();

            // Each seated seat returns to the normal property view and leaves watch style; the
            // loop does not check for null seats.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                if (AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    this.v_AllSeats[i].ShowPlayerPropertyInfo(EM_PropertyViewType.Normal);

                    this.v_AllSeats[i].SetGameRoleWatchStyle(false);
                }
            }

            // Other views are told to refresh red points, pop-ups and other players' models after
            // the game.
            this.dispatcher.Dispatch("ApplyActRedPointCount");
            this.dispatcher.Dispatch("StartToShowPopUp");
            this.dispatcher.Dispatch("RefreshOtherUserModelInfo");

            return null;
        }

        /**
         * 类型:void
         * 游戏中玩家操作展现
         * @param Webapi.PJson_activePlayer pActivePlayer
         */
        public CoroutineSynTask ShowActivePlayer(AKActivePlayer pActivePlayer)
        {
            CoroutineCustomTask combTask = CoroutineCustomTask.Create();
            combTask.SetTargetCallback((System.Object param) =>
            {
                // A null message only logs, and the callback hands back 0.
                if (pActivePlayer == null)
                {
                    UnityEngine.Debug.LogError("AKGameDesk.ShowActivePlayer,pActivePlayer is null!");
                    return 0f;
                }

                this.SetAllPlayerShowChipInfo();

                int activeSeatID = pActivePlayer._activeSeatID;
                // The active seat id must be inside the array before any seat state changes;
                // otherwise the task ends without changes.
                if (null == this.m_SelfSeat || this.v_AllSeats == null || activeSeatID >= this.v_AllSeats.Length || activeSeatID < 0)
                {
                    return 0f;
                }

                //如果上一次操作时自己，重置自己的牌
                if (this.m_LastActiveSeatID == this.m_SelfSeatID)
                {
                    this.m_SelfSeat.ResetHandCardOnReady();
                }

                //显示操作玩家倒计时
                AKBaseSeat seat = this.v_AllSeats[activeSeatID];
                if (seat != null)
                {
                    seat.ShowActiveCountDown(pActivePlayer._countdown);
                    //显示玩家属性
                    seat.ShowPlayerPropertyInfo(EM_PropertyViewType.Active);
                    seat.StopSpecialIdleAni();
                }

                // On the local turn the pop-up check, hand reset, buttons and the matching self
                // event run, then a turn sound plays. On any other turn the local buttons are
                // hidden.
                bool isSelf = activeSeatID == this.m_SelfSeatID;
                if (isSelf)
                {
                    //对戏显示
                    this.CheckIfShowOnTrunTips();

                    // 重置手牌位置到正确位置
                    // 散牌根据展示类型会重设一次
                    // 特殊牌型根据展示信息设定
                    this.m_SelfSeat.ResetHandCardOnReady();

                    bool isFollowEnable = pActivePlayer.IsFollowEnable();
                    //显示可跟牌状态
                    this.ShowSelfOperateBtn(isFollowEnable ? EM_CurSelfOperateState.WaitFollowCard : EM_CurSelfOperateState.WaitDrawCard);

                    if (isFollowEnable)
                    {
                        //刷新可跟牌列表
                        this.m_SelfSeat.SetCanFollowPokerList(pActivePlayer._followCards);

                        this.SendSelfFollowMessage();
                    }
                    else if (pActivePlayer.IsDrawEnable())
                    {
                        this.SendSelfActiveMessage();
                    }
                    VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Table_OperateTip");
                }
                else
                {
                    this.HideSelfBtns();
                }

                this.SendCurrentOperateMessage(isSelf);

                // Stored after the turn is shown, so the next call can reset the local hand and
                // the settlement handlers can hide this seat's countdown; the callback then hands
                // back 0.1.
                this.m_LastActiveSeatID = activeSeatID;
                return 0.1f;
            });

            return combTask;
        }

        /**
         * 类型:void
         * 游戏发牌,简单起见,不做发牌的动画表现
         * @param pDealHand 
         */
        public CoroutineSynTask ShowDealHand(AKDealHand pDealHand)
        {
            CoroutineCustomTask combTask = CoroutineCustomTask.Create();
            combTask.SetTargetCallback((System.Object par) =>
            {
                if (pDealHand == null)
                {
                    UnityEngine.Debug.LogError("AKGameDesk.ShowDealHand,pDealHand is null!");
                    return 0f;
                }

                List<AKPokerCard> selfPokerList = pDealHand._selfHandCard;
                if (selfPokerList == null)
                {
                    UnityEngine.Debug.LogError("AKGameDesk.ShowDealHand,selfPokerList is null!");
                    return 0f;
                }

                // The dealt list is sorted in place with the card comparer, so the message object
                // holds sorted cards after this.
                selfPokerList.Sort(this.m_ComparePoker);

                if (null != this.m_SelfSeat)
                {
                    // The hand point here comes from the server's score, not from CalHandPoint,
                    // and it is shown whatever the local player's state.
                    this.m_SelfSeat.SetDealHandCardList(selfPokerList);
                    this.m_SelfSeat.RefreshHandPointView(pDealHand._Score);
                    this.m_SelfSeat.ShowHandPoint();
                    this.m_SelfSeat.UpdateRemainPokerInfo(pDealHand.info);
                }

                if (null != this.v_Table)
                {
                    this.v_Table.SetHeapCardCountInCommonStyle(pDealHand._heapCardCount);
                    this.v_Table.SetHeapCardCountInWatchStyle(pDealHand._heapCardCount);
                }

                //重置角色动画
                this.SetAllPlayerIdleAnim();

                this.AllPlayerPlayDealAnim();
                this.ShowAllPlayerPokerModel(true);
                return 1.6f;
            });

            return combTask;
        }

        /**
         * 玩家进入托管状态
         * @param pTrusteeOn
         */
        public void ShowPlayerTrusteeOn(AKPlayerTrusteeOn pTrusteeOn)
        {
            if (this.v_AllSeats == null)
            {
                return;
            }

            // Only the upper bound of the seat id is checked before the seat is marked.
            // UpdateTrusteeTipsView always runs, but acts only for the local seat.
            int pSeatID = pTrusteeOn._seatID;
            //给玩家进入托管状态的时候播放不同的gif
            if (pSeatID < this.v_AllSeats.Length)
            {
                this.v_AllSeats[pSeatID].SetTrusteeOn();
            }

            this.UpdateTrusteeTipsView(pSeatID, true);
        }

        /**
         * 类型:void
         * 玩家退出托管推送协议下发处理
         * @param pTrusteeOff
         */
        public void ShowPlayerTrusteeOff(AKPlayerTrusteeOff pTrusteeOff)
        {
            if (this.v_AllSeats == null)
            {
                return;
            }

            // Leaving trustee mode mirrors entry: the seat is cleared if in range, and the local
            // tip and mask are updated.
            int pSeatID = pTrusteeOff._seatID;
            if (pSeatID < this.v_AllSeats.Length)
            {
                this.v_AllSeats[pSeatID].SetTrusteeOff();
            }

            this.UpdateTrusteeTipsView(pSeatID, false);
        }

        /**
        * 类型:void
        * 玩家抽牌
        * @param pPlayerDraw
        */
        public CoroutineSynTask ShowPlayerDraw(AKPlayerDraw pPlayerDraw)
        {
            if (pPlayerDraw == null)
            {
                UnityEngine.Debug.LogError("AKGameDesk.ShowPlayerDraw,pPlayerDraw is null!");
                return null;
            }

            if (null == this.m_SelfSeat || this.v_AllSeats == null)
            {
                return null;
            }

            int pSeatID = pPlayerDraw._seatID;
            // The draw is shown only for a seat id inside the array that holds a seat.
            if (pSeatID >= this.v_AllSeats.Length || pSeatID < 0)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[pSeatID];
            if (seat == null)
            {
                return null;
            }

            //生成多个地方的时间差：
            MultiSequenceSyncTask combTask = MultiSequenceSyncTask.Create();

            //先更新数据，规避异步带来的延时问题
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                if (null != this.v_Table)
                {
                    this.v_Table.SetHeapCardCountInCommonStyle(pPlayerDraw._heapCardCount);
                    this.v_Table.SetHeapCardCountInWatchStyle(pPlayerDraw._heapCardCount);
                }

                // For the local player the buttons are hidden and the followable list cleared
                // before the drawn cards are added and the discardable cards set, so no earlier
                // choice is left.
                if (pSeatID == this.m_SelfSeatID)
                {
                    this.HideSelfBtns();

                    this.ClearCanFollowList();

                    this.m_SelfSeat.AddHandCards(pPlayerDraw._drawCards, false);

                    this.m_SelfSeat.SetCanDiscardPokerList(pPlayerDraw._CanDiscardCards);
                }
                // The drawing seat's countdown restarts with the pushed value and -1 as the
                // remaining time.
                seat.ShowActiveCountDown(pPlayerDraw._CountDown, -1);
                return 0f;
            });

            //玩家发牌动画表现
            CoroutineSynTask playDrawAnimTask = seat.PlayDrawAnim(pPlayerDraw._handCardCount, pPlayerDraw._Score);

            //界面显示
            CoroutineCustomTask showViewTask = CoroutineCustomTask.Create();
            showViewTask.SetTargetCallback((System.Object param) =>
            {
                // Runs after the draw animation, so the discard button and SelfOutCard appear once
                // the drawn cards are shown.
                if (pSeatID == this.m_SelfSeatID)
                {
                    this.ShowSelfOperateBtn(EM_CurSelfOperateState.WaitDiscard);
                    this.SendSelfOutCardMessage();
                }

                m_SelfSeat.UpdateRemainPokerInfo(pPlayerDraw.info);
                return 0f;
            });

            // Data first, then the draw animation, then the buttons.
            combTask.Append(logTask).Append(playDrawAnimTask).Append(showViewTask);

            return combTask;
        }

        /**
         * 类型:void
         * 玩家出牌
         * @param pPlayerDiscard
         */
        public CoroutineSynTask ShowPlayerDiscard(AKPlayerDiscard pPlayerDiscard)
        {
            //生成多个地方的时间差：
            MultiCombSyncTask combTask = MultiCombSyncTask.Create();

            //玩家回收牌动画（如果该轮庄家操作则无需回收上次接牌）
            CoroutineSynTask recycleTask = this.DiscardRecycleTask(pPlayerDiscard._seatID);
            // Desk recycling sits in the group next to the data-and-view sequence, not ahead of
            // it.
            combTask.Add(recycleTask);

            //排序牌
            pPlayerDiscard._discardCards.Sort(this.m_ComparePoker);

            //数据赋值
            MultiSequenceSyncTask seqTask = MultiSequenceSyncTask.Create();
            // The data step is appended before the view step, so the seat already holds the
            // discarded cards when the discard animation reads them.
            CoroutineSynTask setDiscardTask = this.SetDiscardData(pPlayerDiscard);

            //界面显示
            CoroutineSynTask viewTask = this.PlayDiscardView(pPlayerDiscard);

            seqTask.Append(setDiscardTask).Append(viewTask);

            combTask.Add(seqTask);

            return combTask;
        }

        /// <summary>
        /// 回收牌局任务
        /// </summary>
        /// <param name="pSeatID">位置ID</param>
        /// <returns>返回定制任务</returns>
        private CoroutineSynTask DiscardRecycleTask(int pSeatID)
        {
            CoroutineSynTask recycleTask = CoroutineSynTask.Create();
            // Only a dealer discard can recycle. In the first dealer discard after ShowGameStart
            // the flag is cleared and a finished task is returned; on later dealer discards, or
            // after a sync or a recycle has cleared the flag, desk cards are collected. Other
            // seats get a task that is already finished.
            if (pSeatID == this.m_DealerSeatID)
            {
                if (!this.m_IsFirstRoundPoker)
                {
                    recycleTask = this.RecyclePokerOnDesk(false);
                }
                else
                {
                    this.m_IsFirstRoundPoker = false;
                    recycleTask.Finish();
                }
            }
            else
            {
                recycleTask.Finish();
            }

            return recycleTask;
        }

        /// <summary>
        /// 定制设置弃牌数据任务，主要是为了异步采集数据
        /// </summary>
        /// <param name="pPlayerDiscard">弃牌对象</param>
        /// <returns>返回设置弃牌数据任务</returns>
        private CoroutineSynTask SetDiscardData(AKPlayerDiscard pPlayerDiscard)
        {
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                if (pPlayerDiscard == null || null == this.m_SelfSeat || this.v_AllSeats == null)
                {
                    UnityEngine.Debug.LogError("AKGameDesk.ShowPlayerDiscard,param is null!");
                    return 0f;
                }

                int pSeatID = pPlayerDiscard._seatID;
                // The discarding seat gets its discards and new hand count; the seat id is used as
                // an index without a range check.
                AKBaseSeat seat = this.v_AllSeats[pSeatID];
                if (null != seat)
                {
                    List<AKPokerCard> discardList = pPlayerDiscard._discardCards;
                    seat.SetDiscardCards(discardList);
                    seat.SetHandCardNum(pPlayerDiscard._handCardCount);
                }

                //设置上一轮操作玩家
                if (this.m_LastActiveSeatID > -1 && this.m_LastActiveSeatID < this.v_AllSeats.Length && this.v_AllSeats[this.m_LastActiveSeatID] != null)
                {
                    // The discard becomes the discarding seat's last-round cards only when
                    // m_LastActiveSeatID points at an existing seat.
                    seat.SetLastRoundCards(pPlayerDiscard._discardCards);
                }

                // Hands back one frame's delta time for a dealer discard and 0 for anyone else.
                return (pPlayerDiscard._seatID == this.m_DealerSeatID) ? Time.deltaTime : 0f;
            });

            return logTask;
        }

        /// <summary>
        /// 定制牌局展示任务
        /// </summary>
        /// <param name="pPlayerDiscard">弃牌对象</param>
        /// <returns>返回定制牌局展示任务</returns>
        private CoroutineSynTask PlayDiscardView(AKPlayerDiscard pPlayerDiscard)
        {
            // The view task is built only for a valid message and seat; for the local player it
            // also refreshes the hand point from the server score.
            if (pPlayerDiscard == null || null == this.m_SelfSeat || this.v_AllSeats == null)
            {
                UnityEngine.Debug.LogError("AKGameDesk.ShowPlayerDiscard,param is null!");
                return null;
            }

            int pSeatID = pPlayerDiscard._seatID;
            AKBaseSeat seat = this.v_AllSeats[pSeatID];
            if (seat == null)
            {
                return null;
            }

            //生成多个地方的时间差：
            MultiSequenceSyncTask seqTask = MultiSequenceSyncTask.Create();

            //出牌动画界面表现
            CoroutineCustomTask viewTask = CoroutineCustomTask.Create();
            viewTask.SetTargetCallback((System.Object param) =>
            {
                if (pSeatID == this.m_SelfSeatID)
                {
                    //刷新底牌数值
                    this.m_SelfSeat.RefreshHandPointView(pPlayerDiscard._Score);
                }

                // Card models follow the new hand count, the countdown is hidden and the local
                // buttons close before the discard animation plays.
                seat.ShowPokerModel(pPlayerDiscard._handCardCount);
                seat.HideActiveCountDown();
                seat.CheckPlaySpecialIdleAni();
                m_SelfSeat.UpdateRemainPokerInfo(pPlayerDiscard.info);
                this.HideSelfBtns();

                return 0f;
            });

            //播放出牌动画
            CoroutineSynTask playDiscardTask = seat.PlayDiscardAnim(pPlayerDiscard._discardCards);

            // The view callback runs before the discard animation.
            seqTask.Append(viewTask).Append(playDiscardTask);

            return seqTask;
        }

        /**
          * 类型:void
          * 玩家跟牌,跟牌这里的处理,跟牌分为2种情况
          * 1.自己不是本轮所有玩家中最大的跟牌者,此种情况下,他的牌局组合是动态变化的
          * 2.自己是目前已经跟过牌的所有玩家中最大的跟牌者,此种情况下,他的牌局组合是不变化的
          * @param pPlayerFollow
          */
        public CoroutineSynTask ShowPlayerFollow(AKPlayerFollow pPlayerFollow)
        {
            // 生成多个地方的时间差：
            MultiCombSyncTask combTask = MultiCombSyncTask.Create();

            //回收场内扑克至桌子中心,recycleTask
            CoroutineSynTask recycleTask = this.FollowRecycleTask(pPlayerFollow._seatID);

            pPlayerFollow._followCards.Sort(this.m_ComparePoker);

            CoroutineCustomTask vCtrlTask = CoroutineCustomTask.Create();
            vCtrlTask.SetTargetCallback((System.Object param) =>
            {
                // 设置界面显示状态
                this.m_SelfSeat.UpdateRemainPokerInfo(pPlayerFollow.info);
                this.HideSelfBtns();

                // The followed cards are stored as last-round cards on the previous active seat
                // when that id is in range.
                if (m_LastActiveSeatID >= 0 && m_LastActiveSeatID < this.v_AllSeats.Length)
                {
                    this.v_AllSeats[m_LastActiveSeatID].SetLastRoundCards(pPlayerFollow._followCards);
                }

                return Time.deltaTime;
            });

            // One sequence: UI state, then the follower's view, then the shot player's view; desk
            // recycling runs next to it in the group.
            MultiSequenceSyncTask seqTask = MultiSequenceSyncTask.Create();
            seqTask.Append(vCtrlTask);

            // 同时播放跟牌者和被跟牌者的动画：
            CoroutineSynTask playFollowerTask = this.PlayFollowerView(pPlayerFollow);
            seqTask.Append(playFollowerTask);

            CoroutineSynTask playShooterTask = this.PlayerShooterView(pPlayerFollow);
            seqTask.Append(playShooterTask);


            // 合并序列任务：
            combTask.Add(recycleTask).Add(seqTask);

            return combTask;
        }

        /// <summary>
        /// 定制跟牌回收任务
        /// </summary>
        /// <param name="pSeatID">位置ID</param>
        /// <returns>返回跟牌回收任务</returns>
        private CoroutineSynTask FollowRecycleTask(int pSeatID)
        {
            CoroutineSynTask recycleTask = null;
            // When the dealer follows, desk cards are recycled; unlike the discard path there is
            // no first-play exception and the flag is not checked.
            if (pSeatID == this.m_DealerSeatID)
            {
                recycleTask = this.RecyclePokerOnDesk();
            }
            else
            {
                recycleTask = CoroutineSynTask.Create();
                recycleTask.Finish();
            }

            return recycleTask;
        }

        /// <summary>
        /// 定制跟牌者的显示任务
        /// </summary>
        /// <param name="pPlayerFollow">玩家跟牌对象</param>
        /// <returns>返回跟牌者的显示任务</returns>
        private CoroutineSynTask PlayFollowerView(AKPlayerFollow pPlayerFollow)
        {
            //生成多个地方的时间差：
            MultiCombSyncTask combTask = MultiCombSyncTask.Create();

            //跟牌者解析包并进行界面表现
            int followSeatID = pPlayerFollow._seatID;
            // The follower's seat is read when the task is built and used inside the callbacks
            // later.
            AKBaseSeat followSeat = this.v_AllSeats[followSeatID];

            MultiSequenceSyncTask seqTask = MultiSequenceSyncTask.Create();

            //跟牌者牌数据切换
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                if (pPlayerFollow == null)
                {
                    UnityEngine.Debug.LogError("AKGameDesk.ShowPlayerFollow,pPlayerFollow is null!");
                    return 0f;
                }

                if (this.v_AllSeats == null || null == this.m_SelfSeat)
                {
                    return 0f;
                }

                List<AKPokerCard> pShowDownCardList = pPlayerFollow._followCards;
                if (pShowDownCardList != null)
                {
                    pShowDownCardList.Sort(this.m_ComparePoker);
                }

                followSeat.HideActiveCountDown();
                // The follower records its own display index, while PlayerShooterView gives the
                // shot seat the follower's index, so both seats point at the follower.
                followSeat.LastFollowSeatIndex = followSeat.v_SeatIndex;
                followSeat.SetFollowCards(pShowDownCardList);
                followSeat.IsLastFollowPlaySkillSuccess = pPlayerFollow.IsPlaySkillSuccess(followSeatID);
                followSeat.IsLastFollowPlaySkillFail = pPlayerFollow.IsPlaySkillFail(followSeatID);
                followSeat.IsLastRoundFollowed = true;

                //显示变化的筹码
                followSeat.SetChangeChip(pPlayerFollow._followWinChipsCount);

                //刷新跟牌者牌局
                followSeat.CheckPlaySpecialIdleAni();

                if (followSeatID == this.m_SelfSeatID)
                {
                    //刷新底牌数值
                    this.m_SelfSeat.RefreshHandPointView(pPlayerFollow._Score);
                }

                followSeat.SetHandCardNum(pPlayerFollow._handCardCount);
                followSeat.ShowPokerModel(pPlayerFollow._handCardCount);
                // The first follow uses FollowPoker; a follow count of two or more uses
                // FollowPokerAgain.
                string animName = pPlayerFollow._followTimes > 1 ? "FollowPokerAgain" : "FollowPoker";
                VELLAVO.Manager.SoundManager.Instance().PlayAKGameRoleSound(followSeat.GetAudioSexInfo(), animName);

                //设置跟牌玩家金币
                this.SetOtherPlayerCoins(pPlayerFollow._userID, pPlayerFollow._followCarryChipsCount);
                return 0f;
            });

            //跟牌动画
            CoroutineSynTask playFollowTask = followSeat.PlayFollowAnim(pPlayerFollow._followTimes);

            // The follower's data change runs before its follow animation, while the chip
            // animation is grouped alongside.
            seqTask.Append(logTask).Append(playFollowTask);
            combTask.Add(seqTask);

            //播放跟牌增减的晒筹码动画
            CoroutineSynTask playChipTask = followSeat.PlayFollowChipAnim(pPlayerFollow._followWinChipsCount, pPlayerFollow._followCarryChipsCount, pPlayerFollow._ChipCountOfSkill);
            combTask.Add(playChipTask);

            return combTask;
        }

        /// <summary>
        /// 定制被跟牌者的显示任务
        /// </summary>
        /// <param name="pPlayerFollow">玩家跟牌对象</param>
        /// <returns>返回定制被跟牌者的显示任务</returns>
        private CoroutineSynTask PlayerShooterView(AKPlayerFollow pPlayerFollow)
        {
            //被跟者解析包并进行界面表现
            int shootedSeatID = pPlayerFollow._shootedSeatID;
            // The seat that was followed is looked up by the message's shot seat id and also used
            // later in the callbacks.
            AKBaseSeat shootedSeat = this.v_AllSeats[shootedSeatID];

            MultiSequenceSyncTask seqTask = MultiSequenceSyncTask.Create();

            //跟牌者牌数据切换
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                if (pPlayerFollow == null)
                {
                    UnityEngine.Debug.LogError("AKGameDesk.ShowPlayerFollow,pPlayerFollow is null!");
                    return 0f;
                }

                if (this.v_AllSeats == null || null == this.m_SelfSeat)
                {
                    return 0f;
                }

                //设置背后角色
                if (null != shootedSeat)
                {
                    int followSeatID = pPlayerFollow._seatID;
                    // Example: a follower winning 200 makes the shot seat show -200, and its skill
                    // chip count is negated the same way.
                    shootedSeat.SetChangeChip(pPlayerFollow._followWinChipsCount * -1);

                    shootedSeat.LastFollowSeatIndex = this.v_AllSeats[followSeatID].v_SeatIndex;
                    shootedSeat.IsLastRoundFollowed = false;

                    //被跟玩家设置跟牌金币
                    string shootedUserID = AKGameModel.Instance.GetUserIDBySeatID(shootedSeat.v_SeatId);
                    this.SetOtherPlayerCoins(shootedUserID, pPlayerFollow._shootedCarryChipsCount);
                }

                return 0f;
            });

            //播放被跟牌抖动动画
            CoroutineSynTask playBeenFollowedTask = shootedSeat.PlayBeenFollowedAnim(pPlayerFollow._followTimes);

            //播放跟牌增减的晒筹码动画
            CoroutineSynTask playChipTask = shootedSeat.PlayFollowChipAnim(pPlayerFollow._followWinChipsCount * -1, pPlayerFollow._shootedCarryChipsCount, pPlayerFollow._ChipCountOfSkill * -1);

            // For the shot seat, data first, then the chip animation, then the shake.
            seqTask.Append(logTask).Append(playChipTask).Append(playBeenFollowedTask);

            return seqTask;
        }

        /// <summary>
        /// 展现比牌结算（普通比牌)
        /// </summary>
        /// <param name="pCompareAccount">比牌账单数据</param>
        public CoroutineSynTask ShowCommonCompareAccount(AKCompareAccount pCompareAccount)
        {
            //生成多个地方的时间差：
            MultiCombSyncTask totalCombTask = MultiCombSyncTask.Create();

            // Game mode ends as soon as the task is built, not when it runs.
            this.IsGaming = false;


            MultiSequenceSyncTask rootSeqTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask stopInteractionTask = CoroutineCustomTask.Create();
            stopInteractionTask.SetTargetCallback((System.Object param) =>
            {
                // The first step enters settlement mode, hides the local buttons, sends
                // RoomPopUpSuperWinFinish and hides the last active seat's countdown.
                this.m_isAccountting = true;
                this.HideSelfBtns();
                this.BroadcastRoomPopUpSuperWinFinish();
                this.HideActiveCountDown();

                return 0f;
            });

            //赋值
            CoroutineSynTask parseAccountTask = this.SetCommonCompareAccountInfo(pCompareAccount);

            //账单界面表现任务
            MultiCombSyncTask viewCombTask = MultiCombSyncTask.Create();
            // One view task is built per account entry; PlayCommonCompareAccountView returns null
            // for an invalid entry or seat.
            if (pCompareAccount._userAccountInfo != null)
            {
                for (int i = 0; i < pCompareAccount._userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo accountInfo = pCompareAccount._userAccountInfo[i];
                    viewCombTask.Add(this.PlayCommonCompareAccountView(accountInfo));
                }
            }

            //用于检查完毕发消息的任务
            CoroutineCustomTask evenTask = CoroutineCustomTask.Create();
            evenTask.SetTargetCallback((System.Object p) =>
            {
                return 0f;
            });

            // Settlement data is set before any account view plays; the last callback does nothing
            // and hands back 0.
            rootSeqTask.Append(stopInteractionTask).Append(parseAccountTask).Append(viewCombTask).Append(evenTask);

            // Desk recycling with other seat animations stopped runs next to the settlement
            // sequence.
            totalCombTask.Add(this.RecyclePokerOnDesk(true)).Add(rootSeqTask);

            return totalCombTask;
        }

        /// <summary>
        /// 根据后台下发的账单对象给该对象内的界面数据赋值
        /// </summary>
        /// <param name="pCompareAccount">下发账单对象</param>
        /// <returns>返回后台下发的账单对象</returns>
        private CoroutineSynTask SetCommonCompareAccountInfo(AKCompareAccount pCompareAccount)
        {
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                List<AKUserAccountInfo> userAccountInfo = pCompareAccount._userAccountInfo;
                if (userAccountInfo == null || this.v_AllSeats == null)
                {
                    return 0f;
                }

                int pInitiatorSeatID = pCompareAccount._initiatorSeatID;

                //parse pInitiatorSeatID
                int pInitiativePlayerPoint = this.GetInitiativePlayerPointWhileCompare(userAccountInfo, pInitiatorSeatID);
                // The initiator's point and outcome come from the entry with the initiator's seat
                // id; with no such entry they are 0 and false.
                bool isInitiativePlayerWin = this.GetInitiativePlayerWinStateWhileCompare(userAccountInfo, pInitiatorSeatID);
                List<int> winnerSeatIndexList = this.GetWinnerSeatIndexList(userAccountInfo);

                for (int i = 0; i < userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo page = userAccountInfo[i];

                    // A null entry, an out-of-range seat id or an empty seat ends the whole pass,
                    // so entries after it are left unset.
                    if (page == null)
                    {
                        return 0f;
                    }

                    int seatID = page._seatID;

                    if (this.v_AllSeats == null || seatID < 0 || seatID >= this.v_AllSeats.Length)
                    {
                        return 0f;
                    }

                    AKBaseSeat seat = this.v_AllSeats[seatID];
                    if (seat == null)
                    {
                        return 0f;
                    }

                    EM_CompareResult pCompareResult = EM_CompareResult.Undefine;
                    // The result comes from the chip change: 300 is a win, 0 a draw, -300 a loss.
                    if (page._winChipsCount > 0)
                    {
                        pCompareResult = EM_CompareResult.Win;
                    }
                    else if (page._winChipsCount == 0)
                    {
                        pCompareResult = EM_CompareResult.Draw;
                    }
                    else
                    {
                        pCompareResult = EM_CompareResult.Lose;
                    }

                    // True when this entry's point is below the initiator's: an initiator at 25
                    // and this seat at 18 gives true, and 30 gives false.
                    bool isPkInitiativePlayerBig = page._totalPoint < pInitiativePlayerPoint;
                    bool isIfInitiativePlayer = (seatID == pInitiatorSeatID) ? true : false;
                    seat.IsLastComparePlaySkillSuccess = pCompareAccount.IsPlaySkillSuccess(seatID);

                    // Draws and losses both receive the winner display indices.
                    if (page._winChipsCount <= 0)
                    {
                        seat.SetCompareWinnerSeatID(winnerSeatIndexList);
                    }

                    seat.SetAccountSkillOnGaining(pCompareAccount.GetSkillResultDetailByUID(page._userID));
                    seat.SetCommonCompareDetails(page._handCards, pCompareResult,
                        isInitiativePlayerWin, isPkInitiativePlayerBig, isIfInitiativePlayer, page._totalPoint, false);
                    seat.SetCompareChipDetail(pCompareResult, page._winChipsCount, page.v_ChipCountOfSkill);

                    seat.SetChangeChip(page._winChipsCount, page._carryAfterWin);
                }

                return 0f;
            });

            return logTask;
        }

        /// <summary>
        /// 展现结算界面（不用这种方法，统一结算界面）
        /// </summary>
        /// <param name="pCompareAccount"></param>
        private CoroutineSynTask PlayCommonCompareAccountView(AKUserAccountInfo pAccountInfo)
        {
            if (pAccountInfo == null)
            {
                return null;
            }

            int seatID = pAccountInfo._seatID;
            if (seatID < 0 || seatID >= this.v_AllSeats.Length)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[seatID];
            if (seat == null)
            {
                return null;
            }

            //转换
            CoroutineSynTask eventTask = CoroutineSynTask.Create();
            // Entries with a positive chip change get the winner view; draws and losses get the
            // loser view.
            if (pAccountInfo._winChipsCount > 0)
            {
                eventTask = seat.PlayCommonAccountWinnerView();
            }
            else
            {
                eventTask = seat.PlayCommonAccountLoserView();
            }
            return eventTask;
        }


        /// <summary>
        /// 展现金花结算
        /// </summary>
        /// <param name="pCompareAccount">比牌账单数据</param>
        public CoroutineSynTask ShowSpecialAccount(AKSpecialAccount pSpecialAccount)
        {
            long pkTime = System.DateTime.Now.Ticks;

            //生成多个地方的时间差：
            MultiCombSyncTask totalCombTask = MultiCombSyncTask.Create();

            // As in the common settlement, game mode ends as soon as the task is built.
            this.IsGaming = false;


            MultiSequenceSyncTask rootSeqTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask stopInteractionTask = CoroutineCustomTask.Create();
            stopInteractionTask.SetTargetCallback((System.Object param) =>
            {
                this.m_isAccountting = true;
                this.HideSelfBtns();
                this.BroadcastRoomPopUpSuperWinFinish();
                this.HideActiveCountDown();

                return 0f;
            });

            //赋值
            CoroutineSynTask parseAccountTask = this.SetSpecialCompareAccountInfo(pSpecialAccount);

            //账单界面表现任务
            MultiCombSyncTask viewCombTask = MultiCombSyncTask.Create();
            if (pSpecialAccount._userAccountInfo != null)
            {
                for (int i = 0; i < pSpecialAccount._userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo accountInfo = pSpecialAccount._userAccountInfo[i];
                    viewCombTask.Add(this.PlaySpecialCompareAccountView(accountInfo));
                }
            }

            //用于检查完毕发消息的任务
            CoroutineCustomTask evenTask = CoroutineCustomTask.Create();
            evenTask.SetTargetCallback((System.Object p) =>
            {
                return 0f;
            });

            rootSeqTask.Append(stopInteractionTask).Append(parseAccountTask).Append(viewCombTask).Append(evenTask);

            totalCombTask.Add(this.RecyclePokerOnDesk(true)).Add(rootSeqTask);

            return totalCombTask;
        }

        /// <summary>
        /// 根据后台下发的账单对象给该对象内的界面数据赋值
        /// </summary>
        /// <param name="pCompareAccount">下发账单对象</param>
        /// <returns>返回后台下发的账单对象</returns>
        private CoroutineSynTask SetSpecialCompareAccountInfo(AKSpecialAccount pSpecialAccount)
        {
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                List<AKUserAccountInfo> userAccountInfo = pSpecialAccount._userAccountInfo;
                if (userAccountInfo == null || this.v_AllSeats == null)
                {
                    return 0f;
                }

                List<int> winnerSeatIndexList = this.GetWinnerSeatIndexList(userAccountInfo);
                for (int i = 0; i < userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo page = userAccountInfo[i];

                    if (page == null)
                    {
                        return 0f;
                    }

                    int seatID = page._seatID;

                    if (this.v_AllSeats == null || seatID < 0 || seatID >= this.v_AllSeats.Length)
                    {
                        return 0f;
                    }

                    AKBaseSeat seat = this.v_AllSeats[seatID];
                    if (seat == null)
                    {
                        return 0f;
                    }

                    // Here win means a positive chip change; draws and losses receive the winner
                    // indices.
                    bool isWinner = page._winChipsCount > 0 ? true : false;
                    seat.IsLastComparePlaySkillSuccess = pSpecialAccount.IsPlaySkillSuccess(seatID);
                    if (!isWinner)
                    {
                        seat.SetCompareWinnerSeatID(winnerSeatIndexList);
                    }

                    EM_CompareResult pCompareResult = EM_CompareResult.Undefine;
                    if (page._winChipsCount > 0)
                    {
                        pCompareResult = EM_CompareResult.Win;
                    }
                    else if (page._winChipsCount == 0)
                    {
                        pCompareResult = EM_CompareResult.Draw;
                    }
                    else
                    {
                        pCompareResult = EM_CompareResult.Lose;
                    }

                    seat.SetAccountSkillOnGaining(pSpecialAccount.GetSkillResultDetailByUID(page._userID));
                    // The special details carry the account's group type and this seat's point,
                    // not initiator data.
                    seat.SetSpecialCompareDetails(page._handCards, pCompareResult, pSpecialAccount._groupType, page._totalPoint);
                    seat.SetCompareChipDetail(pCompareResult, page._winChipsCount, page.v_ChipCountOfSkill);
                    seat.SetChangeChip(page._winChipsCount, page._carryAfterWin);
                }

                return 0f;
            });

            return logTask;
        }

        /// <summary>
        /// 展现结算界面（不用这种方法，统一结算界面）
        /// </summary>
        /// <param name="pCompareAccount"></param>
        private CoroutineSynTask PlaySpecialCompareAccountView(AKUserAccountInfo pAccountInfo)
        {
            if (pAccountInfo == null)
            {
                return null;
            }

            int seatID = pAccountInfo._seatID;
            if (seatID < 0 || seatID >= this.v_AllSeats.Length)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[seatID];
            if (seat == null)
            {
                return null;
            }

            //转换
            CoroutineSynTask eventTask = CoroutineSynTask.Create();
            if (pAccountInfo._winChipsCount > 0)
            {
                eventTask = seat.PlaySpecialAccountWinnerView();
            }
            else
            {
                eventTask = seat.PlaySpecialAccountLoserView();
            }
            return eventTask;
        }

        /// <summary>
        /// 展现跟牌结算
        /// </summary>
        /// <param name="pCompareAccount">比牌账单数据</param>
        public CoroutineSynTask ShowFollowAccount(AKFollowAccount pFollowAccount)
        {
            long pkTime = System.DateTime.Now.Ticks;

            //生成多个地方的时间差：
            MultiCombSyncTask totalCombTask = MultiCombSyncTask.Create();

            // Game mode ends as soon as the task is built.
            this.IsGaming = false;

            MultiSequenceSyncTask rootSeqTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask stopInteractionTask = CoroutineCustomTask.Create();
            stopInteractionTask.SetTargetCallback((System.Object param) =>
            {
                this.m_isAccountting = true;
                this.HideSelfBtns();
                this.BroadcastRoomPopUpSuperWinFinish();
                this.HideActiveCountDown();

                // This step hands back 1 to the task, where the other settlement handlers hand
                // back 0.
                return 1f;
            });

            //赋值
            CoroutineSynTask parseAccountTask = this.SetFollowCompareAccountInfo(pFollowAccount);

            //账单界面表现任务
            MultiCombSyncTask viewCombTask = MultiCombSyncTask.Create();
            if (pFollowAccount._userAccountInfo != null)
            {
                for (int i = 0; i < pFollowAccount._userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo accountInfo = pFollowAccount._userAccountInfo[i];
                    viewCombTask.Add(this.PlayFollowCompareAccountView(accountInfo));
                }
            }

            //用于检查完毕发消息的任务
            CoroutineCustomTask evenTask = CoroutineCustomTask.Create();
            evenTask.SetTargetCallback((System.Object p) =>
            {
                return 0f;
            });

            rootSeqTask.Append(stopInteractionTask).Append(parseAccountTask).Append(viewCombTask).Append(evenTask);
            MultiSequenceSyncTask appendTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask nullTask = CoroutineCustomTask.Create();
            nullTask.SetTargetCallback((System.Object param) =>
            {
                return 1f;
            });
            // Desk recycling is appended behind an empty callback that hands back 1, and is built
            // with false, so seat animations keep running.
            appendTask.Append(nullTask).Append(this.RecyclePokerOnDesk(false));
            totalCombTask.Add(appendTask).Add(rootSeqTask);
            return totalCombTask;
        }

        /// <summary>
        /// 根据后台下发的账单对象给该对象内的界面数据赋值
        /// </summary>
        /// <param name="pCompareAccount">下发账单对象</param>
        /// <returns>返回后台下发的账单对象</returns>
        private CoroutineSynTask SetFollowCompareAccountInfo(AKFollowAccount pFollowAccount)
        {
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                List<AKUserAccountInfo> userAccountInfo = pFollowAccount._userAccountInfo;
                if (userAccountInfo == null || this.v_AllSeats == null)
                {
                    return 0f;
                }

                List<int> winnerSeatIndexList = this.GetWinnerSeatIndexList(userAccountInfo);
                for (int i = 0; i < userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo page = userAccountInfo[i];

                    if (page == null)
                    {
                        return 0f;
                    }

                    int seatID = page._seatID;

                    if (this.v_AllSeats == null || seatID < 0 || seatID >= this.v_AllSeats.Length)
                    {
                        return 0f;
                    }

                    AKBaseSeat seat = this.v_AllSeats[seatID];

                    if (seat == null)
                    {
                        return 0f;
                    }

                    bool isWinner = page._winChipsCount > 0 ? true : false;
                    seat.IsLastComparePlaySkillSuccess = pFollowAccount.IsPlaySkillSuccess(seatID);
                    if (!isWinner)
                    {
                        seat.SetCompareWinnerSeatID(winnerSeatIndexList);
                    }

                    EM_CompareResult pCompareResult = EM_CompareResult.Undefine;
                    if (page._winChipsCount > 0)
                    {
                        pCompareResult = EM_CompareResult.Win;
                    }
                    else if (page._winChipsCount == 0)
                    {
                        pCompareResult = EM_CompareResult.Draw;
                    }
                    else
                    {
                        pCompareResult = EM_CompareResult.Lose;
                    }

                    seat.SetAccountSkillOnGaining(pFollowAccount.GetSkillResultDetailByUID(page._userID));
                    seat.SetFollowCompareDetails(page._handCards, pCompareResult, page._totalPoint);
                    seat.SetCompareChipDetail(pCompareResult, page._winChipsCount, page.v_ChipCountOfSkill);
                    seat.SetChangeChip(page._winChipsCount, page._carryAfterWin);
                }

                return 0f;
            });

            return logTask;
        }

        /// <summary>
        /// 展现结算界面（不用这种方法，统一结算界面）
        /// </summary>
        /// <param name="pCompareAccount"></param>
        private CoroutineSynTask PlayFollowCompareAccountView(AKUserAccountInfo pAccountInfo)
        {
            if (pAccountInfo == null)
            {
                return null;
            }

            int seatID = pAccountInfo._seatID;
            if (seatID < 0 || seatID >= this.v_AllSeats.Length)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[seatID];
            if (seat == null)
            {
                return null;
            }

            //转换
            CoroutineSynTask eventTask = CoroutineSynTask.Create();
            if (pAccountInfo._winChipsCount > 0)
            {
                eventTask = seat.PlayFollowAccountWinnerView();
            }
            else
            {
                eventTask = seat.PlayFollowAccountLoserView();
            }
            return eventTask;
        }

        /// <summary>
        /// 展现结算界面
        /// </summary>
        /// <param name="pKnockAccount">比牌账单数据</param>
        public CoroutineSynTask ShowKnockAccount(AKKnockAccount pKnockAccount)
        {
            long pkTime = System.DateTime.Now.Ticks;

            //生成多个地方的时间差：
            MultiCombSyncTask totalCombTask = MultiCombSyncTask.Create();

            // Game mode ends as soon as the task is built.
            this.IsGaming = false;

            MultiSequenceSyncTask rootSeqTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask stopInteractionTask = CoroutineCustomTask.Create();
            stopInteractionTask.SetTargetCallback((System.Object param) =>
            {
                this.m_isAccountting = true;
                this.HideSelfBtns();
                this.BroadcastRoomPopUpSuperWinFinish();
                this.HideActiveCountDown();

                return 0;
            });

            //赋值
            CoroutineSynTask parseAccountTask = this.SetKnockCompareAccountInfo(pKnockAccount);

            //账单界面表现任务
            MultiCombSyncTask viewCombTask = MultiCombSyncTask.Create();
            if (pKnockAccount._userAccountInfo != null)
            {
                for (int i = 0; i < pKnockAccount._userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo accountInfo = pKnockAccount._userAccountInfo[i];
                    viewCombTask.Add(this.PlayKnockCompareAccountView(accountInfo));
                }
            }

            //用于检查完毕发消息的任务
            CoroutineCustomTask evenTask = CoroutineCustomTask.Create();
            evenTask.SetTargetCallback((System.Object p) =>
            {
                return 0;
            });

            rootSeqTask.Append(stopInteractionTask).Append(parseAccountTask).Append(viewCombTask).Append(evenTask);

            totalCombTask.Add(this.RecyclePokerOnDesk(true)).Add(rootSeqTask);

            return totalCombTask;
        }

        /// <summary>
        /// 根据后台下发的账单对象给该对象内的界面数据赋值
        /// </summary>
        /// <param name="pCompareAccount">下发账单对象</param>
        /// <returns>返回后台下发的账单对象</returns>
        private CoroutineSynTask SetKnockCompareAccountInfo(AKKnockAccount pKnockAccount)
        {
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                List<AKUserAccountInfo> userAccountInfo = pKnockAccount._userAccountInfo;
                if (userAccountInfo == null || this.v_AllSeats == null)
                {
                    return 0;
                }

                List<int> winnerSeatIndexList = this.GetWinnerSeatIndexList(userAccountInfo);
                for (int i = 0; i < userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo page = userAccountInfo[i];

                    if (page == null)
                    {
                        return 0;
                    }

                    int seatID = page._seatID;

                    if (this.v_AllSeats == null || seatID < 0 || seatID >= this.v_AllSeats.Length)
                    {
                        return 0;
                    }

                    AKBaseSeat seat = this.v_AllSeats[seatID];
                    if (seat == null)
                    {
                        return 0;
                    }

                    bool isWinner = page._winChipsCount > 0 ? true : false;
                    seat.IsLastComparePlaySkillSuccess = pKnockAccount.IsPlaySkillSuccess(seatID);
                    if (!isWinner)
                    {
                        seat.SetCompareWinnerSeatID(winnerSeatIndexList);
                    }

                    EM_CompareResult pCompareResult = EM_CompareResult.Undefine;
                    if (page._winChipsCount > 0)
                    {
                        pCompareResult = EM_CompareResult.Win;
                    }
                    else if (page._winChipsCount == 0)
                    {
                        pCompareResult = EM_CompareResult.Draw;
                    }
                    else
                    {
                        pCompareResult = EM_CompareResult.Lose;
                    }

                    seat.SetAccountSkillOnGaining(pKnockAccount.GetSkillResultDetailByUID(page._userID));
                    // The knock details get the cards, result and point of each entry; the
                    // remaining steps match the other settlements.
                    seat.SetKnockCompareDetails(page._handCards, pCompareResult, page._totalPoint);
                    seat.SetCompareChipDetail(pCompareResult, page._winChipsCount, page.v_ChipCountOfSkill);
                    seat.SetChangeChip(page._winChipsCount, page._carryAfterWin);
                }

                return 0;
            });

            return logTask;
        }

        /// <summary>
        /// 展现结算界面（不用这种方法，统一结算界面）
        /// </summary>
        /// <param name="pCompareAccount"></param>
        private CoroutineSynTask PlayKnockCompareAccountView(AKUserAccountInfo pAccountInfo)
        {
            if (pAccountInfo == null)
            {
                return null;
            }

            int seatID = pAccountInfo._seatID;
            if (seatID < 0 || seatID >= this.v_AllSeats.Length)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[seatID];
            if (seat == null)
            {
                return null;
            }

            //转换
            CoroutineSynTask eventTask = CoroutineSynTask.Create();
            if (pAccountInfo._winChipsCount > 0)
            {
                eventTask = seat.PlayKnockAccountWinnerView();
            }
            else
            {
                eventTask = seat.PlayKnockAccountLoserView();
            }
            return eventTask;
        }


        /*摊牌账单*/
        /// <summary>
        /// 展现最终获胜者信息
        /// </summary>
        /// <param name="showDownAccount"></param>
        public CoroutineSynTask ShowShowDownAccount(AKShowdownAccount pShowDownAccount)
        {
            //生成多个地方的时间差：
            MultiCombSyncTask totalCombTask = MultiCombSyncTask.Create();

            // Game mode ends as soon as the task is built.
            this.IsGaming = false;

            MultiSequenceSyncTask rootSeqTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask stopInteractionTask = CoroutineCustomTask.Create();
            stopInteractionTask.SetTargetCallback((System.Object param) =>
            {
                this.m_isAccountting = true;
                this.HideSelfBtns();
                this.BroadcastRoomPopUpSuperWinFinish();
                this.HideActiveCountDown();

                return 0f;
            });

            //账单数据赋值
            CoroutineSynTask parseAccountTask = this.SetShowDownAccountInfo(pShowDownAccount);

            //账单界面表现任务
            MultiCombSyncTask viewCombTask = MultiCombSyncTask.Create();
            if (pShowDownAccount._userAccountInfo != null)
            {
                for (int i = 0; i < pShowDownAccount._userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo accountInfo = pShowDownAccount._userAccountInfo[i];
                    viewCombTask.Add(this.PlayShowDownAccountView(accountInfo));
                }
            }

            //用于检查完毕发消息的任务
            CoroutineCustomTask evenTask = CoroutineCustomTask.Create();
            evenTask.SetTargetCallback((System.Object p) =>
            {
                return 0f;
            });

            rootSeqTask.Append(stopInteractionTask).Append(parseAccountTask).Append(viewCombTask).Append(evenTask);

            totalCombTask.Add(this.RecyclePokerOnDesk(true)).Add(rootSeqTask);
            return totalCombTask;
        }

        /// <summary>
        /// 根据后台下发的账单对象给该对象内的界面数据赋值
        /// </summary>
        /// <param name="pCompareAccount">下发账单对象</param>
        /// <returns>返回后台下发的账单对象</returns>
        private CoroutineSynTask SetShowDownAccountInfo(AKShowdownAccount pShowDownAccount)
        {
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            logTask.SetTargetCallback((System.Object param) =>
            {
                List<AKUserAccountInfo> userAccountInfo = pShowDownAccount._userAccountInfo;
                if (userAccountInfo == null || this.v_AllSeats == null)
                {
                    return 0f;
                }

                // With -1 as initiator, the point is 0 and the win state false unless an entry
                // carries seat id -1.
                int pInitiativePlayerPoint = this.GetInitiativePlayerPointWhileCompare(userAccountInfo, -1);
                bool isInitiativePlayerWin = this.GetInitiativePlayerWinStateWhileCompare(userAccountInfo, -1);
                List<int> winnerSeatIndexList = this.GetWinnerSeatIndexList(userAccountInfo);
                for (int i = 0; i < userAccountInfo.Count; i++)
                {
                    AKUserAccountInfo page = userAccountInfo[i];

                    if (page != null)
                    {
                        int seatID = page._seatID;

                        if (seatID >= 0 && seatID < this.v_AllSeats.Length)
                        {
                            AKBaseSeat seat = this.v_AllSeats[seatID];
                            if (seat == null)
                            {
                                continue;
                            }

                            EM_CompareResult pCompareResult = EM_CompareResult.Undefine;
                            if (page._winChipsCount > 0)
                            {
                                pCompareResult = EM_CompareResult.Win;
                            }
                            else if (page._winChipsCount == 0)
                            {
                                pCompareResult = EM_CompareResult.Draw;
                            }
                            else
                            {
                                pCompareResult = EM_CompareResult.Lose;
                            }

                            // With the initiator point at 0, this is true for every point of 0 or
                            // more.
                            bool isPkInitiativePlayerBig = page._totalPoint >= pInitiativePlayerPoint ? true : false;
                            bool isIfInitiativePlayer = false;
                            bool isIfCompareDraw = (page._winChipsCount == 0) ? true : false;

                            seat.IsLastComparePlaySkillSuccess = pShowDownAccount.IsPlaySkillSuccess(seatID);
                            // Only losers receive the winner indices here; draws do not, unlike
                            // the other settlements.
                            if (pCompareResult == EM_CompareResult.Lose)
                            {
                                seat.SetCompareWinnerSeatID(winnerSeatIndexList);
                            }
                            seat.SetAccountSkillOnGaining(pShowDownAccount.GetSkillResultDetailByUID(page._userID));
                            seat.SetCommonCompareDetails(page._handCards, pCompareResult,
                                isInitiativePlayerWin, isPkInitiativePlayerBig, isIfInitiativePlayer, page._totalPoint, isIfCompareDraw);
                            seat.SetCompareChipDetail(pCompareResult, page._winChipsCount, page.v_ChipCountOfSkill);
                            seat.SetChangeChip(page._winChipsCount, page._carryAfterWin);
                        }
                    }
                }

                return 0f;
            });

            return logTask;
        }

        /// <summary>
        /// 展现结算界面（不用这种方法，统一结算界面）
        /// </summary>
        /// <param name="pCompareAccount"></param>
        private CoroutineSynTask PlayShowDownAccountView(AKUserAccountInfo pAccountInfo)
        {
            if (pAccountInfo == null)
            {
                return null;
            }

            int seatID = pAccountInfo._seatID;
            if (seatID < 0 || seatID >= this.v_AllSeats.Length)
            {
                return null;
            }

            AKBaseSeat seat = this.v_AllSeats[seatID];
            if (seat == null)
            {
                return null;
            }

            //转换
            CoroutineSynTask eventTask = CoroutineSynTask.Create();
            EM_CompareResult pCompareResult = EM_CompareResult.Undefine;
            if (pAccountInfo._winChipsCount > 0)
            {
                pCompareResult = EM_CompareResult.Win;
            }
            else if (pAccountInfo._winChipsCount == 0)
            {
                pCompareResult = EM_CompareResult.Draw;
            }
            else
            {
                pCompareResult = EM_CompareResult.Lose;
            }

            // Each result picks its own view, draws included; Undefine is not reached after the
            // checks above.
            switch (pCompareResult)
            {
                case EM_CompareResult.Win:

                    eventTask = seat.PlayShowDownAccountWinnerView();
                    break;
                case EM_CompareResult.Draw:

                    eventTask = seat.PlayShowDownAccountDrawerView();
                    break;
                case EM_CompareResult.Lose:

                    eventTask = seat.PlayShowDownAccountLoserView();
                    break;
                default:

                    break;
            }

            return eventTask;
        }

        /// <summary>
        /// 在账单展现的时候获得发起者的点数，如果没有发起者，获取服务器推送账单数据的第一个
        /// </summary>
        /// <param name="pUserAccountInfo">账单数据</param>
        /// <param name="pInitiativeID">发起者ID</param>
        /// <returns>返回账单介绍的时候的发起者点数</returns>
        private int GetInitiativePlayerPointWhileCompare(List<AKUserAccountInfo> pUserAccountInfo, int pInitiativeID)
        {
            if (pUserAccountInfo == null)
            {
                UnityEngine.Debug.LogError("pUserAccountInfo is null");
                return 0;
            }

            // Returns the point of the first non-null entry matching the seat id, or 0 when the
            // list is null or nothing matches.
            for (int i = 0; i < pUserAccountInfo.Count; i++)
            {
                if (pUserAccountInfo[i] != null)
                {
                    if (pUserAccountInfo[i]._seatID == pInitiativeID)
                    {
                        return pUserAccountInfo[i]._totalPoint;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 在账单展现的时候获得发起者的点数，如果没有发起者，获取服务器推送账单数据的第一个
        /// </summary>
        /// <param name="pUserAccountInfo">账单数据</param>
        /// <param name="pInitiativeID">发起者ID</param>
        /// <returns>返回账单介绍的时候的发起者输赢状态</returns>
        private bool GetInitiativePlayerWinStateWhileCompare(List<AKUserAccountInfo> pUserAccountInfo, int pInitiativeID)
        {
            if (pUserAccountInfo == null)
            {
                UnityEngine.Debug.LogError("pUserAccountInfo is null");
                return false;
            }

            // Same lookup as the point search; a positive chip change is a win, and no match gives
            // false.
            for (int i = 0; i < pUserAccountInfo.Count; i++)
            {
                if (pUserAccountInfo[i] != null)
                {
                    if (pUserAccountInfo[i]._seatID == pInitiativeID)
                    {
                        return pUserAccountInfo[i]._winChipsCount > 0;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 获取账单胜利者 位置索引队列
        /// </summary>
        /// <param name="pUserAccountInfo"></param>
        /// <returns></returns>
        private List<int> GetWinnerSeatIndexList(List<AKUserAccountInfo> pUserAccountInfo)
        {
            List<int> seatIndexList = new List<int>(pUserAccountInfo.Count);

            if (pUserAccountInfo == null)
            {
                UnityEngine.Debug.LogError("pUserAccountInfo is null");
            }

            // Each entry with a positive chip change is turned into its seat's display index. With
            // five seats and self on id 3, a winner on id 0 adds index 2.
            for (int i = 0; i < pUserAccountInfo.Count; i++)
            {
                if (pUserAccountInfo[i] != null && pUserAccountInfo[i]._winChipsCount > 0)
                {
                    foreach (AKBaseSeat seat in this.v_AllSeats)
                    {
                        if (seat.v_SeatId == pUserAccountInfo[i]._seatID)
                        {
                            seatIndexList.Add(seat.v_SeatIndex);
                            break;
                        }
                    }
                }
            }

            return seatIndexList;
        }

        /// <summary>
        /// 设置技能时刷新技能数据
        /// </summary>
        /// <param name="pInfo"></param>
        public virtual void RefreshSkillOnGaining(AkSkillDescApi pInfo)
        {
            // Only the seated seat with the message's seat id is changed: a strike refreshes its
            // skill state, anything else only its description.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                if (this.v_AllSeats[i] == null)
                {
                    continue;
                }

                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    continue;
                }

                if (pInfo.v_SeatID != this.v_AllSeats[i].v_SeatId)
                {
                    continue;
                }

                if (pInfo.IsStrike)
                {
                    this.v_AllSeats[i].RefreshSkillOnGaining(pInfo);
                }
                else
                {
                    this.v_AllSeats[i].RefreshSkillDesc(pInfo);
                }
            }
        }

        /// <summary>
        /// 隐藏所有玩家的技能描述
        /// </summary>
        public void HideAllUsersSkillDesc()
        {
            if (null == this.v_Table)
            {
                return;
            }

            if (null == this.m_SelfSeat || this.v_AllSeats == null)
            {
                return;
            }

            // The skill description is hidden on every seated seat; nothing happens before the
            // table, self seat and seats exist.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                if (this.v_AllSeats[i] == null)
                {
                    continue;
                }

                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    continue;
                }

                this.v_AllSeats[i].ShowSkillDesc(false);
            }
        }

        /// <summary>
        /// 展现空桌子消息
        /// </summary>
        /// <param name="emptyDeskNotify"></param>
        public CoroutineSynTask ShowEmptyDesk(AKEmptyDeskNotify emptyDeskNotify)
        {
            if (emptyDeskNotify == null)
            {
                UnityEngine.Debug.LogError("AKGameDesk.ShowEmptyDesk,emptyDeskNotify is null!");
                return null;
            }

            // Empty-desk notices are ignored during a game.
            if (this.IsGaming)
            {
                return null;
            }

            if (null != this.v_Table)
            {
                this.v_Table.SetWaitingStartTipsVisible(false);
            }

            // Match type 0 shows the matching tips with a timer, 1 shows the empty-table view;
            // other values only hide the waiting tips.
            if (emptyDeskNotify.v_MatchType == 0)
            {
                //匹配中
                this.dispatcher.Dispatch("HideAKEmptyTableView");
                this.dispatcher.Dispatch("ShowAKEmptyDeskTips", emptyDeskNotify.v_TimerSec);
            }
            else if (emptyDeskNotify.v_MatchType == 1)
            {
                //展现空桌
                this.dispatcher.Dispatch("HideAKEmptyDeskTips");
                this.dispatcher.Dispatch("ShowAKEmptyTableView", emptyDeskNotify);
            }

            return null;
        }

        /// <summary>
        /// 开始空桌子状态倒计时
        /// </summary>
        public void StartEmptyTableMatchCountDown()
        {
            if (this.IsGaming)
            {
                return;
            }
            // The match timer is registered under a fixed key with the values 4 and 1, and
            // OnEmptyTableCountDownFinish runs when it ends; during a game nothing is registered.
            TimerManager.Instance.Register("C_EMPTY_TABLE_COUND_DOWN", 4, 1f, null, this.OnEmptyTableCountDownFinish);
        }

        /// <summary>
        /// 关闭空桌子状态倒计时
        /// </summary>
        public void StopEmptyTableMatchCountDown()
        {
            TimerManager.Instance.UnRegister("C_EMPTY_TABLE_COUND_DOWN");
        }

        /// <summary>
        /// 空桌子状态倒计时结束，重新申请匹配
        /// </summary>
        private void OnEmptyTableCountDownFinish()
        {
            // Asks for a new match once the empty-table timer ends.
            this.dispatcher.Dispatch("RequestMatchApply");
        }

        /// <summary>
        /// 清除空桌子状态
        /// </summary>
        public void ClearEmptyDesk()
        {
            // The timer is unregistered and both empty-table views are hidden together.
            this.StopEmptyTableMatchCountDown();

            this.dispatcher.Dispatch("HideAKEmptyTableView");
            this.dispatcher.Dispatch("HideAKEmptyDeskTips");
        }

        /// <summary>
        /// 展现空桌子状态的提示
        /// </summary>
        public void ShowEmptyDeskTips(int countDownSec)
        {
            if (null != this.v_Table)
            {
                this.v_Table.ShowEmptyDeskTips(countDownSec);
            }
        }

        /// <summary>
        /// 隐藏空桌子状态的提示
        /// </summary>
        public void HideEmptyDeskTips()
        {
            if (null != this.v_Table)
            {
                this.v_Table.HideEmptyDeskTips();
            }
        }

        /// <summary>
        /// 空桌子通知解析
        /// </summary>
        private void ParsePlayerLeaveUserEmptyDesk()
        {
            bool hasPlayerJoin = false;
            // Searches for any seated player other than the local user; the first one found stops
            // the search.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (null == seat)
                {
                    continue;
                }

                //该桌位是否有玩家
                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    continue;
                }

                string uid = AKGameModel.Instance.GetUserIDBySeatID(seat.v_SeatId);
                if (!uid.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
                {
                    hasPlayerJoin = true;
                    break;
                }
            }

            // When the local user sits alone, the match countdown starts.
            if (!hasPlayerJoin)
            {
                this.StartEmptyTableMatchCountDown();
            }
        }

        /// <summary>
        /// 刷新所有椅子位置的显示
        /// </summary>
        private void RefreshAllPlayerChairView()
        {
            // Before the first game start nothing changes; after it, each seat shows its chair as
            // taken or empty from the model.
            if (this.IsStartedGame)
            {
                for (int i = 0; i < this.v_AllSeats.Length; i++)
                {
                    bool isOccupied = AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId);
                    this.v_AllSeats[i].RefreshChairView(isOccupied);
                }
            }
        }

        /// <summary>
        /// 播放游戏开始时候的动画
        /// </summary>
        private void PlayGameStartAnimAudio()
        {
            // The start sound plays whatever the table state; the start effect plays only when a
            // table exists.
            VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Table_GameBegin");

            if (null != this.v_Table)
            {
                this.v_Table.PlayGameStartAnim();
            }
        }

        /**
         * 发送自己操作的状态
         */
        private void SendSelfActiveMessage()
        {
            this.dispatcher.Dispatch("SelfActive");
        }

        /**
         * 自己出牌
         */
        private void SendSelfOutCardMessage()
        {
            this.dispatcher.Dispatch("SelfOutCard");
        }

        /**
         * 自己跟牌
         */
        private void SendSelfFollowMessage()
        {
            this.dispatcher.Dispatch("SelfFollowCard");
        }

        /**
         * 发送当前操作玩家状态
         * @param pIsSelf
         */
        private void SendCurrentOperateMessage(bool pIsSelf)
        {
            this.dispatcher.Dispatch("CurrentOperate", pIsSelf);
        }

        /// <summary>
        /// 发送游戏开始消息
        /// </summary>
        private void SendStartGameMessage()
        {
            // Besides the start event this also tells the UI to accept messages again and notifies
            // the experience manager.
            this.dispatcher.Dispatch("StartGame");
            //UI开始接受消息调整显示
            this.dispatcher.Dispatch("StartToRecieveMsg");

            // 对局开始上报玩家数据给后台
            RoleExperienceManager.GetInstance().OnGameStartEvent();
        }

        /**
        * 开始接受消息调整UI显示
        * @param pIsSelf
        */
        private void SyncSendPopUpMessage()
            {
                // Sync handlers send only the message-accept event, without the start events.
                this.dispatcher.Dispatch("StartToRecieveMsg");
            }

        /// <summary>
        /// 计算手牌的总分值
        /// </summary>
        /// <param name="pList">牌队列</param>
        /// <returns>返回手牌的总分值</returns>
        private int CalHandPoint(List<AKPokerCard> pList)
        {
            int sum = 0;
            // Null cards are skipped; an empty list gives 0.
            for (int i = 0; i < pList.Count; i++)
            {
                AKPokerCard page = pList[i];
                if (page != null)
                {
                    sum += page.Score;
                }
            }

            return sum;
        }

        private int GetWaitingSecs(int pTime)
        {
            // Milliseconds to whole seconds; halves round to the nearest even number, so 2500
            // gives 2 and 3500 gives 4.
            return Mathf.RoundToInt(pTime / 1000.0f);
        }

        /// <summary>
        /// 设置所有玩家的玩家信息
        /// </summary>
        private void SetAllPlayerSeatInfo()
        {
            if (this.m_DictSyncCacheSeatedPlayer == null)
            {
                return;
            }

            // Each cached player is applied to the seat array at its seat id; ids outside the
            // array or empty seats are skipped.
            foreach (AKSeatedPlayer player in this.m_DictSyncCacheSeatedPlayer.Values)
            {
                if (player == null)
                {
                    continue;
                }

                int pSeatID = player._seatID;
                if (pSeatID < this.v_AllSeats.Length && pSeatID >= 0)
                {
                    AKBaseSeat seat = this.v_AllSeats[pSeatID];
                    if (null == seat)
                    {
                        continue;
                    }

                    seat.SetPlayerInfo(player);
                    seat.SetTotalChip(player._userCarryChips);

                    // Watch style is used when the player sits without playing while the model
                    // says a game is running; such seats show no cards and idle without them.
                    bool isGamingRoleWatch = player.IsPlayerSeatedAndNotPlayGame() && AKGameModel.Instance.GameState == EM_GameState.Gaming;

                    //设置显示
                    seat.SetGameRoleWatchStyle(isGamingRoleWatch);
                    seat.ShowView();
                    if (isGamingRoleWatch)
                    {
                        seat.ShowPokerModel(0);
                        seat.PlayIdleAnimWithoutPoker();
                    }

                    // Last-round cards are always stored, but shown only during a game.
                    seat.SetLastRoundCards(player._discardCards);
                    if (this.IsGaming)
                    {
                        seat.ShowLastRoundPokerView();
                    }

                    //托管
                    if (player.IsPlayerTrusteeOn())
                    {
                        UnityEngine.Debug.LogFormat("IsPlayerTrusteeOn seat:{0}", pSeatID);

                        // Trustee state is applied from the sync, and for the local seat the tip,
                        // mask and sound follow.
                        seat.SetTrusteeOn();
                        this.UpdateTrusteeTipsView(pSeatID, true);
                    }
                    else
                    {
                        UnityEngine.Debug.LogFormat("IsPlayerTrusteeOff seat:{0}", pSeatID);

                        seat.SetTrusteeOff();
                        this.UpdateTrusteeTipsView(pSeatID, false);

                    }

                    // Only the local seat's carried chips are written back to the user info.
                    this.SetSelfCoins(pSeatID, player._userCarryChips);
                }
            }

            this.RefreshAllPlayerChairView();
            // After the layout the flag is set and the cache emptied, so a second call with no new
            // sync has no players to apply.
            this.m_HasSetPlayerInfo = true;

            this.m_DictSyncCacheSeatedPlayer.Clear();
        }

        /// <summary>
        /// 刷新游戏中其他用户的金币数量
        /// </summary>
        /// <param name="info"></param>
        private void RefreshOtherPlayerSeatCoinsInfo(OtherBaseInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (this.v_AllSeats == null)
            {
                return;
            }

            // Finds the seat of the pushed user id; the loop stops at that seat whether or not the
            // chips changed.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (seat == null)
                {
                    continue;
                }

                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    continue;
                }

                string uid = AKGameModel.Instance.GetUserIDBySeatID(seat.v_SeatId);

                if (info._userID == uid)
                {
                    AKSeatedPlayer player = AKGameModel.Instance.GetPlayerBySeatId(seat.v_SeatId);

                    if (player == null)
                    {
                        break;
                    }

                    long chips = info._chipsCount;

                    // Unchanged chips leave the seat and cache untouched.
                    if (chips == player._userCarryChips)
                    {
                        break;
                    }

                    seat.SetTotalChip(chips);

                    //设置服务器缓存数据
                    this.SetOtherPlayerCoins(uid, chips);
                    break;
                }
            }
        }

        /// <summary>
        /// 获取的到gamestart list的某一个对象
        /// </summary>
        private AKStartUserInfo GetAKStartUserInfoByUid(List<AKStartUserInfo> list, string uid)
        {
            if (list == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(uid))
            {
                return null;
            }

            AKStartUserInfo userinfo = null;
            // Returns the first entry with that user id, or null for a null list or an empty id.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i]._userID.Equals(uid))
                {
                    userinfo = list[i];
                    break;
                }
            }

            return userinfo;
        }

        /// <summary>
        /// 设置游戏中的自己的余额数量
        /// </summary>
        /// <param name="info"></param>
        private void SetSelfCoins(int seatId, long chips)
        {
            // Nothing is written for other seats, or when the value already matches.
            if (seatId != this.m_SelfSeat.v_SeatId)
            {
                return;
            }

            if (chips != UserInfoManager.Instance()._selfBaseInfo._chipsCount)
            {
                UserInfoManager.Instance()._selfBaseInfo._chipsCount = chips;
            }
        }

        /// <summary>
        /// 清空所有椅子上玩家的信息
        /// </summary>
        private void ClearAllPlayerInfo()
        {
            // Every existing seat is cleared, the applied-player flag reset and the empty-table
            // state removed.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (null == seat)
                {
                    continue;
                }

                seat.ClearPlayerInfo();
            }

            this.m_HasSetPlayerInfo = false;
            this.ClearEmptyDesk();
        }

        /// <summary>
        /// 设置玩家信息是否可见
        /// </summary>
        /// <param name="pbVisible">是否可见</param>
        private void SetPlayerInfoVisible(bool pbVisible)
        {
            // Only seated seats show or hide chips.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (seat == null)
                {
                    continue;
                }

                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    continue;
                }

                if (pbVisible)
                {
                    seat.ShowChip();
                }
                else
                {
                    seat.HideChip();
                }
            }
        }

        /**
         * 设置所有玩家Seat数据
         * @param pSelfSeatID 传入客户端当前玩家ID
         */
        private void SetAllPlayerSeatWithSelfSeatID(int pSelfSeatID)
        {
            //自己直接结算索引id进行设置
            this.m_SelfSeat.Init(pSelfSeatID, 0);
            // The self seat is placed at its own server seat id with display index 0. The other
            // seats fill the following ids in order, wrapping at the end: with five seats and self
            // on id 3, other seats 0 to 3 take ids 4, 0, 1 and 2 with display indices 1 to 4.
            this.v_AllSeats[pSelfSeatID] = this.m_SelfSeat;
            AKBaseSeat selfGameSeat = this.v_AllSeats[pSelfSeatID];

            //其他玩家的显示在自己左手边，依次顺位
            for (int i = 0; i < this.m_OtherSeats.Length; i++)
            {
                int seatId = (i + 1 + pSelfSeatID) % this.v_AllSeats.Length;
                this.m_OtherSeats[i].Init(seatId, (i + 1));
                this.v_AllSeats[seatId] = this.m_OtherSeats[i];
                AKBaseSeat seat = this.v_AllSeats[seatId];
            }
        }

        /**
         * 账单展现结束,通知其他可以被操作的窗口继续
         * @param bNeedSend 
         */
        private void BroadcastRoomPopUpSuperWinFinish(bool bNeedSend = true)
        {
            // Sends by default; passing false sends nothing.
            if (bNeedSend)
            {
                this.dispatcher.Dispatch("RoomPopUpSuperWinFinish");
            }
        }

        /// <summary>
        /// 隐藏玩家操作倒计时
        /// </summary>
        private void HideActiveCountDown()
        {
            if (this.v_AllSeats != null)
            {
                // Only the last active seat's countdown is hidden, and only if its id is in range.
                if (this.m_LastActiveSeatID > -1 && this.m_LastActiveSeatID < this.v_AllSeats.Length)
                {
                    this.v_AllSeats[this.m_LastActiveSeatID].HideActiveCountDown();
                }
            }
        }

        /// <summary>
        /// 设置其他玩家金币
        /// </summary>
        /// <param name="userid">玩家uid</param>
        /// <param name="totalChips">玩家金币</param>
        private void SetOtherPlayerCoins(string userid, long totalChips)
        {
            // The local user is skipped; other users are updated only if already cached.
            if (userid == UserInfoManager.Instance()._selfBaseInfo._userID)
            {
                return;
            }

            //更新服务器缓存数据的当前玩家金币
            if (GameOtherUsersInfoModel.Instance.IsContainUserInfo(userid))
            {
                OtherBaseInfo cacheInfo = GameOtherUsersInfoModel.Instance.GetOtherBaseInfo(userid);
                if (cacheInfo != null)
                {
                    cacheInfo._chipsCount = totalChips;
                    GameOtherUsersInfoModel.Instance.InsertInfo(userid, cacheInfo);
                }
            }
        }

        /// <summary>
        /// 根据是否进入同服务器进行牌桌反显，两台手机，用撒糖第一个进去的话，墙砖不用收回,定制牌局场面回收（椅子桌子缩到中心）
        /// 由于异步问题，并不能立刻消除
        /// </summary>
        /// <param name="pNeedStopOtherAnim">是否需要停止角色动画</param>
        /// <returns>返回定制牌局回收任务</returns>
        private CoroutineSynTask RecyclePokerOnDesk(bool pNeedStopOtherAnim = false)
        {
            //生成多个地方的时间差：
            MultiCombSyncTask combTask = MultiCombSyncTask.Create();

            //停止操作状态的角色动画(结算会暂停其他角色动画)
            CoroutineCustomTask logTask = CoroutineCustomTask.Create();
            // With stopping requested, every seat's other animation stops when the task runs.
            logTask.SetTargetCallback((System.Object param) =>
            {
                if (pNeedStopOtherAnim)
                {
                    for (int i = 0; i < this.v_AllSeats.Length; i++)
                    {
                        this.v_AllSeats[i].StopOtherAnim();
                    }
                }

                return 0;
            });

            combTask.Add(logTask);

            //玩家发牌面回收视图
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                if (this.v_AllSeats[i] != null)
                {
                    // One recycle animation per existing seat, grouped to run together.
                    combTask.Add(this.v_AllSeats[i].PlayRecyclePokerAnim());
                }
            }

            // Cleared when the task is built, not when it runs, so the dealer's next discard
            // recycles.
            this.m_IsFirstRoundPoker = false;

            return combTask;
        }

        /// <summary>
        /// 在游戏过程中，刷新轮到玩家操作时的玩家状态
        /// </summary>
        private void AllPlayerPlayDealAnim()
        {
            // Every existing seat plays the deal animation, seated or not.
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (seat != null)
                {
                    seat.PlayDealAnim();
                }
            }
        }

        /// <summary>
        /// 所有玩家播放闲置动画
        /// </summary>
        /// <param name="pWithPoker">是否拿着牌</param>
        private void AllPlayerPlayIdleAnim(bool pWithPoker)
        {
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (null == seat)
                {
                    continue;
                }

                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(seat.v_SeatId))
                {
                    continue;
                }

                // With cards, only seats whose players are in the game idle with cards; without
                // cards, every seated seat idles without them and stops its special idle.
                if (pWithPoker)
                {
                    AKSeatedPlayer player = AKGameModel.Instance.GetPlayerBySeatId(seat.v_SeatId);
                    if (player != null && !player.IsPlayerSeatedAndNotPlayGame())
                    {
                        seat.ForcePlayIdleAnimWithPoker();
                    }
                }
                else
                {
                    seat.PlayIdleAnimWithoutPoker();
                    seat.StopSpecialIdleAni();
                }
            }
        }

        private void SetAllPlayerIdleAnim()
        {
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                var seat = this.v_AllSeats[i];
                if (seat != null)
                {
                    // Sets the idle-with-cards animation type on every existing seat before the
                    // deal animation.
                    seat.SetIdleWithPokerAnimType();
                }
            }
        }

        /// <summary>
        /// 展现所有用户的牌桌模型是否可见
        /// </summary>
        /// <param name="pIsForceShowWithPar">是否强制展显所有牌桌扑克牌</param>
        private void ShowAllPlayerPokerModel(bool pIsForceShowWithPar = false)
        {
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                int seatId = seat.v_SeatId;
                if (null != seat && AKGameModel.Instance.IsSeatHavePlayerSeated(seatId))
                {
                    int pokerCount = 0;
                    if (pIsForceShowWithPar)
                    {

                        // Forced mode shows C_DEFAULT_POKER_NUM cards; otherwise the model's hand
                        // count for that seat is used.
                        pokerCount = C_DEFAULT_POKER_NUM;
                    }
                    else
                    {
                        pokerCount = AKGameModel.Instance.GetPlayerBySeatId(seatId)._handCardCount;
                    }

                    seat.ShowPokerModel(pokerCount);
                }
            }
        }

        /// <summary>
        /// 检查是否要显示轮到你了提示
        /// </summary>
        private void CheckIfShowOnTrunTips()
        {
            // The pop-up children are collected once, on the first call; children added later are
            // not checked, and a missing root leaves the list empty.
            if (null == this.m_ListPopViews)
            {
                this.m_ListPopViews = new List<GameObject>();

                GameObject gobj = GameObject.Find(C_POPWIN_ROOT);
                if (gobj != null)
                {
                    for (int i = 0; i < gobj.transform.childCount; i++)
                    {
                        this.m_ListPopViews.Add(gobj.transform.GetChild(i).gameObject);
                    }
                }
            }

            if (this.m_ListPopViews != null)
            {
                bool isSomePopWinShowing = false;

                for (int i = 0; i < this.m_ListPopViews.Count; i++)
                {
                    // Any active pop-up triggers the turn tip, shown for C_TIPS_SHOWING_TIME
                    // seconds.
                    if (this.m_ListPopViews[i].gameObject.activeSelf)
                    {
                        isSomePopWinShowing = true;
                        break;
                    }
                }

                if (isSomePopWinShowing)
                {
                    TipParamConfig configGo = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    configGo.Content = LocalizationManager.Instance().GetLocalizationText("OnYourTurn");
                    configGo.ShowTime = C_TIPS_SHOWING_TIME;
                    this.dispatcher.Dispatch("ShowCommonTip", configGo);
                }
            }
        }

        /// <summary>
        /// 根据位置ID更新托管状态
        /// </summary>
        /// <param name="pSeatID">位置ID</param>
        /// <param name="isTrusteeOn">是否改变成托管状态</param>
        private void UpdateTrusteeTipsView(int pSeatID, bool isTrusteeOn)
        {
            // Only the local seat gets tips, mask and sound.
            if (pSeatID != this.m_SelfSeatID)
            {
                return;
            }

            if (isTrusteeOn)
            {
                //进入托管需要弹出提示
                if (!this.v_IsSelfTrusteeOn)
                {
                    // The tip and mask appear only when changing from off to on; a repeated on
                    // push only restarts the sound.
                    TipParamConfig configGo = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    configGo.Content = LocalizationManager.Instance().GetLocalizationText("TrusteeOn");
                    configGo.ShowTime = C_TIPS_SHOWING_TIME;
                    this.dispatcher.Dispatch("ShowCommonTip", configGo);
                    this.dispatcher.Dispatch(TrusteeMaskEvent.ShowMask, true);
                }

                this.v_IsSelfTrusteeOn = true;
                VELLAVO.Manager.SoundManager.Instance().PlayIntervalLoopActionSound("Table_EnterTrustee");
            }
            else
            {
                // The mask is hidden only when changing from on to off; the sound stops every
                // time.
                if (this.v_IsSelfTrusteeOn)
                {
                    this.dispatcher.Dispatch(TrusteeMaskEvent.ShowMask, false);
                }

                this.v_IsSelfTrusteeOn = false;
                VELLAVO.Manager.SoundManager.Instance().StopIntervalLoopActionSound("Table_EnterTrustee");
            }
        }

        /// <summary>
        /// 设置桌面所有玩家是否要显示筹码
        /// </summary>
        private void SetAllPlayerShowChipInfo()
        {
            for (int i = 0; i < this.v_AllSeats.Length; i++)
            {
                AKBaseSeat seat = this.v_AllSeats[i];
                if (seat == null)
                {
                    continue;
                }

                if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                {
                    continue;
                }

                AKSeatedPlayer player = AKGameModel.Instance.GetPlayerBySeatId(seat.v_SeatId);
                if (player != null)
                {
                    if (player.IsPlayerSeatedAndNotPlayGame() && AKGameModel.Instance.GameState == EM_GameState.Gaming)
                    {
                        //参与游戏
                        if (seat.v_SeatId == this.m_SelfSeatID)
                        {
                            seat.ShowPlayerPropertyInfo(EM_PropertyViewType.SelfWatching);
                        }
                        else
                        {
                            seat.ShowPlayerPropertyInfo(EM_PropertyViewType.OtherWatching);
                        }
                    }
                    else
                    {
                        seat.ShowPlayerPropertyInfo(EM_PropertyViewType.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// 显示自己的操作按钮
        /// </summary>
        /// <param name="isFollowState">是否是跟牌操作</param>
        private void ShowSelfOperateBtn(EM_CurSelfOperateState selfCurOperateType)
        {
            if (null == this.m_SelfSeat)
            {
                return;
            }

            // Draw and follow each bring the compare button; discard shows only the discard
            // button, and None hides all four.
            bool followVisible = false;
            bool drawVisible = false;
            bool discardVisible = false;
            bool compareVisible = false;

            switch (selfCurOperateType)
            {
                case EM_CurSelfOperateState.WaitDrawCard:
                    drawVisible = true;
                    compareVisible = true;
                    break;
                case EM_CurSelfOperateState.WaitFollowCard:
                    followVisible = true;
                    compareVisible = true;
                    break;
                case EM_CurSelfOperateState.WaitDiscard:
                    discardVisible = true;
                    break;
            }

            this.m_SelfSeat.SetFollowBtnVisible(followVisible);
            this.m_SelfSeat.SetDrawBtnVisible(drawVisible);
            this.m_SelfSeat.SetDiscardBtnVisible(discardVisible);
            this.m_SelfSeat.SetCompareBtnVisible(compareVisible);
        }


        private void PlaySpecialAccountSound(int pType, int pSeatID)
        {
            string animName = "";
            // Maps the win type to a sound; other types play nothing.
            switch ((EM_AccountWinType)pType)
            {
                case EM_AccountWinType.ThreeOfKind:   //三条
                    animName = "ThreeOfKindSuperWin";
                    break;
                case EM_AccountWinType.FourOfKind:    //金刚
                    animName = "FourOfKindSuperWin";
                    break;
                case EM_AccountWinType.Flush:       //同花
                    animName = "FlushSuperWin";
                    break;
                case EM_AccountWinType.StraightFlush:    //同花顺
                    animName = "StraightFlushSuperWin";
                    break;
                case EM_AccountWinType.Straight:   //顺子
                    animName = "StraightSuperWin";
                    break;
                case EM_AccountWinType.FullHouse:  //葫芦
                    animName = "CucurbitSuperWin";
                    break;
                default:
                    break;
            }

            if (string.IsNullOrEmpty(animName))
            {
                return;
            }
            // The sound uses the audio sex info of the seat at the given id.
            VELLAVO.Manager.SoundManager.Instance().PlayAKGameRoleSound(this.v_AllSeats[pSeatID].GetAudioSexInfo(), animName);
        }

        private void SetOperateLoadingStatus(bool status)
        {
            if (null == this.m_SelfSeat)
            {
                return;
            }

            // Shows or hides the self seat's loading indicator.
            if (status)
            {
                m_SelfSeat.ShowOperateLoading();
            }
            else
            {
                m_SelfSeat.HideOperateLoading();
            }
        }

        /// <summary>
        /// 获取服务器下发换肤需求数据中对应UID的Item
        /// </summary>
        /// <param name="needChangeRoleList"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        private AKNeedChangeRoleInfo GetNeedChangeRoleInfoFromUID(List<AKNeedChangeRoleInfo> needChangeRoleList, string uid)
        {
            if (needChangeRoleList == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(uid))
            {
                return null;
            }

            AKNeedChangeRoleInfo info = null;
            // Returns the first entry with that user id, or null for a null list or an empty id.
            for (int i = 0; i < needChangeRoleList.Count; i++)
            {
                if (needChangeRoleList[i]._userID.Equals(uid))
                {
                    info = needChangeRoleList[i];
                    break;
                }
            }

            return info;
        }

        /// <summary>
        /// 刷新游戏开始前的游戏显示状态
        /// </summary>
        private void RefreshGameInfo()
        {
            // Runs the full layout only when the players have not been applied yet, then plays
            // enter animations for seated seats.
            if (!this.m_HasSetPlayerInfo)
            {
                bool isFinishPlayEnterPartAni = false;
                if (null != this.v_Table)
                {
                    this.v_Table.ClearAllJoinTips();
                    isFinishPlayEnterPartAni = this.v_Table.bFinishPlayEnterPartAni();
                }

                this.SetAllPlayerSeatInfo();
                this.AllPlayerPlayIdleAnim(false);
                for (int i = 0; i < this.v_AllSeats.Length; i++)
                {
                    AKBaseSeat seat = this.v_AllSeats[i];
                    if (null == seat)
                    {
                        continue;
                    }

                    if (!AKGameModel.Instance.IsSeatHavePlayerSeated(this.v_AllSeats[i].v_SeatId))
                    {
                        continue;
                    }

                    seat.PlayEnterAnim();
                }

                // Chips are shown only when the table's enter animation has already finished.
                if (isFinishPlayEnterPartAni)
                {
                    this.SetAllPlayerShowChipInfo();
                    this.SetPlayerInfoVisible(true);
                }
            }

            // The empty-table countdown starts whether or not the layout ran; during a game
            // nothing is registered.
            this.StartEmptyTableMatchCountDown();
        }
        #endregion private

    }
}
