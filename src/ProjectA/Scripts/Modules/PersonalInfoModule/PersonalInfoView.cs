/*
 * Drives a personal-profile popup with three tabbed panels (info, avatar frames, records) and a
 * full-size avatar overlay. Init resolves child objects by path, attaches plugin components to
 * them and hands each the view's dispatcher, wires the click handlers, and then resets to the info
 * tab. Every public update method only forwards its data to the matching plugin and does nothing
 * while that plugin is null, so Init has to run first. Closing by button, Escape or HideView
 * dispatches "PersonalFadeOut" and resets the tab state, and the role plugin's ShowRole follows
 * both tab visibility and fade in/out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Manager;
using UnityEngine.UI;
using VELLAVO.Utils;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using VELLAVO.Common;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    /// <summary>
    /// The popup shows either the local player's data or another player's data, chosen by
    /// SetDetailInfoShowStatus, inside the same panel set.
    /// </summary>
    public class PersonalInfoView : UIView
    {
        /// <summary>
        /// All paths are relative to this view's transform; a renamed child is not an error, it
        /// just leaves the field null and the related calls are skipped.
        /// </summary>
        private const string C_PATH_INFO_OBJ = "Panel/RightBar/Data";
        private const string C_PATH_INFO_SELF = "Panel/RightBar/Data/Myself";
        private const string C_PATH_INFO_OTHER = "Panel/RightBar/Data/Other";
        private const string C_PATH_ROLE_OBJ = "Panel/RightBar/Role";
        private const string C_PATH_RECORD_OBJ = "Panel/RightBar/MilitaryExploits";
        /// <summary>
        /// The three toggles pair in order with the info, role and record panels; ResetShowState
        /// turns the first on and the other two off.
        /// </summary>
        private const string C_PATH_INFO_TOGGLE = "Panel/Left_Toggle/Toggle1";
        private const string C_PATH_ROLE_TOGGLE = "Panel/Left_Toggle/Toggle2";
        private const string C_PATH_RECORD_TOGGLE = "Panel/Left_Toggle/Toggle3";
        private const string C_PATH_CLOSE_BTN = "Panel/Button_Close";

        // 大头像背景透明按钮
        private const string C_PATH_BIG_HEAD_IMAGE_PARENT_OBJ = "Panel/BigPicture";
        // 大头像关闭按钮
        private const string C_PATH_BIG_HEAD_IMGAGE_CLOSE_BTN = "Panel/BigPicture/Button_Close";
        /// <summary>
        /// Image_Picture shows a supplied sprite, while Image_Default is shown in its place when
        /// ShowBigHeadImage gets no sprite.
        /// </summary>
        private const string C_PATH_BIG_HEAD_IMAGE = "Panel/BigPicture/Image_Picture";
        private const string C_PATH_BIG_HEAD_DEFAULT_IMAGE = "Panel/BigPicture/Image_Default";

        /// <summary>
        /// Panel roots for the three tabs; the tab handlers and ResetShowState keep exactly one of
        /// them active.
        /// </summary>
        private GameObject v_InfoDetailsObj;
        private GameObject v_RoleDetailsObj;
        private GameObject v_RecordDetailsObj;

        /// <summary>
        /// These plugins are added as components at runtime in Init rather than read from the
        /// prefab, and each gets the dispatcher before its own Init runs.
        /// </summary>
        private SelfInfoDetailsPlugin v_SelfInfoPlugin;          // 个人信息面板插件
        private OtherInfoDetailsPlugin v_OtherInfoPlugin;        // 他人信息面板插件
        private RoleInfoDetailsPlugin v_RoleDetailPlugin;        // 头像框插件
        private RecordDetailsPlugin v_RecordDetailPlugin;        // 战绩信息插件

        private Toggle v_InfoToggle;                             // 信息tab
        private Toggle v_RoleToggle;                             // 头像框tab
        private Toggle V_RecordToggle;                           // 战绩tab
        private Button v_CloseBtn;                               // 关闭按钮

        // 大头像图片面板对象
        private GameObject v_BigHeadImgObj;

        // 大头像背景按钮
        private Button v_BigHeadBgBtn;
        // 大头像关闭按钮
        private Button v_BigHeadCloseBtn;
        // 大头像图片
        private Image v_BigHeadImg;
        /// <summary>
        /// Authored size of the big picture, captured once in InitBigHeadImage; it stays zero if
        /// the image is not found, and then ShowBigHeadImage never writes it back.
        /// </summary>
        private Vector2 v_BigImgSizeDelta = Vector2.zero;

        // 默认头像图片
        private GameObject v_DefaultHeadImg;

        /// <summary>
        /// Re-shows the role only when the role panel is the active tab, so fading back in does not
        /// show it behind the info or record panel.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();

            if (v_RoleDetailsObj != null && v_RoleDetailPlugin != null)
            {
                if (v_RoleDetailsObj.activeInHierarchy)
                {
                    v_RoleDetailPlugin.ShowRole(true);
                }
            }
        }

        /// <summary>
        /// Hides the role on every fade-out, whichever tab is open.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);

            if (v_RoleDetailPlugin != null)
            {
                v_RoleDetailPlugin.ShowRole(false);
            }
        }

        /// <summary>
        /// Escape is layered: with the overlay open, the first press only closes the overlay and
        /// returns, with no dispatch and no close; the next press closes the popup.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            if (v_BigHeadImgObj != null && v_BigHeadImgObj.activeInHierarchy)
            {
                v_BigHeadImgObj.SetActive(false);
                return;
            }

            // Dispatched before the base close, matching the order in HideView.
            dispatcher.Dispatch("PersonalFadeOut");

            base.OnPressEscape(bPlayClosePopWindowAudio);
            // Runs after closing so that the next opening starts on the info tab with the info
            // toggle on.
            ResetShowState();
        }

        /// <summary>
        /// Each lookup and plugin creation is guarded by a null check, so a repeated call does not
        /// attach a second plugin component to the same object.
        /// </summary>
        public void Init()
        {
            _popUpViewType = PopUpViewType.MiddleType;

            // 个人信息面板
            if (null == v_InfoDetailsObj)
            {
                v_InfoDetailsObj = GetChildGameObject(C_PATH_INFO_OBJ);
            }
            // Both the self and other plugins sit under the Data panel; SetDetailInfoShowStatus
            // decides which one is visible.
            if (null == v_SelfInfoPlugin)
            {
                GameObject self = GetChildGameObject(C_PATH_INFO_SELF);
                if (self != null)
                {
                    v_SelfInfoPlugin = self.AddComponent<SelfInfoDetailsPlugin>();
                    v_SelfInfoPlugin.v_Dispatcher = dispatcher;
                    v_SelfInfoPlugin.Init();
                }
            }
            if (null == v_OtherInfoPlugin)
            {
                GameObject other = GetChildGameObject(C_PATH_INFO_OTHER);
                if (other != null)
                {
                    v_OtherInfoPlugin = other.AddComponent<OtherInfoDetailsPlugin>();
                    v_OtherInfoPlugin.v_Dispatcher = dispatcher;
                    v_OtherInfoPlugin.Init();
                }
            }

            // 头像框面板
            if (null == v_RoleDetailsObj)
            {
                // The role plugin is only created in the branch that finds this object, so if the
                // path is missing both fields stay null and every role call is skipped.
                v_RoleDetailsObj = GetChildGameObject(C_PATH_ROLE_OBJ);
                if (v_RoleDetailsObj != null)
                {
                    v_RoleDetailPlugin = v_RoleDetailsObj.AddComponent<RoleInfoDetailsPlugin>();
                    v_RoleDetailPlugin.v_Dispatcher = dispatcher;
                    v_RoleDetailPlugin.Init();
                }
            }

            // 战绩面板
            if (null == v_RecordDetailsObj)
            {
                v_RecordDetailsObj = GetChildGameObject(C_PATH_RECORD_OBJ);
                if (v_RecordDetailsObj != null)
                {
                    v_RecordDetailPlugin = v_RecordDetailsObj.AddComponent<RecordDetailsPlugin>();
                    v_RecordDetailPlugin.v_Dispatcher = dispatcher;
                    v_RecordDetailPlugin.Init();
                }
            }

            if (null == v_InfoToggle)
            {
                v_InfoToggle = GetChildUIToggle(C_PATH_INFO_TOGGLE);
            }
            if (null == v_RoleToggle)
            {
                v_RoleToggle = GetChildUIToggle(C_PATH_ROLE_TOGGLE);
            }
            if (null == V_RecordToggle)
            {
                V_RecordToggle = GetChildUIToggle(C_PATH_RECORD_TOGGLE);
            }
            if (null == v_CloseBtn)
            {
                v_CloseBtn = GetChildUIButton(C_PATH_CLOSE_BTN);
            }

            // InitBigHeadImage must come before initClickEvent, because InitBigHeadClickEvent
            // reads the overlay button fields it fills; ResetShowState comes last, once panels and
            // toggles are known.
            InitBigHeadImage();
            initClickEvent();
            ResetShowState();
        }

        /// <summary>
        /// Same dispatch and reset as the Escape path, but it fades out with isNeedDestroy false
        /// and does not check the overlay first.
        /// </summary>
        public void HideView()
        {
            dispatcher.Dispatch("PersonalFadeOut");

            FadeOut(false);
            ResetShowState();
        }

        //修改头像本地展示
        public void ChangeHeadLocalImage(Texture2D texture)
        {
            // Before Init, or if the Myself object was not found, the new texture is silently
            // dropped.
            if (v_SelfInfoPlugin != null)
            {
                v_SelfInfoPlugin.ChangeHeadLocalImage(texture);
            }
        }

        //修改头像系统展示
        public void ChangeHeadSystemImage(string imageName)
        {
            if (v_SelfInfoPlugin != null)
            {
                v_SelfInfoPlugin.ChangeHeadSysImage(imageName);
            }
        }

        // 准备配置面板信息
        public void PrepareUpdateUserInfo(PersonalShowFromInfo from)
        {
            // Only the other-player plugin receives this data; the self plugin has no counterpart
            // call here.
            if (v_OtherInfoPlugin != null)
            {
                v_OtherInfoPlugin.PrepareUpdateUserInfo(from);
            }
        }

        // 更新个人信息
        public void UpdateSelfUserInfo(UserBaseInfo baseInfo, bool isHall)
        {
            if (v_SelfInfoPlugin != null)
            {
                v_SelfInfoPlugin.RefreshBaseInfo(baseInfo, isHall);
            }
        }

        // 更新他人信息
        public void UpdateOtherUserInfo(OtherBaseInfo baseInfo, bool isHall)
        {
            if (v_OtherInfoPlugin != null)
            {
                v_OtherInfoPlugin.RefreshBaseInfo(baseInfo, isHall);
            }
        }

        /// 设置个人信息基本信息面板的状态
        /// <param name="isSelf">是否是自己的信息面板</param>
        /// <param name="isHall">是否在大厅</param>
        public void SetDetailInfoShowStatus(bool isSelf, bool isHall)
        {
            // Visibility is only switched when both plugins exist; isSelf true shows Myself and
            // hides Other, and both receive the same isHall flag.
            if (v_SelfInfoPlugin != null && v_OtherInfoPlugin != null)
            {
                v_SelfInfoPlugin.gameObject.SetActive(isSelf);
                v_OtherInfoPlugin.gameObject.SetActive(!isSelf);

                v_SelfInfoPlugin.SetScenceShowStatus(isHall);
                v_OtherInfoPlugin.SetScenceShowStatus(isHall);
            }

            if (v_RecordDetailPlugin != null)
            {
                // Each call also resets the record refusal display to (false, false), so a refusal
                // shown for an earlier player does not carry over.
                v_RecordDetailPlugin.SetRefuseRecordStatus(false, false);
            }
        }

        // 更新玩法信息
        public void RefreshPlayGameInfo(UserGameInfo info, bool isSelf)
        {
            // A null info is ignored, and isSelf picks the target plugin whichever detail panel is
            // currently visible.
            if (info == null)
            {
                return;
            }
            if (isSelf)
            {
                if (v_SelfInfoPlugin != null)
                {
                    v_SelfInfoPlugin.RefreshPlayGameInfo(info);
                }
            }
            else
            {
                if (v_OtherInfoPlugin != null)
                {
                    v_OtherInfoPlugin.RefreshPlayGameInfo(info);
                }
            }
        }

        // 设置角色头像框信息
        public void UpdateRoleDetailInfo(List<PersonalRoleDetailInfo> pInfoList)
        {
            // A null list is dropped here, while UpdateRecordDetailInfo passes its list to the
            // record plugin unchecked.
            if (pInfoList == null)
            {
                return;
            }
            if (v_RoleDetailPlugin != null)
            {
                v_RoleDetailPlugin.UpdateRolePageInfo(pInfoList);
            }
        }

        // 设置战绩信息
        public void UpdateRecordDetailInfo(List<PersonalGameRecordInfo> pInfoList)
        {
            if (v_RecordDetailPlugin != null)
            {
                v_RecordDetailPlugin.UpdateRecordPageInfo(pInfoList);
            }
        }

        //设置道具价格
        public void SetPropCostStatus(PropCostInfo info)
        {
            if (v_OtherInfoPlugin != null)
            {
                v_OtherInfoPlugin.SetPropCostStatus(info);
            }
        }

        //设置添加好友按钮显示状态
        public void SetAddFriendBtnStatus(bool status)
        {
            if (v_OtherInfoPlugin != null)
            {
                v_OtherInfoPlugin.SetAddFriendBtnStatus(status);
            }
        }

        //设置战绩拒绝显示状态
        public void SetRefuseRecordStatus(bool isSelf, bool status)
        {
            if (v_RecordDetailPlugin != null)
            {
                v_RecordDetailPlugin.SetRefuseRecordStatus(isSelf, status);
            }
        }

        //设置大头像图片显示状态
        public void SetBigHeadImage(bool isShow, Sprite sp = null)
        {
            // A null sp shows the default image instead of the picture; see ShowBigHeadImage.
            ShowBigHeadImage(isShow, sp);
        }

        /// <summary>
        /// Tabs react to EventTriggerListener clicks rather than Toggle value changes; the handlers
        /// set panel visibility directly and do not read isOn.
        /// </summary>
        private void initClickEvent()
        {
            if (v_InfoToggle != null)
            {
                EventTriggerListener.Get(v_InfoToggle.gameObject).onClick = OnInfoTabClick;
            }
            if (v_RoleToggle != null)
            {
                EventTriggerListener.Get(v_RoleToggle.gameObject).onClick = OnRoleTabClick;
            }
            if (V_RecordToggle != null)
            {
                EventTriggerListener.Get(V_RecordToggle.gameObject).onClick = OnRecordTabClick;
            }
            if (v_CloseBtn != null)
            {
                v_CloseBtn.onClick.AddListener(OnCloseBtnClick);
            }

            InitBigHeadClickEvent();
        }

        private void OnInfoTabClick(GameObject go)
        {
            // Each tab handler plays the switch sound and then sets all three panels explicitly,
            // relying on Init having found them.
            SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", 0f, true);
            v_InfoDetailsObj.SetActive(true);
            v_RoleDetailsObj.SetActive(false);
            if (v_RoleDetailPlugin != null)
            {
                v_RoleDetailPlugin.ShowRole(false);
            }
            v_RecordDetailsObj.SetActive(false);
        }

        /// <summary>
        /// The only tab handler that calls ShowRole(true); the other two turn the role off when
        /// leaving this tab.
        /// </summary>
        private void OnRoleTabClick(GameObject go)
        {
            SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", 0f, true);
            v_InfoDetailsObj.SetActive(false);
            v_RoleDetailsObj.SetActive(true);
            if (v_RoleDetailPlugin != null)
            {
                v_RoleDetailPlugin.ShowRole(true);
            }
            v_RecordDetailsObj.SetActive(false);
        }

        private void OnRecordTabClick(GameObject go)
        {
            SoundManager.Instance().PlayActionSound("Common_SwitchTabBtn", 0f, true);
            v_InfoDetailsObj.SetActive(false);
            v_RoleDetailsObj.SetActive(false);
            if (v_RoleDetailPlugin != null)
            {
                v_RoleDetailPlugin.ShowRole(false);
            }
            v_RecordDetailsObj.SetActive(true);
        }

        private void OnCloseBtnClick()
        {
            // Plays the click sound, then runs the same close path that callers reach through
            // HideView.
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
            HideView();
        }

        /// <summary>
        /// Both the overlay background and its close button hide the overlay, but only the close
        /// button plays a click sound.
        /// </summary>
        private void InitBigHeadClickEvent()
        {
            if (v_BigHeadCloseBtn != null)
            {
                v_BigHeadCloseBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
                    ShowBigHeadImage(false, null);
                });
            }
            if (v_BigHeadBgBtn != null)
            {
                v_BigHeadBgBtn.onClick.AddListener(() =>
                {
                    ShowBigHeadImage(false, null);
                });
            }
        }

        /// <summary>
        /// The background button is the Button on the overlay root itself, so a tap anywhere on the
        /// overlay outside other controls closes it.
        /// </summary>
        private void InitBigHeadImage()
        {
            if (null == v_BigHeadImgObj)
            {
                Transform obj = transform.Find(C_PATH_BIG_HEAD_IMAGE_PARENT_OBJ);
                if (obj != null)
                {
                    v_BigHeadImgObj = obj.gameObject;
                    v_BigHeadBgBtn = obj.gameObject.GetComponent<Button>();
                }
            }
            if (null == v_BigHeadCloseBtn)
            {
                Transform obj = transform.Find(C_PATH_BIG_HEAD_IMGAGE_CLOSE_BTN);
                if (obj != null)
                {
                    v_BigHeadCloseBtn = obj.gameObject.GetComponent<Button>();
                }
            }
            if (null == v_BigHeadImg)
            {
                Transform obj = transform.Find(C_PATH_BIG_HEAD_IMAGE);
                if (obj != null)
                {
                    v_BigHeadImg = obj.gameObject.GetComponent<Image>();
                    if (v_BigHeadImg != null)
                    {
                        // Recorded before any sprite is assigned, so the value is the layout's own
                        // size.
                        v_BigImgSizeDelta = v_BigHeadImg.rectTransform.sizeDelta;
                    }
                }
            }
            if (null == v_DefaultHeadImg)
            {
                Transform obj = transform.Find(C_PATH_BIG_HEAD_DEFAULT_IMAGE);
                if (obj != null)
                {
                    v_DefaultHeadImg = obj.gameObject;
                }
            }
        }

        // 展示大头像
        private void ShowBigHeadImage(bool bShow, Sprite sprite = null)
        {
            // The overlay is toggled even when its image parts are missing; in that case the error
            // is logged afterwards and no image state is changed.
            if (v_BigHeadImgObj != null)
            {
                v_BigHeadImgObj.SetActive(bShow);
            }

            if (null == v_BigHeadImg || null == v_DefaultHeadImg)
            {
                Debug.LogError("ShowBigHeadImage v_BigHeadImg || v_DefaultHeadImg is null");
                return;
            }

            // Example: with sprite null, Image_Default is shown and the picture hidden; with a
            // sprite, the picture is shown, reset to the captured size, given the sprite and
            // passed to ImageHelper.AdaptImageSize.
            if (bShow)
            {
                bool bSpriteValid = (null != sprite);
                v_DefaultHeadImg.SetActive(!bSpriteValid);
                v_BigHeadImg.gameObject.SetActive(bSpriteValid);
                if (bSpriteValid)
                {
                    // A zero captured size means the capture never ran, so the current size is
                    // kept.
                    if (!v_BigImgSizeDelta.Equals(Vector2.zero))
                    {
                        v_BigHeadImg.rectTransform.sizeDelta = v_BigImgSizeDelta;
                    }
                    v_BigHeadImg.sprite = sprite;
                    ImageHelper.AdaptImageSize(v_BigHeadImg);
                }
            }
            else
            {
                // Hiding only clears the sprite; which of the default and the picture is active is
                // left unchanged and is set again on the next show.
                v_BigHeadImg.sprite = null;
            }
        }

        /// <summary>
        /// Each group is reset only when all three of its members were found, so a partial
        /// hierarchy leaves that group untouched.
        /// </summary>
        private void ResetShowState()
        {
            if (v_InfoDetailsObj != null && v_RoleDetailsObj != null && v_RecordDetailsObj != null)
            {
                v_InfoDetailsObj.SetActive(true);
                v_RoleDetailsObj.SetActive(false);
                v_RecordDetailsObj.SetActive(false);
            }
            if (v_InfoToggle != null && v_RoleToggle != null && V_RecordToggle != null)
            {
                v_InfoToggle.isOn = true;
                v_RoleToggle.isOn = false;
                V_RecordToggle.isOn = false;
            }
            if (v_SelfInfoPlugin != null)
            {
                // Calls SetHeadSelectVisible(false) on the self plugin on every reset, after Init
                // and on each close.
                v_SelfInfoPlugin.SetHeadSelectVisible(false);
            }
        }
    }
}
