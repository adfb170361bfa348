/*
 * Drives a role's property page: the level, star, experience, skill and upgrade-material panels,
 * all read from a role-group config, with button clicks turned into dispatcher events. Init must
 * run first. _initView looks up the UI children under fixed hierarchy paths and blanks their
 * texts, then _initClickEvent attaches listeners and gives the skill tab control the tab list that
 * _initView built. RefreshView stores the config and role id in fields that later refreshes and
 * click handlers read, then calls the section updaters with the role-name step first, because that
 * step sets the role config the others use. RefreshAfterQuickAddMat, RefreshAfterClearAddedMat and
 * RefreshStarLevelExpInfo redraw parts of the page after materials are chosen or cleared, or after
 * an upgrade.
 */
namespace VELLAVO.Views
{
    /// <summary>
    /// 角色属性页签等级页面
    /// </summary>
    public class RolePropertyDetailView : UIView
    {

        #region ///UI

        /// <summary>
        /// 技能图标路径
        /// </summary>
        private const string C_Skill_Icon = "level-{0}";

        /// <summary>
        /// 星级图标 高亮(已确认修改为新的一套)
        /// </summary>
        private UnityEngine.GameObject[] m_ObjHighlightStars;

        /// <summary>
        /// 角色名字 根节点下
        /// </summary>
        private UnityEngine.UI.Text m_TextRoleName;

        //---- 等级 ----
        /// <summary>
        /// 当前等级
        /// </summary>
        private UnityEngine.UI.Text m_TextLevel_Base;
        /// <summary>
        /// 预增加等级
        /// </summary>
        private UnityEngine.UI.Text m_TextLevel_Extra;
        /// <summary>
        /// 最大等级
        /// </summary>
        private UnityEngine.UI.Text m_TextLevel_Total;

        //---- 经验 ----
        /// <summary>
        /// 当前经验
        /// </summary>
        private UnityEngine.UI.Text m_TextExp_Base;
        /// <summary>
        /// 预增加经验
        /// </summary>
        private UnityEngine.UI.Text m_TextExp_Extra;
        /// <summary>
        /// 最大经验
        /// </summary>
        private UnityEngine.UI.Text m_TextExp_Total;

        //---- 技能 ----
        /// <summary>
        /// 技能名称
        /// </summary>
        private UnityEngine.UI.Text m_TextSkillName;
        /// <summary>
        /// 技能描述内容
        /// </summary>
        private UnityEngine.UI.Text m_TextSkillDesc;
        /// <summary>
        /// 技能描述 基础加成
        /// </summary>
        private UnityEngine.UI.Text m_TextDescBaseRatio;
        /// <summary>
        /// 技能说明 基础获益
        /// </summary>
        private UnityEngine.UI.Text m_TextDescBaseBenefit;
        /// <summary>
        /// 技能描述 可面追加加成
        /// </summary>
        private UnityEngine.UI.Text m_TextDescExtraRatio;
        /// <summary>
        /// 技能说明 可面追加获益
        /// </summary>
        private UnityEngine.UI.Text m_TextDescExtraBenefit;
        private UnityEngine.UI.Image m_ImgSkillIcon;
        private UnityEngine.UI.Image m_ImgSkillIconBg;

        //---- 解锁 ----
        /// <summary>
        /// 解锁 按钮
        /// </summary>
        private UnityEngine.UI.Button m_BtnUnlock;
        /// <summary>
        /// 解锁 按钮文字
        /// </summary>
        private UnityEngine.UI.Text m_TextUnlockBtn;


        /// <summary>
        /// Role name label; _updateRoleName writes the matching role's name here.
        /// </summary>
        private UnityEngine.UI.Text m_textRoleName;
        /// <summary>
        /// Filled-star and empty-star images, taken from the children of two sibling containers;
        /// _updateStarInfo pairs them by index and does nothing unless both arrays have the same
        /// length.
        /// </summary>
        private UnityEngine.UI.Image[] m_imgHighlightStars;
        private UnityEngine.UI.Image[] m_imgNormalStars;
        /// <summary>
        /// Star tip button and the tip it reveals; the listener shows m_goTip and gives it an
        /// auto-hide time of four seconds.
        /// </summary>
        private UnityEngine.UI.Button m_BtnStarTip;
        private UnityEngine.GameObject m_goTip;

        /// <summary>
        /// Current level, previewed extra levels and level cap; _updateLevelInfo hides the preview
        /// text and RefreshAfterQuickAddMat shows it again when chosen materials add experience.
        /// </summary>
        private UnityEngine.UI.Text m_textCurLevel;
        private UnityEngine.UI.Text m_textAddLevel;
        private UnityEngine.UI.Text m_textMaxLevel;

        /// <summary>
        /// Experience readout: m_sliderCurExp shows current progress, and m_sliderAddExp with
        /// m_textAddExp shows the preview after materials are chosen.
        /// </summary>
        private UnityEngine.GameObject m_goTextExp;
        private UnityEngine.UI.Text m_textCurExp;
        private UnityEngine.UI.Text m_textAddExp;
        private UnityEngine.UI.Text m_textTotalExp;
        private UnityEngine.UI.Text m_textAddLevelDesc;
        private UnityEngine.UI.Slider m_sliderCurExp;
        private UnityEngine.UI.Slider m_sliderAddExp;

        /// <summary>
        /// Single-skill layout, shown instead of the two-tab layout when the skill list contains
        /// the fixed skill id checked in _updateSkillInfo.
        /// </summary>
        private UnityEngine.GameObject m_goOneSkill;
        private UnityEngine.UI.Text m_textSkillName;
        private UnityEngine.UI.Image m_imgSkillIcon;
        private UnityEngine.UI.Image m_imgSkillIconBg;

        /// <summary>
        /// Two-tab layout. Each tab has a small icon under its normal state and a big icon under
        /// its highlight state, each over a background that takes the star-level sprite.
        /// </summary>
        private UnityEngine.GameObject m_goTab;
        private UnityEngine.UI.Image m_imgSmallIconSkill1;
        private UnityEngine.UI.Image m_imgSmallIconBgSkill1;
        private UnityEngine.UI.Image m_imgBigIconSkill1;
        private UnityEngine.UI.Image m_imgBigIconBgSkill1;
        private UnityEngine.UI.Image m_imgSmallIconSkill2;
        private UnityEngine.UI.Image m_imgSmallIconBgSkill2;
        private UnityEngine.UI.Image m_imgBigIconSkill2;
        private UnityEngine.UI.Image m_imgBigIconBgSkill2;
        private UnityEngine.UI.Text m_textHightSkill1;
        private UnityEngine.UI.Text m_textNormalSkill1;
        private UnityEngine.UI.Text m_textHightSkill2;
        private UnityEngine.UI.Text m_textNormalSkill2;

        /// <summary>
        /// Current-level and next-level descriptions, used while the role is unowned or not yet at
        /// both full level and full stars; _showSkillDesc splits each description into two above
        /// texts and three below texts.
        /// </summary>
        private UnityEngine.GameObject m_goNotMaxLevel;
        private UnityEngine.UI.Text m_textTitleCurLevelSkill;
        private UnityEngine.UI.Text m_textTitleNextLevelSkill;
        private UnityEngine.UI.Text m_textDescAboveText1CurLevelSkill;
        private UnityEngine.UI.Text m_textDescAboveText2CurLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText1CurLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText2CurLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText3CurLevelSkill;
        private UnityEngine.UI.Text m_textDescAboveText1NextLevelSkill;
        private UnityEngine.UI.Text m_textDescAboveText2NextLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText1NextLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText2NextLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText3NextLevelSkill;

        /// <summary>
        /// Single description block, shown once the role is owned at full level and full stars.
        /// </summary>
        private UnityEngine.GameObject m_goMaxLevel;
        private UnityEngine.UI.Text m_textMaxLevelTitleSkill;
        private UnityEngine.UI.Text m_textDescAboveText1MaxLevelSkill;
        private UnityEngine.UI.Text m_textDescAboveText2MaxLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText1MaxLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText2MaxLevelSkill;
        private UnityEngine.UI.Text m_textDescBelowText3MaxLevelSkill;

        private UnityEngine.UI.Button m_btnSkill1;
        private UnityEngine.UI.Button m_btnSkill2;
        /// <summary>
        /// Tab control on this view's game object; tab index n maps to m_goListTabs[n] and to
        /// listSkillCfg[n] in _selectTabCallback.
        /// </summary>
        private BaseTabControl m_tabs;
        private System.Collections.Generic.List<UnityEngine.GameObject> m_goListTabs;
        /// <summary>
        /// Parallel to m_goListTabs: entry i holds the highlight and normal children of tab i,
        /// which _selectTabCallback toggles; that callback does nothing if the two lists differ in
        /// length.
        /// </summary>
        private System.Collections.Generic.List<SelectBtnStateChangeObj> m_listSelectBtnStateChangeObj;

