/*
 * Lays out a horizontal carousel. Each item is placed cellWidth apart from centerX for each step
 * of index distance from the center and scaled by scaleFactor to the power of that distance.
 * SetEnhanceItems assigns the indexes and makes item 0 the center, and SetCenterItem moves the
 * center and lays everything out again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELLAVO.Views
{
    // 卡片轮播：选中项居中最大，两侧按距离依次缩小、排在后面
    public class EnhanceScrollView : MonoBehaviour
    {
        public float cellWidth = 300f;
        public float scaleFactor = 0.8f;

        private List<EnhanceItem> _items = new List<EnhanceItem>();
        private float _centerX;
        private int _centerIndex;

        public void SetEnhanceItems(List<EnhanceItem> items, float centerX)
        {
            // A null list becomes an empty one, so later counts and loops still work.
            _items = items ?? new List<EnhanceItem>();
            _centerX = centerX;
            _centerIndex = 0;
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].SetScrollView(this, i);
            }
            UpdateItems();
        }

        public void SetCenterItem(int index)
        {
            // An out-of-range index, or the index already at the center, changes nothing.
            if (index < 0 || index >= _items.Count || index == _centerIndex)
            {
                return;
            }
            _centerIndex = index;
            UpdateItems();
        }

        private void UpdateItems()
        {
            // 离中心越远越靠后绘制
            List<EnhanceItem> order = new List<EnhanceItem>(_items);
            // The sort puts the farthest items first. Calling SetAsLastSibling in that order
            // leaves the center item as the last sibling, drawn on top.
            order.Sort((a, b) => Mathf.Abs(b.Index - _centerIndex).CompareTo(Mathf.Abs(a.Index - _centerIndex)));
            for (int i = 0; i < order.Count; i++)
            {
                EnhanceItem item = order[i];
                int offset = item.Index - _centerIndex;
                Vector3 pos = item.transform.position;
                // Example: cellWidth 300, scaleFactor 0.8, center 2, item 4: x is centerX + 600
                // and the scale is 0.8 squared, 0.64. Only x is changed; y and z stay as they
                // were.
                pos.x = _centerX + offset * cellWidth;
                item.transform.position = pos;
                item.transform.localScale = Vector3.one * Mathf.Pow(scaleFactor, Mathf.Abs(offset));
                item.transform.SetAsLastSibling();
                item.SetSelectState(offset == 0);
            }
        }
    }
}
