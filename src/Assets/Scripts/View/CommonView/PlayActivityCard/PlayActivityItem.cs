/*
 * Displays one task in a bar's row: progress or target text, a background state, up to two reward
 * boxes and a completed badge. Init locates the children and builds the two PlayActivityItemBox
 * components. PlayActivityBar calls RefreshView for each task, which stores the data, activates
 * the item and fills it in from the task stage and from whether it is the bar's current task.
 */
using UnityEngine;
using UnityEngine.UI;


using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class PlayActivityItem : UIView
    {
        private ActivityPlayTaskData _taskData;
        private GameObject _normalBg;
        private GameObject _highlightBg;
        private GameObject _disableBg;

        private PlayActivityItemBox _box1;
        private PlayActivityItemBox _box2;
        private Text _sliderText;

        public GameObject _completeGo;
        public void Init()
        {
            _normalBg = GetChildGameObject("State_BG_Normal");
            _highlightBg = GetChildGameObject("State_BG_Highlight");
            _disableBg = GetChildGameObject("State_BG_Disable");
            _box1 = GetChildGameObject("Box1").AddComponent<PlayActivityItemBox>();
            _box1.Init();
            _box2 = GetChildGameObject("Box2").AddComponent<PlayActivityItemBox>();
            _box2.Init();
            _sliderText = GetChildUIText("Text_Explain");

            _completeGo = transform.Find("Image_Complete").gameObject;
        }

        /// <summary>
        /// Null data returns without activating the item, so it stays hidden as the bar left it.
        /// With exactly one reward only box1 is shown; otherwise the first two rewards are shown.
        /// The reward list needs at least one entry.
        /// </summary>
        public void RefreshView(ActivityPlayTaskData data,bool isCurStage,string unit)
        {
            if (data == null)
            {
                return;
            }
            _taskData = data;
            gameObject.SetActive(true);

            SetInfo(isCurStage,unit);

            if (data.taskRewards.Count == 1)
            {
                _box1.gameObject.SetActive(true);
                _box1.Refresh(_taskData.taskRewards[0]);
                _box2.gameObject.SetActive(false);
            }
            else
            {
                _box1.gameObject.SetActive(true);
                _box1.Refresh(_taskData.taskRewards[0]);
                _box2.gameObject.SetActive(true);
                _box2.Refresh(_taskData.taskRewards[1]);
            }

            // An enum's hash code is its underlying value, here 2, so the badge shows only for
            // tasks at stage 2.
            _completeGo.SetActive(_taskData.taskStage == PlayActivityBar.EButtonStage.Received.GetHashCode());

        }

        /// <summary>
        /// The current task shows progress on the normal background; for example, doneCount 3 and
        /// totalCount 10 give "3 / 10". Other tasks show the total followed by the unit and pick
        /// backgrounds by stage: stages 0 and 2 show the normal background with the disable layer,
        /// and stage 1 shows only the highlight. Any other stage value leaves the backgrounds from
        /// the previous refresh.
        /// </summary>
        private void SetInfo(bool isCurStage,string unit)
        {
            if(isCurStage)
            {
                _sliderText.text = _taskData.doneCount+" / "+_taskData.totalCount;
                _disableBg.SetActive(false);
                _normalBg.SetActive(true);
                _highlightBg.SetActive(false);
                return;
            }
            _sliderText.text = _taskData.totalCount + unit;

            switch (_taskData.taskStage)
            {
                case 0:
                    _normalBg.SetActive(true);
                    _highlightBg.SetActive(false);
                    _disableBg.SetActive(true);
                    break;
                case 1:
                    _highlightBg.SetActive(true);
                    _disableBg.SetActive(false);
                    _normalBg.SetActive(false);
                    break;
                case 2:
                    _disableBg.SetActive(true);
                    _normalBg.SetActive(true);
                    _highlightBg.SetActive(false);
                    break;
            }
        }
    }
}
