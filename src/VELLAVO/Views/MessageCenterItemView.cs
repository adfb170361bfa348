/*
 * Drives one row of the message center's scrolling list. SetItemData fills the title, date, new
 * badge, icon and receive button from a MessageCenterMsgItemData, then measures the body text so
 * the row can fold to two lines or spread to full height plus a strip of reward boxes.
 * OnClickDetails flips m_bSpreadDetails, tweens the description LayoutElement's preferred height
 * through _showDetailContent, and reports to the parent scroll view and to listeners how far the
 * row grew or shrank. An Animation component holds the ReadyDelete, CancleReadyDelete and
 * DeleteMsg clips that move the row into or out of delete mode or play its removal. Button clicks
 * leave the row only as dispatcher events carrying the row or its data.
 */
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.mediation.impl;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
using System;
using VELLAVO;

namespace VELLAVO.Views
{
    internal class MessageCenterItemView : ScrollItem
    {
        public Text m_textContent;
        public Text m_textTime;
        public Text m_textTitle;
        public Image m_imgSysIcon;
        public GameObject m_goRewardIconParent;
        public GameObject m_goRewardIcon;
        public GameObject m_goNew;
        public Button m_btnReceiveReward;
        public Button m_btnDetail;
        public Button m_btnDelete;
        public GameObject m_goSpread;
        public GameObject m_goFold;
        public GameObject m_goDescMask;

        private bool m_bSpreadDetails;
        private LayoutElement m_descElem;
        private float m_textAddHeight = 0;  // 内容增加高度
        private float m_totalAddHeight = 0; // 总的增加高度（正文+空白）
        private float m_descOneLineHeght = 0;   // 正文单行高度
        /// <summary>
        /// Reward boxes cloned from m_goRewardIcon and kept for reuse; the list only grows, and
        /// boxes past the current reward count stay hidden.
        /// </summary>
        private List<CommonRewardBox> m_arrBoxPools = new List<CommonRewardBox>();
        private MessageCenterMsgItemData m_msgItemData;
        private Animation deleteAnimation;
        private CanvasGroup group;
        /// <summary>
        /// The running height tween, or null once it completes or is killed; OnClickDetails reads
        /// it to ignore clicks mid-animation.
        /// </summary>
        private Tweener tweenChangeHeight;
        private MessageCenterScrollView scrollView;
        private RectTransform rectRewardIcon;

        override public void Init()
        {
            // Base setup runs first, then the child lookups, and the listeners last because they
            // need the buttons found in _initView.
            base.Init();
            _initView();
            _initClickEvent();
        }

        private void _initView()
        {
            m_textContent = GetChildUIText("Image_BG/DescMask/Text_Desc");
            m_textTitle = GetChildUIText("Image_BG/Text_Title");
            m_textTime = GetChildUIText("Image_BG/IgnoreLayout/GetReward/Text_Time");
            m_imgSysIcon = GetChildUIImage("Image_BG/IgnoreLayout/Image_SysIcon");

            m_btnReceiveReward = GetChildUIButton("Image_BG/IgnoreLayout/GetReward/Button_Reward");
            m_btnDetail = GetChildUIButton("Image_BG/IgnoreLayout/Button_Spread");
            m_btnDelete = GetChildUIButton("Button_Delete");
            m_goRewardIconParent = GetChildGameObject("Image_BG/RewardIcon");

            m_goRewardIcon = GetChildGameObject("Image_BG/RewardIcon/Reward");
            // The template reward box stays hidden; ShowReward clones it, so only the clones are
            // ever shown.
            if (null != m_goRewardIcon)
            {
                m_goRewardIcon.SetActive(false);
            }
            m_goNew = GetChildGameObject("Image_BG/IgnoreLayout/Image_New");
            m_goSpread = GetChildGameObject("Image_BG/IgnoreLayout/Button_Spread/Image_Spread");
            m_goFold = GetChildGameObject("Image_BG/IgnoreLayout/Button_Spread/Image_Fold");
            m_goDescMask = GetChildGameObject("Image_BG/DescMask");
            if (null != m_goDescMask)
            {
                m_descElem = m_goDescMask.GetComponent<LayoutElement>();
                if (null != m_descElem)
                {
                    // This is only a starting value; _setContent overwrites it with the measured
                    // height of one text line.
                    m_descOneLineHeght = m_descElem.preferredHeight;
                }

            }
            deleteAnimation = this.GetComponent<Animation>();
            group = this.GetComponent<CanvasGroup>();
            // The scroll view is looked up three levels above the row; if the hierarchy differs
            // this is null and every scrollView use below is skipped.
            scrollView = transform.parent.parent.parent.GetComponent<MessageCenterScrollView>();

            if (null != m_goRewardIcon)
            {
                rectRewardIcon = m_goRewardIcon.GetComponent<RectTransform>();
            }
        }

