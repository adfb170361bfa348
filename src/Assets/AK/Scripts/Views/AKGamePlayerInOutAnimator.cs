/*
 * Keeps a per-seat queue of player join and leave events and turns them, one at a time, into
 * sequenced coroutine tasks that play the seat's join-in or leave animation. PushEvent appends to
 * the tail. Trigger reads the head, runs the handler registered for its type string
 * (OnPlayerJoinIn or OnPlayerLeave, which build PlayerJoinIn or PlayerLeave sequences), and
 * removes the head only when that sequence reaches its last step. Those sequences update
 * _AnimState and the shown player, which lives on the attached present info object. A separate
 * pre-command queue, flushed by HandlePreCmd, can rewrite the event queue before game start so it
 * holds at most a leave and a join leading to a given player, and WaitPlayerJoinInForGameStart
 * then polls until that player is shown.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    /// <summary>
    /// A plain object that builds tasks but never starts them, so the caller must run whatever
    /// Trigger, PlayerJoinIn, PlayerLeave and WaitPlayerJoinInForGameStart return.
    /// </summary>
    public class AKGamePlayerInOutAnimator
    {
        /// <summary>
        /// -1 means no seat assigned, and Reset restores it. Set it before SetPresentInfo, which
        /// copies the current value into the present info.
        /// </summary>
        public int _seatID=-1;
        
        /// <summary>
        /// Add to tail.
        /// Remove from head.
        /// trigger event on first event of list
        /// </summary>
        public readonly List<IEvent> _apiEventList = new List<IEvent>();
        /// <summary>
        /// Maps the string form of an event's type to the handler that builds its task. It is
        /// filled only in Reset, so an instance made with new and never reset has no handlers, and
        /// Trigger logs an error for every event.
        /// </summary>
        private readonly Dictionary<string, AKGameControl.ApiDelegate> _apiEventDelegates = new Dictionary<string, AKGameControl.ApiDelegate>();
        
        // view info
        private AKJoinLeavePresentInfo _presentInfo;

        /// <summary>
        /// Proxy to the present info's shown player. Without present info attached, PlayerJoinIn's
        /// assignment is lost, so WaitPlayerJoinInForGameStart can never succeed and only times
        /// out.
        /// </summary>
        public AKPlayerJoin _currentSeatPlayer
        {
            get { return _presentInfo == null ? null : _presentInfo._currentShownPlayer; }
            set
            {
                if (_presentInfo != null)
                {
                    _presentInfo._currentShownPlayer = value;
                }
            }
        }

        /// <summary>
        /// None between sequences. It is JoinIn or Leave from the start step of a PlayerJoinIn or
        /// PlayerLeave sequence until its end step, and _PreWaitJoinInForGameStart refuses to
        /// rewrite the queue unless it is None.
        /// </summary>
        public AnimState _AnimState;
        /// <summary>
        /// This class only clears it, in Reset; it never assigns or starts it.
        /// </summary>
        public Coroutine _playInOutCoroutine;
        /// <summary>
        /// Optional hooks that supply the animation task for a join or leave. When unset, a null
        /// animation task is appended between the start and end steps.
        /// </summary>
        public AnimationDelegate _JoinInAnimDelegate; 
        public AnimationDelegate _LeaveAnimDelegate;

        public enum AnimState
        {
            None,
            JoinIn,
            Leave
        }

        /// <summary>
        /// Only queues the event; nothing runs until Trigger. A null event is logged and dropped.
        /// The type is not checked here, so an event with no handler is reported only when Trigger
        /// reaches it.
        /// </summary>
        public void PushEvent(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | PushEvent evt null. seat:{0}", _seatID);
                return;
            }

            Debug.LogFormat("SubCtrlHelper |  Animator |  PushEvent. api:{0}  seat:{1}, before-push-has EvtListCnt:{2}",evt.type as string,_seatID,_apiEventList.Count); 
            _apiEventList.Add(evt);
        }

        #region handle PreCmd

        /// <summary>
        /// A queued pre-command with its argument array, held until HandlePreCmd runs.
        /// </summary>
        public class CmdEvent
        {
            public PreCmd _Cmd;
            public object[] _Param;

            public CmdEvent(PreCmd cmd, object[] param)
            {
                _Cmd = cmd;
                _Param = param;
            }
        }
        
        /// <summary>
        /// Each value needs an entry in _cmdCallbackDic, set in Reset, or HandlePreCmd skips it
        /// without a log.
        /// </summary>
        public enum PreCmd
        {
            PreWaitJoinInForGameStart,
        }

        public delegate void CmdCallback(object[] param);

        /// <summary>
        /// Commands wait here in send order until HandlePreCmd flushes them.
        /// </summary>
        public readonly List<CmdEvent> _cmdList = new List<CmdEvent>();
        private readonly Dictionary<PreCmd, CmdCallback> _cmdCallbackDic = new Dictionary<PreCmd, CmdCallback>();

        /// <summary>
        /// Only queues the command. Its callback does not run until HandlePreCmd, so the event
        /// queue is unchanged when this returns.
        /// </summary>
        public void SendPreCmd(PreCmd cmd, object[] param)
        {
            Debug.LogFormat( "SubCtrlHelper |  Animator |  SendPreCmd. cmd:{0}  seat:{1}, _cmdListCnt:{2}",cmd, _seatID, _cmdList.Count);
            CmdEvent cmdEvent = new CmdEvent(cmd, param);
            _cmdList.Add(cmdEvent);
        } 

        /// <summary>
        /// Runs the registered callback for each queued command in order, then empties the queue.
        /// Commands with no callback are skipped but still cleared. If a callback throws, the
        /// exception is logged and Clear is not reached, so every queued command, including those
        /// already run, stays queued for the next call.
        /// </summary>
        public void HandlePreCmd()
        {
            if (_cmdList.Count <= 0)
            {
                return;
            }

            try
            {
                Debug.LogFormat( "SubCtrlHelper |  Animator |  HandlePreCmd. seat:{0}, _cmdListCnt:{1}", _seatID, _cmdList.Count);
                for (int i = 0; i < _cmdList.Count; i++)
                {
                    CmdEvent cmdEvent = _cmdList[i];
                    PreCmd cmd = cmdEvent._Cmd;
                    CmdCallback callback = null;
                    if (_cmdCallbackDic.TryGetValue(cmd, out callback) && callback != null)
                    {
                        Debug.LogFormat("SubCtrlHelper |  Animator |  HandlePreCmd.  callback invoke. seat:{0} cmd:{1} ", _seatID, cmd);
                        callback.Invoke(cmdEvent._Param);
                    }
                }

                _cmdList.Clear();
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat( "SubCtrlHelper |  Animator |  HandlePreCmd failed. ex:{0}", ex);
            }
        }

        #endregion handle PreCmd

        /// <summary>
        /// Reset is what registers the command and event handlers, so an instance from Create can
        /// dispatch at once. Its seat id is -1 and it has no present info yet.
        /// </summary>
        public static AKGamePlayerInOutAnimator Create()
        {
            AKGamePlayerInOutAnimator animator = new AKGamePlayerInOutAnimator();
            animator.Reset();
            return animator;
        }
        
        /// <summary>
        /// Returns the instance to its fresh state and re-registers every handler.
        /// _currentSeatPlayer is set to null while _presentInfo is still attached, so the old
        /// info's shown player is cleared before the info itself is cleared and detached. Callers
        /// must set _seatID and call SetPresentInfo again afterwards.
        /// </summary>
        public void Reset()
        {
            _seatID = -1;
            _AnimState = AnimState.None;
            _currentSeatPlayer = null;
            _apiEventList.Clear();
            _playInOutCoroutine = null;
            _cmdList.Clear();
            _JoinInAnimDelegate = null; 
            _LeaveAnimDelegate = null;
            
            _cmdCallbackDic.Clear();
            _cmdCallbackDic[PreCmd.PreWaitJoinInForGameStart] = _PreWaitJoinInForGameStart;

            _apiEventDelegates.Clear();
            _apiEventDelegates["ak_player_join"] = OnPlayerJoinIn;
            _apiEventDelegates["ak_player_leave"] = OnPlayerLeave;


            if (_presentInfo != null)
            {
                _presentInfo.Clear();
                _presentInfo = null;
            }
        }

        /// <summary>
        /// Attaches the object that holds the shown player, stamps it with the current seat id and
        /// starts it with no shown player. A null info is logged and leaves any existing info
        /// attached.
        /// </summary>
        public void SetPresentInfo(AKJoinLeavePresentInfo info)
        {
            if (info == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator |  SetPresentInfo failed. param invalid. seat:{0}",_seatID);
                return;
            }

            _presentInfo = info;
            _presentInfo._seatId = _seatID;
            _presentInfo._currentShownPlayer = null;
        }
        
        /// <summary>
        /// Builds the task that plays the head event without removing it yet: the handler's task
        /// runs first, then a step that removes index 0. evt receives the head event, or null when
        /// the queue is empty, in which case null is returned. Because removal waits for the
        /// sequence, calling Trigger again before the sequence finishes yields the same head event.
        /// If the handler is missing or throws, the removal step is still appended, so the failing
        /// event is dropped once it runs.
        /// </summary>
        public CoroutineSynTask Trigger(out IEvent evt)
        {
            MultiSequenceSyncTask task = MultiSequenceSyncTask.Create();
            evt = null;
            
            if (_apiEventList.Count <= 0)
            {
                return null;
            }

            if (_apiEventDelegates == null)
            {
                Debug.LogErrorFormat( "SubCtrlHelper |  Animator |  Trigger failed. _apiEventDelegates null. seat:{0}",_seatID);
                return null;
            }
            
            CoroutineSynTask triggerTask = null;

            string evtName = string.Empty;

            try
            {
                evt = _apiEventList[0];
                // The type is turned into text with string.Format, so any type object whose text
                // equals a key routes to that handler.
                evtName = string.Format("{0}",evt.type);
                
                Debug.LogFormat("SubCtrlHelper |  Animator |  Trigger evt. seat:{0}, api:{1}, AfterLeftEvtCnt:{2}",_seatID, evtName,_apiEventList.Count);            
                
                AKGameControl.ApiDelegate apiDelegate = null;
                if (_apiEventDelegates.TryGetValue(evtName, out apiDelegate)
                    && apiDelegate != null)
                {
                    triggerTask = apiDelegate.Invoke(evt);
                }
                else
                {
                    Debug.LogErrorFormat("SubCtrlHelper |  Animator | Trigger failed. Have no delegate for event:{0} seat:{1}",evtName, _seatID);
                }
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | Trigger ex. seat:{0} apiName:{1} ex:{2}", _seatID, evtName,ex);
                triggerTask = null;
            }

            // Returns 0f, like the start steps built by PlayerJoinIn and PlayerLeave.
            var removeEvtTask = CoroutineCustomTask.Create();
            removeEvtTask.SetTargetCallback(param =>
            {
                // Removes whatever is at index 0 when this step runs, not necessarily the event
                // read above. Anything that changes the front of the list in between changes which
                // event is dropped.
                _apiEventList.RemoveAt(0);
                return 0f;
            }, null);
            
            // The removal comes after the handler's task, so the event stays at the head, and
            // stays visible to CheckValidLeaveEvtByUserId and the _Process methods, while its
            // animation plays.
            task.Append(triggerTask).Append(removeEvtTask);

            return task;
        }

        #region tryparse evt
        public static bool TryParseJoinEvent(IEvent evt, out AKPlayerJoin param)
        {
            return TryParseEvent(evt, "ak_player_join", out param);
        }
        
        public static bool TryParseLeaveEvent(IEvent evt, out AKPlayerLeave param)
        {
            return TryParseEvent(evt, "ak_player_leave", out param);
        }
         
        /// <summary>
        /// Succeeds only when the text of evt.type equals name exactly (ordinal and case-sensitive)
        /// and evt.data is a T. If the name matches but the data is of another type, it returns
        /// false with param null.
        /// </summary>
        public static bool TryParseEvent<T>(IEvent evt, string name, out  T param) where T : ApiParameter
        {
            param = null;
            if (evt == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator  | TryParseEvent failed. evt is null. name:{0}", name);
                return false;
            }
            
            var evtName = string.Format("{0}",evt.type); 
            if (string.Equals(name, evtName))
            {
                param = evt.data as T;
            }

            return param != null;
        }
        #endregion

        /// <summary>
        /// For an even count, keeps only the first two events and drops the rest. Odd counts,
        /// including one, are left alone. Example: with six events the loop removes indices 5, 4, 3
        /// and 2, leaving 0 and 1. Going from the end keeps the lower indices in place while
        /// removing, and an empty list passes the check but never enters the loop.
        /// </summary>
        public void ScreenEventList()
        {
            // only clear at the joinIn state.
            if (_apiEventList == null
                || (_apiEventList.Count % 2 != 0))
            {
                return;
            }

            for (int i = _apiEventList.Count - 1; i >= 2; i--)
            {
                _apiEventList.RemoveAt(i);
            }
        }

        /// <summary>
        /// Tells whether a leave for userId fits this seat. With queued events, only the last one
        /// counts, and it must be a join for that user. With an empty queue, the shown player must
        /// have that id. Any exception returns false.
        /// </summary>
        public bool CheckValidLeaveEvtByUserId(string userId)
        {
            try
            {
                bool validUserIdInEventList = false;
                bool isLastPlayer = false;
                if (_apiEventList.Count > 0)
                {
                    // at leave state, because we have check evt count %2 == 0(Join,Leave).here we check Join event userId. 
                    AKPlayerJoin playerJoin = null;
                    if (TryParseJoinEvent(_apiEventList[_apiEventList.Count - 1], out playerJoin)
                        && playerJoin != null)
                    {
                        
                        validUserIdInEventList = playerJoin._userID == userId;
                    }

                    if (validUserIdInEventList)
                    {
                        Debug.LogFormat("SubCtrlHelper |  Animator | CheckValidLeaveEvt. Valid userId in list. seat:{0} userId:{1}",_seatID, userId);
                    }
                }
                else if (_currentSeatPlayer != null)
                {
                    isLastPlayer = _currentSeatPlayer._userID == userId;
                    if (isLastPlayer)
                    {
                        Debug.LogFormat("SubCtrlHelper |  Animator | CheckValidLeaveEvt. Valid userId is current player. seat:{0} userId:{1}",_seatID, userId);
                    }
                }

                // The two branches above are exclusive, so at most one flag can be true.
                return validUserIdInEventList | isLastPlayer;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat( "SubCtrlHelper |  Animator | CheckValidLeaveEvtByUserId exception. seat:{0} user:{1} ex:{2}",_seatID, userId, ex);
                return false;
            }
        }

        #region logic for wait player join in game start
        /// <summary>
        /// Handles a pre-start join for a seat that shows nobody. If the queue ends with a join
        /// equal to the player, everything before it is dropped: five events become just that last
        /// join, and a single event stays as is, since RemoveRange(0, 0) removes nothing. Otherwise
        /// the queue is replaced by one newly built join event for the player.
        /// </summary>
        private void _ProcessNonePlayer(AKPlayerJoin toJoinInplayer)
        {
            Debug.LogFormat(" SubCtrlHelper |  Animator |  _ProcessNonePlayer entry. seatId:{0}", _seatID);
            
            if (_currentSeatPlayer != null)
            {
                return;
            }

            string userId = toJoinInplayer._userID;
            // Here this flag is false only for an empty queue; no leave event is looked for.
            bool validLeaveEvtInList = true;
            bool validJoinEvtInList = false;

            // 1. clear eventlist until last Join evt remain,  key reset
            if (_apiEventList.Count <= 0)
            {
                Debug.LogErrorFormat(
                    " SubCtrlHelper |  Animator | _ProcessNonePlayer failed. No user in seat and empty eventlist. seat:{0}, userId:{1}",_seatID,userId);
                validLeaveEvtInList = false;
            }
            else
            {
                AKPlayerJoin joinEvt = null;
                if (TryParseJoinEvent(_apiEventList[_apiEventList.Count - 1], out joinEvt)
                    && joinEvt != null)
                {
                    var isEqual = joinEvt.IsEqual(toJoinInplayer);
                    if (isEqual)
                    {
                        Debug.LogFormat(
                            "SubCtrlHelper |  Animator | _ProcessNonePlayer CheckJoin-Self Evt OK.seat: {0}, userId:{1}, evtListCount:{2}",_seatID,userId, _apiEventList.Count);                        
                    }
                    else
                    {
                        Debug.LogErrorFormat(
                            "SubCtrlHelper |  Animator | _ProcessNonePlayer failed. CheckJoin-Self Not Equal.seat: {0}, userId:{1} evtListCount:{2}",_seatID,userId, _apiEventList.Count);
                    }
                    validJoinEvtInList = isEqual;
                }
                else
                {
                    Debug.LogErrorFormat(
                        "SubCtrlHelper |  Animator | _ProcessNonePlayer failed. CheckJoinEvt parse failed.seat: {0}, userId:{1} evtListCount:{2}",_seatID,userId, _apiEventList.Count);
                    validJoinEvtInList = false;
                }
            }

            if (validLeaveEvtInList && validJoinEvtInList)
            {
                Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessNonePlayer remove unused events start.seat: {0}, userId:{1}, evtListCount:{2}",_seatID,userId, _apiEventList.Count);                        
                _apiEventList.RemoveRange(0, _apiEventList.Count - 1);
                Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessNonePlayer remove unused events end.seat: {0}, userId:{1}, evtListCount:{2}",_seatID,userId, _apiEventList.Count);
                return;
            }
                                            
            Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessNonePlayer self-restore .seat: {0}, userId:{1}",_seatID,userId);
            // The queued join is filled by CopyFrom into a new AKPlayerJoin instead of queuing the
            // caller's object.
            var joinInfo = new AKPlayerJoin().CopyFrom(toJoinInplayer);
            var joinEvent = new TmEvent();
            joinEvent.type = "ak_player_join";
            joinEvent.data = joinInfo;

            _apiEventList.Clear();
            _apiEventList.Add(joinEvent);
        }

        /// <summary>
        /// The seat already shows an equal player, so every queued event is dropped and nothing
        /// more will animate.
        /// </summary>
        private void _ProcessJustThePlayer(AKPlayerJoin toJoinPlayer)
        {
            Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessJustThePlayer. entry seatId:{0}, evtListCnt:{1}", _seatID, _apiEventList.Count);  
            _apiEventList.Clear();
        }

        /// <summary>
        /// Same user with different details: the queue should become a leave for that user followed
        /// by a join with the new details. It is called only after _PreWaitJoinInForGameStart has
        /// found _currentSeatPlayer non-null.
        /// </summary>
        private void _ProcessThePlayerWithDiffInfo(AKPlayerJoin playerInfo)
        {
            Debug.LogFormat(" SubCtrlHelper |  Animator |  _ProcessThePlayerWithDiffInfo entry. seatId:{0}", _seatID);
            if (_currentSeatPlayer._userID != playerInfo._userID)
            {
                return;
            }
            
            string userId = playerInfo._userID;
            bool validLeaveEvtInList = true;
            bool validJoinEvtInList = false;

            // A leave and a join are both needed, so fewer than two events go straight to the
            // rebuild below.
            if (_apiEventList.Count < 2)
            {
                validLeaveEvtInList = false;
                Debug.LogErrorFormat(
                    "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo failed. CheckLeave-Self count invalid.seat:{0} userId:{1} evtCnt:{2}",_seatID,userId, _apiEventList.Count) ;
            }
            else
            {
                AKPlayerLeave leaveEvt = null;
                if (TryParseLeaveEvent(_apiEventList[0], out leaveEvt) && leaveEvt != null)
                {
                    validLeaveEvtInList = leaveEvt._userID == userId;
                    if (validLeaveEvtInList)
                    {
                        Debug.LogFormat(
                            "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo CheckLeaveEvt OK.seat: {0}, userId:{1}",_seatID,userId);                        
                    }
                    else
                    {
                        Debug.LogErrorFormat(
                            "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo failed. CheckLeaveEvt UserId Not Equal.seat: {0}, userId:{1}",_seatID,userId);
                    }
                }
                else
                {
                    validLeaveEvtInList = false;
                    Debug.LogErrorFormat(
                        "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo failed. ParseCheckLeaveEvt failed.seat: {0}, userId:{1}",_seatID,userId);
                }

                AKPlayerJoin joinEvt = null;
                if (TryParseJoinEvent(_apiEventList[_apiEventList.Count - 1], out joinEvt)
                    && joinEvt != null)
                {
                    var isSame = joinEvt.IsEqual(playerInfo);
                    if (isSame)
                    {
                        Debug.LogFormat(
                            "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo . CheckJoinEvt OK.seat: {0}, userId:{1}",_seatID, userId);                            
                    }
                    else
                    {
                        Debug.LogErrorFormat(
                            "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo failed. CheckJoinEvt Not Equal.seat: {0}, userId:{1}",_seatID, userId);
                    }
                    validJoinEvtInList = isSame;
                }
                else
                {
                    validJoinEvtInList = false;
                    Debug.LogErrorFormat(
                        "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo ParseCheckJoinEvt failed.seat: {0}, userId:{1}",_seatID, userId);
                }
            }

            if (validLeaveEvtInList & validJoinEvtInList)
            {
                Debug.LogFormat(
                    "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo CheckEvt ok. seat:{0}, userId:{1}, EvtCnt:{2}",_seatID,userId, _apiEventList.Count);
                // Keeps only the first and last events. Example: with four events, RemoveRange(1,
                // 2) removes indices 1 and 2, leaving the leave at 0 and the join at 1. With
                // exactly two events it removes nothing.
                _apiEventList.RemoveRange(1, _apiEventList.Count - 2);
                Debug.LogFormat(
                    "SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo CheckEvt2 ok. seat:{0}, userId:{1}, EvtCnt:{2}",_seatID,userId, _apiEventList.Count);
                return;
            }
                                            
            Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessThePlayerWithDiffInfo self-restore. seat:{0}, userId:{1}, EvtCnt:{2}", _seatID, userId, _apiEventList.Count);
            // Rebuild: a leave for the current user with reason None and this seat, then a join
            // copied from the incoming info, replacing everything that was queued.
            var leaveInfo = new AKPlayerLeave();
            leaveInfo._userID = playerInfo._userID;
            leaveInfo._leaveReson = LeaveRoomResonType.None;
            leaveInfo._seatID = _seatID;

            var leaveEvent = new TmEvent();
            leaveEvent.type = "ak_player_leave";
            leaveEvent.data = leaveInfo;
                                            
            var joinInfo = new AKPlayerJoin().CopyFrom(playerInfo);
            var joinEvent = new TmEvent();
            joinEvent.type = "ak_player_join";
            joinEvent.data = joinInfo;

            _apiEventList.Clear();
            _apiEventList.Add(leaveEvent);
            _apiEventList.Add(joinEvent);
        }

        /// <summary>
        /// A different user is to take the seat, so the queue should be a leave for the shown user
        /// followed by a join for the new one. The leave check compares with the shown player's id,
        /// and the join check compares with the incoming player.
        /// </summary>
        private void _ProcessOtherPlayer(AKPlayerJoin playerInfo)
        {
            Debug.LogFormat(" SubCtrlHelper |  Animator |  _ProcessOtherPlayer entry. seatId:{0}", _seatID);

            if (_currentSeatPlayer == null)
            {
                return;
            }

            string userId = playerInfo._userID;
            string destUserId = _currentSeatPlayer._userID;
            bool validLeaveEvtInList = true;
            bool validJoinEvtInList = false;

            if (_apiEventList.Count < 2)
            {
                validLeaveEvtInList = false;
                Debug.LogErrorFormat( "SubCtrlHelper |  Animator | _ProcessOtherPlayer failed. CheckEvtList  count invalid.seat: {0}, destUserId:{1}, evtListCnt:{2}",_seatID, userId, _apiEventList.Count);
            }
            else
            {
                AKPlayerLeave leaveEvt = null;
                if (TryParseLeaveEvent(_apiEventList[0], out leaveEvt) && leaveEvt != null)
                {
                    validLeaveEvtInList = leaveEvt._userID == destUserId;
                    if (validLeaveEvtInList)
                    {
                        Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckLeaveEvt OK .seat: {0}, destUserId:{1} evtListCnt:{2}",_seatID, userId, _apiEventList.Count);                        
                    }
                    else
                    {
                        Debug.LogErrorFormat("SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckLeaveEvt UserId Not Equal.seat: {0}, destUserId:{1} evtListCnt:{2}",_seatID, userId, _apiEventList.Count);
                    }
                }
                else
                {
                    validLeaveEvtInList = false;
                    Debug.LogErrorFormat("SubCtrlHelper |  Animator | _ProcessOtherPlayer ParseLeaveEvt failed.seat: {0}, destUserId:{1} evtListCnt:{2}",_seatID, userId, _apiEventList.Count);
                }

                AKPlayerJoin joinEvt = null;
                if (TryParseJoinEvent(_apiEventList[_apiEventList.Count - 1], out joinEvt) 
                    && joinEvt != null)
                {
                    var isSame = joinEvt.IsEqual(playerInfo);
                    if (isSame)
                    {
                        Debug.LogFormat(
                            "SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckJoin-SelfEvt OK.seat: {0}, destUserId:{1} evtListCnt:{2}", _seatID, userId, _apiEventList.Count);                            
                    }
                    else
                    {
                        Debug.LogErrorFormat(
                            "SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckJoin-SelfEvt failed. Not Equal.seat: {0}, destUserId:{1} evtListCnt:{2}",_seatID, userId, _apiEventList.Count);
                    }
                    validJoinEvtInList = isSame;
                }
                else
                {
                    validJoinEvtInList = false;
                    Debug.LogErrorFormat(
                        "SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckParseJoinEvt failed.seat: {0}, destUserId:{1} evtListCnt:{2}",_seatID, userId, _apiEventList.Count);
                }
            }
                                            
            if (validLeaveEvtInList & validJoinEvtInList)
            {
                Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckEvt OK Start.seat: {0}  destUserId:{1} evtListCnt:{2}", _seatID, userId, _apiEventList.Count);
                // Same trimming as in _ProcessThePlayerWithDiffInfo: only the leave at the head
                // and the join at the tail remain.
                _apiEventList.RemoveRange(1, _apiEventList.Count - 2);
                Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessOtherPlayer CheckEvt OK End.seat: {0}  destUserId:{1} evtListCnt:{2}", _seatID, userId, _apiEventList.Count);
                
                return;
            }
                                            
            Debug.LogFormat("SubCtrlHelper |  Animator | _ProcessOtherPlayer self-restore seat: {0}  destUserId:{1} evtListCnt:{2}", _seatID, userId, _apiEventList.Count);  
            // The built leave names the shown player, not the incoming one.
            var leaveInfo = new AKPlayerLeave();
            leaveInfo._userID = destUserId;
            leaveInfo._leaveReson = LeaveRoomResonType.None;
            leaveInfo._seatID = _seatID;

            var leaveEvent = new TmEvent();
            leaveEvent.type = "ak_player_leave";
            leaveEvent.data = leaveInfo;
                                            
            var joinInfo = new AKPlayerJoin().CopyFrom(playerInfo);
            var joinEvent = new TmEvent();
            joinEvent.type = "ak_player_join";
            joinEvent.data = joinInfo;

            _apiEventList.Clear();
            _apiEventList.Add(leaveEvent);
            _apiEventList.Add(joinEvent);
        }

        /// <summary>
        /// Callback for PreWaitJoinInForGameStart. param[0] must be the AKPlayerJoin the seat
        /// should end up showing. It does nothing while a join or leave sequence is between its
        /// start and end steps. Otherwise it picks one of four rewrites by comparing the shown
        /// player with the target: none shown, equal, same user id with other details, or another
        /// user. Exceptions are logged and swallowed.
        /// </summary>
        private void _PreWaitJoinInForGameStart(object[] param)
        {
            if (param == null || param.Length < 1)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator |  _PreWaitJoinInForGameStart param invalid. seatId:{0}", _seatID);
                return;
            }

            try
            {
                AKPlayerJoin toJoinPlayer = param[0] as AKPlayerJoin;
                if (toJoinPlayer == null)
                {
                    Debug.LogErrorFormat("SubCtrlHelper |  Animator |  _PreWaitJoinInForGameStart | toJoinPlayer invalid. seatId:{0}", _seatID);
                    return;
                }

                Debug.LogFormat("SubCtrlHelper |  Animator |  _PreWaitJoinInForGameStart | start.  seatId:{0}, userId:{1}", _seatID,toJoinPlayer._userID);

                if (_AnimState != AnimState.None)
                {
                    Debug.LogErrorFormat(
                        " SubCtrlHelper |  Animator |  _PreWaitJoinInForGameStart  failed. AnimState is Not None. seat:{0} state:{1} userId:{2}",_seatID,_AnimState,toJoinPlayer._userID);
                    return;
                }
                
                if (_currentSeatPlayer == null)
                {
                    _ProcessNonePlayer(toJoinPlayer);
                    return;
                }
                    
                // IsEqual is tested before the id comparison, so an equal player never reaches the
                // same-user, different-info branch.
                if (_currentSeatPlayer.IsEqual(toJoinPlayer))
                {
                    _ProcessJustThePlayer(toJoinPlayer);
                    return;
                }
                
                if (_currentSeatPlayer._userID == toJoinPlayer._userID)
                {
                    _ProcessThePlayerWithDiffInfo(toJoinPlayer);
                    return;
                }
                
                _ProcessOtherPlayer(toJoinPlayer);                                                           
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat(
                    "SubCtrlHelper |  Animator |  _PreWaitJoinInForGameStart ex. seatId:{0}, ex:{1} ", _seatID, ex);
            }
        }

        /// <summary>
        /// Returns a wait task, not yet started, that succeeds once no sequence is running and the
        /// shown player IsEqual to playerInfo. Its timeout of 5f has a callback that only logs.
        /// Returns null for a null player.
        /// </summary>
        public CoroutineSynTask WaitPlayerJoinInForGameStart(AKPlayerJoin playerInfo)
        {
            if (playerInfo == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator |  WaitPlayerJoinInForGameStart invalid param. seatId:{0}", _seatID);
                return null;
            }
            
            Debug.LogFormat("SubCtrlHelper |  Animator |  WaitPlayerJoinInForGameStart entry. seatId:{0} userId:{1} avatarID:{2} modelID:{3} ",_seatID,playerInfo._userID,playerInfo._userSkinID,playerInfo._userModelID); 
            string userId = playerInfo._userID;
            var task = CoroutineWaitStateTask.Create();
            task.SetStateCallback(param =>
            {
                // The state must also be None, because PlayerJoinIn sets the shown player in its
                // start step, before the animation has ended.
                bool joinDone = _AnimState == AnimState.None && _currentSeatPlayer != null && _currentSeatPlayer.IsEqual(playerInfo) ;
                if (joinDone)
                {
                    Debug.LogFormat("SubCtrlHelper |  Animator |  WaitPlayerJoinInForGameStart succeed. seatId:{0} userId:{1}", _seatID, userId);
                }

                return joinDone;
            }, null).WaitTimeout(5f).SetTimeoutCallback(
                (param, time) =>
                {
                    Debug.LogErrorFormat(
                        "SubCtrlHelper |  Animator |  WaitPlayerJoinInForGameStart  WaitAnimation timeout. seatId:{0}, userId:{1}", _seatID, userId);
                }, null);
            return task;
        }
        #endregion

        #region delegates

        /// <summary>
        /// Registered for ak_player_join. It returns null for a null event or for data that is not
        /// an AKPlayerJoin, which leaves Trigger's sequence with a null task before its removal
        /// step.
        /// </summary>
        private CoroutineSynTask OnPlayerJoinIn(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("SubCtrlHelper |  Animator | OnPlayerJoinIn failed. evt param is null. ");
                return null;
            }
            
            var joinInfo = evt.data as AKPlayerJoin;
            if (joinInfo == null)
            {
                Debug.LogError("SubCtrlHelper |  Animator | OnPlayerJoinIn failed. joinInfo is null. ");
                return null;
            }
            
            Debug.LogFormat("SubCtrlHelper |  Animator | OnPlayerJoinIn. seat:{0} api:{1} userId:{2} ",_seatID,evt.type as string,joinInfo._userID);
            return PlayerJoinIn(joinInfo);
        }

        /// <summary>
        /// Registered for ak_player_leave, with the same null handling as OnPlayerJoinIn but
        /// requiring AKPlayerLeave data.
        /// </summary>
        private CoroutineSynTask OnPlayerLeave(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("SubCtrlHelper |  Animator | OnPlayerLeave failed. evt  is null. ");
                return null;
            }

            var leaveInfo = evt.data as AKPlayerLeave;
            if (leaveInfo == null)
            {
                Debug.LogError("SubCtrlHelper |  Animator | OnPlayerLeave failed. leaveInfo is null. ");
                return null;
            }
            
            Debug.LogFormat("SubCtrlHelper |  Animator | OnPlayerLeave. seatId:{0} api:{1} userId:{2}",_seatID,evt.type as string,leaveInfo._userID);
            return PlayerLeave(leaveInfo);
        }
        #endregion delegates
        
        /// <summary>
        /// Builds a three-step sequence: the start step sets the shown player and the JoinIn state,
        /// the optional animation runs, and the end step sets the state back to None. The animation
        /// delegate is called now, at build time; only the steps and its returned task are
        /// deferred. The start step returns 0f and the end step 1f.
        /// </summary>
        public CoroutineSynTask PlayerJoinIn(AKPlayerJoin joinInfo)
        {
            if (joinInfo == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | PlayerJoinIn failed. joinInfo param is null. seatId:{0}", _seatID);
                return null;
            }

            try
            {

                CoroutineCustomTask logStart =
                    CoroutineCustomTask.Create().SetTargetCallback(param =>
                    {
                        Debug.LogFormat(
                            "SubCtrlHelper |  Animator | PlayerJoinIn start. seat:{0} userId:{1} time:{2}",
                            _seatID, joinInfo._userID, Time.realtimeSinceStartup);
                        // Set at the start rather than the end, so the shown player already names
                        // the joiner while the animation plays. When reached through Trigger, this
                        // is the queued event's own data object.
                        _currentSeatPlayer = joinInfo;
                        _AnimState = AnimState.JoinIn;
                        return 0f;
                    }, null);
            
                CoroutineSynTask animTask = null;
                if (_JoinInAnimDelegate != null)
                {
                    Debug.LogFormat("SubCtrlHelper |  Animator | PlayerJoinIn play animation. seat:{0} userId:{1} time:{2}", _seatID,joinInfo._userID, Time.realtimeSinceStartup);
                    animTask = _JoinInAnimDelegate.Invoke(joinInfo);
                }

                var logEnd = CoroutineCustomTask.Create().SetTargetCallback((param) =>
                {
                    Debug.LogFormat("SubCtrlHelper |  Animator | PlayerJoinIn end. seat:{0} userId:{1} time:{2}",_seatID,joinInfo._userID,Time.realtimeSinceStartup);
                    _AnimState = AnimState.None;
                    return 1f;
                }, null);
            
                var task = MultiSequenceSyncTask.Create();
                task.Append(logStart)
                    .Append(animTask)
                    .Append(logEnd);
                return task;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | PlayerJoinIn ex. seatId:{0} ex{1}", _seatID, ex);
                return null;
            }
        }
        
        /// <summary>
        /// Mirrors PlayerJoinIn, except that the shown player stays set through the animation and
        /// is cleared only in the end step.
        /// </summary>
        public CoroutineSynTask PlayerLeave(AKPlayerLeave leaveInfo)
        {
            if (leaveInfo == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | PlayerLeave failed. leaveInfo param is null. seatId:{0}", _seatID);
                return null;
            }
                 
             
            var logStart = CoroutineCustomTask.Create().SetTargetCallback(param =>
            {
                Debug.LogFormat("SubCtrlHelper |  Animator | PlayerLeave start. seat:{0} userId:{1} time:{2}",_seatID,leaveInfo._userID,Time.realtimeSinceStartup);
                _AnimState = AnimState.Leave;
                return 0f;
            }, null);
            
            CoroutineSynTask animTask = null;
            if (_LeaveAnimDelegate != null)
            {
                Debug.LogFormat("SubCtrlHelper |  Animator | PlayerLeave play animation. seat:{0} userId:{1} time:{2}", _seatID,leaveInfo._userID, Time.realtimeSinceStartup);
                animTask = _LeaveAnimDelegate.Invoke(leaveInfo);
            }
                    
            var logEnd = CoroutineCustomTask.Create().SetTargetCallback((param) =>
            {
                Debug.LogFormat("SubCtrlHelper |  Animator | PlayerLeave end. seat:{0} userId:{1} time:{2}",_seatID,leaveInfo._userID,Time.realtimeSinceStartup);
                _currentSeatPlayer = null;
                _AnimState = AnimState.None;
                return 1f;
            }, null);
                    
            var task = MultiSequenceSyncTask.Create();
            task.Append(logStart)
                .Append(animTask)
                .Append(logEnd);
            return task;
        }
        
        /// <summary>
        /// Supplies the animation task for a join or leave. It receives the AKPlayerJoin or
        /// AKPlayerLeave passed to PlayerJoinIn or PlayerLeave.
        /// </summary>
        public delegate CoroutineSynTask AnimationDelegate(ApiParameter param);
        
        /// <summary>
        /// Applies new base info to the shown player and to every queued join for the same user id,
        /// so joins still waiting in the queue play with current data.
        /// </summary>
        public void UpdateUserBaseInfo(OtherBaseInfo baseInfo)
        {
            if (baseInfo == null)
            {
                Debug.LogError("SubCtrlHelper |  Animator | UpdateBaseInfo invalid param.");
                return;
            }

            string userId = baseInfo._userID;
            if (_currentSeatPlayer != null
                && _currentSeatPlayer._userID == userId)
            {
                Debug.LogFormat("SubCtrlHelper |  Animator | UpdateBaseInfo CurrentSeatedPlayer seatId:{0} userId:{1}", _seatID, userId);
                _currentSeatPlayer.SyncFrom(baseInfo);
            }
        
            if (_apiEventList == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | UpdateBaseInfo failed.  EventList null. seatId:{0}",_seatID);
                return;
            }

            foreach (var evt in _apiEventList)
            {
                if (evt != null)
                {
                    AKPlayerJoin joinEvt = null;
                    if (TryParseJoinEvent(evt, out joinEvt) && joinEvt != null && joinEvt._userID == userId)
                    {
                        Debug.LogFormat("SubCtrlHelper |  Animator | UpdateBaseInfo EvtList seatId:{0} userId:{1}", _seatID, userId);
                        joinEvt.SyncFrom(baseInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Applies model changes to the shown player and to queued joins. The break means the shown
        /// player gets only the first entry that matches its id, while each queued join gets every
        /// matching entry in list order. With two entries for one user, the shown player receives
        /// the first, and a queued join receives both, one after the other.
        /// </summary>
        public void UpdateUserModelInfo(List<AKNeedChangeRoleInfo> roleInfos)
        {
            if (roleInfos == null)
            {
                Debug.LogError("SubCtrlHelper |  Animator | UpdateModelInfo invalid param.");
                return;
            }
        
            if (_currentSeatPlayer != null)
            {
                foreach (var roleInfo in roleInfos)
                {
                    if (roleInfo != null)
                    {
                        string userId = roleInfo._userID;
                        if (_currentSeatPlayer._userID == userId)
                        {
                            Debug.LogFormat("SubCtrlHelper |  Animator | UpdateModelInfo CurrentSeatedPlayer seatId:{0} userId:{1}", _seatID, userId);
                            _currentSeatPlayer.SyncFrom(roleInfo);
                            break;
                        }    
                    }        
                }
            }        
        
            if (_apiEventList == null)
            {
                Debug.LogErrorFormat("SubCtrlHelper |  Animator | UpdateModelInfo failed.  EventList null. seatId:{0}",_seatID);
                return;
            }

            if (_apiEventList.Count <= 0)
            {
                return;
            }
            foreach (var roleInfo in roleInfos)
            {
                if (roleInfo != null)
                {
                    string userId = roleInfo._userID;
                    foreach (var evt in _apiEventList)
                    {
                        if (evt != null)
                        {
                            AKPlayerJoin joinEvt = null;
                            if (TryParseJoinEvent(evt, out joinEvt) && joinEvt != null && joinEvt._userID == userId)
                            {
                                Debug.LogFormat("SubCtrlHelper |  Animator | UpdateModelInfo EvtList seatId:{0} userId:{1}", _seatID, userId);
                                joinEvt.SyncFrom(roleInfo);
                            }
                        }
                    }    
                }        
            }
        }
    }
}
