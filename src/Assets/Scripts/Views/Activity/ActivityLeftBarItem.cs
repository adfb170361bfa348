/*
 * Represents one entry of the left activity list. SetItemData attaches an ActivityLeftBarListData
 * and shows the object, and Show draws a single tag badge from barState. SetSelect switches
 * between the normal and selected visuals; for a newly selected entry, it also dispatches a load
 * event chosen by leftBarType and clears the New tag. Init must run first, because the other
 * methods use the children and parent list it looks up. Show needs data already attached, because
 * it reads barState.
 */
using VELLAVO.ApiModel;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ActivityLeftBarItem : UIView
    {
        private GameObject _normalGo;           //默认状态
        private GameObject _selectGo;           //选中状态
        private GameObject _hotGo;              //hot 标签
        private GameObject _limitGo;            //Limit 标签
        private GameObject _newGo;              //New 标签
        private GameObject _redPoint;           //红点状态
        private Text _normalText;               //默认文本
        private Text _selectText;               //选中文本
        private ActivityLeftBarListData _leftBarData; //活动数据
        private ActivityLeftBarList _parentData;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            _normalGo = GetChildGameObject("Normal");
            _selectGo = GetChildGameObject("Select");
            _normalText = GetChildUIText("Normal/Text");
            _selectText = GetChildUIText("Select/Text");
            _hotGo = GetChildGameObject("Label/Image_Hot");
            _limitGo = GetChildGameObject("Label/Image_Limit");
            _newGo = GetChildGameObject("Label/Image_New");
            _redPoint = GetChildGameObject("Image_RedPoint");

            // The parent list is looked up once; SetSelect uses it to play the selection sound.
            _parentData = GetComponentInParent<ActivityLeftBarList>();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public override void Show()
        {
            base.Show();

            // All badges are turned off first, so at most one is on afterwards; None leaves all of
            // them off.
            if (_hotGo.activeSelf)
            {
                _hotGo.SetActive(false);
            }

            if (_limitGo.activeSelf)
            {
                _limitGo.SetActive(false);
            }

            if (_newGo.activeSelf)
            {
                _newGo.SetActive(false);
            }

            switch (_leftBarData.barState)
            {
                case EActivityTag.None:
                    break;
                case EActivityTag.Hot:
                    _hotGo.SetActive(true);
                    break;
                case EActivityTag.Limit:
                    _limitGo.SetActive(true);
                    break;
                case EActivityTag.New:
                    _newGo.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// 刷新Item状态
        /// </summary>
        public void SetSelect(bool pShow, int pCurrentId)
        {
            //缓存之前的状态，避免重新选中Select状态
            if (_normalGo != null && _normalGo.activeSelf == pShow)
            {
                // Normal is set to the opposite of pShow, and is changed only when it does not
                // already match.
                _normalGo.SetActive(!pShow);
            }

            if (_selectGo != null && _selectGo.activeSelf != pShow)
            {
                _selectGo.SetActive(pShow);
            }
            //装载详细数据
            if (pShow && _leftBarData != null)
            {
                //避免重复点击当前Item，不加载详细数据
                if (_leftBarData.labelId == pCurrentId)
                {
                    // Returning here skips the loading, the sound and the New-tag clearing when
                    // the current label is chosen again, for example labelId 7 with pCurrentId 7.
                    return;
                }

                // Sent before the load event for every newly selected entry, including type None.
                dispatcher.Dispatch("HideDataLoading");

                switch (_leftBarData.leftBarType)
                {
                    case EActivityLeftBarID.None://跳转内容没有匹配到
                        // None logs an error and plays no sound, but still reaches the New-tag
                        // clearing below.
                        Debug.LogError("ActivityLeftBarItem#SetSelect#activityId = 0");
                        break;
                    case EActivityLeftBarID.Play:
                        _parentData.PlaySound();
                        dispatcher.Dispatch("LoadPlayCardActivity", _leftBarData.labelId);
                        break;
                    case EActivityLeftBarID.Show:
                        _parentData.PlaySound();
                        dispatcher.Dispatch("LoadBigShowActivity", _leftBarData.labelId);
                        break;
                    case EActivityLeftBarID.Rank:
                        _parentData.PlaySound();
                        dispatcher.Dispatch("LoadRankActivity", _leftBarData.labelId);
                        break;
                    case EActivityLeftBarID.Choice:
                        _parentData.PlaySound();
                        dispatcher.Dispatch("LoadChoiceActivity", _leftBarData.labelId);
                        break;
                }

                //清除New标签
                SetCancelNewLabel();
            }
        }

        /// <summary>
        /// 设置Bar名称
        /// </summary>
        public void SetBarText(string pText)
        {
            if (_normalText != null && _normalText.text != pText)
            {
                _normalText.text = pText;
            }

            if (_selectText != null && _selectText.text != pText)
            {
                _selectText.text = pText;
            }
        }

        /// <summary>
        /// 设置左侧活动Bar数据
        /// </summary>
        public void SetItemData(object pData)
        {
            // With null data, an active item is hidden; an inactive one is left as it is and keeps
            // its previous data.
            if (pData == null)
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                //避免重新赋值相同的数据
                if (_leftBarData == pData)
                {
                    // The comparison is by reference, so passing the same object again skips the
                    // text update even if its name changed.
                    return;
                }

                _leftBarData = pData as ActivityLeftBarListData;
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }

                SetBarText(_leftBarData.barName);
            }
        }

        /// <summary>
        /// 重置bar显示状态
        /// </summary>
        public void ResetBar()
        {
            // Forces normal on and selected off unconditionally; SetNullLabel reaches the same
            // state but only touches objects whose state differs.
            if (_normalGo != null)
            {
                _normalGo.SetActive(true);
            }
            if (_selectGo != null)
            {
                _selectGo.SetActive(false);
            }
        }

        /// <summary>
        /// 设置红点显示
        /// </summary>
        /// <param name="isShow"></param>
        public void SetRedPoint(bool isShow)
        {
            if (_redPoint != null && _redPoint.activeSelf != isShow)
            {
                _redPoint.SetActive(isShow);
            }
        }

        /// <summary>
        /// 获取当前标签页面ID
        /// </summary>
        /// <returns></returns>
        public int GetActivityId()
        {
            // Returns leftBarType as an int, or 0 when no data is attached; callers compare it
            // with (int)EActivityLeftBarID.Play.
            if (_leftBarData != null)
            {
                return (int)_leftBarData.leftBarType;
            }

            return 0;
        }

        public ActivityLeftBarListData GetActivityData()
        {
            return _leftBarData;
        }

        /// <summary>
        /// 获取当前标签页labelId
        /// </summary>
        /// <returns></returns>
        public int GetActivityLabelId()
        {
            if (_leftBarData != null)
            {
                return _leftBarData.labelId;
            }

            return 0;
        }

        /// <summary>
        /// item被选中时，header状态清空(去除New格式)
        /// </summary>
        public void SetCancelNewLabel()
        {
            // Changes barState on the attached data object itself, so any other holder of that
            // object also sees None afterwards; Show then redraws the badges.
            if (_leftBarData.barState == EActivityTag.New)
            {
                _leftBarData.barState = EActivityTag.None;
            }
            Show();
        }

        public void SetNullLabel()
        {
            if (_selectGo != null && _selectGo.activeSelf)
            {
                _selectGo.SetActive(false);
            }
            if (_normalGo != null && !_normalGo.activeSelf)
            {
                _normalGo.SetActive(true);
            }
        }
    }
}
