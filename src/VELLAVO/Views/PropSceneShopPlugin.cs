/*
 * Builds a scrolling shop list of theme scenes laid out three per row. Init locates the content
 * container and a template row, and sets the template's spacing. SetData hides every row, works
 * out how many rows are needed, clones the template until enough exist, and fills each row with
 * its slice of the list. Rows are reused across SetData calls and never destroyed. Card clicks and
 * countdown expiry become events on v_Dispatcher, and outside countdown ticks reach each card
 * through UpdateSceneExperienceInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    public class PropSceneShopPlugin : MonoBehaviour
    {
        private const string C_PATH_LISTVIEW = "Scroll_View/Viewport/Content";     // ListView的容器路径
        /// <summary>
        /// The template row sits inside the content container and is kept hidden; visible rows are
        /// clones of it.
        /// </summary>
        private const string C_MODEL_ITEM_NAME = "Scroll_View/Viewport/Content/SceneList";  // 子项预制对象
        private const int MAX_COUNT = 3;                      //一行最多3个

        private List<PropSceneRow> v_SceneRowList = new List<PropSceneRow>();   //列表数量
        /// <summary>
        /// Scratch buffer reused by RefreshRowData to collect one row's worth of infos.
        /// </summary>
        private List<ThemeSceneInfo> v_TempInfoList = new List<ThemeSceneInfo>();       //临时数据
        private GameObject v_RowParent = null;                     //列表Parent
        private PropSceneRow v_RowModel = null;                    //每一行的模板
        /// <summary>
        /// When null, card clicks and time-outs are silently dropped.
        /// </summary>
        public IEventDispatcher v_Dispatcher { get; set; }

        /// <summary>
        /// v_RowParent must be found before the template branch runs, because spacing is computed
        /// from the container's width.
        /// </summary>
        public void Init()
        {
            if (null == v_RowParent)
            {
                Transform imgTransform = transform.Find(C_PATH_LISTVIEW);
                if (null != imgTransform)
                {
                    v_RowParent = imgTransform.gameObject;
                }
            }

            if (null == v_RowModel)
            {
                Transform imgTransform = transform.Find(C_MODEL_ITEM_NAME);
                if (null != imgTransform)
                {
                    // The template gets a PropSceneRow only so its spacing can be set; its own
                    // Init is never called here.
                    v_RowModel = imgTransform.gameObject.AddComponent<PropSceneRow>();

                    if (null != v_RowModel)
                    {
                        RectTransform rectTransform = v_RowParent.GetComponent<RectTransform>();
                        // Spacing is set on the template before any cloning, so Instantiate copies
                        // the layout values into every row.
                        v_RowModel.RefreshSpacing(rectTransform.rect.size.x);
                    }
                }
            }
        }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="pInfoList"></param>
        public void SetData(List<ThemeSceneInfo> pInfoList)
        {
            if (null == v_RowModel)
            {
                Debug.LogError("PropSceneShopPlugin v_ModelItem is null");
                return;
            }

            // The template is hidden on every call so it never shows as an extra row.
            v_RowModel.gameObject.SetActive(false);

            ClearAllData();

            if (pInfoList == null || pInfoList.Count <= 0)
                return;

            int remainder;
            // Rounds up: 7 items give quotient 2 and remainder 1, so 3 rows.
            int divideResult = Math.DivRem(pInfoList.Count, MAX_COUNT, out remainder); //求余数
            int rowCount = remainder > 0 ? divideResult + 1 : divideResult;
            LoadCommonRow(rowCount, pInfoList);
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public void ClearAllData()
        {
            // Rows are only hidden, not removed, so later calls can reuse them.
            for (int i = 0; i < v_SceneRowList.Count; i++)
            {
                if (null != v_SceneRowList[i])
                {
                    v_SceneRowList[i].gameObject.SetActive(false);
                }
            }
        }

        public void UpdateSceneExperienceInfo(int countSec)
        {
            for (int i = 0; i < v_SceneRowList.Count; i++)
            {
                if (null != v_SceneRowList[i])
                {
                    v_SceneRowList[i].UpdateSceneExperienceInfo(countSec);
                }
            }
        }

        /// <summary>
        /// Rows grow to rowCount and never shrink; rows past rowCount stay in the list but hidden.
        /// </summary>
        private void LoadCommonRow(int rowCount, List<ThemeSceneInfo> infoList)
        {
            RectTransform rectTransform = v_RowParent.GetComponent<RectTransform>();

            //补够list
            while (v_SceneRowList.Count < rowCount)
            {
                // Each clone is parented with worldPositionStays false so it keeps its local
                // layout under the content container.
                GameObject objSheet = Instantiate(v_RowModel.gameObject);
                if (null != objSheet)
                {
                    objSheet.transform.SetParent(v_RowParent.transform, false);
                    PropSceneRow propSceneRow = objSheet.AddComponent<PropSceneRow>(); ;
                    propSceneRow.Init();
                    v_SceneRowList.Add(propSceneRow);
                }
            }
            
            //激活、不激活
            for (int i = 0; i < v_SceneRowList.Count; i++)
            {
                // Indexes below rowCount are shown and the rest hidden.
                if (rowCount > 0 && i > rowCount - 1) 
                {
                    v_SceneRowList[i].gameObject.SetActive(false);
                }
                else if (rowCount == 0)
                {
                    v_SceneRowList[i].gameObject.SetActive(false);
                }
                else 
                {
                    v_SceneRowList[i].gameObject.SetActive(true);
                }
            }

            //刷新数据
            RefreshRowData(infoList);
            SetItemClickCallback();
        }

        /// <summary>
        /// Splits the infos into consecutive groups of three, in order: with 7 items, row 0 gets
        /// items 0–2, row 1 gets 3–5 and row 2 gets item 6 alone.
        /// </summary>
        private void RefreshRowData(List<ThemeSceneInfo> infoList)
        {
            v_TempInfoList.Clear();

            for (int i = 0; i < infoList.Count; i++)
            {
                v_TempInfoList.Add(infoList[i]);
                int remainder = 0;
                int divideResult = Math.DivRem((i+1), MAX_COUNT, out remainder); //求余数
                // A group is flushed when it reaches three items or the last item is reached.
                if (remainder == 0 || i == infoList.Count - 1)
                {
                    int rowIndex = 0;
                    // Row index is i / 3; the remainder is not needed.
                    int result = Math.DivRem(i, MAX_COUNT, out rowIndex);
                    {
                        // The row reads the buffer only during this call, storing each info on its
                        // card, so clearing the buffer afterwards is harmless.
                        v_SceneRowList[result].SetData(v_TempInfoList);

                        v_TempInfoList.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Runs after every SetData, so rows cloned in that call get the click handler too.
        /// </summary>
        private void SetItemClickCallback()
        {
            for (int i = 0; i < v_SceneRowList.Count; i++)
            {
                if (null != v_SceneRowList[i])
                {
                    v_SceneRowList[i].SetClickCallback(ClickSceneItemHandle);
                }
            }
        }

        /// <summary>
        /// Points every existing row's cards at OnTimeOverCallback.
        /// </summary>
        private void SetTimeOverCallback()
        {
            for (int i = 0; i < v_SceneRowList.Count; i++)
            {
                if (null != v_SceneRowList[i])
                {
                    v_SceneRowList[i].SetTimeOverCallback(OnTimeOverCallback);
                }
            }
        }

        /// <summary>
        /// Forwards the clicked scene to the "ShowSceneExhibitionView" event.
        /// </summary>
        private void ClickSceneItemHandle(ThemeSceneInfo pInfo)
        {
            Debug.Log("ClickSceneItemHandle");
            if (null != v_Dispatcher)
            {
                v_Dispatcher.Dispatch("ShowSceneExhibitionView", pInfo);
            }
        }

        /// <summary>
        /// Dispatches "RequestThemeSceneInfo" with no payload.
        /// </summary>
        private void OnTimeOverCallback()
        {
            if (null != v_Dispatcher)
            {
                v_Dispatcher.Dispatch("RequestThemeSceneInfo");
            }
        }
    }

}
