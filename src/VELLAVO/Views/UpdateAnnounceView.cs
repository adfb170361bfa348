/*
 * Shows an update notice: Init finds the title, prompt, detail and toggle elements and wires the
 * buttons, then RefreshUpdateMsg fills them from a VersionInfo for a forced or optional update.
 * The OK button opens the app store page only for Google Play updates. Closing the view dispatches
 * ShowLoginBtn for a forced update and CancleUpdateGoOnGame otherwise. The toggle adds or removes
 * the newest version in a short list kept as JSON in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using System.Collections.Generic;
using VELLAVO.Utils;
using DG.Tweening;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    /// <summary>
    /// 新版本更新公告
    /// </summary>
    public class UpdateAnnounceView : UIView
    {
        private Text _updateTitle;
        private Text _updateForm;
        private Text _updateContent;
        private Toggle _updateToggle;
        private Animation anim;

        private VersionInfo _versionInfo;
        /// <summary>
        /// Recorded by RefreshUpdateMsg; FadeOut reads it to pick which event to dispatch.
        /// </summary>
        private bool _isFocedUpdate;

        internal void Init()
        {
            // MiddleType is the popup type for which PopWindow shows its background mask.
            this._popUpViewType = PopUpViewType.MiddleType;
            this.anim = GetComponent<Animation>();

            _updateTitle = GetChildUIText("Panel/Text_Title");
            _updateForm = GetChildUIText("Panel/Scroll View/Viewport/Content/Text_ Form/Content/Text1");
            _updateContent = GetChildUIText("Panel/Scroll View/Viewport/Content/Text_Content/Content/Text1");
            _updateToggle = GetChildUIToggle("Panel/Toggle");

            // The toggle starts unchecked and hidden.
            if (_updateToggle != null)
            {
                _updateToggle.isOn = false;
                _updateToggle.gameObject.SetActive(false);
            }

            InitClick();
        }


        private void InitClick()
        {
           
            //是否忽略此次版本
            _updateToggle.onValueChanged.AddListener((isOn) =>
            {
                // Checking the toggle saves the newest version to the stored list and unchecking
                // removes it.
                if (isOn)
                {
                    RefreshLocalVersion(true);
                }
                else
                {
                    RefreshLocalVersion(false);
                }
            });
            //确定,跳转到应用商店
            GetChildUIButton("Panel/Buttons/Button_Ok").onClick.AddListener(delegate
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                // Any other update type leaves the view open, with only the click sound played.
                if (_versionInfo != null && _versionInfo.m_versionUpdateType == VersionInfo.VersionUpdateType.GOOGLE_PLAY)
                {
                    VersionUpdateHelper.GoToAppStoreMainPage();
                }
            }); 
            //取消,关闭公告
            GetChildUIButton("Panel/Buttons/Button_Cancel").onClick.AddListener(delegate
            {
                SoundManager.Instance().PlayActionSound("CommonClickBtn");
                this.FadeOut();
            });
        }

        /// <summary>
        /// 刷新此UI表现
        /// </summary>
        /// <param name="isForcedUpdate"></param>
        /// <param name="versionInfo"></param>
        public void RefreshUpdateMsg(bool isForcedUpdate, VersionInfo versionInfo)
        {
            // A null VersionInfo is logged and leaves the previous text and forced flag unchanged.
            if (versionInfo == null)
            {
                Debug.LogError("UpdateAnnounceView::RefreshUpdateMsg is error,versionInfo is null");
                return;
            }
            _isFocedUpdate = isForcedUpdate;
            _versionInfo = versionInfo;
            if (isForcedUpdate && _updateToggle != null && _updateToggle.gameObject.activeSelf)
            {
                _updateToggle.gameObject.SetActive(false);
            }

            //设置标题
            if (_updateTitle != null) {
                // The localized title is a format string whose {0} receives m_newestVersion.
                _updateTitle.text = String.Format(LocalizationManager.Instance().GetLocalizationText("UpdateAccounceTitle"), versionInfo.m_newestVersion); 
            }

            // Forced updates join the Google prompt and the forced prompt with a comma inside a
            // rich-text color tag; optional ones show the Google prompt alone.
            string form = isForcedUpdate ? string.Format("<color=#DA3800FF>{0},{1}</color>", LocalizationManager.Instance().GetLocalizationText("GoogleUpdatePrompt"),
                                                                                             LocalizationManager.Instance().GetLocalizationText("ForcedUpdatePrompt")) :
                                           LocalizationManager.Instance().GetLocalizationText("GoogleUpdatePrompt");
            if (_updateForm != null) {
                _updateForm.text = form;
            }
            if (_updateContent != null) {
                _updateContent.text = versionInfo.m_detailDesc;
            }
        }

        public override void FadeIn() {
            base.FadeIn();
            if (anim != null)
                anim.Play("Common_Enter");
        }

        public override void FadeOut(bool isNeedDestroy = false) {

            if (anim != null)
                anim.Play("Common_Out");

            // The close event is dispatched on every FadeOut, whether it comes from the Cancel
            // button or from other callers.
            base.FadeOut(isNeedDestroy);
            if (_isFocedUpdate)
            {
                dispatcher.Dispatch("ShowLoginBtn");
            }
            else
            {
                dispatcher.Dispatch("CancleUpdateGoOnGame");
            }
        }

        /** 刷新本地持久化的账号版本 */
        private void RefreshLocalVersion(bool isSave)
        {
            if (_versionInfo == null)
                return;

            // The stored list is trimmed before changing: if it holds more than three entries,
            // only the oldest is removed. Example: [v1, v2, v3, v4] loses v1, then saving v5 gives
            // [v2, v3, v4, v5].
            string jsonStr = PlayerPrefs.GetString("LatstedVersion2");
            List<string> versionList = new List<string>();
            if (!string.IsNullOrEmpty(jsonStr))
            {
                versionList = FormatUtil.DeserializeJsonInfo(jsonStr);
                if (versionList.Count > 3)
                {
                    versionList.RemoveAt(0);
                }
            }
            if (isSave)
            {
                versionList.Add(_versionInfo.m_newestVersion);
            }
            else
            {
                // Remove deletes only the first match, so a version added twice needs two
                // removals.
                if (versionList.Contains(_versionInfo.m_newestVersion))
                {
                    versionList.Remove(_versionInfo.m_newestVersion);
                }
            }

            // The whole list is written back under the same key even when nothing was added or
            // removed, so the trim above persists.
            string versionJson = MiniJSON.Json.Serialize(versionList);
            PlayerPrefs.SetString("LatstedVersion2", versionJson);
        }
    }
}
