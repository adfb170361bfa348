/*
 * Composes the backpack screen from a prop list on LeftBar and a detail panel on RightBar, both
 * added as components in Awake. RefreshView pulls the current tab's list from TFPropModel and
 * passes it to the list view. SetSelectPropItem then looks the chosen prop up in that same list,
 * so RefreshView must run first.
 */
using UnityEngine;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using System.Collections.Generic;

namespace VELLAVO.Views
{
    /// <summary>
    /// 用户背包的视图
    /// </summary>
    public class BackpackPropView : UIView
    {
        private GameObject _leftBar;
        private BackpackPropListView _propListView;
        private GameObject _rightBar;
        private BackpackPropDetailView _propDetaillView;

        /// <summary>
        /// Set by RefreshView and searched by SetSelectPropItem.
        /// </summary>
        private List<TFPropData> _listPropData;                      //当前选项卡的道具列表

        protected override void Awake()
        {
            _leftBar = GetChildGameObject("LeftBar");
            if (null != _leftBar)
            {
                _propListView = _leftBar.AddComponent<BackpackPropListView>();              //道具列表
            }
            _rightBar = GetChildGameObject("RightBar");
            if (null != _rightBar)
            {
                _propDetaillView = _rightBar.AddComponent<BackpackPropDetailView>();            //道具详情
            }
        }


        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshView()
        {
            // If the tab is neither NormalProp nor UpgradeProp, the previous tab's list is kept
            // and pushed to the list view again.
            if (TFPropModel.Instance._curSelectedIndex == TFPropData.PropTabType.NormalProp)
            {
                _listPropData = TFPropModel.Instance.NormalPropDataList;
            }
            else if (TFPropModel.Instance._curSelectedIndex == TFPropData.PropTabType.UpgradeProp)
            {
                _listPropData = TFPropModel.Instance.UpgradePropDataList;
            }
            _propListView.SetPropDataList(_listPropData);
        }

        /// <summary>
        /// 显示使用中的道具
        /// </summary>
        /// <param name="propData">Prop data.</param>
        public void ShowUsingProp(TFPropData propData)
        {
            _propDetaillView.RefreshView(propData);
        }

        public void SetSelectPropItem(int index)
        {
            if (null == _listPropData)
            {
                Debug.LogError("BackpackPropView|SetSelectPropItem|_listPropInfo = null");
                return;
            }
            TFPropData selectedProp = null;
            // Linear search by PropIndex; the first match wins, so with duplicate indices the
            // later props cannot be selected.
            for (int i = 0; i < _listPropData.Count; i++)
            {
                if (_listPropData[i].PropIndex == index)
                {
                    selectedProp = _listPropData[i];
                    break;
                }
            }
			// The detail view is refreshed even when no prop matched and receives null; only a
			// found prop updates the highlight in the list.
			_propDetaillView.RefreshView(selectedProp);
            if (null != selectedProp)
            {
                _propListView.SetSelectedItem(selectedProp.PropIndex);
            }
        }

        public void RefreshBtnEnble(bool isShow)
        {
            if (_propDetaillView != null)
            {
                _propDetaillView.RefreshBtnEnble(isShow);
            }
        }

        public void PropListViewToTop()
        {
            _propListView.ToTop();
        }
    }
}
