/*
 * Builds and keeps up a vertical list of activity tab items inside a scroll view that belongs to
 * the parent ActivityCenterView. SetLeftBarList reuses the existing items and hides any extras.
 * When there are too few items, it creates the missing ones a few per frame in a coroutine. Both
 * paths end in _UpdateTabCtrl, which hands the items to the tab control, chooses the label to
 * select, selects it and scrolls to it. The center view's _skipId, _labelId, isClickOpen and
 * isAutoSkip are read or written here, so call order between the two views matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VELLAVO.Views
{
	public class ActivityLeftBarList : UIView
	{
		/// <summary>
		/// Created items are kept and reused across calls; the list only grows, and surplus items
		/// are hidden rather than destroyed.
		/// </summary>
		private List<ActivityLeftBarItem> _goodsItems = new List<ActivityLeftBarItem>();
		private ActivityCenterView _centerView;
		private ScrollRect _scrollRect;
		private GameObject _leftBarContent;
		private BaseTabControl _leftBarCtrl;
		private int _labelId;
		private List<ActivityLeftBarListData> _leftBarDataList;
		/// <summary>
		/// True from Awake until the first scroll coroutine runs, so only the first scroll position
		/// is applied a frame late.
		/// </summary>
		private bool _isInit = false;
		/// <summary>
		/// Number of labels treated as one scroll page by SetLeftScroll.
		/// </summary>
		private int showLabelNum = 5;
		/// <summary>
		/// Number of items InstanteBar creates before it yields a frame.
		/// </summary>
		private int loadLabelNum = 2;

		#region override

		protected override void Awake()
		{
			base.Awake();
			InitLeftBar();
		}

		#endregion

		private void InitLeftBar()
		{
			_isInit = true;
			_centerView = GetComponentInParent<ActivityCenterView>();
			this._scrollRect = base.GetComponent<ScrollRect>();
			this._leftBarContent = base.GetChildGameObject("Viewport/Content");
			if (this._leftBarContent == null)
			{
				Debug.LogError("ActivityCenterView#InitLeftBar#_leftBarContent = null");
				return;
			}

			_leftBarCtrl = _leftBarContent.AddComponent<ActivityTabControl>();
			_leftBarCtrl.HighlightItemHandler = OnHightLight;
		}

		/// <summary>
		/// Called by the tab control when a tab's highlight changes; indexes outside the item list
		/// are ignored.
		/// </summary>
		private void OnHightLight(GameObject pSender, int index, bool pValue)
		{
			if (pSender == null)
			{
				Debug.LogError("ActivityCenterView#OnHightLight#pSender = null");
				return;
			}

			if (_goodsItems != null && _goodsItems.Count > 0 && index >= 0 && index < _goodsItems.Count)
				_goodsItems[index].SetSelect(pValue, _centerView._labelId);
		}

		public void PlaySound()
		{
			// No switch sound while the center view is auto-skipping or before any label has been
			// requested.
			if (_centerView.isAutoSkip == true || ActivityCenterModel.Instance.GetRequestedLabelCount() == 0)
				return;
			SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
		}

		/// <summary>
		/// Hides surplus items first, then takes one of three paths: an empty list dispatches
		/// HideAllPage and skips the tab update; a shortfall hands off to the InstanteBar
		/// coroutine, which finishes the update; otherwise the items are filled in right away.
		/// </summary>
		public void SetLeftBarList(List<ActivityLeftBarListData> pList, int pLabelId)
		{
			_labelId = pLabelId;
			_leftBarDataList = pList;
			if (_goodsItems.Count > pList.Count)
			{
				for (int i = pList.Count; i < _goodsItems.Count; i++)
				{
					_goodsItems[i].Hide();
				}
			}

			if (pList.Count == 0)
			{
				dispatcher.Dispatch("HideAllPage");
				return;
			}
			
			if (_goodsItems.Count < pList.Count)
			{
				this.StartCoroutine(InstanteBar(loadLabelNum, pList));
				return;
			}

			for (int i = 0; i < pList.Count; i++)
			{
				_goodsItems[i].SetItemData(pList[i]);
				_goodsItems[i].Show();
			}

			_UpdateTabCtrl(_goodsItems);
		}

		/// <summary>
		/// If any item is null, the tab control is left unchanged. SkipToRewardBar must run before
		/// SelectTableClick, because it may rewrite the _skipId that SelectTableClick reads.
		/// </summary>
		private void _UpdateTabCtrl(List<ActivityLeftBarItem> arrTabs)
		{
			if (arrTabs == null || arrTabs.Count <= 0)
			{
				Debug.LogError("ActivityLeftBarList#_UpdateTabCtrl#arrTabs is Empty");
				return;
			}

			List<GameObject> arrTabGameObject = new List<GameObject>();
			for (int i = 0; i < arrTabs.Count; i++)
			{
				if (arrTabs[i] == null)
					return;
				arrTabGameObject.Add(arrTabs[i].gameObject);
			}

			_leftBarCtrl.SetItems(arrTabGameObject);
			SkipToRewardBar();
			SelectTableClick();
			_centerView.RefreshPlayRedPoint();
		}

		public void SelectTableClick()
		{
			if (_leftBarCtrl == null) return;

			// A _skipId of 0, or one that matches no label, selects the first tab.
			this._labelId = _centerView._skipId;
			if (_labelId == 0)
			{
				_leftBarCtrl.SetSelectedTab(0);
				SetLeftScroll(0);
				return;
			}

			for (int i = 0; i < _leftBarDataList.Count; i++)
			{
				if (_leftBarDataList[i].labelId == _labelId)
				{
					_leftBarCtrl.SetSelectedTab(i);
					SetLeftScroll(i);
					return;
				}
			}

			_leftBarCtrl.SetSelectedTab(0);
			SetLeftScroll(0);
		}

		/// <summary>
		/// Scrolls in pages of showLabelNum items using integer division. For example, with 10
		/// labels and 5 per page, oneStep is 0.2 and showProgress is 1.0. Index 3 gives 3/5 = 0, so
		/// the position is 1 (top). Index 7 gives 7/5 = 1, so the position is 1 - 1.0 = 0 (bottom).
		/// </summary>
		public void SetLeftScroll(int pIndex)
		{
			int count = _leftBarDataList.Count;
			if (count - showLabelNum == 0) return;
			float oneStep = 1.0f / (count - showLabelNum);
			float showProgress = (showLabelNum * oneStep);
			if (showLabelNum == 0) return;
			float skipPosition = 1 - ((pIndex / this.showLabelNum) * showProgress);
			skipPosition = skipPosition < 0 ? 0 : skipPosition;
			if (_isInit)
			{
				StartCoroutine(FristSkipPostion(skipPosition));
				return;
			}

			_scrollRect.verticalNormalizedPosition = skipPosition;
		}

		private IEnumerator FristSkipPostion(float position)
		{
			yield return null;
			_scrollRect.verticalNormalizedPosition = position;
			_isInit = false;
		}

		/// <summary>
		/// If 5 items are missing and pNum is 2, it adds 2, waits a frame, adds 2, waits, then adds
		/// 1. If the content is missing or a load returns null, it stops without filling data or
		/// updating the tabs.
		/// </summary>
		private IEnumerator InstanteBar(int pNum, List<ActivityLeftBarListData> pList)
		{
			int num = 0;
			while (_goodsItems.Count < pList.Count)
			{
				if (_leftBarContent != null)
				{
					var leftBarItem = LoadBarSync<ActivityLeftBarItem>("Activity_LeftBar", _leftBarContent.transform);
					if (leftBarItem != null)
					{
						leftBarItem.Init();
						_goodsItems.Add(leftBarItem);
						num++;
					}
					else
						yield break;

					if (num >= pNum)
					{
						yield return null;
						num = 0;
					}
				}
				else
					yield break;
			}

			for (int i = 0; i < pList.Count; i++)
			{
				_goodsItems[i].SetItemData(pList[i]);
				_goodsItems[i].Show();
			}

			_UpdateTabCtrl(_goodsItems);
		}

		/// <summary>
		/// Clears every item's state. When isRoom is 0, it also returns the scroll to the top (a
		/// normalized position of 1).
		/// </summary>
		public void ResetLabel(int isRoom)
		{
			for (int i = 0; i < _goodsItems.Count; i++)
				_goodsItems[i].ResetBar();
			if (isRoom == 0 && !Mathf.Approximately(_scrollRect.verticalNormalizedPosition, 1f))
				_scrollRect.verticalNormalizedPosition = 1f;
		}

		public List<ActivityLeftBarItem> GetLeftBarItems()
		{
			return _goodsItems;
		}

		/// <summary>
		/// Looks up the prefab through the asset cache and returns null if it is not found. The
		/// clone keeps the prefab's name and its local layout under the parent, and it gets a T
		/// component added if the prefab has none.
		/// </summary>
		protected T LoadBarSync<T>(string prefabName, Transform parent) where T : UIView
		{
			GameObject asset = AssetCacheManager.Instance().LoadGameObjectWithCache(prefabName);
			if (asset == null) return null;
			T t = null;
			GameObject ins_obj = GameObject.Instantiate(asset) as GameObject;
			ins_obj.name = asset.name;
			ins_obj.transform.SetParent(parent, false);
			t = ins_obj.GetComponent<T>();
			if (null == t)
			{
				t = ins_obj.AddComponent<T>();
			}

			return t;
		}

		public List<ActivityLeftBarListData> GetLeftDatas()
		{
			// An empty list is reported as null; a list that was never set also returns null.
			if (_leftBarDataList != null && _leftBarDataList.Count == 0)
			{
				return null;
			}

			return _leftBarDataList;
		}

		/// <summary>
		/// Only when the view was opened by a click: the first Play label with a positive
		/// playRedCount becomes the center view's _skipId. If no label matches, _skipId is left as
		/// it was.
		/// </summary>
		public void SkipToRewardBar()
		{
			if (_centerView != null && _centerView.isClickOpen)
			{
				if (_leftBarDataList == null || _leftBarDataList.Count < 1)
				{
					return;
				}

				for (int i = 0; i < _leftBarDataList.Count; i++)
				{
					ActivityLeftBarListData data = _leftBarDataList[i];
					if (data != null && data.leftBarType == EActivityLeftBarID.Play && data.playRedCount > 0)
					{
						_centerView._skipId = data.labelId;
						break;
					}
				}
			}
		}

		public void SetAllLabelNull()
		{
			foreach (var item in _goodsItems)
			{
				item.SetNullLabel();
			}
		}
	}
}
