/*
 * Shows one activity as a horizontal card: a header with the chip total, the date range and a
 * title built from the task type and blind range, a scrolling row of task items, and one action
 * button. Init must run once first to cache child widgets, the item prefab and the viewport edges;
 * RefreshView can then be called repeatedly with new data. Each refresh reuses pooled
 * PlayActivityItem objects, marks the first task still at stage 0 as current, and sets the button
 * from the task stages. One frame later it resets the scroll and tries to bring the current task
 * to the viewport centre. The arrow buttons tween the content, and the action button sends
 * requests through the dispatcher.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.Common;
using DG.Tweening;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class PlayActivityBar : UIView
    {
        /// <summary>
        /// Named values for the task stage numbers: Play is 0, Receive is 1 and Received is 2;
        /// PlayActivityItem compares taskStage against Received through this enum.
        /// </summary>
        public enum EButtonStage
        {
            Play,
            Receive,
            Received
        }

        private ActivityPlayData _activityPlayData;
        /// <summary>
        /// Index in taskList of the first task whose taskStage is 0, or -1 when there is none; set
        /// by GetCurrentStage.
        /// </summary>
        private int _curTaskStageIndex;

        /// <summary>
        /// Horizontal step that each arrow click moves the content, equal to one task's share of
        /// the content width; set in AdjustView.
        /// </summary>
        private float _distance;

        private GameObject _itemPrefab;
        private ScrollRect _scrollRect;
        /// <summary>
        /// Viewport width, plus its centre, left and right x in world space, captured once in Init;
        /// AdjustView checks content positions against these edges.
        /// </summary>
        private float _scrollSizeX;
        private float _scrollLeftX;
        private float _scrollCenterX;
        private float _scrollRightX;

        private Image _btnHightImage;
        private Image _chipHeadImage;
        private Image _titleBgImage;
        private Image _titleTextureImg;
        private Image _playBtnImage;
        private Text _playTitleText;
        private Outline _playTextOutline;
        private Text _chipHeadText;
        private Text _playTimeText;
        private Text _playBtnText;
        private Button _leftBtn;
        private Button _rightBtn;
        private Button _operateBtn;

        /// <summary>
        /// Reward icon size as laid out in the prefab; restored before each new sprite is adapted,
        /// so one refresh's size does not carry into the next.
        /// </summary>
        private Vector2 _orignalHeadSizeDelta;
        
        /// <summary>
        /// Pool of task items under the scroll content; it is reused across refreshes and only ever
        /// grows.
        /// </summary>
        private List<PlayActivityItem> _playActivityItems;

        private string _taskDesc;
        private string _taskUnit;

        void OnEnable()
        {
            if (_activityPlayData != null && _activityPlayData.isRefresh)
            {
                _activityPlayData.isRefresh = false;
            }
        }

        public void Init()
        {
            _playActivityItems = new List<PlayActivityItem>();

            // The prefab must be loaded here before GetPlayCardItem can instantiate items.
            _itemPrefab = AssetCacheManager.Instance().LoadGameObjectWithCache("ActivityPlayCardItem");

            _scrollRect = GetComponent<ScrollRect>();
            RectTransform rtTrans = GetComponent<RectTransform>();
            _scrollSizeX = rtTrans.sizeDelta.x;
            // The edges are the world x plus or minus half the local width; for example, centre
            // 500 and width 800 give edges 100 and 900.
            _scrollCenterX = _scrollRect.transform.position.x;
            _scrollLeftX = _scrollCenterX - _scrollSizeX / 2;
            _scrollRightX = _scrollCenterX + _scrollSizeX / 2;
            _operateBtn = GetChildUIButton("BG/Button");
            _playBtnImage = GetChildUIImage("BG/Button/Image");
            _playBtnText = GetChildUIText("BG/Button/Text");
            _playTextOutline = _playBtnText.GetComponent<Outline>();
            _btnHightImage = GetChildUIImage("BG/Button/Image_Highlight");

            _chipHeadImage = GetChildUIImage("BG/Image_RewardBG/Image_Reward");
            _titleBgImage = GetChildUIImage("BG/Image_RewardBG");
            _titleTextureImg = GetChildUIImage("BG/Image_RewardBG/Image_Texture");
            _chipHeadText = GetChildUIText("BG/Image_RewardBG/Text_RewardN");
            _playTimeText = GetChildUIText("BG/Text_Time");
            _playTitleText = GetChildUIText("BG/Text_LV");
            _scrollRect.onValueChanged.AddListener(OnScrollChanged);

            _leftBtn = GetChildUIButton("Button_Arrow_L");
            _leftBtn.onClick.AddListener(LeftBtnClick);
            _rightBtn = GetChildUIButton("Button_Arrow_R");
            _rightBtn.onClick.AddListener(RightBtnClick);

            _orignalHeadSizeDelta = _chipHeadImage.GetComponent<RectTransform>().sizeDelta;
        }

        /// <summary>
        /// Index of the last item handed out by GetPlayCardItem in the current refresh; -1 means
        /// none has been handed out yet.
        /// </summary>
        private int _listIndex = -1;

        /// <summary>
        /// Null data is ignored, and the bar keeps what it showed before. Otherwise every pooled
        /// item is hidden first. Only the items reused for the new task list are turned back on by
        /// their own RefreshView, so a shorter list leaves the surplus items hidden.
        /// </summary>
        public void RefreshView(ActivityPlayData activityPlayData, int barIndex)
        {
            if (activityPlayData == null)
            {
                return;
            }

            for (int i = 0; i < _playActivityItems.Count; i++)
            {
                _playActivityItems[i].gameObject.SetActive(false);
            }
            _activityPlayData = activityPlayData;

            // Must run before SetTitle and the item loop, which use the description and unit it
            // sets.
            SetTaskDesc();

            // Alternates header colours by position in the list: bar 0 is green, bar 1 blue, bar 2
            // green, and so on.
            if ((barIndex & 1) == 0)
            {
                _titleBgImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ActivityCenter_ActivityBG_Green");
                _titleTextureImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ActivityCenter_ActivityBG_Green_Texture");
            }
            else
            {
                _titleBgImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ActivityCenter_ActivityBG_Blue");
                _titleTextureImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("ActivityCenter_ActivityBG_Blue_Texture");
            }



            string IconResourceName = FormatUtil.ChipImgId(_activityPlayData.chipCount);
            string chipPath = LocalImageLoader.GetSpiriteNameByRewardType("1", IconResourceName);

            // Restore the prefab size before AdaptImageSize works on the new sprite, so the result
            // does not depend on the previous chip icon.
            _chipHeadImage.GetComponent<RectTransform>().sizeDelta = _orignalHeadSizeDelta;
            _chipHeadImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(chipPath);
            ImageHelper.AdaptImageSize(_chipHeadImage);
            // The localised "Total" text is joined with the chip count as formatted by
            // GetFormatSize.
            _chipHeadText.text = StringBuilderHelper.GetPathString(LocalizationManager.Instance().GetLocalizationText("Total"), FormatUtil.GetFormatSize(_activityPlayData.chipCount.ToString()));

            // The start and end time strings are joined with a tilde.
            _playTimeText.text = StringBuilderHelper.GetPathString(_activityPlayData.startTime, "~", _activityPlayData.endTime);
            SetTitle();

            // Must come before the loop, so the current task can be flagged to its item.
            GetCurrentStage();

            // Reset the pool cursor so items are reused starting from the first one.
            _listIndex = -1;
            int rewardLength = activityPlayData.taskList.Count;
            for (int i = 0; i < rewardLength; i++)
            {
                // Only the task at _curTaskStageIndex gets isCurStage true, so at most one item
                // shows progress counts.
                GetPlayCardItem().RefreshView(activityPlayData.taskList[i], _curTaskStageIndex == i, _taskUnit);
            }
            // Layout and centring are deferred to the coroutine, while the button state is set
            // right away.
            StartCoroutine(AdjustView());
            SwitchButtonStage();
        }

        


        /// <summary>
        /// Runs one frame after the refresh, so the content width is read after that frame's UI
        /// layout pass. It resets the content to the left end, hides the left arrow and shows the
        /// right arrow only when the content is wider than the viewport. It then shifts the content
        /// so the current task sits at the viewport centre, unless that shift would leave a gap at
        /// the matching end.
        /// </summary>
        IEnumerator AdjustView()
        {
            yield return null;

            RectTransform rtf = _scrollRect.content;
            // For example, a content 1200 wide holding 6 tasks gives a step of 200.
            _distance = rtf.sizeDelta.x / _activityPlayData.taskList.Count;
            _scrollRect.horizontalNormalizedPosition = 0;
            _leftBtn.gameObject.SetActive(false);
            _rightBtn.gameObject.SetActive(rtf.sizeDelta.x > _scrollSizeX);

            // With no task at stage 0, the content stays at its left end.
            if (_curTaskStageIndex < 0)
            {
                yield break;
            }

            // World x distance from the viewport centre to the current item; a positive value
            // means the item is right of centre.
            float currentItemDistance = _playActivityItems[_curTaskStageIndex].transform.position.x - _scrollRect.transform.position.x;
            // This is the content x that would bring the item to the centre.
            float offsetX = rtf.position.x - currentItemDistance;
            // Example with edges 100 and 900: content at x 100 and 2000 wide, item at x 1100. The
            // distance is 600 and offsetX is -500. Since -500 + 2000 = 1500 is not below 900, the
            // content moves to -500.
            if (currentItemDistance > 0)
            {
                if (offsetX + rtf.sizeDelta.x < _scrollRightX)
                {
                    yield break;
                }
            }
            else
            {
                // When the item is left of or at the centre, skip the shift if the content's left
                // end would move right of the viewport's left edge.
                if (offsetX > _scrollLeftX)
                {
                    yield break;
                }
            }
            rtf.position = new Vector3(offsetX, rtf.position.y, rtf.position.z);

        }

        public void RefreshBtnEnble(bool isShow)
        {
            
        }

        /// <summary>
        /// Sets the arrows from the normalized position rather than from the delta argument. Within
        /// 1% of the left end the left arrow is hidden, within 1% of the right end the right arrow
        /// is hidden, and in between both are shown. Reaching one end changes only that end's
        /// arrow.
        /// </summary>
        private void OnScrollChanged(Vector2 detla)
        {
            if (_scrollRect.horizontalNormalizedPosition < 0.01f)
            {
                if (_leftBtn.gameObject.activeSelf)
                {
                    _leftBtn.gameObject.SetActive(false);
                }

                return;
            }
            else if (_scrollRect.horizontalNormalizedPosition > 0.99f)
            {
                if (_rightBtn.gameObject.activeSelf)
                {
                    _rightBtn.gameObject.SetActive(false);
                    return;
                }
            }
            else
            {
                if (!_leftBtn.gameObject.activeSelf)
                {
                    _leftBtn.gameObject.SetActive(true);
                }
                if (!_rightBtn.gameObject.activeSelf)
                {
                    _rightBtn.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Hands out pooled items in order. When _listIndex already points at the last pooled item,
        /// every item is in use, so a new one is instantiated under the content and initialised.
        /// For example, a pool of 3 serving 5 tasks reuses items 0 to 2 and creates items 3 and 4.
        /// </summary>
        private PlayActivityItem GetPlayCardItem()
        {
            if (_playActivityItems.Count - 1 == _listIndex)
            {
                GameObject go = GameObject.Instantiate(_itemPrefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                go.transform.SetParent(_scrollRect.content, false);
                PlayActivityItem rewardComponent = go.AddComponent<PlayActivityItem>();
                rewardComponent.Init();
                _playActivityItems.Add(rewardComponent);
            }
            return _playActivityItems[++_listIndex];
        }

        /// <summary>
        /// Scans from the start, so when several tasks are at stage 0 the first one becomes
        /// current.
        /// </summary>
        private void GetCurrentStage()
        {
            _curTaskStageIndex = -1;
            for (int i = 0; i < _activityPlayData.taskList.Count; i++)
            {
                if (_activityPlayData.taskList[i].taskStage == 0)
                {
                    _curTaskStageIndex = i;
                    break;
                }
            }
        }

        private void LeftBtnClick()
        {
            // Tweens the content right by one step over 0.4 s to reveal earlier tasks;
            // RightBtnClick does the same in the other direction.
            _scrollRect.content.DOLocalMoveX(_scrollRect.content.localPosition.x + _distance, 0.4f);
        }

        private void RightBtnClick()
        {
            _scrollRect.content.DOLocalMoveX(_scrollRect.content.localPosition.x - _distance, 0.4f);
        }

        /// <summary>
        /// Claims every task at stage 1 in one request: their reward lists are concatenated into
        /// taskRewards and dispatched as RequestGetAwardData. int.Parse throws if labelId is not an
        /// integer string.
        /// </summary>
        private void RewardClick()
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn");
            ActivityPlayTaskAward award = new ActivityPlayTaskAward();
            award.taskRewards = new List<RewardData>();
            award.activityId = _activityPlayData.activityId;
            award.labelId = int.Parse(_activityPlayData.labelId);
            for (int i = 0; i < _activityPlayData.taskList.Count; i++)
            {
                var data = _activityPlayData.taskList[i];
                if (data.taskStage == 1)
                {
                    award.taskRewards.AddRange(data.taskRewards);
                }
            }
            dispatcher.Dispatch("RequestGetAwardData", award);
        }

        /// <summary>
        /// Sends the activity's label, id, blinds and play type to ShowRoomListView as a
        /// dictionary.
        /// </summary>
        private void PlayBtnClick()
        {
            if (_activityPlayData != null)
            {
                SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                ActivityToRoomParam param = new ActivityToRoomParam();
                param.labelId = _activityPlayData.labelId;
                param.activityId = _activityPlayData.activityId;
                param.blinds = _activityPlayData.blindArray;
                param.type = _activityPlayData.playType;
                dispatcher.Dispatch("ShowRoomListView",param.ToDictionary());
            }
        }

        /// <summary>
        /// Chooses the button state by priority. Any task at stage 1 gives a yellow collect-all
        /// button. Otherwise, the first task at stage 0 gives a green play button when isRoom is 0,
        /// or hides the button when isRoom is 1. With no task at stage 0 or 1, including an empty
        /// list, the button shows the FriendGot text, disabled and with no listener.
        /// </summary>
        private void SwitchButtonStage()
        {
            for (int i = 0; i < _activityPlayData.taskList.Count; i++)
            {
                if (_activityPlayData.taskList[i].taskStage == 1)
                {
                    _operateBtn.gameObject.SetActive(true);
                    // Listeners are cleared first because the bar is reused; without this, each
                    // refresh would add another handler.
                    _operateBtn.onClick.RemoveAllListeners();
                    _operateBtn.onClick.AddListener(RewardClick);
                    _playBtnImage.gameObject.SetActive(true);
                    _playBtnImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("YellowBtn");
                    _playBtnText.color = new Color32(250, 243, 153, 255);
                    _playTextOutline.enabled = true;
                    _playTextOutline.effectColor = new Color32(132, 0, 0, 128);
                    _playBtnText.text = LocalizationManager.Instance().GetLocalizationText("GetAllReward");
                    _operateBtn.interactable = true;
                    return;
                }
            }

            for (int i = 0; i < _activityPlayData.taskList.Count; i++)
            {
                if (_activityPlayData.taskList[i].taskStage==0)
                {
                    if (_activityPlayData != null && _activityPlayData.isRoom == 0)
                    {
                        _operateBtn.gameObject.SetActive(true);
                        _operateBtn.onClick.RemoveAllListeners();
                        _operateBtn.onClick.AddListener(PlayBtnClick);
                        _playBtnImage.gameObject.SetActive(true);
                        _playBtnImage.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Green_Btn");
                        _playBtnText.color = new Color32(24, 98, 0, 255);
                        _playTextOutline.enabled = false;
                        _playBtnText.text = LocalizationManager.Instance().GetLocalizationText("PlayBtn");
                        _operateBtn.interactable = true;
                        return;
                    }
                    else if (_activityPlayData != null && _activityPlayData.isRoom == 1)
                    {
                        _operateBtn.gameObject.SetActive(false);
                    }
                    // Any other isRoom value reaches here and leaves the button as the previous
                    // refresh set it.
                    return;
                }
            }

            _operateBtn.gameObject.SetActive(true);
            _operateBtn.onClick.RemoveAllListeners();
            _playBtnImage.gameObject.SetActive(false);
            _playBtnText.color = new Color32(116, 67, 35, 255);
            _playTextOutline.enabled = false;
            _playBtnText.text = LocalizationManager.Instance().GetLocalizationText("FriendGot");
            _operateBtn.interactable = false;
        }

        /// <summary>
        /// The blind range uses the first and last entries of blindArray, so the array needs at
        /// least one entry; for [100, 200, 500], the 100 and the 500 are formatted and joined with
        /// a hyphen.
        /// </summary>
        private void SetTitle()
        {
            string blind = StringBuilderHelper.GetPathString(FormatUtil.GetFormatSize(_activityPlayData.blindArray[0]), "-", FormatUtil.GetFormatSize(_activityPlayData.blindArray[_activityPlayData.blindArray.Count - 1]));
            string title = string.Format(LocalizationManager.Instance().GetLocalizationText("TaskTitleDesc"), _taskDesc, blind);
            _playTitleText.text = title;
        }

        /// <summary>
        /// Picks the type description, and the unit shown after item totals, from activityType 1 to
        /// 4; types 1 and 2 use the Round unit, and types 3 and 4 use Times. Any other value leaves
        /// both fields as the previous refresh set them, or null on a new bar.
        /// </summary>
        private void SetTaskDesc()
        {
            switch (_activityPlayData.activityType)
            {
                case 1:
                    _taskDesc = LocalizationManager.Instance().GetLocalizationText("TaskType1");
                    _taskUnit= LocalizationManager.Instance().GetLocalizationText("Round");
                    break;
                case 2:
                    _taskDesc = LocalizationManager.Instance().GetLocalizationText("TaskType2");
                    _taskUnit= LocalizationManager.Instance().GetLocalizationText("Round");
                    break;
                case 3:
                    _taskDesc = LocalizationManager.Instance().GetLocalizationText("TaskType3");
                    _taskUnit = LocalizationManager.Instance().GetLocalizationText("Times");
                    break;
                case 4:
                    _taskDesc = LocalizationManager.Instance().GetLocalizationText("TaskType4");
                    _taskUnit = LocalizationManager.Instance().GetLocalizationText("Times");
                    break;
            }
        }
    }
}
