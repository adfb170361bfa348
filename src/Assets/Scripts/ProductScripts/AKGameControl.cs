/*
 * Drives one card-game table scene: it turns socket messages and UI dispatcher events into table
 * animations, model updates and HTTP requests. Most socket game events are copied into
 * _apiGameEvent by OnApiGameEvent; the GameRunning coroutine takes them off one at a time, looks
 * up a handler by event type in _apiDelegate, and yields the CoroutineSynTask the handler returns
 * before taking the next one. Until an ak_game_sync arrives, _isGameSynced stays false and most
 * table handlers drop their events; per-game events are also dropped unless their game ID equals
 * m_CurrentGameID. Player actions, leaving, refreshing and changing rooms go out as API calls
 * built with ApiPackage. A successful room change stores the new room info in PlayerPrefs and then
 * runs ApplyRefreshRoom, which clears the queue and sync state and asks the server to push the
 * table again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

using VELLAVO;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using DG.Tweening;

namespace VELLAVO.Views
{
    /// <summary>
    /// Mediator for the table view. It relies on inherited members it does not define, such as
    /// dispatcher, WWWApiCall, NetFailedHandle and the CreateSequenceTask and CreateCustomTask
    /// factories, and it overrides OnRegister, OnRemove, UpdateListener and OnApplicationPause.
    /// </summary>
    public class AKGameControl : NetworkMediator
    {
        /// <summary>
        /// Pending game events in arrival order. OnApiGameEvent and OnGameWaitSynTask fill it, only
        /// GameRunning drains it, and ApplyRefreshRoom clears it so events left over from an
        /// earlier room or connection are never handled.
        /// </summary>
        protected Queue<IEvent> _apiGameEvent = new Queue<IEvent>();
        /// <summary>
        /// Maps an event type string to its handler. Each key must match the type text of the
        /// queued event exactly; an event whose type has no entry, or maps to null, is logged by
        /// GameRunning and skipped.
        /// </summary>
        protected Dictionary<string, ApiDelegate> _apiDelegate = new Dictionary<string, ApiDelegate>();
        /// <summary>
        /// A handler returns the task GameRunning yields before it handles the next event, or null
        /// when there is nothing to wait for.
        /// </summary>
        public delegate CoroutineSynTask ApiDelegate(IEvent evt);

        /// <summary>
        /// Current room. It is loaded from PlayerPrefs in OnRegister and replaced in
        /// ChangeRoomCallBack. Its _roomID is the route for every game.direct request and the
        /// filter that join and leave events are checked against.
        /// </summary>
        protected AKRoomInfo m_RoomInfo = new AKRoomInfo();
        /// <summary>
        /// ID of the game now in progress, or empty between games. Per-game handlers compare
        /// incoming IDs with it. It is set by ak_game_sync and by the ak_game_start task, and
        /// emptied by ak_game_over and ApplyRefreshRoom.
        /// </summary>
        protected string m_CurrentGameID = "";
        /// <summary>
        /// Last status received through SetCurrentGameStatus. That method also maps the status onto
        /// AKGameModel.GameState.
        /// </summary>
        protected GameStatus m_GameStatus = GameStatus.GAME_UNREADY;
        /// <summary>
        /// Handle of the running GameRunning coroutine. StartGameRunning stops the old one before
        /// it starts a new one, so at most one loop drains the queue.
        /// </summary>
        protected Coroutine _gameCoroutine;
        /// <summary>
        /// Delayed hide of the loading screen, started after a refresh request succeeds.
        /// OnApiGameSync stops it when the sync arrives first.
        /// </summary>
        private Coroutine _hideLoading;
        /// <summary>
        /// Helper added as a component the first time InitGameSubCtrlHelper runs. Join and leave
        /// events are pushed to it per seat, and it calls back ShowPlayerJoinIn and
        /// ShowPlayerLeave.
        /// </summary>
        protected AKGameSubControlHelper _subCtrlHelper;
        /// <summary>
        /// False until an ak_game_sync has been handled, and set false again by every
        /// ApplyRefreshRoom. Almost every table handler returns null while it is false, so events
        /// that arrive before the sync have no effect.
        /// </summary>
        protected bool _isGameSynced = false;
        /// <summary>
        /// View of the table, supplied by injection. Handlers build their animation tasks from it,
        /// and several of them check it for null first.
        /// </summary>
        [Inject]
        public AKGameDesk m_GameDesk { get; set; }
        /// <summary>
        /// The server sends status values in which GAME_WAIT_MASK is combined by OR with one of the
        /// other members. SetCurrentGameStatus only recognises those combined values.
        /// </summary>
        public enum GameStatus
        {
            GAME_WAIT_MASK = 0x10000000,         //等待
            GAME_UNREADY      = 1,          //未就绪
            GAME_WAITING_START    = 2,      //等待开始
            GAME_DEAL_CARD     = 4,         //发牌
            GAME_ACTIVE_ROUND1    = 8,      //下注轮
            GAME_ACTIVE_ROUND2     =16,     //下注轮
            GAME_OVER     = 32,             //结算
        }

        public enum ReqState
        {
            None,
            Failed,
            Success
        }

        /// <summary>
        /// Timeout in seconds for the draw, follow, compare, discard and trustee-off requests. It
        /// is shorter than the 5-second timeout most other calls use.
        /// </summary>
        private float _playCardTimeOut = 2.0f;

        /// <summary>
        /// Gate for the CheckSocketMsg watchdog. It is set by a player join and by a successful
        /// stay-room call, and cleared when the watchdog fires or an empty-desk notice arrives.
        /// </summary>
        private bool _checkRoom = true;
        /// <summary>
        /// Set by OnApiGameEvent for every queued socket event. CheckSocketMsg clears it at the
        /// start of each 15-second window and checks it at the end.
        /// </summary>
        private bool _hasSocketMsg = true;

        /// <summary>
        /// Set when this user is removed for lacking chips. While it is set, resuming the app and
        /// reconnecting show no loading screen, and a reconnect does not refresh the room. Only
        /// PurchasedToMatchRoom clears it.
        /// </summary>
        private bool _isChipNoEnoughState = false;

        /// <summary>
        /// GetTimeStamp reading taken when the app is paused.
        /// </summary>
        private float _appUnFocusTime = 0.0f;
        /// <summary>
        /// Time between pause and resume, measured with two GetTimeStamp readings. ApplyRefreshRoom
        /// compares it with _appFocusLimit. It starts at 0, so the first refresh after scene entry
        /// counts as within the limit.
        /// </summary>
        private float _appFocusInterval = 0.0f;
        /// <summary>
        /// Longest pause, in GetTimeStamp units, after which a refresh that gets code 903 still
        /// retries with play-now instead of returning to the lobby.
        /// </summary>
        private float _appFocusLimit = 300.0f;

        // Use this for initialization
        public override void OnRegister() {
            base.OnRegister();

            try
            {
                // Reads the same key that ChangeRoomCallBack writes, so the room joined last is
                // restored when the scene loads. The default is an empty string.
                string pJoinRoomInfoData = PlayerPrefs.GetString("##JoinRoomInfo", "");
                // If the stored text does not deserialize to a JSON object, the cast gives null
                // and FromDictionary receives null.
                System.Collections.IDictionary joinRoomInfoDic = MiniJSON.Json.Deserialize(pJoinRoomInfoData) as System.Collections.IDictionary;
                // A false result is only logged. Init still runs with whatever m_RoomInfo holds.
                if (!m_RoomInfo.FromDictionary(joinRoomInfoDic))
                {
                    Debug.LogErrorFormat("invalid room info:{0}", pJoinRoomInfoData);
                }
                // Skipped whenever an earlier step throws, because the catch below logs the
                // exception and carries on with registration.
                m_GameDesk.Init(m_RoomInfo);
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("invalid room info:{0}", ex.ToString());
            }
           
            // Together with OnGameWaitSynTask, this lets other code queue its own CoroutineSynTask
            // as the data of a GameWaitSynTask event. That task is then waited on in order with
            // the server events around it.
            _apiDelegate["GameWaitSynTask"] = OnGameWaitSynTask_i;

            // Every key below must equal a socket event name that UpdateListener routes into the
            // queue. Otherwise the event is either never queued, or queued and then logged as
            // having no delegate.
            _apiDelegate["ak_wait_player_join"] = OnApiWaitPlayerJoin;
            _apiDelegate["ak_player_join"] = OnApiPlayerJoin;
            _apiDelegate["ak_player_leave"] = OnApiPlayerLeave;

            _apiDelegate["ak_game_start"] = OnApiGameStart;
            _apiDelegate["ak_deal_hand"] = OnApiDealHand;
            _apiDelegate["ak_active_player"] = OnApiActivePlayer;
            _apiDelegate["ak_player_draw"] = OnApiPlayerDraw;
            _apiDelegate["ak_player_follow"] = OnApiPlayerFollow;
            _apiDelegate["ak_player_discard"] = OnApiPlayerDiscard;
            _apiDelegate["ak_special_account"] = OnApiSpecialAccount;
            _apiDelegate["ak_compare_account"] = OnApiCompareAccount;
            _apiDelegate["ak_follow_account"] = OnApiFollowAccount;
            _apiDelegate["ak_knock_account"] = OnApiKnockAccount;
            _apiDelegate["ak_showdown_account"] = OnApiShowdownAccount;

            _apiDelegate["ak_notify_wait_start"] = OnApiNotifyWaitStart;
            _apiDelegate["ak_game_over"] = OnApiGameOver;
            _apiDelegate["ak_game_sync"] = OnApiGameSync;
            _apiDelegate["notify_add_box"] = OnNotifyAddChest;

            _apiDelegate["ak_skill_desc"] = OnApiRefreshSkillDesc;
            _apiDelegate["ak_change_role"] = OnApiChangeRoleNotify;
            _apiDelegate["ak_empty_desk"] = OnApiEmptyDeskNotify;
            // Notice that an empty-desk match is over. Its handler switches rooms through
            // ChangeRoomCallBack.
            _apiDelegate["ak_change_room_can_start"] = OnApiOverEmptyDeskMatch;

            _apiDelegate["level_up"] = OnApiSelfLevelUp;
            _apiDelegate["bankrupt_reward"] = OnApiBankruptReward;

            // The loop is started before any request, so events can be queued at once.
            // ApplyRefreshRoom restarts it again later.
            StartGameRunning();

            // Must run before any join, leave or sync event is handled, because those handlers
            // hand work to _subCtrlHelper.
            InitGameSubCtrlHelper();

            // When a reconnect is pending, only the socket is opened here; OnConnectSuccess then
            // runs the refresh. Otherwise the room is refreshed at once.
            if (NetReconnectState.IsRetryConnecting) {
                SocketManger.Instance().OpenChannel();
            } else {
                ApplyRefreshRoom();
            }
            
            // The loading screen stays up until OnApiGameSync hides it, or until a request failure
            // or the 15-second fallback in delayHideScenceLoading does.
            dispatcher.Dispatch("ShowSceneLoading");
        }
        /// <summary>
        /// Single consumer of the event queue. It runs handlers one at a time in arrival order, and
        /// only after the previous handler's task has been yielded.
        /// </summary>
        protected IEnumerator GameRunning()
        {
            // Waits one frame before the first poll.
            yield return null;
            while (true) {
                // With an empty queue the loop checks again each frame by yielding null.
                if (_apiGameEvent.Count == 0) {
                    yield return null;
                } else {
                    CoroutineSynTask task = null;
                    IEvent evt = null;
                    string eventName = string.Empty;
                    try
                    {
                        evt = _apiGameEvent.Dequeue();
                        // evt.type is formatted to a string so it can be used as a key into
                        // _apiDelegate.
                        eventName = string.Format("{0}", evt.type);
                        ApiDelegate dele = null;
                        // A key that is present but mapped to null is treated like a missing key.
                        if (_apiDelegate.TryGetValue(eventName, out dele) && dele != null)
                        {
                            task = dele(evt);
                        }
                        else
                        {
                            Debug.LogErrorFormat("GameRunning failed. Have no delegate for event:{0}", eventName);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Debug.LogErrorFormat("GameRunning failed. apiName:{0} ex:{1}", eventName, ex);
                        task = null;
                    }

                    // A null task, from an ignored event or a failed handler, is a plain one-frame
                    // wait in a Unity coroutine.
                    yield return task;
                    
                    if (evt != null)
                    {
                        // pool
                        evt.type = null;
                        evt.data = null;
                        evt.target = null;
                    }
                    evt = null;
                }
            }
        }

        /// <summary>
        /// Teardown: the countdown and helper are stopped first, then popups, then base removal,
        /// and the shared game model is cleared last.
        /// </summary>
        public override void OnRemove()
        {
            if (m_GameDesk != null)
            {
                // Stops the empty-table match countdown so it cannot fire after the mediator is
                // gone.
                m_GameDesk.StopEmptyTableMatchCountDown();
            }
            if (null != _subCtrlHelper)
            {
                _subCtrlHelper.OnRemove();
            }
            RoomPopUpManager.Instance().Stop();
            
            base.OnRemove();
            // The handles are only dropped here. The coroutines are not stopped explicitly in this
            // method.
            _gameCoroutine = null;
            _hideLoading = null;

            // AKGameModel is a shared instance, so clearing it keeps a later table scene from
            // seeing this table's players.
            AKGameModel.Instance.ClearModel();
        }

        /// <summary>
        /// Called with true to subscribe and false to unsubscribe, so every subscription listed
        /// here is undone by the same list.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // dispatcher
            dispatcher.UpdateListener(toAdd, "LogOut", OnExitToLogin);
            // Sent after a purchase. It only acts while _isChipNoEnoughState is set.
            dispatcher.UpdateListener(toAdd, "RoomAkPlayNow", PurchasedToMatchRoom);
            dispatcher.UpdateListener(toAdd, "RetryConnectRoom", OnRetryConnectRoom);
            // Lets other code queue a task of its own to run in order with the server events.
            dispatcher.UpdateListener(toAdd, "GameWaitSynTask", OnGameWaitSynTask);

            dispatcher.UpdateListener(toAdd, "AKMenuChangeRoom", OnMenuChangeRoom);
            dispatcher.UpdateListener(toAdd, "ApplyChangeRoomWithBlind", OnApplyChangeRoomWithBlind);
            dispatcher.UpdateListener(toAdd, "ApplyActRedPointCount", OnApplyActRedPointCount);
            dispatcher.UpdateListener(toAdd, "ApplyLeave", OnApplyLeave);

            dispatcher.UpdateListener(toAdd, "CancelFollow", OnCancelFollow);
            dispatcher.UpdateListener(toAdd, "PlayerModelOnClicked", OnPlayerModelClicked);
            dispatcher.UpdateListener(toAdd, "RefreshOtherUserModelInfo", OnRefreshOtherUserModelInfo);
            dispatcher.UpdateListener(toAdd, "RefreshOtherCoinsInfo", OnRefreshOtherCoinsInfo);

            dispatcher.UpdateListener(toAdd, "ApplyDrawCard", OnApplyDrawCard);
            dispatcher.UpdateListener(toAdd, "ApplyFollowCard", OnApplyFollowCard);
            dispatcher.UpdateListener(toAdd, "ApplyCompareCard", OnApplyCompareCard);
            dispatcher.UpdateListener(toAdd, "ApplyDiscardCard", OnApplyDiscardCard);
            dispatcher.UpdateListener(toAdd, "ApplyTrusteeOff", OnApplyTrusteeOff);

            // Empty-desk buttons: play now, and match at a chosen blind.
            dispatcher.UpdateListener(toAdd, "RequestEmptyDeskPlayNow", OnRequestEmptyDeskPlayNow);
            dispatcher.UpdateListener(toAdd, "RequestEmptyDeskMatchGame", OnRequestEmptyDeskMatchGame);
            dispatcher.UpdateListener(toAdd, "RequestMatchApply", OnRequestMatchApply);//服务推送自动开局

            dispatcher.UpdateListener(toAdd, "ShowAKEmptyDeskTips", OnShowAKEmptyDeskTips);
            dispatcher.UpdateListener(toAdd, "HideAKEmptyDeskTips", OnHideAKEmptyDeskTips);
            
            //socket
            SocketManger.Instance().UpdateListener(toAdd, "ConnectionSuccess", OnConnectSuccess);

            // These socket events go through OnApiGameEvent, which only queues them. The socket
            // event name is therefore also the _apiDelegate key that picks the handler.
            SocketManger.Instance().UpdateListener(toAdd, "ak_game_sync", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_game_start", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_notify_wait_start", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_game_over", OnApiGameEvent);

            SocketManger.Instance().UpdateListener(toAdd, "ak_wait_player_join", OnApiGameEvent);
            // Player join has its own listener. It queues the event like the others and also
            // starts loading the head image as soon as the message is received.
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_join", OnApiPlayerJoinEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_leave", OnApiGameEvent);

            SocketManger.Instance().UpdateListener(toAdd, "ak_deal_hand", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_draw", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_follow", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_discard", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_special_account", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_compare_account", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_follow_account", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_knock_account", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_showdown_account", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_active_player", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "notify_add_box", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_skill_desc", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "ak_change_role", OnApiGameEvent);
            // The trustee on/off events are not queued. They are handled as soon as they arrive,
            // so they can appear ahead of animations still waiting in the queue.
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_trusteed_off", OnApiPlayerTrusteeOff);
            SocketManger.Instance().UpdateListener(toAdd, "ak_player_trusteed_on", OnApiPlayerTrusteeOn);

            SocketManger.Instance().UpdateListener(toAdd, "level_up", OnApiGameEvent);
            SocketManger.Instance().UpdateListener(toAdd, "bankrupt_reward", OnApiGameEvent);

            // Coin changes, activity hints and delivered orders are also handled at once, outside
            // the queue.
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "room_activity_hint", OnRoomActivityHint);

            SocketManger.Instance().UpdateListener(toAdd, "ak_empty_desk", OnApiGameEvent);//空桌通知
            SocketManger.Instance().UpdateListener(toAdd, "ak_change_room_can_start", OnApiGameEvent);//结束空桌配桌

            SocketManger.Instance().UpdateListener(toAdd, "order_deliver_sucess", OnPayOrderDeliverSuccess);
        }

        /// <summary>
        /// When the flag is true, the time is recorded, the socket is closed and a reconnect is
        /// marked pending. When it is false, the pause length is measured and the socket is
        /// reopened, which leads to OnConnectSuccess and a room refresh.
        /// </summary>
        protected override void OnApplicationPause(bool hasFocus)
        {
            base.OnApplicationPause(hasFocus);
            if (hasFocus) {
                // Start time used to compute _appFocusInterval on resume.
                _appUnFocusTime = FormatUtil.GetTimeStamp();
                SocketManger.Instance().CloseChannel();
                // Marks a reconnect as pending, the same flag OnRegister checks to decide between
                // opening the socket and refreshing directly.
                NetReconnectState.IsRetryConnecting = true;
            }else{
                // Example: a pause at 1000 and a resume at 1250 give 250, which is within the
                // limit of 300, so a 903 refresh result then tries play-now.
                _appFocusInterval = FormatUtil.GetTimeStamp() - _appUnFocusTime;

                if (m_RoomInfo != null) {
                    // In the not-enough-chips state the confirm window stays visible, so no
                    // loading screen is shown on top of it.
                    if (!_isChipNoEnoughState)
                    {
                        dispatcher.Dispatch("ShowSceneLoading");
                    }
                    SocketManger.Instance().OpenChannel();
                }else{
                    Debug.LogError("RoomInfo is null");
                }
            }
        }

        /// <summary>
        /// Only reopens the socket. The refresh follows from OnConnectSuccess.
        /// </summary>
        protected void OnRetryConnectRoom() {
            SocketManger.Instance().OpenChannel();
        }

        /// <summary>
        /// Closes the socket before logging out, so no table events arrive after the account is
        /// cleared, then loads the Login scene.
        /// </summary>
        protected void OnExitToLogin() {
            SocketManger.Instance().CloseChannel();
            NetReconnectState.IsRetryConnecting = true;

            AccountManager.Instance().OnUserLogout();
            SceneLoadingManager.Instance().LoadScene("Login");
        }

        /// <summary>
        /// Puts the event into the game queue as a new TmEvent. GameRunning clears the fields of
        /// each event it has handled, and working on a copy leaves the dispatcher's own event
        /// object untouched.
        /// </summary>
        protected void OnGameWaitSynTask(IEvent evt)
        {
            IEvent newEvent = new TmEvent();
            newEvent.type = evt.type;
            newEvent.data = evt.data;
            newEvent.target = evt.target;
            _apiGameEvent.Enqueue(newEvent);
        }

        //----------------------net api message------------------------
        protected CoroutineSynTask OnApiWaitPlayerJoin(IEvent evt)
        {
            // Answers the wait notice with a stay-room request and gives GameRunning nothing to
            // wait on.
            ApiApplyStayRoom();
            return null;
        }
        protected CoroutineSynTask OnGameWaitSynTask_i(IEvent evt)
        {
            // When the data is not a CoroutineSynTask the cast gives null, and the event costs
            // only one frame in the queue.
            return evt.data as CoroutineSynTask;
        }
        /// <summary>
        /// Rebuilds the whole table from a full snapshot. It marks the table as synced, hides
        /// loading, seeds the random generator from the game ID, updates the model and the user's
        /// own seat, then returns the desk's sync task followed by the helper's seat reset.
        /// </summary>
        protected CoroutineSynTask OnApiGameSync(IEvent evt)
        {
            Debug.Log("OnApiGameSync");
            AKGameSync gameSync = evt.data as AKGameSync;
            if (gameSync == null) {
                Debug.LogError("AKGameControl.OnApiGameSync, gameSync is null !");
                return null;
            }
            // From this point the per-event handlers stop discarding what they receive.
            _isGameSynced = true;
            FlowControlManager.Instance()._HasGoToTable = true;
            dispatcher.Dispatch("HideSceneLoading");
            if (_hideLoading != null)
            {
                // The sync arrived before the 15-second fallback fired, so the fallback is
                // cancelled and StartManualConnect is not dispatched.
                StopCoroutine(_hideLoading);
                _hideLoading = null;
            }
            // Clears the cached other-user info through OnRefreshOtherUserModelInfo, so it is not
            // reused across syncs.
            dispatcher.Dispatch("RefreshOtherUserModelInfo");

            foreach (var player in gameSync._playerSeated)
            {
                if (player == null)
                {
                    continue;
                }

                LocalImageLoader.GetInstance().PreLoadImage(player._userImage, EM_LocalLoaderType.HeadImg);
            }

            // The ID may be empty between games. In that case the seed is left unchanged, and
            // per-game events are dropped until ak_game_start sets an ID.
            m_CurrentGameID = gameSync._gameID;
            if (!string.IsNullOrEmpty(m_CurrentGameID))
            {
                try
                {
                    // The seed is the first six characters read as an integer; a game ID of
                    // "123456789" seeds 123456. An ID shorter than six characters, or one that
                    // does not start with six digits, throws, and the exception is caught below.
                    UnityEngine.Random.InitState(int.Parse(m_CurrentGameID.Substring(0, 6)));
                }
                catch (System.Exception ex)
                {
                    Debug.LogWarningFormat("invalid gameID.", ex.ToString());
                }
            }
            // The raw number is cast to GameStatus. Values outside the combined cases fall to
            // WaitStart in SetCurrentGameStatus.
            SetCurrentGameStatus((GameStatus)gameSync._currentGameStatus);

            // The sync state and random seed are already set even when no desk is available, but
            // nothing is drawn.
            if (null == m_GameDesk)
            {
                return null;
            }

            //game sync
            AKGameModel.Instance.UpdateSeatedPlayer(gameSync._playerSeated, true);

            //find my self
            AKGameModel.Instance._mySelfSeatId = 0;
            for (int i = 0; gameSync._playerSeated != null && i < gameSync._playerSeated.Count; i++)
            {
                if (gameSync._playerSeated[i]._userID == UserInfoManager.Instance()._selfBaseInfo._userID)
                {
                    AKGameModel.Instance._mySelfSeatId = gameSync._playerSeated[i]._seatID;
                    break;
                }
            }

            // The task is built now, so the desk receives the snapshot before the helper resets
            // its seats.
            var taskGameDesk = m_GameDesk.ShowGameSync(gameSync);

            CoroutineSynTask taskSubCtrlHelper = null;
            if (null != _subCtrlHelper)
            {
                // Converts each seated player into a join record, because the helper resets its
                // seats from join records together with the model's join/leave list.
                List<AKPlayerJoin> seatedPlayer = new List<AKPlayerJoin>();
                for(int i = 0; i < gameSync._playerSeated.Count; i++)
                {
                    AKPlayerJoin joinPlayer = new AKPlayerJoin().SyncFrom(gameSync._playerSeated[i]);
                    seatedPlayer.Add(joinPlayer);
                }
                taskSubCtrlHelper = _subCtrlHelper.ResetSeatsInfo(seatedPlayer,AKGameModel.Instance._joinLeaveInfoList);
            }

            // The desk's sync animation runs first and the seat reset second.
            var syncTask = CreateSequenceTask();
            syncTask.Append(taskGameDesk)
                .Append(taskSubCtrlHelper);
            return syncTask;
        }

        /// <summary>
        /// Handles a player leaving this room. The model is updated at once; for other players the
        /// desk animation is followed by a task that hands a copy of the leave to the helper. When
        /// the user who left is this user, a not-enough-chips confirm window is shown, or the lobby
        /// is loaded for any other reason.
        /// </summary>
        protected CoroutineSynTask OnApiPlayerLeave(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            
            AKPlayerLeave playerLeave = evt.data as AKPlayerLeave;
            if (playerLeave == null)
            {
                Debug.LogError("AKGameControl.OnApiPlayerLeave, playerLeave is null !");
                return null;
            }
            // Leave events for a different room are ignored, which matters right after a room
            // change.
            if (!playerLeave._roomID.Equals(m_RoomInfo._roomID))
            {
                return null;
            }
            // The model is updated before the self check, so this user's own entry is removed in
            // every case.
            AKGameModel.Instance.RemoveSeatedPlayer(playerLeave._userID);

            if (playerLeave._userID == UserInfoManager.Instance()._userId)
            {
                //自己被踢出
                if (playerLeave._leaveReson == LeaveRoomResonType.ChipnNotEnough)
                {
                    //需要弹出少币提示框
                    string formattedChip = FormatUtil.GetFormatSize(m_RoomInfo._roomCarryMin.ToString());
                    string content = string.Format(LocalizationManager.Instance().GetLocalizationText("RoomChipsNotEnoughTips"), formattedChip);
                    // Both close and cancel call OnApplyLeave, which ends in the lobby. OK
                    // dispatches AKShowRoomShop, and a later RoomAkPlayNow event leads to
                    // PurchasedToMatchRoom.
                    dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                        .Content(content)
                        .ShowBlackBg(true)
                        .ShowClose(false)
                        .ShowGirl(true)
                        .ShowTwoBtn(true)
                        .CloseCallBack(this.OnApplyLeave)
                        .CancelText(LocalizationManager.Instance().GetLocalizationText("BackToHall"))
                        .CancelCallBack(this.OnApplyLeave, true)
                        .OKText(LocalizationManager.Instance().GetLocalizationText("BuyChips"))
                        .OKEvent("AKShowRoomShop", true));
                    // Hides the trustee mask so it does not cover the confirm window.
                    dispatcher.Dispatch(TrusteeMaskEvent.ShowMask, false);
                    // From here on, resume and reconnect skip the loading screen and refresh until
                    // a purchase clears this flag.
                    _isChipNoEnoughState = true;
                }
                else
                {
                    UserInfoManager.Instance()._lastGameLeaveRoomResonType = playerLeave._leaveReson;
                    // The reason is stored before the Lobby scene loads, so it can be read after
                    // the scene change.
                    SceneLoadingManager.Instance().LoadScene("Lobby");
                }
                return null;
            }

            if (null == m_GameDesk)
            {
                return null;
            }

            var task = m_GameDesk.UpdatePlayerLeaveInfo(playerLeave._userID);

            // The callback runs only when the sequence reaches it, after the desk's leave task.
            // The helper receives a fresh copy of the leave record, kept apart from the object in
            // evt.data.
            var subCtrlTask = CreateCustomTask();
            subCtrlTask.SetTargetCallback((object param) => {
                AKPlayerLeave subCtrlPlayerLeave = new AKPlayerLeave();
                subCtrlPlayerLeave.CopyFrom(playerLeave);

                TmEvent subCtrlEvent = new TmEvent();
                subCtrlEvent.type = "ak_player_leave";
                subCtrlEvent.data = subCtrlPlayerLeave;
                _subCtrlHelper.PushLeaveEvent(subCtrlPlayerLeave._seatID, subCtrlPlayerLeave._userID,subCtrlEvent);
                return 0.0f;
            }, null);
            var syncTask = CreateSequenceTask();
            syncTask.Append(task)
                .Append(subCtrlTask);

            return syncTask;
        }

        /// <summary>
        /// Handles another player joining this room. The model is updated at once, and a task is
        /// returned that pushes a copy of the join to the helper, which then plays the join through
        /// ShowPlayerJoinIn.
        /// </summary>
        protected CoroutineSynTask OnApiPlayerJoin(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKPlayerJoin player = evt.data as AKPlayerJoin;
            if (player == null)
            {
                return null;
            }

            if (null == m_GameDesk)
            {
                return null;
            }

            // Events for other rooms, and joins by this user, are ignored; this user's own seat
            // comes from the sync.
            if (!player._roomID.Equals(m_RoomInfo._roomID) || player._userID.Equals(UserInfoManager.Instance()._userId))
            {
                return null;
            }
            // Re-arms the socket watchdog once someone joins.
            _checkRoom = true;

            // The model is written when the event is handled, before any join animation has
            // played.
            AKGameModel.Instance.UpdateSeatedPlayer(player._seatID, player);

            var subCtrlTask = CreateCustomTask();
            subCtrlTask.SetTargetCallback((object param) => {
                AKPlayerJoin subCtrlPlayer = new AKPlayerJoin();
                subCtrlPlayer.CopyFrom(player);

                TmEvent subCtrlEvent = new TmEvent();
                subCtrlEvent.type = "ak_player_join";
                subCtrlEvent.data = subCtrlPlayer;
                _subCtrlHelper.PushJoinEvent(player._seatID, player._userID, subCtrlEvent);
                
                return 0.0f;
            }, null);

            return subCtrlTask;
        }

        /// <summary>
        /// Starts a new game. The state becomes Gaming at once; the returned sequence sets the game
        /// ID, waits until every other player named in the start has finished animating in, and
        /// then plays the desk's start animation.
        /// </summary>
        protected CoroutineSynTask OnApiGameStart(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKGameStart gameStart = evt.data as AKGameStart;
            if (null == gameStart)
            {
                return null;
            }

            AKGameModel.Instance.GameState = EM_GameState.Gaming;

            // The ID is assigned inside a task, so it changes when the sequence begins and not
            // while the handler is still building it.
            var gameStartTask = CoroutineCustomTask.Create();
            gameStartTask.SetTargetCallback((object param) => {
                this.m_CurrentGameID = gameStart._gameID;
                return 0.0f;
            }, null);
            Debug.LogFormat("SubCtrlHelper | GameStart -------");
            AKGameModel.Instance.PrintCurrentPlayers();

            // Collects one wait per joining player so that all of them finish before the start
            // animation.
            MultiCombSyncTask joinTaskGroup = MultiCombSyncTask.Create();
            // gameDesk ShowGameStart need player join animation
            for (int i = 0; gameStart._joinGameSeatID != null && i < gameStart._joinGameSeatID.Count; i++)
            {
                int seatId = gameStart._joinGameSeatID[i];
                AKSeatedPlayer joinPlayer = AKGameModel.Instance.GetPlayerBySeatId(seatId);
                if (null != joinPlayer)
                {
                    // Every joining player, this user included, is marked as in the round.
                    AKGameModel.Instance.SetPlayerInRoundStatus(joinPlayer);
                    // skip self join
                    if (UserInfoManager.Instance()._userId != joinPlayer._userID)
                    {
                        AKPlayerJoin player = new AKPlayerJoin().SyncFrom(joinPlayer);
                        // The helper is sent the pre-command first, then asked for a task that
                        // completes when that player's join-in has played.
                        _subCtrlHelper.SendPreCmd(seatId, AKGamePlayerInOutAnimator.PreCmd.PreWaitJoinInForGameStart, new object[] { player });
                        CoroutineSynTask waitJoinIn = _subCtrlHelper.WaitPlayerJoinIn(player);
                        joinTaskGroup.Add(waitJoinIn);
                    }
                }
                else {
                    // A seat in the start list with no model entry is logged and left out of the
                    // wait group.
                    Debug.LogErrorFormat("SubCtrlHelper | GameStart. Find player info failed. seatId:{0}", seatId);
                }
            }

            // The start animation is built after the loop, so the desk sees the in-round flags
            // already set in the model.
            var gameStartShowTask = m_GameDesk.ShowGameStart(gameStart);

            var syncTask = MultiSequenceSyncTask.Create();
            // Order: set the ID, wait for the joins, then show the start.
            syncTask.Append(gameStartTask).Append(joinTaskGroup).Append(gameStartShowTask);
            return syncTask;
        }

        protected CoroutineSynTask OnApiNotifyWaitStart(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKNotifyWaitStart countDown = evt.data as AKNotifyWaitStart;
            if (null == countDown)
            {
                return null;
            }

            if (countDown == null) {
                Debug.LogError("AKGameControl.OnApiNotifyWaitStart, countDown is null !");
                return null;
            }

            // Set before the countdown is shown or hidden.
            AKGameModel.Instance.GameState = EM_GameState.WaitStart;
            // The same event both starts and stops the countdown, selected by _isStart.
            if (countDown._isStart) {
                return m_GameDesk.ShowGameCountDown(countDown);
            } else {
                return m_GameDesk.HideGameCountDown(countDown);
            }
        }

        /// <summary>
        /// Deal-hand and the per-move handlers below share one pattern: nothing before sync, and
        /// nothing when the data is missing or its game ID differs from m_CurrentGameID; otherwise
        /// the desk's animation task is returned and waited on.
        /// </summary>
        protected CoroutineSynTask OnApiDealHand(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKDealHand dealHand = evt.data as AKDealHand;
            if (dealHand != null && dealHand._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowDealHand(dealHand);
            }

            return null;
        }

        /// <summary>
        /// The active-player event selects whose turn is animated. It is subject to the same sync
        /// and game-ID checks.
        /// </summary>
        protected CoroutineSynTask OnApiActivePlayer(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKActivePlayer activePlayer = evt.data as AKActivePlayer;
            if (activePlayer != null && activePlayer._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowActivePlayer(activePlayer);
            }

            return null;
        }

        /// <summary>
        /// A draw by any player. The desk decides how it is shown for this user or for others.
        /// </summary>
        protected CoroutineSynTask OnApiPlayerDraw(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKPlayerDraw playerDraw = evt.data as AKPlayerDraw;
            if (playerDraw != null && playerDraw._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowPlayerDraw(playerDraw);
            }

            return null;
        }

        protected CoroutineSynTask OnApiPlayerFollow(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKPlayerFollow playerFollow = evt.data as AKPlayerFollow;
            if (playerFollow != null && playerFollow._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowPlayerFollow(playerFollow);
            }

            return null;
        }

        /// <summary>
        /// A discard event carries the game ID like the others, so a discard from a game that has
        /// already ended is dropped.
        /// </summary>
        protected CoroutineSynTask OnApiPlayerDiscard(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKPlayerDiscard playerDiscard = evt.data as AKPlayerDiscard;
            if (playerDiscard != null && playerDiscard._gameID.Equals(m_CurrentGameID)) {
                return m_GameDesk.ShowPlayerDiscard(playerDiscard);
            }

            return null;
        }

        /// <summary>
        /// The account handlers below each pass a different kind of settlement on to the matching
        /// desk animation.
        /// </summary>
        protected CoroutineSynTask OnApiSpecialAccount(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKSpecialAccount specCompare = evt.data as AKSpecialAccount;
            if (specCompare != null && specCompare._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowSpecialAccount(specCompare);
            }

            return null;
        }

        protected CoroutineSynTask OnApiCompareAccount(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKCompareAccount compare = evt.data as AKCompareAccount;
            if (compare != null && compare._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowCommonCompareAccount(compare);
            }

            return null;
        }

        protected CoroutineSynTask OnApiFollowAccount(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKFollowAccount follow = evt.data as AKFollowAccount;
            if (follow != null && follow._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowFollowAccount(follow);
            }

            return null;
        }

        protected CoroutineSynTask OnApiKnockAccount(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKKnockAccount knock = evt.data as AKKnockAccount;
            if (knock != null && knock._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowKnockAccount(knock);
            }

            return null;
        }

        protected CoroutineSynTask OnApiShowdownAccount(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKShowdownAccount showDown = evt.data as AKShowdownAccount;
            if (showDown != null && showDown._gameID.Equals(this.m_CurrentGameID)) {
                return m_GameDesk.ShowShowDownAccount(showDown);
            }

            return null;
        }

        /// <summary>
        /// Applied at once when it arrives, bypassing the queue. Unlike trustee-on, it is not
        /// checked against the current game ID.
        /// </summary>
        protected void OnApiPlayerTrusteeOff(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return;
            }
            AKPlayerTrusteeOff playerTrusteeOff = evt.data as AKPlayerTrusteeOff;
            if (playerTrusteeOff == null)
            {
                return;
            }
            m_GameDesk.ShowPlayerTrusteeOff(playerTrusteeOff);
        }

        /// <summary>
        /// Also applied at once, but only for the current game.
        /// </summary>
        protected void OnApiPlayerTrusteeOn(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return;
            }
            AKPlayerTrusteeOn playerOn = evt.data as AKPlayerTrusteeOn;
            if (playerOn != null && playerOn._gameID.Equals(this.m_CurrentGameID))
            {
                m_GameDesk.ShowPlayerTrusteeOn(playerOn);
            }
        }

        /// <summary>
        /// Ends the current game. After the ID check the state becomes GameOver, the ID is emptied
        /// and the in-round flags are cleared, so events still queued for this game are dropped.
        /// </summary>
        protected CoroutineSynTask OnApiGameOver(IEvent evt)
        {
            if (!_isGameSynced)
            {
                return null;
            }
            AKGameOver gameOver = evt.data as AKGameOver;
            if (gameOver == null || !gameOver._gameID.Equals(m_CurrentGameID)) {
                return null;
            }

            AKGameModel.Instance.GameState = EM_GameState.GameOver;

            // With the ID empty, OnRoomActivityHint also ignores hints until a new game starts.
            this.m_CurrentGameID = "";

            AKGameModel.Instance.ClearAllPlayersInRoundStatus();
            return m_GameDesk.ShowGameOver();
        }

        protected CoroutineSynTask OnNotifyAddChest(IEvent evt)
        {
            // Handled whether or not the table is synced. If the cast fails, null is passed on to
            // the desk.
            ChestTypeParam notifyAddChest = evt.data as ChestTypeParam;
            return m_GameDesk.ShowGetChestAnimation(notifyAddChest);
        }

        /// <summary>
        /// Stores level-up info on LevelUpModel. During a loading screen it is only stored, with
        /// the second argument true. Otherwise it is stored with false and a LevelUp popup is
        /// registered whose callback plays the animation and stores it again with true. Nothing is
        /// waited on in the queue.
        /// </summary>
        protected virtual CoroutineSynTask OnApiSelfLevelUp(IEvent evt)
        {
            SelfLevelUp info = evt.data as SelfLevelUp;
            if (info == null) {
                Debug.LogError("OnApiSelfLevelUp failed");
                return null;
            }
            
            if (SceneLoadingManager.Instance().IsShowLoading)
            {
                LevelUpModel.Instance.SetLevelUpInfo(info, true);
                return null;
            }
            LevelUpModel.Instance.SetLevelUpInfo(info, false);

            // The callback runs when RoomPopUpManager opens the LevelUp popup, not during this
            // handler.
            RoomPopUpManager.Instance().SetWindowDicState(RoomPopUpId.LevelUp, () => {
                Debug.Log(string.Format("show LevelUp {0}", info._newLevel));
									dispatcher.Dispatch("ShowLevelUpAnimation", info);
                    LevelUpModel.Instance.SetLevelUpInfo(info, true);
                });

            return null;
        }

        /// <summary>
        /// Keeps the notice on UserInfoManager until its popup is shown, then dispatches the tip
        /// and clears the stored notice.
        /// </summary>
        protected virtual CoroutineSynTask OnApiBankruptReward(IEvent evt)
        {
            BankruptAwardNotify bankruptNtfy = evt.data as BankruptAwardNotify;
            if (bankruptNtfy == null)
            {
                Debug.LogError("OnBankruptNotify failed");
                return null;
            }

            UserInfoManager.Instance()._bankruptAwardNtfy = bankruptNtfy;

						RoomPopUpManager.Instance().SetWindowDicState(RoomPopUpId.BankruptAward, () => {
							dispatcher.Dispatch("ShowBankruptAwardTip", bankruptNtfy);
							UserInfoManager.Instance()._bankruptAwardNtfy = null;
            });

            return null;
        }

        /// <summary>
        /// Applied as soon as it arrives. The stored chip count is always updated; for change
        /// reasons 11, 12 and 14 the change is saved as the current game's balance change, and for
        /// any other reason the user's own seat is refreshed at once.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt.data == null) {
                Debug.LogError("AKGameControl | OnApiCoinsChange() | evt.data = null");
                return;
            }
            SelfCoinChange change = evt.data as SelfCoinChange;
            if (change != null) {
                UserInfoManager.Instance()._selfBaseInfo._chipsCount = change._coinsCount;

                if (change._changeReason == 11 || change._changeReason == 14 || change._changeReason == 12)
                {
                    if (null != UserInfoManager.Instance())
                    {
                        UserInfoManager.Instance()._curGameBalanceCoinChangeInfo = change;
                    }
                }
                else
                {
                    m_GameDesk.m_SelfSeat.RefrshChangeChips(change);
                }
            }
        }

        private void OnRoomActivityHint(IEvent evt) {
            // 空闲桌或者已经结算完成，进入空闲桌 发的消息
            if (string.IsNullOrEmpty(m_CurrentGameID))
            {
                return;
            }
            AKGameActivityTipInfo activity = evt.data as AKGameActivityTipInfo;
            if (activity == null) {
                return;
            }
            // The tips are saved first, so hints that arrive before the popup opens are gathered
            // in the model.
            AkActivityTipsModel.Instance().SaveAllData(activity.m_tipInfoList);

            RoomPopUpManager.Instance().SetWindowDicState(RoomPopUpId.LittleActivity, () => {
                // When the popup opens with nothing saved, it shows nothing.
                List<AKGameActivityTipIItem> tipsModels = AkActivityTipsModel.Instance().GetAllData();
                if (tipsModels == null || tipsModels.Count == 0) {
                    return;
                }
                // Copied into a new list before the model is cleared, so the dispatched list does
                // not depend on the model's storage.
                List<AKGameActivityTipIItem> tipsList = new List<AKGameActivityTipIItem>(tipsModels);
                AkActivityTipsModel.Instance().Clear();
                dispatcher.Dispatch("Show_Activity_Progress_Tip", tipsList);
            });
        }

        /// <summary>
        /// Shows the recharge result and then reloads this user's base info, so the seat's chip
        /// total matches the server.
        /// </summary>
        private void OnPayOrderDeliverSuccess(IEvent evt) {
            OrderDeliverSuccess deliver = evt.data as OrderDeliverSuccess;
            if (deliver != null) {
                dispatcher.Dispatch("ShowRechargeSuccessView", deliver);
                IWWWPackage apiPackage = ApiPackage.Builder()
                                                 .Url(WWWManager.Instance().GetApiHost())
                                                 .ApiModule("user.direct")
                                                 .ApiRoute("baseinfo")
                                                 .ApiName("self_base_info")
                                                 .ApiToken(AccountManager.Instance().GetUserToken())
                                                 .ApiResponse(new UserBaseInfo())
                                                 .CallTimeout(5.0f)
                                                 .RetryTimes(3)
                                                 .Build();
                WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                    if (!apiResponse.ApiCallSuccess()) {
                        Debug.Log("OnPayOrderDeliverSuccess::LoadSelfInfo network failed");
                        return;
                    }
                    // A call can succeed at the network level and still carry a result code; only
                    // "0" counts as success here.
                    if (!apiResponse.ApiResultCode().Equals("0"))
                    {
                        Debug.LogErrorFormat("OnPayOrderDeliverSuccess::LoadSelfInfo failed, code:{0}", apiResponse.ApiResultCode());
                        return;
                    }

                    UserBaseInfo userBase = apiResponse._apiResponse as UserBaseInfo;
                    if (userBase != null)
                    {
                        Debug.Log("OnPayOrderDeliver Success");
                        UserInfoManager.Instance().SetUserInfo(userBase);
                        // The desk or the user's seat may be missing when the response arrives, so
                        // the chip total is only set when both exist.
                        if(m_GameDesk != null && m_GameDesk.m_SelfSeat != null)
                        {
                            m_GameDesk.m_SelfSeat.SetTotalChip(userBase._chipsCount);
                        }
                    }
                    else
                    {
                        Debug.LogError("OnPayOrderDeliver LoadSelfInfo | parse data failed");
                    }
                });
            }
        }

        #region 游戏通用流程
        /// <summary>
        /// Restarting rather than starting again ensures only one loop dequeues events.
        /// </summary>
        private void StartGameRunning()
        {
            if (null != _gameCoroutine) {
                StopCoroutine(_gameCoroutine);
            }
            _gameCoroutine = StartCoroutine(GameRunning());
        }

        /// <summary>
        /// Watchdog: while _checkRoom is set, it waits 15 seconds and, if no queued socket event
        /// arrived in that time, disables itself and sends a stay-room request; a failed result
        /// loads the lobby, and a successful one re-arms the watchdog.
        /// </summary>
        IEnumerator CheckSocketMsg()
        {
            while (true) {
                if (_checkRoom)
                {
                    _hasSocketMsg = false;
                    yield return Yielders.GetWaitForSeconds(15);
                    if (!_hasSocketMsg)
                    {
                        Debug.LogError("15s no socket msg");
                        // Cleared before the request, so no second request is sent while this one
                        // is pending.
                        _checkRoom = false;
                        IWWWPackage apiPackage = ApiPackage.Builder()
                                                         .Url(WWWManager.Instance().GetApiHost())
                                                         .ApiModule("game.direct")
                                                         .ApiRoute(m_RoomInfo._roomID)
                                                         .ApiName("apply_stay_room")
                                                         .ApiToken(AccountManager.Instance().GetUserToken())
                                                         .CallTimeout(20.0f)
                                                         .Build();
                        WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                            if (!apiResponse.ApiResultSuccess())
                            {
                                Debug.LogErrorFormat("CheckSocketMsg Failed, code = {0}", apiResponse.ApiResultCode());
                                SceneLoadingManager.Instance().LoadScene("Lobby");
                                return;
                            }
                            // Re-arms the watchdog for the next 15-second window.
                            _checkRoom = true;
                        });
                    }
                }
                else
                {
                    // While disabled, it checks again each frame.
                    yield return null;
                }
            }
        }
        #endregion
        #region 停留房间请求 apply_stay_room
        /// <summary>
        /// Tells the server this user stays in the room. The result is only logged, with up to 3
        /// retries.
        /// </summary>
        protected void ApiApplyStayRoom()
        {
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("apply_stay_room")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("apply_stay_room | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("ApiApplyStayRoom Failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }
                Debug.Log("ApiApplyStayRoomSuccess!");
            });
        }
        #endregion

        #region 设置小红点提示 AK_APPLY_RED_POINT_COUNT
        /// <summary>
        /// Fetches the room activity red-point count, stores it on ActivityRedPointModel and has
        /// the table and hall refresh. Failures are silent.
        /// </summary>
        private void OnApplyActRedPointCount(IEvent evt) {
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("activity.direct")
                                             .ApiRoute("activity")
                                             .ApiName("get_room_activities_red_count")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiResponse(new AKGetActivityRedPointCountResp())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (apiResponse.ApiResultSuccess()) {
                    AKGetActivityRedPointCountResp resp = apiResponse._apiResponse as AKGetActivityRedPointCountResp;
                    if (resp == null) {
                        Debug.LogError("AKGameControl.OnApplyActRedPointCount,resp is null");
                        return;
                    }
                    ActivityRedPointModel.Instance().redPointCount = resp.m_redPointCount;
                    dispatcher.Dispatch("RefreshTableRedPointState", resp.m_redPointCount);
                    dispatcher.Dispatch("RefreshHallAnimation");
                }
            });
        }
        #endregion

        #region 准备离开房间 AK_APPLY_LEAVE
        /// <summary>
        /// Leaves the room. The loading screen is shown at once, the request has a 1-second
        /// timeout, and the Lobby scene is loaded whatever the outcome.
        /// </summary>
        protected void OnApplyLeave()
        {
            dispatcher.Dispatch("ShowSceneLoading");
            dispatcher.Dispatch("SceneReadyLoading");
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_leave")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(1.0f)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("OnApplyLeave net failed");
                }else if (!apiResponse.ApiResultSuccess()){
                    // Result code 922 is logged at normal level, and other codes as errors.
                    if (apiResponse.ApiResultCode().Equals("922"))
                    {
                        Debug.LogFormat("OnApplyLeave load failed, code = {0}", apiResponse.ApiResultCode());
                    }
                    else
                    {
                        Debug.LogErrorFormat("OnApplyLeave load failed, code = {0}", apiResponse.ApiResultCode());
                    }
                }

                SceneLoadingManager.Instance().LoadScene("Lobby");
            });
        }
        #endregion

        #region 换桌页面 AK_APPLY_CHANGE_ROOM_DICT
        /// <summary>
        /// Shows loading and leaves the current room, then asks for another room at the same blind.
        /// </summary>
        public void OnMenuChangeRoom(IEvent evt)
        {
            dispatcher.Dispatch("ShowSceneLoading");
            ReqApplyChangeRoom();
        }
        public void OnRefreshOtherUserModelInfo()
        {
            // Clears cached info about other users. OnApiGameSync dispatches the event that leads
            // here on every sync.
            GameOtherUsersInfoModel.Instance.ClearData();
        }
        /// <summary>
        /// Applies another user's fresh base info to the model, the helper and the desk's coin
        /// display.
        /// </summary>
        public void OnRefreshOtherCoinsInfo(IEvent evt)
        {
            Debug.Log("OnRefreshOtherCoinsInfo");
            if (null == m_GameDesk)
            {
                return;
            }
            if (evt != null && evt.data != null) {
                OtherBaseInfo otherBaseInfo = evt.data as OtherBaseInfo;
                if (null != otherBaseInfo) {
                    AKGameModel.Instance.SyncSeatedPlayer(otherBaseInfo);

                    if (null != _subCtrlHelper)
                    {
                        _subCtrlHelper.UpdateUserBaseInfo(otherBaseInfo._userID, otherBaseInfo);
                    }

                    m_GameDesk.RefreshOtherUserCoins(otherBaseInfo);
                }
            }
        }

        /// <summary>
        /// The event data must be a boxed long; any other type throws InvalidCastException on the
        /// cast.
        /// </summary>
        public void OnApplyChangeRoomWithBlind(IEvent evt)
        {
            if (evt != null && evt.data != null)
            {
                long blind = (long)evt.data;
                dispatcher.Dispatch("ShowSceneLoading");
                ReqApplyChangeRoom(true, blind);
            }
        }

        /// <summary>
        /// Two steps: first ak_apply_leave on the current room, and only if that succeeds a
        /// change-room request, at the given blind or at the current one.
        /// </summary>
        private void ReqApplyChangeRoom(bool pHasBlind = false, long pBlind = 0)
        {
            Debug.Log("ReqApplyChangeRoom");
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_leave")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.LogError("ReqApplyChangeRoom net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    // On network failure loading is hidden, and NetFailedHandle is given a
                    // callback that shows loading again.
                    NetFailedHandle(apiResponse, delegate() {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    dispatcher.Dispatch("HideSceneLoading");
                    // For result code 922 a tip is shown instead of the error log, and the user
                    // stays in the room.
                    if (apiResponse.ApiResultCode().Equals("922"))
                    {
                        TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("MenuPopupChangeContent");
                        tipParamConfig.ShowTime = 2.0f;
                        dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                        return;
                    }
                    Debug.LogErrorFormat("ReqApplyChangeRoom load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }
                
                if (pHasBlind)
                {
                    ApplyChangeRoomWithBlind(pBlind);
                }
                else
                {
                    ApplyChangeRoom();
                }
            });
        }

        /// <summary>
        /// Same leave-first step as ReqApplyChangeRoom, but on success it applies for a blind match
        /// with the given parameter.
        /// </summary>
        private void ReqApplyJoinRoom(AKApplyBlindMatch pBlind)
        {
            Debug.Log("ReqApplyChangeRoom");
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_leave")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate (IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.LogError("ReqApplyChangeRoom net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    NetFailedHandle(apiResponse, delegate () {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    dispatcher.Dispatch("HideSceneLoading");
                    if (apiResponse.ApiResultCode().Equals("922"))
                    {
                        TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("MenuPopupChangeContent");
                        tipParamConfig.ShowTime = 2.0f;
                        dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                        return;
                    }
                    Debug.LogErrorFormat("ReqApplyChangeRoom load failed, code = {0}", apiResponse.ApiResultCode());
                    return;
                }

                ApplyJoinGame(pBlind);
            });
        }
        #endregion

        public void OnCancelFollow(IEvent evt)
        {
            // Passes the cancel of a pending follow straight to the desk.
            m_GameDesk.SetFollowCancelState();
        }

        /// <summary>
        /// Opens the info window for the player in the clicked seat. The event data must be a boxed
        /// int seat ID.
        /// </summary>
        public void OnPlayerModelClicked(IEvent evt)
        {
            if (null == evt)
            {
                Debug.LogError("AKGameControl | OnPlayerModelClicked failed. evt null");
                return;
            }
            
            if (null == _subCtrlHelper)
            {
                Debug.LogError("AKGameControl | OnPlayerModelClicked failed. subCtrlHelper null");
                return;
            }

            int seatId = (int)evt.data;
            AKPlayerJoin showPlayerInfo = AKGameModel.Instance.GetShownPlayerBySeatId(seatId);
            if (null == showPlayerInfo)
            {
                Debug.LogErrorFormat("AKGameControl | OnPlayerModelClicked failed. Current player invalid. seat:{0}", seatId);
                return;
            }

            PersonalShowFromInfo fromInfo = new PersonalShowFromInfo();
            // Example: with _mySelfSeatId 3, a click on seat 3 gives FromAKSeat and any other seat
            // gives FromAKEmptySeat.
            fromInfo._showViewFromType = seatId == AKGameModel.Instance._mySelfSeatId ? PersonalShowFromType.FromAKSeat : PersonalShowFromType.FromAKEmptySeat;
            fromInfo._needRefreshData = true;
            fromInfo.CopyFrom(showPlayerInfo);
            // The window is chosen by user ID rather than by seat.
            if (showPlayerInfo._userID == UserInfoManager.Instance()._selfBaseInfo._userID)
            {
                dispatcher.Dispatch("ShowSelfInfoWindow", fromInfo);
            }
            else
            {
                dispatcher.Dispatch("ShowOtherInfoWindow", fromInfo);
            }
        }

        #region 抽牌设置
        /// <summary>
        /// Sends a draw for the current game. The user's buttons are hidden before the request is
        /// sent; a failure is only logged and, when the report switch is on, recorded.
        /// </summary>
        public void OnApplyDrawCard(IEvent evt)
        {
            if (null == m_GameDesk)
            {
                return;
            }

            m_GameDesk.HideSelfBtns(true);
            AKApplyDraw applyDraw = new AKApplyDraw();
            applyDraw._gameID = m_CurrentGameID;

            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_draw")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiParameter(applyDraw)
                                             .CallTimeout(_playCardTimeOut)
                                             .RetryTimes(2)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnApplyDrawCard | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    // Result code 919 gets its own log line. Every failed result is then recorded
                    // the same way.
                    if (apiResponse.ApiResultCode().Equals("919"))
                    {
                        Debug.LogError("OnApplyDrawCard Result | UserNotActived");
                    }else{
                        Debug.LogErrorFormat("OnApplyDrawCard | load failed, code = {0}", apiResponse.ApiResultCode());
                    }
                    
                    if (AppDataReportManager.Instance()._gameLogicSwitch)
                    {
                        AppDataReportManager.Instance().GameCommandFailedRecord(apiResponse.ApiResultCode());
                    }
                    return;
                }
                Debug.Log("OnApplyDrawCard Success");
            });
        }

        /// <summary>
        /// Sends the follow cards selected on the desk. When none are selected it returns before
        /// hiding buttons or sending anything.
        /// </summary>
        public void OnApplyFollowCard(IEvent evt)
        {
            if (null != m_GameDesk)
            {
                // The list of playable follow cards is cleared before the selection is read.
                m_GameDesk.ClearCanFollowList();
            }
            List<AKPokerCard> followList = m_GameDesk.GetWillingFollowList();
            if (followList == null || followList.Count == 0)
            {
                return;
            }
            m_GameDesk.HideSelfBtns(true);
            AKApplyFollow applyFollow = new AKApplyFollow();
            applyFollow._followCards = followList;
            applyFollow._gameID = m_CurrentGameID;

            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_follow")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiParameter(applyFollow)
                                             .CallTimeout(_playCardTimeOut)
                                             .RetryTimes(2)
                                             .Build();

            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnApplyFollowCard | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    if (apiResponse.ApiResultCode().Equals("919"))
                    {
                        Debug.LogError("OnApplyFollowCard Result | UserNotActived");
                    }
                    else {
                        Debug.LogErrorFormat("OnApplyFollowCard | load failed, code = {0}", apiResponse.ApiResultCode());
                    }
                    
                    if (AppDataReportManager.Instance()._gameLogicSwitch)
                    {
                        AppDataReportManager.Instance().GameCommandFailedRecord(apiResponse.ApiResultCode());
                    }
                    return;
                }
                Debug.Log("OnApplyFollowCard Success");
            });
        }

        /// <summary>
        /// Sends a compare for the current game. It follows the same hide, send and log pattern as
        /// a draw.
        /// </summary>
        public void OnApplyCompareCard(IEvent evt)
        {
            if (null == m_GameDesk)
            {
                return;
            }
            m_GameDesk.HideSelfBtns(true);
            AKApplyCompare apply = new AKApplyCompare();
            apply._gameID = m_CurrentGameID;

            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_compare")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiParameter(apply)
                                             .CallTimeout(_playCardTimeOut)
                                             .RetryTimes(2)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("OnApplyCompareCard | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    if (apiResponse.ApiResultCode().Equals("919"))
                    {
                        Debug.LogError("OnApplyCompareCard Result | UserNotActived");
                    }
                    else {
                        Debug.LogErrorFormat("OnApplyCompareCard | load failed, code = {0}", apiResponse.ApiResultCode());
                    }
                    
                    if (AppDataReportManager.Instance()._gameLogicSwitch)
                    {
                        AppDataReportManager.Instance().GameCommandFailedRecord(apiResponse.ApiResultCode());
                    }
                    return;
                }
                Debug.Log("OnApplyCompareCard Success");
            });
        }

        /// <summary>
        /// Sends the discard cards selected on the desk. A null list does nothing; an empty list
        /// shows a PleaseSelectCard tip and sends nothing.
        /// </summary>
        public void OnApplyDiscardCard(IEvent evt)
        {
            var discardList = m_GameDesk.GetWillingDiscardList();
            if (null == discardList)
            {
                return;
            }

            if (discardList.Count == 0)
            {
                TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("PleaseSelectCard");
                dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                return;
            }

            if (null == m_GameDesk)
            {
                return;
            }
            m_GameDesk.HideSelfBtns(true);
            AKApplyDiscard applyDiscard = new AKApplyDiscard();
            applyDiscard._discardCards = discardList;
            applyDiscard._gameID = m_CurrentGameID;

            // Discard is the only action here with 4 retries and SpeedPrior set.
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_discard")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiParameter(applyDiscard)
                                             .CallTimeout(_playCardTimeOut)
                                             .RetryTimes(4)
                                             .SpeedPrior(true)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnApplyDiscardCard | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    if (apiResponse.ApiResultCode().Equals("919"))
                    {
                        Debug.LogError("OnApplyDiscardCard Result | UserNotActived");
                    }
                    else {
                        Debug.LogErrorFormat("OnApplyDiscardCard | load failed, code = {0}", apiResponse.ApiResultCode());
                    }
                    
                    if (AppDataReportManager.Instance()._gameLogicSwitch)
                    {
                        AppDataReportManager.Instance().GameCommandFailedRecord(apiResponse.ApiResultCode());
                    }

                    return;
                }
                Debug.Log("OnApplyDiscardCard Success");
            });
        }

        /// <summary>
        /// Asks the server to end trusteeship for this user. The trustee-off socket event that
        /// follows is handled at once by OnApiPlayerTrusteeOff.
        /// </summary>
        public void OnApplyTrusteeOff(IEvent evt) {
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_trusteed_off")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(_playCardTimeOut)
                                             .RetryTimes(3)
                                             .Build();

            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnApplyTrusteeOff | net failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogErrorFormat("OnApplyTrusteeOff | load failed, code = {0}", apiResponse.ApiResultCode());
                    if (AppDataReportManager.Instance()._gameLogicSwitch)
                    {
                        AppDataReportManager.Instance().GameCommandFailedRecord(apiResponse.ApiResultCode());
                    }
                    return;
                }
                Debug.Log("OnApplyTrusteeOff Success");
            });
        }
        #endregion
        #region 游戏断线重连
        
        /// <summary>
        /// Each successful socket connection shows loading and refreshes the room, unless this user
        /// is waiting on the not-enough-chips window.
        /// </summary>
        protected void OnConnectSuccess(IEvent evt)
        {
            if (!_isChipNoEnoughState)
            {
                dispatcher.Dispatch("ShowSceneLoading");
                ApplyRefreshRoom();
            }
        }

        /// <summary>
        /// Marks socket activity for the watchdog and queues a copy of the event, for the same
        /// reason as OnGameWaitSynTask.
        /// </summary>
        protected void OnApiGameEvent(IEvent evt)
        {
            _hasSocketMsg = true;
            IEvent newEvent = new TmEvent();
            newEvent.type = evt.type;
            newEvent.data = evt.data;
            newEvent.target = evt.target;
            _apiGameEvent.Enqueue(newEvent);
        }

        protected void OnApiPlayerJoinEvent(IEvent evt)
        {
            OnApiGameEvent(evt);
            // The cast is done on the socket's event; the queued copy refers to the same data
            // object.
            AKPlayerJoin pj = evt != null ? evt.data as AKPlayerJoin : null;
            if (pj != null)
            {
                string userImg = pj._userImage;
                LocalImageLoader.GetInstance().PreLoadImage(userImg, EM_LocalLoaderType.HeadImg);
            }
        }

        /// <summary>
        /// Stores the status and maps it to the model state. Example: 0x10000008, which is
        /// GAME_WAIT_MASK | GAME_ACTIVE_ROUND1, gives Gaming; 0x10000020 gives GameOver; a plain 8
        /// without the mask matches no case and gives WaitStart.
        /// </summary>
        private void SetCurrentGameStatus(GameStatus pStatus) {
            this.m_GameStatus = pStatus;
            switch(this.m_GameStatus) {
                case GameStatus.GAME_WAIT_MASK | GameStatus.GAME_ACTIVE_ROUND1:
                    AKGameModel.Instance.GameState = EM_GameState.Gaming;
                    break;
                case GameStatus.GAME_WAIT_MASK | GameStatus.GAME_ACTIVE_ROUND2:
                    AKGameModel.Instance.GameState = EM_GameState.Gaming;
                    break;
                case GameStatus.GAME_WAIT_MASK | GameStatus.GAME_DEAL_CARD:
                    AKGameModel.Instance.GameState = EM_GameState.Gaming;
                    break;
                case GameStatus.GAME_WAIT_MASK | GameStatus.GAME_OVER:
                    AKGameModel.Instance.GameState = EM_GameState.GameOver;
                    break;
                case GameStatus.GAME_WAIT_MASK | GameStatus.GAME_WAITING_START:
                    AKGameModel.Instance.GameState = EM_GameState.WaitStart;
                    break;
                case GameStatus.GAME_WAIT_MASK | GameStatus.GAME_UNREADY:
                    AKGameModel.Instance.GameState = EM_GameState.WaitStart;
                    break;
                default:
                    AKGameModel.Instance.GameState = EM_GameState.WaitStart;
                    break;
            }
        }

        /// <summary>
        /// Creates the helper only once, on this GameObject, and wires its join and leave callbacks
        /// back to this mediator.
        /// </summary>
        public void InitGameSubCtrlHelper()
        {
            if (null == _subCtrlHelper)
            {
                _subCtrlHelper = gameObject.AddComponent<AKGameSubControlHelper>();
                _subCtrlHelper.Init();
                _subCtrlHelper._JoinInDelegate = ShowPlayerJoinIn;
                _subCtrlHelper._LeaveDelegate = ShowPlayerLeave;
            }
        }

        /// <summary>
        /// Called by the helper for a join. It runs a start-time task, the desk's join animation,
        /// and then an end task that logs the real time taken. The end task returns 1.5 where the
        /// start task returns 0.
        /// </summary>
        protected CoroutineSynTask ShowPlayerJoinIn(ApiParameter player)
        {
            Debug.Log("AKGameControl | ShowPlayerJoinIn");

            float startTime = 0.0f;
            // startTime is captured by both lambdas, so the end task measures from when the start
            // task actually ran.
            var startTimeTask = CoroutineCustomTask.Create().SetTargetCallback((object param) => {
                startTime = Time.realtimeSinceStartup;
                Debug.LogFormat("SubCtrlHelper | ShowPlayerJoinIn start time: {0}", startTime);
                return 0.0f;
            }, null);

            var animationTask = m_GameDesk.ShowPlayerJoin(player as AKPlayerJoin);

            var endTimeTask = CoroutineCustomTask.Create().SetTargetCallback((object param) => {
                float endTime = Time.realtimeSinceStartup;
                Debug.LogFormat("SubCtrlHelper | ShowPlayerJoinIn end time: {0}, delta:{1}", endTime, endTime - startTime);
                return 1.5f;
            }, null);

            var sequenceTask = MultiSequenceSyncTask.Create();
            sequenceTask.Append(startTimeTask)
                        .Append(animationTask)
                        .Append(endTimeTask);
            return sequenceTask;
        }

        
        /// <summary>
        /// Leave counterpart of ShowPlayerJoinIn. Its end task returns 1.0.
        /// </summary>
        protected CoroutineSynTask ShowPlayerLeave(ApiParameter player)
        {
            Debug.Log("AKGameControl | ShowPlayerLeave");

            float startTime = 0.0f;
            var startTimeTask = CoroutineCustomTask.Create().SetTargetCallback((object param) => {
                startTime = Time.realtimeSinceStartup;
                Debug.LogFormat("SubCtrlHelper | ShowPlayerLeave start time: {0}", startTime);
                return 0.0f;
            }, null);

            var animationTask = m_GameDesk.ShowPlayerLeave(player as AKPlayerLeave);

            var endTimeTask = CoroutineCustomTask.Create().SetTargetCallback((object param) => {
                float endTime = Time.realtimeSinceStartup;
                Debug.LogFormat("SubCtrlHelper | ShowPlayerLeave end time: {0}, delta:{1}", endTime, endTime - startTime);
                return 1.0f;
            }, null);

            var sequenceTask = MultiSequenceSyncTask.Create();
            sequenceTask.Append(startTimeTask)
                        .Append(animationTask)
                        .Append(endTimeTask);
            return sequenceTask;
        }

        /// <summary>
        /// Resets table state and asks the server to push the room again through a sync. Result
        /// code 903 leads to a play-now retry if the last pause was short enough; any other failure
        /// result loads the lobby.
        /// </summary>
        private void ApplyRefreshRoom()
        {
            //请求前清空上一次的房间消息
            _isGameSynced = false;
            // The ID is cleared with the queue, so no per-game event is accepted until the coming
            // sync sets it again.
            m_CurrentGameID = "";
            _apiGameEvent.Clear();
            // Restarts the loop on the cleared queue, so an old task still being waited on does
            // not hold up the new events.
            StartGameRunning();
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_refresh")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("ApplyRefreshRoom net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    NetFailedHandle(apiResponse, delegate() {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess()) {
                    // Code 903 is not logged as an error, because it has its own path below.
                    if (!apiResponse.ApiResultCode().Equals("903"))
                    {
                        Debug.LogErrorFormat("ApplyRefreshRoom load failed , code = {0}", apiResponse.ApiResultCode());
                    }

                    // Example: with the limit at 300, an interval of 120 tries play-now, while 400
                    // goes to the lobby, as does any code other than 903.
                    if (apiResponse.ApiResultCode().Equals("903") && _appFocusInterval <= _appFocusLimit)
                    {
                        Debug.Log("ApplyRefreshRoom but NotInRoom, try request play-now ");
                        ReqAKPlayerNow();
                    }else{
                        SceneLoadingManager.Instance().LoadScene("Lobby");
                    }

                    return;
                }
                Debug.Log("ApplyRefreshRoom success");

                // If the sync already arrived while the request was in flight, no fallback hide is
                // started.
                if (!_isGameSynced)
                {
                    _hideLoading = StartCoroutine(delayHideScenceLoading());
                }
            });
        }
        /// <summary>
        /// Fallback for when no sync arrives: after 15 seconds loading is hidden and
        /// StartManualConnect is dispatched.
        /// </summary>
        IEnumerator delayHideScenceLoading()
        {
            yield return Yielders.GetWaitForSeconds(15f);
            dispatcher.Dispatch("HideSceneLoading");
            dispatcher.Dispatch("StartManualConnect");
        }
        /// <summary>
        /// Asks matchmaking for a room right away. On success it switches rooms through
        /// ChangeRoomCallBack; any failure result loads the lobby, and code 1702 first records not
        /// enough chips as the leave reason.
        /// </summary>
        private void ReqAKPlayerNow()
        {
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("match.direct")
                                             .ApiRoute("ak.game.match")
                                             .ApiName("ak_apply_play_now")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiResponse(new AKRoomInfo())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("AkGameControl ReqAKPlayerNow | net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    NetFailedHandle(apiResponse, delegate() {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess()) {
                    if (apiResponse.ApiResultCode().Equals("1702"))
                    {
                        Debug.Log("RoomReqAKPlayerNow Match failed: ChipnNotEnough");
                        UserInfoManager.Instance()._lastGameLeaveRoomResonType = LeaveRoomResonType.ChipnNotEnough;
                        SceneLoadingManager.Instance().LoadScene("Lobby");
                    }
                    else
                    {
                        Debug.LogErrorFormat("RoomReqAKPlayerNow Match Room load failed, code = {0}", apiResponse.ApiResultCode());
                        SceneLoadingManager.Instance().LoadScene("Lobby");
                    }
                    return;
                }
                AKRoomInfo joinRoominfo = apiResponse._apiResponse as AKRoomInfo;
                if (null == joinRoominfo) {
                    Debug.LogErrorFormat("AkGameControl ReqAKPlayerNow parse failed, param = {0}", apiResponse.ApiResultParameter().ToString());
                    return;
                }
                ChangeRoomCallBack(joinRoominfo);
            });
        }
        /// <summary>
        /// Asks for a different room at the current room's small blind, sending the current room ID
        /// with it.
        /// </summary>
        private void ApplyChangeRoom()
        {
            AKApplyChangedRoom pAKApplyChangedRoom = new AKApplyChangedRoom();
            pAKApplyChangedRoom._roomBlind = m_RoomInfo._roomSmallBlind;
            pAKApplyChangedRoom._currentRoomID = m_RoomInfo._roomID;

            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("match.direct")
                                             .ApiRoute("ak.game.match")
                                             .ApiName("ak_apply_change_room")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiParameter(pAKApplyChangedRoom)
                                             .ApiResponse(new AKRoomInfo())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("AkGameControl ApplyChangeRoom | net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    NetFailedHandle(apiResponse, delegate() {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }
                if (!apiResponse.ApiResultSuccess()) {
                    Debug.LogErrorFormat("AkGameControl ApplyChangeRoom load failed, code = {0}", apiResponse.ApiResultCode());
                    // Code 1703 is only logged; code 1702 records not enough chips. Every failure
                    // result then loads the lobby.
                    if (apiResponse.ApiResultCode().Equals("1703"))
                    {
                        Debug.LogError("AkGameControl ApplyChangeRoom The_Play_Not_Open");
                    }
                    else if (apiResponse.ApiResultCode().Equals("1702"))
                    {
                        UserInfoManager.Instance()._lastGameLeaveRoomResonType = LeaveRoomResonType.ChipnNotEnough;
                    }
                    SceneLoadingManager.Instance().LoadScene("Lobby");
                    return;
                }
                AKRoomInfo joinRoominfo = apiResponse._apiResponse as AKRoomInfo;
                if (null == joinRoominfo) {
                    Debug.LogErrorFormat("AkGameControl ApplyChangeRoom parse failed, resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                ChangeRoomCallBack(joinRoominfo);
            });
        }
        /// <summary>
        /// Same request as ApplyChangeRoom, but at the blind the player chose.
        /// </summary>
        private void ApplyChangeRoomWithBlind(long pBlind)
        {
            AKApplyChangedRoom pAKApplyChangedRoom = new AKApplyChangedRoom();
            pAKApplyChangedRoom._roomBlind = pBlind;
            pAKApplyChangedRoom._currentRoomID = m_RoomInfo._roomID;

            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("match.direct")
                                             .ApiRoute("ak.game.match")
                                             .ApiName("ak_apply_change_room")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiParameter(pAKApplyChangedRoom)
                                             .ApiResponse(new AKRoomInfo())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("AkGameControl ApplyChangeRoomWithBlind | net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    NetFailedHandle(apiResponse, delegate() {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }

                if (!apiResponse.ApiResultSuccess()) {
                    Debug.LogErrorFormat("AkGameControl ApplyChangeRoomWithBlind load failed, code = {0}", apiResponse.ApiResultCode());
                    if (apiResponse.ApiResultCode().Equals("1703"))
                    {
                        Debug.LogError("AkGameControl ApplyChangeRoomWithBlind The_Play_Not_Open");
                    }
                    else if (apiResponse.ApiResultCode().Equals("1702"))
                    {
                        UserInfoManager.Instance()._lastGameLeaveRoomResonType = LeaveRoomResonType.ChipnNotEnough;
                    }
                    SceneLoadingManager.Instance().LoadScene("Lobby");
                    return;
                }
                AKRoomInfo joinRoominfo = apiResponse._apiResponse as AKRoomInfo;
                if (null == joinRoominfo) {
                    Debug.LogErrorFormat("AkGameControl ApplyChangeRoomWithBlind parse failed, resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                ChangeRoomCallBack(joinRoominfo);
            });
        }

        /// <summary>
        /// Applies for a blind match with the given parameter. A null parameter sends nothing.
        /// </summary>
        private void ApplyJoinGame(AKApplyBlindMatch parameter)
        {
            if (null == parameter) {
                return;
            }

            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("match.direct")
                                             .ApiRoute("ak.game.match")
                                             .ApiName("ak_apply_blind_match")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .ApiResponse(new AKRoomInfo())
                                             .ApiParameter(parameter)
                                             .CallTimeout(5.0f)
                                             .RetryTimes(3)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("AkGameControl ApplyChangeRoomWithBlind | net failed");
                    dispatcher.Dispatch("HideSceneLoading");
                    NetFailedHandle(apiResponse, delegate() {
                        dispatcher.Dispatch("ShowSceneLoading");
                    });
                    return;
                }

                if (!apiResponse.ApiResultSuccess()) {
                    Debug.LogErrorFormat("AkGameControl ApplyJoinGame load failed, code = {0}", apiResponse.ApiResultCode());
                    if (apiResponse.ApiResultCode().Equals("1703"))
                    {
                        Debug.LogError("AkGameControl ApplyJoinGame The_Play_Not_Open");
                    }
                    else if (apiResponse.ApiResultCode().Equals("1701"))
                    {
                        Debug.LogError("AkGameControl ApplyJoinGame Match_Room_Failed");
                    }
                    else if (apiResponse.ApiResultCode().Equals("1702"))
                    {
                        UserInfoManager.Instance()._lastGameLeaveRoomResonType = LeaveRoomResonType.ChipnNotEnough;
                    }
                    SceneLoadingManager.Instance().LoadScene("Lobby");
                    return;
                }
                AKRoomInfo joinRoominfo = apiResponse._apiResponse as AKRoomInfo;
                if (null == joinRoominfo) {
                    Debug.LogErrorFormat("AkGameControl ApplyChangeRoomWithBlind parse failed, resp:{0}", apiResponse._apiResponseData);
                    return;
                }
                ChangeRoomCallBack(joinRoominfo);
            });
        }

        /// <summary>
        /// Switches to a new room. It saves the room under the key OnRegister reads, replaces
        /// m_RoomInfo so later requests use the new route, updates the desk and listeners, plays
        /// the enter sound, then refreshes to receive the new table's sync.
        /// </summary>
        private void ChangeRoomCallBack(AKRoomInfo roomInfo)
        {
            PlayerPrefs.SetString("##JoinRoomInfo", MiniJSON.Json.Serialize(roomInfo.ToDictionary()));
            m_RoomInfo = roomInfo;
            m_GameDesk.UpdateRoomInfo(roomInfo);
            dispatcher.Dispatch("UpdateRoomInfo", roomInfo);
            dispatcher.Dispatch("ChangeRoomSuccess");
            SoundManager.Instance().PlayActionSound("Table_EnterRoomSelf", 0);
            ApplyRefreshRoom();
        }
        #endregion

        #region 购买，换桌自动开局

        /// <summary>
        /// Only active in the not-enough-chips state. It clears the state, closes windows and
        /// changes room at the current blind.
        /// </summary>
        private void PurchasedToMatchRoom()
        {
            if (_isChipNoEnoughState)
            {
                _isChipNoEnoughState = false;
                dispatcher.Dispatch("HideAllShowWindow");
                dispatcher.Dispatch("ShowSceneLoading");
                ApplyChangeRoom();
            }
        }

        private void OnRequestMatchApply()
        {
            // Requests the empty-desk match for this room with a single retry. The result is only
            // logged.
            IWWWPackage apiPackage = ApiPackage.Builder()
                                             .Url(WWWManager.Instance().GetApiHost())
                                             .ApiModule("game.direct")
                                             .ApiRoute(m_RoomInfo._roomID)
                                             .ApiName("ak_apply_empty_desk_match")
                                             .ApiToken(AccountManager.Instance().GetUserToken())
                                             .CallTimeout(5.0f)
                                             .RetryTimes(1)
                                             .Build();
            WWWApiCall(apiPackage, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess()) {
                    Debug.Log("BaseRoomPopMediator OnRequestMatchApply net failed ");
                    return;
                }

                if (!apiResponse.ApiResultSuccess()) {
                    Debug.LogErrorFormat("BaseRoomPopMediator OnRequestMatchApply load failed , code :{0}", apiResponse.ApiResultCode());
                    return;
                }
                Debug.Log("BaseRoomPopMediator OnRequestMatchApply success");
            });
        }

        /// <summary>
        /// 一键开局
        /// </summary>
        private void OnRequestEmptyDeskPlayNow()
        {
            // Closes all windows and shows loading, then asks for play-now; a room found that way
            // goes through ChangeRoomCallBack.
            dispatcher.Dispatch("HideAllShowWindow");
            dispatcher.Dispatch("ShowSceneLoading");
            ReqAKPlayerNow();
        }
        /// <summary>
        /// 更换盲注开局
        /// </summary>
        /// <param name="evt"></param>
        private void OnRequestEmptyDeskMatchGame(IEvent evt)
        {
            // The event data must be a boxed long blind. The user leaves the current room first,
            // then a match is requested at that blind.
            if (evt != null && evt.data != null)
            {
                long blind = (long)evt.data;
                dispatcher.Dispatch("ShowSceneLoading");
                dispatcher.Dispatch("HideAllShowWindow");
                var applyMatch = new AKApplyBlindMatch();
                applyMatch._roomSmallBlind = blind;
                ReqApplyJoinRoom(applyMatch);
            }
        }

        /// <summary>
        /// 显示空桌tips
        /// </summary>
        /// <param name="evt"></param>
        private void OnShowAKEmptyDeskTips(IEvent evt)
        {
            // The data must be a boxed int countdown value passed to the desk.
            if (null == m_GameDesk)
            {
                return;
            }
            if (evt == null || evt.data == null)
            {
                return;
            }
            int counDown = (int)evt.data;
            m_GameDesk.ShowEmptyDeskTips(counDown);
        }
        /// <summary>
        /// 如果需要隐藏空桌tips
        /// </summary>
        private void OnHideAKEmptyDeskTips()
        {
            // A missing desk is not an error here; there is simply nothing to hide.
            if (m_GameDesk != null)
            {
                m_GameDesk.HideEmptyDeskTips();
            }
        }

        /// <summary>
        /// Hides the empty-desk views, shows the LosePermissionTipsContent tip, waits 2 seconds,
        /// then changes to the room named in the notice.
        /// </summary>
        private IEnumerator delayOverEmptyDesk(AKChangeRoomCanStart overEmptyTableNotify)
        {
            dispatcher.Dispatch("HideAKEmptyDeskTips");
            dispatcher.Dispatch("HideAKEmptyTableView");
            string tipsContent = LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent");
            var tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Top_Common_Tip);
            tipParamConfig.Content = tipsContent;
            dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
            yield return Yielders.GetWaitForSeconds(2.0f);
            AKRoomInfo pAKRoomInfo = new AKRoomInfo();
            pAKRoomInfo._roomID = overEmptyTableNotify._roomID;
            pAKRoomInfo._roomCarryMin = overEmptyTableNotify._roomCarryMin;
            pAKRoomInfo._roomCarryMax = overEmptyTableNotify._roomCarryMax;
            pAKRoomInfo._roomSmallBlind = overEmptyTableNotify._roomSmallBlind;
            pAKRoomInfo._roomSeatCount = overEmptyTableNotify._roomSeatCount;
            pAKRoomInfo._isAlreadyInRoom = overEmptyTableNotify._isAlreadyInRoom;
            ChangeRoomCallBack(pAKRoomInfo);
        }

        /// <summary>
        /// Moves the table to the room named in the notice. The empty-desk views are hidden, a
        /// 4-second success tip is shown, and ChangeRoomCallBack starts the switch. Nothing is
        /// waited on in the queue.
        /// </summary>
        protected CoroutineSynTask OnApiOverEmptyDeskMatch(IEvent evt)
        {
            Debug.Log("OnApiOverEmptyDeskMatch");
            if (null == m_GameDesk)
            {
                return null;
            }
            AKChangeRoomCanStart tipsOverEmptyTableNotify = evt.data as AKChangeRoomCanStart;
            if (tipsOverEmptyTableNotify == null)
            {
                return null;
            }
            dispatcher.Dispatch("HideAKEmptyDeskTips");
            dispatcher.Dispatch("HideAKEmptyTableView");
            string tipsContent = LocalizationManager.Instance().GetLocalizationText("MatchRoomSuccessTip");
            var tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Top_Common_Tip);
            tipParamConfig.Content = tipsContent;
            tipParamConfig.ShowTime = 4.0f;
            tipParamConfig.TopTipConfig.TopTipType = TipParamConfig.TypeTopTip.Type_Without_Title_Button;
            dispatcher.Dispatch("ShowCommonTip", tipParamConfig);

            // Only these fields of the notice are copied into the new room info; every other field
            // keeps its default.
            AKRoomInfo pAKRoomInfo = new AKRoomInfo();
            pAKRoomInfo._roomID = tipsOverEmptyTableNotify._roomID;
            pAKRoomInfo._roomCarryMin = tipsOverEmptyTableNotify._roomCarryMin;
            pAKRoomInfo._roomCarryMax = tipsOverEmptyTableNotify._roomCarryMax;
            pAKRoomInfo._roomSmallBlind = tipsOverEmptyTableNotify._roomSmallBlind;
            pAKRoomInfo._roomSeatCount = tipsOverEmptyTableNotify._roomSeatCount;
            pAKRoomInfo._isAlreadyInRoom = tipsOverEmptyTableNotify._isAlreadyInRoom;
            ChangeRoomCallBack(pAKRoomInfo);
            return null;
        }

        #endregion

        #region 人工智能
        /// <summary>
        /// Passes skill-description updates to the desk without waiting and without any sync check.
        /// </summary>
        protected CoroutineSynTask OnApiRefreshSkillDesc(IEvent evt)
        {
            Debug.Log("OnApiRefreshSkillDesc");
            if (null == m_GameDesk)
            {
                return null;
            }
            if (evt != null && evt.data != null)
            {
                AkSkillDescApi skillDesc = evt.data as AkSkillDescApi;
                if (null != skillDesc)
                {
                    m_GameDesk.RefreshSkillOnGaining(skillDesc);
                }
            }
            return null;
        }

        /// <summary>
        /// Applies role changes for the current game to the model, the helper and the desk, in that
        /// order, so the desk sees the updated model.
        /// </summary>
        protected CoroutineSynTask OnApiChangeRoleNotify(IEvent evt)
        {
            Debug.Log("OnApiChangeRoleNotify");
            if (null == m_GameDesk)
            {
                return null;
            }
            if (!_isGameSynced)
            {
                return null;
            }
            AKChangeRoleNotify change = evt.data as AKChangeRoleNotify;
            if (change == null || !change._gameID.Equals(m_CurrentGameID))
            {
                return null;
            }
            AKGameModel.Instance.SyncSeatedPlayer(change._NeedChangeRoleList);
            if (null != _subCtrlHelper)
            {
                _subCtrlHelper.UpdateUserModelInfo(change._NeedChangeRoleList);
            }
            m_GameDesk.ShowGameChangeRole(change);
            return null;
        }

        /// <summary>
        /// Shows the empty-desk state from the notice and returns the desk's task for the queue to
        /// wait on.
        /// </summary>
        protected CoroutineSynTask OnApiEmptyDeskNotify(IEvent evt)
        {
            Debug.Log("OnApiEmptyDeskNotify");
            if (null == m_GameDesk)
            {
                return null;
            }
            AKEmptyDeskNotify empty = evt.data as AKEmptyDeskNotify;
            if (empty == null)
            {
                return null;
            }
            // Turns the socket watchdog off while the desk is empty; a player join turns it on
            // again.
            _checkRoom = false;
            return m_GameDesk.ShowEmptyDesk(empty);
        }

        #endregion
    }
}