        /// <summary>
        /// Add-level material area. _updateAddMatState shows its enabled or disabled variant, and
        /// after a quick add the add button shows the material icon instead of a plus sign.
        /// </summary>
        private UnityEngine.GameObject m_goAddLevel;
        private UnityEngine.GameObject m_goEnableAddMat;
        private UnityEngine.UI.Button m_btnAddMat;
        public UnityEngine.GameObject m_goImgAdd;
        public UnityEngine.UI.Image m_imgMatIcon;
        public UnityEngine.GameObject m_goMatLogo;
        private UnityEngine.UI.Button m_btnQuickAddMat;
        private UnityEngine.GameObject m_goUpgradeDot;
        private UnityEngine.GameObject m_goDisableAddMat;

        /// <summary>
        /// Add-star material area, with the material icon and a logo that stands in while the icon
        /// is not loaded.
        /// </summary>
        private UnityEngine.GameObject m_goAddStar;
        private UnityEngine.UI.Image m_imgAddStarMatIcon;
        private UnityEngine.GameObject m_goAddStarMatIconLogo;

        /// <summary>
        /// Material description and count texts, shared by the level area and the star area.
        /// </summary>
        public UnityEngine.UI.Text m_textAddMatDesc;
        public UnityEngine.UI.Text m_textAddMatNumInfo;
        /// <summary>
        /// Operate area: an active button and a disabled image, each with its own label and a price
        /// row holding chip and diamond icons and a number; the helpers at the end keep both
        /// variants in step.
        /// </summary>
        public UnityEngine.GameObject m_goOperate;
        private UnityEngine.UI.Image m_imgDisOperate;
        public UnityEngine.UI.Button m_btnOperate;
        public UnityEngine.UI.Text m_textDisOperate;
        public UnityEngine.UI.Text m_textOperate;
        public UnityEngine.UI.Text m_textMax;
        private UnityEngine.GameObject m_goDisOperateNumInfo;
        private UnityEngine.UI.Image m_imgDisOperateChipIcon;
        private UnityEngine.UI.Image m_imgDisOperateDiamondIcon;
        private UnityEngine.UI.Text m_textDisOperateCurrencyNum;
        private UnityEngine.GameObject m_goOperateNumInfo;
        private UnityEngine.UI.Image m_imgOperateChipIcon;
        private UnityEngine.UI.Image m_imgOperateDiamondIcon;
        private UnityEngine.UI.Text m_textOperateCurrencyNum;

        /// <summary>
        /// Auto-hide component on the star tip, fetched or added on the first tip click and reused
        /// afterwards.
        /// </summary>
        private AutoHideHelper m_tipHelper;

        /// <summary>
        /// Role id given to RefreshView; it selects the name from listRoleCfg and is sent with
        /// unlock and upgrade requests.
        /// </summary>
        private string m_curSelectRoleId = "";

        /// <summary>
        /// Config stored by RefreshView; the click handlers and updaters read it, so they rely on
        /// RefreshView having run with a non-null config.
        /// </summary>
        private VELLAVO.ApiModel.GetOneRoleGroupCfgApi m_oneGroupCfg;
        /// <summary>
        /// Entry of listRoleCfg whose role_id matches m_curSelectRoleId, set by _updateRoleName; it
        /// keeps its previous value when no entry matches.
        /// </summary>
        private VELLAVO.ApiModel.RoleCfgApi m_curRoleCfg;

        #endregion ///UI

        #region ///Init

        /// <summary>
        /// Builds the view, then wires events. The order matters: _initClickEvent gives the tab
        /// control m_goListTabs, which _initView fills, and attaches listeners to buttons that
        /// _initView looked up.
        /// </summary>
        internal void Init()
        {
            _initView();
            _initClickEvent();
        }

        /// <summary>
        /// 初始化UI部件
        /// </summary>
        private void InitView()
        {
            // Each lookup runs only while its field is still null, so calling this again keeps the
            // references already found.
            if (m_TextRoleName == null)
                m_TextRoleName = GetChildUIText("Text_Name");

            if (m_ObjHighlightStars == null)
            {
                UnityEngine.GameObject tempObj = GetChildGameObject("Level/Level_Info/Star/HighlightStars");
                if (null != tempObj)
                    m_ObjHighlightStars = tempObj.GetComponentsInChildren<UnityEngine.GameObject>();
            }
            
            if (m_BtnStarTip == null)
                m_BtnStarTip = GetChildUIButton("Level/Level_Info/Button_Tip");
        }

        /// <summary>
        /// 刷新角色的技能信息
        /// </summary>
        public void RefreshSkillInfo()
        {
            
        }

        /// <summary>
        /// 刷新角色的经验信息
        /// </summary>
        public void RefreshExpInfo()
        {
           
        }

        /// <summary>
        /// 刷新角色的等级信息
        /// </summary>
        public void RefershLevelInfo()
        {
            
        }
        
        #endregion ///Init

        #region ///InitView

