/*
 * Keeps a pool of room list items that grows on demand and is reused. SetData hides every pooled
 * item, creates items until the pool is as large as the list, then fills and shows the first N.
 * GetRecommendPosition turns the index of the first recommended item into a value between 0 and 1.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;

namespace VELLAVO.Views
{
	public class AKEmptyRoomListView : UIView
	{
		private List<AKEmptyRoomListItem> v_ItemList = new List<AKEmptyRoomListItem>();

		public void SetData(List<AKBlindRoomInfo> pList)
		{
			int i;
			for (i = 0; i < v_ItemList.Count; i++)
			{
				v_ItemList[i].Hide();
			}
			if (pList == null)
			{
				return;
			}
			// The pool never shrinks; items beyond the new list length stay hidden.
			while (v_ItemList.Count < pList.Count)
			{
				AKEmptyRoomListItem item = LoadChildWindowSync<AKEmptyRoomListItem>("List_Item");
				item.Init();
				v_ItemList.Add(item);
			}
			for (int index = 0; index < pList.Count; index++)
			{
				v_ItemList[index].SetItemData(pList[index]);
				v_ItemList[index].Show();
			}
		}

		public void ClearAllItem()
		{
			for (int i = 0; i < v_ItemList.Count; i++)
			{
				v_ItemList[i].Hide();
			}
		}

		/// <summary>
		/// Returns 1 - (index + 1) / poolSize for the first recommended item, or 1 if there is
		/// none. For example, 4 items with the recommendation at index 1 give 1 - 2/4 = 0.5. Hidden
		/// pooled items keep their last IsRecommend value and are counted here as well.
		/// </summary>
		public float GetRecommendPosition()
		{
			float pos = 0;
			bool isOk = false;
			for (int i = 0; i < v_ItemList.Count; i++)
			{
				if (v_ItemList[i] != null && v_ItemList[i].IsRecommend())
				{
					pos = i;
					isOk = true;
					break;
				}
			}
			float result = 1;
			if (isOk && v_ItemList.Count > 0)
			{
				float factor = ((float)(pos + 1) / (float)v_ItemList.Count);
				result = 1 - factor;
			}
			return result;
		}
	}
}
