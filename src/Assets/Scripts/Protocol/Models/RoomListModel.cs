/*
 * Lazily created singleton that holds the lobby's room list state: rooms by blind, per-slot
 * display configs, activity task lists and a prop cost table. SetRoomItemDataList derives
 * RoomItemDataList by pairing each room with the config at the same index and with the first shown
 * activity whose small blind equals the room blind. Every setter that changes rooms, activities or
 * task effects calls it again, so the derived list is rebuilt rather than edited. Task effect
 * flags are kept as a list of blinds that SetRoomEffectActData fills and
 * GetCurActItemsTaskInfoEffectState consumes one blind at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VELLAVO;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public class RoomListModel
    {
        private List<AKBlindRoomInfo> _roomBlindList = new List<AKBlindRoomInfo>();
        /// <summary>
        /// Filled only by SetLocalRoomConfig, always with _configCount entries, so rooms past that
        /// count get no config.
        /// </summary>
        private List<LocalRoomItemConfig> _localConfigList = new List<LocalRoomItemConfig>();
        /// <summary>
        /// The activities used when building item data. After SetRoomActList it is the same list
        /// object as _allRoomActivityList.
        /// </summary>
        private List<RoomActivityInfo> _showActivityList = new List<RoomActivityInfo>();
        private List<RoomActivityInfo> _allRoomActivityList = new List<RoomActivityInfo>();
        private List<RoomItemData> _roomItemDataList = new List<RoomItemData>();
        private AKLastBlind _akLastBlind = null;
        private static RoomListModel _roomListModel;
        private Dictionary<string, long> _propCostCfg = new Dictionary<string, long>();
        private const int _configCount = 12;
        /// <summary>
        /// Blinds of rooms whose task progress effect should play. A blind may appear more than
        /// once, and each query removes one occurrence.
        /// </summary>
        public List<long> _curActTaskEffectState;

        public static RoomListModel Instance
        {
            get
            {
                if (_roomListModel == null)
                {
                    _roomListModel = new RoomListModel();
                }
                return _roomListModel;
            }
        }

        /// <summary>
        /// Leaves _allRoomActivityList, _propCostCfg and the effect list as they are. When
        /// _showActivityList still shares its list object with _allRoomActivityList, clearing it
        /// empties both.
        /// </summary>
        public void Clear()
        {
            this._showActivityList.Clear();
            this._localConfigList.Clear();
            this._roomBlindList.Clear();
            this._roomItemDataList.Clear();
            this._akLastBlind = null;
        }

        public void SetRoomList(List<AKBlindRoomInfo> roomList)
        {
            if (roomList == null)
            {
                return;

            }

            // Keeps the caller's list object itself, so later changes the caller makes to it show
            // here.
            this._roomBlindList = roomList;
            SetRoomItemDataList();

        }

        public List<AKBlindRoomInfo> RoomInfoList
        {
            get
            {
                return this._roomBlindList;
            }
        }

        /// <summary>
        /// 通过房间列表和活动列表数据生产 单个房间数据。
        /// </summary>
        private void SetRoomItemDataList()
        {
            // Rebuilds the whole derived list and drops earlier RoomItemData objects. Flags set by
            // ResetRecommendItem are therefore lost until it runs again.
            _roomItemDataList.Clear();
            for (int i = 0; i < _roomBlindList.Count; i++)
            {
                RoomItemData roomItemData = new RoomItemData();
                roomItemData.roomInfo = _roomBlindList[i];
                if (_localConfigList.Count > i)
                {
                    roomItemData.roomItemConfig = _localConfigList[i];
                }

                for (int j = 0; j < _showActivityList.Count; j++)
                {
                    // Only the first activity with a matching blind is used, and a room with none
                    // keeps listActTaskInfo null.
                    if (_showActivityList[j].small_blind == roomItemData.roomInfo._roomBlind)
                    {
                        roomItemData.listActTaskInfo = _showActivityList[j].listRATaskInfo;
                        break;
                    }
                }
                _roomItemDataList.Add(roomItemData);
            }
        }

        public List<RoomItemData> RoomItemDataList
        {
            get
            {
                return _roomItemDataList;
            }
        }

        /// <summary>
        /// 使用服务端配置的数据更新原有的本地配置文件。
        /// </summary>
        /// <param name="localRoomItemConfig"></param>
        public void SetLocalRoomConfig(LocalRoomItemConfigApi localRoomItemConfig)
        {
            if (localRoomItemConfig == null)
            {
                return;
            }

            _localConfigList.Clear();
            for (int i = 0; i < _configCount; i++)
            {
                LocalRoomItemConfig cfg = new LocalRoomItemConfig();

                if (localRoomItemConfig.Name_Image_BG_List.Count > i)
                {
                    cfg.Name_Image_BG = localRoomItemConfig.Name_Image_BG_List[i];
                }
                if (localRoomItemConfig.Name_Image_Chip_List.Count > i)
                {
                    cfg.Name_Image_Chip = localRoomItemConfig.Name_Image_Chip_List[i];
                }

                if (localRoomItemConfig.Color_Room_Text_Assets_List.Count > i)
                {
                    ColorUtility.TryParseHtmlString(localRoomItemConfig.Color_Room_Text_Assets_List[i], out cfg.Color_Room_Text_Assets);
                }

                if (localRoomItemConfig.Color_Text_Buta_List.Count > i)
                {
                    ColorUtility.TryParseHtmlString(localRoomItemConfig.Color_Text_Buta_List[i], out cfg.Color_Text_Buta);
                }

                if (localRoomItemConfig.Color_Chip_Number_Text_Outline_List.Count > i)
                {
                    ColorUtility.TryParseHtmlString(localRoomItemConfig.Color_Chip_Number_Text_Outline_List[i], out cfg.Color_Text_Chip_Number_Outline);
                }

                if (localRoomItemConfig.Color_Player_Online_Count_List.Count > i)
                {
                    ColorUtility.TryParseHtmlString(localRoomItemConfig.Color_Player_Online_Count_List[i], out cfg.Color_Player_Online_Count);
                }

                if (localRoomItemConfig.Color_EF_Recommend_List.Count > i)
                {
                    ColorUtility.TryParseHtmlString(localRoomItemConfig.Color_EF_Recommend_List[i], out cfg.Color_EF_Recommend);
                }

                cfg.Image_Point_Green = localRoomItemConfig.Image_Point_Green;
                cfg.Image_Point_Yellow = localRoomItemConfig.Image_Point_Yellow;
                cfg.Image_Point_Red = localRoomItemConfig.Image_Point_Red;

                this._localConfigList.Add(cfg);
            }
        }

        public List<LocalRoomItemConfig> LocalRoomConfigList
        {
            get
            {
                return this._localConfigList;
            }
        }

        public AKBlindRoomInfo GetAKRoomInfo(long roomBlind)
        {
            // FindIndex returns -1 when no room has this blind, and the range check turns that
            // into a null result.
            int roomIndex = _roomBlindList.FindIndex(item => { return roomBlind == item._roomBlind; });
            AKBlindRoomInfo akBlindRoom = null;
            if (roomIndex >= 0 && roomIndex < _roomBlindList.Count)
            {
                akBlindRoom = _roomBlindList[roomIndex];
            }

            return akBlindRoom;
        }

        public AKBlindRoomInfo GetRecommendRoomInfo(long chipsCount)
        {
            AKBlindRoomInfo akBlindInfo = null;
            foreach (AKBlindRoomInfo item in _roomBlindList)
            {
                // The chip range includes the minimum and excludes the maximum. With rooms
                // [1000,10000) and [10000,50000), 10000 chips picks the second; the first match in
                // list order wins.
                if (chipsCount >= item._roomChipMin && chipsCount < item._roomChipMax)
                {
                    akBlindInfo = item;
                    Debug.Log(StringBuilderHelper.GetPathString(new string[] { "default blind : ", item._roomBlind.ToString() }));
                    break;
                }
            }

            return akBlindInfo;
        }

        public void ResetRecommendItem(long chipsCount)
        {
            // Uses the same rule as GetRecommendRoomInfo. The index fits _roomItemDataList because
            // that list is built from _roomBlindList in the same order. With no matching room the
            // index is -1 and every item is cleared.
            int index = this._roomBlindList.FindIndex(item => { return chipsCount >= item._roomChipMin && chipsCount < item._roomChipMax; });
            for (int i = 0; i < _roomItemDataList.Count; i++)
            {
                RoomItemData item = _roomItemDataList[i];
                if (item != null)
                {
                    item.bIsRecommendItem = (i == index);
                }
            }
        }

        public void SetAKLastBlind(AKLastBlind lastBlind)
        {
            this._akLastBlind = lastBlind;
        }

        /// <summary>
        /// Returns what SetAKLastBlind stored, which is null after Clear.
        /// </summary>
        public AKLastBlind GetAKLastBlink()
        {
            return this._akLastBlind;
        }

        /// <summary>
        /// 默认推荐的任务列表
        /// </summary>
        /// <param name="recommendRoomInfo"></param>
        /// <returns></returns>
        public List<RoomActivityInfo> GetShowActivityInfoList(AKBlindRoomInfo recommendRoomInfo)
        {
            List<RoomActivityInfo> cacheList = new List<RoomActivityInfo>();
            // A null room gives an empty list rather than null.
            if (recommendRoomInfo == null)
            {
                return cacheList;
            }
            // Returns the matched activity with its neighbours in _allRoomActivityList. For blinds
            // [10,20,50,100], a recommended blind of 20 gives [10,20,50], 10 gives [10,20] and 100
            // gives [50,100]; no match gives an empty list.
            for (int i = 0; i < _allRoomActivityList.Count; i++)
            {
                if (_allRoomActivityList[i].small_blind.Equals(recommendRoomInfo._roomBlind))
                {
                    if (i - 1 >= 0)
                    {
                        cacheList.Add(_allRoomActivityList[i - 1]);
                    }
                    cacheList.Add(_allRoomActivityList[i]);
                    if (i + 1 >= _allRoomActivityList.Count)
                    {
                        break;
                    }
                    cacheList.Add(_allRoomActivityList[i + 1]);
                    break;
                }
            }
            return cacheList;
        }

        /// <summary>
        /// 初始化时，所有的设置。
        /// </summary>
        /// <param name="roomActList"></param>
        public void SetRoomActList(List<RoomActivityInfo> roomActList)
        {
            if (roomActList == null)
            {
                return;
            }
            // Both fields take the same list object. A later SetShowActList replaces only
            // _showActivityList, so _allRoomActivityList stays the full list.
            _showActivityList = roomActList;
            _allRoomActivityList = roomActList;
            SetRoomItemDataList();
        }

        /// <summary>
        /// 显示的任务列表刷新。
        /// </summary>
        /// <param name="roomActList"></param>
        public void SetShowActList(List<RoomActivityInfo> roomActList)
        {
            if (roomActList == null)
            {
                return;
            }
            // Only the shown list changes; GetShowActivityInfoList and RoomActivityList still read
            // the full list.
            _showActivityList = roomActList;
            SetRoomItemDataList();
        }

        public void SetCurActItemsTaskInfo(long roomBlind)
        {
            if (this._curActTaskEffectState == null)
            {
                this._curActTaskEffectState = new List<long>();
            }

            // There is no duplicate check, so a room with two matching tasks is added twice.
            this._curActTaskEffectState.Add(roomBlind);
        }

        public void ClearCurActItemsTaskInfo()
        {
            if (this._curActTaskEffectState == null)
            {
                return;
            }

            this._curActTaskEffectState.Clear();
        }

        /// <summary>
        /// 获取当前显示的效果，是否此次需要播放。
        /// </summary>
        /// <returns></returns>
        public bool GetCurActItemsTaskInfoEffectState(long blind)
        {
            if (this._curActTaskEffectState == null || this._curActTaskEffectState.Count == 0)
            {
                return false;
            }

            // Reading consumes one occurrence, so a blind reports true once for each time it was
            // added.
            bool state = this._curActTaskEffectState.Contains(blind);
            if (state)
            {
                this._curActTaskEffectState.Remove(blind);
            }

            return state;
        }

        /// <summary>
        /// 删除任务进度变化的时候，进度变化的房间的盲注。
        /// </summary>
        /// <param name="blind"></param>
        public void RemoveCurActItemsTaskInfoEffect(long blind)
        {
            if (this._curActTaskEffectState == null)
            {
                return;
            }

            if (_curActTaskEffectState.Contains(blind))
            {
                _curActTaskEffectState.Remove(blind);
            }
        }

        /// <summary>
        /// 设置活动任务有变化的房间数据。
        /// </summary>
        /// <param name="actId"></param>
        /// <param name="listBinds"></param>
        public void SetRoomEffectActData(string labelId, string actId, List<long> listBinds)
        {
            if (string.IsNullOrEmpty(labelId) || string.IsNullOrEmpty(actId) || listBinds == null)
            {
                return;
            }
            // Earlier effect blinds are dropped before new ones are recorded. isShowEffect flags
            // on rooms whose blind is not in listBinds are left as they were.
            ClearCurActItemsTaskInfo();
            for (int i = 0; i < _showActivityList.Count; i++)
            {
                RoomActivityInfo roomItem = _showActivityList[i];
                if (listBinds.Contains(roomItem.small_blind))
                {
                    List<RoomActivityTaskInfo> listRATask = roomItem.listRATaskInfo;
                    if (listRATask != null)
                    {
                        for (int listIndex = 0; listIndex < listRATask.Count; listIndex++)
                        {
                            RoomActivityTaskInfo taskInfo = listRATask[listIndex];
                            // Both ids must match. Every task in a listed room has its flag
                            // rewritten, so tasks flagged before are cleared.
                            bool bSame = taskInfo.label_id.Equals(labelId) && taskInfo.activity_id.Equals(actId);
                            taskInfo.isShowEffect = bSame;
                            if (bSame)
                            {
                                SetCurActItemsTaskInfo(roomItem.small_blind);
                            }
                        }
                        // The room's task list is replaced by a new reordered list. A RoomItemData
                        // built earlier still points to the old list until SetRoomItemDataList
                        // runs below.
                        roomItem.listRATaskInfo = MoveTaskToFirst(listRATask);
                    }
                }
            }
            SetRoomItemDataList();
        }

        /// <summary>
        /// 把改变的任务进度提取到第一位
        /// </summary>
        /// <param name="listRATaskInfo"></param>
        /// <returns></returns>
        public List<RoomActivityTaskInfo> MoveTaskToFirst(List<RoomActivityTaskInfo> listRATaskInfo)
        {
            List<RoomActivityTaskInfo> listNewTaskInfo = new List<RoomActivityTaskInfo>();
            RoomActivityTaskInfo movTaskActInfo = null;
            // Unflagged tasks keep their relative order. If several tasks are flagged, only the
            // last is placed first and the others are left out of the result. For tasks [A, B*, C]
            // the result is [B, A, C].
            foreach (RoomActivityTaskInfo item in listRATaskInfo)
            {
                if (!item.isShowEffect)
                {
                    listNewTaskInfo.Add(item);
                }
                else
                {
                    movTaskActInfo = item;
                }
            }
            if (movTaskActInfo != null)
            {
                listNewTaskInfo.Insert(0, movTaskActInfo);
            }

            return listNewTaskInfo;
        }

        public List<RoomActivityInfo> RoomActivityList
        {
            get
            {
                return _allRoomActivityList;
            }
        }

        public void SetPropCostCfg(Dictionary<string, long> cfg)
        {
            // Stores the reference. A null value is accepted and makes every lookup log an error
            // and return 0.
            this._propCostCfg = cfg;
        }

        public long GetPropCostCfgByBlind(string blind)
        {
            // An empty or null table and an unknown key both log an error and return 0.
            if (this._propCostCfg == null || _propCostCfg.Count < 1)
            {
                Debug.LogError("RoomListApi:GetPropCostCfg,m_propCostCfg is null!");
                return 0;
            }

            long value = 0;

            if (!this._propCostCfg.TryGetValue(blind, out value))
            {
                Debug.LogError(string.Format("RoomListApi:GetPropCostCfg,m_propCostCfg is not contain {0} blind !",blind));
                return 0;
            }
            
            return value;
        }
    }
}