        /// <summary>
        /// Looks up every child under fixed hierarchy paths and blanks the texts, so no placeholder
        /// content shows before the first RefreshView. Most lookups are dereferenced straight away,
        /// so each of those paths must exist in the prefab.
        /// </summary>
        private void _initView()
        {
            m_textRoleName = GetChildUIText("Text_Name");
            m_textRoleName.text = "";
            UnityEngine.GameObject tempObj = GetChildGameObject("Level/Level_Info/Star/HighlightStars");
            if (null != tempObj)
            {
                m_imgHighlightStars = tempObj.GetComponentsInChildren<UnityEngine.UI.Image>();
            }
            UnityEngine.GameObject tempObj2 = GetChildGameObject("Level/Level_Info/Star/NormalStars");
            if (null != tempObj2)
            {
                m_imgNormalStars = tempObj2.GetComponentsInChildren<UnityEngine.UI.Image>();
            }
            m_goTip = GetChildGameObject("Level/Level_Info/Button_Tip/Image_Tip");


            m_textCurLevel = GetChildUIText("Level/Level_Info/LevelText/Text_CurLevel");
            m_textCurLevel.text = "";
            m_textAddLevel = GetChildUIText("Level/Level_Info/LevelText/Text_AddLevel");
            m_textAddLevel.text = "";
            m_textMaxLevel = GetChildUIText("Level/Level_Info/LevelText/Text_TotalLevel");
            m_textMaxLevel.text = "";

            m_goTextExp = GetChildGameObject("Level/Exp_Info/Exp/Text_EXP");
            m_textCurExp = GetChildUIText("Level/Exp_Info/Exp/Text_CurExp");
            m_textCurExp.text = "";
            m_textAddExp = GetChildUIText("Level/Exp_Info/Exp/Text_AddExp");
            m_textAddExp.text = "";
            m_textTotalExp = GetChildUIText("Level/Exp_Info/Exp/Text_TotalExp");
            m_textTotalExp.text = "";
            m_textAddLevelDesc = GetChildUIText("Level/Exp_Info/Text_AddDesc");
            m_textAddLevelDesc.text = "";
            m_sliderCurExp = GetChildUISlider("Level/Exp_Info/Slider_CurExp");
            m_sliderCurExp.value = 0;
            // The current-experience slider starts hidden; _updateExpInfo shows it only at max
            // level or when there is some experience.
            m_sliderCurExp.gameObject.SetActive(false);
            m_sliderAddExp = GetChildUISlider("Level/Exp_Info/Slider_AddExp");
            m_sliderAddExp.value = 0;

            // 技能
            m_imgSmallIconBgSkill1 = GetChildUIImage("Skill_Info/Tab/Button_Skill1/Image_Normal/Image_Icon");
            // Each skill tab has a normal variant and a highlight variant; the Image_Icon node is
            // the background and its child Image is the skill icon.
            m_imgSmallIconSkill1 = GetChildUIImage("Skill_Info/Tab/Button_Skill1/Image_Normal/Image_Icon/Image");
            m_imgBigIconBgSkill1 = GetChildUIImage("Skill_Info/Tab/Button_Skill1/Image_Highlight/Image_Icon");
            m_imgBigIconSkill1 = GetChildUIImage("Skill_Info/Tab/Button_Skill1/Image_Highlight/Image_Icon/Image");

            m_imgSmallIconBgSkill2 = GetChildUIImage("Skill_Info/Tab/Button_Skill2/Image_Normal/Image_Icon");
            m_imgSmallIconSkill2 = GetChildUIImage("Skill_Info/Tab/Button_Skill2/Image_Normal/Image_Icon/Image");
            m_imgBigIconBgSkill2 = GetChildUIImage("Skill_Info/Tab/Button_Skill2/Image_Highlight/Image_Icon");
            m_imgBigIconSkill2 = GetChildUIImage("Skill_Info/Tab/Button_Skill2/Image_Highlight/Image_Icon/Image");

            m_textHightSkill1 = GetChildUIText("Skill_Info/Tab/Button_Skill1/Image_Highlight/Text_Highlight");
            m_textHightSkill1.text = "";
            m_textNormalSkill1 = GetChildUIText("Skill_Info/Tab/Button_Skill1/Image_Normal/Text_Normal");
            m_textNormalSkill1.text = "";
            m_textHightSkill2 = GetChildUIText("Skill_Info/Tab/Button_Skill2/Image_Highlight/Text_Highlight");
            m_textHightSkill2.text = "";
            m_textNormalSkill2 = GetChildUIText("Skill_Info/Tab/Button_Skill2/Image_Normal/Text_Normal");
            m_textNormalSkill2.text = "";

            m_goNotMaxLevel = GetChildGameObject("Skill_Info/NotMaxLevel");
            m_textTitleCurLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_CurLevel/Text_Title");
            m_textTitleCurLevelSkill.text = "";
            m_textTitleNextLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_NextLevel/Text_Title");
            m_textTitleNextLevelSkill.text = "";
            m_textDescAboveText1CurLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_CurLevel/Text_Above/Text_1");
            m_textDescAboveText1CurLevelSkill.text = "";
            m_textDescAboveText2CurLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_CurLevel/Text_Above/Text_2");
            m_textDescAboveText2CurLevelSkill.text = "";
            m_textDescBelowText1CurLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_CurLevel/Text_Below/Text_1");
            m_textDescBelowText1CurLevelSkill.text = "";
            m_textDescBelowText2CurLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_CurLevel/Text_Below/Text_2");
            m_textDescBelowText2CurLevelSkill.text = "";
            m_textDescBelowText3CurLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_CurLevel/Text_Below/Text_3");
            m_textDescBelowText3CurLevelSkill.text = "";
            m_textDescAboveText1NextLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_NextLevel/Text_Above/Text_1");
            m_textDescAboveText1NextLevelSkill.text = "";
            m_textDescAboveText2NextLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_NextLevel/Text_Above/Text_2");
            m_textDescAboveText2NextLevelSkill.text = "";
            m_textDescBelowText1NextLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_NextLevel/Text_Below/Text_1");
            m_textDescBelowText1NextLevelSkill.text = "";
            m_textDescBelowText2NextLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_NextLevel/Text_Below/Text_2");
            m_textDescBelowText2NextLevelSkill.text = "";
            m_textDescBelowText3NextLevelSkill = GetChildUIText("Skill_Info/NotMaxLevel/SkillDesc_NextLevel/Text_Below/Text_3");
            m_textDescBelowText3NextLevelSkill.text = "";

            m_goMaxLevel = GetChildGameObject("Skill_Info/MaxLevel");
            m_textMaxLevelTitleSkill = GetChildUIText("Skill_Info/MaxLevel/Image_Bg/Text_Title");
            m_textDescAboveText1MaxLevelSkill = GetChildUIText("Skill_Info/MaxLevel/Image_Bg/Text_Above/Text_1");
            m_textDescAboveText1MaxLevelSkill.text = "";
            m_textDescAboveText2MaxLevelSkill = GetChildUIText("Skill_Info/MaxLevel/Image_Bg/Text_Above/Text_2");
            m_textDescAboveText2MaxLevelSkill.text = "";
            m_textDescBelowText1MaxLevelSkill = GetChildUIText("Skill_Info/MaxLevel/Image_Bg/Text_Below/Text_1");
            m_textDescBelowText1MaxLevelSkill.text = "";
            m_textDescBelowText2MaxLevelSkill = GetChildUIText("Skill_Info/MaxLevel/Image_Bg/Text_Below/Text_2");
            m_textDescBelowText2MaxLevelSkill.text = "";
            m_textDescBelowText3MaxLevelSkill = GetChildUIText("Skill_Info/MaxLevel/Image_Bg/Text_Below/Text_3");
            m_textDescBelowText3MaxLevelSkill.text = "";

            // The tab list is created once and then appended to, skill 1 before skill 2, so when
            // both buttons exist tab index 0 is Button_Skill1 and index 1 is Button_Skill2.
            if (null == m_goListTabs)
            {
                m_goListTabs = new System.Collections.Generic.List<UnityEngine.GameObject>();
            }

            m_btnSkill1 = GetChildUIButton("Skill_Info/Tab/Button_Skill1");
            if (null != m_btnSkill1)
            {
                m_goListTabs.Add(m_btnSkill1.gameObject);
            }

            m_btnSkill2 = GetChildUIButton("Skill_Info/Tab/Button_Skill2");
            if (null != m_btnSkill2)
            {
                m_goListTabs.Add(m_btnSkill2.gameObject);
            }

            if (null == m_listSelectBtnStateChangeObj)
            {
                m_listSelectBtnStateChangeObj = new System.Collections.Generic.List<SelectBtnStateChangeObj>();
            }
            // One state pair per tab, in the same order; a missing Image_Highlight or Image_Normal
            // child leaves that side null, and _selectTabCallback then skips toggling that tab.
            foreach (UnityEngine.GameObject item in m_goListTabs)
            {
                SelectBtnStateChangeObj sbco = new SelectBtnStateChangeObj();
                UnityEngine.Transform tempTransform = item.transform.Find("Image_Highlight");
                if (null != tempTransform)
                {
                    sbco.goHighlight = tempTransform.gameObject;
                }
                tempTransform = item.transform.Find("Image_Normal");
                if (null != tempTransform)
                {
                    sbco.goNormal = tempTransform.gameObject;
                }
                m_listSelectBtnStateChangeObj.Add(sbco);
            }

            // Containers that _updateSkillInfo switches between the tab layout and the
            // single-skill layout.
            m_goTab = GetChildGameObject("Skill_Info/Tab");
            m_goOneSkill = GetChildGameObject("Skill_Info/One_Skill");
            m_textSkillName = GetChildUIText("Skill_Info/One_Skill/Text_Normal");
            m_imgSkillIconBg = GetChildUIImage("Skill_Info/One_Skill/Image_Icon");
            m_imgSkillIcon = GetChildUIImage("Skill_Info/One_Skill/Image_Icon/Image");

            // 升级材料
            m_goAddLevel = GetChildGameObject("AddMaterial/AddLevel");
            m_goEnableAddMat = GetChildGameObject("AddMaterial/AddLevel/EnableAdd");
            m_goDisableAddMat = GetChildGameObject("AddMaterial/AddLevel/DisableAdd");
            m_btnAddMat = GetChildUIButton("AddMaterial/AddLevel/EnableAdd/Button_AddMat");
            m_goImgAdd = GetChildGameObject("AddMaterial/AddLevel/EnableAdd/Button_AddMat/Image_Add");
            // Initial add-button look: the plus sign is visible, the material logo and icon are
            // hidden, and the upgrade dot stays hidden until ShowUpgradeDot turns it on.
            m_goImgAdd.gameObject.SetActive(true);
            m_goMatLogo = GetChildGameObject("AddMaterial/AddLevel/EnableAdd/Button_AddMat/Image_IconLogo");
            m_goMatLogo.SetActive(false);
            m_imgMatIcon = GetChildUIImage("AddMaterial/AddLevel/EnableAdd/Button_AddMat/Image_Icon");
            m_imgMatIcon.gameObject.SetActive(false);
            m_btnQuickAddMat = GetChildUIButton("AddMaterial/AddLevel/EnableAdd/Button_QuickAddMat");
            m_goUpgradeDot = GetChildGameObject("AddMaterial/AddLevel/EnableAdd/Image_Dot");
            m_goUpgradeDot.SetActive(false);

            // 升星材料
            m_goAddStar = GetChildGameObject("AddMaterial/AddStar");
            m_imgAddStarMatIcon = GetChildUIImage("AddMaterial/AddStar/Image_AddStarMatIcon");
            m_goAddStarMatIconLogo = GetChildGameObject("AddMaterial/AddStar/Image_IconLogo");


            m_textAddMatDesc = GetChildUIText("AddMaterial/NumDetail/Text_Desc");
            m_textAddMatDesc.text = "";
            m_textAddMatNumInfo = GetChildUIText("AddMaterial/NumDetail/Text_NumInfo");
            m_textAddMatNumInfo.text = "";
            // Upgrade area. The operate button and the disabled image each carry a label and a
            // price row, filled later by _updateOperateBtnInfo or RefreshAfterQuickAddMat.
            m_goOperate = GetChildGameObject("Upgrade");
            m_imgDisOperate = GetChildUIImage("Upgrade/Image_DisOperate");
            m_textDisOperate = GetChildUIText("Upgrade/Image_DisOperate/Text_Operate");
            m_textDisOperate.text = "";
            m_btnOperate = GetChildUIButton("Upgrade/Button_Operate");
            m_textOperate = GetChildUIText("Upgrade/Button_Operate/Text_Operate");
            m_textMax = GetChildUIText("Upgrade/Text_Max");
            m_textOperate.text = "";
            m_goDisOperateNumInfo = GetChildGameObject("Upgrade/Image_DisOperate/NumInfo");
            m_imgDisOperateChipIcon = GetChildUIImage("Upgrade/Image_DisOperate/NumInfo/Image_Chip");
            m_imgDisOperateDiamondIcon = GetChildUIImage("Upgrade/Image_DisOperate/NumInfo/Image_Diamond");
            m_textDisOperateCurrencyNum = GetChildUIText("Upgrade/Image_DisOperate/NumInfo/Text_Num");
            m_textDisOperateCurrencyNum.text = "";
            m_goOperateNumInfo = GetChildGameObject("Upgrade/Button_Operate/NumInfo");
            m_imgOperateChipIcon = GetChildUIImage("Upgrade/Button_Operate/NumInfo/Image_Chip");
            m_imgOperateDiamondIcon = GetChildUIImage("Upgrade/Button_Operate/NumInfo/Image_Diamond");
            m_textOperateCurrencyNum = GetChildUIText("Upgrade/Button_Operate/NumInfo/Text_Num");
            m_textOperateCurrencyNum.text = "";
        }

