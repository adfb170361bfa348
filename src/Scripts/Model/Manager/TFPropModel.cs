/*
 * Holds the player's props in one process-wide instance: the full list from the server plus two
 * views split by tab type. SetPropDataList stores the list and rebuilds the views, and each
 * rebuild renumbers PropIndex within each tab. PropIndex therefore refers to a position in the
 * normal or upgrade list, not the full list. Selection, lookup and count reduction rely on that
 * numbering, so after changing PropDataList directly, call SetSelectTypePropDataList before using
 * indexes.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;

namespace VELLAVO.ApiModel
{
    // 道具信息管理单例类
    public class TFPropModel
    {
        /// <summary>
        /// Created in the static initializer, so the null check in Instance only matters if this
        /// field is ever reset.
        /// </summary>
        private static TFPropModel _backpackPropModel = new TFPropModel();//背包道具实例
        public static TFPropModel Instance
        {
            get
            {
                if (_backpackPropModel == null)
                {
                    _backpackPropModel = new TFPropModel();
                }
                return _backpackPropModel;
            }
        }

        /// <summary>
        /// 网络获取得到的道具数，包含所有类型的
        /// </summary>
        public List<TFPropData> PropDataList { get; private set; } = new List<TFPropData>();
        /// <summary>
        /// 普通道具
        /// </summary>
        public List<TFPropData> NormalPropDataList { get; } = new List<TFPropData>();
        /// <summary>
        /// 升级道具
        /// </summary>
        public List<TFPropData> UpgradePropDataList { get; } = new List<TFPropData>();

        /// <summary>
        /// 当前选中的类型
        /// </summary>
        public TFPropData.PropTabType _curSelectedIndex;

        // 清空
        public void Clear()
        {
            // Clears the contents of the current lists. The list handed to SetPropDataList is held
            // by reference, so the caller's list is emptied too.
            PropDataList.Clear();

            NormalPropDataList.Clear();
            UpgradePropDataList.Clear();

        }
        /// <summary>
        /// 设置已有道具
        /// </summary>
        /// <param name="listPropData">道具列表</param>
        public void SetPropDataList(List<TFPropData> listPropData)
        {
            if (listPropData == null)
            {
                Debug.LogWarning("TFPropModel | SetPropInfoList | listPropData = null");
                return;
            }
            // The caller's list is stored, not copied, so later changes through either reference
            // show up in both.
            this.PropDataList = listPropData;
            SetSelectTypePropDataList();
        }

        /// <summary>
        /// 设置选中道具
        /// </summary>
        /// <param name="selectIndex">选中道具的序号</param>
        public void SetSelectedPropData(int selectIndex)
        {
            for (int i = 0; i < PropDataList.Count; ++i)
            {
                TFPropData tempPropData = PropDataList[i];
                // Selection is per tab: a prop is selected only if it sits in the current tab and
                // its tab index equals selectIndex, and every other prop is cleared. For example,
                // index 0 selects the first normal or the first upgrade prop depending on
                // _curSelectedIndex.
                tempPropData.IsSelected = (tempPropData.tabType == _curSelectedIndex && tempPropData.PropIndex == selectIndex);
            }
        }


        /// <summary>
        /// 获取道具信息
        /// </summary>
        /// <returns>道具信息</returns>
        /// <param name="propID" >道具id</param>
        public TFPropData GetPropData(string propID)
        {
            TFPropData retPropInfo = null;
            for(int i = 0;i < PropDataList.Count;++i)
            {
                TFPropData tempPropData = PropDataList[i];
                // Returns the first match in full-list order, or null. A prop without a payload
                // has an empty ID, so an empty propID can match it.
                if(tempPropData.PropID.Equals(propID))
                {
                   retPropInfo = tempPropData;
                   break;
                }
            }
            return retPropInfo;
        }
        /// <summary>
        /// 获取道具对应下标
        /// </summary>
        /// <returns>道具对应序号</returns>
        /// <param name="propID">道具id</param>
        public int GetPropIndex(string propID)
        {
            // An unknown ID yields 0, the same value as the first prop of a tab.
            int retIndex = 0;
            TFPropData tempPropData = GetPropData(propID);
            if(tempPropData != null)
            {
                retIndex = tempPropData.PropIndex;
            }
            return retIndex;
        }
        /// <summary>
        /// 获取选中道具
        /// </summary>
        /// <returns>选中道具</returns>
        public TFPropData GetSelectedPropData()
        {
            TFPropData retPropData = null;
            for (int i = 0; i < PropDataList.Count; ++i)
            {
                TFPropData tempPropData = PropDataList[i];
                if (tempPropData.IsSelected)
                {
                    retPropData = tempPropData;
                    break;
                }
            }
            return retPropData;
        }

        /// <summary>
        /// 道具数量减少
        /// </summary>
        /// <param name="reducePropInfo">道具信息</param>
        /// <param name="count">数量</param>
        public void ReducePropCount(TFPropData reducePropInfo , int count)
        {
            if(reducePropInfo == null)
            {
                Debug.LogError("TFPropModel | ReducePropCount | ExperienceCardInfo = null");
                return;
            }
            if(count < 0)
            {
                Debug.LogError("TFPropModel | ReducePropCount | count < 0");
                return;
            }
            // The prop is looked up again by its tab and PropIndex rather than by reference, so
            // its index must be current; an out-of-range index does nothing.
            List<TFPropData> tabPropDataList = reducePropInfo.tabType == TFPropData.PropTabType.UpgradeProp ? UpgradePropDataList : NormalPropDataList;
            if(reducePropInfo.PropIndex < tabPropDataList.Count && reducePropInfo.PropIndex >= 0)
            {
                TFPropData tempPropData = tabPropDataList[reducePropInfo.PropIndex];
                // Using up exactly the held count removes the prop and rebuilds both tab lists,
                // which renumbers indexes. For example, holding 3 and reducing by 3 removes it,
                // while reducing by 2 leaves 1 via the count setter.
                if (count == tempPropData.PropCount)
                {
                    this.PropDataList.Remove(tempPropData);
                    SetSelectTypePropDataList();
                }
                else
                {
                    tempPropData.PropCount -= count;
                }
            }
        }
        // 重新更新道具的序号
        private void ResetPropIndex()
        {
            // Indexes restart at 0 in each tab list, so a normal prop and an upgrade prop can
            // share the same PropIndex.
            for(int i=0;i<NormalPropDataList.Count;++i)
            {
                NormalPropDataList[i].PropIndex = i;
            }
            for(int i=0;i<UpgradePropDataList.Count;++i)
            {
                UpgradePropDataList[i].PropIndex = i;
            }
        }

        public void SetSelectTypePropDataList()
        {
            // Both views are rebuilt from scratch in full-list order; null entries are skipped and
            // get no index.
            NormalPropDataList.Clear();
            UpgradePropDataList.Clear();
            for(int i=0;i<PropDataList.Count;++i)
            {
                TFPropData tempPropData = PropDataList[i];
                if(tempPropData != null)
                {
                    switch(tempPropData.tabType)
                    {
                        case TFPropData.PropTabType.NormalProp:
                        NormalPropDataList.Add(tempPropData);
                        break;
                        case TFPropData.PropTabType.UpgradeProp:
                        UpgradePropDataList.Add(tempPropData);
                        break;
                        default:
                        break;
                    }
                }
            }
            ResetPropIndex();
        }
    }
}
