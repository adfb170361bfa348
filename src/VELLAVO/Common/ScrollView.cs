/*
 * Keeps a long data list scrollable inside a Unity ScrollRect while reusing a small pool of
 * ScrollItem views, placing each at its data index times a fixed stride plus padding. Init takes
 * the stride and padding from the content's children and layout group, then turns off the layout
 * components so positions can be set by hand. Each scroll event runs OnValueChanged, which works
 * out the first visible index from the content offset. It sends views outside the window to an
 * idle queue and fills the window from that queue. The data methods copy entries, resize the
 * content and rerun the same pass at the current scroll position.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Common
{
	public class ScrollView : MonoBehaviour
	{
		public delegate void				ScrollEventDelegate(ScrollView view);

		/// <summary>
		/// Fired when the scroll position crosses down to 0 or below from above 0; OnScrollToHeader
		/// fires when it crosses up to 1 or above from below 1 (see GetContentPosition).
		/// </summary>
		public ScrollEventDelegate			OnScrollToBottom { get; set; }
		public ScrollEventDelegate			OnScrollToHeader { get; set; }

		/// <summary>
		/// Views currently placed in the window; _itemIdle holds hidden views waiting to be reused.
		/// </summary>
		protected List<ScrollItem>          _itemShow = new List<ScrollItem>();
		protected Queue<ScrollItem>         _itemIdle = new Queue<ScrollItem>();
		protected IList<object>				_dataSource = new List<object>();
		/// <summary>
		/// Buffer rebuilt by GetAllItems on every call.
		/// </summary>
		protected List<ScrollItem>			_allItems = new List<ScrollItem>();
		protected ScrollRect                _scrollRect;
		protected RectTransform             _contentRect;
		protected RectTransform             _itemRectPrefab;
		/// <summary>
		/// Stride along the scroll axis: the template's size plus the layout group's spacing.
		/// </summary>
		protected float                     _itemSize;
		protected int						_firstVisibleItemIdx = -1;

		[SerializeField]
		protected int						_maxItemCount; // Cache what the value in inspector is

		/// <summary>
		/// Starts at 1 so the header event does not fire on the first pass; the position must drop
		/// below 1 first.
		/// </summary>
		protected float						_lastContentPosition = 1.0f;

		[SerializeField]
		protected bool				_HaveOtherContent;

		protected bool						_isInit = false;
		protected Vector3					_freezePosition;

		protected float						_topPadding;
		protected float						_leftPadding;
		protected float						_rightPadding;
		protected float						_bottomPadding;
		/// <summary>
		/// Used as the DOTween duration, in seconds, of the slide after a removal.
		/// </summary>
		protected float						_moveUpSpeed = 0.3f;

		private void						Awake()
		{
			Init();
		}

		public virtual void					FadeOut()
		{

		}

		// NOTE: Avoid calling this twice
		public virtual void					Init()
		{
			// A second run would add a second OnValueChanged listener, so every scroll would be
			// handled twice.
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

            // NOTE: Adjust content size using padding value / ContentSizeFitter
            var verticalGroup = _contentRect.GetComponent<VerticalLayoutGroup>();
            // Padding is read before the group is disabled, so items can be positioned manually
            // without the group moving them back.
            if (null != verticalGroup)
            {
                _topPadding = verticalGroup.padding.top;
                _leftPadding = verticalGroup.padding.left;
                _rightPadding = verticalGroup.padding.right;
                _bottomPadding = verticalGroup.padding.bottom;
                verticalGroup.enabled = false;
            }

            var horizontalGroup = _contentRect.GetComponent<HorizontalLayoutGroup>();
            // If both layout groups are present, the horizontal group's padding overwrites the
            // vertical one's.
            if (null != horizontalGroup)
            {
                _topPadding = horizontalGroup.padding.top;
                _leftPadding = horizontalGroup.padding.left;
                _rightPadding = horizontalGroup.padding.right;
                _bottomPadding = horizontalGroup.padding.bottom;
                horizontalGroup.enabled = false;
            }

            var sizeFitter = _contentRect.GetComponent<ContentSizeFitter>();
            // Disabled because UpdateContentSize sets the content's sizeDelta directly.
            if (null != sizeFitter)
            {
                sizeFitter.enabled = false;
            }

            // Walks the content's direct children. Without _HaveOtherContent each child is hidden
            // and taken as the template in turn, so the last child wins.
            foreach (RectTransform content in _contentRect)
			{
				if (_HaveOtherContent)
				{
					ScrollItem item = content.GetComponent<ScrollItem>();
					if (null != item)
					{
						_itemRectPrefab = content;
						content.gameObject.SetActive(false);
						_itemSize = GetSize(content);
						Debug.LogFormat("item size:{0}", _itemSize);
					}
					else
					{
						// NOTE: Vertical has to be top content
						float size = GetSize(content);
						// Leading content pushes items down (vertical) or right (horizontal); its
						// GetSize value includes the spacing.
						if (null != verticalGroup)
						{
							_topPadding += size;
						}
						else if (null != horizontalGroup)
						{
							_leftPadding += size;
						}
					}
				}
				else
				{
					_itemRectPrefab = content;
					content.gameObject.SetActive(false);
					_itemSize = GetSize(content);
					Debug.LogFormat("item size:{0}", _itemSize);
				}
			}

			if (null == _itemRectPrefab)
			{
				Debug.LogError("scroll view have no item prefab");
			}

			_scrollRect.onValueChanged.AddListener(OnValueChanged);
		}

		/// <summary>
		/// Stores the current position, turns off inertia and replaces the listeners with one that
		/// snaps the content back to that position on every change.
		/// </summary>
		public void							FreezeContent()
		{
			if (null != _scrollRect)
			{
				_freezePosition = _contentRect.localPosition;
				_scrollRect.inertia = false;
				_scrollRect.onValueChanged.RemoveAllListeners();
				_scrollRect.onValueChanged.AddListener(OnFreezeValueChanged);
			}
		}

		public void							UnfreezeContent()
		{
			if (null != _scrollRect)
			{
				// The position is restored only while inertia is off, which is the state
				// FreezeContent leaves.
				if (!_scrollRect.inertia)
				{
					_scrollRect.inertia = true;
					_contentRect.localPosition = _freezePosition;
				}
				_scrollRect.onValueChanged.RemoveAllListeners();
				_scrollRect.onValueChanged.AddListener(OnValueChanged);
			}
		}

		/// <summary>
		/// Entries are copied, so later changes to the passed list are not seen here;
		/// UpdateDataSource does the same.
		/// </summary>
		public virtual void					SetDataSource(IList<object> dataList)
		{
			_dataSource.Clear();

			foreach (var data in dataList)
			{
				_dataSource.Add(data);
			}

			UpdateContentSize();
			RefreshContent();
		}

		/// <summary>
		/// Keeps the existing entries and adds the new ones after them.
		/// </summary>
		public virtual void					AppendDataSource(IList<object> dataList)
		{
			foreach (var data in dataList)
			{
				_dataSource.Add(data);
			}

			UpdateContentSize();
			RefreshContent();
		}

		public virtual void					UpdateDataSource(IList<object> dataList)
		{
			_dataSource.Clear();

			foreach (var data in dataList)
			{
				_dataSource.Add(data);
			}

			UpdateContentSize();
			RefreshContent();
		}

		public virtual void					RemoveItem(object item)
		{
			if (item == null)
			{
				return;
			}

			for (int i = 0; i < _dataSource.Count; i++)
			{
				// Compares object references; only the first match is removed.
				if (_dataSource[i] == item)
				{
					RemoveItemAt(i);
					break;
				}
			}
		}

		public virtual void					RemoveItemAt(int dataIndex)
		{
			if (dataIndex < 0 || dataIndex >= _dataSource.Count)
			{
				return;
			}

			// Data goes first so that the refresh after the slide sees the new count.
			_dataSource.RemoveAt(dataIndex);
			int removeItemIndex = -1;
			List<ScrollItem> needMovingItemsUp = new List<ScrollItem>();
			// Example: views show 2..6 and 3 is removed. View 3 goes idle, views 4, 5 and 6 are
			// renumbered 3, 4 and 5 and each slides one stride toward the start.
			for (int i = 0; i < _itemShow.Count; i++)
			{
				if (_itemShow[i].GetItemIndex() == dataIndex)
				{
					removeItemIndex = i;
				}
				else if (_itemShow[i].GetItemIndex() > dataIndex)
				{
					needMovingItemsUp.Add(_itemShow[i]);
					_itemShow[i].SetItemIndex(_itemShow[i].GetItemIndex() - 1);
				}
			}
			if (removeItemIndex >= 0)
			{
				_itemIdle.Enqueue(_itemShow[removeItemIndex]);
				_itemShow[removeItemIndex].gameObject.SetActive(false);
				_itemShow.RemoveAt(removeItemIndex);
			}

			if (needMovingItemsUp.Count > 0)
			{
				for (int i = 0; i < needMovingItemsUp.Count - 1; i++)
				{
					if (_scrollRect.vertical)
					{
						// Item y values are negative going down, so adding the stride moves the
						// item up; horizontally, subtracting moves it left.
						needMovingItemsUp[i].transform.DOLocalMoveY(needMovingItemsUp[i].transform.localPosition.y + _itemSize, _moveUpSpeed);
					}
					else
					{
						needMovingItemsUp[i].transform.DOLocalMoveX(needMovingItemsUp[i].transform.localPosition.x - _itemSize, _moveUpSpeed);
					}
				}
				// Only the tween of the last collected view triggers the resize and refresh, after
				// _moveUpSpeed seconds.
				Tweener tweener;
				if (_scrollRect.vertical)
				{
					tweener = needMovingItemsUp[needMovingItemsUp.Count - 1].transform.DOLocalMoveY(needMovingItemsUp[needMovingItemsUp.Count - 1].transform.localPosition.y + _itemSize, _moveUpSpeed);
				}
				else
				{
					tweener = needMovingItemsUp[needMovingItemsUp.Count - 1].transform.DOLocalMoveX(needMovingItemsUp[needMovingItemsUp.Count - 1].transform.localPosition.x - _itemSize, _moveUpSpeed);
				}
				tweener.OnComplete(() =>
					{
						UpdateContentSize();
						RefreshContent();
					});
			}
			else
			{
				UpdateContentSize();
				RefreshContent();
			}
		}

		/// <summary>
		/// Requires the matching layout group on the content. Example: height 100 and spacing 10
		/// give a stride of 110.
		/// </summary>
		protected virtual float				GetSize(RectTransform item)
		{
			if (_scrollRect.vertical)
			{
                return item.sizeDelta.y + _contentRect.GetComponent<VerticalLayoutGroup>().spacing;
			}
			else
			{
                return item.sizeDelta.x + _contentRect.GetComponent<HorizontalLayoutGroup>().spacing;
			}
		}

		protected virtual int				GetMaxItemCount()
		{
			return _maxItemCount;
		}

		protected virtual int				GetFirstIndex()
		{
			int firstIndex = 0;

			if (_scrollRect.vertical)
			{
				// Example: anchoredPosition.y 250 and stride 110 give floor(2.27) = 2. Padding is
				// not subtracted here.
				firstIndex = Mathf.FloorToInt(_contentRect.anchoredPosition.y / _itemSize);
			}
			else
			{
				firstIndex = Mathf.FloorToInt(-_contentRect.anchoredPosition.x / _itemSize);
			}

			// Overscroll past the start gives a negative offset, so the index is clamped to 0.
			if (firstIndex < 0)
			{
				firstIndex = 0;
			}

			return firstIndex;
		}

		protected virtual float				GetContentPosition(Vector2 value)
		{
			if (_scrollRect.vertical)
			{
				return value.y;
			}
			else
			{
				// Inverted so that 1 means the start and 0 the end on both axes; horizontal
				// normalized x is 0 at the left.
				return 1f - value.x;
			}
		}

		protected virtual void				OnValueChanged(Vector2 value)
		{
			float currentContentPosition = GetContentPosition(value);

			if (_lastContentPosition < 1f && currentContentPosition >= 1f)
			{
				if (OnScrollToHeader != null)
				{
					OnScrollToHeader(this);
				}
			}

			if (_lastContentPosition > 0f && currentContentPosition <= 0f)
			{
				if (OnScrollToBottom != null)
				{
					OnScrollToBottom(this);
				}
			}

			_lastContentPosition = currentContentPosition;

			int firstIndex = GetFirstIndex();
			if (firstIndex >= 0 && firstIndex < _dataSource.Count)
			{
				_firstVisibleItemIdx = firstIndex;

				// Walks backward because views are removed from _itemShow inside the loop. The
				// window is [firstIndex, firstIndex + GetMaxItemCount()).
				for (int i = _itemShow.Count - 1; i >= 0; i--)
				{
					ScrollItem view = _itemShow[i];

					if (view.GetItemIndex() <= firstIndex - 1 || view.GetItemIndex() >= firstIndex + GetMaxItemCount() || view.GetItemIndex() >= _dataSource.Count)
					{
						view.Hide();
						_itemShow.Remove(view);
						_itemIdle.Enqueue(view);
					}
				}

				for (int i = _firstVisibleItemIdx; i < _firstVisibleItemIdx + GetMaxItemCount(); i++)
				{
					if (i < 0)
					{
						Debug.Log ("Invild ID");
						continue;
					}
					if (i > _dataSource.Count - 1)
					{
						break;
					}

					bool isContain = false;
					foreach (var scrollItem in _itemShow)
					{
						if (scrollItem.GetItemIndex() == i)
						{
							isContain = true;

							// Views already showing an index are repositioned and given their data
							// again, so an index shift after a removal is picked up.
							if (_scrollRect.vertical)
							{
                                // Vertical y is -(i * stride + top). Example: i 2, stride 110 and
                                // top 20 give y = -240.
                                scrollItem.transform.localPosition = new Vector3(_leftPadding, i * -_itemSize - _topPadding, 0);
							}
							else
							{
                                scrollItem.transform.localPosition = new Vector3(i * _itemSize + _leftPadding, 0, 0);
							}
							scrollItem.SetItemData(_dataSource[i]);
						}
					}
					if (!isContain)
					{
						AddShowItem (i);
					}
				}
			}
		}

		protected virtual void				OnFreezeValueChanged(Vector2 value)
		{
			_contentRect.localPosition = _freezePosition;
		}

		/// <summary>
		/// If the pool is exhausted, GetIdleScrollItem returns null and that index stays empty.
		/// </summary>
		protected virtual void				AddShowItem(int dataIndex)
		{
			if (dataIndex >= 0 && dataIndex <= _dataSource.Count - 1)
			{
				ScrollItem item = GetIdleScrollItem();

				if (null != item)
				{
					item.SetItemIndex(dataIndex);
					item.SetItemData(_dataSource[dataIndex]);

					if (_scrollRect.vertical)
					{
                        item.transform.localPosition = new Vector3(_leftPadding, dataIndex * -_itemSize - _topPadding, 0);
					}
					else
					{
                        item.transform.localPosition = new Vector3(dataIndex * _itemSize + _leftPadding, 0, 0);
					}
					item.Show();
					_itemShow.Add(item);
				}
			}
		}

		protected ScrollItem				GetIdleScrollItem()
		{
			ScrollItem view = null;

			// Idle views are reused and Reset first. New views are created only while the total is
			// below _maxItemCount, which is read directly rather than through GetMaxItemCount.
			if (_itemIdle.Count > 0)
			{
				view = _itemIdle.Dequeue();
				view.Reset();
			}
			else if (GetAllItems().Count < _maxItemCount)
			{
				view = CreateItemView();
			}

			return view;
		}

		protected virtual ScrollItem		CreateItemView()
		{
			if (null == _itemRectPrefab)
			{
				return null;
			}

			// The template was deactivated in Init, so the clone is activated here. Parenting with
			// worldPositionStays false keeps content-local coordinates. The template must carry a
			// ScrollItem.
			RectTransform item = Instantiate(_itemRectPrefab);

			item.name = _itemRectPrefab.name;
			item.transform.SetParent(_contentRect.transform, false);
			item.gameObject.SetActive(true);

			ScrollItem view = item.GetComponent<ScrollItem>();
			view.Init();

			return view;
		}

		protected virtual void				UpdateContentSize()
		{
			if (_scrollRect.vertical)
			{
				// Example: 10 items with stride 110 and top padding 20 give a height of 1120.
				_contentRect.sizeDelta = new Vector2(_contentRect.sizeDelta.x, _dataSource.Count * _itemSize + _topPadding);
			}
			else
			{
				_contentRect.sizeDelta = new Vector2(_dataSource.Count * _itemSize + _leftPadding, _contentRect.sizeDelta.y);
			}
		}

		protected virtual void				RefreshContent()
		{
			if (_scrollRect.vertical)
			{
				// Reruns the scroll pass at the current normalized position.
				OnValueChanged(_scrollRect.normalizedPosition);
			}
			else
			{
				OnValueChanged(_scrollRect.normalizedPosition);
			}
		}

		public virtual void					RefreshShowItemsData()
		{
			foreach (var item in _itemShow)
			{
				item.RefreshData();
			}
		}

		public int							GetItemCount()
		{
			return _dataSource.Count;
		}

		public object						GetItemData(int itemIndex)
		{
			// No bounds check; an out-of-range index throws from the list indexer.
			return _dataSource[itemIndex];
		}

		public List<ScrollItem>				GetAllItems()
		{
            // Returns a shared list that is cleared and rebuilt on each call, so a result held by
            // a caller changes on the next call.
            _allItems.Clear();
            if (_itemShow != null && _itemShow.Count > 0)
            {
                foreach (ScrollItem each in _itemShow)
                {
                    _allItems.Add(each);
                }
            }
            if (_itemIdle != null && _itemIdle.Count > 0)
            {
                foreach (ScrollItem each in _itemIdle)
                {
                    _allItems.Add(each);
                }
            }
            return _allItems;
		}

		public List<ScrollItem>				GetAllShowItem()
		{
			// Returns the live list, so changing it changes what the view tracks.
			return _itemShow;
		}

		public IList<object>				GetAllDataSource()
		{
			if (null != _dataSource)
			{
				return _dataSource;
			}

			return null;
		}
	}
}