        #endregion ///InitView

        #region ///InitClick

        /// <summary>
        /// Wires the tab control first, then the material, operate and star-tip buttons; each
        /// listener reads the fields stored by RefreshView at click time, not when it is attached.
        /// </summary>
        private void _initClickEvent()
        {
            _initSkillTabBtnClickEvent();

            if (null != m_btnAddMat)
            {
                // Opens the material selection window by dispatching an event; this view only
                // raises the event.
                m_btnAddMat.onClick.AddListener(() =>
                {
                    VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
                    this.dispatcher.Dispatch("ShowRolePropertySelectMatsView");
                });
            }

            if (null != m_btnQuickAddMat)
            {
                m_btnQuickAddMat.onClick.AddListener(() =>
                {
                    VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    // 可成长经验值
                    VELLAVO.ApiModel.GetQuickAddMatApi data = RoleManager.GetInstance().GetLastQuickAddMatData();

                    // 当前角色是否已经达到最大等级(更优判断方式: 直接判断 经验条是否显示 或 增长经验那个UI是否显示, 但目前 按钮的点击事件类没有走MVC流程不好直接取视图对象的值)
                    if (null != data && data.target_level == m_oneGroupCfg.max_level)
                    {
                        // The last quick-add result already reaches the level cap, so a middle tip
                        // is shown and no new quick-add request is sent; with no stored result,
                        // the request goes out.
                        TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        tipParam.Content = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("AlreadyReachMaxExpTip");
                        dispatcher.Dispatch("ShowCommonTip", tipParam);
                        return;
                    }
                    this.dispatcher.Dispatch("RequestQuickAddMat");
                });
            }

            if (null != m_btnOperate)
            {
                m_btnOperate.onClick.AddListener(() =>
                {

                    // Unlocking takes priority over the button state: a role that needs unlocking
                    // sends TryUnlockRole with the selected id, and nothing else in the handler
                    // runs.
                    if (m_curRoleCfg.IsNeedUnlock)
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
                        dispatcher.Dispatch("TryUnlockRole", m_curSelectRoleId);
                        return;
                    }
                    if (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddLevel)
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
                        // The added-experience text is visible only after RefreshAfterQuickAddMat
                        // saw add_exp above zero, and _updateExpInfo hides it again; while it is
                        // hidden no materials are chosen, so the player is told to add some first.
                        if (m_textAddExp.gameObject.activeSelf == false)
                        {
                            TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                            tipParam.Content = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("PleaseAddMatTip");
                            dispatcher.Dispatch("ShowCommonTip", tipParam);
                            return;
                        }

                        // Reuses the last quick-add result: its add_exp sets the price, and its
                        // mat_info_list is sent with the request.
                        var getQuickAddMatData = RoleManager.GetInstance().GetLastQuickAddMatData();
                        // 升级 消耗计算方式: 升级所需数量 乘以 货币因子 = 消耗数量
                        float upgradeLevelCurtFactor = m_oneGroupCfg.GetUpgradeLevelCurrencyFactor * getQuickAddMatData.add_exp;

                        // 当 货币类型是筹码
                        if (m_oneGroupCfg.GetUnlockCurrencyType == VELLAVO.ApiModel.EM_CurrencyType.Chip
                            && VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount - upgradeLevelCurtFactor < 5000)
                        {
                            // Paying in chips in a way that would leave fewer than 5000 asks for
                            // confirmation first. Example: 12000 chips and a cost of 8000 leave
                            // 4000, so the confirm window opens and only its OK callback sends
                            // RequestUpgradeRoleLevel; with 20000 chips the request goes out
                            // directly below.
                            string contentStr = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip").Replace("\\n", "\n");
                            // The localized text has each literal backslash-n turned into a line
                            // break, then takes the chip balance as {0} and the cost as {1}.
                            contentStr = string.Format(contentStr, VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount, upgradeLevelCurtFactor);
                            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(contentStr)
                                .CancelText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("Cancel"))
                                .OKText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("OK"))
                                .OKCallBack(() =>
                                {
                                    dispatcher.Dispatch("RequestUpgradeRoleLevel", new object[] { m_curSelectRoleId, getQuickAddMatData.mat_info_list });
                                }, true)
                                .ShowBlackBg(true)
                            );
                            return;
                        }

