/*
 * Drives a paged activity carousel for one room. Awake prepares a cloned row template for a
 * RoomListScrollView and a page-dot template. RefreshView then feeds the activity list to the
 * scroll view and, over several deferred frames, resets the scrollbar and builds one dot per
 * activity. A TimerManager timer named after RoomFlag advances the page every intervalTime
 * seconds, tweening the scrollbar to pageIndex / (count - 1). Drag callbacks pause that advance
 * and step _lastValue one page toward the drag once the move passes a threshold. _lastPageIndex,
 * _lastValue and the IsDraging/IsActPageChange flags are shared by the drag, scroll and timer
 * paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    /// <summary>
    /// 房间活动界面
    /// </summary>
    public class RoomActivityView : UIView
    {
        /// <summary>
        /// 房间标识
        /// </summary>
        public string RoomFlag = "";
        /// <summary>
        /// 活动项目的间隔时间
        /// </summary>
        private float intervalTime = 2f;
        /// <summary>
        /// 当前房间信息
        /// </summary>
        public AKBlindRoomInfo RoomInfo; 

        private GameObject _goActivity = null; //活动UI

        private Scrollbar _scrollBar = null;
        private TFScrollRect _scrollRect = null;
        private RoomListScrollView _scrollView = null;
        private GameObject _pageParent = null;
        private GameObject _pageItem = null;

        /// <summary>
        /// Page-dot objects in child order under _pageParent. HideAllItems refills this list from
        /// the existing children, and CreatePageItem appends new clones to it, so a list position
        /// matches a page index.
        /// </summary>
        private List<GameObject> _listPageItem = new List<GameObject>();    //活动页面预制对象
        private List<RoomActivityTaskInfo> _listActTaskInfo = new List<RoomActivityTaskInfo>(); //活动信息集合
        private Coroutine _resetTimerCoroutine = null;      //定时器协程

        /// <summary>
        /// Holds only the tween started by the timer-driven page change, so that Hide can kill it.
        /// The drag-end tween is not stored here.
        /// </summary>
        private DG.Tweening.Tweener _timerTweener = null;

        /// <summary>
        /// The same list instance is reused every time: it is cleared, refilled and handed again to
        /// the scroll view.
        /// </summary>
        private IList<object> _dataSource = new List<object>();     //活动项目预制对象集合

        /// <summary>
        /// Scrollbar distance between neighbouring pages, computed as 1 / (count - 1). With 5
        /// activities it is 0.25. When there are 0 or 1 activities, RefreshView leaves it at the
        /// 0.2 default or at the last value it computed.
        /// </summary>
        private float _changeCondition = 0.2f;                        //改变状态的条件
        private GameObject _EF_Activity = null;

        private string _actPageTimerNamePrefix = "ActPageTimer";
        /// <summary>
        /// Built in RefreshView from the prefix, "_" and RoomFlag, so each room registers its own
        /// timer. Until it is built, StopActPageTimer skips unregistering.
        /// </summary>
        private string _actPageTimerName = "";                           //活动页面切换定时器名字

        /// <summary>
        /// Index of the selected page dot. The step logic keeps it within 0 to dotCount - 1, and
        /// the timer path wraps it within 0 to activityCount - 1.
        /// </summary>
        private int _lastPageIndex = 0;                             //最后一个页面索引
        /// <summary>
        /// Scrollbar value of the current page. It moves in _changeCondition steps and is snapped
        /// to 0 or 1 near the ends.
        /// </summary>
        private float _lastValue = 0;                               //滚动条最后一个值

        private bool IsDraging = false;                             //上一次操作是否是拖动
        /// <summary>
        /// Set by the timer page change and cleared at drag start. While it is set, OnValueChanged
        /// ignores scroll events, so the timer's own scrolling is never read as a drag step.
        /// </summary>
        private bool IsActPageChange = false;                        //活动页面是否改变

        private const float _jumpActAniDuration = 0.15f;            //活动页面跳转动画时长

        protected override void Awake()
        {
            _goActivity = this.GetChildGameObject("Room_Activity_View");
            if (_goActivity != null)
            {
                _scrollRect = _goActivity.GetComponent<TFScrollRect>();
                _scrollBar = this.GetChildGameObject("Room_Activity_View/Viewport/Scrollbar").GetComponent<Scrollbar>();
                _scrollView = _goActivity.GetComponent<RoomListScrollView>();
                // The row prefab is cloned once, given a RoomActivityItem, hidden, and installed
                // as the scroll view's _itemPrefab before InitView runs.
                GameObject itemPrefab = this.LoadPrefabSync("Room_Activity_Item");
                if (itemPrefab != null)
                {
                    GameObject newItem = GameObject.Instantiate(itemPrefab);
                    newItem.transform.SetParent(this.transform);
                    newItem.AddComponent<RoomActivityItem>();
                    newItem.transform.localScale = Vector3.one;
                    newItem.transform.localEulerAngles = Vector3.zero;
                    newItem.SetActive(false);
                    _scrollView._itemPrefab = newItem;
                    _scrollView.InitView();
                }

                _pageParent = this.GetChildGameObject("Room_Activity_View/Viewport/Page");
                GameObject pagePrefab = this.LoadPrefabSync("Room_Activity_Item_Page");
                if (pagePrefab != null)
                {
                    // Kept inactive under this view as the template that CreatePageItem clones
                    // into _pageParent.
                    _pageItem = GameObject.Instantiate(pagePrefab);
                    _pageItem.name = pagePrefab.name;
                    _pageItem.transform.SetParent(this.transform);
                    _pageItem.AddComponent<RoomActivityPageItem>();
                    _pageItem.transform.localScale = Vector3.one;
                    _pageItem.transform.localEulerAngles = Vector3.zero;
                    _pageItem.SetActive(false);
                }
            }
            // The effect starts hidden. It is turned on only through ShowEffectActivity, and only
            // when the room's effect state allows it.
            _EF_Activity = this.GetChildGameObject("EF_Activity");
            if(_EF_Activity != null)
            {
                _EF_Activity.SetActive(false);
            }
            InitEvent();
        }

        void InitEvent()
        {
            if (this._scrollRect != null)
            {
                this._scrollRect.onValueChanged.AddListener((value) =>
                {
                    // The Vector2 position is passed along but not read. OnValueChanged uses
                    // _scrollBar.value instead.
                    this.OnValueChanged(value);
                });

                this._scrollRect.m_OnBeginDrag.AddListener(OnBeginDrag);
                this._scrollRect.m_OnEndDrag.AddListener(OnEndDrag);
            }
        }

        public override void Hide()
        {
            // Stops automatic paging, rewinds the scrollbar to the first page, kills any running
            // timer tween and hides the effect.
            StopActPageTimer();
            if (_scrollBar != null)
            {
                this._scrollBar.value = 0.0f;
            }
            if(_timerTweener != null)
            {
                _timerTweener.Kill(false);
            }
            ShowEffectActivity(false);
        }

        public override void Show()
        {
            // Nothing happens without activities. Otherwise, after the deferred scrollbar reset,
            // the timer restarts only when there are at least two pages.
            if (_listActTaskInfo.Count == 0) return;
            base.StartCoroutine(WaitNextFrameSetBarValue(() => 
            {
                if (_listActTaskInfo.Count > 1)
                {
                    RestartTimer();
                }
                else
                {
                    StopActPageTimer();
                }
            }));
        }

        void OnBeginDrag()
        {
            if (_listActTaskInfo.Count == 0) return;
            // Marks the drag so timer ticks are dropped, clears IsActPageChange so scroll events
            // count again, and hides the effect.
            this.IsDraging = true;
            IsActPageChange = false;
            this.ShowEffectActivity(false);
        }

        void OnEndDrag()
        {
            if (_listActTaskInfo.Count == 0) return;
            this.IsDraging = false;
            // Uses a third of a page step as the release threshold. With 5 pages (step 0.25), a
            // move of about 0.0833 past _lastValue is enough. The scrollbar is then tweened to
            // _lastValue, which is either the new page or the unchanged one.
            this.IsCanChange(_changeCondition / 3);

            if (this._scrollBar != null)
            {
                DOTween.To(()=> { return _scrollBar.value; }, x=> { _scrollBar.value = x; }, _lastValue, _jumpActAniDuration);
            }
            this.SetSelectedPageItem();
            if (_listActTaskInfo.Count > 1)
            {
                RestartTimer();
            }
            else
            {
                StopActPageTimer();
            }
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            this.StopActPageTimer();
            this.ShowEffectActivity(false);
        }

        /// <summary>
        /// 刷新视图（对外接口）
        /// </summary>
        /// <param name="listActTaskInfo"></param>
        public void RefreshView(List<RoomActivityTaskInfo> listActTaskInfo)
        {
            // RoomFlag must be assigned before this call, because the timer name is taken from it
            // here.
            this._actPageTimerName = StringBuilderHelper.GetPathString(_actPageTimerNamePrefix, "_", this.RoomFlag);
            // Null is the clear path: dots are hidden, the timer and every coroutine are stopped,
            // and the scroll view gets an empty source. An empty list that is not null goes
            // through the normal path instead.
            if (listActTaskInfo == null)
            {
                HideAllItems();
                this.StopActPageTimer();
                this.StopAllCoroutines();
                this._dataSource.Clear();
                if (this._scrollView != null)
                {
                    this._scrollView.SetDataSource(this._dataSource);
                }
                return;
            }
            // Stores the caller's list reference itself, not a copy.
            _listActTaskInfo = listActTaskInfo;
            if (this._listActTaskInfo.Count > 1)
            {
                // For example, 3 activities give 1 / 2 = 0.5 per page.
                this._changeCondition = 1.0f / (this._listActTaskInfo.Count - 1);
            }

            this._dataSource.Clear();
            for (int i = 0; i < this._listActTaskInfo.Count; i++)
            {
                this._dataSource.Add(this._listActTaskInfo[i]);
            }
            if (this._scrollView != null)
            {
                this._scrollView.SetDataSource(this._dataSource);
            }
            this.ShowEffectActivity(true);

            // Uses two deferred frames: the first resets the scrollbar to 0, and the second builds
            // the page dots.
            base.StartCoroutine(WaitNextFrameSetBarValue(() => 
            {
                base.StartCoroutine(SetBarValueWaitNextFrame());
            }));
        }

        /// <summary>
        /// 等待下一帧设置滚动条的值
        /// </summary>
        /// <param name="finishCallback"></param>
        /// <returns></returns>
        IEnumerator WaitNextFrameSetBarValue(Action finishCallback = null)
        {
            yield return Yielders.EndOfFrame;
            if (this._scrollBar != null)
            {
                this._scrollBar.value = 0.0f;
            }
            if (finishCallback != null)
            {
                finishCallback();
            }
        }

        /// <summary>
        /// 等待一帧来设置滚动条的值
        /// </summary>
        /// <returns></returns>
        IEnumerator SetBarValueWaitNextFrame()
        {
            yield return Yielders.EndOfFrame;
            this.SetPageItems();
        }
        /// <summary>
        /// 设置下方的页面
        /// </summary>
        void SetPageItems()
        {
            // Rewinds to page 0 and hides the old dots before rebuilding. Dots and the timer are
            // shown only for two or more activities; a single activity stops the timer and hides
            // the dot row.
            this._lastPageIndex = 0;
            this.HideAllItems();
            base.StartCoroutine(this.CreatePageItems(() =>
            {
                bool isShow = _listActTaskInfo.Count > 1;
                if (isShow)
                {
                    this.SetSelectedPageItem();
                    this.RestartTimer();
                } else
                {
                    this.StopActPageTimer();
                }
                if (this._pageParent != null)
                {
                    this._pageParent.SetActive(isShow);
                }
            }));
        }

        /// <summary>
        /// 隐藏全部预制对象
        /// </summary>
        private void HideAllItems()
        {
            if(this._pageParent != null)
            {
                // Rebuilds the list from _pageParent's current children and deactivates each one.
                // CreatePageItem then reuses these by index, and dots beyond the new count stay
                // hidden.
                _listPageItem.Clear();
                int childCount = _pageParent.transform.childCount;
                for(int i = 0;i < childCount; i++)
                {
                    Transform trans = _pageParent.transform.GetChild(i);
                    trans.gameObject.SetActive(false);                   
                    _listPageItem.Add(trans.gameObject);
                }
            }
        }
        /// <summary>
        /// 创建活动页面预制对象
        /// </summary>
        /// <param name="createPageCallback"></param>
        /// <returns></returns>
        IEnumerator CreatePageItems(Action createPageCallback)
        {
            // Activates one dot per frame. The callback runs after the last dot, or immediately
            // when the list is empty, so selection and the timer start only after every dot
            // exists.
            for (int i = 0; i < this._listActTaskInfo.Count; i++)
            {
                yield return Yielders.EndOfFrame;
                GameObject newGO = this.CreatePageItem(i);
                if (newGO != null)
                {
                    newGO.SetActive(true);
                }
            }
            if (createPageCallback != null)
            {
                createPageCallback();
            }
        }

        /// <summary>
        /// 重新启动定时器
        /// </summary>
        void RestartTimer()
        {
            // Unregisters the running timer and cancels any pending delayed start recorded here
            // before starting a new one.
            this.StopActPageTimer();
            if (this._resetTimerCoroutine != null)
            {
                this.StopCoroutine(this._resetTimerCoroutine);
            }
            this._resetTimerCoroutine = StartCoroutine(this.ResetTimer());                         
        }

        /// <summary>
        /// 重置定时器
        /// </summary>
        /// <returns></returns>
        IEnumerator ResetTimer()
        {
            // The repeating timer is registered only after one intervalTime wait, which delays the
            // first automatic page change.
            yield return Yielders.GetWaitForSeconds(intervalTime);
            TimerManager.Instance.Register(this._actPageTimerName, -1, intervalTime, OnHandelActPageChange, null);
        }

        /// <summary>
        /// 停止活动页面定时器
        /// </summary>
        void StopActPageTimer()
        {
            if (!string.IsNullOrEmpty(this._actPageTimerName))
            {
                TimerManager.Instance.UnRegister(this._actPageTimerName);
            }
        }

        /// <summary>
        /// 创建页面预制对象
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        GameObject CreatePageItem(int index)
        {
            if (null == this._pageItem)
            {
                Debug.LogError("RoomActivityView | CreatePageItem() | _pageItem = null");
                // Returns null, and CreatePageItems then skips activating that index.
                return null;
            }
            GameObject newGo = null;
            // An index below the list count reuses a collected dot. A higher index clones the
            // template under _pageParent, puts the index in its name, moves it last and appends it
            // to the list.
            if (index < _listPageItem.Count)
            {
                newGo = _listPageItem[index];
            }
            else
            {
                newGo = GameObject.Instantiate(this._pageItem);
                if (this._pageParent != null)
                {
                    newGo.transform.SetParent(this._pageParent.transform);
                    newGo.name = StringBuilderHelper.GetPathString(newGo.name, "_", index.ToString());
                    newGo.transform.localScale = Vector3.one;
                    newGo.transform.localEulerAngles = Vector3.zero;
                    newGo.transform.localPosition = Vector3.zero;
                    newGo.transform.SetAsLastSibling();
                }
                _listPageItem.Add(newGo);
            }
            
            return newGo;
        }

        /// <summary>
        /// 是否可以切换页面
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        bool IsCanChange(float condition)
        {
            if (_listPageItem.Count == 0)
                return false;

            // Compares the scrollbar's distance from _lastValue with the threshold. For example,
            // with 5 pages, _lastValue 0.5 and the scrollbar at 0.8, the difference 0.3 is at
            // least 0.25, so _lastValue becomes 0.75 and the index rises by one.
            float value = _scrollBar.value - this._lastValue;
            if (Mathf.Abs(value) >= condition)
            {
                if (value > 0)
                {
                    _lastValue = _lastValue + this._changeCondition;
                    // Float stepping can leave _lastValue just above step * (count - 1) yet below
                    // 1. Such a value is forced to exactly 1.
                    if (_lastValue > this._changeCondition * (_listActTaskInfo.Count - 1) && _lastValue < 1)
                    {
                        _lastValue = 1;
                    }
                    // The index only rises while it is below the last dot.
                    if (_lastPageIndex >= 0 && _lastPageIndex < (_listPageItem.Count - 1))
                    {
                        _lastPageIndex += 1;
                    }
                }
                else if (value < 0)
                {
                    _lastValue = _lastValue - this._changeCondition;
                    // Likewise, a small positive remainder under a fifth of a step is snapped to
                    // 0.
                    if (_lastValue > 0 && _lastValue < this._changeCondition / 5)
                    {
                        _lastValue = 0;
                    }
                    if (_lastPageIndex > 0 && _lastPageIndex < _listPageItem.Count)
                    {
                        _lastPageIndex -= 1;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 滑动条值改变回调
        /// </summary>
        /// <param name="value"></param>
        public void OnValueChanged(Vector2 value)
        {
            // Ignored after a timer page change until the next drag start. During a drag, a
            // full-step move selects the new dot at once.
            if (IsActPageChange)
            {
                return;
            }
            if (this.IsDraging && this.IsCanChange(_changeCondition))
            {
                this.SetSelectedPageItem();
            }
        }

        /// <summary>
        /// 设置下方选中的页签
        /// </summary>
        void SetSelectedPageItem()
        {
            // An index past the dot list leaves every dot as it is. Otherwise only the dot at
            // _lastPageIndex is marked selected.
            if (this._lastPageIndex >= _listPageItem.Count)
            {
                return;
            }

            for (int i = 0; i < this._listPageItem.Count; i++)
            {
                RoomActivityPageItem pageItem = _listPageItem[i].GetComponent<RoomActivityPageItem>();
                if (pageItem != null)
                {
                    pageItem.SetSelected(_lastPageIndex == i);
                }
            }
        }

        /// <summary>
        /// 显示活动特效
        /// </summary>
        public void ShowEffectActivity(bool bIsShow)
        {
            if (null == this._EF_Activity)
            {
                return;
            }
            // Shows the effect only when it is requested and the room list model reports an effect
            // for this room's _roomBlind. RoomInfo is read only when bIsShow is true.
            bool isShow = bIsShow && RoomListModel.Instance.GetCurActItemsTaskInfoEffectState(RoomInfo._roomBlind);
            if(this._EF_Activity.activeSelf == isShow)
            {
                return;
            }
            this._EF_Activity.SetActive(isShow);
        }

        /// <summary>
        /// 活动页面滚动处理回调
        /// </summary>
        private void OnHandelActPageChange(int delta)
        {
            // Ticks that arrive mid-drag are dropped. Otherwise the index advances and wraps to 0
            // after the last page. With 4 pages, index 3 wraps to 0 and the target 0 is set
            // instantly, while index 1 targets 1/3 ≈ 0.333 through a 0.15 s tween.
            if (this.IsDraging)
            {
                return;
            }
            // Set before scrolling, so that OnValueChanged skips the value changes this causes.
            IsActPageChange = true;
            this._lastPageIndex += 1;
            int maxCount = this._listActTaskInfo.Count - 1;
            this._lastPageIndex = this._lastPageIndex > maxCount ? 0 : this._lastPageIndex;

            if (this._listActTaskInfo.Count > 1)
            {
                float value = this._lastPageIndex * 1.0f / (this._listActTaskInfo.Count - 1);
                if (_scrollBar != null)
                {
                    if(value <= 0)
                    {
                        this._scrollBar.value = value;
                    } else
                    {
                        _timerTweener = DOTween.To(() => { return _scrollBar.value; }, x => { _scrollBar.value = x; }, value, _jumpActAniDuration);
                    }
                    
                }
                this._lastValue = value;
            }

            // Dot selection and hiding the effect run at end of frame, after the scrollbar change
            // above.
            base.StartCoroutine(DelayExcute());
            
        }

        IEnumerator DelayExcute()
        {
            yield return Yielders.EndOfFrame;
            this.SetSelectedPageItem();
            ShowEffectActivity(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unregisters this room's named timer so its callback is removed from TimerManager
            // when the view is destroyed.
            StopActPageTimer();
        }
    }
}
