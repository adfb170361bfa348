/*
 * Groups up to three scene cards into one horizontal row. Init attaches a PropSceneItem to each
 * expected child it finds. SetData assigns infos by position and hides surplus cards. The callback
 * setters and countdown updates are forwarded to every card, and RefreshSpacing spreads the three
 * cards evenly across a given width.
 */
using System;
using System.Collections.Generic;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class PropSceneRow : MonoBehaviour
    {
        private const string C_PATH_ITEM_NAME = "Scene";
        private List<PropSceneItem> v_ItemList = new List<PropSceneItem>();
        /// <summary>
        /// Number of card slots looked up in Init, and the card count RefreshSpacing assumes.
        /// </summary>
        private int MaxCount = 3;

        /// <summary>
        /// Cards are added as components at runtime, so Init should run once per row; slots whose
        /// child is missing are skipped, leaving fewer than three entries.
        /// </summary>
        public void Init()
        {
            for(int i = 0; i < MaxCount; i++)
            {
                // Child paths are built from C_PATH_ITEM_NAME and the one-based index i + 1.
                string path = StringBuilderHelper.GetPathString(new string[] { C_PATH_ITEM_NAME, (i + 1).ToString() });
                Transform itemTransform = transform.Find(path);

                if(null != itemTransform)
                {
                    PropSceneItem item = itemTransform.gameObject.AddComponent<PropSceneItem>();
                    if (null != item)
                    {
                        item.Init();
                        v_ItemList.Add(item);
                    }
                }
            }
        }

        public void SetData(List<ThemeSceneInfo> list)
        {
            for (int i = 0; i < v_ItemList.Count; i++)
            {
                if (null != v_ItemList[i])
                {
                    // Cards past the end of the list are hidden, so a short last row shows only
                    // its filled slots.
                    if (i < list.Count)
                    {
                        v_ItemList[i].gameObject.SetActive(true);
                        v_ItemList[i].SetSceneInfo(list[i]);
                    }
                    else
                    {
                        v_ItemList[i].gameObject.SetActive(false);
                    }

                }
            }
        }

        public void SetClickCallback(Action<ThemeSceneInfo> callback)
        {
            for (int i = 0; i < v_ItemList.Count; i++)
            {
                if (null != v_ItemList[i])
                {
                    v_ItemList[i].SetClickCallback(callback);
                }
            }
        }

        public void SetTimeOverCallback(Action callback)
        {
            for (int i = 0; i < v_ItemList.Count; i++)
            {
                if (null != v_ItemList[i])
                {
                    v_ItemList[i].SetTimeOverCallback(callback);
                }
            }
        }

        public void UpdateSceneExperienceInfo(int countSec)
        {
            for (int i = 0; i < v_ItemList.Count; i++)
            {
                if (null != v_ItemList[i])
                {
                    v_ItemList[i].UpdateSceneExperienceInfo(countSec);
                }
            }
        }

        /// <summary>
        /// Requires a HorizontalLayoutGroup on this object and reads the width of the first card
        /// child.
        /// </summary>
        public void RefreshSpacing(float width)
        {
            HorizontalLayoutGroup horizontalLayoutGroup = gameObject.GetComponent<HorizontalLayoutGroup>();
            
            Transform itemTransform = transform.Find("Scene1");
            if (null != itemTransform)
            {
                var height = itemTransform.gameObject.GetComponent<RectTransform>().rect.size.x;
                // Example: width 1000, padding 20 on each side and cards 300 wide give (1000 - 40
                // - 900) / 2 = 30 spacing.
                var spacing = (width - horizontalLayoutGroup.padding.right - horizontalLayoutGroup.padding.left - height * MaxCount) / (MaxCount-1);
                horizontalLayoutGroup.spacing = spacing;
            }
        }
    }
}
