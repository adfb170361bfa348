/*
 * A recycling scroll list. InitView reads padding from the content's layout group, then disables
 * the layout group and any ContentSizeFitter so items can be placed by hand at index × _itemSize
 * along the scroll axis. On each scroll event, OnValueChanged finds the first visible index, moves
 * items outside the GetMaxItemCount window into the idle queue, and places and fills one item for
 * each index in the window. Hidden items are moved to the _hideValue coordinate rather than
 * deactivated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Common;

namespace VELLAVO.Views
{
    public class RoomListScrollView : ScrollView
    {
        /// <summary>
        /// Number of items shown at the last refresh. The value -1 forces the next OnValueChanged
        /// to rebuild even when the first index has not changed.
        /// </summary>
        public int _lastShowCount = -1;
        /// <summary>
        /// Off-screen coordinate used by HideItem: applied to x for a vertical list and to y for a
        /// horizontal one.
        /// </summary>
        public float _hideValue = -9000f;
        public GameObject _itemPrefab = null;

		/// <summary>
		/// Left empty. Setup happens in InitView, which runs only once because of _isInit.
		/// </summary>
		public override void Init()
        {
        }

        public void InitView()
        {
            if (_isInit)
            {
                return;
            }

            _isInit = true;

            _scrollRect = GetComponent<ScrollRect>();
            _contentRect = _scrollRect.content;
            if (null == _contentRect)
            {
                Debug.LogError("scroll view have no content rect");
                return;
            }

            // Padding is copied before the group is disabled, because item positions are computed
            // by hand from it. If both layout groups exist, the horizontal group's values win.
            if (null != _contentRect.GetComponent<VerticalLayoutGroup>())
            {
                VerticalLayoutGroup vlg = _contentRect.GetComponent<VerticalLayoutGroup>();
                _topPadding = vlg.padding.top;
                _leftPadding = vlg.padding.left;
                _rightPadding = vlg.padding.right;
                _bottomPadding = vlg.padding.bottom;
                //Important
                vlg.enabled = false;
            }
            if (null != _contentRect.GetComponent<HorizontalLayoutGroup>())
            {
                HorizontalLayoutGroup hlg = _contentRect.GetComponent<HorizontalLayoutGroup>();
                _topPadding = hlg.padding.top;
                _leftPadding = hlg.padding.left;
                _rightPadding = hlg.padding.right;
                _bottomPadding = hlg.padding.bottom;
                //Important
                hlg.enabled = false;
            }

            if (_contentRect.GetComponent<ContentSizeFitter>() != null)
            {
                ContentSizeFitter csf = _contentRect.GetComponent<ContentSizeFitter>();
                csf.enabled = false;
            }

            //计算padding
            if (_HaveOtherContent)
            {
                foreach (RectTransform rect in _contentRect)
                {
                    if (rect.GetComponent<ScrollItem>() != null)
                    {
                        _itemRectPrefab = rect;
                        rect.gameObject.SetActive(false);

                        _itemSize = GetSize(rect);
                        Debug.LogFormat("item size:{0}", _itemSize);
                    }
                    else
                    {
                        float size = GetSize(rect);
                        if (null != _contentRect.GetComponent<VerticalLayoutGroup>())
                        {
                            _topPadding += size;
                        }
                        else if (null != _contentRect.GetComponent<HorizontalLayoutGroup>())
                        {
                            _leftPadding += size;
                        }
                    }
                }
            }
			// When set, _itemPrefab replaces any template found among the children, along with its
			// item size.
			if (_itemPrefab != null)
            {
                _itemRectPrefab = _itemPrefab.GetComponent<RectTransform>();
                _itemSize = GetSize(_itemRectPrefab);
            }
            else
			{
				Debug.LogError("_itemPrefab == null");
			}
            if (null == _itemRectPrefab)
            {
                Debug.LogError("scroll view have no item prefab");
            }

            _scrollRect.onValueChanged.AddListener(OnValueChanged);
        }

        /// <summary>
        /// Resets both trackers so the next scroll event rebuilds the list. An empty list moves
        /// every child off-screen.
        /// </summary>
        public override void SetDataSource(IList<object> dataList)
        {
            _firstVisibleItemIdx = -1;
            _lastShowCount = -1;
            if (dataList.Count == 0)
            {
                for (int i = 0; i < _contentRect.childCount; ++i)
                {
                    ScrollItem item = _contentRect.GetChild(i).GetComponent<ScrollItem>();
                    HideItem(item);
                }
            }
            base.SetDataSource(dataList);
        }

        protected override void OnValueChanged(Vector2 value)
        {
            // The header and bottom callbacks fire only when the position crosses 1.0 or 0.0, not
            // on every event while it stays there.
            float curValue = GetContentPosition(value);
            if (_lastContentPosition < 1.0f && curValue >= 1.0f && null != OnScrollToHeader)
            {
                OnScrollToHeader(this);
            }
            if (_lastContentPosition > 0.0f && curValue <= 0.0f && null != OnScrollToBottom)
            {
                OnScrollToBottom(this);
            }
            _lastContentPosition = curValue;

            //开始刷新
            int tempFirstVisiableIndex = GetFirstIndex();
            if (tempFirstVisiableIndex >= 0 && tempFirstVisiableIndex < _dataSource.Count)
            {
                // Skips the work when both the window start and the shown count are unchanged.
                if (_firstVisibleItemIdx == tempFirstVisiableIndex && _lastShowCount == _itemShow.Count)
                {
                    return;
                }
                _firstVisibleItemIdx = tempFirstVisiableIndex;

                //回收
                for (int i = _itemShow.Count - 1; i >= 0; --i)
                {
                    ScrollItem item = _itemShow[i];
                    // Keeps indices in the window [_firstVisibleItemIdx, _firstVisibleItemIdx +
                    // GetMaxItemCount). For example, a start of 4 with a max of 6 keeps items 4 to
                    // 9. The loop runs backward because it removes from _itemShow.
                    if (item.GetItemIndex() <= _firstVisibleItemIdx - 1 ||
                        item.GetItemIndex() >= _firstVisibleItemIdx + GetMaxItemCount() ||
                        item.GetItemIndex() >= _dataSource.Count)
                    {
                        item.Hide();
                        HideItem(item);
                        _itemShow.Remove(item);
                        _itemIdle.Enqueue(item);
                    }
                }

                //更新
                for (int i = _firstVisibleItemIdx; i < _firstVisibleItemIdx + GetMaxItemCount(); ++i)
                {
                    if (i < 0)
                    {
                        Debug.Log("Invild ID");
                        continue;
                    }
                    if (i > _dataSource.Count - 1)
                    {
                        break;
                    }

                    bool exsit = false;
                    foreach (var item in _itemShow)
                    {
                        if (item.GetItemIndex() == i)
                        {
                            exsit = true;
                            if (_scrollRect.vertical)
                            {
                                // Vertical y is -(i × _itemSize) - _topPadding. For example, i =
                                // 3, size 100 and top padding 10 give y = -310.
                                item.transform.localPosition = new Vector3(_leftPadding, i * -_itemSize - _topPadding, 0.0f);
                            }
                            else
                            {
                                item.transform.localPosition = new Vector3(i * _itemSize + _leftPadding, 0.0f, 0.0f);
                            }
                            // Already-shown items get their data reassigned too, so changes in the
                            // data source appear without recycling.
                            item.SetItemData(_dataSource[i]);
                        }
                    }
                    if (!exsit)
                    {
                        AddShowItem(i);
                    }
                }

                _lastShowCount = _itemShow.Count;
            }
        }

        /// <summary>
        /// Moves the item off-screen along the cross axis and keeps it active. ShowItem undoes
        /// this.
        /// </summary>
        void HideItem(ScrollItem item)
        {
			if (null == item)
            {
                return;
            }
            Vector3 pos = item.transform.localPosition;
            if (_scrollRect.vertical)
            {
				pos = new Vector3(_hideValue, pos.y, 0.0f);
			}
            else
            {
				pos = new Vector3(pos.x, _hideValue, 0.0f);
            }
            item.transform.localPosition = pos;
        }

        public void ShowItem(ScrollItem item)
        {
			if (null == item)
            {
                return;
            }

            Vector3 pos = item.transform.localPosition;
            if (_scrollRect.vertical)
            {
                pos = new Vector3(_leftPadding, pos.y, 0.0f);
            }
            else
            {
                pos = new Vector3(pos.x, 0.0f, 0.0f);
            }
            item.transform.localPosition = pos;
        }

        protected override void AddShowItem(int dataIndex)
        {
            // Does nothing for an out-of-range index or when GetIdleScrollItem returns null.
            if (dataIndex >= 0 && dataIndex <= _dataSource.Count - 1)
            {
                ScrollItem item = GetIdleScrollItem();
                if (null != item)
                {
                    // 设置位置
                    if (_scrollRect.vertical)
                    {
                        item.transform.localPosition = new Vector3(_leftPadding, dataIndex * -_itemSize - _topPadding, 0.0f);
                    }
                    else
                    {
                        item.transform.localPosition = new Vector3(dataIndex * _itemSize + _leftPadding, 0.0f, 0.0f);
                    }

                    _itemShow.Add(item);
                    item.SetItemIndex(dataIndex);
                    item.SetItemData(_dataSource[dataIndex]);
                    item.Show();
                    //Important
                    ShowItem(item);
                }
            }
        }
    }
}
