/*
 * Runs the settings popup: it finds its widgets by child path, wires button listeners, and
 * refreshes the player's info and red dots each time it opens. _init has to run before FadeIn,
 * because FadeIn reads m_btnFeedback. Most buttons only dispatch named events. The sound switches
 * toggle SoundManager flags, and the screen-quality switch stores 1 (high) or 0 (low) as a float
 * in PlayerPrefs, then applies the new level after a delay. _showSwitch draws every switch by
 * turning its On/Off children on or off and moving its block. A quality change is blocked for
 * about 5.5 seconds afterwards: a 0.5-second wait plus a 5-second interval.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

using VELLAVO.Manager;
using VELLAVO.ApiModel;

using DG.Tweening;

namespace VELLAVO.Views
{
    public class SettingView : UIView
    {
        /// <summary>
        /// The order matters: _initView fills the fields that _initClickEvent and _initSwitch then
        /// read.
        /// </summary>
        internal void _init()
        {
            _popUpViewType = PopUpViewType.MiddleType;
            _initView();
            _initClickEvent();
            _initSwitch();
        }
        
        private void _initView()
        {
            m_btnClosePanel = GetChildUIButton("Panel/Image_BG/Button_Delete");

            m_imgHead = GetChildUIImage("Panel/LeftArea/Image_SelfInfo/Image_Head");
            m_textName = GetChildUIText("Panel/LeftArea/Image_SelfInfo/Info/Text_Name");
            m_goFbIcon = GetChildGameObject("Panel/LeftArea/Image_SelfInfo/Info/Image_FbIcon");
            m_btnSwitchAccount = GetChildUIButton("Panel/LeftArea/Button_SwitchAccount");
            
            m_btnFeedback = GetChildUIButton("Panel/RightArea/Button_Feedback");
            m_goFeedbackRedDot = GetChildGameObject("Panel/RightArea/Button_Feedback/Image_RedDot");
            m_btnExchange = GetChildUIButton("Panel/RightArea/Button_Exchange");
            m_btnFansPage = GetChildUIButton("Panel/RightArea/Button_FansPage");
            
            m_btnSoundEffectSwitch = GetChildUIButton("Panel/RightArea/SoundEffect/Button_Switch");
            m_btnBgSoundSwitch = GetChildUIButton("Panel/RightArea/BgSound/Button_Switch");
            m_btnScreenQuality = GetChildUIButton("Panel/RightArea/ScreenQuality/Button_Switch");
            m_btnHelp = GetChildUIButton("Panel/RightArea/Button_Help");
            m_btnVersionUpdate = GetChildUIButton("Panel/RightArea/Button_VersionUpdate");
            m_goVersionUpdateRedDot = GetChildGameObject("Panel/RightArea/Button_VersionUpdate/Image_RedDot");

            m_textCurVersion = GetChildUIText("Panel/RightArea/Button_VersionUpdate/Text_CurVersion");
        }

        private void _initClickEvent()
        {
            // Each listener is attached only if its child was found, so a missing widget just goes
            // unwired instead of throwing.
            if (null != m_btnClosePanel) {
                m_btnClosePanel.onClick.AddListener(() => {
                    this.FadeOut();
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow);
				});
			}

            // The event names are plain strings and have to match the names the receiving side
            // listens for exactly.
            if (null != m_btnSwitchAccount) {
                m_btnSwitchAccount.onClick.AddListener(() => {
                    dispatcher.Dispatch("ApplyOutCurrentScene");
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
				});
			}

            if (null != m_btnFeedback) {
                m_btnFeedback.onClick.AddListener(() => {
					dispatcher.Dispatch("ShowFeedbackView");
					SoundManager.Instance().PlayActionSound(SoundNames.CommonOpenPopWindow);
				});
			}

            if (null != m_btnExchange) {
                m_btnExchange.onClick.AddListener(() => {
                    dispatcher.Dispatch("ShowCDKeyView");
					SoundManager.Instance().PlayActionSound(SoundNames.CommonOpenPopWindow);
				});
			}

            if (null != m_btnFansPage) {
                m_btnFansPage.onClick.AddListener(() => {
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
					FBUtils.FBOpenFanPage();
                });
			}
            
            if (null != m_btnSoundEffectSwitch) {
                m_btnSoundEffectSwitch.onClick.AddListener(() => {
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
					// The current flag is read before SetSwitch flips it, and the button is then
					// drawn with the flipped value !bOpen.
					var bOpen = SoundManager.Instance()._actionSoundOpen;
                    SoundManager.Instance().SetSwitch(SettingSwitchKeys.GameActionEffect, !bOpen);
                    _showSwitch(m_btnSoundEffectSwitch, !bOpen);
				});
			}
            
            if (null != m_btnBgSoundSwitch) {
                m_btnBgSoundSwitch.onClick.AddListener(() => {
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
					var bOpen = SoundManager.Instance()._backgroundSoundOpen;
                    SoundManager.Instance().SetSwitch(SettingSwitchKeys.GameBgMusic, !bOpen);
					// Besides saving the switch, this opens or closes the background sound
					// directly, based on its state before the click.
					if (bOpen) {
						SoundManager.Instance().CloseBackgroundSound(false);
					} else {
						SoundManager.Instance().OpenBackgroundSound(false);
					}
                    _showSwitch(m_btnBgSoundSwitch, !bOpen);
				});
			}

			if (null != m_btnScreenQuality) {
				m_btnScreenQuality.onClick.AddListener(() => {
                    // Throttle: the first click clears bEnableSwitchQuality, and any later click
                    // shows a localized tip until waitTime sets the flag back.
                    if (!bEnableSwitchQuality) {
                        var tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("SwitchQualityFrequently");
                        dispatcher.Dispatch("ShowCommonTip", tipParamConfig);

                        return;
                    }

                    bEnableSwitchQuality = false;

                    // A missing key defaults to 1, so a fresh install counts as high quality. This
                    // code only ever stores 0 or 1, so the exact float == comparison holds.
                    var bHighLevel = PlayerPrefs.GetFloat(SettingSwitchKeys.ScreenQuality, 1) == 1;
                    
                    PlayerPrefs.SetFloat(SettingSwitchKeys.ScreenQuality, bHighLevel ? 0 : 1);

                    _showSwitch(m_btnScreenQuality, !bHighLevel);
                    SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);

                    // If the quality was high it switches to the low level, otherwise to the high
                    // level, and the constant is cast to the QualityLevel enum.
                    var level = (GameQualityManager.QualityLevel)(bHighLevel ? GameQualityManager.LOW_QUALITY_LEVEL : GameQualityManager.HIGHT_QUALITY_LEVEL);
                    StartCoroutine(waitTime(0.5f, level));
				});
			}

			if (null != m_btnHelp) {
                m_btnHelp.onClick.AddListener(() => {
					dispatcher.Dispatch("ShowHelpPopView");
					SoundManager.Instance().PlayActionSound(SoundNames.CommonOpenPopWindow);
				});
			}

            if (null != m_btnVersionUpdate) {
                m_btnVersionUpdate.onClick.AddListener(() => {
                    var count = UserInfoManager.Instance().GetVersionUpdateCount();
                    if (count > 0) {
                        SoundManager.Instance().PlayActionSound(SoundNames.CommonOpenPopWindow);
                        dispatcher.Dispatch("ShowVersionUpdateView");
                    } else {
                        SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
                        var paramConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        paramConfig.Content = LocalizationManager.Instance().GetLocalizationText("Setting_VersionIsNewest");
                        dispatcher.Dispatch("ShowCommonTip", paramConfig);
                    }
				});
			}
        }

        /// <summary>
        /// Waits the given seconds, then applies the quality level if the manager exists. It then
        /// starts a DOTween sequence that re-enables switching after m_switchQualityInterval
        /// seconds. With the 0.5-second call, the button is locked for about 5.5 seconds.
        /// </summary>
        private IEnumerator waitTime(float time, GameQualityManager.QualityLevel level)
        {
            yield return Yielders.GetWaitForSeconds(time);

            if (null != GameQualityManager.Instance()) {
                GameQualityManager.Instance().SetQuality(level);
            }

            DOTween.Sequence()
                .AppendInterval(m_switchQualityInterval)
                .AppendCallback(() => {
			        bEnableSwitchQuality = true;
                });
        }
        /// <summary>
        /// Lock length in seconds, passed to AppendInterval.
        /// </summary>
        const int m_switchQualityInterval = 5;
        bool bEnableSwitchQuality = true;

        public override void FadeIn()
        {
            base.FadeIn();
            // The panel is rebuilt on every open, so the name, avatar and red dots reflect the
            // latest UserInfoManager data.
            _initPanel();
            // Sends the feedback button's world position with the event. This throws if the button
            // was not found.
            dispatcher.Dispatch("SettingFeedBack", m_btnFeedback.transform.position);
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // The isNeedDestroy argument is ignored; false is always passed to the base.
            base.FadeOut(false);
            dispatcher.Dispatch("HidePopupGuideView", ENoviceGuideStage.SettingFeedbackStage);
        }

        private void _initPanel()
        {
            _showSelfInfo();

            // 红点数据
            var iCount = 0;
            // The feedback red dot is shown only when the count is above zero.
            iCount = UserInfoManager.Instance().GetFeedbackCount();
            var bShow = iCount > 0;
            ShowFeedBackRedDot(bShow);
            
            ShowVersionUpdataeRedDot();
        }

        private void _initSwitch()
        {
            var bOpen = VELLAVO.Manager.SoundManager.Instance()._backgroundSoundOpen;
            _showSwitch(m_btnBgSoundSwitch, bOpen);
            var bOpen2 = VELLAVO.Manager.SoundManager.Instance()._actionSoundOpen;
            _showSwitch(m_btnSoundEffectSwitch, bOpen2);
            var bOpen3 = PlayerPrefs.GetFloat(SettingSwitchKeys.ScreenQuality, 1) == 1;
            _showSwitch(m_btnScreenQuality, bOpen3);
        }

        /// <summary>
        /// Draws a switch state: "Off" is active when closed and "On" when open. A null button or
        /// missing child is skipped.
        /// </summary>
        private void _showSwitch(Button btn, bool bOpen)
        {
            if (null == btn) {
                return;
            }

            var offBg = btn.transform.Find("Off");
            if (null != offBg) {
                offBg.gameObject.SetActive(!bOpen);
            }

            var onBg = btn.transform.Find("On");
            if (null != onBg) {
                onBg.gameObject.SetActive(bOpen);
            }

            var block = btn.transform.Find("Image_Block");
            if (null != block && null != onBg && null != offBg) {
                // A zero-duration DOMove puts the block on the matching child's world position at
                // once. It moves only when Off, On and Image_Block all exist.
                block.DOMove(bOpen ? onBg.position : offBg.position, 0f);
            }
        }

        private void _showSelfInfo()
        {
            var baseInfo = UserInfoManager.Instance()._selfBaseInfo;
            // With no base info, nothing here is updated, including the Facebook icon.
            if (null == baseInfo) {
                return;
            }

			if (null != m_textName) {
				m_textName.text = baseInfo._name;
				m_textName.StringIntercept(120);
			}

            if (null != m_imgHead) {
                LocalImageLoader.GetInstance().LoadImageTexture(m_imgHead,
                                                                baseInfo._headUrl,
                                                                EM_LocalLoaderType.HeadImg,
                                                                delegate (Image img, bool ret) {
                    // Fallback when the head image fails to load: sex "0" gets the female default
                    // and any other non-empty value gets the male default. An empty sex leaves the
                    // image as it is.
                    if (!ret && !String.IsNullOrEmpty(baseInfo._sex)) {
                        if (baseInfo._sex.Equals("0")) {
                            img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_female");
                        } else {
                            img.sprite = AssetCacheManager.Instance().LoadSpriteWithCache("Head_default_male");
                        }
                    }
                });
            }

            ShowFbIcon();
        }

        private void _showSwitch()
        {
        }

        public void ShowFbIcon()
        {
            if (null == m_goFbIcon) {
                return;
            }

            // The icon is visible only when AccountManager reports a Facebook login.
            var bActive = AccountManager.Instance().IsFBLoginTpye();
            m_goFbIcon.SetActive(bActive);
        }

        public void ShowFeedBackRedDot(bool bShow)
        {
            if (null == m_goFeedbackRedDot) {
                return;
            }

            m_goFeedbackRedDot.SetActive(bShow);
        }

        public void ShowVersionUpdataeRedDot()
        {
            if (null == m_goVersionUpdateRedDot) {
                return;
            }

            // The red dot is updated before the version checks below, so it still refreshes when
            // the version text cannot be set.
            var bShow = UserInfoManager.Instance().GetVersionUpdateCount() > 0;
            m_goVersionUpdateRedDot.SetActive(bShow);

            var curVersion = Application.version;
            if (null == m_textCurVersion || String.IsNullOrEmpty(curVersion)) {
                return;
            }
            
            // Makes the version start with an upper-case "V". "1.2.3" becomes "V1.2.3". If the
            // first character is "v" or "V", Replace changes every occurrence of that character,
            // so "v1.0-dev" becomes "V1.0-deV".
            var target = "V";
			var firstChar = curVersion[0];
            if (firstChar.ToString().ToUpper().Equals(target)) {
                curVersion = curVersion.Replace(firstChar.ToString(), target);
            } else {
                curVersion = curVersion.Insert(0, target);
            }

            m_textCurVersion.text = curVersion;
        }

        private Button m_btnClosePanel;

        private Image m_imgHead;

        private Text m_textName;

        private GameObject m_goFbIcon;

        private Button m_btnSwitchAccount;

        private Button m_btnFeedback;

        private Button m_btnExchange;

        private Button m_btnFansPage;

        private Button m_btnSoundEffectSwitch;

        private Button m_btnBgSoundSwitch;

        private Button m_btnScreenQuality;

        private Button m_btnHelp;

        private Button m_btnVersionUpdate;

        private GameObject m_goFeedbackRedDot;

        private GameObject m_goVersionUpdateRedDot;

        private Text m_textCurVersion;

        /// <summary>
        /// The PlayerPrefs and SoundManager switch keys. ScreenQuality is read and written directly
        /// through PlayerPrefs; the other two are passed to SoundManager.SetSwitch.
        /// </summary>
        public static class SettingSwitchKeys
        {
            public const string GameBgMusic        = "GameBgMusic";

            public const string GameActionEffect   = "GameActionEffect";

            public const string ScreenQuality   = "ScreenQuality";
        }
    }
}
