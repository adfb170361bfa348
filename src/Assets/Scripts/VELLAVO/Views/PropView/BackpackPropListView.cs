/*
 * Lays out the backpack's prop tab as a vertical scroll list of rows, five props per row. Awake
 * measures the content width and the prop cell size to spread cells evenly, then attaches
 * BackpackPropGroup to the PropRow object, which pre-builds its cells. SetPropDataList splits the
 * flat prop list into per-row lists, hands them to the ScrollView and swaps in a localized
 * empty-tab message when nothing is there. SetSelectedItem forwards a PropIndex to every row the
 * ScrollView returns, and each row highlights the cells whose prop has that index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Utils;
using UnityEngine.UI;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    /// <summary>
    /// 道具选项卡
    /// </summary>
    public class BackpackPropListView : UIView
    {
        private GameObject _Content;
        private ScrollView _propScrollView = null;
        private ScrollRect _propScrollRect = null;
        private GameObject _noContent = null;
        private Text _noContentText = null; 

       

        #region View Methods
        protected override void Awake()
        {
            _propScrollView = GetChildGameObject("ScrollView").GetComponent<ScrollView>();
            if (_propScrollView)
            {
                _propScrollRect = _propScrollView.GetComponent<ScrollRect>();
            }
            _Content = GetChildGameObject("ScrollView/Viewport/Content");
            GameObject rowGroup = GetChildGameObject("ScrollView/Viewport/Content/PropRow");
            HorizontalLayoutGroup rowLayout = rowGroup.GetComponent<HorizontalLayoutGroup>();
            RectTransform contentRct = _Content.GetComponent<RectTransform>();
            // Width of one Prop_Goods cell, read from the cached asset so the spacing can be
            // computed before any cell exists.
            float itemSize = AssetCacheManager.Instance().LoadGameObjectWithCache("Prop_Goods").GetComponent<RectTransform>().rect.size.x;
            // Splits the leftover width between five cells into four gaps. Example: content width
            // 800, padding 20 on each side and cells 100 wide give (800 - 20 - 20 - 500) / 4 = 65.
            float spacing = (contentRct.rect.size.x - rowLayout.padding.right - rowLayout.padding.left - itemSize * 5) / 4;
            // Turns the PropRow object into a BackpackPropGroup and applies the computed gap to
            // its HorizontalLayoutGroup.
            rowGroup.AddComponent<BackpackPropGroup>().SetSpacing(spacing);

            _noContent = GetChildGameObject("ScrollView/Viewport/NoContent");
            _noContentText = GetChildUIText("ScrollView/Viewport/NoContent/Text");
        }

        public void ToTop()
        {
            if (_propScrollRect)
            {
                _propScrollRect.verticalNormalizedPosition = 1.0f;
            }
        }

        /// <summary>
        /// Toggles between the rows and the placeholder; the message text is only chosen when the
        /// placeholder is shown, and any tab other than NormalProp gets the upgrade-prop message.
        /// </summary>
        private void ShowNoContent(bool bIsShow)
        {
            _Content.SetActive(!bIsShow);
            _noContent.SetActive(bIsShow);
            if (bIsShow)
            {
                if (TFPropModel.Instance._curSelectedIndex == TFPropData.PropTabType.NormalProp)
                {
                    _noContentText.text = LocalizationManager.Instance().GetLocalizationText("NoNormalPropTip");
                }
                else
                {
                    _noContentText.text = LocalizationManager.Instance().GetLocalizationText("NoUpgradePropTip");
                }
            }
        }

        /// <summary>
        /// Must match BackpackPropGroup's own column count: rows are sliced by this value, but each
        /// row only builds and fills as many cells as its own count allows.
        /// </summary>
        private int _columnCount = 5;//列数
        /// <summary>
        /// Holds one List&lt;TFPropData&gt; per row; the same collection is cleared and refilled on
        /// every call to SetPropDataList.
        /// </summary>
        private IList<System.Object> _dataSource = new  List<System.Object>();	//需要显示的数据集

        /// <summary>
        /// 设置道具数据
        /// </summary>
        /// <param name="listPropData">道具数据列表</param>
        public void SetPropDataList(List<TFPropData> listPropData)
        {
            // A null list is treated as an empty tab: the placeholder is shown and the ScrollView
            // keeps whatever data it had.
            if (listPropData == null)
            {
                Debug.LogError("BackpackRoleListView|SetPropDataList|listPropData = null");
                ShowNoContent(true);
                return;
            }
            ShowNoContent(listPropData.Count == 0);
            int count = listPropData.Count;//道具总数
            int countLine = 0;//行数
            if (_columnCount > 0)
            {
                // Ceiling division. Example: 12 props give 12 % 5 = 2, so 12 / 5 + 1 = 3 rows
                // holding 5, 5 and 2 props; 0 props give 0 rows and an empty data source.
                countLine = (count % _columnCount == 0) ? (count / _columnCount) : (count / _columnCount + 1);
            }
            _dataSource.Clear();
            int loopIndex = 0;
            for (int i = 1; i <= countLine; i++)
            {
                // A new list per row on each call, so rows receive a different reference and
                // BackpackPropGroup.SetItemData does not skip the refresh after a reset.
                List<TFPropData> listData = new List<TFPropData>();
                for (int j = 1; j <= _columnCount; j++)
                {
                    if (loopIndex == count)
                        break;
                    var role = listPropData[loopIndex];
                    listData.Add(role);
                    loopIndex++;
                }
                _dataSource.Add(listData);
               
            }
            if (null != _propScrollView)
            {
                _propScrollView.SetDataSource(_dataSource);
            }
        }

        /// <summary>
        /// 设置 选中列表的某项
        /// </summary>
        /// <param name="index">Index.</param>
        public void SetSelectedItem(int index)
        {
            if (null == _propScrollView)
            {
                return;
            }

            List<ScrollItem> visibleItemList = _propScrollView.GetAllItems();
            foreach (var item in visibleItemList)
            {
                BackpackPropGroup temp = (BackpackPropGroup)item;
                temp.SetSelectedItem(index);
            }
        }

        #endregion
        //列表单行
        private class BackpackPropGroup : ScrollItem
        {
            List<BackpackPropItem> _listPropItem = new List<BackpackPropItem>();//一行中所有道具所在列表
            private int _columnCount = 5;//列数
            private HorizontalLayoutGroup _horLayout;
            List<TFPropData> _listData = new List<TFPropData>();

            #region View Methods
            protected override void Awake()
            {
                // Cells whose load returns null are skipped, so a row can end up with fewer than
                // five cells, and the props that would fill them are then not shown.
                for (int i = 0; i < _columnCount; i++)
                {
                    BackpackPropItem itemView = LoadChildWindowSync<BackpackPropItem>("Prop_Goods");
                    if (null != itemView)
                    {
                        itemView.gameObject.SetActive(true);
                        _listPropItem.Add(itemView);
                    }
                }
            }

            public void SetSpacing(float value)
            {
                base.Init();
                GetComponent<HorizontalLayoutGroup>().spacing = value;
            }

            public override void SetItemData(System.Object data)
            {
                if (data == null)
                {
                    Debug.LogError("BackpackPropGroup | SetItemData | data = null");
                    return;
                }
                List<TFPropData> listPropData = data as List<TFPropData>;
                // List<T>.Equals is reference equality, so only rebinding the very same row list
                // is skipped; equal contents in a new list still refresh.
                if (_listData.Equals(listPropData))
                {
                    return;
                }
                _listData = listPropData;
                for (int i = 0; i < _listPropItem.Count; i++)
                {
                    var prop = _listPropItem[i]; 
                    // Cells past the row's data, such as the last three in a 2-prop row, are
                    // hidden; the active state is checked first to avoid redundant SetActive
                    // calls.
                    if (i >= listPropData.Count)
                    {
                        if (prop.gameObject.activeSelf)
                        {
                            prop.gameObject.SetActive(false);
                        }
                        continue; 
                    }

                    TFPropData itemData = listPropData[i];
                    if (!prop.gameObject.activeSelf)
                    {
                        prop.gameObject.SetActive(true);
                    }
                    prop.RefreshView(itemData);
                }
            }

            /// <summary>
            /// 设置 选中列表的某项
            /// </summary>
            /// <param name="index">Index.</param>
            public void SetSelectedItem(int index)
            {
                // Walks the bound data, so every shown cell gets an explicit state: on when its
                // prop's PropIndex matches, off otherwise.
                for (int i = 0; i < _listData.Count; i++)
                {
                    var tempProp = _listData[i];
                    bool isSelected = (tempProp.PropIndex == index);
                    if (i < _listPropItem.Count)
                        _listPropItem[i].SetSelectedItem(isSelected);
                }
            }
            #endregion
        }
    }
}
