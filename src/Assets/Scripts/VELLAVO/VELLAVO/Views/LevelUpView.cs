/*
 * Shows the level-up popup. ShowLevelUpAniamtion plays a sound, writes the new level into one of
 * two labels, shows the chip reward and its image, and schedules an automatic close. The popup
 * closes after the Animation clip length plus three seconds, or earlier through the close button.
 * Both routes go through FadeOut, which cancels any pending timer and dispatches RoomPopUpFadeOut
 * with RoomPopUpId.LevelUp.
 */
using System.Collections;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using VELLAVO.Manager;
using strange.extensions.dispatcher.api;

namespace VELLAVO.Views
{
	public class LevelUpView : UIView
    {
        /// <summary>
        /// Seconds added after the clip length before the popup closes itself.
        /// </summary>
        private const float waitTime = 3;

        private Text m_textlevelNum1;
        private Text m_textlevelNum2;
        private Image m_imgAward;
        private Text m_textAwardNum;
        private Button m_btnClose;

        Coroutine _animCoroutine;
        private Animation ani;
        #region UI框架方法
        public void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            m_textlevelNum1 = GetChildUIText("Panel/Titel/Text_Level1");
            m_textlevelNum2 = GetChildUIText("Panel/Titel/Text_Level2");
            m_imgAward = GetChildUIImage("Panel/Award/Image_Award");
            m_textAwardNum = GetChildUIText("Panel/Award/Text_Award");

            m_btnClose = GetChildUIButton("Panel/Button_Close");
            if (null != m_btnClose)
            {
                m_btnClose.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow",0,true);
                    FadeOut();
                });

            }
            // May be null; _waitforHideAnimation then waits only waitTime.
            ani = GetComponent<Animation>();
        }
        #endregion

        public void ShowLevelUpAniamtion(SelfLevelUp info)
        {
            SoundManager.Instance().PlayActionSound("Common_Upgrade",0,true);
            _showLevelNum(info._newLevel);
            _showReward(info);
            _delayHide();
        }

        private void _showReward(SelfLevelUp info)
        {
            if(info == null || (null == m_textAwardNum || null == m_imgAward))
            {
                return;
            }
            bool haveAward = false;
            // The reward count label is shown only for a positive reward; zero or a negative
            // reward hides it.
            haveAward = info._rewardNum > 0;
            m_textAwardNum.gameObject.SetActive(haveAward);
            if(haveAward)
            {
                m_textAwardNum.text = CommonRewardUtil.SplicingChip(info._rewardNum.ToString());
            }
            // An empty or null URL hides the reward image; otherwise the image is loaded from the
            // URL.
            if(string.IsNullOrEmpty(info._rewardUrl))
            {
                m_imgAward.gameObject.SetActive(false);
                return ;
            }
            LocalImageLoader.GetInstance().LoadImageTexture(m_imgAward, info._rewardUrl, EM_LocalLoaderType.ItemImg);
        }

        private void _showLevelNum(int num)
        {
            // An invalid level, a missing label or a missing font logs an error and leaves both
            // labels unchanged.
            if(num <= 0)
            {
                Debug.LogErrorFormat("LevelUpView:_showLevelNum,num {0} is invalid",num);
                return ;
            }
            if(null == m_textlevelNum1 || null == m_textlevelNum2)
            {
                Debug.LogError("LevelUpView:m_textlevelNum1 || m_textlevelNum2 is null!");
                return;
            }
            if(null == m_textlevelNum1.font || null == m_textlevelNum2.font)
            {
                Debug.LogError("LevelUpView:LevelNum,font is null!");
                return ;
            }
            bool unit = false;
            // Levels 1 to 9 use Text_Level1 and 10 or more use Text_Level2. Example: 7 shows "7"
            // in Text_Level1; 12 shows "12" in Text_Level2.
            unit = num < 10;
            m_textlevelNum1.gameObject.SetActive(unit);
            m_textlevelNum2.gameObject.SetActive(!unit);
            if(unit)
            {
                m_textlevelNum1.text = num.ToString();
                return ;
            }
            m_textlevelNum2.text = num.ToString();
        }

        private void _closeDelay()
        {
            if (null != _animCoroutine)
            {
                StopCoroutine(_animCoroutine);
                _animCoroutine = null;
            }
        }

        private void _delayHide()
        {
            _closeDelay();
            // The auto-close is scheduled only when the popup is active; otherwise it stays open
            // until closed.
            if (gameObject.activeInHierarchy)
            {
                _animCoroutine = StartCoroutine(_waitforHideAnimation());
            }
        }

        private IEnumerator _waitforHideAnimation()
        {
            float offsetTime = 0f;
            if(null != ani)
            {
                // Example: with a 1.5 s clip, the popup fades out 4.5 s after being shown.
                offsetTime = ani.clip.length;
            }
            yield return Yielders.GetWaitForSeconds(offsetTime + waitTime);
            _animCoroutine = null;
            FadeOut();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // Cancelling first means that a close-button FadeOut isn't followed by a second one
            // from the timer.
            _closeDelay();
            base.FadeOut(isNeedDestroy);
            dispatcher.Dispatch(ViewEvent.RoomPopUpFadeOut, RoomPopUpId.LevelUp);
        }
    }
}
