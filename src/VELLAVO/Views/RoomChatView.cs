/*
 * Runs the in-room chat popup. Init attaches the content list, wires a background close area and
 * the two left tabs, and repositions the popup on very wide screens. Tab selection goes through
 * AudioTabControl into OnLeftTabChange, which switches the content list between emoji and quick
 * phrases. FadeIn plays the appear clip, while FadeOut plays the disappear clip and calls the base
 * fade only after the clip's length has elapsed. The nested LeftTabItemView toggles each tab's
 * normal and highlight children.
 */
using System.Collections;
using System.Collections.Generic;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views {
    public class RoomChatView : UIView {
        // -- 右侧
        private GameObject _chatPopup;
        private RectTransform _chatPopupRect;
        // -- 右侧 - 聊天列表
        private RoomChatListview _contextList;
        /// <summary>
        /// Min and max anchors are equal, so on wide screens the popup is anchored to a single
        /// point on the bottom edge, and _chatPopupPosX offsets it from there.
        /// </summary>
        private Vector2 _chatPopupAnchorMin = new Vector2(0.2973889f, 0.0f);
        private Vector2 _chatPopupAnchorMax = new Vector2(0.2973889f, 0.0f);
        private float _chatPopupPosX = -430f;

        // -- 动画
        private Animation _animation;
        // -- 左侧
        private GameObject _leftTab;
        private AudioTabControl _leftTabCtl;
        private List<GameObject> _arrTab = new List<GameObject>();
        private List<LeftTabItemView> _arrTabItems = new List<LeftTabItemView>();

        // -- 常量 - 聊天限制效果时长
        public const string C_CHAT_LIMIT_KEY = "ChatLimit";
        public const int C_CHAT_LIMIT_TIME = 5;

        /// <summary>
        /// This field is not assigned in this class, so AdaptUI sets the popup's y to the float
        /// default 0.
        /// </summary>
        private float _chatPopupPosY;

        internal void Init() {
            // The popup rect is cached before AdaptUI runs, since AdaptUI skips the move when the
            // rect is null.
            _contextList = GetChildGameObject("ChatPopup/Right_View/Viewport/Content").AddComponent<RoomChatListview>();
            _chatPopup = GetChildGameObject("ChatPopup");
            _chatPopupRect = _chatPopup.GetComponent<RectTransform>();
            _animation = GetComponent<Animation>();
            InitClick();
            AdaptUI();
        }

        private void InitClick() {
            // The button is added at runtime to the raycast target, so tapping that area plays the
            // close sound and fades the popup out.
            Button closeArea = GetChildGameObject("Click_RaycastTarget").AddComponent<Button>();
            closeArea.interactable = true;
            closeArea.onClick.AddListener(() => {
                SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                FadeOut();
            });

            // 左侧切换
            InitLeftTabBar();
        }

        public override void FadeOut(bool isNeedDestroy = false) {
            // Without an Animation component, which Init caches, this call has no effect.
            if (null != _animation) {
                StartCoroutine(Disappear());
            }
        }

        IEnumerator Disappear() {
            _animation.Play("Communication_Disappear");
            float time = _animation.GetClip("Communication_Disappear").length;
            // Waits for the clip's length so the base FadeOut runs only after the disappear
            // animation has played.
            yield return Yielders.GetWaitForSeconds(time);
            base.FadeOut();
        }

        public override void FadeIn() {
            base.FadeIn();
            Animation animation = GetComponent<Animation>();
            if (null != animation) {
                animation.Play("Communication_Appear");
            }
        }

        #region _AboutOfTab
        private void InitLeftTabBar() {
            GameObject expressbn = GetChildGameObject("ChatPopup/LeftBtns/Expression");
            GameObject quickChatBtn = GetChildGameObject("ChatPopup/LeftBtns/Information");
            // The expression tab is added first and the information tab second. Their list
            // positions become tab indices 0 and 1, which OnLeftTabChange maps to Expression and
            // QuickQuotations.
            if (null != expressbn) {
                expressbn.SetActive(true);
                _arrTab.Add(expressbn);
                LeftTabItemView tabItemView = expressbn.AddComponent<LeftTabItemView>();
                tabItemView.Init();
                _arrTabItems.Add(tabItemView);
            } else {
                Debug.LogError("InitLeftTabBar | expressBtn = null");
            }
            if (null != quickChatBtn) {
                quickChatBtn.SetActive(true);
                _arrTab.Add(quickChatBtn);
                LeftTabItemView tabItemView = quickChatBtn.AddComponent<LeftTabItemView>();
                tabItemView.Init();
                _arrTabItems.Add(tabItemView);
            } else {
                Debug.LogError("InitLeftTabBar | qucikChatBtn = null");
            }

            _leftTab = GetChildGameObject("ChatPopup/LeftBtns");
            if (null == _leftTab) {
                Debug.LogError("BackpackView|initTab|_tab = null");
                return;
            }
            // Both callbacks are assigned before SetItems and ShowDefaultTab(0), so they are in
            // place when the first tab is selected.
            _leftTabCtl = _leftTab.AddComponent<AudioTabControl>();
            _leftTabCtl.HighlightItemHandler = OnHightLight;
            _leftTabCtl.ItemSelectedCallback = OnLeftTabChange;

            _leftTabCtl.SetItems(_arrTab);
            ShowDefaultTab(0);
        }

        private void OnHightLight(GameObject sender, int index, bool value) {
            if (null == sender) {
                Debug.LogError("BackpackView|onHightLight|sender = null");
                return;
            }
            // Indices outside _arrTabItems are ignored, for example index 2 when there are two
            // tabs.
            if (null != _arrTabItems && _arrTabItems.Count > 0 && index >= 0 && index < _arrTabItems.Count) {
                _arrTabItems[index].SetSelect(value);
            }
        }

        private void OnLeftTabChange(int selectIndex) {
            Debug.Log("OnTabTypeChange:" + selectIndex);
            // Only the selected tab shows its highlight child; the others show their normal child.
            for (int i = 0; i < _arrTabItems.Count; i++) {
                _arrTabItems[i].SetSelect(selectIndex == i);
            }
            // Indices other than 0 and 1 only update the tab visuals.
            if (selectIndex == 0) {
                if (null != _contextList) {
                    _contextList.SetChatType(ChatType.Expression);
                }
            } else if (selectIndex == 1) {
                if (null != _contextList) {
                    _contextList.SetChatType(ChatType.QuickQuotations);
                }
            }
        }

        public void ShowDefaultTab(int index) {
            if (null == _leftTabCtl) {
                Debug.LogError(" ShowDefaultTab | _tabCtl = null");
                return;
            }
            _leftTabCtl.SetSelectedTab(index, true);
        }

        #endregion

        public void SetChatType(ChatType chatType) {
            if (null != _contextList) {
                _contextList.SetChatType(chatType);
            }
        }

        #region Adapt  适配
        /// <summary>
        /// Applies only when the screen is wider than 2:1. For example, 2340x1080 gives 2.17 and
        /// moves the popup, while 1920x1080 gives 1.78 and leaves the prefab layout.
        /// </summary>
        private void AdaptUI() {
            if (IsAdaptRotation() && null != _chatPopupRect) {
                _chatPopupRect.anchorMin = _chatPopupAnchorMin;
                _chatPopupRect.anchorMax = _chatPopupAnchorMax;
                Vector3 vector = _chatPopupRect.anchoredPosition3D;
                vector.x = _chatPopupPosX;
                vector.y = _chatPopupPosY;
                _chatPopupRect.anchoredPosition3D = vector;
            }
        }

        private bool IsAdaptRotation() {
            float designWidth = Screen.width;
            float designHeight = Screen.height;
            return (designWidth / designHeight) > (2.0f / 1.0f);
        }
        #endregion

        #region _Left_Tab  左按钮
        /// <summary>
        /// Tab button visual with a Normal and a Highlight child. SetSelect shows exactly one of
        /// them and records the state, while OnTouch changes only the highlight.
        /// </summary>
        class LeftTabItemView : UIView {
            public GameObject _normal;
            public GameObject _select;

            private bool _isSelect;

            internal void Init() {
                _normal = GetChildGameObject("Normal");
                _select = GetChildGameObject("Highlight");

                _isSelect = false;

                // Both children start hidden until SetSelect runs.
                _normal.SetActive(false);
                _select.SetActive(false);
            }

            public void OnTouch(bool bShow) {
                if (null != _select) {
                    _select.SetActive(bShow);
                }
            }

            public void SetSelect(bool bShow) {
                if (null != _normal) {
                    _normal.SetActive(!bShow);
                }
                if (null != _select) {
                    _select.SetActive(bShow);
                }
                _isSelect = bShow;
            }

            public bool IsSelect() {
                return _isSelect;
            }
        }

        #endregion
    }


}
