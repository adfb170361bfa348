/*
 * Fills a scrolling list of activity choices. SetChoiceList resets the scroll to the top and
 * copies the typed list into an object list for the ScrollView; for null or empty input it shows
 * the empty placeholder instead. RefreshBtnEnble passes a click-enable flag to every created cell.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ChoiceActivityList : UIView
    {
		private GameObject _content;
		private GameObject _noContent;
		private ScrollRect _scrollRect;

		private ScrollView _choiceList;
		protected override void Awake()
		{
			base.Awake();
			_content = GetChildGameObject("Viewport/Content");
			_noContent = GetChildGameObject("Viewport/No_Content");
			_scrollRect = GetComponent<ScrollRect>();

			_choiceList = GetComponent<ScrollView>();
		}

		public void SetChoiceList(List<ActivityChoiceData> pList)
		{
			if (pList == null || pList.Count == 0)
			{
				_content.SetActive(false);
				_noContent.SetActive(true);
				return;
			}

			// In Unity's normalized vertical scroll, 1 is the top, so each new non-empty list
			// starts at its first item.
			if(!Mathf.Approximately(_scrollRect.verticalNormalizedPosition, 1f))
			{
				_scrollRect.verticalNormalizedPosition = 1f;
			}

			_content.SetActive(true);
			_noContent.SetActive(false);

			IList<object> list = new List<object>();
			foreach(var item in pList)
			{
				list.Add(item);
			}
			if(_choiceList != null)
			{
				_choiceList.SetDataSource(list);
			}
		}

		public void RefreshBtnEnble(bool isShow)
		{
			if (_choiceList == null) return;
			if (_choiceList.GetAllItems().Count <= 0) return;
			// Each item is cast to ChoiceActivityItem, so the ScrollView's cells must be of that
			// type.
			foreach (var item in _choiceList.GetAllItems())
			{
				((ChoiceActivityItem)item).RefreshBtnEnble(isShow);
			}
		}
	}
}
