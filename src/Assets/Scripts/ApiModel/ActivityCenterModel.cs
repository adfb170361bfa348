/*
 * Caches activity-center data in a lazily created singleton. Choice lists, play-task lists, rank
 * view data and big-show data are kept in maps keyed by an int label id, and rank responses in a
 * map keyed by a long id. Each Set method replaces any earlier entry under its key. Each Get
 * returns null for a key never set, so callers must check for null. A separate list records label
 * ids passed to AddRequestedLabel. ClearRequestList resets only that list, while ClearAll empties
 * all six collections.
 */
using System;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class ActivityCenterModel
    {
        private static ActivityCenterModel _activityModel;

        /// <summary>
        /// Created on first read and then reused. Nothing sets it back to null, so ClearAll is the
        /// way to wipe the data.
        /// </summary>
        public static ActivityCenterModel Instance
        {
            get
            {
                if (_activityModel == null)
                {
                    _activityModel = new ActivityCenterModel();
                }

                return _activityModel;
            }
        }

        /// <summary>
        /// Lists are stored by reference, so changes a caller makes to a list after passing it in
        /// show up in later Get results.
        /// </summary>
        private Dictionary<int, List<ActivityChoiceData>> _activityChoiceList =
            new Dictionary<int, List<ActivityChoiceData>>();

        private Dictionary<int, List<ActivityPlayData>> _activityPlayList =
            new Dictionary<int, List<ActivityPlayData>>();

        private Dictionary<int, ActivityRankViewData> _activityRank = new Dictionary<int, ActivityRankViewData>();
        private Dictionary<int, ActivityBigShowData> _activityShow = new Dictionary<int, ActivityBigShowData>();
        /// <summary>
        /// Keyed by long, unlike the int label maps, so Set, Get and Delete must all be given the
        /// same long value.
        /// </summary>
        private Dictionary<long, ActivityRankDataResponse> _activityRankDatas = new Dictionary<long, ActivityRankDataResponse>();

        /// <summary>
        /// Only AddRequestedLabel adds to this list, and it checks Contains first. Each id is
        /// therefore stored at most once, and GetRequestedLabelCount counts distinct labels.
        /// </summary>
        private List<int> _alreadyRequestLabels = new List<int>();

        /// <summary>
        /// Forgets which labels were requested but keeps the cached data. Afterwards
        /// IsRequestedLabel returns false for every label, while the Get methods still return old
        /// data.
        /// </summary>
        public void ClearRequestList()
        {
            _alreadyRequestLabels.Clear();
        }

        /// <summary>
        /// 初始化数据清空该model的所有数据
        /// </summary>
        public void ClearAll()
        {
            // The requested-label list is cleared too, so the data and the request record both
            // start empty.
            _activityChoiceList.Clear();
            _activityPlayList.Clear();
            _activityRank.Clear();
            _activityShow.Clear();
            _activityRankDatas.Clear();
            _alreadyRequestLabels.Clear();
        }

        /// <summary>
        /// 保存活动列表 根据labelId
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <param name="pList"></param>
        public void SetActivityChoice(int pLabelId, List<ActivityChoiceData> pList)
        {
            // A null list is stored as a real value, so GetActivityChoice then returns null just
            // as it does for an unknown label.
            if (_activityChoiceList.ContainsKey(pLabelId))
            {
                _activityChoiceList[pLabelId] = pList;
            }
            else
            {
                _activityChoiceList.Add(pLabelId, pList);
            }
        }

        /// <summary>
        /// 保存游玩任务列表 根据labelId
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <param name="pList"></param>
        public void SetActivityPlay(int pLabelId, List<ActivityPlayData> pList)
        {
            if (_activityPlayList.ContainsKey(pLabelId))
            {
                _activityPlayList[pLabelId] = pList;
            }
            else
            {
                _activityPlayList.Add(pLabelId, pList);
            }
        }

        /// <summary>
        /// 保存活动排名列表 根据labelId
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <param name="pData"></param>
        public void SetActivityRank(int pLabelId, ActivityRankViewData pData)
        {
            if (_activityRank.ContainsKey(pLabelId))
            {
                _activityRank[pLabelId] = pData;
            }
            else
            {
                _activityRank.Add(pLabelId, pData);
            }
        }

        public void SetActivityShow(int pLabelId, ActivityBigShowData pData)
        {
            if (_activityShow.ContainsKey(pLabelId))
            {
                _activityShow[pLabelId] = pData;
            }
            else
            {
                _activityShow.Add(pLabelId, pData);
            }
        }

        public void SetActivityRankDatas(long pLabelId, ActivityRankDataResponse pData)
        {
            if (_activityRankDatas.ContainsKey(pLabelId))
            {
                _activityRankDatas[pLabelId] = pData;
            }
            else
            {
                _activityRankDatas.Add(pLabelId, pData);
            }
        }

        /// <summary>
        /// Linear scan of the list. It returns true after AddRequestedLabel for that id, until
        /// ClearRequestList or ClearAll runs.
        /// </summary>
        public bool IsRequestedLabel(int pLabelId)
        {
            if (this._alreadyRequestLabels.Contains(pLabelId))
                return true;
            return false;
        }

        public void AddRequestedLabel(int pLabelId)
        {
            // Duplicate ids are ignored; for example, adding 7, 7 and 9 leaves a count of 2.
            if (!this._alreadyRequestLabels.Contains(pLabelId))
            {
                this._alreadyRequestLabels.Add(pLabelId);
            }
        }

        public int GetRequestedLabelCount()
        {
            return _alreadyRequestLabels.Count;
        }

        /// <summary>
        /// 通过labelId获得活动列表
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <returns></returns>
        public List<ActivityChoiceData> GetActivityChoice(int pLabelId)
        {
            // Checks the key first, so an unknown label returns null instead of throwing
            // KeyNotFoundException.
            if (_activityChoiceList.ContainsKey(pLabelId))
            {
                return _activityChoiceList[pLabelId];
            }
            return null;
        }

        /// <summary>
        /// 通过labelId获得活动玩法任务
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <returns></returns>
        public List<ActivityPlayData> GetActivityPlay(int pLabelId)
        {
            if (_activityPlayList.ContainsKey(pLabelId))
            {
                return _activityPlayList[pLabelId];
            }
            return null;
        }

        /// <summary>
        /// 通过labelId获得活动排名
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <returns></returns>
        public ActivityRankViewData GetActivityRank(int pLabelId)
        {
            if (_activityRank.ContainsKey(pLabelId))
            {
                return _activityRank[pLabelId];
            }
            return null;
        }

        public ActivityBigShowData GetActivityShow(int pLabelId)
        {
            if (_activityShow.ContainsKey(pLabelId))
            {
                return _activityShow[pLabelId];
            }
            return null;
        }

        public ActivityRankDataResponse GetActivityRankDatas(long pLabelId)
        {
            if (_activityRankDatas.ContainsKey(pLabelId))
            {
                return _activityRankDatas[pLabelId];
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the key existed and was removed, and false for an unknown id.
        /// </summary>
        public bool DeleteActivityRankData(long pLabelId)
        {
            if (_activityRankDatas.ContainsKey(pLabelId))
            {
                return _activityRankDatas.Remove(pLabelId);
            }
            return false;
        }
    }
}
