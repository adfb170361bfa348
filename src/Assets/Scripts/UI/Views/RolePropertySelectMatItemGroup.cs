/*
 * Lays out one row of the material scroll list, holding up to four material cells, and routes data
 * and selection lookups to those cells. Init gathers the existing child cells and clones the first
 * one until the row has four. SetItemData then fills cells by index and hides the rest, and Reset
 * clears each cell's config so the next SetItemData redraws it. The two Select methods scan the
 * row for cells matching a quality or a material, skip cells already selected unless
 * bGetAlreadyShow is true, and append the matches to the list the caller passes in.
 */
using System;
using VELLAVO.Common;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    /// <summary>
    /// 角色选择材料视图组，一行四个
    /// </summary>
    public class RolePropertySelectMatItemGroup : ScrollItem
    {
        /// <summary>
        /// 一行最大的数量
        /// </summary>
        private const int C_OneRowCount = 4;

        /// <summary>
        /// 当前视图组下的所有子物体
        /// </summary>
        private List<RolePropertySelectMatItemView> _listSelectMatItem = new List<RolePropertySelectMatItemView>();

        /// <summary>
        /// Every existing child gets a cell component, added when missing, and is initialised
        /// before it is kept in row order.
        /// </summary>
        public override void Init()
        {
            foreach (Transform child in transform)
            {
                RolePropertySelectMatItemView childView = child.GetComponent<RolePropertySelectMatItemView>();
                if (null == childView)
                {
                    childView = child.gameObject.AddComponent<RolePropertySelectMatItemView>();
                }

                childView.Init();
                _listSelectMatItem.Add(childView);
            }

            // Clones of the first cell fill the row up to C_OneRowCount; a row with no children
            // gets no clones, and a row with four or more children gets none either.
            if (_listSelectMatItem.Count > 0)
            {
                RolePropertySelectMatItemView tmpMatItem = _listSelectMatItem[0];
                if (null != tmpMatItem)
                {
                    for (int i = _listSelectMatItem.Count; i < C_OneRowCount; i++)
                    {
                        GameObject tmpObj = GameObject.Instantiate(tmpMatItem.gameObject);
                        tmpObj.transform.SetParent(transform);
                        tmpObj.transform.localPosition = Vector3.one;
                        tmpObj.transform.localEulerAngles = Vector3.zero;
                        tmpObj.transform.localScale = Vector3.one;
                        _listSelectMatItem.Add(tmpObj.GetComponent<RolePropertySelectMatItemView>());
                    }
                }
            }
        }

        /// <summary>
        /// 获取点击快速选中 S-SSS-SSR-SR 品质的视图
        /// </summary>
        public void SelectMatItemByLevel(RoleGrowthMatCfgApi.Em_MatLevelType type, List<RolePropertySelectMatItemView> list, bool bGetAlreadyShow = false)
        {
            if (null == _listSelectMatItem)
            {
                return;
            }

            // A cell qualifies when it has a config whose GetMatLevelType equals type and, unless
            // bGetAlreadyShow is set, it is not yet selected.
            foreach (RolePropertySelectMatItemView item in _listSelectMatItem)
            {
                if (null == item)
                {
                    continue;
                }
                if (null == item.m_oneMatCfg)
                {
                    continue;
                }
                if (!type.Equals(item.m_oneMatCfg.GetMatLevelType))
                {
                    continue;
                }
                if ((item.m_bSelect) && (!bGetAlreadyShow))
                {
                    continue;
                }
                if (null == list)
                {
                    list = new List<RolePropertySelectMatItemView>();
                }
                list.Add(item);
            }
        }

        /// <summary>
        /// 获取一键选择的材料列表，
        /// </summary>
        /// <param name="mat_id">材料列表材料ID</param>
        /// <param name="same_mat_type">材料类型</param>
        /// <param name="select_num">选中的材料数目</param>
        /// <param name="list">选中的材料列表</param>
        /// <param name="bGetAlreadyShow">是否获取已经被展示了的数据</param>
        public void SelectMatItemByMatId(string mat_id, string same_mat_type, int select_num, List<RolePropertySelectMatItemView> list, bool bGetAlreadyShow = false)
        {
            if (null == _listSelectMatItem)
            {
                return;
            }

            // A cell qualifies when both mat_id and same_mat_type match and, unless
            // bGetAlreadyShow is set, it is not selected. Its config count is set to select_num
            // before it is added, but redrawing is left to the caller, as the mediator does with
            // SetSelectState.
            foreach (RolePropertySelectMatItemView item in _listSelectMatItem)
            {
                if (null == item)
                {
                    continue;
                }
                if (null == item.m_oneMatCfg)
                {
                    continue;
                }
                if (!mat_id.Equals(item.m_oneMatCfg.mat_id))
                {
                    continue;
                }
                if (!same_mat_type.Equals(item.m_oneMatCfg.same_mat_type))
                {
                    continue;
                }
                if ((item.m_bSelect) && (!bGetAlreadyShow))
                {
                    continue;
                }

                // 更新选择的数量
                item.m_oneMatCfg.select_mat_num = select_num;

                if (null == list)
                {
                    list = new List<RolePropertySelectMatItemView>();
                }
                list.Add(item);
            }
        }

        public override void SetItemData(object data)
        {
            // data is this row's slice of the material list. Cell i shows entry i, and cells past
            // the end are hidden; for example, a last row with 2 entries shows cells 0 and 1 and
            // hides 2 and 3.
            List<RoleGrowthMatCfgApi> resultData = data as List<RoleGrowthMatCfgApi>;

            // 刷新数据
            for (var i = 0; i < _listSelectMatItem.Count; i++)
            {
                RolePropertySelectMatItemView childView = _listSelectMatItem[i];
                if (null == childView)
                {
                    continue;
                }

                if (i < resultData.Count)
                {
                    childView.SetItemData(resultData[i]);
                    childView.gameObject.SetActive(true);
                }
                else
                {
                    childView.gameObject.SetActive(false);
                }
            }
        }

        // 实现父类重置
        public override void Reset()
        {
            // Clearing each cell's config matters because a cell's SetItemData skips the redraw
            // when it is handed the config it already holds.
            base.Reset();
            if (null != _listSelectMatItem)
            {
                foreach (RolePropertySelectMatItemView item in _listSelectMatItem)
                {
                    item.Reset();
                }
            }
        }
    }
}
