/*
 * Popup listing integral help rows. Opening dispatches a request for the data. When a list
 * arrives, SetIntegralDatas scrolls back to the top and rebuilds the rows only if the list
 * reference changed. Rows are pooled: SetDatas hides all existing rows, creates more from the
 * "Details" child window until there are enough, and never removes extras.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ActivityIntegralHelpList : UIView
    {
        private Button _closeBtn;//关闭按钮

        private GameObject _listContent = null;

        private RectTransform _contentTransform = null;

        private List<RankViewIntegralItem> _data = null;

        /// <summary>
        /// Pool of row views; it grows to the largest list seen and is reused afterwards.
        /// </summary>
        private List<ActivityIntegralHelpItem> integralHelpList = new List<ActivityIntegralHelpItem>();

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {                
            _popUpViewType = PopUpViewType.MiddleType;

            _listContent = GetChildGameObject("Panel/ScrollView/Viewport/Content");
            _contentTransform = _listContent.GetComponent<RectTransform>();

            _closeBtn = GetChildUIButton("Panel/Button_Close");
            _closeBtn.onClick.AddListener(() =>
            {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                FadeOut();
            });
        }

        #region [Override]

        /// <summary>
        /// 打开界面
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            dispatcher.Dispatch("GetIntegralHelpData");
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
        }

        public void SetIntegralDatas(List<RankViewIntegralItem> pData)
        {
            if(pData == null)
            {
                // Null hides the whole popup. The mediator drops null event data, so through it
                // this branch is reached only when the data is not a List<RankViewIntegralItem>.
                transform.gameObject.SetActive(false);
                return;
            }

            Vector3 curPos = _contentTransform.localPosition;
            // Resets the content's y to 0, keeping x and setting z to 0, so each show starts at
            // the top.
            _contentTransform.localPosition = new Vector3(curPos.x, 0);
            transform.gameObject.SetActive(true);
            // The same list instance skips the rebuild, even if its contents have changed.
            if (_data == pData)
            {
                return;
            }

            _data = pData;

            SetDatas(_data);
        }

        public void SetDatas(List<RankViewIntegralItem> pList)
        {
            for (int i = 0; i < integralHelpList.Count; i++)
            {
                integralHelpList[i].Hide();
            }

            // With 5 pooled rows and 3 entries, no rows are created and rows 3 and 4 stay hidden;
            // with 2 pooled rows and 4 entries, 2 rows are created.
            while (integralHelpList.Count < pList.Count)
            {
                ActivityIntegralHelpItem mItem = LoadChildWindowSync<ActivityIntegralHelpItem>("Details");
                if (_listContent != null)
                {
                    mItem.transform.SetParent(_listContent.transform);
                }

                mItem.Init();
                integralHelpList.Add(mItem);
            }


            for (int i = 0; i < pList.Count; i++)
            {
                integralHelpList[i].SetText(pList[i].first, pList[i].second);
                integralHelpList[i].Show();
            }
        }

        #endregion

    }
}
