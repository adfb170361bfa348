/*
 * Drives a popup that shows a row of daily sign-in rewards, a featured role and a claim button.
 * _init reads child objects by fixed paths into per-slot AwardUI records and wires up the button.
 * SetData stores a RegistRewardInfo, and RefreshView, run from FadeIn, writes it into those
 * records by index. The claim button does not grant anything itself: it passes the stored info on
 * through a "RequestGetAward" event. A coroutine then moves a today-marker effect onto the current
 * day's slot once the enter animation has had time to play, and SetData must run before FadeIn for
 * anything to be filled in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using VELLAVO.Manager;
using DG.Tweening;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    public class RegistAwardView : UIView
    {
        /// <summary>
        /// UI组件
        /// </summary>
        public GameObject goAwardList = null;
        public GameObject m_goEffect_Today = null;


        /// <summary>
        /// 变量
        /// </summary>
        public RegistRewardInfo m_info = null;

        /// <summary>
        /// One entry per child of Panel/AwardList, in child order; entry i is paired with
        /// m_info.m_awardInfoList[i] in RefreshView.
        /// </summary>
        public List<AwardUI> m_awardUiList = new List<AwardUI>();
        /// <summary>
        /// UI基础组件
        /// </summary>
        public Button m_btnGetAward = null;
        public GameObject m_goImgNoReward = null;

        public Image m_imgRole = null;
        public Text m_textRoleName = null;
        public Text m_textRoleDesc = null;

        /// <summary>
        /// 动画组件
        /// </summary>
        private Animation aniOpen;

        /// <summary>
        /// Reused while scanning the slots; because AwardUI is a struct, each Add stores a copy, so
        /// later SetValue calls do not change entries already in the list.
        /// </summary>
        private AwardUI m_awardUi;

        /// <summary>
        /// Must run before FadeIn, since it fills the references and list that RefreshView reads.
        /// Exceptions are logged, not rethrown, so a failure part-way leaves the view only partly
        /// set up.
        /// </summary>
        internal void _init()
        {
            try
            {
                _initView();
                _initClickEvent();

                this._popUpViewType = UIView.PopUpViewType.MiddleType;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public override void FadeIn()
        {
            try
            {
                base.FadeIn();
                // Refreshes on every open so the popup reflects whatever info SetData last stored.
                RefreshView();
                dispatcher.Dispatch("ShowLobbyGuideView", true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            try
            {
                base.FadeOut();

                dispatcher.Dispatch("SaveGuideState");
                dispatcher.Dispatch("HidePopupGuideView", ENoviceGuideStage.SignStage);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Empty override: the base Escape handling is not run, so Escape does not close this
        /// popup.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            
        }

        public void SetData(RegistRewardInfo info)
        {
            m_info = info;
        }

        /// <summary>
        /// UI组件的初始化
        /// </summary>
        private void _initView()
        {
            m_btnGetAward = GetChildUIButton("Panel/GetReward/Button_GetAward");
            m_goImgNoReward = GetChildGameObject("Panel/GetReward/Image_NoReward");

            
            m_imgRole = GetChildUIImage("Panel/Role/Image_Role");
            m_textRoleName = GetChildUIText("Panel/Role/Tip/Text_Name");
            m_textRoleDesc = GetChildUIText("Panel/Role/Tip/Text_Desc");

            m_goEffect_Today = GetChildGameObject("Panel/Effect_Today");
            // Kept hidden at start; ShowEffectToday turns it on only after placing it on today's
            // slot.
            _showEfTodayObj(false);

            goAwardList = GetChildGameObject("Panel/AwardList");
            if (null != goAwardList)
            {
                // Children are visited in hierarchy order, and that order fixes which day each
                // slot represents.
                foreach (Transform goItem in goAwardList.transform)
                {
                    //图片
                    Transform tranformImgAward = goItem.Find("Image_Award");
                    if(null == tranformImgAward)
                    {
                        // A slot missing Image_Award, Text_Desc or AlreadyReceived ends the whole
                        // scan, so that slot and every later one are left out of m_awardUiList.
                        return;
                    }
                    Image imgAward = tranformImgAward.GetComponent<Image>();
                    //描述
                    Transform transformDesc = goItem.Find("Text_Desc");
                    if (null == transformDesc)
                    {
                        return;
                    }
                    Text textDesc = transformDesc.GetComponent<Text>();
                    //已领取
                    Transform transformAlreadyReceived = goItem.Find("AlreadyReceived");
                    if (null == transformAlreadyReceived)
                    {
                        return;
                    }
                    
                    //有效期
                    Text textValidTime = null;
                    // Valid time and Light are optional; null is stored when they are absent, and
                    // RefreshView checks for null before using them.
                    Transform transValidTimeObj = goItem.Find("Text_ValidTime");
                    if (null != transValidTimeObj)
                    {
                        textValidTime = transValidTimeObj.GetComponent<Text>();
                    }

                    Transform transRoldLight = goItem.Find("Light");
                    GameObject goRolelight = null;
                    if (null != transRoldLight)
                    {
                        goRolelight = transRoldLight.gameObject;
                    }
                    m_awardUi.SetValue(imgAward, textDesc,textValidTime,goRolelight, transformAlreadyReceived.gameObject);
                    m_awardUiList.Add(m_awardUi);
                }
            }
            aniOpen = this.GetComponent<Animation>();
        }

        /// <summary>
        /// 绑定点击响应事件
        /// </summary>
        private void _initClickEvent()
        {
            if (null != m_btnGetAward)
                m_btnGetAward.onClick.AddListener(
                    () =>
                    {
                        try
                        {
                            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);


                            // Without data there is nothing to claim, so the popup closes instead
                            // of sending a request.
                            if(null == m_info)
                            {
                                Debug.LogError("[RegistAwardView] | [m_btnGetAward] clicked failed. m_info is null");
                                FadeOut();
                                return;
                            }

                            // The claim itself is handled by whoever listens for this event; this
                            // view only forwards the info.
                            dispatcher.Dispatch("RequestGetAward", m_info);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                            FadeOut();
                        }
                    });
        }

        /// <summary>
        /// 设置“领取”启用状态 bEnable=是否启用
        /// </summary>
        /// <param name="bEnable"></param>
        public void EnableGetAwardBtnClickEvent(bool bEnable)
        {
            // Both references are needed, otherwise nothing changes. Disabling the Button
            // component stops clicks while the no-reward image is shown in its place.
            if(null == m_btnGetAward || null == m_goImgNoReward)
            {
                return;
            }
            m_btnGetAward.enabled = bEnable;
            m_goImgNoReward.SetActive(!bEnable);
        }

        /// <summary>
        /// 刷新View
        /// </summary>
        public void RefreshView()
        {
            // Returns early when SetData has not supplied info or an award list.
            if(null == m_info || null == m_info.m_awardInfoList || null == m_awardUiList || m_info.m_awardInfoList.Count!= m_info.m_awardInfoList.Count)
            {
                return;
            }

            // Every refresh turns claiming back on, so code that wants it off must call
            // EnableGetAwardBtnClickEvent(false) after refreshing.
            EnableGetAwardBtnClickEvent(true);

            ShowBigRole();

            for (int i = 0; i < m_info.m_awardInfoList.Count; ++i)
            {
                CommonRewardInfo commonRewardInfoTemp = m_info.m_awardInfoList[i];
                // Rewards beyond the number of slots are skipped.
                if (i < m_awardUiList.Count)
                {
                    AwardUI awardUi = m_awardUiList[i];
                    // A null reward, or a slot without image or text, stops the refresh at that
                    // slot; later slots keep their old content and the today effect is not
                    // started.
                    if (null == commonRewardInfoTemp || null == awardUi.imgAward || null == awardUi.textDesc)
                    {
                        return;
                    }
                    if(null != awardUi.goAlreadyReceived)
                    {
                        // awardToday is 1-based. With awardToday = 3, slots 0 and 1 show
                        // AlreadyReceived and hide Light, while slot 2 and later show Light.
                        bool bShowReceived = i < (m_info.awardToday - 1);
                        awardUi.goAlreadyReceived.SetActive(bShowReceived);
                        if(null != awardUi.goRoleLight)
                        {
                            awardUi.goRoleLight.SetActive(!bShowReceived);
                        }
                    }
                    awardUi.textDesc.text = commonRewardInfoTemp.m_desc;

                    if(null != awardUi.textValidTime)
                    {
                        string strValidTime = "";
                        // The time list is used only if it covers every reward; otherwise the
                        // label is left blank.
                        if (null != m_info.m_validTimeList && m_info.m_validTimeList.Count >= m_info.m_awardInfoList.Count)
                        {
                            strValidTime = m_info.m_validTimeList[i];
                        }
                        // "0" means no expiry and is shown as the localized forever text.
                        if (strValidTime.Equals("0"))
                        {
                            awardUi.textValidTime.text = LocalizationManager.Instance().GetLocalizationText("RewardProperty_Forever");
                        }
                        else
                        {
                            awardUi.textValidTime.text = strValidTime;
                        }
                        
                    }

                    // The icon is hidden until the loader reports success, so a failed or pending
                    // load shows no icon.
                    awardUi.imgAward.gameObject.SetActive(false);
                    if (!String.IsNullOrEmpty(commonRewardInfoTemp.m_url))
                    {
                        LocalImageLoader.GetInstance().LoadImageTexture(awardUi.imgAward, commonRewardInfoTemp.m_url
                                                                        , EM_LocalLoaderType.ItemImg, (Image img, bool ret) =>
                                                                        {
                                                                            if (ret && null != img)
                                                                            {
                                                                                img.gameObject.SetActive(true);
                                                                            }
                                                                        });
                    }
                    else
                    {
                        Debug.LogError("RegistAwardView.RefreshView,_iconUrl is null!");
                    }
                }
            }
            // The effect needs a slot for today, so awardToday must be between 1 and the slot
            // count (for example 1 to 5 with five slots).
            if(m_info.awardToday > m_awardUiList.Count || m_info.awardToday < 1)
            {
                return;
            }
            StartCoroutine(ShowEffectToday());
        }
        /// <summary>
        /// 显示今天的领取特效
        /// </summary>
        private IEnumerator ShowEffectToday()
        {
            // Waits for the length of the Common_Enter clip, or zero if there is no such clip, so
            // the effect appears after the open animation.
            var introClip = aniOpen.GetClip("Common_Enter");
            _showEfTodayObj(false);
            var waitTime = null == introClip ? 0f : introClip.length;
            yield return Yielders.GetWaitForSeconds(waitTime);
            Debug.LogFormat("RegistAwardView.ShowEffectToday,waitTime:{0}",waitTime);
            // Moves the effect under the parent of today's slot image (index awardToday - 1) and
            // resets its local transform, so it sits centred there at unit scale.
            m_goEffect_Today.transform.SetParent(m_awardUiList[m_info.awardToday-1].imgAward.transform.parent);
            m_goEffect_Today.transform.localEulerAngles = Vector3.zero;
            m_goEffect_Today.transform.localPosition = Vector3.zero;
            m_goEffect_Today.transform.localScale = Vector3.one;
            _showEfTodayObj(true);
        }
        private void _showEfTodayObj(bool bShow)
        {
            if(null == m_goEffect_Today)
            {
                return;
            }
            m_goEffect_Today.SetActive(bShow);
            // Children are switched as well, because SetActive on the parent does not change the
            // children's own active flags.
            foreach(Transform childObjTransform in m_goEffect_Today.transform)
            {
                if(null == childObjTransform)
                {
                    continue;
                }
                childObjTransform.gameObject.SetActive(bShow);
            }
        }

        /// <summary>
        /// Fills in the role name and description, then loads the role image; the image stays
        /// hidden until loading succeeds. Returns without change if info or any role widget is
        /// missing.
        /// </summary>
        public void ShowBigRole()
        {
            if (null == m_info || null == m_imgRole  || null == m_textRoleDesc || null == m_textRoleName)
            {
                return;
            }
            m_textRoleDesc.text = m_info.role_desc;
            m_textRoleName.text = m_info.role_name;
            m_imgRole.gameObject.SetActive(false);
            if (!String.IsNullOrEmpty(m_info.image_url))
            {
                LocalImageLoader.GetInstance().LoadImageTexture(m_imgRole, m_info.image_url
                                                                , EM_LocalLoaderType.ItemImg, (Image img, bool ret) =>
                                                                {
                                                                    if (ret && null != img)
                                                                    {
                                                                        img.gameObject.SetActive(true);
                                                                    }
                                                                });
            }
            else
            {
                Debug.LogError("RegistAwardView.RefreshView,_iconUrl is null!");
            }
        }
    }

    /// <summary>
    /// Widgets for one reward slot; textValidTime and goRoleLight may be null when the slot has no
    /// such child.
    /// </summary>
    public struct AwardUI
    {
        public Image imgAward;
        public Text textDesc;

        public Text textValidTime;
        public GameObject goRoleLight;
        public GameObject goAlreadyReceived;

        public void SetValue(Image imgAward, Text textDesc, Text textValidTime, GameObject goRoleLight, GameObject goAlreadyReceived)
        {
            this.imgAward = imgAward;
            this.textDesc = textDesc;
            this.textValidTime = textValidTime;
            this.goRoleLight = goRoleLight;
            this.goAlreadyReceived = goAlreadyReceived;
        }
    }
}
