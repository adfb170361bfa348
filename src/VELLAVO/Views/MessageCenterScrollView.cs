/*
 * Extends ScrollView so that list items can take extra height when expanded. _itemAddHeights maps
 * a data index to its added height, and both an item's position and the content height include the
 * sum of the extras. RefreshItemSize only records heights: items move on the next OnValueChanged
 * or AddShowItem, and the content height changes through ChangeContentSize or UpdateContentSize.
 * The map is cleared when a new data source is set and re-keyed when an item is removed, so each
 * entry keeps following its data.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Common;

namespace VELLAVO.Views
{
    // 消息中心列表：消息展开详情后该项变高，其后的项依次下移
    public class MessageCenterScrollView : ScrollView
    {
        // 数据下标 => 展开后增加的高度
        private Dictionary<int, float> _itemAddHeights = new Dictionary<int, float>();

        public int GetDataCount()
        {
            return _dataSource.Count;
        }

        public List<ScrollItem> GetShowItems()
        {
            return _itemShow;
        }

        // 展开/收起动画期间不允许滑动
        public void EnableScrollItem(bool enable)
        {
            if (null != _scrollRect)
            {
                _scrollRect.enabled = enable;
            }
        }

        public void ReachToBottom()
        {
            if (null != _scrollRect)
            {
                _scrollRect.verticalNormalizedPosition = 0f;
            }
        }

        /// <summary>
        /// Adds to the current height instead of setting it, so passing the negative of an earlier
        /// change undoes that change.
        /// </summary>
        public void ChangeContentSize(float addHeight)
        {
            if (null != _contentRect)
            {
                _contentRect.sizeDelta = new Vector2(_contentRect.sizeDelta.x, _contentRect.sizeDelta.y + addHeight);
            }
        }

        // 记录某项展开(正)或收起(负)改变的高度
        public void RefreshItemSize(int dataIndex, float addHeight)
        {
            // Heights add up per index. Expanding by 120 and then collapsing by -120 leaves 0,
            // which removes the entry, because only totals above 0.01 are kept.
            float height = 0f;
            _itemAddHeights.TryGetValue(dataIndex, out height);
            height += addHeight;
            if (height > 0.01f)
            {
                _itemAddHeights[dataIndex] = height;
            }
            else
            {
                _itemAddHeights.Remove(dataIndex);
            }
        }

        public override void SetDataSource(IList<object> dataList)
        {
            _itemAddHeights.Clear();
            foreach (var item in _itemShow)
            {
                item.SetItemState(false);
            }
            base.SetDataSource(dataList);
        }

        /// <summary>
        /// Before base.RemoveItemAt runs, the removed index is dropped and every entry above it
        /// moves down by one; removing index 2 from {1:50, 2:80, 4:30} gives {1:50, 3:30}.
        /// </summary>
        public override void RemoveItemAt(int dataIndex)
        {
            if (dataIndex >= 0 && dataIndex < _dataSource.Count)
            {
                Dictionary<int, float> heights = new Dictionary<int, float>();
                foreach (var pair in _itemAddHeights)
                {
                    if (pair.Key < dataIndex)
                    {
                        heights[pair.Key] = pair.Value;
                    }
                    else if (pair.Key > dataIndex)
                    {
                        heights[pair.Key - 1] = pair.Value;
                    }
                }
                _itemAddHeights = heights;
            }
            base.RemoveItemAt(dataIndex);
        }

        protected override void UpdateContentSize()
        {
            base.UpdateContentSize();
            // GetAddHeightBefore(count) sums every entry, so the content grows by all the extra
            // heights together.
            ChangeContentSize(GetAddHeightBefore(_dataSource.Count));
        }

        protected override void AddShowItem(int dataIndex)
        {
            if (dataIndex < 0 || dataIndex > _dataSource.Count - 1)
            {
                return;
            }
            ScrollItem item = GetIdleScrollItem();
            if (null == item)
            {
                return;
            }
            item.SetItemIndex(dataIndex);
            // An item reused for an index that is in the map is shown expanded, so the expanded
            // state survives scrolling out of view and back.
            item.SetItemState(_itemAddHeights.ContainsKey(dataIndex));
            item.SetItemData(_dataSource[dataIndex]);
            item.transform.localPosition = GetItemPosition(dataIndex);
            item.Show();
            _itemShow.Add(item);
        }

        protected override void OnValueChanged(Vector2 value)
        {
            base.OnValueChanged(value);
            foreach (var item in _itemShow)
            {
                item.transform.localPosition = GetItemPosition(item.GetItemIndex());
            }
        }

        private Vector3 GetItemPosition(int dataIndex)
        {
            // Example: with item size 100, top padding 10 and index 1 expanded by 50, index 3 sits
            // at y = -(300 + 10 + 50) = -360.
            return new Vector3(_leftPadding, dataIndex * -_itemSize - _topPadding - GetAddHeightBefore(dataIndex), 0);
        }

        private float GetAddHeightBefore(int dataIndex)
        {
            float height = 0f;
            foreach (var pair in _itemAddHeights)
            {
                if (pair.Key < dataIndex)
                {
                    height += pair.Value;
                }
            }
            return height;
        }
    }
}
