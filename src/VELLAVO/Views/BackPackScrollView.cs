/*
 * Runs a scroll list that recycles a small pool of item objects over a longer data list, keeping
 * only the rows in the visible window laid out. On each scroll change it fires the header and
 * bottom callbacks when an edge is crossed, then finds the first visible data index. Rows outside
 * the window are moved off-screen and queued as idle. The missing rows in the window are taken
 * from that queue and positioned by index. SetDataSource resets the cached window state so that
 * the next scroll callback always does a full layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Common;



namespace VELLAVO.Views
{

	public class BackPackScrollView:ScrollView {

		public GameObject _itemPrefab;
		/// <summary>
		/// Item count after the last layout pass. Together with the first visible index it lets a
		/// scroll callback skip work when nothing changed; -1 never equals a real count, so it
		/// forces a relayout.
		/// </summary>
		public int _lastShowCount = -1;
		/// <summary>
		/// Cross-axis coordinate for parked rows: x for a vertical list, y for a horizontal one. It
		/// keeps hidden pooled items far outside the viewport.
		/// </summary>
		public float _hideValue = -9000f;
		public override void SetDataSource (IList<object> dataList)
		{
			// Both caches are set to -1 before the base call, so the early-exit check in
			// OnValueChanged cannot match stale values from the previous data list.
			this._firstVisibleItemIdx = -1;
			this._lastShowCount = -1;
			base.SetDataSource (dataList);
		}

		protected override void OnValueChanged (Vector2 value)
		{
			// The header and bottom callbacks fire only when the position crosses 1 or 0 compared
			// with the previous call. Resting at an edge does not fire them again.
			float normalizeValue = GetContentPosition(value);
			//下拉
			if (_lastContentPosition < 1 && normalizeValue >= 1 && OnScrollToHeader != null) 
			{
				OnScrollToHeader (this);
			}
			//上拉
			if (_lastContentPosition > 0 && normalizeValue <= 0 && OnScrollToBottom != null) 
			{
				OnScrollToBottom (this);
			}
			_lastContentPosition = normalizeValue;

			int firstVisibleItemIdx = GetFirstIndex ();
			// An index outside the data, for example on an empty list, leaves the current rows
			// untouched.
			if (firstVisibleItemIdx < 0 || firstVisibleItemIdx >= this._dataSource.Count)
				return;

			//首个可见元素相同
			if (this._firstVisibleItemIdx == firstVisibleItemIdx && _lastShowCount == this._itemShow.Count) {
				return;
			}
			this._firstVisibleItemIdx = firstVisibleItemIdx;

			// Iterates backwards because items are removed from _itemShow inside the loop. With a
			// first index of 5 and a max count of 4, rows 5 to 8 are kept, and rows 4 or 9 are
			// parked and queued as idle.
			for (int i = _itemShow.Count - 1; i >= 0; i--) 
			{
				ScrollItem item = _itemShow [i];
				if (item.GetItemIndex () <= _firstVisibleItemIdx - 1 ||
					item.GetItemIndex () >= _firstVisibleItemIdx + GetMaxItemCount () ||
					item.GetItemIndex () >= this._dataSource.Count) {
					item.Hide ();
					HideItem(item);
					this._itemShow.Remove (item);
					this._itemIdle.Enqueue (item);
				} 
			}
		
			// Walks the visible window. Rows already shown are repositioned and refilled, and gaps
			// are filled from the idle pool.
			for (int i = _firstVisibleItemIdx; i < _firstVisibleItemIdx + GetMaxItemCount (); i++) {
				if (i < 0) {
					Debug.Log ("Invild ID");
					continue;
				}
				if (i > this._dataSource.Count - 1) {
					break;
				}
				bool hasExist = false;
				foreach (ScrollItem item in _itemShow) {
					if (item.GetItemIndex () == i) {
						hasExist = true;
						if (_scrollRect.vertical) {
							// For a vertical list with an item size of 100 and a top padding of
							// 10, row 3 sits at y = -310. The x value is reset to _leftPadding,
							// which also undoes any earlier HideItem offset.
							item.transform.localPosition = new Vector3 (_leftPadding, i * -this._itemSize - _topPadding, 0);
						} else {
							item.transform.localPosition = new Vector3 (i * this._itemSize + _leftPadding, 0, 0);
						}
						item.SetItemData (this._dataSource [i]);
					}
				}

				if (!hasExist) {
					AddShowItem (i);
				}

			}
			_lastShowCount = _itemShow.Count;
		}

		/// <summary>
		/// Moves the item off-screen only along the cross axis, so its scroll-axis position stays
		/// as it was.
		/// </summary>
		private void HideItem(ScrollItem item)
		{
			Vector3 pos = item.transform.localPosition;
			if (_scrollRect.vertical) {
				pos = new Vector3 (_hideValue, pos.y, 0);
			} else {
				pos = new Vector3 (pos.x, _hideValue, 0);
			}
			item.transform.localPosition = pos;
		}

		public void ShowItem(ScrollItem item)
		{
			Vector3 pos = item.transform.localPosition;
			if (_scrollRect.vertical) {
				pos = new Vector3 (_leftPadding, pos.y, 0);
			} else {
				pos = new Vector3 (pos.x, 0, 0);
			}
			item.transform.localPosition = pos;
		}

		protected override void AddShowItem(int dataIndex)
		{
			// An index past the end of the data adds nothing.
			if (dataIndex < 0 || dataIndex > this._dataSource.Count - 1)
				return;
			
			// When no idle item is available, the row is simply not shown on this pass.
			ScrollItem item = GetIdleScrollItem ();
			if (null != item) {

				if (_scrollRect.vertical) {
					item.transform.localPosition = new Vector3(_leftPadding, dataIndex * -this._itemSize - _topPadding, 0);
				} else {
					item.transform.localPosition = new Vector3(dataIndex * this._itemSize + _leftPadding , 0, 0);
				}

				item.Show ();
				// ShowItem runs after the position is set, so the cross-axis value stays at
				// _leftPadding (vertical) or 0 (horizontal).
				ShowItem(item);
				item.SetItemIndex (dataIndex);//根据index 更新数据
				item.SetItemData (this._dataSource [dataIndex]);
				this._itemShow.Add (item);
			}
		}
	}
}
