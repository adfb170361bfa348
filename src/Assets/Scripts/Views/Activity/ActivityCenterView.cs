/*
 * Drives the activity center popup. Two top tabs switch the left list between activity entries and
 * notice entries. The right side shows one of four detail pages (big image, reward choice, scratch
 * cards, ranking), chosen by the entry type given to SwithActivityPage and filled by the
 * Set...ActivityList methods. On open, FadeIn dispatches requests for each left list that is not
 * cached. SetLeftBar stores a received list under its tab and passes it to the left list together
 * with the pending jump target in _skipId. Closing clears the pages, cached lists and label state
 * and resets the tab to activities, so the next open requests everything again.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class ActivityCenterView : UIView
    {
        /// <summary>
        /// Tab currently shown; SetLeftBar also uses a value of this type to choose which cached
        /// list receives the data.
        /// </summary>
        public enum ActType
        {
            Activity = 0,//活动 
            Notice = 1,//公告
        }

        private GameObject _activityHighlight = null;                //活动tab按钮高亮
        private GameObject _noticeHighlight = null;              //公告tab按钮高亮

        private GameObject _noticeRedPoint = null;               //公告tab有激活活动红点

        //活动中心
        public ActType _curType { get; private set; } //当前显示活动大分类Type

        /// <summary>
        /// 左侧活动/公告列表
        /// </summary>
        private ActivityLeftBarList _leftBarList = null;

        //大图类
        private BigShowActivityList _bigShowActivityList = null;

        //选择奖励
        private ChoiceActivityList _choiceActivityList = null;

        //刮刮乐
        public PlayActivityList _playActivityList = null;

        //排行榜
        public ActivityRankListView rankActivityList = null;

        //标记右侧页面是从活动还是公告切换
        public int isRoom = 0;

        //类型ID
        public int _labelId = 0;

        //用于跳转到Label
        public int _skipId = 0;

        //用于全部类型为空时自动跳转
        public bool isAutoSkip = false;
        //用于前端跳转类型
        public bool isClickOpen = false;

        //右侧活动详细区域的位置
        private Vector3 _rightContentPosition;

        //活动界面所有数据
        private List<ActivityLeftBarListData> _activityLeftBarData = null;
        /// <summary>
        /// Cached notice entries; null means none received, which makes FadeIn and the notice tab
        /// request them again.
        /// </summary>
        private List<ActivityLeftBarListData> _noticeLeftBarData = null;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Components for the left list and the four detail panels are added here at runtime,
            // so Init must run before any other method, all of which use these references.
            _popUpViewType = PopUpViewType.MiddleType;
            _leftBarList = GetChildGameObject("Panel/LeftBar").AddComponent<ActivityLeftBarList>();
            _bigShowActivityList = GetChildGameObject("Panel/RightBar_Show").AddComponent<BigShowActivityList>();
            // Only the big-image page receives the dispatcher at this point.
            _bigShowActivityList.Init(this.dispatcher);
            _choiceActivityList = GetChildGameObject("Panel/RightBar_Choice").AddComponent<ChoiceActivityList>();
            _playActivityList = GetChildGameObject("Panel/RightBar_PlayingCards").AddComponent<PlayActivityList>();
            rankActivityList = GetChildGameObject("Panel/RightBar_Rankings").AddComponent<ActivityRankListView>();
            // Taken once as a world position; GetTabDetailsPosition returns this cached value, so
            // later moves of the panel are not reflected.
            _rightContentPosition = GetChildGameObject("Panel/RightBar_Choice").transform.position; //右侧活动详细区域的位置

            _activityHighlight = GetChildGameObject("Panel/Tab/Button_Activity/Image_Highlight");
            _noticeHighlight = GetChildGameObject("Panel/Tab/Button_Notice/Image_Highlight");
            _noticeRedPoint = GetChildGameObject("Panel/Tab/Image_Point");

            //活动按钮
            GetChildUIButton("Panel/Tab/Button_Activity").onClick.AddListener(() =>
            {
                // An active highlight means this tab is already current, so repeated clicks do
                // nothing.
                if(!_activityHighlight.activeSelf)
                {
                    _curType = ActType.Activity;
                    _activityHighlight.SetActive(true);
                    _noticeHighlight.SetActive(false);
                    // Switching to activities re-evaluates the notice badge from the current
                    // barState values of the cached notice entries.
                    if (_noticeLeftBarData != null)
                    {
                        RefreshTopTabRedPoint(_noticeLeftBarData);
                    }
                    SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");

                    if (_activityLeftBarData != null )
                    {
                        // Clearing the jump target makes the list open without jumping to a label
                        // requested earlier.
                        _skipId = 0;
                        _leftBarList.SetLeftBarList(_activityLeftBarData, _skipId);
                    }
                }
            });

            //公告按钮
            GetChildUIButton("Panel/Tab/Button_Notice").onClick.AddListener(() => 
            {
                // Same guard as the activity tab: clicking the current tab again does nothing.
                if(!_noticeHighlight.activeSelf)
                {
                    _curType = ActType.Notice;
                    _activityHighlight.SetActive(false);
                    _noticeHighlight.SetActive(true);
                    // Viewing notices dismisses the notice badge; only RefreshTopTabRedPoint turns
                    // it on again.
                    _noticeRedPoint.SetActive(false);
                    SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn");
                    if(_noticeLeftBarData != null)
                    {
                        _skipId = 0;
                        _leftBarList.SetLeftBarList(_noticeLeftBarData, _skipId);
                    }
                    else
                    {
                        // With no cached notices, the label is reset to 0 and a request is
                        // dispatched instead of filling the list directly.
                        _labelId = 0;
                        dispatcher.Dispatch("RequestLeftBigShowData", _labelId);
                    }
                }
            });

            // 关闭按钮
            GetChildUIButton("Panel/Button_Close").onClick.AddListener(()=> 
            {
                CloseBtnClick();
            });
        }


        #region [Override]
        /// <summary>
        /// 打开界面
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            // Detail page buttons are re-enabled on every open.
            SetRightViewBtnEnble(true);

            // Highlights follow _curType, which CloseBtnClick resets to Activity, so a reopened
            // view starts on the activity tab.
            if(_curType == ActType.Activity)
            {
                _activityHighlight.SetActive(true);
                _noticeHighlight.SetActive(false);
            }
            else
            {
                _activityHighlight.SetActive(false);
                _noticeHighlight.SetActive(true);
            }
            // 请求数据
            if(_activityLeftBarData == null)
            {
                // Only lists that are not cached are requested, both with the current _labelId,
                // which is 0 after a close.
                dispatcher.Dispatch("RequestLeftBarData", _labelId);
            }
            if (_noticeLeftBarData == null)
            {
                dispatcher.Dispatch("RequestLeftBigShowData", _labelId);
            }
            // Rewards are requested on every open, whether or not the lists are cached.
            dispatcher.Dispatch("GetAllActivityRewards");
        }

        /// <summary>
        /// 按键ESC
        /// </summary>
        /// <param name="bPlayClosePopWindowAudio"></param>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            // Escape runs the same cleanup as the close button.
            CloseBtnClick();
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            // Both jump flags are cleared on every fade out, whichever path closes the view.
            isAutoSkip = false;
            isClickOpen = false;
            base.FadeOut(isNeedDestroy);
        }
        #endregion

        #region [Private]
        /// <summary>
        /// 关闭时，清空页面
        /// </summary>
        private void CloseBtnClick()
        {
            // isAutoSkip is set only when the view was not opened for a room (isRoom 0) and the
            // left list holds data.
            if(isRoom == 0 && _leftBarList.GetLeftDatas() !=null)
            {
                isAutoSkip = true;
            }
            // Labels and pages are reset first, then the cached lists, label and request list are
            // dropped, and only then does the base escape handling run.
            _leftBarList.SetAllLabelNull();
            SetNullPage();
            _labelId = 0;
            ActivityCenterModel.Instance.ClearRequestList();
            _activityLeftBarData = null;
            _noticeLeftBarData = null;
            // Makes the next FadeIn highlight the activity tab.
            _curType = ActType.Activity;
            base.OnPressEscape(true);
        }
        #endregion

        #region [Public]
        /// <summary>
        /// 设置所有页面为空
        /// </summary>
        public void SetNullPage()
        {
            // Only pages that are currently visible are cleared, each by passing null to its
            // setter; hidden pages keep their data.
            if (_bigShowActivityList.gameObject.activeSelf)
            {
                SetBigShowActivityList(null);
            }

            if (_choiceActivityList.gameObject.activeSelf)
            {
                SetChoiceActivityList(null);
            }

            if (_playActivityList.gameObject.activeSelf)
            {
                // Label 0 is passed, and HaveReward(null) is false, so ShowPlayRedPoint turns off
                // the point of any visible scratch-card entry whose label id is 0.
                SetPlayActivityList(null, 0);
            }

            if (rankActivityList.gameObject.activeSelf)
            {
                SetRankActivityList(null);
            }
        }

        /// <summary>
        /// 跳转到指定Tab
        /// </summary>
        public void SkipActivityLabel(int pSkipLabelId)
        {
            // Stores the target in _skipId, the same field SetLeftBar hands to the left list, then
            // triggers the left list's selection.
            _skipId = pSkipLabelId;
            _leftBarList.SelectTableClick();
        }

        /// <summary>
        /// 隐藏所有页面
        /// </summary>
        public void HideAllPage()
        {
            // Hides every detail page without clearing its data, unlike SetNullPage.
            _bigShowActivityList.gameObject.SetActive(false);
            _choiceActivityList.gameObject.SetActive(false);
            _playActivityList.gameObject.SetActive(false);
            rankActivityList.gameObject.SetActive(false);
        }

        /// <summary>
        /// 切换Tab时，隐藏其他页面，展示当前显示页面
        /// </summary>
        /// <param name="activityID">item ID</param>
        public void SwithActivityPage(EActivityLeftBarID activityID, int pCurrentLabelId)
        {
            // Remembers the shown label; FadeIn sends it with its requests and CloseBtnClick
            // resets it to 0.
            _labelId = pCurrentLabelId;
            // Every page is hidden first, so at most one is active when the switch ends.
            if (_bigShowActivityList.gameObject.activeSelf)
            {
                _bigShowActivityList.gameObject.SetActive(false);
            }

            if (_choiceActivityList.gameObject.activeSelf)
            {
                _choiceActivityList.gameObject.SetActive(false);
            }

            if (_playActivityList.gameObject.activeSelf)
            {
                _playActivityList.gameObject.SetActive(false);
            }

            if (rankActivityList.gameObject.activeSelf)
            {
                rankActivityList.gameObject.SetActive(false);
            }

            switch (activityID)
            {
                // None leaves every page hidden.
                case EActivityLeftBarID.None:// 跳转无结果
                    break;
                case EActivityLeftBarID.Play: // 刮一刮
                    _playActivityList.gameObject.SetActive(true);
                    break;
                case EActivityLeftBarID.Show://大图类
                    // The big image is cleared before the page appears, so the previous entry's
                    // image does not show on it.
                    _bigShowActivityList.ClearImage();
                    _bigShowActivityList.gameObject.SetActive(true);
                    break;
                case EActivityLeftBarID.Rank://排行榜
                    rankActivityList.gameObject.SetActive(true);
                    break;
                case EActivityLeftBarID.Choice:// 选择奖励
                    _choiceActivityList.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// 外部打开Item 根据Label和对应类型是否是房间的活动
        /// </summary>
        public void OpenActivityView(int pLabelId, int pIsRoom, bool isClick)
        {
            // Only stores state. Because _skipId becomes non-zero, a later SetLeftBar keeps this
            // target instead of the id it receives.
            _skipId = pLabelId;
            isRoom = pIsRoom;
            isClickOpen = isClick;
        }

        /// <summary>
        /// 刮卡红点设置状态
        /// </summary>
        /// <param name="pLabelId"></param>
        /// <param name="pShow"></param>
        public void ShowPlayRedPoint(int pLabelId,bool pShow)
        {
            // Changes the point only on visible scratch-card entries whose label matches pLabelId;
            // every other entry keeps its current state.
            List<ActivityLeftBarItem> mLeftBarList = _leftBarList.GetLeftBarItems();

            if (mLeftBarList == null || mLeftBarList.Count < 1)
                return;

            for (int i = 0; i < mLeftBarList.Count; i++)
            {
                ActivityLeftBarItem mLeftBarItem = mLeftBarList[i];
                if (mLeftBarItem.gameObject.activeSelf)
                {//刮卡
                    if (mLeftBarItem.GetActivityId() == (int)EActivityLeftBarID.Play)
                    {
                        if(mLeftBarItem.GetActivityLabelId() == pLabelId)
                        {
                            mLeftBarItem.SetRedPoint(pShow);
                        }
                    }
                }
            }
        }

        public List<ActivityLeftBarListData> GetLeftBarData()
        {
            return _leftBarList.GetLeftDatas();
        }

        /// <summary>
        /// 监听所有标签刮卡数量，控制左侧刮/刮刮乐栏位是否开启红点
        /// </summary>
        public void RefreshPlayRedPoint()
        {
            // Unlike ShowPlayRedPoint, this recomputes every entry. A visible scratch-card entry
            // shows a point when playRedCount is above 0 (2 shows it, 0 hides it), and all other
            // entries, hidden ones included, have it turned off.
            List<ActivityLeftBarItem> mLeftBarList = _leftBarList.GetLeftBarItems();
            if (mLeftBarList == null || mLeftBarList.Count < 1)
                return;

            for (int i = 0; i< mLeftBarList.Count; i++)
            {
                ActivityLeftBarItem mLeftBarItem = mLeftBarList[i];
                if (mLeftBarItem.gameObject.activeSelf && mLeftBarItem.GetActivityId() == (int)EActivityLeftBarID.Play)
                {
                    if (mLeftBarItem.GetActivityData() != null && mLeftBarItem.GetActivityData().playRedCount > 0)
                    {
                        mLeftBarItem.SetRedPoint(true);
                    }
                    else
                    {
                        mLeftBarItem.SetRedPoint(false);
                    }
                }
                else
                {
                    mLeftBarItem.SetRedPoint(false);
                }
            }
        }


        public void SetLeftBar(ActType type, List<ActivityLeftBarListData> pList,int pId)
        {
            // A null list is ignored and leaves the cached data untouched.
            if (_leftBarList == null || pList == null)
            {
                Debug.Log("ActivityCenterView#SetLeftBar#_leftBarList = null");
                return;
            }
            // Caching per tab lets tab switches reuse the list without a new request.
            if(type == ActType.Activity)
            {
                _activityLeftBarData = pList;
            }
            else
            {
                _noticeLeftBarData = pList;
            }
            // The received id is used only when no jump is pending: _skipId 0 with pId 5 gives 5,
            // but _skipId 3 with pId 5 keeps 3.
            if (pId != 0 && _skipId == 0)
            {
                _skipId = pId;
            }
            _leftBarList.SetLeftBarList(pList, _skipId);
        }

        /// <summary>
        /// 活动/公告指引设置
        /// </summary>
        /// <param name="pList">新活动，新公告集合</param>
        public void RefreshTopTabRedPoint(List<ActivityLeftBarListData> pList)
        {
            // Also replaces the cached notice list, so pList must not be null. The badge shows
            // when any entry is tagged New; for example, tags None, New, Hot give true.
            _noticeLeftBarData = pList; 
            bool haveNewNotice = false; // 是否有新公告
            for (int i = 0; i < pList.Count; i++)
            {
                if(pList[i].barState == EActivityTag.New)
                {
                    haveNewNotice = true; // 有新公告
                }
            }
            _noticeRedPoint.SetActive(haveNewNotice); // 设置公告红点显示状态
        }

        /// <summary>
        /// 选择奖励
        /// </summary>
        public void SetChoiceActivityList(List<ActivityChoiceData> pList)
        {
            if (_choiceActivityList != null)
            {
                _choiceActivityList.SetChoiceList(pList);
            }
            else
            {
                Debug.Log("ActivityCenterView#SetChoiceActivityList#_choiceActivityList = null");
            }
        }

        /// <summary>
        /// 大图类
        /// </summary>
        public void SetBigShowActivityList(ActivityBigShowData pActivityInfo)
        {
            if (_bigShowActivityList != null)
            {
                _bigShowActivityList.SetData(pActivityInfo);
            }
            else
            {
                Debug.Log("ActivityCenterView#SetBigShowActivityList#_bigShowActivityList = null");
            }
        }

        /// <summary>
        /// 刮卡
        /// </summary>
        public void SetPlayActivityList(List<ActivityPlayData> pList, int pLabelId)
        {
            if (_playActivityList != null)
            {
                // The label id is passed as text, together with the room flag.
                _playActivityList.SetPlayList(pList, pLabelId.ToString(), isRoom);
            }
            else
            {
                Debug.Log("ActivityCenterView#SetRankActivityList#_playActivityList = null");
            }

            // After filling the page, the left entry for this label shows a red point when any
            // task is in the claimable stage.
            ShowPlayRedPoint(pLabelId, HaveReward(pList));
        }

        private bool HaveReward(List<ActivityPlayData> pList)
        {
            // Returns true at the first task whose taskStage equals the Receive button stage; null
            // or empty lists, and lists without such a task, give false.
            if (pList != null && pList.Count > 0)
            {
                for (int i = 0; i < pList.Count; i++)
                {
                    ActivityPlayData data = pList[i];

                    List<ActivityPlayTaskData> taskData = data.taskList;

                    if (taskData != null && taskData.Count > 0)
                    {
                        for (int j = 0; j < taskData.Count; j++)
                        {
                            if (taskData[j].taskStage == (int)PlayActivityBar.EButtonStage.Receive)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 设置排行榜数据
        /// </summary>
        public void SetRankActivityList(ActivityRankViewData pActivityInfo)
        {
            if (rankActivityList != null)
            {
                // The ranking page also receives the room flag.
                rankActivityList.SetRankViewData(pActivityInfo, isRoom);
            }
            else
            {
                Debug.Log("ActivityCenterView#SetRankActivityList#rankActivityList = null");
            }
        }

        /// <summary>
        /// 获得右侧活动详细区域的位置
        /// </summary>
        public Vector3 GetTabDetailsPosition()
        {
            return _rightContentPosition;
        }

        //设置右侧页面按钮状态
        public void SetRightViewBtnEnble(bool isShow)
        {
            // Each page is updated only if its component exists.
            if (_bigShowActivityList != null)
            {
                _bigShowActivityList.RefreshBtnEnble(isShow);
            }
            if (_playActivityList != null)
            {
                _playActivityList.RefreshBtnEnble(isShow);
            }
            if (rankActivityList != null)
            {
                rankActivityList.RefreshBtnEnble(isShow);
            }
            if (_choiceActivityList != null)
            {
                _choiceActivityList.RefreshBtnEnble(isShow);
            }
        }
        #endregion
    }
}
