/*
 * Limits how often the room list activity info is requested: the time of the last request is
 * compared against a 300-second interval, and resetting that time to -1 makes the next check
 * return true.
 */
using UnityEngine;

namespace VELLAVO.Manager
{
    // 控制大厅数据的请求频率：房间列表活动信息隔一段时间才重新请求
    public class FlowControlManager
    {
        private const float ROOM_LIST_ACTIVITY_UPDATE_INTERVAL = 300f;

        private static FlowControlManager _instance;

        public static FlowControlManager Instance()
        {
            if (_instance == null)
            {
                _instance = new FlowControlManager();
            }
            return _instance;
        }

        // 本次登录是否进过牌桌
        public bool _HasGoToTable = false;

        private float _roomListActivityUpdateTime = -1f;

        /// <summary>
        /// True when the time was never ticked or has been reset, or when at least 300 real seconds
        /// have passed; for example, if ticked at 100 s, it is false at 350 s and true from 400 s
        /// on.
        /// </summary>
        public bool IsToUpdateRoomListActivityInfo
        {
            get
            {
                return _roomListActivityUpdateTime < 0f
                    || Time.realtimeSinceStartup - _roomListActivityUpdateTime >= ROOM_LIST_ACTIVITY_UPDATE_INTERVAL;
            }
        }

        public void TickRoomListActivityInfoUpdateTime()
        {
            _roomListActivityUpdateTime = Time.realtimeSinceStartup;
        }

        // 房间活动有变化(推送 room_activity_hint)，下次打开房间列表时重新请求
        public void ResetAllHallActivityInfo()
        {
            _roomListActivityUpdateTime = -1f;
        }

        public void Clear()
        {
            _HasGoToTable = false;
            _roomListActivityUpdateTime = -1f;
        }
    }
}