        private void _initClickEvent()
        {
            if (null != m_btnReceiveReward)
            {
                m_btnReceiveReward.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    // Sends the row's data rather than the row, so the handler receives the
                    // message to claim.
                    dispatcher.Dispatch("ReceiveBtnClick", m_msgItemData);
                });
            }

            if (null != m_btnDetail)
            {
                m_btnDetail.onClick.AddListener(OnClickDetails);
            }

            // 删除单条消息
            if (null != m_btnDelete)
            {
                m_btnDelete.onClick.AddListener(delegate ()
                {
                    SoundManager.Instance().PlayActionSound("Common_DeleteItem");
                    // Sends the row itself rather than its data.
                    dispatcher.Dispatch("RequestDeleteMsg", this);
                });
            }
        }

        /// <summary>
        /// Recycled rows can come back in either pose, so each new data set snaps the row to the
        /// pose matching the static MessageCenterView.isReadyDelete flag without playing the
        /// animation.
        /// </summary>
        private void _initItemPos()
        {
            if (MessageCenterView.isReadyDelete)
            {
                OnReadyDeleteMsgItem(false);
                return;
            }
            OnCancelDeleteMsgItem(false);
        }

        public MessageCenterMsgItemData GetItemData()
        {
            return this.m_msgItemData;
        }

        /// <summary>
        /// With bPlayAni false the clip is sampled at its last frame, so the row jumps straight to
        /// the final delete-mode pose; a missing Animation component or clip makes this a no-op.
        /// </summary>
        public void OnReadyDeleteMsgItem(bool bPlayAni = true)
        {
            AnimationClip clip = _getDeleteRelatedAniClip("ReadyDelete");
            if (null == clip)
            {
                return;
            }
            if (bPlayAni)
            {
                this.deleteAnimation.Play(clip.name);
            }
            else {
                clip.SampleAnimation(this.deleteAnimation.gameObject, clip.length);
            }
        }

        /// <summary>
        /// Same as OnReadyDeleteMsgItem, but with the clip that leaves delete mode.
        /// </summary>
        public void OnCancelDeleteMsgItem(bool bPlayAni = true)
        {
            AnimationClip clip = _getDeleteRelatedAniClip("CancleReadyDelete");
            if (null == clip)
            {
                return;
            }
            if (bPlayAni)
            {
                this.deleteAnimation.Play(clip.name);
            }
            else {
                clip.SampleAnimation(this.deleteAnimation.gameObject, clip.length);
            }
        }

        /// <summary>
        /// Stops any playing clip first, so the next Play or sample does not compete with an
        /// unfinished one. Returns null when the name is empty, the row has no Animation, or the
        /// clip is absent.
        /// </summary>
        private AnimationClip _getDeleteRelatedAniClip(string aniName)
        {
            if (string.IsNullOrEmpty(aniName) || null == deleteAnimation)
            {
                return null;
            }

            if (deleteAnimation.isPlaying)
            {
                deleteAnimation.Stop();
            }
            return deleteAnimation.GetClip(aniName);
        }

        /// <summary>
        /// Returns the clip length in seconds so a caller can wait for the removal animation; 0
        /// means no clip was found and nothing plays.
        /// </summary>
        public float PlayDeleteMsgAni()
        {
            AnimationClip clipDel = _getDeleteRelatedAniClip("DeleteMsg");
            if (null == clipDel)
            {
                return 0f;
            }
            deleteAnimation.Play(clipDel.name);
            return clipDel.length;
        }

        override public void SetItemData(object data)
        {
            if (data == null)
            {
                return;
            }

            _initItemPos();

            m_msgItemData = data as MessageCenterMsgItemData;

            if (null != m_textTitle)
            {
                m_textTitle.text = m_msgItemData._msgTitle;
            }

            if (null != m_textTime)
            {
                // A timestamp that fails to parse leaves time at 0, which is then formatted like
                // any other value.
                int time = 0;
                int.TryParse(m_msgItemData._msgTimestamp, out time);
                m_textTime.text = FormatUtil.FormatTimestampToYMD(time);
            }
            if (null != m_goNew)
            {
                // The new badge shows only while _msgStatus is "0".
                m_goNew.SetActive(m_msgItemData._msgStatus.Equals("0"));
            }

            if (null != m_imgSysIcon)
            {
                // An empty URL only logs; the image is not changed and keeps whatever it showed
                // before.
                if (!string.IsNullOrEmpty(m_msgItemData._iconUrl))
                {
                    LocalImageLoader.GetInstance().LoadImageTexture(m_imgSysIcon, m_msgItemData._iconUrl, EM_LocalLoaderType.ItemImg);
                }
                else
                {
                    Debug.LogError("MessageItemView.SetItemData,_iconUrl is null!");
                }
            }

            // The receive button needs _msgType "1" and any _msgStatus other than "3".
            bool bShowGetReward = m_msgItemData._msgType.Equals("1") && !m_msgItemData._msgStatus.Equals("3");
            if (null != m_btnReceiveReward)
            {
                m_btnReceiveReward.gameObject.SetActive(bShowGetReward);
            }

            _setContent();
        }

        /// <summary>
        /// Maps ids 1 to 6 to sprite names; any other id gives null.
        /// </summary>
        private string getSysIconName(int msgId)
        {
            switch (msgId)
            {
                case 1:
                    return "SysMsgWelcomeIcon";
                case 2:
                    return "SysMsgWarningIcon";
                case 3:
                    return "SysMsgSystemMsgIcon";
                case 4:
                    return "SysMsgUpdateIcon";
                case 5:
                    return "SysMsgStoreIcon";
                case 6:
                    return "SysMsgGiftBoxIcon";
                default:
                    break;
            }
            return null;
        }

        private void _setContent()
        {
            if (null == m_textContent)
            {
                return;
            }

            // Measuring the empty string gives the height of a single line in the current font and
            // size, whatever text was there before.
            m_textContent.text = "";
            m_descOneLineHeght = m_textContent.preferredHeight; // 获取单行高度
            m_textContent.text = m_msgItemData._msgContent;
            float contentHeight = m_textContent.preferredHeight;

            // 新内容增加的高度 - 默认显示两行
            m_textAddHeight = contentHeight - 2 * m_descOneLineHeght;
            // Example: one line of 20 and content 100 high give 60 extra. Text of one or two lines
            // would go negative and is clamped to 0, meaning there is nothing to spread.
            if (m_textAddHeight < 0)
            {
                m_textAddHeight = 0;
            }
            _showDetailContent();
        }

        /// <summary>
        /// aniTime 0, as passed from _setContent, applies the height change at once; OnClickDetails
        /// passes 0.2. m_bSpreadDetails must already hold the wanted state, because every height
        /// here is derived from it.
        /// </summary>
        private void _showDetailContent(float aniTime = 0)
        {
            if (null == m_descElem || null == rectRewardIcon
                || null == m_msgItemData
                || null == m_msgItemData._rewardInfo || null == m_msgItemData._rewardInfo)
            {
                return;
            }
            // The spread icon shows while folded and the fold icon while spread, so each one shows
            // what the next click will do.
            _changeSpreadState(!m_bSpreadDetails);

            bool bHasReward = m_msgItemData._msgType == "1" && m_msgItemData._rewardInfo.Count > 0;
            // The detail button appears only when there is hidden text or a reward to reveal.
            m_btnDetail.gameObject.SetActive(m_textAddHeight > 0 | bHasReward); // 默认显示两行
            var rewardHeight = 0f;
            if (bHasReward)
            {
                float rewardSpaceHeight = 10;
                // The reward strip's height is the template icon's height plus a 10-unit gap; with
                // an 80-high icon, rewardHeight is 90.
                rewardHeight = rectRewardIcon.sizeDelta.y + rewardSpaceHeight;
            }
            var ShowRewardIcon = bHasReward && m_bSpreadDetails;
            if (ShowRewardIcon)
            {
                ShowReward();
            }

            // Continuing the example, 60 + 90 gives an m_totalAddHeight of 150. OnClickDetails
            // reports this same value to the scroll view.
            m_totalAddHeight = m_textAddHeight + rewardHeight;

            // 收起时提前收回
            var targetHeight = m_bSpreadDetails ? 2 * m_descOneLineHeght + m_totalAddHeight : 2 * m_descOneLineHeght;
            // Spread, the target in the example is 2 × 20 + 150 = 190; folded, it is 40. On
            // folding, the reward strip is hidden before the tween starts.
            if (!m_bSpreadDetails)
            {
                _showRewardParentPoint(ShowRewardIcon);
                if (aniTime > 0 && bHasReward)
                {
                    // After a spread, the description sits at 100 (190 − 90) with the reward strip
                    // shown. Folding with a reward first sets it to 40 + 150 = 190, so the tween
                    // shrinks it from that full height down to 40.
                    m_descElem.preferredHeight = targetHeight + m_totalAddHeight;
                }
            }

            // 展示文本动画
            if (null != this.tweenChangeHeight)
            {
                // Kill(false) stops the old tween without running its OnComplete, so only one
                // tween at a time writes preferredHeight.
                this.tweenChangeHeight.Kill(false);
                this.tweenChangeHeight = null;
            }

            this.tweenChangeHeight = DOTween.To(() =>
            {
                return m_descElem.preferredHeight;
            }, x =>
            {
                m_descElem.preferredHeight = x;
            }, targetHeight, aniTime);
            tweenChangeHeight.OnComplete(() =>
              {
                // 张开时最后展示物品图标
                if (m_bSpreadDetails)
                  {
                      // Once spread, the description gives back rewardHeight (190 − 90 = 100 in
                      // the example) and then the reward strip is shown.
                      m_descElem.preferredHeight = targetHeight - rewardHeight;
                      _showRewardParentPoint(ShowRewardIcon);
                  }

                  this.tweenChangeHeight = null;
              });
        }

        public void OnClickDetails()
        {
            // Clicks during a running height tween are ignored, so the spread flag and the scroll
            // offsets cannot get out of step.
            if (null != this.tweenChangeHeight && this.tweenChangeHeight.IsActive())   // 动画还没播完
            {
                return;
            }

            SoundManager.Instance().PlayActionSound("CommonClickBtn");
            m_bSpreadDetails = !m_bSpreadDetails;
            float time = 0.2f;
            _showDetailContent(time);
            // The distance is negative when spreading. The object array matches the parameter
            // order of MessageCenterView.OnClickItemDetailBtn: row, distance, duration.
            float fMoveDistance = m_bSpreadDetails ? -m_totalAddHeight : m_totalAddHeight;
            dispatcher.Dispatch("ClickDetailBtn", new object[] { this, fMoveDistance, time });
            // The scroll view's content and this row's slot grow by m_totalAddHeight on spread and
            // shrink by the same amount on fold.
            SetDetailState(m_totalAddHeight);
            if (null != scrollView)
            {
                // Scroll items are disabled for the 0.2-second tween and re-enabled by a DOTween
                // sequence callback after the same interval.
                scrollView.EnableScrollItem(false);
                Sequence seq = DOTween.Sequence();
                seq.AppendInterval(time).AppendCallback(() =>
               {
                   scrollView.EnableScrollItem(true);

                   if (m_bSpreadDetails && null != scrollView)
                   {
                       // After spreading the last row, the list is scrolled to the bottom.
                       if (_itemIndex == scrollView.GetDataCount() - 1)
                       {
                           scrollView.ReachToBottom();
                       }
                   }
               });
            }
        }

        /// <summary>
        /// Only sets the flag; the icons and heights follow the next time _showDetailContent runs.
        /// </summary>
        public override void SetItemState(bool bSpread)
        {
            m_bSpreadDetails = bSpread;
        }

        private void ShowReward()
        {
            if (null == m_goRewardIconParent || null == m_msgItemData || null == m_msgItemData._rewardInfo)
            {
                return;
            }

            // 隐藏已复用的Btn
            for (int i = 0; i < m_arrBoxPools.Count; ++i)
            {
                m_arrBoxPools[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < m_msgItemData._rewardInfo.Count; ++i)
            {
                CommonRewardBox rewardBox = null;
                // An index past the end of the pool creates a new clone of the hidden template.
                // The clone is parented without keeping its world position, given a
                // CommonRewardBox, and added to the pool.
                if (i > m_arrBoxPools.Count - 1)
                {
                    GameObject goIcon = UnityEngine.Object.Instantiate(m_goRewardIcon);
                    goIcon.SetActive(true);
                    goIcon.transform.SetParent(m_goRewardIconParent.transform, false);
                    rewardBox = goIcon.AddComponent<CommonRewardBox>();
                    rewardBox.InitView();
                    m_arrBoxPools.Add(rewardBox);
                }
                else {
                    rewardBox = m_arrBoxPools[i];
                }
                rewardBox.gameObject.SetActive(true);
                rewardBox.Refresh(m_msgItemData._rewardInfo[i]);
            }
        }

        private void SetDetailState(float changeHeight = 0)
        {
            if (null != scrollView)
            {
                scrollView.ChangeContentSize(m_bSpreadDetails ? m_totalAddHeight : -m_totalAddHeight);
                scrollView.RefreshItemSize(_itemIndex, m_bSpreadDetails ? m_totalAddHeight : -m_totalAddHeight);
            }
        }

        private void _showRewardParentPoint(bool bShow)
        {
            if (null == m_goRewardIconParent)
            {
                return;
            }
            m_goRewardIconParent.SetActive(bShow);
        }

        public override void Reset()
        {
            // Restores the folded-state icons, hides the rewards and resets full opacity;
            // m_bSpreadDetails is left unchanged.
            _changeSpreadState(true);
            _showRewardParentPoint(false);
            if (null != group)
            {
                group.alpha = 1;
            }
        }

        private void _changeSpreadState(bool isSpread)
        {
            if (null == m_goSpread || null == m_goFold)
            {
                return;
            }

            m_goSpread.SetActive(isSpread);
            m_goFold.SetActive(!isSpread);
        }

        public void RefreshBtnEnble(bool isShow)
        {
            if (m_btnReceiveReward != null)
            {
                // Enables or disables the receive button without hiding it.
                m_btnReceiveReward.interactable = isShow;
            }
        }
    }

}
