/*
 * Shows how many online rewards remain and the countdown to the next one. The claim button is
 * enabled only when at least one reward remains and the countdown has reached zero. FadeIn takes
 * the countdown _outTime from LoginAwardModel; after that, ticks from LoginAwardTimerManager and
 * the two server responses keep it current, and each change calls Refresh to redraw. Listeners are
 * added in FadeIn and removed in FadeOut, so a hidden view receives no updates.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    // 在线奖励弹窗：剩余次数和倒计时，倒计时结束后领取筹码(HallFrameMediator请求get_login_reward)
    public class LoginAwardView : UIView
    {
        private bool _inited = false;
        private Text _leftCountText;
        private Text _timeText;
        private Text _rewardText;
        private Button _getButton;
        private int _outTime = 0;

        /// <summary>
        /// Finds the child widgets and hooks up the buttons on the first FadeIn only. Later calls
        /// return at once, so listeners are never added twice.
        /// </summary>
        private void _init()
        {
            if (_inited)
            {
                return;
            }
            _inited = true;
            _leftCountText = GetChildUIText("Panel/Text_LeftCount");
            _timeText = GetChildUIText("Panel/Text_Time");
            _rewardText = GetChildUIText("Panel/Text_Reward");
            _getButton = GetChildUIButton("Panel/Button_Get");
            _getButton.onClick.AddListener(OnClickGetAward);
            GetChildUIButton("Panel/Button_Close").onClick.AddListener(() =>
            {
                OnPressEscape();
            });
        }

        public override void FadeIn()
        {
            _init();
            base.FadeIn();
            UpdateListener(true);
            _rewardText.text = "";
            LoginAwardInfo info = LoginAwardModel.Instance.GetLoginAwardInfo;
            _outTime = info != null ? info.OutTime : 0;
            Refresh();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            UpdateListener(false);
            base.FadeOut(isNeedDestroy);
        }

        private void UpdateListener(bool toAdd)
        {
            if (dispatcher != null)
            {
                dispatcher.UpdateListener(toAdd, LoginAwardEvent.RespLoginAwardInfo, OnRespLoginAwardInfo);
                dispatcher.UpdateListener(toAdd, LoginAwardEvent.RespGetLoginAward, OnRespGetLoginAward);
            }
            if (LoginAwardTimerManager.Instance != null)
            {
                LoginAwardTimerManager.Instance.UpdateListener(toAdd, OnTimerHandle, OnTimerFinished);
            }
        }

        /// <summary>
        /// Example: with 2 rewards left and 30 seconds to go, the view shows 30 seconds and a
        /// disabled button. Once the timer finishes and _outTime becomes 0, the button is enabled.
        /// A negative _outTime is shown as 0.
        /// </summary>
        private void Refresh()
        {
            LoginAwardInfo info = LoginAwardModel.Instance.GetLoginAwardInfo;
            int leftCount = info != null ? info.LeftCount : 0;
            _leftCountText.text = leftCount.ToString();
            _timeText.text = LoginAwardUtil.FomatTimeOfSeconds(_outTime < 0 ? 0 : _outTime);
            _getButton.interactable = leftCount > 0 && _outTime <= 0;
        }

        private void OnClickGetAward()
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn");
            // Disabled at once to block a second request; the Refresh after the response decides
            // whether it becomes clickable again.
            _getButton.interactable = false;
            dispatcher.Dispatch(LoginAwardEvent.RequestGetLoginAward);
        }

        private void OnTimerHandle(int outTime)
        {
            _outTime = outTime;
            Refresh();
        }

        private void OnTimerFinished()
        {
            _outTime = 0;
            Refresh();
        }

        private void OnRespLoginAwardInfo(IEvent evt)
        {
            LoginAwardInfo info = evt.data as LoginAwardInfo;
            if (info != null)
            {
                _outTime = info.OutTime;
            }
            Refresh();
        }

        private void OnRespGetLoginAward(IEvent evt)
        {
            GetLoginAward award = evt.data as GetLoginAward;
            if (award != null)
            {
                // The reward amount stays on screen until the next FadeIn clears it.
                _rewardText.text = award.ChipCount.GetFormatSize();
                _outTime = award.OutTime;
            }
            Refresh();
        }
    }
}
