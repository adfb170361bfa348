/*
 * Keeps a process-wide cache of other players' data in two dictionaries keyed by user id: one for
 * base profile info and one for game statistics. The InsertInfo overload is chosen by argument
 * type and overwrites any earlier entry for that id. GetOtherBaseInfo and IsContainUserInfo read
 * only the base-info dictionary, and ClearData empties both.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    // 查看过的其他玩家信息缓存（按用户id）
    public class GameOtherUsersInfoModel
    {
        private static readonly GameOtherUsersInfoModel _instance = new GameOtherUsersInfoModel();
        public static GameOtherUsersInfoModel Instance { get { return _instance; } }

        private Dictionary<string, OtherBaseInfo> _baseInfos = new Dictionary<string, OtherBaseInfo>();
        private Dictionary<string, UserGameInfo> _gameInfos = new Dictionary<string, UserGameInfo>();

        public OtherBaseInfo GetOtherBaseInfo(string userId)
        {
            OtherBaseInfo info = null;
            if (!string.IsNullOrEmpty(userId))
            {
                _baseInfos.TryGetValue(userId, out info);
            }
            return info;
        }

        public bool IsContainUserInfo(string userId)
        {
            return !string.IsNullOrEmpty(userId) && _baseInfos.ContainsKey(userId);
        }

        /// <summary>
        /// Calls with a null or empty id, or with a null info, are ignored, so the cache never
        /// holds a null value.
        /// </summary>
        public void InsertInfo(string userId, OtherBaseInfo info)
        {
            if (string.IsNullOrEmpty(userId) || info == null)
            {
                return;
            }
            _baseInfos[userId] = info;
        }

        public void InsertInfo(string userId, UserGameInfo info)
        {
            if (string.IsNullOrEmpty(userId) || info == null)
            {
                return;
            }
            _gameInfos[userId] = info;
        }

        public void ClearData()
        {
            _baseInfos.Clear();
            _gameInfos.Clear();
        }
    }
}
