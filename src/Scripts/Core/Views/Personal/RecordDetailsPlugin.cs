/*
 * Runs the records page. It finds its buttons, toggle, no-data image and record content by
 * relative path, attaches a PersonalRecordListview to the content, and wires the click handlers.
 * UpdateRecordPageInfo pushes a record list into the list view and shows the no-data image when
 * there is nothing to list. The refuse toggle reports clicks through the assigned v_Dispatcher,
 * while the ranking tip goes through the dispatcher inherited from UIView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    public class RecordDetailsPlugin : UIView
    {
        private const string C_PATH_CLASSIC_BTN = "Button_Classic";
        private const string C_PATH_RANKING_BTN = "Button_Ranking";
        private const string C_PATH_FORBID_SEE_TOGGLE = "Image_Tab/Toggle";
        private const string C_PATH_RECORD_LISTVIEW = "Scroll View/Viewport/Content";
        private const string C_PATH_RECORD_NO_DATA_IMAGE = "Scroll View/Image_IconTips";

        private Button v_ClassicBtn;        // “经典”按钮
        private Button v_RankingBtn;        // “排行”按钮
        private Toggle v_ForbidSeeToggle;   // “拒绝陌生人查看”按钮

        private GameObject v_NoDataImage;

        /// <summary>
        /// Set from outside; while it is null, toggle clicks send nothing.
        /// </summary>
        public IEventDispatcher v_Dispatcher { get; set; }

        private PersonalRecordListview v_RecordListview;

        public void Init()
        {
            if (v_ClassicBtn == null)
            {
                Transform t = transform.Find(C_PATH_CLASSIC_BTN);
                if (t != null)
                {
                    v_ClassicBtn = t.gameObject.GetComponent<Button>();
                }
            }

            if (v_RankingBtn == null)
            {
                Transform t = transform.Find(C_PATH_RANKING_BTN);
                if (t != null)
                {
                    v_RankingBtn = t.gameObject.GetComponent<Button>();
                }
            }

            if (v_ForbidSeeToggle == null)
            {
                Transform t = transform.Find(C_PATH_FORBID_SEE_TOGGLE);
                if (t != null)
                {
                    v_ForbidSeeToggle = t.gameObject.GetComponent<Toggle>();
                }
            }

            if (v_RecordListview == null)
            {
                Transform t = transform.Find(C_PATH_RECORD_LISTVIEW);
                if (t != null)
                {
                    // The list view component is added at runtime rather than found, and only
                    // once, because this block only runs while the field is null.
                    v_RecordListview = t.gameObject.AddComponent<PersonalRecordListview>();
                    v_RecordListview.Init();
                }
            }

            if (v_NoDataImage == null)
            {
                Transform t = transform.Find(C_PATH_RECORD_NO_DATA_IMAGE);
                if (t != null)
                {
                    v_NoDataImage = t.gameObject;
                }
            }

            // InitClickEvent runs last so it sees whichever controls the lookups above found.
            InitClickEvent();
        }

        public void UpdateRecordPageInfo(List<PersonalGameRecordInfo> pInfoList)
        {
            // A null list clears the rows and shows the no-data image, the same visible result as
            // an empty list.
            if (null == pInfoList)
            {
                v_RecordListview.SetData(null);
                v_NoDataImage.SetActive(true);
                return;
            }

            if (v_RecordListview != null)
            {
                v_RecordListview.SetData(pInfoList);
            }
            // An empty list leaves every row hidden through SetData, so the no-data image takes
            // the list's place.
            if (pInfoList.Count == 0)
            {
                v_NoDataImage.SetActive(true);
            }
            else
            {
                v_NoDataImage.SetActive(false);
            }
        }

        /// <summary>
        /// 拒绝陌生人查看
        /// </summary>
        public void SetRefuseRecordStatus(bool isShow, bool status)
        {
            if (v_ForbidSeeToggle != null)
            {
                // Only the state and visibility change here; the dispatch lives in
                // OnForbitSeeToggleClick, which is bound to the click listener, so setting isOn
                // here does not send SetOutcomeRefuseStatus.
                v_ForbidSeeToggle.isOn = status;
                v_ForbidSeeToggle.gameObject.SetActive(isShow);
            }
        }

        private void InitClickEvent()
        {
            if (v_ClassicBtn != null)
            {
                // The classic tab only plays the switch sound.
                v_ClassicBtn.onClick.AddListener(delegate
                {
                    SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
                }
                );
            }

            if (v_RankingBtn != null)
            {
                // The ranking tab plays the same sound and shows a localized middle tip for 2
                // seconds through the inherited dispatcher, without changing the shown records.
                v_RankingBtn.onClick.AddListener(delegate
                {
                    SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
                    TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("PersonalRankRecordListTips");
                    tipParamConfig.ShowTime = 2f;
                    dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                }
                );
            }

            if (v_ForbidSeeToggle != null)
            {
                VELLAVO.Utils.EventTriggerListener.Get(v_ForbidSeeToggle.gameObject).onClick = OnForbitSeeToggleClick;
            }
        }

        /// <summary>
        /// 拒绝陌生人查看回调
        /// </summary>
        /// <param name="go"></param>
        private void OnForbitSeeToggleClick(GameObject go)
        {
            // The toggle's current isOn value is sent as the refuse status.
            if (v_ForbidSeeToggle != null && v_Dispatcher != null)
            {
                bool isOn = v_ForbidSeeToggle.isOn;
                v_Dispatcher.Dispatch("SetOutcomeRefuseStatus", isOn);
            }
        }
    }
}
