/*
 * Shows a popup with the newest version number, its description and an update button, using the
 * VersionInfo held by AccountManager. Awake finds the widgets by child path and wires the close,
 * cancel and update buttons. FadeIn reloads the data every time the popup opens. The update button
 * opens the app store page only when the update type is GOOGLE_PLAY; for any other type a click
 * only plays the sound.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using VELLAVO.Common;
using VELLAVO.Manager;
using VELLAVO.ApiModel;

using DG.Tweening;

namespace VELLAVO.Views
{
    public class VersionUpdateView : UIView
    {
        protected override void Awake()
        {
            base.Awake();
            _popUpViewType = PopUpViewType.MiddleType;
            _initView();
            _initClickEvent();
        }

        private void _initView()
        {
            m_textNewestVersion = GetChildUIText("Panel/NewestVersion/Text_Value");
            m_textDetailDesc = GetChildUIText("Panel/ScrollView/Viewport/Content/Text");
            m_btnClosePanel = GetChildUIButton("Panel/Image_BG/Button_Delete");
            m_btnCancleBtn = GetChildUIButton("Panel/Button_Cancle");
            m_btnUpdateBtn = GetChildUIButton("Panel/Button_Update");
            // The button text is looked up only when the update button exists, so
            // m_textRigthBtnDesc stays null otherwise.
            if (null != m_btnUpdateBtn) {
                m_textRigthBtnDesc = GetChildUIText("Panel/Button_Update/Text");
            }
        }

        private void _initClickEvent()
        {
			if (null != m_btnClosePanel) {
				m_btnClosePanel.onClick.AddListener(() => {
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow);
                    FadeOut();
				});
			}

			if (null != m_btnCancleBtn) {
                m_btnCancleBtn.onClick.AddListener(() => {
					SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow);
                    FadeOut();
				});
			}

			if (null != m_btnUpdateBtn) {
                m_btnUpdateBtn.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
                    // info is set in _initData; a click before any FadeIn has loaded it would read
                    // a null info.
                    if (VersionInfo.VersionUpdateType.GOOGLE_PLAY == info.m_versionUpdateType) {
					    VersionUpdateHelper.GoToAppStoreMainPage();
                    }
				});
			}
        }

        public override void FadeIn()
        {
            base.FadeIn();
            _initData();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // The argument is ignored; false is always passed to the base.
            base.FadeOut(false);
        }

        private void _initData()
        {
            // If AccountManager.Instance() returns null, info keeps the value from the previous
            // opening.
            if (null != AccountManager.Instance()) {
                info = AccountManager.Instance().m_versionInfo;
            }

            if (null == info) {
                return;
            }

			if (null != m_textNewestVersion) {
                var version = info.m_newestVersion;
                // Adds the same "V" prefix as the settings view. A null or empty version is
                // assigned unchanged.
                if (!String.IsNullOrEmpty(version)) {
                    var target = "V";
                    var firstChar = version[0];
                    if (firstChar.ToString().ToUpper().Equals(target)) {
                        version = version.Replace(firstChar.ToString(), target);
                    } else {
                        version = version.Insert(0, target);
                    }

                }
				m_textNewestVersion.text = version;
			}

			if (null !=m_textDetailDesc) {
				m_textDetailDesc.text = info.m_detailDesc;
			}

			if (null != m_textRigthBtnDesc) {
                if (VersionInfo.VersionUpdateType.GOOGLE_PLAY == info.m_versionUpdateType) {
                    m_textRigthBtnDesc.text = "Google Play";
                } else {
				    // A fixed Thai label used for every non-Google update type. It is not passed
				    // through LocalizationManager.
				    m_textRigthBtnDesc.text = "อัพเดทในเกม";
                }
			}
        }

        /// <summary>
        /// These public fields are overwritten in Awake by the child lookups, so any references set
        /// in the Inspector are replaced, with null if a path is not found.
        /// </summary>
        public Text m_textNewestVersion;

        public Text m_textDetailDesc;

        public Text m_textRigthBtnDesc;

        public Button m_btnClosePanel;

        public Button m_btnCancleBtn;

        public Button m_btnUpdateBtn;

        private VersionInfo info;
    }
}
