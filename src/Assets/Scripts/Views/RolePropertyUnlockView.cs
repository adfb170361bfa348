/*
 * Drives a popup that lets the player unlock either a role or one of a role's skins. A caller sets
 * the mode and ids with SeRoleAndSkinInfo, then FadeIn calls RefreshView. RefreshView shows the
 * role or skin panel, reads the group or skin config from RoleManager, fills in the name, level,
 * stars, skill tabs and price, and builds a 3D model that is shown through a render texture. The
 * unlock button checks the player's chips or diamonds against the price, may ask for confirmation
 * or send the player to the shop, and finally dispatches an unlock request event. Init must run
 * once before any refresh so that the UI references and click handlers exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using strange.extensions.command.impl;
using VELLAVO;
using VELLAVO.Role;
using VELLAVO.Utils;
using DG.Tweening;

namespace VELLAVO.Views
{
    /// <summary>
    /// Fields are resolved by child path in InitView. Several update methods return early when
    /// their target is missing, so a renamed prefab node leaves that part of the popup unchanged
    /// rather than failing.
    /// </summary>
    public class RolePropertyUnlockView : UIView
    {
        #region 常量定义
        /// <summary>
        /// Sprite name for the skill icon background, filled with the group's current star count,
        /// so 3 stars loads "level-3".
        /// </summary>
        const string C_Format_Skill_Icon = "level-{0}";
        /// <summary>
        /// Prefix for benefit values, so a benefit of 3 renders as "+3". Values at or below zero
        /// are shown as empty text instead of using this format.
        /// </summary>
        const string C_ADD_FORMAT = "+{0}";
        /// <summary>
        /// Suffix for base ratios, so 12.5 renders as "12.5%".
        /// </summary>
        const string C_Format_Percent = "{0}%";

        /// <summary>
        /// Title objects swapped by ShowUnlockRolePanel, so only the title that matches the current
        /// mode is active.
        /// </summary>
        const string C_PATH_ROLE_TITLE = "Panel/Image_BG/Image_Title_Role";
        const string C_PATH_SKIN_TITLE = "Panel/Image_BG/Image_Title_Skin";


        #endregion



        #region UI控件定义
        /// <summary>
        /// Children of the HighlightStars node in hierarchy order; the first cur_star of them are
        /// lit. Stays null if the node is missing, and then star updates are skipped.
        /// </summary>
        GameObject[] m_ObjHighlightStars;

        Text m_TextRoleName;
        Text m_TextLevel;
        Text m_TextExp;
        Text m_TextSkillName;
        Text m_TextSkillDesc;
        Text m_TextDescBaseRatio;
        Text m_TextDescBaseBenefit;
        Text m_TextDescExtraRatio;
        Text m_TextDescExtraBenefit;
        Image m_ImgSkillIcon;
        Image m_ImgSkillIconBg;
        /// <summary>
        /// Its click handler runs the price checks and ends in RequestUnlock, either directly or
        /// after a confirmation window.
        /// </summary>
        Button m_BtnUnlock;
        Text m_TextUnlockBtn;
        GameObject m_roleTitle;
        GameObject m_skinTitle;

        GameObject m_goLevelPanel;
        GameObject m_goOneSkill;
        Text m_textSkillName;
        GameObject m_goTab;
        Image m_imgSmallIconSkill1;
        Image m_imgSmallIconBgSkill1;
        Image m_imgBigIconSkill1;
        Image m_imgBigIconBgSkill1;
        Image m_imgSmallIconSkill2;
        Image m_imgSmallIconBgSkill2;
        Image m_imgBigIconSkill2;
        Image m_imgBigIconBgSkill2;
        Text m_textHightSkill1;
        Text m_textNormalSkill1;
        Text m_textHightSkill2;
        Text m_textNormalSkill2;
        GameObject m_goNotMaxLevel;
        Text m_NotMaxSkillDesc;
        Text m_NotMaxTextDescProbability_BaseRatio;
        Text m_NotMaxTextDescProbability_BenefitRatio;
        Text m_NotMaxTextDescEffect_BaseRatio;
        Text m_NotMaxTextDescEffect_BenefitRatio;
        Button m_NotMaxProbablityTipBtn;
        Button m_NotMaxEffectTipBtn;
        GameObject m_RootProbablityTips_NotMax;
        GameObject m_RootEffectTips_NotMax;
        GameObject m_goMaxLevel;
        Text m_MaxSkillDesc;
        Text m_MaxTextDescProbability_BaseRatio;
        Text m_MaxTextDescEffect_BaseRatio;
        Button m_MaxProbablityTipBtn;
        Button m_MaxEffectTipBtn;
        GameObject m_RootProbablityTips_Max;
        GameObject m_RootEffectTips_Max;
        /// <summary>
        /// Full-panel background button that closes every open skill tip.
        /// </summary>
        Button m_BtnCloseTip;
        Button m_btnSkill1;
        Button m_btnSkill2;
        /// <summary>
        /// Tab control attached to this object in _initSkillTabBtnClickEvent; it owns tab selection
        /// and reports changes to _selectTabCallback.
        /// </summary>
        BaseTabControl m_tabs;
        /// <summary>
        /// Skill tab buttons in the fixed order Skill1, Skill2, so tab index 0 and 1 match
        /// positions 0 and 1. A missing button is skipped, which leaves fewer tabs.
        /// </summary>
        List<GameObject> m_goListTabs;
        /// <summary>
        /// Highlight/normal child pairs kept parallel to m_goListTabs, one per tab at the same
        /// index. _selectTabCallback does nothing if the two counts differ.
        /// </summary>
        List<SelectBtnStateChangeObj> m_listSelectBtnStateChangeObj;

        //换皮肤页面
        GameObject m_goSkinPanel;
        Text m_textSkinName;
        /// <summary>
        /// Skin preview image; it is hidden while its picture loads and shown only after a
        /// successful load.
        /// </summary>
        Image m_ImgRole;
        RawImage m_rawImgModel;

        Button m_btnClose;
        Text m_textUnlock;
        Image m_imgChipIcon;
        Image m_imgDiamondIcon;
        Text m_textCurrencyNum;

        /// <summary>
        /// Scene node under which one model holder per role/skin is created. It is found by
        /// absolute scene path rather than under this view, and it is shown and hidden together
        /// with the popup.
        /// </summary>
        GameObject m_goParentRole;
        RoleView m_RoleView;
        Transform m_tfRoleModel;
        /// <summary>
        /// Camera whose target texture is set to the shared render texture, so the model appears in
        /// m_rawImgModel.
        /// </summary>
        Camera m_cameraPopup;

        /// <summary>
        /// Every model holder this view has shown, so the previous model can be hidden before a new
        /// one is activated.
        /// </summary>
        List<GameObject> m_ListRoleObjs = new List<GameObject>();
        /// <summary>
        /// Scale applied to any role whose sex is not female; female roles use unit scale.
        /// </summary>
        Vector3 MaleRoleScale = new Vector3(0.98f, 0.98f, 0.98f);

        #endregion
        #region 类型定义
        /// <summary>
        /// Selects which panel RefreshView builds and which request event RequestUnlock dispatches.
        /// </summary>
        public enum RolePropertyUnlockType
        {
            Role = 0,
            Skin
        }
        #endregion

        #region 变量

        /// <summary>
        /// Empty until SeRoleAndSkinInfo is called. An empty role id makes _updateRoleModel log an
        /// error and build no model.
        /// </summary>
        string m_RoleId = "";
        string m_SkinId = "";

        /// <summary>
        /// Configs cached by the last RefreshView. The unlock click handler reads them, so the
        /// price it checks is the one last displayed.
        /// </summary>
        OneSkinCfgApi m_oneSkinCfg;
        GetOneRoleGroupCfgApi m_oneGroupCfg;
        RolePropertyUnlockType m_UnlockType;

        #endregion
        #region 接口
        /// <summary>
        /// Refreshes on every show, so SeRoleAndSkinInfo must be called before FadeIn for new ids
        /// to take effect.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            RefreshView();
        }
        /// <summary>
        /// Passes false to the base whatever argument is given. It then closes any open skill tip
        /// and hides the model node and its raw image, so neither stays visible after the popup
        /// closes.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(false);
            HideAllTips();
            _showHallModel(false);
        }
        /// <summary>
        /// One-time setup. InitView must run before InitClickEvent, because the handlers and the
        /// tab control need the buttons and the tab list that InitView finds.
        /// </summary>
        internal void Init()
        {
            InitView();
            InitClickEvent();
        }
        void InitComponent()
        {
        }
        /// <summary>
        /// Only stores the mode and ids; nothing is redrawn until RefreshView runs, usually through
        /// FadeIn.
        /// </summary>
        public void SeRoleAndSkinInfo(RolePropertyUnlockType type, string roleId, string skinId)
        {
            m_UnlockType = type;
            m_RoleId = roleId;
            m_SkinId = skinId;
        }
        /// <summary>
        /// In role mode the group config comes from RoleManager's selected group id, not from
        /// m_RoleId; m_RoleId only picks the name and the model. In skin mode the config is looked
        /// up by role id and skin id. In both modes the model node is shown at the end.
        /// </summary>
        public void RefreshView()
        {
            bool isShowRolePanel = (m_UnlockType == RolePropertyUnlockType.Role);
            ShowUnlockRolePanel(isShowRolePanel);
            if (isShowRolePanel)
            {
                m_oneGroupCfg = RoleManager.GetInstance().GetOneRoleGroupInfo(RoleManager.GetInstance().SelectedGroupID);
                _updateRoleName();
                _updateLevelInfo();
                UpdateStarLvlInfo();
                _updateSkillInfo();
                _updateUnlockRoleBtnInfo();
                // No skin id is passed here, so in role mode the holder name ends with an empty
                // skin part.
                _updateRoleModel(m_RoleId);
            }
            else
            {
                m_oneSkinCfg = RoleManager.GetInstance().GetOneSkinCfg(m_RoleId, m_SkinId);
                _updateUnlockSkinBtnInfo();
                _updateRoleModel(m_RoleId, m_SkinId);
                _updateSkinInfo();
            }
            _showHallModel(true);
        }
        #endregion

        #region 界面初始化
        /// <summary>
        /// Hides the price text when bShow is false. Only chip amounts go through
        /// FormatUtil.GetFormatSize; other currencies show the raw string. The default currency is
        /// Chip, so callers that omit the type get the chip formatting path.
        /// </summary>
        void _updateCurrencyNum(bool bShow, string num = "", EM_CurrencyType currencyType = EM_CurrencyType.Chip)
        {
            if (null == m_textCurrencyNum)
            {
                return;
            }
            m_textCurrencyNum.gameObject.SetActive(bShow);
            if (bShow)
            {
                if(currencyType == EM_CurrencyType.Chip)
                {
                    num = FormatUtil.GetFormatSize(num);
                }                
                m_textCurrencyNum.text = num;
            }
        }


        /// <summary>
        /// Needs both panels to exist; otherwise nothing changes, including the titles.
        /// </summary>
        void ShowUnlockRolePanel(bool bShow)
        {
            if (null == m_goLevelPanel || null == m_goSkinPanel) { return; }

            m_goLevelPanel.SetActive(bShow);
            m_goSkinPanel.SetActive(!bShow);
            m_roleTitle.SetActive(bShow);
            m_skinTitle.SetActive(!bShow);
        }

        void InitView()
        {
            m_roleTitle = GetChildGameObject(C_PATH_ROLE_TITLE);
            m_skinTitle = GetChildGameObject(C_PATH_SKIN_TITLE);
            m_goLevelPanel = GetChildGameObject("Panel/LevelPanel");
            m_TextRoleName = GetChildUIText("Panel/LevelPanel/Text_Name");

            m_goSkinPanel = GetChildGameObject("Panel/SkinPanel");
            m_ImgRole = GetChildUIImage("Panel/SkinPanel/Image_Role");
            m_textSkinName = GetChildUIText("Panel/SkinPanel/Text_SkinName");

            m_rawImgModel = GetChildUIRawImage("Panel/RawImage_Model");
            m_btnClose = GetChildUIButton("Panel/Button_Close");

            // The star array is sized from the child count, so adding or removing stars in the
            // prefab needs no code change.
            var trStars = GetChildGameObject("Panel/LevelPanel/Star/HighlightStars");
            if (null != trStars)
            {
                m_ObjHighlightStars = new GameObject[trStars.transform.childCount];
                for (int i = 0; i < trStars.transform.childCount; i++)
                {
                    m_ObjHighlightStars[i] = trStars.transform.GetChild(i).gameObject;
                }
            }
            m_TextLevel = GetChildUIText("Panel/LevelPanel/Text_Level");

            m_imgSmallIconBgSkill1 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1/Image_Normal/Image_Icon");
            m_imgSmallIconSkill1 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1/Image_Normal/Image_Icon/Image");
            m_imgBigIconBgSkill1 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1/Image_Highlight/Image_Icon");
            m_imgBigIconSkill1 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1/Image_Highlight/Image_Icon/Image");
            m_imgSmallIconBgSkill2 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2/Image_Normal/Image_Icon");
            m_imgSmallIconSkill2 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2/Image_Normal/Image_Icon/Image");
            m_imgBigIconBgSkill2 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2/Image_Highlight/Image_Icon");
            m_imgBigIconSkill2 = GetChildUIImage("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2/Image_Highlight/Image_Icon/Image");
            m_textHightSkill1 = GetChildUIText("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1/Image_Highlight/Text_Highlight");
            m_textNormalSkill1 = GetChildUIText("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1/Image_Normal/Text_Normal");
            m_textHightSkill2 = GetChildUIText("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2/Image_Highlight/Text_Highlight");
            m_textNormalSkill2 = GetChildUIText("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2/Image_Normal/Text_Normal");

            m_goNotMaxLevel = GetChildGameObject("Panel/LevelPanel/Skill_Info/NotMaxLevel");
            m_NotMaxSkillDesc = GetChildUIText("Panel/LevelPanel/Skill_Info/NotMaxLevel/Text_describe");
            m_NotMaxTextDescProbability_BaseRatio = GetChildUIText("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_probability/Number/Text_2");
            m_NotMaxTextDescProbability_BenefitRatio = GetChildUIText("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_probability/Number/Text_3");
            m_NotMaxTextDescEffect_BaseRatio = GetChildUIText("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_result/Number/Text_2");
            m_NotMaxTextDescEffect_BenefitRatio = GetChildUIText("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_result/Number/Text_3");
            // These null checks make the tip lookups happen only on the first InitView call. The
            // lookups around them run again on every call.
            if (m_NotMaxProbablityTipBtn == null)
            {
                m_NotMaxProbablityTipBtn = GetChildUIButton("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_probability/Button_Tip");
            }
            if (m_NotMaxEffectTipBtn == null)
            {
                m_NotMaxEffectTipBtn = GetChildUIButton("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_result/Button_Tip");
            }
            if (m_MaxProbablityTipBtn == null)
            {
                m_MaxProbablityTipBtn = GetChildUIButton("Panel/LevelPanel/Skill_Info/MaxLevel/Skill_probability/Button_Tip");
            }
            if (m_MaxEffectTipBtn == null)
            {
                m_MaxEffectTipBtn = GetChildUIButton("Panel/LevelPanel/Skill_Info/MaxLevel/Skill_result/Button_Tip");
            }
            if (m_RootProbablityTips_NotMax == null)
            {
                m_RootProbablityTips_NotMax = GetChildGameObject("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_probability/Button_Tip/Image_Tip");
            }
            if (m_RootEffectTips_NotMax == null)
            {
                m_RootEffectTips_NotMax = GetChildGameObject("Panel/LevelPanel/Skill_Info/NotMaxLevel/Skill_result/Button_Tip/Image_Tip");
            }
            if (m_RootProbablityTips_Max == null)
            {
                m_RootProbablityTips_Max = GetChildGameObject("Panel/LevelPanel/Skill_Info/MaxLevel/Skill_probability/Button_Tip/Image_Tip");
            }
            if (m_RootEffectTips_Max == null)
            {
                m_RootEffectTips_Max = GetChildGameObject("Panel/LevelPanel/Skill_Info/MaxLevel/Skill_result/Button_Tip/Image_Tip");
            }

            if (m_BtnCloseTip == null)
            {
                m_BtnCloseTip = GetChildUIButton("Panel/Image_CloseBG");
            }


            m_goMaxLevel = GetChildGameObject("Panel/LevelPanel/Skill_Info/MaxLevel");
            m_MaxSkillDesc = GetChildUIText("Panel/LevelPanel/Skill_Info/MaxLevel/Text_describe");
            m_MaxTextDescProbability_BaseRatio = GetChildUIText("Panel/LevelPanel/Skill_Info/MaxLevel/Skill_probability/Number/Text_2");
            m_MaxTextDescEffect_BaseRatio = this.GetChildUIText("Panel/LevelPanel/Skill_Info/MaxLevel/Skill_result/Number/Text_2");
            if (m_goListTabs == null)
            {
                m_goListTabs = new List<GameObject>();
            }
            // Skill1 is added before Skill2. That order is the tab index used by
            // _selectTabCallback and SetSelectedTab.
            m_btnSkill1 = GetChildUIButton("Panel/LevelPanel/Skill_Info/Tab/Button_Skill1");
            if (null != m_btnSkill1)
            {
                m_goListTabs.Add(m_btnSkill1.gameObject);
            }
            m_btnSkill2 = GetChildUIButton("Panel/LevelPanel/Skill_Info/Tab/Button_Skill2");
            if (null != m_btnSkill2)
            {
                m_goListTabs.Add(m_btnSkill2.gameObject);
            }

            if (m_listSelectBtnStateChangeObj == null)
            {
                m_listSelectBtnStateChangeObj = new List<SelectBtnStateChangeObj>();
            }
            // Builds one state object per tab, in the same order. A tab that lacks either child
            // keeps a null there, and that tab is skipped when highlighting.
            foreach (var goBtn in m_goListTabs)
            {
                SelectBtnStateChangeObj selectObj = new SelectBtnStateChangeObj();
                Transform tfHighlight = goBtn.transform.Find("Image_Highlight");
                if (null != tfHighlight)
                {
                    selectObj.goHighlight = tfHighlight.gameObject;
                }
                Transform tfNormal = goBtn.transform.Find("Image_Normal");
                if (null != tfNormal)
                {
                    selectObj.goNormal = tfNormal.gameObject;
                }
                m_listSelectBtnStateChangeObj.Add(selectObj);
            }

            m_goTab = GetChildGameObject("Panel/LevelPanel/Skill_Info/Tab");
            m_goOneSkill = GetChildGameObject("Panel/LevelPanel/Skill_Info/One_Skill");
            m_textSkillName = GetChildUIText("Panel/LevelPanel/Skill_Info/One_Skill/Text_Normal");
            m_ImgSkillIconBg = GetChildUIImage("Panel/LevelPanel/Skill_Info/One_Skill/Image_Icon");
            m_ImgSkillIcon = GetChildUIImage("Panel/LevelPanel/Skill_Info/One_Skill/Image_Icon/Image");
            m_BtnUnlock = GetChildUIButton("Panel/Button_Unclock");
            m_textUnlock = GetChildUIText("Panel/Button_Unclock/Text");
            m_imgChipIcon = GetChildUIImage("Panel/Button_Unclock/ChipInfo/Image_Chip");
            m_imgDiamondIcon = GetChildUIImage("Panel/Button_Unclock/ChipInfo/Image_Diamond");
            m_textCurrencyNum = GetChildUIText("Panel/Button_Unclock/ChipInfo/Text_Num");

            // Found by scene path outside this view. If it is absent, _updateRoleModel logs an
            // error and no model is shown.
            m_goParentRole = GameObject.Find("Root/MainView/ModelRoot/RootRole_Unlock");

            GameObject goCameraPopupModel = GameObject.Find("Camera_Model_Popup");
            if (null != goCameraPopupModel)
            {
                m_cameraPopup = goCameraPopupModel.GetComponent<Camera>();
            }
        }

        void InitClickEvent()
        {
            // The tab list filled by InitView must already exist here, because the tab control
            // receives it as its items.
            _initSkillTabBtnClickEvent();

            if (null != m_btnClose)
            {
                m_btnClose.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                    this.FadeOut();
                });
            }



            if (null != m_BtnUnlock)
            {
                // The price checks use the config cached by the last RefreshView. Example with a
                // chip price of 10000: 12000 chips leaves 2000, which is below 5000, so a
                // confirmation window appears first; 8000 chips is below the price, so the shop
                // tip appears; 20000 chips leaves 10000 and unlocks at once.
                m_BtnUnlock.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (m_UnlockType == RolePropertyUnlockType.Role)
                    {
                        //钱不够了
                        if (m_oneGroupCfg.GetUnlockCurrencyType == EM_CurrencyType.Chip &&
                        UserInfoManager.Instance()._selfBaseInfo._chipsCount - m_oneGroupCfg.currency_num < 5000 &&
                            UserInfoManager.Instance()._selfBaseInfo._chipsCount >= m_oneGroupCfg.currency_num)
                        {
                            // The localized text may contain literal backslash-n pairs, which are
                            // turned into real line breaks. The current chip count and the price
                            // then fill {0} and {1}.
                            string content = LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip");
                            content = content.Replace("\\n", "\n");
                            content = string.Format(content, UserInfoManager.Instance()._selfBaseInfo._chipsCount, m_oneGroupCfg.currency_num);
                            dispatcher.Dispatch("ShowConfirmWindow",
                             ConfirmWindow.WindowInfo()
                                 .Content(content)
                                 .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                                 .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                                 .OKCallBack(() =>
                                 {
                                     // The unlock happens only if the player presses OK; the click
                                     // handler has already returned by then.
                                     this.RequestUnlock();
                                 }, true)
                                 .ShowBlackBg(true));
                            return;
                        }
                        else if (m_oneGroupCfg.GetUnlockCurrencyType == EM_CurrencyType.Chip &&
                        UserInfoManager.Instance()._selfBaseInfo._chipsCount < m_oneGroupCfg.currency_num)
                        {
                            // Chip shortage: the tip's OK button opens the shop at the chips area.
                            ShowNotEnoughMoneyTip(true);
                            return;
                        }
                        // Diamond-priced roles skip both chip checks. They only need the diamond
                        // count to cover the price, and there is no low-balance confirmation for
                        // diamonds.
                        if (m_oneGroupCfg.GetUnlockCurrencyType == EM_CurrencyType.Diamond &&
                        UserInfoManager.Instance()._selfBaseInfo._diamondsCount < m_oneGroupCfg.currency_num)
                        {
                            ShowNotEnoughMoneyTip(false);
                            return;
                        }
                        //解锁
                        this.RequestUnlock();
                    }
                    else if (m_UnlockType == RolePropertyUnlockType.Skin)
                    {
                        //钱不够了
                        if (m_oneSkinCfg.GetCurrencyType == EM_CurrencyType.Chip &&
                            UserInfoManager.Instance()._selfBaseInfo._chipsCount - m_oneSkinCfg.currency_num <5000 &&
                            UserInfoManager.Instance()._selfBaseInfo._chipsCount >= m_oneSkinCfg.currency_num)
                        {
                            string content = LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip");
                            content = content.Replace("\\n", "\n");
                            content = string.Format(content,UserInfoManager.Instance()._selfBaseInfo._chipsCount,m_oneSkinCfg.currency_num);
                            dispatcher.Dispatch("ShowConfirmWindow",
                             ConfirmWindow.WindowInfo()
                                 .Content(content)
                                 .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                                 .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                                 .OKCallBack(() =>
                                 {
                                     this.RequestUnlock();
                                 }, true)
                                 .ShowBlackBg(true));
                            return;
                        }
                        else if (m_oneSkinCfg.GetCurrencyType == EM_CurrencyType.Diamond &&
                        UserInfoManager.Instance()._selfBaseInfo._diamondsCount < m_oneSkinCfg.currency_num)
                        {
                            // The skin branch tests diamonds before the chip shortage, the reverse
                            // of the role branch. Each test applies to one currency only, so the
                            // result is the same.
                            ShowNotEnoughMoneyTip(false);
                            return;
                        }
                        else if (m_oneSkinCfg.GetCurrencyType == EM_CurrencyType.Chip &&
                        UserInfoManager.Instance()._selfBaseInfo._chipsCount < m_oneSkinCfg.currency_num)
                        {
                            ShowNotEnoughMoneyTip(true);
                            return;
                        }
                        //解锁
                        this.RequestUnlock();
                    }
                }
                );
            }
            // Each tip button opens its own tip and closes both tips of the other kind, Max and
            // NotMax, so a probability tip and an effect tip are never open together. Tips of the
            // same kind are left as they are.
            if (null != m_NotMaxProbablityTipBtn)
            {
                m_NotMaxProbablityTipBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (m_RootProbablityTips_NotMax != null)
                    {
                        m_RootProbablityTips_NotMax.SetActive(true);
                    }

                    if (m_RootEffectTips_Max != null && m_RootEffectTips_Max.activeInHierarchy)
                    {
                        m_RootEffectTips_Max.SetActive(false);
                    }
                    if (m_RootEffectTips_NotMax != null && m_RootEffectTips_NotMax.activeInHierarchy)
                    {
                        m_RootEffectTips_NotMax.SetActive(false);
                    }

                });
            }
            if (null != m_NotMaxEffectTipBtn)
            {
                m_NotMaxEffectTipBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (m_RootEffectTips_NotMax != null)
                    {
                        m_RootEffectTips_NotMax.SetActive(true);
                    }

                    if (m_RootProbablityTips_Max != null && m_RootProbablityTips_Max.activeInHierarchy)
                    {
                        m_RootProbablityTips_Max.SetActive(false);
                    }
                    if (m_RootProbablityTips_NotMax != null && m_RootProbablityTips_NotMax.activeInHierarchy)
                    {
                        m_RootProbablityTips_NotMax.SetActive(false);
                    }

                });
            }
            if (null != m_MaxProbablityTipBtn)
            {
                m_MaxProbablityTipBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (m_RootProbablityTips_Max != null)
                    {
                        m_RootProbablityTips_Max.SetActive(true);
                    }

                    if (m_RootEffectTips_Max != null && m_RootEffectTips_Max.activeInHierarchy)
                    {
                        m_RootEffectTips_Max.SetActive(false);
                    }
                    if (m_RootEffectTips_NotMax != null && m_RootEffectTips_NotMax.activeInHierarchy)
                    {
                        m_RootEffectTips_NotMax.SetActive(false);
                    }

                });
            }
            if (null != m_MaxEffectTipBtn)
            {
                m_MaxEffectTipBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    if (m_RootEffectTips_Max != null)
                    {
                        m_RootEffectTips_Max.SetActive(true);
                    }

                    if (m_RootProbablityTips_Max != null && m_RootProbablityTips_Max.activeInHierarchy)
                    {
                        m_RootProbablityTips_Max.SetActive(false);
                    }
                    if (m_RootProbablityTips_NotMax != null && m_RootProbablityTips_NotMax.activeInHierarchy)
                    {
                        m_RootProbablityTips_NotMax.SetActive(false);
                    }

                });
            }
            // The background button closes all four tips at once.
            if (m_BtnCloseTip != null)
            {
                m_BtnCloseTip.onClick.AddListener(() =>
                {
                    this.HideAllTips();
                });
            }
        }
        #endregion

        #region 功能接口
        /// <summary>
        /// Shows a one-button window. Its OK button jumps to the shop's chip area when flag is
        /// true, and to the diamond area otherwise.
        /// </summary>
        void ShowNotEnoughMoneyTip(bool flag)
        {
            bool bChip = flag;
            string msg = bChip ? "NotEnoughChipsToUnlock" : "NotEnoughDiamondsToUnlock";
            dispatcher.Dispatch("ShowConfirmWindow",
                ConfirmWindow.WindowInfo()
                    .Content(LocalizationManager.Instance().GetLocalizationText(msg))
                    .OKText(LocalizationManager.Instance().GetLocalizationText("GotoRightNow"))
                    .OKCallBack(() =>
                    {
                        OnClickedShop(bChip ? ShopJumpAreaType.CHIPS_TYPE : ShopJumpAreaType.DIAMONDS_TYPE);
                    }, true)
                     .ShowTwoBtn(false)
                     .ShowClose(true)
                    .ShowBlackBg(true));
        }
        /// <summary>
        /// Only dispatches the request event; this method does not refresh the view itself. Role
        /// requests carry just the role id, while skin requests carry an array of role id and skin
        /// id.
        /// </summary>
        void RequestUnlock()
        {
            if (m_UnlockType == RolePropertyUnlockType.Role)
            {
                dispatcher.Dispatch("RequestUnLockRole", m_RoleId);
            }
            else
            {
                dispatcher.Dispatch("RequestUnlockSkin", new object[] { m_RoleId, m_SkinId });
            }
        }
        /// <summary>
        /// Reuses an AudioTabControl already on this object or adds one, then hands it the tab
        /// buttons. Selection changes are routed to _selectTabCallback.
        /// </summary>
        void _initSkillTabBtnClickEvent()
        {
            m_tabs = this.GetComponent<AudioTabControl>();
            if (m_tabs == null)
            {
                m_tabs = this.gameObject.AddComponent<AudioTabControl>();
            }
            m_tabs.ItemSelectedCallback = new TabCallback(this._selectTabCallback);
            m_tabs.SetItems(m_goListTabs);
        }

        /// <summary>
        /// The tab index is used directly as an index into the group's listSkillCfg. For example,
        /// tab 1 on a group with skills [A, B] highlights tab 1 and fills the NotMax panel with B's
        /// description. An out-of-range index, a null entry or an entry with skill id 10060000
        /// changes nothing.
        /// </summary>
        void _selectTabCallback(int index)
        {
            if (m_goListTabs == null || m_listSelectBtnStateChangeObj == null || m_goListTabs.Count != m_listSelectBtnStateChangeObj.Count)
            {
                return;
            }
            if (m_oneGroupCfg == null || m_oneGroupCfg.listSkillCfg == null ||
                index < 0 || index >= m_oneGroupCfg.listSkillCfg.Count)
            {
                return;
            }

            var pCfg = m_oneGroupCfg.listSkillCfg[index];
            if (pCfg == null || pCfg.skill_id == "10060000")
            {
                return;
            }

            // Lights only the selected tab's highlight and shows the normal state on the other
            // tabs. A tab missing either child is left untouched.
            for (int i = 0; i < m_goListTabs.Count; i++)
            {
                var bSelect = (i == index);
                var stateChange = m_listSelectBtnStateChangeObj[i];
                if (null != stateChange.goHighlight && null != stateChange.goNormal)
                {
                    stateChange.goHighlight.SetActive(bSelect);
                    stateChange.goNormal.SetActive(!bSelect);
                }
            }
            this.RefreshNotMaxSkillDesc(pCfg.v_CurLvSkillDescDetail);
        }
        /// <summary>
        /// Scans the group's roles for m_RoleId. With no match the previous name stays; with
        /// several matches the last one wins.
        /// </summary>
        void _updateRoleName()
        {
            if (m_oneGroupCfg == null || m_oneGroupCfg.listRoleCfg == null || null == m_TextRoleName)
            {
                return;
            }
            foreach (var item in m_oneGroupCfg.listRoleCfg)
            {
                if (item.role_id.Equals(m_RoleId))
                {
                    m_TextRoleName.text = item.role_name;
                }
            }
        }
        /// <summary>
        /// Example: cur_level 3 and max_level 10 give "Lv.3/10".
        /// </summary>
        void _updateLevelInfo()
        {
            if (m_oneGroupCfg == null || null == m_TextLevel) { return; }
            m_TextLevel.text = string.Format("Lv.{0}/{1}", m_oneGroupCfg.cur_level, m_oneGroupCfg.max_level);
        }
        /// <summary>
        /// With five star children and cur_star 3, stars 0 to 2 are shown and stars 3 to 4 are
        /// hidden. A cur_star above the child count lights every star.
        /// </summary>
        void UpdateStarLvlInfo()
        {
            if (m_oneGroupCfg == null || m_ObjHighlightStars == null) { return; }

            for (int i = 0; i < m_ObjHighlightStars.Length; i++)
            {
                bool isActive = i < m_oneGroupCfg.cur_star;
                m_ObjHighlightStars[i].SetActive(isActive);
            }
        }
        /// <summary>
        /// Picks one of two layouts. If any skill entry has id 10060000, the single-skill block is
        /// shown and the tab bar hidden; otherwise up to two other skills fill tabs 1 and 2 in list
        /// order, and any further skills are ignored. The entry with that id is never displayed
        /// itself.
        /// </summary>
        void _updateSkillInfo()
        {
            if (m_oneGroupCfg == null)
            {
                return;
            }

            bool isNewRole = false;
            foreach (var item in m_oneGroupCfg.listSkillCfg)
            {
                if (item != null && item.skill_id == "10060000")
                {
                    isNewRole = true;
                    break;
                }
            }

            m_goOneSkill.SetActive(isNewRole);
            m_goTab.SetActive(!isNewRole);

            // Counts only skills placed in tabs. In single-skill mode each qualifying entry
            // overwrites the same widgets, so the last one is what shows.
            int nSkillIndex = 1;
            // Every icon background shares this one sprite, which is chosen by star count.
            var spriteBG = AssetCacheManager.Instance().LoadSpriteWithCache(string.Format(C_Format_Skill_Icon, m_oneGroupCfg.cur_star));
            foreach (var item in m_oneGroupCfg.listSkillCfg)
            {
                if (item != null && item.skill_id != "10060000")
                {
                    if (isNewRole)
                    {
                        m_textSkillName.text = item.skill_name;
                        m_ImgSkillIconBg.sprite = spriteBG;
                        // The icon stays hidden until the asynchronous load reports success, and
                        // stays hidden if the load fails.
                        m_ImgSkillIcon.gameObject.SetActive(false);

                        LocalImageLoader.GetInstance().LoadImageTexture(m_ImgSkillIcon, item.skill_icon_url, EM_LocalLoaderType.ItemImg, new LoadImgCallback((UnityEngine.UI.Image img, bool ret) =>
                        {
                            if (ret)
                            {
                                m_ImgSkillIcon.sprite = img.sprite;
                                m_ImgSkillIcon.gameObject.SetActive(true);
                            }
                        }));
                    }
                    else
                    {
                        if (1 == nSkillIndex)
                        {
                            m_imgSmallIconBgSkill1.sprite = spriteBG;
                            m_imgBigIconBgSkill1.sprite = spriteBG;

                            m_imgBigIconSkill1.gameObject.SetActive(false);
                            m_imgSmallIconSkill1.gameObject.SetActive(false);
                            // Skill 1 loads into its big icon and skill 2 into its small one. On
                            // success the loaded sprite is copied to both sizes, so the two images
                            // end up the same.
                            LocalImageLoader.GetInstance().LoadImageTexture(m_imgBigIconSkill1, item.skill_icon_url, EM_LocalLoaderType.ItemImg, new LoadImgCallback((UnityEngine.UI.Image img, bool ret) =>
                            {
                                if (ret)
                                {
                                    m_imgSmallIconSkill1.sprite = img.sprite;
                                    m_imgSmallIconSkill1.gameObject.SetActive(true);
                                    m_imgBigIconSkill1.sprite = img.sprite;
                                    m_imgBigIconSkill1.gameObject.SetActive(true);
                                }
                            }));

                            m_textHightSkill1.text = item.skill_name;
                            m_textNormalSkill1.text = item.skill_name;
                        }
                        else if (2 == nSkillIndex)
                        {
                            m_imgSmallIconBgSkill2.sprite = spriteBG;
                            m_imgBigIconBgSkill2.sprite = spriteBG;

                            m_imgBigIconSkill2.gameObject.SetActive(false);
                            m_imgSmallIconSkill2.gameObject.SetActive(false);

                            LocalImageLoader.GetInstance().LoadImageTexture(m_imgSmallIconSkill2, item.skill_icon_url, EM_LocalLoaderType.ItemImg, new LoadImgCallback((UnityEngine.UI.Image img, bool ret) =>
                            {
                                if (ret)
                                {
                                    m_imgBigIconSkill2.sprite = img.sprite;
                                    m_imgBigIconSkill2.gameObject.SetActive(true);
                                    m_imgSmallIconSkill2.sprite = img.sprite;
                                    m_imgSmallIconSkill2.gameObject.SetActive(true);
                                }
                            }));

                            m_textHightSkill2.text = item.skill_name;
                            m_textNormalSkill2.text = item.skill_name;
                        }
                        nSkillIndex++;
                    }

                    // These steps run once for each displayed skill entry. Each time they refresh
                    // the description from the using_skill entry and select tab using_skill,
                    // falling back to tab 0 when the value is negative.
                    if (m_oneGroupCfg.using_skill >= 0 && m_oneGroupCfg.using_skill < m_oneGroupCfg.listSkillCfg.Count)
                    {
                        var pCurSkillInfo = m_oneGroupCfg.listSkillCfg[m_oneGroupCfg.using_skill];
                        if (pCurSkillInfo != null)
                        {
                            this.RefreshNotMaxSkillDesc(pCurSkillInfo.v_CurLvSkillDescDetail);
                        }
                    }
                    if (m_oneGroupCfg != null)
                    {
                        int nIndex = (m_oneGroupCfg.using_skill < 0 ? 0 : m_oneGroupCfg.using_skill);
                        m_tabs.SetSelectedTab(nIndex, true);
                    }
                }
            }
        }
        /// <summary>
        /// Fills the below-max-level panel: base values become percentages, and benefit values
        /// become "+n" or empty text when zero or negative. Example: base 12.5 with benefit 0 gives
        /// "12.5%" and an empty benefit line. The description text gets a line break through
        /// MachiningSkillDesc.
        /// </summary>
        public void RefreshNotMaxSkillDesc(AkSkillDescDetailApi pInfo)
        {
            if (m_NotMaxTextDescProbability_BaseRatio != null)
            {
                m_NotMaxTextDescProbability_BaseRatio.text = string.Format(C_Format_Percent, pInfo.v_ProbabilityBase);
            }

            if (this.m_NotMaxTextDescProbability_BenefitRatio != null)
            {
                if (pInfo.v__ProbabilityBenefit <= 0f)
                {
                    this.m_NotMaxTextDescProbability_BenefitRatio.text = string.Empty;
                }
                else
                {
                    string text = string.Format(C_ADD_FORMAT, pInfo.v__ProbabilityBenefit);
                    this.m_NotMaxTextDescProbability_BenefitRatio.text = text;
                }
            }

            if (this.m_NotMaxTextDescEffect_BaseRatio != null)
            {
                this.m_NotMaxTextDescEffect_BaseRatio.text = string.Format(C_Format_Percent, pInfo.v_EffectBase);
            }

            if (this.m_NotMaxTextDescEffect_BenefitRatio != null)
            {
                if (pInfo.v_EffectBenefit <= 0f)
                {
                    this.m_NotMaxTextDescEffect_BenefitRatio.text = string.Empty;
                }
                else
                {
                    string text2 = string.Format(C_ADD_FORMAT, pInfo.v_EffectBenefit.ToString());
                    this.m_NotMaxTextDescEffect_BenefitRatio.text = text2;
                }
            }
            if (this.m_NotMaxSkillDesc != null)
            {
                this.m_NotMaxSkillDesc.text = MachiningSkillDesc(pInfo.v_Decs);
            }

        }
        /// <summary>
        /// Max-level counterpart: it sets only the base values and the description, with no benefit
        /// lines.
        /// </summary>
        public void RefreshMaxSkillDesc(AkSkillDescDetailApi pInfo)
        {
            if (this.m_MaxTextDescProbability_BaseRatio != null)
            {
                m_MaxTextDescProbability_BaseRatio.text = string.Format(C_Format_Percent, pInfo.v_ProbabilityBase);
            }
            if (this.m_MaxTextDescEffect_BaseRatio != null)
            {
                m_MaxTextDescEffect_BaseRatio.text = string.Format(C_Format_Percent, pInfo.v_EffectBase);
            }

            if (this.m_MaxSkillDesc != null)
            {
                this.m_MaxSkillDesc.text = MachiningSkillDesc(pInfo.v_Decs);
            }
        }
        /// <summary>
        /// The price label shows the group's currency_num, and the chip or diamond icon is chosen
        /// by the unlock currency type.
        /// </summary>
        void _updateUnlockRoleBtnInfo()
        {
            if (m_oneGroupCfg == null || null == m_textUnlock) { return; }
            m_textUnlock.text = LocalizationManager.Instance().GetLocalizationText("Role_Unlock");
            bool bChip = (m_oneGroupCfg.GetUnlockCurrencyType == EM_CurrencyType.Chip);
            m_imgChipIcon.gameObject.SetActive(bChip);
            m_imgDiamondIcon.gameObject.SetActive(!bChip);
            _updateCurrencyNum(true, m_oneGroupCfg.currency_num.ToString(), m_oneGroupCfg.GetUnlockCurrencyType);
        }
        /// <summary>
        /// Model holders are cached under m_goParentRole by the name
        /// "UnlockRole_Model{role}_{skin}"; for example, role 101 with no skin gives
        /// "UnlockRole_Model101_". Every tracked holder is hidden first, then the matching holder
        /// is found or created. It is reset to the local origin, scaled by sex and given a RoleView
        /// initialized for the hall animation controller. Opening the same role or skin again
        /// reuses its holder.
        /// </summary>
        void _updateRoleModel(string roleId, string skinId = "")
        {
            if (string.IsNullOrEmpty(roleId))
            {
                Debug.LogError("RolePropertyUnlockView._refreshHallModel,roleId is null");
                return;
            }
            if (null == m_rawImgModel)
            {
                Debug.LogError("RolePropertyUnlockView._refreshHallModel,m_imgModel is null");
                return;
            }
            if (null == m_goParentRole)
            {
                Debug.LogError("RolePropertyUnlockView._refreshHallModel,m_ParentRole is null");
                return;
            }
            if (m_goParentRole != null)
            {
                for (int i = 0; i < m_ListRoleObjs.Count; i++)
                {
                    m_ListRoleObjs[i].SetActive(false);
                }
                if (!m_goParentRole.gameObject.activeSelf)
                {
                    m_goParentRole.SetActive(true);
                }
                string objName = string.Format("UnlockRole_Model{0}_{1}", roleId, skinId);
                m_tfRoleModel = m_goParentRole.transform.Find(objName);
                if (null == m_tfRoleModel)
                {
                    GameObject goRole = new GameObject();
                    goRole.name = objName;
                    goRole.transform.SetParent(m_goParentRole.transform);
                    m_tfRoleModel = goRole.transform;
                    m_ListRoleObjs.Add(goRole);
                }
                // A holder found under the parent but not yet tracked is added to the list, so it
                // is hidden on the next switch.
                if (!m_ListRoleObjs.Contains(m_tfRoleModel.gameObject))
                {
                    m_ListRoleObjs.Add(m_tfRoleModel.gameObject);
                }
                m_tfRoleModel.gameObject.SetActive(true);
                m_tfRoleModel.localPosition = Vector3.zero;
                EM_RoleSex meRoleSex = RoleAnimManager.GetInstance().GetRoleSex(roleId);
                m_tfRoleModel.transform.localScale = meRoleSex == EM_RoleSex.Female ? Vector3.one : MaleRoleScale;
                m_tfRoleModel.localEulerAngles = new Vector3(0f, 0f, 0f);
                RoleView pRoleView = m_tfRoleModel.GetComponent<RoleView>();
                if (pRoleView == null)
                {
                    pRoleView = m_tfRoleModel.gameObject.AddComponent<RoleView>();
                }
                m_RoleView = pRoleView;
                m_RoleView.Init(roleId, skinId, AnimControllType.HallController);
                m_RoleView.ShowRoleView();

                m_RoleView.SetShadowVisible(true);
                // The texture comes from a prefab's RawImage. It is set both as this view's
                // display texture and as the popup camera's target, so the camera renders the
                // model into the image.
                var spriteModel = LoadPrefabSync("ModelTextureLobbyPopup");
                if (spriteModel != null)
                {
                    Texture texture = spriteModel.GetComponent<RawImage>().texture;
                    if ((null != texture))
                    {
                        m_rawImgModel.texture = texture;
                        m_cameraPopup.targetTexture = texture as RenderTexture;
                    }
                }
            }
        }
        /// <summary>
        /// Toggles the model node and its display image together.
        /// </summary>
        void _showHallModel(bool bIsShow)
        {
            if (m_goParentRole != null)
            {
                m_goParentRole.SetActive((bIsShow));
            }
            if (m_rawImgModel != null)
            {
                m_rawImgModel.gameObject.SetActive(bIsShow);
            }
        }
        /// <summary>
        /// Needs both ids. The skin picture stays hidden until its asynchronous load succeeds.
        /// </summary>
        void _updateSkinInfo()
        {
            if (m_oneSkinCfg == null || string.IsNullOrEmpty(m_RoleId) || string.IsNullOrEmpty(m_SkinId))
            {
                return;
            }

            m_textSkinName.text = m_oneSkinCfg.skin_name;
            m_ImgRole.gameObject.SetActive(false);
            LocalImageLoader.GetInstance().LoadImageTexture(m_ImgRole, m_oneSkinCfg.skin_url, EM_LocalLoaderType.ItemImg, new LoadImgCallback((UnityEngine.UI.Image rawImg, bool ret) =>
            {
                if (ret)
                {
                    m_ImgRole.gameObject.SetActive(true);
                }
            }));
        }
        /// <summary>
        /// Mirrors _updateUnlockRoleBtnInfo, using the skin's currency type for the icons and the
        /// skin's price for the label.
        /// </summary>
        void _updateUnlockSkinBtnInfo()
        {
            if (m_oneSkinCfg == null || null == m_textUnlock) { return; }
            m_textUnlock.text = LocalizationManager.Instance().GetLocalizationText("Role_Unlock");

            bool bChip = (m_oneSkinCfg.GetCurrencyType == EM_CurrencyType.Chip);
            m_imgChipIcon.gameObject.SetActive(bChip);
            m_imgDiamondIcon.gameObject.SetActive(!bChip);
            _updateCurrencyNum(true, m_oneSkinCfg.currency_num.ToString());
        }
        /// <summary>
        /// Closes all four tip popups; called from FadeOut and from the background button.
        /// </summary>
        void HideAllTips()
        {
            if (this.m_RootProbablityTips_Max != null)
            {
                m_RootProbablityTips_Max.SetActive(false);
            }
            if (this.m_RootProbablityTips_NotMax != null)
            {
                m_RootProbablityTips_NotMax.SetActive(false);
            }
            if (this.m_RootEffectTips_Max != null)
            {
                m_RootEffectTips_Max.SetActive(false);
            }
            if (this.m_RootEffectTips_NotMax != null)
            {
                m_RootEffectTips_NotMax.SetActive(false);
            }
        }
        /// <summary>
        /// Opens the shop view at the given area through the dispatcher; the diamonds area is the
        /// default.
        /// </summary>
        void OnClickedShop(ShopJumpAreaType shopType = ShopJumpAreaType.DIAMONDS_TYPE)
        {
            ShopOpenType pOpenType = new ShopOpenType();
            pOpenType._areaType = shopType;
            dispatcher.Dispatch("ShowShopView", pOpenType);
        }
        /// <summary>
        /// Inserts a line break after the first "]" that is not the last character. Example:
        /// "[Fire] Burns" becomes "[Fire]", a newline, then " Burns". "abc]" is unchanged, and null
        /// is returned as null.
        /// </summary>
        string MachiningSkillDesc(string curSkillDesc)
        {
            if (curSkillDesc != null)
            {
                for (int i = 0; i < curSkillDesc.Length; i++)
                {
                    if (curSkillDesc[i].Equals(']') && i + 1 < curSkillDesc.Length)
                    {
                        curSkillDesc = curSkillDesc.Insert(i + 1, "\n");
                        break;
                    }
                }
            }
            return curSkillDesc;
        }
        #endregion
    }
}
