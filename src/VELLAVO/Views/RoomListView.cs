/*
 * Shows the room list: a horizontal scroll view of room items grouped four to a tab, under a
 * header with chips and diamonds. Init caches child controls, builds the room item template for
 * RoomListScrollView and prepares up to three tab buttons. RefreshRoomListView then fills in the
 * data and rebuilds the tabs when their count changes. The scroll bar and tabs are kept in step
 * both ways: a tab click moves the scroll bar, and scrolling counts tab steps in _lastValue and
 * snaps the selected tab once a fling slows. FadeIn and FadeOut show and hide the view by moving
 * it and toggling its Canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;

namespace VELLAVO.Views
{
    public class RoomListView : UIView
    {
        public delegate void VoidDelegate();
        /// <summary>
        /// Called at the end of each RefreshRoomListView that received a non-null list.
        /// </summary>
        public VoidDelegate refreshViewFinished;
        /// <summary>
        /// Holds the room data as objects for the scroll view. It is refilled on each refresh, not
        /// replaced.
        /// </summary>
        IList<object> _dataSource = new List<object>();
        /// <summary>
        /// Holds the tab objects currently visible. Its Count is the tab count used by the snapping
        /// and index math.
        /// </summary>
        private List<GameObject> _arrShowTabs = new List<GameObject>();
        /// <summary>
        /// Holds all three tab buttons found in Init, whether visible or not.
        /// </summary>
        private List<GameObject> _arrGoTabs = new List<GameObject>();
        /// <summary>
        /// Holds the tab views of the visible tabs, in the same order as _arrShowTabs.
        /// </summary>
        private List<RoomTabItemView> _arrTabItems = new List<RoomTabItemView>();
        /// <summary>
        /// Holds the room info in the same order as the scroll data. It is searched by chips or
        /// blind to choose a tab.
        /// </summary>
        private List<AKBlindRoomInfo> _listRoomInfo = new List<AKBlindRoomInfo>();
        private Button _button_Return;
        private Button _button_Chip;
        private Text _text_ChipsNub;
        private Button _button_Diamond;
        private Text _text_diamondsNub;
        private Scrollbar _scrollBar;
        private TFScrollRect _scrollRect;
        private RoomListScrollView _scrollView;
        private GameObject _roomListContent;
        private GameObject _Image_TabBG;
        private BaseTabControl _tabCtl; 
        /// <summary>
        /// The scroll bar distance per tab, 1/(tabs-1). For three tabs this is 0.5.
        /// </summary>
        private float _changeCondition = 0.5f;
        /// <summary>
        /// The scroll bar value of the last tab step counted in IsCanChange or set by a tab click.
        /// </summary>
        private float _lastValue = 0f;
        private int _lastTabIndex = 0;
        /// <summary>
        /// Set by OnTabChange so that the next OnValueChanged skips step counting and snapping for
        /// the scroll move the tab click caused.
        /// </summary>
        private bool _isTabChanged = false;
        private bool _isDraging = false;
        /// <summary>
        /// False only while SetSelectItem runs, so OnTabChange does not move the scroll bar during
        /// a snap.
        /// </summary>
        private bool _isStopMoving = true;
        
        /// <summary>
        /// The number of rooms per tab. With 10 rooms this gives 3 tabs.
        /// </summary>
        private int _roomLevelItemCount = 4;
        /// <summary>
        /// The off-screen position FadeOut moves the view to.
        /// </summary>
        private Vector3 _hidePos = new Vector3(-9000, 0, 0);
        private float _lastVelocity = 0f;
        /// <summary>
        /// A slowing fling is snapped to a tab once its horizontal speed falls below this value.
        /// </summary>
        private float _lowerLimitVelocity = 100f;
        private Canvas _canvas = null;

        /// <summary>
        /// The anchors and position applied to the return button on screens wider than 2:1.
        /// </summary>
        Vector2 _returnAnchorMin = new Vector2(0.1554375f, 1f);
        Vector2 _returnAnchorMax = new Vector2(0.1554375f, 1f);
        float _returnPosX = -199;
        float _returnPosY = 0;

        Vector2 _chipAnchorMin = new Vector2(0.8058751f, 1f);
        Vector2 _chipAnchorMax = new Vector2(0.8058751f, 1f);
        float _chipPosX = 107.3f;
        float _chipPosY = -50.59998f;
        /// <summary>
        /// Must run before FadeIn and any refresh. It caches the controls, starts with the Canvas
        /// disabled so IsAlreadyShow reports the view as hidden, and adds the components that later
        /// methods read.
        /// </summary>
        public void Init()
        {
            _canvas = GetComponent<Canvas>();
            if (_canvas)
            {
                _canvas.overrideSorting = true;
                _canvas.enabled = false;
            }
            _button_Return = GetChildUIButton("TopContent/Button_Return/Button_Return");
            _button_Chip = GetChildUIButton("TopContent/Chips");
            _text_ChipsNub = GetChildUIText("TopContent/Chips/Text_ChipsNUB");
            _button_Diamond = GetChildUIButton("TopContent/Diamonds");
            _text_diamondsNub = GetChildUIText("TopContent/Diamonds/Image_BG/Text_NUB");
            GameObject scrollBarGameObject = GetChildGameObject("List/Room_View/Scrollbar");
            // These child objects are dereferenced without null checks, so they must exist under
            // these paths.
            _scrollBar = scrollBarGameObject.GetComponent<Scrollbar>();
            GameObject scrollRectGameObject = GetChildGameObject("List/Room_View");
            _scrollRect = scrollRectGameObject.GetComponent<TFScrollRect>();
            _scrollView = scrollRectGameObject.GetComponent<RoomListScrollView>();
            _roomListContent = GetChildGameObject("List/Room_View/Viewport/Content");

            // The loaded prefab is deactivated, cloned, given a RoomItem component and handed to
            // the scroll view as a hidden template. This class later casts every ScrollItem from
            // the scroll view to RoomItem.
            GameObject prefabGameObject = LoadPrefabSync("RoomItem");
            if (prefabGameObject != null)
            {
                prefabGameObject.gameObject.SetActive(false);
                GameObject itemPrefab = GameObject.Instantiate(prefabGameObject) as GameObject;
                itemPrefab.AddComponent<RoomItem>();
                itemPrefab.transform.SetParent(transform);
                itemPrefab.transform.localScale = Vector3.one;
                itemPrefab.transform.localEulerAngles = Vector3.zero;
                itemPrefab.SetActive(false);
                if (_scrollView != null)
                {
                    _scrollView._itemPrefab = itemPrefab;
                    _scrollView.InitView();
                }
            }

            _Image_TabBG = GetChildGameObject("List/Tab/Image_TabBG");
            if (_Image_TabBG)
            {
                _Image_TabBG.SetActive(false);
            }

            // Tab buttons 1 to 3 each get a RoomTabItemView and start hidden. InitTab later shows
            // only as many as it needs, so at most three tabs appear.
            for (int k = 1; k <= 3; k++)
            {
                string path = StringBuilderHelper.GetPathString("List/Tab/Buttons/Button_", k.ToString());
                GameObject obj = GetChildGameObject(path);
                obj.AddComponent<RoomTabItemView>();
                obj.SetActive(false);
                _arrGoTabs.Add(obj);
            }
            InitEvent();
            AdaptApearUI();
            
        }

        /// <summary>
        /// The shown state is read from the Canvas enabled flag. Without a Canvas this returns
        /// false.
        /// </summary>
        public bool IsAlreadyShow()
        {
            if (_canvas != null)
            {
                return _canvas.enabled;
            }
            return false;
        }

        /// <summary>
        /// Moves the view back to the origin from _hidePos, enables the Canvas, refreshes the
        /// header numbers and lets each room item run its own FadeIn.
        /// </summary>
        public override void FadeIn()
        {
            transform.localPosition = Vector3.zero;
            if (_canvas != null)
            {
                _canvas.enabled = true;
            }
            InitData();
            if (_scrollView)
            {
                foreach (ScrollItem item in _scrollView.GetAllItems())
                {
                    ((RoomItem)item).FadeIn();
                }
            }
        }

        /// <summary>
        /// Moves the view off-screen and dispatches RoomListFadeOut even when the object is
        /// inactive. The ViewFadeOut dispatch, the hide animation or Canvas disable, and
        /// HideDataLoading run only while the object is active in the hierarchy.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            transform.localPosition = _hidePos;
            
            if (_scrollView)
            {
                foreach (ScrollItem item in _scrollView.GetAllItems())
                {
                    ((RoomItem)item).FadeOut(isNeedDestroy);
                }
            }
            dispatcher.Dispatch("RoomListFadeOut");
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (dispatcher != null && _publishFadeOut)
            {
                dispatcher.Dispatch("ViewFadeOut", this);
            }
            
            // With a UIAnimation the hide is left to its animation. Otherwise the Canvas is
            // switched off directly.
            var UIAnim = gameObject.GetComponent<UIAnimation>();
            if (null != UIAnim)
            {
                UIAnim.HideAnimation(0f, isNeedDestroy);
            }
            else
            {
                if (_canvas != null)
                {
                    _canvas.enabled = false;
                }
            }
            HideDataLoading();
        }

        #region 刷新

        /// <summary>
        /// EnterRoomList is dispatched only when RefreshChipNum reports that the chip text did not
        /// change. A changed count updates the text without the dispatch.
        /// </summary>
        private void InitData()
        {
            RefreshDiamondNum(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);
            if (RefreshChipNum(UserInfoManager.Instance()._selfBaseInfo._chipsCount))//币数未改变
            {
                dispatcher.Dispatch("EnterRoomList");
            }
        }

        /// <summary>
        /// Passes the interactable state to every room item currently in the scroll view.
        /// </summary>
        public void SetItemStatus(bool bIsInteractable)
        {
            if (_scrollView)
            {
                foreach (ScrollItem item in _scrollView.GetAllItems())
                {
                    ((RoomItem)item).SetStatus(bIsInteractable);
                }
            }
        }
       
        #endregion

        #region
        /// <summary>
        /// Rebuilds the visible tab list for tabCount: the first tabCount buttons are shown and the
        /// rest hidden. The list is then handed to the tab control and _lastTabIndex is reselected.
        /// The tab control is created once, as an AudioTabControl on List/Tab, and reused
        /// afterwards.
        /// </summary>
        private void InitTab(int tabCount)
        {
            _arrShowTabs.Clear();
            _arrTabItems.Clear();
            // With 3 tabs this gives 0.5, and a single tab gives 0.
            _changeCondition = tabCount > 1 ? 1f / (tabCount - 1) : 0f;
            if (_Image_TabBG)
            {
                _Image_TabBG.SetActive(true);
            }

            for (int i = 0; i < _arrGoTabs.Count; i++)
            {
                GameObject obj = _arrGoTabs[i];
                if (i >= tabCount)
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                    _arrShowTabs.Add(obj);
                    RoomTabItemView item = obj.GetComponent<RoomTabItemView>();
                    _arrTabItems.Add(item);
                }
            }

            if (null == _tabCtl)
            {
                GameObject goTab = GetChildGameObject("List/Tab");
                _tabCtl = goTab.AddComponent<AudioTabControl>();
            }

            _tabCtl.ItemSelectedCallback = OnTabChange;
            _tabCtl.SetItems(_arrShowTabs);
            _tabCtl.SetSelectedTab(_lastTabIndex);
        }

        /// <summary>
        /// The tab control calls this with the chosen index. It highlights only that tab, records
        /// the index and sets _isTabChanged for the scroll event that follows.
        /// </summary>
        private void OnTabChange(int selectIndex)
        {
            if (_arrTabItems == null)
                return;
			for(int i =0; i < _arrTabItems.Count; i++){
		        _arrTabItems[i].SetSelect(selectIndex == i);
			}
            _lastTabIndex = selectIndex;
            _isTabChanged = true;
            // Unless a snap is running, the scroll bar moves to index/(tabs-1). With 3 tabs, index
            // 1 gives 0.5 and index 2 gives 1. _lastValue is set to match, so step counting starts
            // from the new position.
            if (_arrTabItems.Count > 1 && _isStopMoving)
            {
                var value = selectIndex * 1f / (_arrTabItems.Count - 1);
                _scrollBar.value = value;
                _lastValue = value;
            }
            // Every room item has ResetAllData called after a tab change.
            if (_scrollView != null)
            {
                foreach (ScrollItem item in _scrollView.GetAllItems())
                {
                    ((RoomItem)item).ResetAllData();
                }
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Drag begin and drag end only toggle _isDraging, and all value changes go through
        /// OnValueChanged. The header buttons run their action before playing the sound.
        /// </summary>
        void InitEvent()
        {
            if (_scrollRect != null)
            {
                _scrollRect.onValueChanged.AddListener((Vector2 value) => OnValueChanged(value));
                _scrollRect.m_OnBeginDrag.AddListener(OnBeginDrag);
                _scrollRect.m_OnEndDrag.AddListener(OnEndDrag);
            }
            if (_button_Return != null)
            {
                _button_Return.onClick.AddListener(() =>
                {
                    OnClickedBack();
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                });
            }
            if (_button_Chip != null)
            {
                _button_Chip.onClick.AddListener(() => 
                    {
                        OnClickedChips();
                        SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                    });
            }
            if (_button_Diamond != null)
            {
                _button_Diamond.onClick.AddListener(() => 
                    {
                        OnClickedDiamonds();
                        SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                    });
            }
        }

        /// <summary>
        /// After fading out, clears isShowEffect on every task of every room in the scroll view's
        /// data source.
        /// </summary>
        public void OnClickedBack()
        {
            FadeOut();
            if (_scrollView)
            {
                foreach (RoomItemData item in _scrollView.GetAllDataSource())
                {
                    if (item.listActTaskInfo != null)
                    {
                        for (int i = 0; i < item.listActTaskInfo.Count; i++)
                        {
                            item.listActTaskInfo[i].isShowEffect = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both header buttons open the shop, and only _areaType differs between them.
        /// </summary>
        public void OnClickedChips()
        {
            ShopOpenType param = new ShopOpenType();
            param._areaType = ShopJumpAreaType.COINS_TYPE;
            dispatcher.Dispatch("ShowShopView", param);
        }

        public void OnClickedDiamonds()
        {
            ShopOpenType param = new ShopOpenType();
            param._areaType = ShopJumpAreaType.DIAMONDS_TYPE;
            dispatcher.Dispatch("ShowShopView", param);
        }
        #endregion

        /// <summary>
        /// Returns true when the formatted text already equals the new formatted count, meaning the
        /// number did not change. The text is rewritten either way, and without the Text component
        /// this returns false.
        /// </summary>
        public bool RefreshChipNum(long ChipNum)
        {
            bool ret = false;
            if (_text_ChipsNub != null)
            {
                if (_text_ChipsNub.text.Equals(FormatUtil.GetFormatSize(ChipNum.ToString())))
                {
                    ret = true;
                }
                _text_ChipsNub.text = FormatUtil.GetFormatSize(ChipNum.ToString());
            }
            return ret;
        }

        public void RefreshDiamondNum(long diamondNum)
        {
            if (_text_diamondsNub != null)
            {
                _text_diamondsNub.text = FormatUtil.GetFormatSize(diamondNum.ToString());
            }
        }

        #region Scroll view value
        /// <summary>
        /// Counts at most one tab step per call. The scroll bar's distance from _lastValue is
        /// compared with _changeCondition. On a step, _lastValue moves one step in that direction
        /// and _lastTabIndex moves one tab, kept between 0 and tabs-1. For example, with 3 tabs,
        /// _lastValue 0 and the scroll bar at 0.6, the delta of 0.6 is at least 0.5, so _lastValue
        /// becomes 0.5 and the tab goes from 0 to 1.
        /// </summary>
        bool IsCanChange()
        {
            if (_arrShowTabs == null)
                return false;
            if (_arrShowTabs.Count == 0)
                return false;
            float detaValue = 0;
            if (_scrollBar != null)
            {
                detaValue = _scrollBar.value - _lastValue;
            }
            if (Mathf.Abs(detaValue) >= _changeCondition)
            {
                if (detaValue > 0)
                {
                    _lastValue += _changeCondition;
                    if ((_lastTabIndex >= 0) && (_lastTabIndex < _arrShowTabs.Count - 1))
                    {
                        _lastTabIndex += 1;
                    }
                }
                else if(detaValue < 0)
                {
                    _lastValue -= _changeCondition;
                    if ((_lastTabIndex > 0) && (_lastTabIndex < _arrShowTabs.Count))
                    {
                        _lastTabIndex -= 1;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public void OnBeginDrag()
        {
            _isDraging = true;
        }

        public void OnEndDrag()
        {
            _isDraging = false;
        }

        /// <summary>
        /// Skipped once after a tab click. Otherwise it updates the step count and, when not
        /// dragging, snaps as soon as the horizontal speed is both falling and under
        /// _lowerLimitVelocity. A snap selects the tab and stops the scroll rect.
        /// </summary>
        public void OnValueChanged(Vector2 value)
        {
            if (!_isTabChanged)
            {
                IsCanChange();
                if (!_isDraging)
                {
                    float speed = Mathf.Abs(_scrollRect.velocity.x);
                    if (((speed - _lastVelocity) < 0) && (speed < _lowerLimitVelocity))
                    {
                        _isStopMoving = false;
                        SetSelectItem();
                        _scrollRect.StopMovement();
                        _isStopMoving = true;
                    }
                    // Keeps this call's speed so the next call can tell whether the fling is
                    // slowing.
                    _lastVelocity = speed;
                }
            }
            _isTabChanged = false;
        }

        /// <summary>
        /// Finds the tab currently highlighted, which is the first with SelectedState or else 0. If
        /// it differs from _lastTabIndex, it selects _lastTabIndex on the tab control and
        /// highlights it.
        /// </summary>
        void SetSelectItem()
        {
            if (_lastTabIndex >= _arrShowTabs.Count)
            {
                Debug.LogError("index ");
                return;
            }
            int index = 0;
            for (int i = 0; i < _arrTabItems.Count; i++)
            {
                if (_arrTabItems[i].SelectedState)
                {
                    index = i;
                    break;
                }
            }
            if (index != _lastTabIndex)
            {
				
                _tabCtl.SetSelectedTab(_lastTabIndex);
				for(int i =0; i < _arrTabItems.Count; i++){
					 _arrTabItems[i].SetSelect(_lastTabIndex == i);
				}
            }
        }
        #endregion
       
        /// <summary>
        /// The tab count is the number of rooms divided by four, rounded up: 10 rooms give 10/4+1 =
        /// 3 tabs, and 8 rooms give 2. Tabs are rebuilt only when this count differs from the
        /// number of visible tabs.
        /// </summary>
        public void RefreshRoomListView(List<RoomItemData> listRoomData)
        {
            if (listRoomData == null)
                return;
            int count = listRoomData.Count;
            int tabCount = 0;
            if (_roomLevelItemCount > 0)
            {
                tabCount = count % _roomLevelItemCount == 0 ? count / _roomLevelItemCount : (count / _roomLevelItemCount + 1);
            }
            
            if (_arrShowTabs.Count != tabCount)
            {
                InitTab(tabCount); 
            }
            // The scroll data and _listRoomInfo are both refilled in listRoomData order, so an
            // index into _listRoomInfo matches the scroll item at that position.
            _dataSource.Clear();
            for (int i = 0; i < listRoomData.Count; i++)
            {
                _dataSource.Add(listRoomData[i]);
            }

            if (_scrollView != null)
            {
                _scrollView.SetDataSource(_dataSource);
            }
                
            _listRoomInfo.Clear();
            for (int i = 0; i < listRoomData.Count; i++)
            {
                _listRoomInfo.Add(listRoomData[i].roomInfo);
            }

            if (refreshViewFinished != null)
            {
                refreshViewFinished();
            }
        }

        /// <summary>
        /// Uses the enum's integer value directly as the tab index. Nothing happens before InitTab
        /// has created the tab control.
        /// </summary>
        public void SetRoomTabByLevel(Type_Room_Level roomLevel)
        {
            if(_tabCtl != null)
                _tabCtl.SetSelectedTab((int)roomLevel);
        }

        /// <summary>
        /// Picks the first room whose chip range, min to max inclusive, contains chipsCount. If
        /// none matches, the loop ends with index at the last room. With no rooms index stays -1,
        /// and both calls below then do nothing. Each item's recommend effect is refreshed
        /// afterwards.
        /// </summary>
        public void SetRoomTabByChipsCount(long chipsCount)
        {
            int index = -1;
            foreach (AKBlindRoomInfo info in _listRoomInfo)
            {
                index += 1;
                if (chipsCount >= info._roomChipMin && chipsCount <= info._roomChipMax)
                {
                    Debug.Log("default blind : " + info._roomBlind);
                    break;
                }
            }
            SetRoomTabByItemIndex(index);
            SetRoomScrollValueByItemIndex(index);
            
            if (_scrollView)
            {
                foreach (ScrollItem item in _scrollView.GetAllItems())
                {
                    ((RoomItem)item).RefreshEffectRecommend();
                }
            }
        }

        /// <summary>
        /// Scrolls the given room into view, but only when there are more rooms than the four that
        /// fit one tab.
        /// </summary>
        public void SetRoomScrollValueByItemIndex(int index)
        {
            if (index >= 0 && _listRoomInfo.Count > _roomLevelItemCount)
            {
                // The value is index/(rooms-4). With 10 rooms, index 3 gives 0.5 and index 8 gives
                // 1.33, which is clamped to 1. An exact 0 becomes 0.001.
                float newValue = index * (1f / (_listRoomInfo.Count - _roomLevelItemCount));
                newValue = newValue > 1f ? 1f : (newValue == 0) ? 0.001f : newValue;
                if (_scrollBar != null)
                {
                    _scrollBar.value = newValue;
                    // Unity coroutines need an active GameObject, so the value is applied again at
                    // the end of the frame only while the view is active.
                    if (gameObject.activeInHierarchy)
                    {
                        StartCoroutine(CheckScrollBarValue(newValue));
                    }
                }
            }
        }

        private IEnumerator CheckScrollBarValue(float value)
        {
            yield return Yielders.EndOfFrame;
            if (_scrollBar != null)
            {
                _scrollBar.value = value;
            }
        }

        /// <summary>
        /// Uses the same search as the chips version but matches the blind exactly. If nothing
        /// matches, the last room is selected.
        /// </summary>
        public void SetRoomTabByBlind(long blindCount)
        {
            int index = -1;
            foreach (AKBlindRoomInfo info in _listRoomInfo)
            {
                index += 1;
                if (blindCount == info._roomBlind)
                {
                    break;
                }
            }
            SetRoomTabByItemIndex(index);
            SetRoomScrollValueByItemIndex(index);
        }
        /// <summary>
        /// Maps a room index to its tab using rooms per visible tab, rounded up. For example, 10
        /// rooms over 3 tabs gives 4 per tab, so room 9 is in tab 2. Negative indices and tabs out
        /// of range are ignored.
        /// </summary>
        void SetRoomTabByItemIndex(int itemIndex)
        {
            if (itemIndex < 0)
            {
                return;
            }
            int roomCountInfo = _listRoomInfo.Count;
            int roomTabCount = _arrShowTabs.Count;
            int roomLevelItemCount = 0;
            if (roomTabCount > 0)
            {
                roomLevelItemCount = roomCountInfo % roomTabCount == 0 ? roomCountInfo / roomTabCount : (roomCountInfo / roomTabCount + 1);
            }

            if (roomLevelItemCount > 0)
            {
                int roomLevelIndex = itemIndex / roomLevelItemCount;
                if (roomLevelIndex >= 0 && roomLevelIndex < roomTabCount)
                {
                    _tabCtl.SetSelectedTab(roomLevelIndex);
                    _lastTabIndex = roomLevelIndex;
                }
            }
        }

        /// <summary>
        /// On screens wider than 2:1 the return button gets the fixed anchors and position from the
        /// _return fields. Other screens keep the layout as built.
        /// </summary>
        private void AdaptApearUI()
        {
            if (IsSpecialResolution())
            {
                GameObject returnButton = GetChildGameObject("TopContent/Button_Return");
                if (returnButton != null)
                {
                    returnButton.GetComponent<RectTransform>().anchorMin = _returnAnchorMin;
                    returnButton.GetComponent<RectTransform>().anchorMax = _returnAnchorMax;
                    Vector3 tempPos = returnButton.GetComponent<RectTransform>().anchoredPosition3D;
                    tempPos.x = _returnPosX;
                    tempPos.y = _returnPosY;
                    returnButton.GetComponent<RectTransform>().anchoredPosition3D = tempPos;
                }
            }
        }

        private bool IsSpecialResolution()
        {
            // Uses float division, so 2340x1080 gives about 2.17 and counts as special, while
            // exactly 2:1 does not.
            float width = Screen.width;
            float height = Screen.height;
            return (width / height) > 2;
        }

        /// <summary>
        /// Holds the state of one tab button. When selected it shows the highlight image and hides
        /// the normal text, and it remembers the state for SetSelectItem.
        /// </summary>
        private class RoomTabItemView : UIView
        {
            public GameObject _goImageHighlight;
            public GameObject _goTextNormal;
            private bool selected;

            /// <summary>
            /// Looks up the highlight image and the normal text children by name.
            /// </summary>
            protected override void Awake()
            {
                _goImageHighlight = GetChildGameObject("Image_Highlight");
                _goTextNormal = GetChildGameObject("Text_Normal");
            }

            public void SetSelect(bool bShow)
            {
                if (_goTextNormal != null)
                {
                    _goTextNormal.SetActive(!bShow);
                }
                if (null != _goImageHighlight)
                {
                    _goImageHighlight.SetActive(bShow);
                }
                selected = bShow;
            }

            public bool SelectedState
            {
                get { return selected; }
            }
        }
    }

}
