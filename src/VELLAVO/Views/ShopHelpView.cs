/*
 * Drives a shop help panel with up to three tabs, each showing one content area: a two-page
 * horizontally paged scroll view, or one of two static panels. Init must run once before FadeIn,
 * because it finds child objects by path, attaches the PageView, DownPagePoint and TopTabItemView
 * components, measures the scroll content, and wires up the tab control and buttons. A tab choice
 * passes from OnTopTabChange to SetSelectType and then to SetPicSelectType. Page turns from the
 * arrows or from swipes all go through SetScrollBtnClick, which keeps the arrows, page dots and
 * PageView in step.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using VELLAVO;
using UnityEngine;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    public class ShopHelpView : UIView
    {
        /// <summary>
        /// Values match tab indices because OnTopTabChange casts the selected index straight to
        /// this enum, so the tab buttons must be ordered Google, Sms, CrashCard.
        /// </summary>
        enum ShopHelpSelectType
        {
            Google = 0,
            Sms,
            CrashCard,
        }
        GameObject v_SelectTab;
        BaseTabControl v_TabCtl;
        GameObject v_SingleTitle;
        Button v_CloseBtn;

        Button v_LeftScrollBtn;
        Button v_RightScrollBtn;
        ScrollRect v_ScrollRect;

        DownPagePoint v_DownPagePoint1;
        DownPagePoint v_DownPagePoint2;

        GameObject v_GooglePage;
        GameObject v_GooglePageParent;
        GameObject v_SmsPage;
        GameObject v_CrashCardPage;

        PageView v_PageView;

        /// <summary>
        /// v_ArrTab and v_ArrTabItems are filled in the same order, so index i in each list refers
        /// to the same tab button.
        /// </summary>
        List<GameObject> v_ArrTab = new List<GameObject>();
        List<TopTabItemView> v_ArrTabItems = new List<TopTabItemView>();

        /// <summary>
        /// Selecting tab 0 before the base fade returns the view to the first tab and first scroll
        /// page on every open. v_SelectTab and v_SingleTitle are assigned in Init, so Init must
        /// have run before this is called.
        /// </summary>
        public override void FadeIn()
        {
            if (v_TabCtl != null)
            {
                v_TabCtl.SetSelectedTab(0);
            }

            // 防止对话框没关，重进游戏需要刷新状态
            base.FadeIn();
            // With local pay open, the tab bar replaces the single title; otherwise only the
            // single title shows and the view stays on tab 0.
            if (VELLAVO.Manager.UserInfoManager.Instance()._localPaySwitch != null && VELLAVO.Manager.UserInfoManager.Instance()._localPaySwitch.IsOpenLocalPay())
            {
                v_SelectTab.gameObject.SetActive(true);
                v_SingleTitle.gameObject.SetActive(false);
            }
            else
            {
                v_SelectTab.gameObject.SetActive(false);
                v_SingleTitle.gameObject.SetActive(true);
            }
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);

        }

        /// <summary>
        /// Each field is looked up only while it is still null, so calling Init again keeps
        /// references already found. Order matters: PageView must exist before InitHelpPicture
        /// calls SetEnable on it, and the page points and tab items must exist before any tab
        /// selection or button click uses them.
        /// </summary>
        public void Init()
        {
            if (v_CloseBtn == null)
            {
                v_CloseBtn = GetChildUIButton("Panel/Button_Close");
            }
            if(v_LeftScrollBtn == null)
            {
                v_LeftScrollBtn = GetChildUIButton("Panel/Scroll_View/Button_L");
            }
            if(v_RightScrollBtn == null)
            {
                v_RightScrollBtn = GetChildUIButton("Panel/Scroll_View/Button_R");
            }
            if(v_ScrollRect == null)
            {
                v_ScrollRect = GetChildUIScrollRect("Panel/Scroll_View");
                if (v_ScrollRect != null)
                {
                    v_PageView = v_ScrollRect.gameObject.AddComponent<PageView>();
                }
            }

            // single title
            if(v_SingleTitle == null)
            {
                v_SingleTitle = GetChildGameObject("Panel/Image_Tab2");
            }
            // This handles the case where the scroll view object exists but no ScrollRect was
            // found on it: the PageView is still attached to that same object.
            if(v_PageView == null)
            {
                GameObject _scrollRectObj = GetChildGameObject("Panel/Scroll_View");
                if (_scrollRectObj != null)
                {
                    v_PageView = _scrollRectObj.AddComponent<PageView>();
                }
            }

            // Item_Page1 and Item_Page2 are the dots for scroll pages 0 and 1, and
            // SetScrollBtnClick highlights exactly one of them.
            if(v_DownPagePoint1 == null)
            {
                GameObject _dp = GetChildGameObject("Panel/Scroll_View/Page/Item_Page1");
                if(_dp != null)
                {
                    v_DownPagePoint1 = _dp.AddComponent<DownPagePoint>();
                }
            }

            if (v_DownPagePoint2 == null)
            {
                GameObject _dp = GetChildGameObject("Panel/Scroll_View/Page/Item_Page2");
                if (_dp != null)
                {
                    v_DownPagePoint2 = _dp.AddComponent<DownPagePoint>();
                }
            }

            InitHelpPicture();

            InitTopTabBar();
            InitBtnClick();
        }
        void InitBtnClick()
        {
            if(v_CloseBtn != null)
            {
                v_CloseBtn.onClick.AddListener(()=>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    FadeOut();
                });
            }

            // The left arrow goes to page 0 and the right arrow to page 1, since
            // SetScrollBtnClick(true) means page 0.
            if(v_LeftScrollBtn != null)
            {
                v_LeftScrollBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("Common_TurningPage");
                    SetScrollBtnClick(true);
                });
            }
            if(v_RightScrollBtn != null)
            {
                v_RightScrollBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("Common_TurningPage");
                    SetScrollBtnClick(false);
                });
            }
            if(v_ScrollRect != null)
            {
                v_ScrollRect.onValueChanged.AddListener((value)=>
                {
                });
            }
            if(v_PageView != null)
            {
                // Swipes arrive as a page index: index 0 maps to page 0 and any other index to
                // page 1. The active check keeps the sound and the state change from running while
                // the view is hidden.
                v_PageView.OnPageChanged = (index) => 
                {
                    if (this.gameObject.activeInHierarchy)
                    {
                        SoundManager.Instance().PlayActionSound("Common_TurningPage");
                        SetScrollBtnClick(index == 0);

                    }
                };
            }
        }

        /// <summary>
        /// Hides the left arrow when the view is scrolled to within 1% of the start and the right
        /// arrow when it is within 1% of the end, and shows both in between. For example, 0.5 shows
        /// both arrows and 0.995 hides the right one. The branches are exclusive, so each call
        /// hides at most one arrow.
        /// </summary>
        void OnValueChanged(Vector2 value)
        {
            if (v_ScrollRect.horizontalNormalizedPosition < 0.01f)
            {
                if(v_LeftScrollBtn.gameObject.activeSelf)
                    v_LeftScrollBtn.gameObject.SetActive(false);
            }
            else if(v_ScrollRect.horizontalNormalizedPosition > 0.99f)
            {
                if (v_RightScrollBtn.gameObject.activeSelf)
                    v_RightScrollBtn.gameObject.SetActive(false);
            }
            else
            {
                if (!v_LeftScrollBtn.gameObject.activeSelf)
                    v_LeftScrollBtn.gameObject.SetActive(true);
                if(!v_RightScrollBtn.gameObject.activeSelf)
                    v_RightScrollBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Google shows the arrows and page dots and resets to page 0. Sms, CrashCard and any value
        /// outside the enum take the else branch and hide all paging controls.
        /// </summary>
        void SetSelectType(ShopHelpSelectType selectType)
        {
            SetPicSelectType(selectType);

            if (selectType == ShopHelpSelectType.Google)
            {
                v_RightScrollBtn.gameObject.SetActive(true);
                v_LeftScrollBtn.gameObject.SetActive(false);

                v_DownPagePoint1.gameObject.SetActive(true);
                v_DownPagePoint2.gameObject.SetActive(true);

                SetScrollBtnClick(true);
            }
            else
            {
                v_RightScrollBtn.gameObject.SetActive(false);
                v_LeftScrollBtn.gameObject.SetActive(false);

                v_DownPagePoint1.gameObject.SetActive(false);
                v_DownPagePoint2.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// isLeftClick true means page 0: only the right arrow shows so the user can move forward,
        /// dot 1 is highlighted, and PageView goes to page 0. False mirrors this for page 1, so
        /// only two pages are handled.
        /// </summary>
        void SetScrollBtnClick(bool isLeftClick)
        {
            v_RightScrollBtn.gameObject.SetActive(isLeftClick);
            v_LeftScrollBtn.gameObject.SetActive(!isLeftClick);


            v_DownPagePoint1.SetSelect(isLeftClick);
            v_DownPagePoint2.SetSelect(!isLeftClick);

            v_PageView.PageTo(isLeftClick ? 0 : 1);
        }

        /// <summary>
        /// Each button found is activated and added to both lists. A missing button shifts the
        /// indices of later buttons, which then map to the wrong enum value.
        /// </summary>
        void InitTopTabBar()
        {
   
            var _button1 = GetChildGameObject("Panel/Tab/Buttons/Button_1");
            if (null != _button1)
            {
                _button1.SetActive(true);

                v_ArrTab.Add(_button1);
                TopTabItemView _tabView = _button1.AddComponent<TopTabItemView>();
                v_ArrTabItems.Add(_tabView);
            }

            var _button2 = GetChildGameObject("Panel/Tab/Buttons/Button_2");
            if (null != _button2)
            {
                _button2.SetActive(true);

                v_ArrTab.Add(_button2);
                TopTabItemView _tabView = _button2.AddComponent<TopTabItemView>();
                v_ArrTabItems.Add(_tabView);
            }

            var _button3 = GetChildGameObject("Panel/Tab/Buttons/Button_3");
            if (null != _button3)
            {
                _button3.SetActive(true);

                v_ArrTab.Add(_button3);

                TopTabItemView _tabView = _button3.AddComponent<TopTabItemView>();
                v_ArrTabItems.Add(_tabView);
            }

            v_SelectTab = GetChildGameObject("Panel/Tab");
            if(null == v_SelectTab)
            {
                Debug.LogError("initTab|_tab = null");
            }
            else
            {
                // The AudioTabControl is held through the BaseTabControl field, and its selections
                // reach OnTopTabChange as indices into v_ArrTab.
                v_TabCtl = v_SelectTab.AddComponent<AudioTabControl>();
                v_TabCtl.ItemSelectedCallback = this.OnTopTabChange;
                v_TabCtl.SetItems(v_ArrTab);
            }

        }

        /// <summary>
        /// Highlights only the tab whose index matches and switches the content. The int is cast to
        /// ShopHelpSelectType without a range check, so 2 shows CrashCard while an index beyond the
        /// enum hides all three panels.
        /// </summary>
        void OnTopTabChange(int selectIndex)
        {
            Debug.Log("OnTopTabChange selectIndex:" + selectIndex.ToString());
            for (int i = 0; i < v_ArrTabItems.Count; i++)
            {
                v_ArrTabItems[i].SetSelect(selectIndex == i);
            }

            SetSelectType((ShopHelpSelectType)selectIndex);
        }

        /// <summary>
        /// The combined width of Content's direct children is passed to PageView.SetEnable; for
        /// example, two pages 800 wide each give 1600. This relies on v_PageView having been
        /// created in Init. v_GooglePage is the scroll view itself, so hiding it for other tabs
        /// also hides the arrows and dots under it.
        /// </summary>
        void InitHelpPicture()
        {
            v_GooglePage = GetChildGameObject("Panel/Scroll_View");
            v_GooglePageParent = GetChildGameObject("Panel/Scroll_View/Viewport/Content");
            if (v_GooglePage!=null && v_GooglePageParent != null)
            {
                float _contentWidth = 0;
                for (int i = 0; i < v_GooglePageParent.transform.childCount; i++)
                {
                    Transform _tr = v_GooglePageParent.transform.GetChild(i);
                    _contentWidth += _tr.gameObject.GetComponent<RectTransform>().rect.width;
                }
                
                v_PageView.SetEnable(_contentWidth);
            }

            v_SmsPage = GetChildGameObject("Panel/SmsContent");
            v_CrashCardPage = GetChildGameObject("Panel/CardContent");
            
        }

        /// <summary>
        /// For a valid type exactly one of the three panels is active; a panel that was not found
        /// is skipped.
        /// </summary>
        void SetPicSelectType(ShopHelpSelectType selectType, bool isReset = true)
        {
            if (v_GooglePage != null)
            {
                v_GooglePage.SetActive(selectType == ShopHelpSelectType.Google);
            }
            if (v_SmsPage != null)
            {
                v_SmsPage.SetActive(selectType == ShopHelpSelectType.Sms);
            }
            if (v_CrashCardPage != null)
            {
                v_CrashCardPage.SetActive(selectType == ShopHelpSelectType.CrashCard);
            }
        }

        /// <summary>
        /// 每个一个选项卡编辑器选中或者未选中
        /// </summary>
        class TopTabItemView : MonoBehaviour
        {
            public GameObject _goNormal = null;
            public GameObject _goSelect = null;
            /// <summary>
            /// Children are found by name only when not already assigned. A missing child leaves
            /// the field null, and SetSelect then skips it.
            /// </summary>
            protected void Awake()
            {
                if (_goNormal == null)
                {
                    Transform _goTransform = transform.Find("Text_Normal");
                    if (_goTransform != null)
                    {
                        _goNormal = _goTransform.gameObject;
                    }
                }

                if (_goSelect == null)
                {
                    Transform _goTransform = transform.Find("Image_Highlight");
                    if (_goTransform != null)
                    {
                        _goSelect = _goTransform.gameObject;
                    }
                }
            }

            /// <summary>
            /// The normal and highlight children are always set to opposite states.
            /// </summary>
            public void SetSelect(bool bShow)
            {
                if (_goNormal != null)
                {
                    _goNormal.SetActive(!bShow);
                }
                if (_goSelect != null)
                {
                    _goSelect.SetActive(bShow);
                }
            }
        }

        class DownPagePoint : MonoBehaviour
        {
            public GameObject _goNormal = null;
            public GameObject _goSelect = null;
            /// <summary>
            /// Uses the same lookup as TopTabItemView, except that the normal child is named
            /// Image_Normal instead of Text_Normal.
            /// </summary>
            protected void Awake()
            {
                if (_goNormal == null)
                {
                    Transform _goTransform = transform.Find("Image_Normal");
                    if (_goTransform != null)
                    {
                        _goNormal = _goTransform.gameObject;
                    }
                }

                if (_goSelect == null)
                {
                    Transform _goTransform = transform.Find("Image_Highlight");
                    if (_goTransform != null)
                    {
                        _goSelect = _goTransform.gameObject;
                    }
                }
            }

            public void SetSelect(bool bShow)
            {
                if (_goNormal != null)
                {
                    _goNormal.SetActive(!bShow);
                }
                if (_goSelect != null)
                {
                    _goSelect.SetActive(bShow);
                }
            }
        }
    }
}
