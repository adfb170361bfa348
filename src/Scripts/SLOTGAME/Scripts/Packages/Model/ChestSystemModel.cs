/*
 * Defines the three chest type ID strings and an app-wide ChestSystemModel singleton. The model
 * holds four chest slots plus the entry status, countdown and reward data. Callers store
 * ChestStatus objects by their own _index with SetChestStatus, then call UpdateChestEnterStatus to
 * derive the entry status from the highest status value among filled slots. Clear resets every
 * field, while ClearChestStatus and ClearCommonRewardInfoList reset only their parts.
 */
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    /// <summary>
    /// 宝箱类型
    /// </summary>
    public class ChestType
    {
        /// <summary>
        /// Each constant is a string, so it can be compared directly with ChestStatus._type.
        /// </summary>
        public const string Copper = "11010001";
        public const string Silver = "11010002";
        public const string Gold = "11010003";
    }

    /// <summary>
    /// 宝箱系統 單机Model
    /// </summary>
    public class ChestSystemModel
    {
        /// <summary>
        /// Fixed at four slots, so every index passed to Set, Remove or Get must be 0 to 3, or the
        /// array access throws IndexOutOfRangeException.
        /// </summary>
        private ChestStatus[] _chestStatusArr = new ChestStatus[4];

        /// <summary>
        /// Created eagerly when the class first loads, and GetInstance always returns this same
        /// object.
        /// </summary>
        private static ChestSystemModel _chestSystemModel = new ChestSystemModel();

        public static ChestSystemModel GetInstance()
        {
            return _chestSystemModel;
        }

        public ChestStatusEnum _chestEnterStatus { get; set; }

        public int _time { get; set; }

        public string _openChestType { get; set; }

        public List<CommonRewardInfo> _commonRewardList { get; set; }

        public string _newChestType { get; set; }

        #region 方法

        public void Clear()
        {
            _chestEnterStatus = ChestStatusEnum.None;
            _time = 0;
            for (int i = 0; i < _chestStatusArr.Length; i++)
            {
                _chestStatusArr[i] = null;
            }
            _openChestType = string.Empty;
            // Reward list is reset to null, not to an empty list, so readers must check for null.
            _commonRewardList = null;
            _newChestType = string.Empty;
        }

        /// <summary>
        /// 判断是否正因解锁
        /// </summary>
        /// <returns></returns>
        public bool IsUnlocking()
        {
            return _chestEnterStatus == ChestStatusEnum.Unlock;
        }

        /// <summary>
        /// 根据已获得的宝箱, 更新当前入口宝箱状态
        /// </summary>
        public void UpdateChestEnterStatus()
        {
            // Starts from the None value, so with all four slots null the entry status becomes
            // None.
            int value = (int)ChestStatusEnum.None;
            for (int i = 0; i < _chestStatusArr.Length; i++)
            {
                ChestStatus chestStatusTemp = _chestStatusArr[i];
                if (chestStatusTemp != null)
                {
                    int statusTemp = (int)chestStatusTemp._status;
                    // Takes the numeric maximum, so the result depends on the enum's integer
                    // order. For example, slots holding values 2 and 3 produce 3.
                    if (statusTemp > value)
                    {
                        value = statusTemp;
                    }
                }
            }
            _chestEnterStatus = (ChestStatusEnum)value;
        }

        /// <summary>
        /// 获得宝箱数组长度
        /// </summary>
        /// <returns></returns>
        public int StatusArrLength()
        {
            return _chestStatusArr.Length;
        }

        /// <summary>
        /// 清除宝箱状态
        /// </summary>
        public void ClearChestStatus()
        {
            for (int i = 0; i < _chestStatusArr.Length; i++)
            {
                _chestStatusArr[i] = null;
            }
        }

        /// <summary>
        /// 设置宝箱状态
        /// </summary>
        public void SetChestStatus(ChestStatus status)
        {
            // The slot is chosen by status._index. A null status throws NullReferenceException,
            // and an index outside 0 to 3 throws IndexOutOfRangeException.
            _chestStatusArr[status._index] = status;
        }

        /// <summary>
        /// 删除宝箱状态
        /// </summary>
        public void RemoveChestStatus(int index)
        {
            _chestStatusArr[index] = null;
        }

        /// <summary>
        /// 获得宝箱状态
        /// </summary>
        /// <returns></returns>
        public ChestStatus GetChestStatus(int index)
        {
            // Returns null for an empty slot.
            return _chestStatusArr[index];
        }

        /// <summary>
        /// 清除通用奖励信息
        /// </summary>
        public void ClearCommonRewardInfoList()
        {
            _commonRewardList = null;
        }

        #endregion
    }
}
