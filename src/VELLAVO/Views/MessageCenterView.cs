/*
 * Runs the message center popup. It has two top tabs (index 0 for the normal message list, index 1
 * for reward messages), a scrolling list hosted by MessageCenterListView, claim-all and
 * delete-read buttons, and two red dots. Init must run first; it builds the tabs, the list and the
 * button listeners. Switching tabs dispatches SetMsgAlreadyRead for the tab being left and then
 * CheckData, and UpdateMsgContent reloads the selected tab's data from MessageCenterModel into the
 * list. Rows read the static isReadyDelete flag when they get new data, and row detail clicks are
 * matched by OnClickItemDetailBtn, which slides the other rows.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.mediation.impl;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    internal class MessageCenterView : UIView
    {
        public GameObject m_goNoMsg;
        public GameObject m_goHasMsg;
        public Text m_textDeadlineTip;
        public Button m_btnGetAllReward;
        public Button m_btnDeleteReadMsg;
        public Button m_btnClosePanel;
        public GameObject m_goMsgList;
        public GameObject goContent;
        public RectTransform rectContentBg;
        public RectTransform rectMask2d;
        private MessageCenterListView m_msgListView;
        /// <summary>
        /// Shared by every instance; rows read it in SetItemData to pick their delete pose, and
        /// FadeOut clears it.
        /// </summary>
        public static bool isReadyDelete;
        public ScrollRect m_scrollRect;

        private BaseTabControl _tabCtl;
        private List<GameObject> _arrTab = new List<GameObject>();
        private List<TopTabItem> _topTabItems = new List<TopTabItem>();
        private GameObject _leftRedPoint;
        private GameObject _rightRedPoint;
        /// <summary>
        /// 0 selects the normal message tab and 1 the reward tab, matching the order in which tabs
        /// are added to _arrTab and _topTabItems.
        /// </summary>
        public int _selectIndex { get; set; }

        /// <summary>
        /// Added at runtime to each tab. Awake finds the highlight image and the normal text, and
        /// SetSelect shows exactly one of them.
        /// </summary>
        private class TopTabItem : MonoBehaviour
        {
            public GameObject _goImageHighlight;
            public GameObject _goTextNormal;

            void Awake()
            {
                _goImageHighlight = transform.Find("Image_Highlight").gameObject;
                _goTextNormal = transform.Find("Text_Normal").gameObject;
            }

            public void SetSelect(bool bShow)
            {
                if (null != _goTextNormal)
                    _goTextNormal.SetActive(!bShow);
                if (null != _goImageHighlight)
                    _goImageHighlight.SetActive(bShow);
            }
        }

        internal void Init()
        {
            _initView();
            _initClickEvent();
            // The tip and both message panels start hidden until data arrives through
            // UpdateMsgContent.
            _popUpViewType = PopUpViewType.MiddleType;
            ShowDeadlineTip(false);
            ShowHasMsg(false);
            ShowNoMsg(false);
        }

        private void _initView()
        {
            GameObject goSysTab = GetChildGameObject("Panel/Image_BG/Tab/Button_System");
            GameObject goMessageTab;
            if (null != goSysTab)
            {
                goSysTab.SetActive(true);
                // The system tab is added before the reward tab, so its list position equals the
                // tab index used by OnTabChange and UpdateMsgContent.
                _arrTab.Add(goSysTab);
                TopTabItem topItem = goSysTab.AddComponent<TopTabItem>();
                _topTabItems.Add(topItem);
            }
            _leftRedPoint = GetChildGameObject("Panel/Image_BG/Tab/Image_Point_L");

            goMessageTab = GetChildGameObject("Panel/Image_BG/Tab/Button_reward");
            if (null != goMessageTab)
            {
                goMessageTab.SetActive(true);
                _arrTab.Add(goMessageTab);
                TopTabItem topItem = goMessageTab.AddComponent<TopTabItem>();
                _topTabItems.Add(topItem);
            }
            _rightRedPoint = GetChildGameObject("Panel/Image_BG/Tab/Image_Point_R");
            _tabCtl = GetChildGameObject("Panel/Image_BG/Tab").AddComponent<AudioTabControl>();
            _tabCtl.ItemSelectedCallback = OnTabChange;
            _tabCtl.SetItems(_arrTab);


            m_goNoMsg = GetChildGameObject("Panel/NoMessage");
            m_goHasMsg = GetChildGameObject("Panel/HasMessage");

            m_btnClosePanel = GetChildUIButton("Panel/Image_BG/Button_Close");

            m_btnGetAllReward = GetChildUIButton("Panel/HasMessage/Button_GetAllReward");
            goContent = GetChildGameObject("Panel/HasMessage/MsgList/Viewport/Content");

            GameObject goContentBg = GetChildGameObject("Panel/Image_BG/Image_Bg1");
            if (null != goContentBg)
            {
                rectContentBg = goContentBg.GetComponent<RectTransform>();
            }
            m_textDeadlineTip = GetChildUIText("Panel/Image_TipBG/Text_Tip");
            m_goMsgList = GetChildGameObject("Panel/HasMessage/MsgList");
            if (null == m_goMsgList)
            {
                return;
            }
            // The list view is added and initialised before the ScrollRect and delete-read button
            // are looked up. A missing MsgList ends setup early, leaving m_msgListView,
            // m_scrollRect and m_btnDeleteReadMsg null, and _initClickEvent then adds no
            // delete-read listener.
            m_msgListView = m_goMsgList.AddComponent<MessageCenterListView>();
            if (null == m_msgListView)
            {
                return;
            }
            rectMask2d = m_goMsgList.GetComponent<RectTransform>();
            m_msgListView.Init();
            m_scrollRect = m_goMsgList.GetComponent<ScrollRect>();
            m_btnDeleteReadMsg = this.GetChildUIButton("Panel/HasMessage/Button_DeleteAll");
        }

        private void _initClickEvent()
        {
            if (null != m_btnClosePanel)
            {
                m_btnClosePanel.onClick.AddListener(delegate ()
                {
                    // The index is reset before FadeOut, so the SetMsgAlreadyRead event that
                    // FadeOut dispatches carries 0.
                    _selectIndex = 0;
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                    FadeOut();
                });
            }
            if (null != m_btnGetAllReward)
            {
                m_btnGetAllReward.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    dispatcher.Dispatch("ReceiveAllBtnClick");
                });
            }
            if (null != m_btnDeleteReadMsg)
            {
                m_btnDeleteReadMsg.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("Common_DeleteItem");
                    // The confirm window carries OKEvent RequestDeleteReadMsg with the current tab
                    // index as a string. The delete request is only raised on confirmation, for
                    // the tab open at click time.
                    IConfirmWindowInfo window = ConfirmWindow.WindowInfo();
                    window.Content(LocalizationManager.Instance().GetLocalizationText("DeleteAllMessage")).OKText(LocalizationManager.Instance().GetLocalizationText("OK")).ShowTwoBtn(false).ShowClose(true).ShowBlackBg(true).OKEvent("RequestDeleteReadMsg").OKParameter(_selectIndex.ToString());
                    dispatcher.Dispatch("ShowConfirmWindow", window);
                });
            }
        }

        public override void FadeIn()
        {
            // Each time the panel shows, every button is re-enabled and the list is reset to the
            // top.
            base.FadeIn();
            RefreshBtnEnble(true);
            _reachToTop();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(false);
            // Every active row snaps back out of delete mode without animation and the static flag
            // is cleared, so the next opening starts in normal mode.
            OnReadyDeleteMsg(false, true);
            isReadyDelete = false;
            dispatcher.Dispatch("SetMsgAlreadyRead", _selectIndex);
            if (null != m_msgListView)
            {
                m_msgListView.FadeOut();
            }
        }

        public void SetTab(int selectIndex)
        {
            _tabCtl.SetSelectedTab(selectIndex);
        }


        void OnTabChange(int selectIndex)
        {
            for (int i = 0; i < _topTabItems.Count; ++i)
            {
                _topTabItems[i].SetSelect(selectIndex == i);
            }
            // The read event is sent with the old _selectIndex before it is updated, so it marks
            // the tab being left; CheckData follows with the new index already stored.
            dispatcher.Dispatch("SetMsgAlreadyRead", _selectIndex);
            _selectIndex = selectIndex;
            dispatcher.Dispatch("CheckData");
        }

        private void _reachToTop()
        {
            if (null == m_scrollRect)
            {
                return;
            }
            // 1 is the top of a vertical ScrollRect's range.
            m_scrollRect.verticalNormalizedPosition = 1;
        }

        private void _setContenRect(bool bShowGetAllRewardBtn)
        {
            if (null == rectContentBg || null == rectMask2d)
            {
                return;
            }
            // When the claim-all button is hidden, both rects grow by 30: background from 459 to
            // 489 and mask from 420 to 450.
            float addHeight = bShowGetAllRewardBtn ? 0 : 30;
            float defaultBgHeight = 459; // contentbg 初试高度，可在unity检视窗调整
            float defaultMaskHeight = 420; // mask 初试高度，可在unity检视窗调整
            rectContentBg.sizeDelta = new Vector2(rectContentBg.sizeDelta.x, defaultBgHeight + addHeight);
            rectMask2d.sizeDelta = new Vector2(rectMask2d.sizeDelta.x, defaultMaskHeight + addHeight);
        }

        /// <summary>
        /// 切换所有消息item到删除状态
        /// </summary>
        public void OnReadyDeleteMsg(bool isDelete, bool bPlayAni = true)
        {
            List<MessageCenterItemView> msgList = m_msgListView.GetAllMsgItem();
            if (null == msgList)
            {
                Debug.LogError("MessageCenterView._onReadyDeleteMsg,msgList = null");
                return;
            }
            for (int i = 0; i < msgList.Count; ++i)
            {
                MessageCenterItemView msgItem = msgList[i];
                // Inactive pooled rows are skipped here; they pick their pose from isReadyDelete
                // when SetItemData reuses them.
                if (null == msgItem || (!msgItem.gameObject.activeSelf))
                {
                    continue;
                }
                if (isDelete)
                {
                    msgItem.OnReadyDeleteMsgItem(bPlayAni);
                }
                else
                {
                    msgItem.OnCancelDeleteMsgItem(bPlayAni);
                }
            }
        }

        // 点击详细/收起
        public void OnClickItemDetailBtn(MessageCenterItemView curItem, float addHeight, float moveTime = 0.2f)
        {
            if (null == curItem || null == goContent)
            {
                return;
            }
            // Every shown row other than the clicked one, whose local y is not below the clicked
            // row's, is moved by addHeight over moveTime. Spreading sends a negative value: with
            // m_totalAddHeight 150, a row at y −100 tweens to −250.
            List<MessageCenterItemView> showMsgList = m_msgListView.GetShowMsgItem();

            for (int i = 0; i < showMsgList.Count; ++i)
            {
                MessageCenterItemView showMsg = showMsgList[i];
                Vector3 pos = showMsg.transform.localPosition;
                if (null == showMsg || showMsg.Equals(curItem) || pos.y < curItem.transform.localPosition.y)
                {
                    continue;
                }
                showMsg.transform.DOLocalMoveY(pos.y + addHeight, moveTime);
            }
        }

        public List<MessageCenterMsgItemData> GetAllMsgData()
        {
            if (null == m_msgListView)
            {
                return null;
            }
            return m_msgListView.GetAllMsgData();
        }

        /// <summary>
        /// 更新消息数据
        /// </summary>
        public void UpdateMsgContent()
        {
            List<MessageCenterMsgItemData> datas = null;
            switch (_selectIndex)
            {
                case 0:
                    // The normal tab never shows claim-all. Delete-read shows only when the list
                    // has messages, and loading the tab clears the left red dot.
                    datas = MessageCenterModel.Instance.GetNormalMsgList();
                    m_btnGetAllReward.gameObject.SetActive(false);
                    m_btnDeleteReadMsg.gameObject.SetActive(datas.Count > 0);
                    ActiveSysRedPoint(false);
                    break;
                case 1:
                    datas = MessageCenterModel.Instance.GetRewardMsgList();
                    // This tab's bottom buttons are not set here; RefreshBottomBtnState is
                    // dispatched instead, and SetBottomBtnState accepts both flags.
                    dispatcher.Dispatch("RefreshBottomBtnState");
                    ActiveRewardRedPoint(false);
                    break;
            }

            // The has-message and no-message panels switch before the list is filled, even when
            // the list view is missing.
            ShowMsg(datas.Count > 0);

            if (null == m_msgListView)
            {
                return;
            }
            m_msgListView.SetMessageList(datas);
        }

        public float DeleteAllReadMsg(List<MessageCenterMsgItemData> deleteDatas)
        {
            if (null == deleteDatas)
            {
                // With no list given, returns 0 without touching the list view; otherwise returns
                // the list view's value.
                return 0;
            }
            return m_msgListView.DeleteAllReadMsgItem(deleteDatas);
        }

        public void DeleteMsgItem(MessageCenterItemView itemdData)
        {
            if (null == m_msgListView)
            {
                return;
            }
            m_msgListView.DeleteMsgItem(itemdData);
        }

        /// <summary>
        /// 显示/关闭 消息消息
        /// </summary>
        /// <param name="bShow">If set to <c>true</c> b show.</param>
        public void ShowMsg(bool bShow)
        {
            ShowHasMsg(bShow);
            ShowNoMsg(!bShow);
        }

        public void ShowHasMsg(bool bShow)
        {
            if (null == m_goHasMsg)
            {
                return;
            }
            // Skips SetActive when the panel is already in the wanted state.
            if (bShow.Equals(m_goHasMsg.activeSelf))
            {
                return;
            }
            m_goHasMsg.SetActive(bShow);
        }

        public void ShowNoMsg(bool bShow)
        {
            if (null == m_goNoMsg)
            {
                return;
            }
            m_goNoMsg.SetActive(bShow);
        }

        public void SetDeadlineTip(string day = "")
        {
            if (null == m_textDeadlineTip)
            {
                return;
            }
            // The localized MessageReceiveTip text is used as a format string, with day as its
            // argument.
            m_textDeadlineTip.text = string.Format(LocalizationManager.Instance().GetLocalizationText("MessageReceiveTip"), day);
        }

        public void ShowDeadlineTip(bool bShowTip)
        {
            if (null == m_textDeadlineTip)
            {
                return;
            }
            // The tip's parent box shows only when the flag is true and the text is non-empty, so
            // SetDeadlineTip must run first for the tip to appear.
            bool bShow = !string.IsNullOrEmpty(m_textDeadlineTip.text) & bShowTip;
            m_textDeadlineTip.transform.parent.gameObject.SetActive(bShow);
        }

        /// <summary>
        /// 设置底部按钮状态，一键领取/一键删除
        /// </summary>
        /// <param name="bShowReceiveAllBtn"></param>
        /// <param name="bShowDelBtn"></param>
        public void SetBottomBtnState(bool bShowReceiveAllBtn, bool bShowDelBtn)
        {
            m_btnGetAllReward.gameObject.SetActive(bShowReceiveAllBtn);
            m_btnDeleteReadMsg.gameObject.SetActive(bShowDelBtn);
        }

        public void RefreshBtnEnble(bool isShow)
        {

            // Enables or disables the rows' receive buttons and both bottom buttons together;
            // FadeIn calls this with true.
            if (m_msgListView != null)
            {
                m_msgListView.RefreshBtnEnble(isShow);
            }

            if (m_btnGetAllReward != null)
            {
                m_btnGetAllReward.interactable = isShow;
            }

            if (m_btnDeleteReadMsg != null)
            {
                m_btnDeleteReadMsg.interactable = isShow;
            }

        }

        public void ActiveRewardRedPoint(bool active)
        {
            // Toggles Image_Point_R; UpdateMsgContent clears it whenever the reward tab loads.
            _rightRedPoint.SetActive(active);
        }

        public void ActiveSysRedPoint(bool active)
        {
            // Toggles Image_Point_L; UpdateMsgContent clears it whenever the normal tab loads.
            _leftRedPoint.SetActive(active);
        }
    }
}
