/*
 * Controls one row of up to two role cards found at paths built from "List_" plus 1 or 2. Init
 * attaches and initialises a PersonalRoleShowItem on each slot it finds. SetData gives slot i the
 * info at index i and hides slots that get no info. SetClickCallback passes one handler to every
 * card.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
	public class PersonalRoleShowRow : MonoBehaviour
	{
		private const int GoodsCount = 2;
		private const string C_PATH_ITEM_NAME = "List_";
		List<PersonalRoleShowItem> v_Items = new List<PersonalRoleShowItem>();
		public void Init()
		{
			for (int i = 0; i < GoodsCount; i++)
			{
				string tpath = StringBuilderHelper.GetPathString(new string[]
						{
							C_PATH_ITEM_NAME,
							(i+1).ToString()
						});
				Transform tItem = this.transform.Find(tpath);
				if (tItem != null)
				{
					PersonalRoleShowItem t_item = tItem.gameObject.AddComponent<PersonalRoleShowItem>();
					if (t_item != null)
					{
						t_item.Init();
						v_Items.Add(t_item);
					}
				}
			}
		}

		public void SetData(List<PersonalRoleDetailInfo> pInfoList)
		{
			// Every slot is hidden first and shown again only when it receives an info, so a row
			// given one info shows only its first card. The list is read only during this call.
			for (int i = 0; i < v_Items.Count; i++)
			{
				if (v_Items[i] != null)
				{
					v_Items[i].gameObject.SetActive(false);
					if (i < pInfoList.Count)
					{
						v_Items[i].SetInfo(pInfoList[i]);
						v_Items[i].gameObject.SetActive(true);
					}
				}
			}
		}

		public void SetClickCallback(Action<PersonalRoleDetailInfo> callback)
		{

			for (int i = 0; i < v_Items.Count; i++)
			{
				if (v_Items[i] != null)
				{
					v_Items[i].SetClickCallback(callback);
				}
			}
		}

	}
}
