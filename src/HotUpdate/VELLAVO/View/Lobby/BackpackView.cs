/*
 * Runs the full-screen backpack window: two top tabs, chip and diamond counters, and a nested
 * BackpackPropView for the item list. Init must be called once to set canvas sorting, find the
 * children, wire the clicks and adjust the layout for wide screens. FadeIn moves the window to the
 * origin, enables its canvas, selects a tab, plays the panel animation and dispatches
 * "EventEnterAniFinished" after the clip's length. FadeOut moves it offscreen. Tabs and buttons
 * talk to other code only through dispatcher events. The return button resets to the first tab and
 * raises a flag, so the next FadeIn opens tab 0 rather than the last one chosen.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using System.Collections;
using VELLAVO.Common;
using System.Collections.Generic;

namespace VELLAVO.Views
{
    public class BackpackView : UIView
    {
        private GameObject _tab;
        private BaseTabControl _tabCtl;

        /// <summary>
        /// Parallel lists filled in the same order; a tab's index in _arrTab matches its item view
        /// in _arrTabItems.
        /// </summary>
        private List<GameObject> _arrTab = new List<GameObject>();
        private List<TopTabItemView> _arrTabItems = new List<TopTabItemView>();

        private GameObject _bpPanel;
        private Animation _bpAnimation;


        private Button _buttonReturn;


        private Button _buttonChip;
        private Text _text_ChipsNUB;


        private Button _buttonDiamond;
        private Text _text_DiamondsNUB;


        private BackpackPropView _backpackPropView;
        /// <summary>
        /// Hiding is done by moving far offscreen on x, so the window and the prop view stay active
        /// while out of sight.
        /// </summary>
        private Vector3 _hidePos = new Vector3(-9000, 0, 0);
        private Vector3 _propViewDefaultPos = Vector3.zero;
        /// <summary>
        /// Zero x and z with y kept at 1 collapses the prop view when it is hidden.
        /// </summary>
        private Vector3 _hideScale = new Vector3(0, 1, 0);

        /// <summary>
        /// Set by OnClickedBack and cleared by the next FadeIn, which then opens tab 0.
        /// </summary>
        private bool _bIsReset = false;
        private Canvas _canvas;

        /// <summary>
        /// InitView must come before InitClickEvent, because the listeners attach to buttons found
        /// there; AdaptApearUI then moves the already-found return button.
        /// </summary>
        internal void Init()
        {
            _canvas = GetComponent<Canvas>();
            if (_canvas)
            {
                _canvas.overrideSorting = true;
            }

            _popUpViewType = PopUpViewType.FullScreenType;

            InitView();
            InitClickEvent();

            AdaptApearUI();
        }

        public override void FadeIn()
        {
            base.FadeIn();

            dispatcher.Dispatch("BackpackFadeIn");
            Debug.Log("BackpackMediator|FadeIn");

            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            transform.localPosition = Vector3.zero;
            if (_canvas != null)
            {
                _canvas.enabled = true;
            }

            // After a return-button close the first tab opens; otherwise the last selected tab is
            // restored.
            if (_bIsReset)
            {
                ShowDefaultTab(0);
                _bIsReset = false;
            }
            else
            {
                ShowDefaultTab();
            }

            SetBtnEnble(true);

            _bpAnimation.Play();

            // Waits for the length of the Animation's default clip, then reports that the entry
            // animation has finished.
            float aniLen = _bpAnimation.clip.length;
            StartCoroutine(FinishPlayAni(aniLen, () =>
            {
                Debug.Log("EventEnterAniFinished");
                dispatcher.Dispatch("EventEnterAniFinished");
            }));
        }

        /// <summary>
        /// Waits the given seconds through the shared Yielders cache, then runs the callback if
        /// there is one.
        /// </summary>
        IEnumerator FinishPlayAni(float aniLen, System.Action playAniCallback)
        {
            yield return Yielders.GetWaitForSeconds(aniLen);
            if (playAniCallback != null)
            {
                playAniCallback();
            }
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // The window moves offscreen first, even when it is already inactive and the rest of
            // the method is skipped.
            transform.localPosition = _hidePos;
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (dispatcher != null && _publishFadeOut)
            {
                dispatcher.Dispatch("ViewFadeOut", this);
            }

            // A UIAnimation on the object does the hiding; without one the canvas is simply
            // disabled.
            UIAnimation ua = gameObject.GetComponent<UIAnimation>();
            if (null != ua)
            {
                ua.HideAnimation(0, isNeedDestroy);
            }
            else
            {
                if (_canvas != null)
                {
                    _canvas.enabled = false;
                }
            }

            HideDataLoading(false);
        }
        
 
        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitView()
        {
            _bpPanel = GetChildGameObject("Panel");
            _bpAnimation = GetChildAnimation("Panel");
            _buttonReturn = GetChildUIButton("Panel/TopBar/Button_Return");
            _buttonChip = GetChildUIButton("Panel/TopBar/Chips");
            GameObject chipNumObj = GetChildGameObject("Panel/TopBar/Chips/Text_ChipsNUB");
            if (chipNumObj != null)
            {
                _text_ChipsNUB = chipNumObj.GetComponent<Text>();
            }

            _buttonDiamond = GetChildUIButton("Panel/TopBar/Diamonds");
            _text_DiamondsNUB = GetChildUIText("Panel/TopBar/Diamonds/Text_NUB");

            GameObject propObj = GetChildGameObject("Panel/DownBar/Prop");
            // The prop view component is added at runtime. Its editor position is saved, and it
            // stays offscreen until ShowPropView(true) restores that position.
            _backpackPropView = propObj.AddComponent<BackpackPropView>();

            _propViewDefaultPos = propObj.transform.localPosition;
            _backpackPropView.transform.localPosition = _hidePos;

            InitTopTabBar();

        }

        /// <summary>
        /// 组合Tab条目的选中状态
        /// </summary>
        private void InitTopTabBar()
        {
            // Tabs are registered Role first and Prop second, so index 0 is Role and index 1 is
            // Prop. If a tab is missing, the later one shifts down an index.
            GameObject goTab = GetChildGameObject("Panel/TopBar/Tab/Button_Role");
            if (null != goTab)
            {
                goTab.SetActive(true);
                _arrTab.Add(goTab);
                TopTabItemView tabItemView = goTab.AddComponent<TopTabItemView>();
                _arrTabItems.Add(tabItemView);
            }

            goTab = GetChildGameObject("Panel/TopBar/Tab/Button_Prop");
            if (null != goTab)
            {
                goTab.SetActive(true);
                _arrTab.Add(goTab);
                TopTabItemView tabItemView = goTab.AddComponent<TopTabItemView>();
                _arrTabItems.Add(tabItemView);
            }

            _tab = GetChildGameObject("Panel/TopBar/Tab");
            if (_tab != null)
            {
                // The callback is assigned before SetItems, so selections from the tab control
                // reach OnTabChange.
                _tabCtl = _tab.AddComponent<AudioTabControl>();
                _tabCtl.ItemSelectedCallback = OnTabChange;
                _tabCtl.SetItems(_arrTab);
            }
        }

        /// <summary>
        /// 更换选中的Tab
        /// </summary>   
        private void OnTabChange(int selectIndex)
        {
            // Only the selected index gets the highlighted look; the index is then broadcast for
            // other listeners to load that tab's content.
            for (int i = 0; i < _arrTabItems.Count; ++i)
            {
                _arrTabItems[i].SetSelect(selectIndex == i);
            }
            dispatcher.Dispatch("EventTabChange", selectIndex);
        }

        /// <summary>
        /// 初始化点击事件
        /// </summary>
        private void InitClickEvent()
        {
            if (_buttonReturn != null)
            {
                _buttonReturn.onClick.AddListener(() =>
                {
                    OnClickedBack();
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
                });
            }

            if (_buttonChip != null)
            {
                _buttonChip.onClick.AddListener(() =>
                {
                    OnClickedShop(ShopJumpAreaType.COINS_TYPE);
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
                });
            }

            if (_buttonDiamond != null)
            {
                _buttonDiamond.onClick.AddListener(() =>
                {
                    OnClickedShop(ShopJumpAreaType.DIAMONDS_TYPE);
                    SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
                });
            }
        }

        /// <summary>
        /// 点击的返回按钮
        /// </summary>
        private void OnClickedBack()
        {
            // Before the window hides, the state is reset: tab 0, a refreshed item list, item 0
            // selected and the list scrolled to the top. The lobby guide and close events are sent
            // only when the prop view exists.
            ShowDefaultTab(0);
            RefreshPropView();
            SetSelectPropItem(0);

            FadeOut();
            if (_backpackPropView != null)
            {
                _backpackPropView.PropListViewToTop();

                dispatcher.Dispatch("ShowLobbyGuideView");
                dispatcher.Dispatch("EventClose");
            }
            _bIsReset = true;
        }

        /// <summary>
        /// 点击了商店按钮
        /// </summary> 
        private void OnClickedShop(ShopJumpAreaType clickType)
        {
            // The shop is told which currency area to open: chips or diamonds, depending on the
            // button.
            ShopOpenType _type = new ShopOpenType();
            _type._areaType = clickType;
            dispatcher.Dispatch("ShowShopView", _type);
        }

        /// <summary>
        /// 显示默认选项卡
        /// </summary>
        private void ShowDefaultTab(int index = -1)
        {
            if (_tabCtl == null)
            {
                Debug.LogError("BackpackView | ShowDefaultTab | _tabCtl = null");
                return;
            }
            // Only an in-range index is used; the default -1, or any out-of-range value, falls
            // back to the control's last selected index.
            if (index >= 0 && index < _tabCtl._Items.Count)
            {
                _tabCtl.SetSelectedTab(index, true);
            }
            else
            {
                _tabCtl.SetSelectedTab(_tabCtl.GetLastSelectedIndex(), true);
            }
        }

        /// <summary>
        /// 刷新筹码数量
        /// </summary>
        /// <param name="ChipNum"></param>
        public void RefreshChipNum(long ChipNum)
        {
            if (_text_ChipsNUB != null)
            {
                // The count is passed to the formatter as its decimal string.
                _text_ChipsNUB.text = FormatUtil.GetFormatSize(ChipNum.ToString());
            }
        }
        /// <summary>
        /// 刷新钻石数量
        /// </summary>
        /// <param name="DiamondNum"></param>
        public void RefreshDiamondNum(long DiamondNum)
        {
            if (_text_DiamondsNUB != null)
            {
                _text_DiamondsNUB.text = FormatUtil.GetFormatSize(DiamondNum.ToString());
            }
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="bIsShow"></param>
        public void ShowPropView(bool bIsShow)
        {
            if (_backpackPropView == null)
            {
                Debug.LogError("BackpackView | ShowPropView | _backpackPropView = null");
                return;
            }
            if (bIsShow)
            {
                // Showing restores the position saved in InitView and full scale.
                _backpackPropView.transform.localPosition = _propViewDefaultPos;
                _backpackPropView.transform.localScale = Vector3.one;
            }
            else
            {
                _backpackPropView.transform.localPosition = _hidePos;
                _backpackPropView.transform.localScale = _hideScale;
            }
        }

        public void HidePropLoadDataLoading()
        {
            // The loading indicator is cleared only while the prop view's object is active.
            if (_backpackPropView.gameObject.activeSelf)
            {
                HideDataLoading(false);
            }
        }
         
        /// <summary>
        /// 刷新背包道具
        /// </summary>
        public void RefreshPropView()
        {
            if (_backpackPropView != null)
            {
                _backpackPropView.RefreshView();
            }
        }

        /// <summary>
        /// 使用道具或者切换道具后用于显示Animation
        /// </summary>
        public void ShowUsingProp(TFPropData propData)
        {
            if (propData == null)
            {
                return;
            }
            if (_backpackPropView != null)
            {
                _backpackPropView.ShowUsingProp(propData);
            }
        }

        /// <summary>
        /// 规定的顺序是：经验卡，狼首，其他
        /// 经验卡用于切换道具显示的动画
        /// </summary>
        public void SetSelectPropItem(int index)
        {
            if (_backpackPropView != null)
            {
                _backpackPropView.SetSelectPropItem(index);
            }
        }

        #region AdaptApearUI
        /// <summary>
        /// Anchor and offset values applied to the return button on wide screens.
        /// </summary>
        Vector2 _returnAnchorMin = new Vector2(0.177125f, 1);
        Vector2 _returnAnchorMax = new Vector2(0.177125f, 1);
        float _returnPosX = -167.5f;
        float _returnPosY = -50f;
        Vector2 _chipAnchorMin = new Vector2(0.809125f, 1);
        Vector2 _chipAnchorMax = new Vector2(0.809125f, 1);
        float _chipPosX = 103.5f;
        float _chipPosY = -50.4f;

        /// <summary>
        /// 根据分辨率调整检查界面
        /// </summary>
        private void AdaptApearUI()
        {
            // Only the return button is moved. For a screen wider than 2:1, it is anchored at x
            // 0.177125 of the top edge with offset (-167.5, -50), and its z offset is kept.
            if (IsSpecialResolution())
            {
                GameObject returnObj = GetChildGameObject("Panel/TopBar/Button_Return");
                if (returnObj != null)
                {
                    returnObj.GetComponent<RectTransform>().anchorMin = _returnAnchorMin;
                    returnObj.GetComponent<RectTransform>().anchorMax = _returnAnchorMax;
                    Vector3 pos = returnObj.GetComponent<RectTransform>().anchoredPosition3D;
                    pos.x = _returnPosX;
                    pos.y = _returnPosY;
                    returnObj.GetComponent<RectTransform>().anchoredPosition3D = pos;
                }
            }
        }
        #endregion

        /// <summary>
        /// 是否是细分辨率
        /// </summary>
        /// <returns></returns>
        private bool IsSpecialResolution()
        {
            float width = Screen.width;
            float height = Screen.height;
            // A zero height returns false instead of dividing. For example, 2340x1080 gives about
            // 2.17 and returns true, while 1920x1080 gives about 1.78 and returns false.
            if (height == 0)
            {
                return false;
            }
            float DesigResolution = width / height;
            if (DesigResolution > 2f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Forwarded to the prop view; FadeIn calls this with true every time the window opens.
        /// </summary>
        public void SetBtnEnble(bool isShow)
        {
            if (_backpackPropView != null)
            {
                _backpackPropView.RefreshBtnEnble(isShow);
            }
        }

        /// <summary>
        /// Visual state for one top tab: normal text, or a highlight image with its own text.
        /// </summary>
        private class TopTabItemView : UIView
        {
            public GameObject _goImageHighlight;
            public GameObject _goTextNormal;
            public GameObject _goTextHighLight;//选中后显示的文本
            protected override void Awake()
            {
                // The highlight text is looked up only when the highlight image exists, and the
                // image starts hidden so every tab begins unselected.
                _goImageHighlight = GetChildGameObject("Image_Highlight");
                if (_goImageHighlight != null)
                {
                    _goTextHighLight = GetChildGameObject("Image_Highlight/Text_Highlight");
                    _goImageHighlight.SetActive(false);
                }
                _goTextNormal = GetChildGameObject("Text_Normal");
            }

            /// <summary>
            /// 页签切换时显示选中与非选中的外观
            /// </summary>
            public void SetSelect(bool bShow)
            {
                // Selected tabs show the highlight image and text, and unselected tabs show the
                // normal text.
                if (_goTextNormal != null)
                {
                    _goTextNormal.SetActive(!bShow);
                }
                if (_goTextHighLight != null)
                {
                    _goTextHighLight.SetActive(bShow);
                }
                if (null != _goImageHighlight)
                {
                    _goImageHighlight.SetActive(bShow);
                }
            }
        }
    }
}
