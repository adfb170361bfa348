/*
 * Keeps the signed-in player's profile and session flags in a single MonoBehaviour that survives
 * scene loads, and updates them from socket pushes for coins, diamonds, level, message and friend
 * counts, feedback replies and bankruptcy pay offers. Awake makes the first instance the
 * singleton, creates a private event dispatcher and registers the socket handlers, and OnDestroy
 * removes them. Per-user counters go through SelfPlayerPrefs, which stores them in PlayerPrefs
 * under keys built from the profile's user ID. SetUserInfo therefore has to run first, because
 * until a profile with a non-empty ID is set every SelfPlayerPrefs read returns its default and
 * every write is dropped. A bankruptcy offer runs a one-second countdown coroutine that is
 * adjusted for time spent paused, and it raises ShowBankruptcyIcon and HideBankruptcyIcon events
 * that views receive through AddListener or UpdateListener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using System.Text;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Views;
using System;
using System.Data;
using VELLAVO;
using MiniJSON;
using VELLAVO.Utils;

namespace VELLAVO.Manager
{
    /// <summary>
    /// Reached through Instance(), which returns null until the first instance's Awake has run.
    /// </summary>
    public class UserInfoManager : MonoBehaviour
    {
        /// <summary>
        /// Filled by SetUserInfo and set to an empty string by clear. SelfPlayerPrefs builds its
        /// keys from _selfBaseInfo._userID, not from this field.
        /// </summary>
        public string _userId { get; set; }
        /// <summary>
        /// Holds the same object that was passed to SetUserInfo, and the socket handlers change it
        /// in place. Per-user storage works only while this is non-null and its _userID is
        /// non-empty.
        /// </summary>
        public UserBaseInfo _selfBaseInfo { get; set; }

        /// <summary>
        /// Created once in Init and never replaced. It carries only the bankruptcy icon events to
        /// the callbacks added through AddListener, RemoveListener and UpdateListener.
        /// </summary>
        private IEventDispatcher _dispatcher;

        //破产补助
        protected BankruptRecommendPayNotify _bankruptPayNtfy;
        /// <summary>
        /// Handle of the running bankruptcy countdown. It is kept so a new offer or a reset can
        /// stop the old countdown, which keeps at most one coroutine decrementing _countDown.
        /// </summary>
        private Coroutine _bankruptcyCoroutine;
        public bool _isNeedLoadRecallFlag = false;
        public bool _isNeedUpgradeFbFriend = false;
        public RecallAwardInfo _recallAwardInfo = null;
        public BankruptAwardNotify _bankruptAwardNtfy { get; set; }
        public bool _bankruptNotifyShowFlag { get; set; }
        /// <summary>
        /// Timestamp from FormatUtil.GetUTCTimestamp, taken when the app pauses. While it is 0 no
        /// pause has been seen, so a resume event does not adjust the countdown.
        /// </summary>
        private int _enterBackgroundTime = 0;
        public int _activityNewTabCount { get; set; } //活动入口的NEW标签
        public int _activityAwardCount { get; set; } //活动入口的提示数字
        public int _enterHallTimes { get; set; }
        public bool _hasShowAcFlag { get; set; }
        public bool _isFBLoginTrouble { get; set; }
        /// <summary>
        /// Holds the stored system-message count from just before the last push overwrote it, so
        /// callers can compare the old and new values. Only OnApiUndisposeMsgCountNew and clear
        /// change it.
        /// </summary>
        public int _lastUndiposeSysMsgCount { get; private set; }
        public int _lastUndiposeRewardMsgCount { get; private set; }

        public List<RoomChatData> _roomChatList = new List<RoomChatData>();
        public ShopDiscountInfo _shopDiscountInfo = null;
        public AdvertiseListResponse _shopAdvertise = null;
        public RewardDisableResponse _rewardDisableResponse = null;

        public TFBaseRoleInfo _roleInfo = new TFBaseRoleInfo();
        public ShopRoleSwitch _shopRoleSwitch = null;

        public LeaveRoomResonType _lastGameLeaveRoomResonType { get; set; }
        public SelfCoinChange _curGameBalanceCoinChangeInfo { get; set; }
        public bool _isFBKickOutFlag { get; set; }
        public bool _isLoadPersonalInfo = false;
        public ShopLocalPaySwitch _localPaySwitch = null;

        public enum HallRedPointType
        {
            AllRedPoint = 0,    // 当前界面是否需要刷新红点
            FriendSystem,       // 好友系统
            MessageCenter,      // 消息中心
            SettingCenter,      // 设置中心
            RoleSystem,         // 角色系统（装备、聊天气泡、皮肤）
            Niudan,             // 扭蛋
        }

        /// <summary>
        /// Set by the first Awake. Instance() returns this value as it is, with no lazy creation.
        /// </summary>
        private static UserInfoManager _instance;

        public static UserInfoManager Instance()
        {
            return _instance;
        }

        // Use this for initialization
        void Awake()
        {
            // The first instance to wake becomes the singleton and initializes itself. Any later
            // copy destroys its GameObject and returns before DontDestroyOnLoad, so only one
            // manager keeps the socket handlers.
            if (_instance == null)
            {
                _instance = this;
                _instance.Init();
            }
            else if (_instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// Resets session fields in memory only. PlayerPrefs, the dispatcher and the socket
        /// listeners stay as they are, and _roleInfo keeps its object with only RoleID emptied. The
        /// call to SetBankruptPayNtfyToNull also stops the countdown and dispatches
        /// HideBankruptcyIcon. _isFBKickOutFlag and _rewardDisableResponse are not touched here.
        /// </summary>
        public void clear()
        {
            _userId = "";
            _activityNewTabCount = 0;
            _activityAwardCount = 0;
            _enterHallTimes = 0;
            _hasShowAcFlag = false;
            _selfBaseInfo = null;
            _isFBLoginTrouble = false;
            if(_roomChatList != null)
                _roomChatList.Clear();
            SetBankruptPayNtfyToNull();
            _isNeedLoadRecallFlag = false;
            _isNeedUpgradeFbFriend = false;
            _recallAwardInfo = null;
            _lastUndiposeSysMsgCount = 0;
            _lastUndiposeRewardMsgCount = 0;

            _shopDiscountInfo = null;
            _shopAdvertise = null;
            _shopRoleSwitch = null;
            if (_roleInfo != null)
                _roleInfo.RoleID = "";
            _lastGameLeaveRoomResonType = LeaveRoomResonType.None;
            _curGameBalanceCoinChangeInfo = null;
            _isLoadPersonalInfo = false;
            _localPaySwitch = null;
        }

        /// <summary>
        /// 本地用户数据
        /// </summary>
        /// <param name="param"></param>
        public void SetUserInfo(UserBaseInfo param)
        {
            // param must be non-null because it is dereferenced at once. Its reference is stored,
            // so later edits through UpdateUserInfo and the socket handlers change the caller's
            // object too. From here on SelfPlayerPrefs keys use param._userID.
            _userId = param._userID;
            _selfBaseInfo = param;
            NativeServiceManager.Instance().SetBuglyUserId(_userId);
            NativeServiceManager.Instance().SetReferrerReceiverUserId(_userId);
        }

        /// <summary>
        /// Merges a partial profile update: empty strings for name, sex, address and head URL leave
        /// those fields unchanged. If no profile is loaded yet, it creates a blank one that has no
        /// _userID, so SelfPlayerPrefs still treats the user as absent.
        /// </summary>
        public void UpdateUserInfo(ModifyBaseInfo info)
        {
            if(info == null)
            {
                Debug.LogError("UpdateUserInfo failed. invalid info");
                return;
            }

            if (_selfBaseInfo == null)
            {
                _selfBaseInfo = new UserBaseInfo();
            }

            if (!string.IsNullOrEmpty(info._name))
            {
                _selfBaseInfo._name = info._name;
            }

            if (!string.IsNullOrEmpty(info._sex))
            {
                _selfBaseInfo._sex = info._sex;
            }

            if (!string.IsNullOrEmpty(info._address))
            {
                _selfBaseInfo._address = info._address;
            }

            if (!string.IsNullOrEmpty(info._headUrl))
            {
                _selfBaseInfo._headUrl = info._headUrl;
            }

            {
                // Unlike the fields above, the custom sign is always copied, so a null or empty
                // sign in info clears the stored one. For example, info with _name "A" and every
                // other field empty changes the name and blanks the sign.
                _selfBaseInfo._customSign = info._customSign;
            }
        }

        /// <summary>
        /// Expects _selfBaseInfo to be set already; it is not created here as UpdateUserInfo does.
        /// </summary>
        public void UpdateUserAvatar(string url)
        {
            _selfBaseInfo._headUrl = url;
        }

        /// <summary>
        /// Runs only from Awake for the instance that becomes the singleton.
        /// </summary>
        void Init()
        {
            if (_dispatcher == null)
            {
                _dispatcher = new EventDispatcher();
            }

            UpdateSocketListener(true);
        }
        /// <summary>
        /// Passing true registers the eight handlers and false removes the same eight, so the add
        /// and remove calls pair up. Both use these event names with SocketManger.
        /// </summary>
        protected void UpdateSocketListener(bool toAdd)
        {
            SocketManger.Instance().UpdateListener(toAdd, "feedback_reply", OnApiFeedBackMsg);
            SocketManger.Instance().UpdateListener(toAdd, "pending_friend", OnPendingFriend);
            SocketManger.Instance().UpdateListener(toAdd, "pending_fans_msg_count", OnMessageFriend);
            SocketManger.Instance().UpdateListener(toAdd, "undispose_msg_count_new", OnApiUndisposeMsgCountNew);

            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
            SocketManger.Instance().UpdateListener(toAdd, "level_up", OnApiLevelUp);
            SocketManger.Instance().UpdateListener(toAdd, "bankrupt_recommend_pay_new", OnBankruptRecommendPay);
        }

        /// <summary>
        /// Removes the socket handlers that Init added.
        /// </summary>
        public void OnDestroy()
        {
            UpdateSocketListener(false);
        }

        /// <summary>
        /// Exceptions from the dispatcher are logged and swallowed, so the caller gets no sign that
        /// the listener was not added. RemoveListener and UpdateListener below follow the same
        /// pattern.
        /// </summary>
        public void AddListener(System.Object evt, EventCallback callback)
        {
            try
            {
                _dispatcher.AddListener(evt, callback);
            }
            catch(Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        public void RemoveListener(System.Object evt, EventCallback callback)
        {
            try
            {
                _dispatcher.RemoveListener(evt, callback);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        public void UpdateListener(bool toAdd, System.Object evt, EventCallback callback)
        {
            try
            {
                _dispatcher.UpdateListener(toAdd, evt, callback);
            }
            catch(Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        /// <summary>
        /// Saves each reply that has info to the local database as a FeedbackMsgInfo with itemType
        /// "1", then raises the per-user feedback counter by one. A payload with no info is
        /// ignored.
        /// </summary>
        void OnApiFeedBackMsg(IEvent evt)
        {
            if(evt == null)
            {
                Debug.LogError("[OnApiFeedBackMsg] failed. evt is null");
                return;
            }
            try
            {
                GetServerFeedbackManualResponseParameter evtData = evt.data as GetServerFeedbackManualResponseParameter;
                if (evtData == null)
                {
                    Debug.LogError("[OnApiFeedBackMsg] failed. response is null");
                    return;
                }

                if (evtData.info != null)
                {
                    FeedbackMsgInfo item = new FeedbackMsgInfo();
                    item.itemType = "1";
                    item.m_SysMsgInfo = evtData.info;
                    DBManager.Instance().SaveFeedBack(item);

                    Instance().AddFeedbackReplyCount(1);
                }
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        void OnPendingFriend(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("[OnPendingFriend] failed. evt is null");
                return;
            }

            try
            {
                PendingFriend pendingFriend = evt.data as PendingFriend;
                if (pendingFriend == null)
                {
                    Debug.LogError("[OnPendingFriend] failed. pendingFriend is null");
                    return;
                }

                // Overwrites the stored count with the server's value instead of adding to it,
                // unlike AddFriendApplyCount.
                UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.FriendApplyUndisposed, pendingFriend._waitPendingCount);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        void OnMessageFriend(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("[OnMessageFriend] failed. evt is null");
                return;
            }

            try
            {
                MessageFriend messageFriend = evt.data as MessageFriend;
                if (messageFriend == null)
                {
                    Debug.LogError("[OnMessageFriend] failed. messageFriend is null");
                    return;
                }

                // Same as above: the server's message count replaces the stored one.
                UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.FriendMessageUndisposed, messageFriend._messageCount);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        void OnClubJoinPendingMsg(IEvent evt)
        {
        }

        void OnClubSeatPendingMsg(IEvent evt)
        {
        }

        /// <summary>
        /// A value of -1 for either count means that counter is left unchanged. Before an
        /// overwrite, the currently stored value is copied into the matching _last field. Example:
        /// stored system count 2 and a push of _sysCount 5 with _rewardCount -1 gives
        /// _lastUndiposeSysMsgCount 2 and a stored system count of 5, and the reward count stays as
        /// it was.
        /// </summary>
        public void OnApiUndisposeMsgCountNew(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("[OnApiUndisposeMsgCountNew] failed. evt is null");
                return;
            }

            try
            {
                UndisposeMsgCountNew undisposeMsgCount = evt.data as UndisposeMsgCountNew;
                if (undisposeMsgCount == null)
                {
                    Debug.LogError("[OnApiUndisposeMsgCount] failed. undisposeMsgCount is null");
                    return;
                }

                if (undisposeMsgCount._sysCount != -1)
                {
                    _lastUndiposeSysMsgCount = GetUndisposedSysMsgCount();
                    UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.UndisposeSysMessageCount, undisposeMsgCount._sysCount);
                }
                if (undisposeMsgCount._rewardCount != -1)
                {
                    _lastUndiposeRewardMsgCount = GetUndisposedRewardMsgCount();
                    UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.UndisposeRewardMessageCount, undisposeMsgCount._rewardCount);
                }
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        public int GetUndisposedSysMsgCount()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.UndisposeSysMessageCount, 0);
        }

        public int GetUndisposedRewardMsgCount()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.UndisposeRewardMessageCount, 0);
        }

        public int GetFeedbackCount()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.FeedbackReply, 0);
        }

        /// <summary>
        /// Returns 1 when the server's newest version is numerically higher than
        /// Application.version, and 0 otherwise, including when no version info or an empty string
        /// is present. Dot-separated parts are compared left to right as integers; a part that is
        /// missing or not numeric counts as 0.
        /// </summary>
        public int GetVersionUpdateCount()
        {
            VersionInfo info = AccountManager.Instance().m_versionInfo;
            if (info == null)
            {
                return 0;
            }

            string newVersion = info.m_newestVersion;
            string currVersion = Application.version;

            if (string.IsNullOrEmpty(newVersion) || string.IsNullOrEmpty(currVersion))
            {
                return 0;
            }

            // retrive "V" and only compare number
            char daHead = newVersion[0];
            if (daHead.ToString().ToUpper().Equals("V"))
            {
                // Replace strips every occurrence of that exact character, not only the leading
                // one.
                newVersion = newVersion.Replace(daHead.ToString(), "");
            }

            // Example: "V1.2.10" becomes "1.2.10". Against "1.2.9", parts 1=1 and 2=2, then 10>9,
            // so the result is 1. "1.2" against "1.2.0" never differs and falls through to 0.
            string[] newParts = newVersion.Split('.');
            string[] currParts = currVersion.Split('.');
            int partCount = Math.Max(newParts.Length, currParts.Length);

            for (int i = 0; i < partCount; ++i)
            {
                int newNum = 0;
                int currNum = 0;
                if (i < newParts.Length)
                {
                    int.TryParse(newParts[i], out newNum);
                }
                if (i < currParts.Length)
                {
                    int.TryParse(currParts[i], out currNum);
                }
                if (newNum != currNum)
                {
                    if (newNum > currNum)
                    {
                        return 1; 
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            return 0;
        }


        /// <summary>
        /// Read-modify-write on the per-user counter. With no profile loaded the read returns 0 and
        /// the write is skipped.
        /// </summary>
        public void AddFeedbackReplyCount(int addCount)
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.FeedbackReply, UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.FeedbackReply, 0) + addCount);
        }

        public void ResetFeedbackCount()
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.FeedbackReply, 0);
        }

        public int GetFriendMessageCount()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.FriendMessageUndisposed, 0);
        }

        public int GetFriendApplyCount()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.FriendApplyUndisposed, 0);
        }

        public void AddFriendApplyCount(int addCount)
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.FriendApplyUndisposed, UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.FriendApplyUndisposed, 0) + addCount);
        }

        public void ResetFriendApplyCount()
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.FriendApplyUndisposed, 0);
        }

        /// <summary>
        /// Stores the pushed coin total as an absolute value in _chipsCount. The update is dropped,
        /// with only a log, if no profile is loaded yet. This handler and the diamond handler below
        /// have no try/catch.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
        {
            if(evt == null)
            {
                Debug.LogError("UserInfoManager | [OnApiCoinsChange]: evt is null");
                return;
            }

            if(_selfBaseInfo == null)
            {
                Debug.LogError("UserInfoManager | [OnApiCoinsChange]: _selfBaseInfo is null");
                return;
            }

            SelfCoinChange coinChange = evt.data as SelfCoinChange;
            if (coinChange == null)
            {
                Debug.LogError("UserInfoManager | [OnApiCoinsChange]: coinChange is null");
                return;
            }

            this._selfBaseInfo._chipsCount = coinChange._coinsCount;
        }

        /// <summary>
        /// Same shape as the coin handler, but for the absolute diamond total.
        /// </summary>
        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("UserInfoManager | [OnApiDiamondsChange]: evt is null");
                return;
            }

            if (_selfBaseInfo == null)
            {
                Debug.LogError("UserInfoManager | [OnApiDiamondsChange]: _selfBaseInfo is null");
                return;
            }

            SelfDiamondChange coinChange = evt.data as SelfDiamondChange;
            if (coinChange == null)
            {
                Debug.LogError("UserInfoManager | [OnApiDiamondsChange]: coinChange is null");
                return;
            }

            this._selfBaseInfo._diamondsCount = coinChange._diamondsCount;
        }

        /// <summary>
        /// Copies the new level, current exp and next total exp into the profile as strings. If
        /// _selfBaseInfo or its _levelInfo is null, the NullReferenceException is caught and
        /// logged, and the update is lost.
        /// </summary>
        private void OnApiLevelUp(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("[OnApiLevelUp]: evt is null");
                return;
            }

            try
            {
                SelfLevelUp levelUpInfo = evt.data as SelfLevelUp;
                if (levelUpInfo == null)
                {
                    Debug.LogError("[OnApiLevelUp]: levelUpInfo is null");
                    return;
                }

                // update self level info
                {
                    _selfBaseInfo._levelInfo._exp = levelUpInfo._curExp.ToString();
                    _selfBaseInfo._levelInfo._level = levelUpInfo._newLevel.ToString();
                    _selfBaseInfo._levelInfo._maxexp = levelUpInfo._nextTotalExp.ToString();
                }
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        /// <summary>
        /// If a countdown is still running, the new offer inherits the remaining seconds instead of
        /// its own value, so repeated pushes do not restart the timer. Example: 40 seconds left and
        /// a push with 300 gives 40. The offer is then stored and may pop the pay view.
        /// </summary>
        private void OnBankruptRecommendPay(IEvent evt)
        {
            if (evt == null)
            {
                Debug.LogError("[OnBankruptRecommendPay]: evt is null");
                return;
            }

            try
            {
                Debug.Log("OnBankruptRecommendPay");
                BankruptRecommendPayNotify tempPayNtfy = evt.data as BankruptRecommendPayNotify;
                if (tempPayNtfy == null)
                {
                    Debug.LogError("[OnBankruptRecommendPay] tempPayNtfy == null");
                    return;
                }
                if (_bankruptPayNtfy != null && _bankruptPayNtfy._countDown > 0)
                {
                    Debug.Log(string.Format("_bankruptPayNtfy is not null, reset tempPayNtfy._countDown to {0}", _bankruptPayNtfy._countDown.ToString()));
                    tempPayNtfy._countDown = _bankruptPayNtfy._countDown;
                }
                SetBankruptPayNtfy(tempPayNtfy, true);
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        public BankruptRecommendPayNotify GetBankruptPayNtfy()
        {
            return _bankruptPayNtfy;
        }

        /// <summary>
        /// Unity calls this with true when the app goes to the background and false when it
        /// returns. On return, the elapsed time is subtracted from the offer's countdown and
        /// clamped to 0. Example: a countdown of 120 with 50 away leaves 70, and 200 away leaves 0,
        /// so the coroutine ends at its next check.
        /// </summary>
        public void OnApplicationPause(bool pause)
        {
            try
            {
                if (pause)
                {
                    Debug.Log("UserInfoManager OnApplicationPause, pause = true ");
                    _enterBackgroundTime = FormatUtil.GetUTCTimestamp();
                }
                else
                {
                    Debug.Log("UserInfoManager OnApplicationPause, pause = false ");
                    if (_enterBackgroundTime == 0)
                    {
                        return;
                    }
                    int enterForegroundTime = FormatUtil.GetUTCTimestamp();
                    int pastTime = enterForegroundTime - _enterBackgroundTime;
                    if (_bankruptPayNtfy != null && _bankruptPayNtfy._countDown > 0)
                    {
                        _bankruptPayNtfy._countDown = _bankruptPayNtfy._countDown - pastTime;
                        if (_bankruptPayNtfy._countDown < 0)
                        {
                            _bankruptPayNtfy._countDown = 0;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
            }
        }

        /// <summary>
        /// A non-null offer replaces the current one, restarts the countdown, shows the icon and
        /// clears the show flag. A null offer behaves like SetBankruptPayNtfyToNull.
        /// </summary>
        public void SetBankruptPayNtfy(BankruptRecommendPayNotify tempPayNtfy, bool NeedShowBankruptcy = true)
        {
            Debug.Log("SetBankruptPayNtfy");
            if (tempPayNtfy != null)
            {
                _bankruptPayNtfy = tempPayNtfy;
                // StartCoroutine runs the iterator up to its first yield right away. An offer
                // whose _countDown is 0 or less is therefore cleared, with HideBankruptcyIcon
                // dispatched, before ShowBankruptcyIcon goes out on the next line.
                StartUpdateCountDown();
                _dispatcher.Dispatch("ShowBankruptcyIcon", null);
                _bankruptNotifyShowFlag = false;
                if (NeedShowBankruptcy)
                {
                    // The pay view is queued only when the active scene is Lobby and the last
                    // scene saved in PlayerPrefs is AKGameRoom. In that case
                    // _bankruptNotifyShowFlag is set to true.
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Lobby") 
                        && "AKGameRoom".Equals(PlayerPrefs.GetString(PrefsKey.ksLastSceneName, "")))
                    {
                        _bankruptNotifyShowFlag = true;
                        ContinuPopViewManager.Instance().SetWindowDicState("ShowBankruptcyPayView", PopViewState.State_Ready);
                    }
                }
                return;
            }
            else
            {
                SetBankruptPayNtfyToNull();
            }
        }

        /// <summary>
        /// Stops any earlier countdown first, so two coroutines never decrement the same
        /// _countDown.
        /// </summary>
        void StartUpdateCountDown()
        {
            if (_bankruptcyCoroutine != null)
            {
                StopCoroutine(_bankruptcyCoroutine);
                _bankruptcyCoroutine = null;
            }
            _bankruptcyCoroutine = StartCoroutine(UpdateBankruptCountDown());
        }

        /// <summary>
        /// Subtracts one from _countDown after each one-second wait. Once the value reaches 0, or
        /// the offer is set to null elsewhere, it clears the offer, the flag and its own handle and
        /// dispatches HideBankruptcyIcon. When SetBankruptPayNtfyToNull stops it early, that tail
        /// does not run, but that method dispatches the hide event itself.
        /// </summary>
        IEnumerator UpdateBankruptCountDown()
        {
            while (_bankruptPayNtfy != null && _bankruptPayNtfy._countDown > 0)
            {
                yield return Yielders.GetWaitForSeconds(1f);
                _bankruptPayNtfy._countDown--;
            }
            _bankruptNotifyShowFlag = false;
            _bankruptPayNtfy = null;
            _bankruptcyCoroutine = null;
            Debug.Log("_countDown less than 0 and hide BankruptcyIcon");
            _dispatcher.Dispatch("HideBankruptcyIcon", null);
        }

        /// <summary>
        /// Full reset of bankruptcy state: stops the countdown, hides the icon and clears both the
        /// pay offer and the award notice along with the show flag.
        /// </summary>
        public void SetBankruptPayNtfyToNull()
        {
            Debug.Log("SetBankruptPayNtfyToNull");
            if (_bankruptcyCoroutine != null)
            {
                StopCoroutine(_bankruptcyCoroutine);
                _bankruptcyCoroutine = null;
            }
            Debug.Log("SetBankruptPayNtfyToNull, hide BankruptcyIcon");
            _dispatcher.Dispatch("HideBankruptcyIcon", null);
            _bankruptPayNtfy = null;
            _bankruptAwardNtfy = null;
            _bankruptNotifyShowFlag = false;
        }

        /// <summary>
        /// Stored per user as 1 or 0. It reads false while no profile is loaded.
        /// </summary>
        public bool IsUserGameFillCarry()
        {
            return (UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.IsTXGameFillCarry, 0) > 0);
        }

        public void SetUserGameFillCarry(bool fillCarry)
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.IsTXGameFillCarry, fillCarry ? 1 : 0);
        }



        public int GetLoginToHallTimes()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.LoginToHallTimes, 0);
        }

        /// <summary>
        /// Adds one to the per-user counter. With no profile loaded, nothing is written.
        /// </summary>
        public void IncreaseLoginToHallTimes()
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(UserStoreKeys.LoginToHallTimes, 1 + UserInfoManager.SelfPlayerPrefs.GetInt(UserStoreKeys.LoginToHallTimes, 0));
        }

        /// <summary>
        /// Records a per-user key for a positive activity ID and keeps the first value written. IDs
        /// of 0 or less are ignored. The key is built with StringBuilderHelper.GetPathString.
        /// </summary>
        public void AddActNewIconLocalKey(int actId)
        {
            if(actId <= 0)
            {
                return;
            }
            string actIdStr = actId.ToString();
            string ketStr = StringBuilderHelper.GetPathString(UserStoreKeys.ActivityNewIconKey, actIdStr);
            if (!UserInfoManager.SelfPlayerPrefs.HasKey(ketStr))
            {
                UserInfoManager.SelfPlayerPrefs.SetInt(ketStr, actId);
            }
        }

        public bool JudgeHasActNewLocalKey(int actId)
        {
            // The key here is built by plain string concatenation of the prefix and the ID. It
            // returns false when no profile is loaded.
            string keyStr = UserStoreKeys.ActivityNewIconKey + actId;
            return UserInfoManager.SelfPlayerPrefs.HasKey(keyStr);
        }

        /// <summary>
        /// Writes to global PlayerPrefs rather than SelfPlayerPrefs, so the last account stays
        /// readable before any profile is loaded. info must be non-null. A new save overwrites the
        /// previous one.
        /// </summary>
        public void SaveLastFBLoginSuccessAccount(FBUserInfo info)
        {
            Debug.LogFormat("saveLastfbAccount1 : {0}", info._name);
            
            string infoJson = MiniJSON.Json.Serialize(info.ToDictionary());
            Debug.LogFormat("saveLastfbAccount2 : {0}", infoJson);
            PlayerPrefs.SetString("LastTimeFBLoginSuccessAccount", infoJson);
            Debug.LogFormat("saveLastfbAccount3 : {0}", info._name);
        }

        /// <summary>
        /// Returns null when the stored JSON does not deserialize to a dictionary or
        /// FBUserInfo.FromDictionary rejects it. Any exception is also logged and turned into null.
        /// </summary>
        public FBUserInfo GetLastFBLoginSuccessAccount()
        {
            try
            {
                FBUserInfo fbuserInfo = new FBUserInfo();
                string resInfoStr = PlayerPrefs.GetString("LastTimeFBLoginSuccessAccount", "");
                IDictionary infoDict = MiniJSON.Json.Deserialize(resInfoStr) as IDictionary;
                if (infoDict == null)
                {
                    Debug.LogErrorFormat("[GetLastFBLoginSuccessAccount] failed. dict invalid. infostr: {0}", resInfoStr);
                    return null;
                }

                if (!fbuserInfo.FromDictionary(infoDict))
                {
                    Debug.LogErrorFormat("[GetLastFBLoginSuccessAccount] invalid  FBUserInfo.{0}", resInfoStr);
                    return null;
                }

                return fbuserInfo;
            }
            catch (Exception exp)
            {
                Debug.LogException(exp);
                return null;
            }
        }

        public void ClearFBAccountInfo()
        {
            PlayerPrefs.DeleteKey("LastTimeFBLoginSuccessAccount");
        }

       // 保存google订单
        public void SaveGoogleOrder(string orderJson)
        {
            // Per-user single slot: a new order overwrites the previous one, and the save is
            // dropped when no profile is loaded.
            SelfPlayerPrefs.SetString("GoogleOrderSaveKey", orderJson);
        }

        //获取保存的订单信息（谷歌充值）
        public string GetSaveGoogleOrder()
        {
            // Returns an empty string when nothing is saved or no profile is loaded.
            string orderInfo = SelfPlayerPrefs.GetString("GoogleOrderSaveKey", "");
            Debug.LogFormat("orderInfo = {0}",orderInfo);
            return orderInfo;
        }


        /// <summary>
        /// Returns false until a reward-disable response has been stored.
        /// </summary>
        public bool IsSignAwardEnable()
        {
            if(_rewardDisableResponse == null)
            {
                return false;
            }
            return _rewardDisableResponse.IsSignAwardEnable();
        }

        /// <summary>
        /// Wraps PlayerPrefs so each key is stored under a name built from the current user ID, "|"
        /// and the key, which keeps different users' values apart on one device. With no profile or
        /// an empty ID, it logs the failure, getters return the given default, HasKey returns
        /// false, and setters and DeleteKey do nothing.
        /// </summary>
        public static class SelfPlayerPrefs
        {
            static bool IsSelfBaseInfoEmpty()
            {
                // Read on every call, so switching the profile through SetUserInfo switches which
                // user's values are seen at once.
                if (UserInfoManager.Instance()._selfBaseInfo == null || string.IsNullOrEmpty(UserInfoManager.Instance()._selfBaseInfo._userID))
                {
                    Debug.LogError("SelfPlayerPrefs | Instance()._selfBaseInfo | _selfBaseInfo._userID = null");
                    return true;
                }
                return false;
            }

            public static void DeleteAll()
            {
            }

            public static void DeleteKey(string key)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("DeleteKey {0} failed", key);
                    return;
                }
                // Deletes only the current user's copy of the key.
                PlayerPrefs.DeleteKey(StringBuilderHelper.GetPathString(UserInfoManager.Instance()._selfBaseInfo._userID, "|", key));
            }

            public static float GetFloat(string key, float defaultValue)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("GetFloat {0} failed", key);
                    return defaultValue;
                }
                return PlayerPrefs.GetFloat(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key), defaultValue);
            }

            public static int GetInt(string key, int defaultValue)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("GetInt {0} failed", key);
                    return defaultValue;
                }
                return PlayerPrefs.GetInt(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key), defaultValue);
            }

            public static string GetString(string key, string defaultValue)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("GetInt {0} failed", key);
                    return defaultValue;
                }
                return PlayerPrefs.GetString(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key), defaultValue);
            }

            public static void SetFloat(string key, float value)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("SetFloat {0} failed", key);
                    return;
                }
                PlayerPrefs.SetFloat(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key), value);
            }

            public static void SetInt(string key, int value)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("SetInt {0} failed", key);
                    return;
                }
                PlayerPrefs.SetInt(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key), value);
            }

            public static void SetString(string key, string value)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("SetString {0} failed", key);
                    return;
                }

                PlayerPrefs.SetString(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key), value);
            }

            public static bool HasKey(string key)
            {
                if (IsSelfBaseInfoEmpty())
                {
                    Debug.LogErrorFormat("HasKey {0} failed", key);
                    return false;
                }
                return PlayerPrefs.HasKey(StringBuilderHelper.GetPathString(
                    UserInfoManager.Instance()._selfBaseInfo._userID,
                    "|",
                    key));
            }
        }

        /// <summary>
        /// Key names for per-user values. Changing a string orphans the values already stored under
        /// the old name. GetLastFBLoginSuccessAccount and SaveGoogleOrder use their strings
        /// directly instead of these constants, and the Facebook one is stored without the user
        /// prefix.
        /// </summary>
        private static class UserStoreKeys
        {
            public const string LoginToHallTimes = "LoginToHallTimes";
            public const string IsTXGameFillCarry = "IsTXGameFillCarry";
            public const string FeedbackReply = "FeedbackReply";
            public const string FriendApplyUndisposed = "FriendApplyUndisposed";
            public const string FriendMessageUndisposed = "FriendMessageUndisposed";
            public const string UndisposeSysMessageCount = "UndisposeSysMessageCount";
            public const string UndisposeRewardMessageCount = "UndisposeRewardMessageCount";
            public const string DailyTaskAchieveCount = "DailyTaskAchieveCount";
            public const string ActivityNewIconKey = "ActivityNewTabIconKey";
            public const string LastFBLoginSuccessAccount = "LastTimeFBLoginSuccessAccount";
            public const string GoogleOrderSaveKey = "GoogleOrderSaveKey";
            public const string ClubJoinOpendindMsgCount = "ClubJoinOpendindMsgCount";
            public const string ClubSeatOpendindMsgCount = "ClubSeatOpendindMsgCount";
        }
    }
}
