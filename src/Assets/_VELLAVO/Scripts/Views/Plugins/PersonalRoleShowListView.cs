/*
 * Lays out a list of role infos as rows of two cards each. SetData hides the "Role_List" template
 * and hides any rows already shown. It then works out how many rows are needed and clones the
 * template into new PersonalRoleShowRow objects until there are enough. Next it shows the rows in
 * use, hides the extra ones, and hands each row its slice of the list. Rows are pooled and never
 * destroyed, so later calls reuse them. Init must run first to find the template.
 * SetItemClickCallback reaches only rows that already exist, so it belongs after SetData.
 */
using UnityEngine;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using System;

namespace VELLAVO.Views
{
	public class PersonalRoleShowListView : MonoBehaviour
	{
		private const string C_MODEL_ITEM_NAME = "Role_List";
		/// <summary>
		/// RefreshRowData slices the input by this many infos per row.
		/// </summary>
		private const int MAX_COUNT = 2;

		private GameObject v_ModelItem;
		List<PersonalRoleShowRow> v_RowsList = new List<PersonalRoleShowRow>();
		List<PersonalRoleDetailInfo> v_TempInfoList = new List<PersonalRoleDetailInfo>();

		public void Init()
		{
			if (null == v_ModelItem)
			{
				Transform tItem = this.transform.Find(C_MODEL_ITEM_NAME);
				if (tItem != null)
				{
					v_ModelItem = tItem.gameObject;
				}
			}
		}

		public void SetData(List<PersonalRoleDetailInfo> pInfoList)
		{
			if (null == v_ModelItem)
			{
				Debug.LogError("PersonalRoleShowListView v_ModelItem is null");
				return;
			}
			// The template is hidden so that it never shows as a row of its own; clones are made
			// from it in LoadCommonRow.
			v_ModelItem.SetActive(false);
			ClearAllData();
			if (pInfoList == null || pInfoList.Count <= 0)
			{
				return;
			}
			int remainder = 0;
			// This is a ceiling division. For example, 5 infos give quotient 2 and remainder 1, so
			// 3 rows are needed.
			int quotient = System.Math.DivRem(pInfoList.Count, MAX_COUNT, out remainder);
			int rowCount = remainder > 0 ? quotient + 1 : quotient; //行数 = 商 + (余数大于0 ? 1 : 0)
			LoadCommonRow(rowCount, pInfoList);
		}



		public void ClearAllData()
		{
			for (int i = 0; i < v_RowsList.Count; i++)
			{
				if (v_RowsList[i] != null)
				{
					v_RowsList[i].gameObject.SetActive(false);
				}
			}
		}

		public void SetItemClickCallback(Action<PersonalRoleDetailInfo> callback)
		{
			for (int i = 0; i < v_RowsList.Count; i++)
			{
				if (v_RowsList[i] != null)
				{
					v_RowsList[i].SetClickCallback(callback);
				}
			}
		}

		//加载物品行
		private void LoadCommonRow(int rowCount, List<PersonalRoleDetailInfo> infoList)
		{
			// Rows are only ever added here; rows created by earlier calls are reused.
			while (v_RowsList.Count < rowCount)
			{
				GameObject t_rowItem = GameObject.Instantiate(v_ModelItem);
				if (t_rowItem != null)
				{
					t_rowItem.transform.SetParent(this.gameObject.transform, false);
					PersonalRoleShowRow t_RowController = t_rowItem.AddComponent<PersonalRoleShowRow>();
					t_RowController.Init();
					v_RowsList.Add(t_RowController);
				}
			}
			for (int i = 0; i < v_RowsList.Count; i++)
			{
				// Rows beyond rowCount are hidden, and all rows are hidden when rowCount is 0.
				if (rowCount > 0 && i > (rowCount - 1))
				{
					v_RowsList[i].gameObject.SetActive(false);
				}
				else if (rowCount == 0)
				{
					v_RowsList[i].gameObject.SetActive(false);
				}
				else
				{
					v_RowsList[i].gameObject.SetActive(true);
				}
			}
			//刷新数据
			RefreshRowData(infoList);
		}

		//刷新角色数据
		private void RefreshRowData(List<PersonalRoleDetailInfo> infoList)
		{
			// Infos are buffered until a row is full or the list ends. For example, with 5 infos,
			// i=1 flushes items 0 and 1 to row 0, i=3 flushes items 2 and 3 to row 1, and i=4
			// flushes item 4 to row 4/2=2. The shared buffer can be cleared after each flush
			// because the row reads it during its SetData call.
			v_TempInfoList.Clear();
			for (int i = 0; i < infoList.Count; i++)
			{
				v_TempInfoList.Add(infoList[i]);
				int remainder = 0; ;
				System.Math.DivRem(i + 1, MAX_COUNT, out remainder);
				if (remainder == 0 || i == infoList.Count - 1)  //余数为0刷新数据 或者 列表完结刷新数据
				{
					int rowRemainder = 0;
					int row = System.Math.DivRem(i, MAX_COUNT, out rowRemainder);
					v_RowsList[row].SetData(v_TempInfoList);
					v_TempInfoList.Clear();
				}
			}
		}
	}
}