                        // A non-chip currency, or enough chips left: send the level-up request
                        // with the selected role and the chosen materials.
                        dispatcher.Dispatch("RequestUpgradeRoleLevel", new object[] { m_curSelectRoleId, getQuickAddMatData.mat_info_list });
                    }
                    else if (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddStar)
                    {
                        VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
                        // A star upgrade needs at least add_star_need_num star materials; with
                        // fewer, a tip is shown and nothing is sent.
                        if (m_oneGroupCfg.own_add_star_mat_num < m_oneGroupCfg.add_star_need_num)
                        {
                            TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                            tipParam.Content = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("NotEnoughAddStarMat");
                            dispatcher.Dispatch("ShowCommonTip", tipParam);
                            return;
                        }

                        // 升星 消耗计算方式: 通用升星条件的数量 乘以 货币因子 = 消耗数量
                        float upgradeStarCurtFactor = m_oneGroupCfg.add_star_need_num * m_oneGroupCfg.GetUpgradeStarFactor;

                        // 当 货币类型是筹码
                        if (m_oneGroupCfg.GetUnlockCurrencyType == VELLAVO.ApiModel.EM_CurrencyType.Chip
                            && VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount - upgradeStarCurtFactor < 5000)
                        {
                            // Same confirmation rule as the level path, priced as
                            // add_star_need_num times the star factor; for example, 5 materials at
                            // factor 200 cost 1000 chips.
                            string contentStr = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip").Replace("\\n", "\n");
                            contentStr = string.Format(contentStr, VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount, upgradeStarCurtFactor);
                            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(contentStr)
                                .CancelText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("Cancel"))
                                .OKText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("OK"))
                                .OKCallBack(() =>
                                {
                                    dispatcher.Dispatch("RequestUpgradeRoleStar", m_curSelectRoleId);
                                }, true)
                                .ShowBlackBg(true)
                            );
                            return;
                        }
                        dispatcher.Dispatch("RequestUpgradeRoleStar", m_curSelectRoleId);
                    }

                });
            }

            if (null != m_BtnStarTip)
            {
                m_BtnStarTip.onClick.AddListener(() =>
                {
                    VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    // Clicks while the tip is already showing do nothing, so the hide timer is not
                    // restarted.
                    if (false == m_goTip.activeSelf)
                    {
                        m_goTip.SetActive(true);

                        // The AutoHideHelper is taken from the tip object, or added to it once,
                        // then cached.
                        if (null == m_tipHelper)
                        {
                            m_tipHelper = m_goTip.GetComponent<AutoHideHelper>();
                            if (null == m_tipHelper)
                            {
                                m_tipHelper = m_goTip.AddComponent<AutoHideHelper>();
                            }
                        }
                        //自动隐藏
                        m_tipHelper.InitHideTime(4f, true);
                    }
                });
            }
        }

        /// <summary>
        /// Toggles the dot marker on the add-level area; does nothing if that node was not found.
        /// </summary>
        public void ShowUpgradeDot(bool bShow)
        {
            if (null == m_goUpgradeDot)
            {
                return;
            }
            m_goUpgradeDot.SetActive(bShow);
        }

        /// <summary>
        /// Uses the AudioTabControl already on this object or adds one, stored as a BaseTabControl;
        /// registers _selectTabCallback and hands over the tab buttons from _initView, whose order
        /// fixes the index passed back.
        /// </summary>
        private void _initSkillTabBtnClickEvent()
        {
            m_tabs = GetComponent<AudioTabControl>();
            if (null == m_tabs)
            {
                m_tabs = gameObject.AddComponent<AudioTabControl>();
            }

            m_tabs.ItemSelectedCallback = _selectTabCallback;
            m_tabs.SetItems(m_goListTabs);
        }

        /// <summary>
        /// 技能切换,及切换后更新对应描述
        /// </summary>
        /// <param name="index"></param>
        private void _selectTabCallback(int index)
        {
            // A missing list, mismatched list lengths, a missing config or an index outside
            // listSkillCfg makes the selection a no-op, so tabs clicked before RefreshView change
            // nothing.
            if (null == m_goListTabs ||
                null == m_listSelectBtnStateChangeObj ||
                m_goListTabs.Count != m_listSelectBtnStateChangeObj.Count ||
                null == m_oneGroupCfg ||
                null == m_oneGroupCfg.listSkillCfg ||
                index < 0 ||
                index >= m_oneGroupCfg.listSkillCfg.Count)
            {
                return;
            }
            var skillCfg = m_oneGroupCfg.listSkillCfg[index];
            // The entry carrying the fixed skill id can never be selected as a tab.
            if (null == skillCfg || skillCfg.skill_id == "10060000")
            {
                return;
            }

            // Only the chosen tab shows its highlight child; for example, index 1 of two tabs
            // highlights tab 1 and puts tab 0 in its normal state.
            for (int i = 0; i < m_goListTabs.Count; ++i)
            {
                bool bEnable = (i == index);
                var btCs = m_listSelectBtnStateChangeObj[i];
                if (null != btCs.goHighlight && null != btCs.goNormal)
                {
                    btCs.goHighlight.SetActive(bEnable);
                    btCs.goNormal.SetActive(!bEnable);
                }
            }

            // 是否已经达到角色最高等级
            if (m_oneGroupCfg.cur_level == m_oneGroupCfg.max_level)
            {
                // At the level cap, only the single block is filled, from the current description;
                // below the cap, the current and next descriptions are each split into their own
                // panels.
                _showSkillDesc(m_textDescAboveText1MaxLevelSkill, m_textDescAboveText2MaxLevelSkill,
                       m_textDescBelowText1MaxLevelSkill, m_textDescBelowText2MaxLevelSkill,
                       m_textDescBelowText3MaxLevelSkill, skillCfg.cur_skill_desc);
            }
            else
            {
                _showSkillDesc(m_textDescAboveText1CurLevelSkill, m_textDescAboveText2CurLevelSkill,
                       m_textDescBelowText1CurLevelSkill, m_textDescBelowText2CurLevelSkill,
                       m_textDescBelowText3CurLevelSkill, skillCfg.cur_skill_desc);

                _showSkillDesc(m_textDescAboveText1NextLevelSkill, m_textDescAboveText2NextLevelSkill,
                       m_textDescBelowText1NextLevelSkill, m_textDescBelowText2NextLevelSkill,
                       m_textDescBelowText3NextLevelSkill, skillCfg.next_skill_desc);
            }

            // Only a change of skill is reported: selecting the tab that already matches
            // using_skill sends no RequestSwitchSkill.
            if (m_oneGroupCfg.using_skill != index)
            {
                dispatcher.Dispatch("RequestSwitchSkill", index);
            }
        }

        /// <summary>
        /// 显示角色技能描述的信息
        /// </summary>
        /// <param name="aboveText1"></param>
        /// <param name="aboveText2"></param>
        /// <param name="belowText1"></param>
        /// <param name="belowText2"></param>
        /// <param name="belowText3"></param>
        /// <param name="skillDesc"></param>
        private void _showSkillDesc(
            UnityEngine.UI.Text aboveText1,
            UnityEngine.UI.Text aboveText2,
            UnityEngine.UI.Text belowText1,
            UnityEngine.UI.Text belowText2,
            UnityEngine.UI.Text belowText3,
            string skillDesc)
        {
            // 如果关键显示控件丢失 则直接返回
            if (null == aboveText1 ||
                null == aboveText2 ||
                null == belowText1 ||
                null == belowText2 ||
                string.IsNullOrEmpty(skillDesc))
            {
                return;
            }

            // Splits a description on brackets. Text before the first '[' goes to aboveText1 with
            // leading spaces removed, and the first bracket's content goes to aboveText2. Text
            // between the first ']' and the second '[' goes to belowText1, trimmed the same way,
            // and the second bracket's content goes to belowText2. Everything after the second ']'
            // goes to belowText3. textModIndex counts closed bracket pairs and picks the above or
            // below targets.
            int startIndex = 0;
            int size = 0;
            int textModIndex = 1;

            // Example: "Gain [10%] chips, then [5] more" gives aboveText1 "Gain ", aboveText2
            // "10%", belowText1 "chips, then ", belowText2 "5" and belowText3 " more"; only
            // leading spaces are stripped, so trailing ones stay.
            for (int index = 0; index < skillDesc.Length; index++)
            {
                // size is just the current position; each substring runs from startIndex up to,
                // but not including, the bracket at size.
                size = index;

                char ch = skillDesc[index];
                //遇'['时候从startIndex取到size，存到text1
                if (ch.Equals('['))
                {
                    if (1 == textModIndex)
                    {
                        aboveText1.text = _removeSpace(true, skillDesc.Substring(startIndex, size - startIndex));//第一个存到Above1，第三个存到Below1
                    }
                    else
                    {
                        belowText1.text = _removeSpace(true, skillDesc.Substring(startIndex, size - startIndex));
                    }

                    // Skip past the bracket so the next piece starts after it.
                    startIndex = size + 1;
                }
                //遇']'时候从startIndex取到size，存到text2
                else if (ch.Equals(']'))
                {

                    if (1 == textModIndex)
                    {
                        aboveText2.text = skillDesc.Substring(startIndex, size - startIndex);//第二个存到Above2，第四个存到Below2
                    }
                    else
                    {
                        belowText2.text = skillDesc.Substring(startIndex, size - startIndex);
                    }

                    startIndex = size + 1;

                    //找到第二组括号了，从startIndex取到最后，存到text3
                    ++textModIndex;
                }

                // Checked in the same iteration as the second ']', so the remainder starts right
                // after that bracket and the loop ends. With fewer than two bracket pairs,
                // belowText3 is never written and any texts not reached keep their earlier
                // content.
                if (textModIndex > 2)
                {
                    string remainString = skillDesc.Substring(startIndex, skillDesc.Length - startIndex);
                    belowText3.text = remainString;
                    break;
                }
            }
        }

        /// <summary>
        /// With bfirst true, counts the run of ' ' characters at the start and returns the rest;
        /// for example, "  abc " becomes "abc ". Only the space character counts, not tabs.
        /// </summary>
        private string _removeSpace(bool bfirst, string content)
        {
            string checkedString = "";

            if (bfirst)//需要去掉前面的空格
            {
                int offsetIndex = 0;

                for (int index = 0; index < content.Length; ++index)
                {
                    char ch = content[index];

                    if (!ch.Equals(' '))
                    {
                        break;
                    }

                    ++offsetIndex;

                }
                checkedString = content.Substring(offsetIndex, content.Length - offsetIndex);
            }
            else//需要去掉后面的空格
            {
                for (int index = content.Length - 1; index >= 0; --index)
                {
                    char ch = content[index];

                    if (!ch.Equals(' '))
                    {
                        break;
                    }

                    checkedString = content.Remove(index);
                }

            }

            return checkedString;
        }

        /// <summary>
        /// Shows the preview after a quick add: extra experience, extra levels, the preview slider,
        /// the material summary and the chip price, comparing info with the stored config. An
        /// add_exp of zero or less hides the preview and puts the plus sign back on the add button.
        /// </summary>
        public void RefreshAfterQuickAddMat(VELLAVO.ApiModel.GetQuickAddMatApi info)
        {
            if (null == info ||
                null == m_textAddLevelDesc ||
                null == m_textAddExp ||
                null == m_textAddLevel ||
                null == m_sliderAddExp)
            {
                return;
            }

            // isValid means the selection adds experience; the level description is hidden first
            // and shown again below only for a level gain or for reaching the cap.
            bool isValid = (info.add_exp > 0);

            m_textAddLevelDesc.gameObject.SetActive(false);
            m_textAddExp.gameObject.SetActive(isValid);
            m_textAddLevel.gameObject.SetActive(isValid);
            m_sliderAddExp.gameObject.SetActive(isValid);

            if (isValid)
            {
                m_textAddExp.text = string.Format("+{0}", info.add_exp);

                // Example: cur_level 3 and target_level 5 with max_level 10 give addLevel 2, so
                // the description reads "x2", the level text reads "+2" and the preview slider
                // fills to 1.
                int addLevel = info.target_level - m_oneGroupCfg.cur_level;

                // 显示 "已升满" 
                if (info.target_level == m_oneGroupCfg.max_level)
                {
                    // Reaching the cap shows the localized max-level text and the gap up to
                    // max_level; for example, level 8 of 10 shows "+2".
                    m_textAddLevelDesc.gameObject.SetActive(true);
                    m_textAddLevelDesc.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("Role_MaxLevel");
                    m_textAddLevel.text = string.Format("+{0}", m_oneGroupCfg.max_level - m_oneGroupCfg.cur_level);
                }
                else
                {
                    // With no level gained, the x-count stays hidden and the level text reads
                    // "+0".
                    if (addLevel > 0)
                    {
                        m_textAddLevelDesc.gameObject.SetActive(true);
                        m_textAddLevelDesc.text = string.Format("x{0}", addLevel);
                    }
                    m_textAddLevel.text = string.Format("+{0}", addLevel);
                }

                // 如果当前预增长的等级 >= 1级 那么预设经验条应该为 1 反之 则使用预期就经验值来显示
                if (null != m_sliderAddExp)
                {
                    // Below one extra level, the slider shows where the experience would land; for
                    // example, cur_exp 50 plus add_exp 30 over max_exp 200 gives 0.4.
                    if (addLevel >= 1)
                    {
                        m_sliderAddExp.value = 1;
                    }
                    else
                    {
                        m_sliderAddExp.value = (float)(info.add_exp + m_oneGroupCfg.cur_exp) / (float)m_oneGroupCfg.max_exp;
                    }
                }
                
            }

            if (isValid)
            {
                // Summary: how many materials are selected, then either the level reached (key
                // CanAddNumLevel) when target_level passes cur_level, or the experience gained
                // (key CanAddExpNum).
                m_textAddMatDesc.text = string.Format(
                    VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("AlreadAdd"),
                    info.select_mat_num);

                bool bLevel = info.target_level > m_oneGroupCfg.cur_level;

                int showNum = bLevel ? info.target_level : info.add_exp;
                string key = bLevel ? "CanAddNumLevel" : "CanAddExpNum";
                m_textAddMatNumInfo.text = string.Format(
                    VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText(key),
                    showNum);
                // With materials chosen, the add button shows the material icon instead of the
                // plus sign; without them, it returns to the plus sign.
                m_goImgAdd.SetActive(false);
                m_goMatLogo.SetActive(false);
                m_imgMatIcon.gameObject.SetActive(true);

            }
            else
            {
                m_goImgAdd.SetActive(true);
                m_goMatLogo.SetActive(false);
                m_imgMatIcon.gameObject.SetActive(false);
            }

            // 升级 消耗计算方式: 升级所需数量 乘以 货币因子 = 消耗数量
            float upgradeLevelCurtFactor = m_oneGroupCfg.GetUpgradeLevelCurrencyFactor * info.add_exp;
            // The price is the level currency factor times add_exp, shown in chips; for example,
            // factor 2.5 and 400 exp give 1000. The active button appears only if the chip balance
            // is at least that, and the cast to long drops any fraction.
            long chipsCount = VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            this._updateCurrencyNum(true, upgradeLevelCurtFactor.ToString(), VELLAVO.ApiModel.EM_CurrencyType.Chip);
            this._showCurrencyIcon(true);

            bool enableOp = (chipsCount >= (long)upgradeLevelCurtFactor);

            m_btnOperate.gameObject.SetActive(enableOp);
            m_imgDisOperate.gameObject.SetActive(!enableOp);

            // _showNumInfo then sets both price rows: the active one when materials are chosen and
            // chips suffice, the disabled one when materials are chosen but chips fall short.
            m_goOperateNumInfo.SetActive(isValid);

            _showNumInfo(isValid, enableOp);
        }

        #endregion ///InitClick

        #region 界面刷新

        /// <summary>
        /// Stores the config and role id, then redraws every section; a null config leaves the view
        /// and its stored state unchanged. _updateRoleName runs first because it sets m_curRoleCfg,
        /// which the skill, material and operate updaters read.
        /// </summary>
        public void RefreshView(
            string role_id,
            VELLAVO.ApiModel.GetOneRoleGroupCfgApi oneGroupCfg)
        {
            if (null == oneGroupCfg)
            {
                return;
            }

            m_oneGroupCfg = oneGroupCfg;
            m_curSelectRoleId = role_id;

            // 人物名称
            this._updateRoleName();

            // 等级
            this._updateLevelInfo();

            // 星级
            this._updateStarInfo();

            // 经验
            this._updateExpInfo();

            // 技能
            this._updateSkillInfo();

            // 右上角
            this._updateAddMatState();

            // 左下角操作按钮
            this._updateOperateBtnInfo();
        }

        // 清除已选材料后，恢复未加材料时的显示
        public void RefreshAfterClearAddedMat()
        {
            // Recomputes from the stored config, which drops the material preview. The level and
            // experience updaters hide the added level, added experience and preview slider, and
            // the material and operate areas return to their no-material look.
            this._updateLevelInfo();
            this._updateExpInfo();
            this._updateAddMatState();
            this._updateOperateBtnInfo();
        }

        // 升级、升星后刷新星级、等级和经验
        public void RefreshStarLevelExpInfo()
        {
            // Skill, material and operate areas are left as they were; only the star, level and
            // experience readouts are rebuilt.
            this._updateLevelInfo();
            this._updateStarInfo();
            this._updateExpInfo();
        }

        /// <summary>
        /// Linear scan of listRoleCfg with no early exit, so the last entry whose role_id equals
        /// m_curSelectRoleId supplies the name and m_curRoleCfg.
        /// </summary>
        private void _updateRoleName()
        {
            if (null == m_oneGroupCfg || null == m_oneGroupCfg.listRoleCfg || null == m_textRoleName)
            {
                return;
            }
            foreach (VELLAVO.ApiModel.RoleCfgApi roleCfg in m_oneGroupCfg.listRoleCfg)
            {
                if (roleCfg.role_id.Equals(m_curSelectRoleId))
                {
                    m_textRoleName.text = roleCfg.role_name;
                    m_curRoleCfg = roleCfg;
                }
            }
        }

        private void _updateLevelInfo()
        {
            if (null == m_oneGroupCfg || null == m_textCurLevel || null == m_textAddLevel || null == m_textMaxLevel)
            {
                return;
            }
            // Example: cur_level 7 and max_level 20 read "Lv.7" and "/20"; the extra-level preview
            // stays hidden until RefreshAfterQuickAddMat shows it.
            m_textCurLevel.text = string.Format("Lv.{0}", m_oneGroupCfg.cur_level);

            if (m_textAddLevel.gameObject.activeSelf)
            {
                m_textAddLevel.gameObject.SetActive(false);
            }

            m_textMaxLevel.text = string.Format("/{0}", m_oneGroupCfg.max_level);
        }

        private void _updateStarInfo()
        {
            if (null == m_oneGroupCfg || null == m_imgHighlightStars || null == m_imgNormalStars || m_imgHighlightStars.Length != m_imgNormalStars.Length)
            {
                return;
            }
            // The first cur_star slots are highlighted and the rest show the empty star; for
            // example, cur_star 2 of 5 lights slots 0 and 1, and a cur_star of 0 leaves all empty.
            for (int i = 0; i < m_imgNormalStars.Length; ++i)
            {
                bool bHighlight = (i < m_oneGroupCfg.cur_star);
                m_imgHighlightStars[i].gameObject.SetActive(bHighlight);
                m_imgNormalStars[i].gameObject.SetActive(!bHighlight);
            }
        }

        private void _updateExpInfo()
        {
            if (null == m_oneGroupCfg)
            {
                return;
            }

            // At max level, the numeric readout is hidden and the description text shows the
            // localized max-level label instead.
            bool bMaxLevel = (m_oneGroupCfg.cur_level == m_oneGroupCfg.max_level);
            m_goTextExp.SetActive(!bMaxLevel);

            m_textCurExp.text = m_oneGroupCfg.cur_exp.ToString();
            m_textCurExp.gameObject.SetActive(!bMaxLevel);
            m_textAddExp.gameObject.SetActive(false);
            m_textAddLevelDesc.gameObject.SetActive(bMaxLevel);
            if (bMaxLevel)
            {
                m_textAddLevelDesc.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("Role_MaxLevel");
            }
            m_textTotalExp.text = string.Format("/{0}", m_oneGroupCfg.max_exp);
            m_textTotalExp.gameObject.SetActive(!bMaxLevel);
            // The bar shows full at max level; otherwise it shows cur_exp over max_exp (50 of 200
            // gives 0.25) and is hidden while cur_exp is 0. The preview bar and added-experience
            // text are hidden, so no earlier material preview stays on screen.
            m_sliderCurExp.gameObject.SetActive(bMaxLevel || (m_oneGroupCfg.cur_exp > 0));
            m_sliderCurExp.value = bMaxLevel ? 1 : ((float)m_oneGroupCfg.cur_exp / (float)m_oneGroupCfg.max_exp);
            m_sliderAddExp.gameObject.SetActive(false);
        }

        private void _updateSkillInfo()
        {
            if (null == m_oneGroupCfg)
            {
                return;
            }

            // All four tab icons start hidden and appear only when their image-load callback
            // reports success.
            m_imgBigIconSkill1.gameObject.SetActive(false);
            m_imgSmallIconSkill1.gameObject.SetActive(false);
            m_imgBigIconSkill2.gameObject.SetActive(false);
            m_imgSmallIconSkill2.gameObject.SetActive(false);
            bool bOnlyOneSkill = false;
            // If any entry has the fixed skill id, the single-skill layout is used instead of the
            // tabs, and that entry itself is never drawn.
            foreach (VELLAVO.ApiModel.RoleSkillCfgApi skillCfg in m_oneGroupCfg.listSkillCfg)
            {
                if (null != skillCfg && skillCfg.skill_id == "10060000")
                {
                    bOnlyOneSkill = true;
                    break;
                }
            }
            // Exactly one of the single-skill layout and the tab row is visible.
            m_goOneSkill.SetActive(bOnlyOneSkill);
            m_goTab.SetActive(!bOnlyOneSkill);
            // All backgrounds share one sprite, named from C_Skill_Icon and the star count; for
            // example, cur_star 3 loads "level-3".
            int curSkillIndex = 1;
            UnityEngine.Sprite defaultSp = VELLAVO.Manager.AssetCacheManager.Instance().LoadSpriteWithCache(
                string.Format(C_Skill_Icon, m_oneGroupCfg.cur_star));
            foreach (VELLAVO.ApiModel.RoleSkillCfgApi skillCfg in m_oneGroupCfg.listSkillCfg)
            {
                if (null != skillCfg && skillCfg.skill_id != "10060000")
                {
                    // In the single layout, each qualifying entry writes the same name and icon
                    // fields, so the last one remains.
                    if (bOnlyOneSkill)
                    {
                        m_textSkillName.text = skillCfg.skill_name;
                        m_imgSkillIconBg.sprite = defaultSp;
                        m_imgSkillIcon.gameObject.SetActive(false);
                        VELLAVO.Manager.LocalImageLoader.GetInstance().LoadImageTexture(
                            m_imgSkillIcon,
                            skillCfg.skill_icon_url,
                            VELLAVO.Manager.EM_LocalLoaderType.ItemImg,
                            null);
                    }
                    else
                    {
                        // curSkillIndex counts drawn skills: the first goes to tab 1, the second
                        // to tab 2, and any later ones are counted but not drawn.
                        if (1 == curSkillIndex)
                        {
                            m_imgSmallIconBgSkill1.sprite = defaultSp;
                            m_imgBigIconBgSkill1.sprite = defaultSp;
                            m_imgBigIconSkill1.gameObject.SetActive(false);
                            m_imgSmallIconSkill1.gameObject.SetActive(false);

                            // Tab 1 loads into its big icon and, on success, copies the sprite to
                            // the small icon and resizes it with ImageHelper.AdaptImageSize.
                            VELLAVO.Manager.LocalImageLoader.GetInstance().LoadImageTexture(
                            m_imgBigIconSkill1,
                            skillCfg.skill_icon_url,
                            VELLAVO.Manager.EM_LocalLoaderType.ItemImg,
                            (UnityEngine.UI.Image img, bool ret) =>
                            {
                                if (ret)
                                {
                                    // 现在有图片了
                                    m_imgBigIconSkill1.gameObject.SetActive(true);
                                    
                                    m_imgSmallIconSkill1.sprite = img.sprite;
                                    VELLAVO.Common.ImageHelper.AdaptImageSize(m_imgSmallIconSkill1);
                                    
                                    m_imgSmallIconSkill1.gameObject.SetActive(true);
                                }
                            });

                            m_textHightSkill1.text = skillCfg.skill_name;
                            m_textNormalSkill1.text = skillCfg.skill_name;
                        }
                        else if (2 == curSkillIndex)
                        {
                            m_imgSmallIconBgSkill2.sprite = defaultSp;
                            m_imgBigIconBgSkill2.sprite = defaultSp;
                            m_imgBigIconSkill2.gameObject.SetActive(false);
                            m_imgSmallIconSkill2.gameObject.SetActive(false);

                            // Tab 2 loads the other way round: into the small icon, copying the
                            // sprite to the big icon on success.
                            VELLAVO.Manager.LocalImageLoader.GetInstance().LoadImageTexture(
                                m_imgSmallIconSkill2,
                                skillCfg.skill_icon_url,
                                VELLAVO.Manager.EM_LocalLoaderType.ItemImg,
                                (UnityEngine.UI.Image img, bool ret) =>
                            {
                                if (ret)
                                {
                                    // 现在有图片了
                                    m_imgSmallIconSkill2.gameObject.SetActive(true);

                                    m_imgBigIconSkill2.sprite = img.sprite;
                                    VELLAVO.Common.ImageHelper.AdaptImageSize(m_imgBigIconSkill2);

                                    m_imgBigIconSkill2.gameObject.SetActive(true);
                                }
                            });

                            m_textHightSkill2.text = skillCfg.skill_name;
                            m_textNormalSkill2.text = skillCfg.skill_name;
                        }

                      
                        ++curSkillIndex;

                    }

                }
            }

            // A role counts as fully upgraded only when it is owned, at max_level and at max_star;
            // an unowned role always uses the current/next layout.
            bool bUnlockState = (m_curRoleCfg.GetRoleOwnState == VELLAVO.ApiModel.RoleCfgApi.EM_RoleOwnState.NotOwn);
            bool bMaxLevel = ((m_oneGroupCfg.cur_level == m_oneGroupCfg.max_level)
                && (m_oneGroupCfg.cur_star == m_oneGroupCfg.max_star)
                && (!bUnlockState));
            m_goNotMaxLevel.SetActive(!bMaxLevel);
            m_goMaxLevel.SetActive(bMaxLevel);

            string curLevelKey = "";
            string nextLevelKey = "";

            // Title keys: an unowned role gets the after-unlock and max-level titles; a fully
            // upgraded role sets the single block's title and leaves both keys empty; otherwise
            // the current title is paired with a next-star title when only stars remain, or with a
            // next-level title.
            if (bUnlockState)
            {
                // 解锁后生效标题 和 满等级生效标题
                // bmp: 技能说明(W)_HS3.0
                curLevelKey = "Skill_AfterUnlock";
                nextLevelKey = "Skill_MaxLevel";
            }
            else if (bMaxLevel)
            {
                // 技能标题
                // 满等级并且满星才处于这个标题
                m_textMaxLevelTitleSkill.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("Skill_MaxLevel");
            }
            else
            {
                // 当前技能生效 和 下一等级生效标题
                // bmp: 技能说明(W)_HS3.0
                curLevelKey = "Skill_Current";
                if (m_oneGroupCfg.cur_level == m_oneGroupCfg.max_level)
                {
                    nextLevelKey = "Skill_NextStar";
                }
                else
                {
                    nextLevelKey = "Skill_NextLevel";
                }
            }
            // Both panel titles are looked up in every case, including with the empty keys left by
            // the fully upgraded branch, whose panels are hidden.
            m_textTitleCurLevelSkill.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText(curLevelKey);
            m_textTitleNextLevelSkill.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText(nextLevelKey);

            // using_skill picks which skill's description fills the panels; an out-of-range value
            // leaves the previous texts in place.
            if (m_oneGroupCfg.using_skill >= 0 && m_oneGroupCfg.using_skill < m_oneGroupCfg.listSkillCfg.Count)
            {
                VELLAVO.ApiModel.RoleSkillCfgApi curSkillCfg = m_oneGroupCfg.listSkillCfg[m_oneGroupCfg.using_skill];
                if (null != curSkillCfg)
                {
                    // 设置主显示技能描述
                    if (bMaxLevel)
                    {
                        _showSkillDesc(m_textDescAboveText1MaxLevelSkill, m_textDescAboveText2MaxLevelSkill,
                               m_textDescBelowText1MaxLevelSkill, m_textDescBelowText2MaxLevelSkill,
                               m_textDescBelowText3MaxLevelSkill, curSkillCfg.cur_skill_desc);
                    }
                    else
                    {
                        _showSkillDesc(m_textDescAboveText1CurLevelSkill, m_textDescAboveText2CurLevelSkill,
                           m_textDescBelowText1CurLevelSkill, m_textDescBelowText2CurLevelSkill,
                           m_textDescBelowText3CurLevelSkill, curSkillCfg.cur_skill_desc);

                        _showSkillDesc(m_textDescAboveText1NextLevelSkill, m_textDescAboveText2NextLevelSkill,
                       m_textDescBelowText1NextLevelSkill, m_textDescBelowText2NextLevelSkill,
                       m_textDescBelowText3NextLevelSkill, curSkillCfg.next_skill_desc);
                    }
                }
            }

            // 设置当前技能选择の下标 及界面更新
            if (null != m_oneGroupCfg)
            {
                // A negative using_skill falls back to the first tab.
                int selectedTabNum = (m_oneGroupCfg.using_skill < 0) ? 0 : m_oneGroupCfg.using_skill;
                m_tabs.SetSelectedTab(selectedTabNum, true);
            }
        }

        private void _updateAddMatState()
        {
            if (null == m_oneGroupCfg)
            {
                return;
            }
            // Exactly one of the level and star material areas is visible, chosen by the button
            // state.
            bool bAddStar = (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddStar);
            m_goAddLevel.SetActive(!bAddStar);
            m_goAddStar.SetActive(bAddStar);
            if (!bAddStar)
            {
                // Level materials can be added only when the role is owned forever, at least one
                // level material is owned, and the state is neither CommonSoon nor MaxLevel; for
                // example, an owned role with 0 materials gets the disabled variant.
                bool canAddState = (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.CommonSoon
                    || m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.MaxLevel);
                bool canAddState2 = m_curRoleCfg.GetRoleOwnState == VELLAVO.ApiModel.RoleCfgApi.EM_RoleOwnState.OwnForever
                    && m_oneGroupCfg.own_add_level_mat_num > 0;

                bool bCanAddMat = (canAddState2 && !canAddState);
                m_goEnableAddMat.SetActive(bCanAddMat);
                m_goDisableAddMat.SetActive(!bCanAddMat);
                // When adding is possible, the button shows the plus sign; otherwise it shows the
                // material icon and logo.
                m_goImgAdd.gameObject.SetActive(bCanAddMat);
                m_imgMatIcon.gameObject.SetActive(!bCanAddMat);
                m_goMatLogo.SetActive(!bCanAddMat);

                m_textAddMatDesc.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("ClickAddMat");
                m_textAddMatNumInfo.text = string.Format(
                    VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("CurOwnNum"),
                    m_oneGroupCfg.own_add_level_mat_num);

                // The owned count is drawn in the colour parsed from the hex string; green is only
                // the starting value of c passed to TryParseHtmlString.
                UnityEngine.Color c = UnityEngine.Color.green;
                UnityEngine.ColorUtility.TryParseHtmlString("#BE7F42", out c);
                m_textAddMatNumInfo.color = c;
            }
            else
            {
                // The logo shows until the material icon loads. On success, the icon is revealed
                // at 80 by 80 and the logo hidden; on failure, the logo stays.
                m_goAddStarMatIconLogo.SetActive(true);
                m_imgAddStarMatIcon.gameObject.SetActive(false);

                VELLAVO.Manager.LocalImageLoader.GetInstance().LoadImageTexture(
                    m_imgAddStarMatIcon,
                    m_oneGroupCfg.mat_url,
                    VELLAVO.Manager.EM_LocalLoaderType.ItemImg,
                    (UnityEngine.UI.Image img, bool ret) =>
                {
                    if (ret)
                    {
                        m_imgAddStarMatIcon.gameObject.SetActive(true);
                        m_imgAddStarMatIcon.rectTransform.sizeDelta = new UnityEngine.Vector2(80, 80);
                    }
                    m_goAddStarMatIconLogo.gameObject.SetActive(!ret);
                });
                m_textAddMatDesc.text = m_oneGroupCfg.mat_name;
                // The count reads label:owned/needed, for example 3/5, drawn in the hex colour
                // when owned meets the need and in red otherwise.
                m_textAddMatNumInfo.text = string.Format(
                    "{0}:{1}/{2}",
                    VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("NeedNum"),
                    m_oneGroupCfg.own_add_star_mat_num,
                    m_oneGroupCfg.add_star_need_num);
                if (m_oneGroupCfg.own_add_star_mat_num >= m_oneGroupCfg.add_star_need_num)
                {
                    UnityEngine.Color c = UnityEngine.Color.green;
                    UnityEngine.ColorUtility.TryParseHtmlString("#BE7F42", out c);
                    m_textAddMatNumInfo.color = c;
                }
                else
                {
                    m_textAddMatNumInfo.color = UnityEngine.Color.red;
                }
            }
        }

        /// <summary>
        /// Toggles the Button component rather than its game object, so the button stays visible
        /// but stops reacting to clicks while disabled.
        /// </summary>
        public void EnableOperateBtn(bool enable)
        {
            if(null==m_btnOperate)
            {
                return;
            }
            m_btnOperate.enabled = enable;
        }

        private void _updateOperateBtnInfo()
        {
            if (null == m_oneGroupCfg)
            {
                return;
            }

            // A role in the ComingSoon using state hides the whole operate area, though its texts
            // are still filled below.
            bool bCommingsoon = (m_curRoleCfg.GetRoleUsingState == VELLAVO.ApiModel.RoleCfgApi.EM_RoleUsingState.ComingSoon);
            m_goOperate.SetActive(!bCommingsoon);
            string key = "";
            bool bValid = true;
            // Label key by priority: unlock, then add level, add star, max level. Any other state
            // leaves the key empty with bValid true; that matches none of the branches below, so
            // the disabled image is shown.
            if (m_curRoleCfg.IsNeedUnlock)
            {
                key = "Role_Unlock";
                bValid = true;
            }
            else if (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddLevel)
            {
                key = "Role_AddLevel";
                bValid = true;
            }
            else if (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddStar)
            {
                key = "Role_AddStar";
                bValid = true;
            }
            else if (m_oneGroupCfg.GetRolePropertyBtnState == VELLAVO.ApiModel.GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.MaxLevel)
            {
                key = "Role_MaxLevel";
                bValid = false;
            }
            // Price rows, currency icons, numbers and the max text are reset before the chosen
            // branch turns on what it needs.
            this._showNumInfo(false);

            m_textOperate.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText(key);
            m_textDisOperate.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText(key);

            this._showCurrencyIcon(false);
            _updateCurrencyNum(false);
            m_textMax.gameObject.SetActive(false);

            if (bValid)
            {
                int currencyNum = 0;
                bool bCanOperate = false;
                // Unlock shows the configured price in chips or diamonds, with the matching icon,
                // and keeps the active button.
                if (key == "Role_Unlock")
                {
                    // num set value
                    currencyNum = m_oneGroupCfg.currency_num;
                    bool bChip = (m_oneGroupCfg.GetUnlockCurrencyType == VELLAVO.ApiModel.EM_CurrencyType.Chip);
                    this._showCurrencyIcon(true, bChip);
                    long ownCurrencyNum = bChip ? VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount : VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._diamondsCount;
                    _updateCurrencyNum(true, currencyNum.ToString(), m_oneGroupCfg.GetUnlockCurrencyType);
                    bCanOperate = true;
                    _showNumInfo(true, bCanOperate);
                }
                else if (key == "Role_AddLevel")
                {
                    // Add level shows no price here; the price appears after materials are chosen,
                    // through RefreshAfterQuickAddMat.
                    bCanOperate = true;
                    _showNumInfo(false);
                    _updateCurrencyNum(false);
                }
                else if (key == "Role_AddStar")
                {
                    // The star price is add_star_need_num times the star factor, truncated to int
                    // (5 and 200.5 give 1002); the active button needs both enough chips and
                    // enough star materials.
                    currencyNum = (int)(m_oneGroupCfg.add_star_need_num * m_oneGroupCfg.GetUpgradeStarFactor);
                    long chipsCount = VELLAVO.Manager.UserInfoManager.Instance()._selfBaseInfo._chipsCount;
                    this._showCurrencyIcon(true);
                    this._updateCurrencyNum(true, currencyNum.ToString(), VELLAVO.ApiModel.EM_CurrencyType.Chip);
                    bCanOperate = ((chipsCount >= currencyNum) && (m_oneGroupCfg.own_add_star_mat_num >= m_oneGroupCfg.add_star_need_num));
                    _showNumInfo(true, bCanOperate);
                }

                m_btnOperate.gameObject.SetActive(bCanOperate);
                m_imgDisOperate.gameObject.SetActive(!bCanOperate);
            }
            else
            {
                // At max level, both button variants are hidden and only the localized max text
                // remains.
                m_btnOperate.gameObject.SetActive(false);
                m_imgDisOperate.gameObject.SetActive(false);
                m_textMax.text = VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText(key);
                m_textMax.gameObject.SetActive(true);
            }
        }
 
        /// <summary>
        /// Sets the chip and diamond icons on both price rows together; with bShow false all four
        /// are hidden, otherwise exactly one currency shows in each row.
        /// </summary>
        private void _showCurrencyIcon(bool bShow, bool bChip = true)
        {
            if (null == m_imgOperateChipIcon
                || null == m_imgDisOperateChipIcon
                || null == m_imgOperateDiamondIcon
                || null == m_imgDisOperateDiamondIcon)
            {
                return;
            }
            m_imgOperateChipIcon.gameObject.SetActive(bShow && bChip);
            m_imgDisOperateChipIcon.gameObject.SetActive(bShow && bChip);
            m_imgOperateDiamondIcon.gameObject.SetActive(bShow && (!bChip));
            m_imgDisOperateDiamondIcon.gameObject.SetActive(bShow && (!bChip));
        }

        /// <summary>
        /// At most one price row is visible: the active one when bCanOperate is true, the disabled
        /// one when it is false, and neither when bShow is false.
        /// </summary>
        private void _showNumInfo(bool bShow, bool bCanOperate = true)
        {
            if (null == m_goOperateNumInfo
                || null == m_goDisOperateNumInfo)
            {
                return;
            }
            m_goOperateNumInfo.SetActive(bShow && bCanOperate);
            m_goDisOperateNumInfo.SetActive(bShow && (!bCanOperate));
        }

        /// <summary>
        /// Writes the same price to both rows; chip amounts pass through FormatUtil.GetFormatSize,
        /// and other currencies are shown as given.
        /// </summary>
        private void _updateCurrencyNum(bool bShow, string num = "", VELLAVO.ApiModel.EM_CurrencyType currencyType = VELLAVO.ApiModel.EM_CurrencyType.Chip)
        {
            if (null == m_textOperateCurrencyNum || null == m_textDisOperateCurrencyNum)
            {
                return;
            }
            m_textOperateCurrencyNum.gameObject.SetActive(bShow);
            m_textDisOperateCurrencyNum.gameObject.SetActive(bShow);
            if (bShow)
            {
                if (currencyType == VELLAVO.ApiModel.EM_CurrencyType.Chip)
                {
                    num = VELLAVO.Utils.FormatUtil.GetFormatSize(num);
                }
                m_textOperateCurrencyNum.text = num;
                m_textDisOperateCurrencyNum.text = num;
            }
        }
        #endregion
    }
}
