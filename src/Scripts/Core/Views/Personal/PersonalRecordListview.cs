/*
 * Shows a list of PersonalGameRecordInfo by cloning a hidden template child into
 * PersonalRecordItem rows. Init finds the template and hides it. SetData hides every row, grows
 * the pool by cloning until there is one row per record, then shows the first rows and fills them.
 * Rows are never destroyed, so later calls reuse them and hide the surplus.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
	public class PersonalRecordListview : MonoBehaviour
    {
        private List<PersonalRecordItem> v_recordItemList = new List<PersonalRecordItem>();
        private GameObject v_ModelItem;

        private const string C_PATH_MODEL_ITEM = "Image_List_Bg1";

        public void Init()
        {
            if (v_ModelItem == null)
            {
                Transform t = transform.Find(C_PATH_MODEL_ITEM);
                if (t != null)
                {
                    v_ModelItem = t.gameObject;
                    v_ModelItem.SetActive(false);
                }
            }
        }

        public void SetData(List<PersonalGameRecordInfo> pInfoList)
        {
            if (v_ModelItem == null)
                return;

            // The template stays hidden so it never shows as a row; clones copy that hidden state
            // and are switched on in the loop below.
            v_ModelItem.SetActive(false);
            ClearAllData();
            if (null == pInfoList) return;

            if (pInfoList.Count > 0)
            {
                while (v_recordItemList.Count < pInfoList.Count) // 需要克隆
                {
                    // Each clone is parented without keeping its world position, so it lays out
                    // like the template. It then gets its own PersonalRecordItem, initialized
                    // before it is added to the pool.
                    GameObject newCopy = GameObject.Instantiate(v_ModelItem);
                    if (newCopy != null)
                    {
                        newCopy.transform.SetParent(gameObject.transform, false);
                        PersonalRecordItem item = newCopy.AddComponent<PersonalRecordItem>();
                        item.Init();
                        v_recordItemList.Add(item);
                    }
                }

                // With 5 pooled rows and 3 records, rows 0 to 2 are shown and rows 3 and 4 are
                // hidden.
                for (int i = 0; i < v_recordItemList.Count; i++)
                {
                    if (pInfoList.Count > 0 && i > pInfoList.Count - 1)
                    {
                        v_recordItemList[i].gameObject.SetActive(false);
                    }
                    else if (pInfoList.Count == 0)
                    {
                        v_recordItemList[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        v_recordItemList[i].gameObject.SetActive(true);
                    }
                }

                // Rows are filled by matching index, so record i always lands in row i.
                for (int i = 0; i < pInfoList.Count; i++)
                {
                    if (v_recordItemList[i] != null)
                    {
                        v_recordItemList[i].SetInfo(pInfoList[i]);
                    }
                }
            }
        }

        public void ClearAllData()
        {
            for (int i = 0; i < v_recordItemList.Count; i++)
            {
                if (v_recordItemList[i] != null)
                {
                    v_recordItemList[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
