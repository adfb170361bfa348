/*
 * Drives the role property panel that unlocks a role, raises its level with selected materials, or
 * raises its star. Init caches the child UI nodes and binds the five button listeners. Refresh
 * stores the role id and group config, hides everything through Reset, and then activates one
 * layout: unlock, add level or add star. RefreshAfterAddMat fills the add-level layout from
 * quick-add results. Each click handler does nothing until EnableButtonClick(true). The handlers
 * read the stored config, so Refresh must run first, and they ask for actions only by dispatching
 * named events.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.Views;

/// <summary>
/// GetChildGameObject, GetChildUIButton, GetChildUIText, GetChildUIImage and dispatcher are not
/// declared in this class and come from UIView.
/// </summary>
public class RolePropertyUpgradePlugin : UIView
{
    // Constant variables
    private const string C_Res_UpLv = "Food_Box";

    /// <summary>
    /// Label, owned count and needed count. For example, the "NeedNum" text with 3 owned and 5
    /// needed gives "&lt;label&gt;:3/5".
    /// </summary>
    private const string C_Format_CountAndOwnNeed = "{0}:{1}/{2}";
    /// <summary>
    /// Used only when none are owned. With 5 needed it gives "0/5".
    /// </summary>
    private const string C_Format_OwnNeed = "{0}/{1}";

    /// <summary>
    /// Not a real constant: Init fills it from a hex string, and until then it holds the default
    /// Color.
    /// </summary>
    private Color C_Col_NotEnoughMat;

    private GameObject m_RootCanAddMat;             // Enable add mat button
    private GameObject m_RootCannotAddMat;          // Disable add mat button
    private GameObject m_RootBelowBtnCanUnlock;     // Need unlock
    private GameObject m_RootBelowBtnUpgradeLevel;  // Can be upgraded
    private GameObject m_RootBelowBtnUpgradeStar;   // Can be upgraded star
    private GameObject m_RootBelowBtnCannotOperate; // Max upgrade and can't upgrade star yet
    private GameObject m_RootBelowBtnMaxLevel;      // Max star

    private UnityEngine.UI.Text m_TextOperateTips;          // Add level and star and unlock operate tips
    private UnityEngine.UI.Text m_TextCurStateTips;         // Add level and star and unlock material info tips

    private UnityEngine.UI.Text m_TextButton;               // Unlock/Levelup/Starup button text
    private UnityEngine.UI.Text m_TextPrice_Unlock;         // Unlock consume price
    /// <summary>
    /// Chip and diamond icons are alternatives beside the unlock price. NumInfo is the row that
    /// holds the icon and the price text.
    /// </summary>
    private GameObject m_RootChip_Unlock;
    private GameObject m_RootDiamond_Unlock;
    private GameObject m_RootNum_Unlock;

    private UnityEngine.UI.Text m_TextPrice_UpLvl;          // Upgrade level consume price
    private GameObject m_RootChip_UpLvl;
    private GameObject m_RootDiamond_UpLvl;
    private GameObject m_RootNum_UpLvl;

    private UnityEngine.UI.Text m_TextPrice_UpStar;         // Upgrade star consume price
    private GameObject m_RootChip_UpStar;
    private GameObject m_RootDiamond_UpStar;
    private GameObject m_RootNum_UpStar;

    private Button m_BtnAddMat;                     // Select mat
    private Button m_BtnAddMatAuto;                 // Auto select mat
    private Button m_BtnUpgrade_lvl;
    private Button m_BtnUpgrade_Star;
    private Button m_BtnUnlock;

    private GameObject m_RootAddMat_UpLvl;
    private UnityEngine.UI.Image m_ImgSelectedMatIcon_UpLvl;
    private GameObject m_RootAddMat_UpStar;
    private UnityEngine.UI.Image m_ImgSelectedMatIcon_UpStar;

    /// <summary>
    /// Outer "AddMaterial" panel. Reset hides it, and only the add-level and add-star layouts show
    /// it again.
    /// </summary>
    private GameObject m_RootUpgradeAddMat;

    // Data info
    private string m_CurSelectRoleID = string.Empty;
    /// <summary>
    /// Null until Refresh. Every refresh helper and click handler reads it.
    /// </summary>
    private VELLAVO.ApiModel.GetOneRoleGroupCfgApi m_CurRoleCfg = null;
    /// <summary>
    /// Set from outside this class. OnClickUpgradeLevel sends a request only when this is true and
    /// cached quick-add data exists.
    /// </summary>
    public bool IsAddedMat { get; set; }
    /// <summary>
    /// Starts false, so every button handler ignores clicks until EnableButtonClick(true) is
    /// called.
    /// </summary>
    private bool m_CanClick = false;            // Can click button

    /// <summary>
    /// Must run before Refresh so that the color and node references exist.
    /// </summary>
    public void Init()
    {
        ColorUtility.TryParseHtmlString("#BE7F42", out C_Col_NotEnoughMat);

        // Binds nodes after the color is parsed. The parse has no dependency on the view.
        InitView();
    }

    /// <summary>
    /// Each lookup is guarded by a null check, so a second call only fills references still
    /// missing. Listeners are added only when a button is first found, so repeated calls do not
    /// register duplicate handlers.
    /// </summary>
    private void InitView()
    {
        if (null == m_RootUpgradeAddMat)
        {
            m_RootUpgradeAddMat = GetChildGameObject("AddMaterial");
        }

        if (null == m_RootCanAddMat)
        {
            m_RootCanAddMat = GetChildGameObject("AddMaterial/AddLevel/EnableAdd");
        }

        if (null == m_RootCannotAddMat)
        {
            m_RootCannotAddMat = GetChildGameObject("AddMaterial/AddLevel/DisableAdd");
        }

        if (null == m_RootBelowBtnCanUnlock)
        {
            m_RootBelowBtnCanUnlock = GetChildGameObject("Upgrade/Button_Unlock");
        }

        if (null == m_RootBelowBtnUpgradeLevel)
        {
            m_RootBelowBtnUpgradeLevel = GetChildGameObject("Upgrade/Button_UpgradeLevel");
        }

        if (null == m_RootBelowBtnUpgradeStar)
        {
            m_RootBelowBtnUpgradeStar = GetChildGameObject("Upgrade/Button_UpgradeStar");
        }
        
        if (null == m_RootBelowBtnCannotOperate)
        {
            m_RootBelowBtnCannotOperate = GetChildGameObject("Upgrade/Image_DisOperate");
        }

        if (null == m_RootBelowBtnMaxLevel)
        {
            m_RootBelowBtnMaxLevel = GetChildGameObject("Upgrade/Text_Max");
        }

        if (null == m_BtnAddMat)
        {
            // The Image_Icon under this button is the slot where the selected level material icon
            // appears (see m_ImgSelectedMatIcon_UpLvl).
            m_BtnAddMat = GetChildUIButton("AddMaterial/AddLevel/EnableAdd/Button_AddMat");
            if (null != m_BtnAddMat)
            {
                m_BtnAddMat.onClick.AddListener(OnClickSelectMat);
            }
        }

        if (null == m_BtnAddMatAuto)
        {
            m_BtnAddMatAuto = GetChildUIButton("AddMaterial/AddLevel/EnableAdd/Button_QuickAddMat");
            if (null != m_BtnAddMatAuto)
            {
                m_BtnAddMatAuto.onClick.AddListener(OnClickAutoSelectMat);
            }
        }

        if (null == m_BtnUpgrade_lvl)
        {
            // The same node as m_RootBelowBtnUpgradeLevel, fetched again as a Button for its click
            // event. Reset hides it through both references.
            m_BtnUpgrade_lvl = GetChildUIButton("Upgrade/Button_UpgradeLevel");
            if (null != m_BtnUpgrade_lvl)
            {
                m_BtnUpgrade_lvl.onClick.AddListener(OnClickUpgradeLevel);
            }
        }

        if (null == m_BtnUpgrade_Star)
        {
            m_BtnUpgrade_Star = GetChildUIButton("Upgrade/Button_UpgradeStar");
            if (null != m_BtnUpgrade_Star)
            {
                m_BtnUpgrade_Star.onClick.AddListener(OnClickUpgradeStar);
            }
        }

        if (null == m_BtnUnlock)
        {
            // The same node as m_RootBelowBtnCanUnlock, fetched as a Button. Only this reference
            // is shown again by RefreshUnlockBaseView.
            m_BtnUnlock = GetChildUIButton("Upgrade/Button_Unlock");
            if (null != m_BtnUnlock)
            {
                m_BtnUnlock.onClick.AddListener(OnClickUnlock);
            }
        }

        if (null == m_TextOperateTips)
        {
            m_TextOperateTips = GetChildUIText("AddMaterial/NumDetail/Text_Desc");
        }

        if (null == m_TextCurStateTips)
        {
            m_TextCurStateTips = GetChildUIText("AddMaterial/NumDetail/Text_NumInfo");
        }

        // Unlock/Upgrade

        if (null == m_RootChip_Unlock)
        {
            // Each of the three bottom buttons has its own NumInfo row with a chip icon, a diamond
            // icon and a price text. These are fetched in sets for unlock, level and star.
            m_RootChip_Unlock = GetChildGameObject("Upgrade/Button_Unlock/NumInfo/Image_Chip");
        }

        if (null == m_RootDiamond_Unlock)
        {
            m_RootDiamond_Unlock = GetChildGameObject("Upgrade/Button_Unlock/NumInfo/Image_Diamond");
        }

        if (null == m_TextPrice_Unlock)
        {
            m_TextPrice_Unlock = GetChildUIText("Upgrade/Button_Unlock/NumInfo/Text_Num");
        }

        if (null == m_RootNum_Unlock)
        {
            m_RootNum_Unlock = GetChildGameObject("Upgrade/Button_Unlock/NumInfo");
        }

        if (null == m_RootChip_UpLvl)
        {
            m_RootChip_UpLvl = GetChildGameObject("Upgrade/Button_UpgradeLevel/NumInfo/Image_Chip");
        }

        if (null == m_RootDiamond_UpLvl)
        {
            m_RootDiamond_UpLvl = GetChildGameObject("Upgrade/Button_UpgradeLevel/NumInfo/Image_Diamond");
        }

        if (null == m_TextPrice_UpLvl)
        {
            m_TextPrice_UpLvl = GetChildUIText("Upgrade/Button_UpgradeLevel/NumInfo/Text_Num");
        }

        if (null == m_RootNum_UpLvl)
        {
            m_RootNum_UpLvl = GetChildGameObject("Upgrade/Button_UpgradeLevel/NumInfo");
        }

        if (null == m_RootChip_UpStar)
        {
            m_RootChip_UpStar = GetChildGameObject("Upgrade/Button_UpgradeStar/NumInfo/Image_Chip");
        }

        if (null == m_RootDiamond_UpStar)
        {
            m_RootDiamond_UpStar = GetChildGameObject("Upgrade/Button_UpgradeStar/NumInfo/Image_Diamond");
        }

        if (null == m_TextPrice_UpStar)
        {
            m_TextPrice_UpStar = GetChildUIText("Upgrade/Button_UpgradeStar/NumInfo/Text_Num");
        }

        if (null == m_RootNum_UpStar)
        {
            m_RootNum_UpStar = GetChildGameObject("Upgrade/Button_UpgradeStar/NumInfo");
        }

        if (null == m_RootAddMat_UpLvl)
        {
            m_RootAddMat_UpLvl = GetChildGameObject("AddMaterial/AddLevel");
        }

        if (null == m_ImgSelectedMatIcon_UpLvl)
        {
            // The icon sits inside the add-material button, so it is hidden whenever the EnableAdd
            // root is hidden.
            m_ImgSelectedMatIcon_UpLvl = GetChildUIImage("AddMaterial/AddLevel/EnableAdd/Button_AddMat/Image_Icon");
        }

        if (null == m_RootAddMat_UpStar)
        {
            m_RootAddMat_UpStar = GetChildGameObject("AddMaterial/AddStar");
        }

        if (null == m_ImgSelectedMatIcon_UpStar)
        {
            // The star material icon lies outside EnableAdd, so it can be shown even when adding
            // is not possible.
            m_ImgSelectedMatIcon_UpStar = GetChildUIImage("AddMaterial/AddStar/Image_AddStarMatIcon");
        }
    }

    /// <summary>
    /// Refresh add material view
    /// </summary>
    /// <param name="pRoleID"></param>
    /// <param name="pInfo"></param>
    public void Refresh(string pRoleID, GetOneRoleGroupCfgApi pInfo)
    {
        // Stored first because the helpers called below and the later click handlers read these
        // fields rather than the parameters.
        m_CurSelectRoleID = pRoleID;
        m_CurRoleCfg = pInfo;

        // Every layout helper only activates nodes. Without this reset, nodes from the previously
        // shown role or state would stay visible.
        Reset();

        bool needUnlock = false;
        // Scans the whole list without breaking. Any matching entry that needs unlocking forces
        // the unlock layout, so duplicates change nothing. An empty list leaves needUnlock false.
        // A null pInfo throws here.
        for (int i = 0; i < pInfo.listRoleCfg.Count; i ++)
        {
            if (pInfo.listRoleCfg[i].role_id == pRoleID && pInfo.listRoleCfg[i].IsNeedUnlock)
            {
                needUnlock = true;
            }
        }


        GetOneRoleGroupCfgApi.EM_RolePropertyBtnState btnState = pInfo.GetRolePropertyBtnState;
        // The per-role flag overrides the group state. For example, a group in AddStar whose
        // selected role needs unlocking shows the unlock layout.
        if (needUnlock) btnState = GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.Unlock;
        switch (btnState)
        {
            // Any other state leaves the panel fully hidden after Reset.
            default:
                break;
            case GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddLevel:
                RefreshUpgradeLevelBaseViewBeforeAddMat();
                RefreshUpgradeLevelTextViewBeforeAddMat();
                break;
            case GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddStar:
                RefreshUpgradeStarBaseViewBeforeAddMat();
                RefreshUpgradeStarTextViewBeforeAddMat();
                break;
            case GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.Unlock:
                RefreshUnlockBaseView();
                break;
        }
    }

    /// <summary>
    /// After select mat, refresh view
    /// </summary>
    /// <param name="pMatInfo"></param>
    public void RefreshAfterAddMat(GetQuickAddMatApi pMatInfo)
    {
        // Calls made before Refresh are ignored.
        if (null == m_CurRoleCfg)
        {
            return;
        }

        // Only the add-level layout uses quick-add results. In the star and unlock states this
        // call changes nothing.
        GetOneRoleGroupCfgApi.EM_RolePropertyBtnState btnState = m_CurRoleCfg.GetRolePropertyBtnState;
        if (btnState == GetOneRoleGroupCfgApi.EM_RolePropertyBtnState.AddLevel)
        {
            // 刷新图标
            RefreshUpgradeLevelBaseViewAfterAddMat();
            // 刷新文字、数量
            RefreshUpgradeLevelTextViewAfterAddMat(pMatInfo);
        }
    }

    /// <summary>
    /// To prevent double clicking on the button
    /// </summary>
    /// <param name="pCanClick"></param>
    public void EnableButtonClick(bool pCanClick)
    { 
        // Controls the early return at the top of all five click handlers.
        m_CanClick = pCanClick;
    }

    /// <summary>
    /// Refresh unlock base view
    /// </summary>
    private void RefreshUnlockBaseView()
    {
        // Shows the unlock button with its price and currency icon, and shows the add-material
        // slot in its disabled form.
        if (null == m_CurRoleCfg)
        {
            return;
        }

        // root
        if (null != m_RootNum_Unlock)
        {
            m_RootNum_Unlock.SetActive(true);
        }

        // unlock button
        if (null != m_BtnUnlock)
        {
            m_BtnUnlock.gameObject.SetActive(true);
        }

        // unlock price
        if (null != m_TextPrice_Unlock)
        {
            // The price comes from currency_num, is converted to a string, and is then passed
            // through FormatUtil.GetFormatSize for display.
            m_TextPrice_Unlock.text = FormatUtil.GetFormatSize(m_CurRoleCfg.currency_num.ToString());
        }

        // currency type
        if (m_CurRoleCfg.GetUnlockCurrencyType == VELLAVO.ApiModel.EM_CurrencyType.Chip)
        {
            // root
            if (null != m_RootChip_Unlock)
            {
                // Only Chip selects the chip icon. Every other currency type falls to the diamond
                // icon below.
                m_RootChip_Unlock.SetActive(true);
            }
        }
        else
        {
            // root
            if (null != m_RootDiamond_Unlock)
            {
                m_RootDiamond_Unlock.SetActive(true);
            }
        }

        // Disable add mat button
        if (null != m_RootCannotAddMat)
        {
            // In the unlock state the add-material slot is always shown in its disabled form.
            m_RootCannotAddMat.SetActive(true);
        }
    }

    /// <summary>
    /// Refresh upgrade level base info (Before select mat)
    /// </summary>
    private void RefreshUpgradeLevelBaseViewBeforeAddMat()
    {
        if (null == m_CurRoleCfg)
        {
            return;
        }

        // 添加素材界面
        if (null != m_RootUpgradeAddMat)
        {
            // The panel, the level material area and the level button are shown in every add-level
            // case, including at max level.
            m_RootUpgradeAddMat.SetActive(true);
        }

        // 升级素材区域
        if (null != m_RootAddMat_UpLvl)
        {
            m_RootAddMat_UpLvl.SetActive(true);
        }

        // 底部按钮
        if (null != m_BtnUpgrade_lvl)
        {
            m_BtnUpgrade_lvl.gameObject.SetActive(true);
        }

        // Only exact equality counts as max level. For example, level 10 of 10 shows Text_Max and
        // neither add-material root.
        if (m_CurRoleCfg.cur_level == m_CurRoleCfg.max_level)
        {
            // 根节点
            if (null != m_RootBelowBtnMaxLevel)
            {
                m_RootBelowBtnMaxLevel.SetActive(true);
            }
        }
        else
        {
            // Below max, the owned count selects the slot. Level 3 of 10 with 0 owned shows
            // DisableAdd, and with 4 owned it shows EnableAdd.
            if (m_CurRoleCfg.own_add_level_mat_num > 0)
            {
                // root
                if (null != m_RootCanAddMat)
                {
                    m_RootCanAddMat.SetActive(true);
                }
            }
            else
            {
                // 根节点
                if (null != m_RootCannotAddMat)
                {
                    m_RootCannotAddMat.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Refresh upgrade level base info (after select mat)
    /// </summary>
    private void RefreshUpgradeLevelBaseViewAfterAddMat()
    {
        if (null == m_CurRoleCfg)
        {
            return;
        }

        // 图标
        if (null != m_ImgSelectedMatIcon_UpLvl)
        {
            // Hidden before loading so the old sprite does not appear. It is shown, and resized to
            // 80x80, only when the callback reports success; on failure it stays hidden.
            m_ImgSelectedMatIcon_UpLvl.gameObject.SetActive(false);

            LocalImageLoader.GetInstance().LoadImageTexture(m_ImgSelectedMatIcon_UpLvl, C_Res_UpLv, EM_LocalLoaderType.ItemImg, (Image img, bool ret) => {
                if (ret)
                {
                    m_ImgSelectedMatIcon_UpLvl.gameObject.SetActive(true);
                    m_ImgSelectedMatIcon_UpLvl.rectTransform.sizeDelta = new Vector2(80, 80);
                }
            });
        }

        // 花费区域
        if (null != m_RootNum_UpLvl)
        {
            // The level cost row always uses the chip icon. The diamond icon is never activated
            // for the level cost.
            m_RootNum_UpLvl.SetActive(true);
        }

        // 根节点
        if (null != m_RootChip_UpLvl)
        {
            m_RootChip_UpLvl.SetActive(true);
        }
    }

    /// <summary>
    /// Refresh upgrade level text info (before select mat)
    /// </summary>
    private void RefreshUpgradeLevelTextViewBeforeAddMat()
    {
        // Needs both text fields. It reads m_CurRoleCfg directly and relies on Refresh having set
        // it before this call.
        if (null == m_TextCurStateTips || null == m_TextOperateTips)
        {
            return;
        }

        // The localized "CurOwnNum" text receives the owned level-material count as its first
        // argument.
        m_TextCurStateTips.text = string.Format(LocalizationManager.Instance().GetLocalizationText("CurOwnNum"), m_CurRoleCfg.own_add_level_mat_num);
        // Any owned material gives green text and the "ClickAddMat" hint. Zero owned gives the
        // "NoMat" hint and the not-enough color.
        if (m_CurRoleCfg.own_add_level_mat_num > 0)
        {
            m_TextOperateTips.text = LocalizationManager.Instance().GetLocalizationText("ClickAddMat");
            m_TextCurStateTips.color = Color.green;
        }
        else
        {
            
            m_TextOperateTips.text = LocalizationManager.Instance().GetLocalizationText("NoMat");
            m_TextCurStateTips.color = C_Col_NotEnoughMat;
        }
    }

    /// <summary>
    /// Refresh upgrade level text info (after select mat)
    /// </summary>
    private void RefreshUpgradeLevelTextViewAfterAddMat(GetQuickAddMatApi pMatInfo)
    {
        // 增加提示
        m_TextOperateTips.text = string.Format(LocalizationManager.Instance().GetLocalizationText("AlreadAdd"), pMatInfo.select_mat_num);

        // 可以达到的等级
        int canLevel = pMatInfo.target_level;
        // target_level comes from the quick-add result, not from the stored config.
        m_TextCurStateTips.text = string.Format(LocalizationManager.Instance().GetLocalizationText("CanAddNumLevel"), canLevel);

        // 升级费用
        if (null != m_TextPrice_UpLvl)
        {
            // The cost is experience times factor. For example, add_exp 200 with factor 1.5 gives
            // 300. OnClickUpgradeLevel recomputes the same product to check the chip balance.
            float price = pMatInfo.add_exp * m_CurRoleCfg.GetUpgradeLevelCurrencyFactor;
            m_TextPrice_UpLvl.text = FormatUtil.GetFormatSize(price.ToString());
        }

        if (null != m_RootChip_UpLvl)
        {
            m_RootChip_UpLvl.SetActive(true);
        }
    }

    /// <summary>
    /// Refresh upgrade star base info (before select mat)
    /// </summary>
    private void RefreshUpgradeStarBaseViewBeforeAddMat()
    {
        // Shows the star layout, chooses between the max label and the enabled add slot, loads the
        // material icon, and shows the chip cost row.
        if (null == m_CurRoleCfg)
        {
            return;
        }

        // 添加素材面板
        if (null != m_RootUpgradeAddMat)
        {
            m_RootUpgradeAddMat.SetActive(true);
        }

        // 升星素材区域
        if (null != m_RootAddMat_UpStar)
        {
            m_RootAddMat_UpStar.SetActive(true);
        }

        // 底部按钮
        if (null != m_BtnUpgrade_Star)
        {
            m_BtnUpgrade_Star.gameObject.SetActive(true);
        }

        // At max star, the same Text_Max node used for max level is shown.
        if (m_CurRoleCfg.cur_star == m_CurRoleCfg.max_star)
        {
            // 根节点
            if (null != m_RootBelowBtnMaxLevel)
            {
                m_RootBelowBtnMaxLevel.SetActive(true);
            }
        }
        else
        {
            // The add slot appears only when owned >= needed. For example, 2 owned of 5 needed
            // shows neither the enabled nor the disabled slot.
            if (m_CurRoleCfg.own_add_star_mat_num >= m_CurRoleCfg.add_star_need_num)
            {
                if (null != m_RootCanAddMat)
                {
                    m_RootCanAddMat.SetActive(true);
                }
            }
        }

        // 图标
        if (null != m_ImgSelectedMatIcon_UpStar)
        {
            m_ImgSelectedMatIcon_UpStar.gameObject.SetActive(false);

            // The icon comes from the config's mat_url. It is set to 100x80 and shown only when
            // loading succeeds.
            LocalImageLoader.GetInstance().LoadImageTexture(m_ImgSelectedMatIcon_UpStar, m_CurRoleCfg.mat_url, EM_LocalLoaderType.ItemImg, (Image img, bool ret) => {
                if (ret)
                {
                    m_ImgSelectedMatIcon_UpStar.rectTransform.sizeDelta = new Vector2(100, 80);
                    m_ImgSelectedMatIcon_UpStar.gameObject.SetActive(true);
                }
            });
        }

        // 花费区域
        if (null != m_RootNum_UpStar)
        {
            m_RootNum_UpStar.SetActive(true);
        }

        // 根节点
        if (null != m_RootChip_UpStar)
        {
            // Like the level cost row, the star cost row always shows the chip icon.
            m_RootChip_UpStar.SetActive(true);
        }
    }

    /// <summary>
    /// Refresh upgrade star text info (before select mat)
    /// </summary>
    private void RefreshUpgradeStarTextViewBeforeAddMat()
    {
        // Returns early unless all three text fields exist.
        if ((null == m_TextCurStateTips) || (null == m_TextOperateTips) || (null == m_TextPrice_UpStar))
        {
            return;
        }
        // There are three cases. With 0 owned it shows "NoMat" and "0/need". With some owned but
        // fewer than needed, for example 3 of 5, it shows the material name and "label:3/5" in the
        // not-enough color. With owned >= needed it shows the same text in green.
        if (m_CurRoleCfg.own_add_star_mat_num > 0)
        {
            if (m_CurRoleCfg.own_add_star_mat_num >= m_CurRoleCfg.add_star_need_num)
            {
                m_TextOperateTips.text = m_CurRoleCfg.mat_name;
                m_TextCurStateTips.text = string.Format(C_Format_CountAndOwnNeed, LocalizationManager.Instance().GetLocalizationText("NeedNum"), m_CurRoleCfg.own_add_star_mat_num, m_CurRoleCfg.add_star_need_num);
                m_TextCurStateTips.color = Color.green;
            }
            else
            {
                m_TextOperateTips.text = m_CurRoleCfg.mat_name;
                m_TextCurStateTips.text = string.Format(C_Format_CountAndOwnNeed, LocalizationManager.Instance().GetLocalizationText("NeedNum"), m_CurRoleCfg.own_add_star_mat_num, m_CurRoleCfg.add_star_need_num);
                m_TextCurStateTips.color = C_Col_NotEnoughMat;
            }
        }
        else
        {
            m_TextOperateTips.text = LocalizationManager.Instance().GetLocalizationText("NoMat");
            m_TextCurStateTips.text = string.Format(C_Format_OwnNeed, 0, m_CurRoleCfg.add_star_need_num);
            m_TextCurStateTips.color = C_Col_NotEnoughMat;
        }

        if (null != m_TextPrice_UpStar)
        {
            // The cost is the needed count times the star factor. For example, 5 needed with
            // factor 1000 gives 5000. OnClickUpgradeStar checks the balance against the same
            // product.
            float price = m_CurRoleCfg.add_star_need_num * m_CurRoleCfg.GetUpgradeStarFactor;
            m_TextPrice_UpStar.text = FormatUtil.GetFormatSize(price.ToString());
        }
    }

    /// <summary>
    /// Select mat
    /// </summary>
    private void OnClickSelectMat()
    {
        if (!m_CanClick)
        {
            return;
        }
        
        SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
        // Opens the material selection view by event. No config or material checks happen here.
        dispatcher.Dispatch("ShowRolePropertySelectMatsView");
    }
    
    /// <summary>
    /// Auto select max level mat
    /// </summary>
    private void OnClickAutoSelectMat()
    {
        if (!m_CanClick)
        {
            return;
        }

        SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
        // Compares the last cached quick-add result with the max level. For example, target_level
        // 10 with max_level 10 shows the tip and sends no request.
        GetQuickAddMatApi data = RoleManager.GetInstance().GetLastQuickAddMatData();
        if (data != null && m_CurRoleCfg != null && data.target_level == m_CurRoleCfg.max_level)
        {
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            param.Content = LocalizationManager.Instance().GetLocalizationText("AlreadyReachMaxExpTip");
            dispatcher.Dispatch("ShowCommonTip", param);
            return;
        }
        // Sent whenever no cached result exists, no config exists, or the cached target is below
        // max.
        dispatcher.Dispatch("RequestQuickAddMat");
    }

    /// <summary>
    /// Upgrade level
    /// </summary>
    private void OnClickUpgradeLevel()
    {
        if (!m_CanClick)
        {
            return;
        }
        SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
        GetQuickAddMatApi data = RoleManager.GetInstance().GetLastQuickAddMatData();
        // Requires both the IsAddedMat flag and cached quick-add data. If either is missing, the
        // player is only told to add material.
        if (!IsAddedMat || data == null)
        {
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            param.Content = LocalizationManager.Instance().GetLocalizationText("PleaseAddMatTip");
            dispatcher.Dispatch("ShowCommonTip", param);
            return;
        }

        // The same product that RefreshUpgradeLevelTextViewAfterAddMat shows as the price,
        // recomputed from the cached data.
        float neededChipAmount = m_CurRoleCfg.GetUpgradeLevelCurrencyFactor * data.add_exp;
        if (UserInfoManager.Instance()._selfBaseInfo._chipsCount < neededChipAmount)
        {
            // bChip is fixed to true, so the text key is always the chip one and OK always opens
            // the shop's chip area.
            bool bChip = true;
            string text = bChip ? "NotEnoughChipsToUnlock" : "NotEnoughDiamondsToUnlock";
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                 .Content(LocalizationManager.Instance().GetLocalizationText(text))
                 .OKText(LocalizationManager.Instance().GetLocalizationText("GotoRightNow"))
                 .OKCallBack(() => OnClickedShop(bChip ? ShopJumpAreaType.CHIPS_TYPE : ShopJumpAreaType.DIAMONDS_TYPE), true)
                 .ShowTwoBtn(false)
                 .ShowClose(true)
                 .ShowBlackBg(true));
            return;
        }
        else if (UserInfoManager.Instance()._selfBaseInfo._chipsCount - neededChipAmount < 5000)
        {
            // Reached when the player can pay but would keep fewer than 5000 chips. For example,
            // 12000 owned and 8000 cost leaves 4000, so a confirmation is shown and its OK sends
            // the same request.
            string strContent = LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip").Replace("\\n", "\n");
            // Literal backslash-n pairs in the localized text become line breaks. The format
            // arguments are {0} for the current chips and {1} for the cost.
            strContent = string.Format(strContent, UserInfoManager.Instance()._selfBaseInfo._chipsCount, neededChipAmount);

            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                .Content(strContent)
                .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                .OKCallBack(() => { dispatcher.Dispatch("RequestUpgradeRoleLevel", new object[] { m_CurSelectRoleID, data.mat_info_list }); }, true)
                .ShowBlackBg(true));
            return;
        }


        // The payload is an array holding the role id and the cached material list, which differs
        // from the star request's single id.
        dispatcher.Dispatch("RequestUpgradeRoleLevel", new object[] { m_CurSelectRoleID, data.mat_info_list });
    }

    /// <summary>
    /// Defaults to the diamond area, but every caller in this class passes CHIPS_TYPE.
    /// </summary>
    private void OnClickedShop(ShopJumpAreaType shopType = ShopJumpAreaType.DIAMONDS_TYPE)
    {
        ShopOpenType data = new ShopOpenType();
        data._areaType = shopType;
        dispatcher.Dispatch("ShowShopView", data);
    }

    /// <summary>
    /// Upgrade star
    /// </summary>
    private void OnClickUpgradeStar()
    {
        if (!m_CanClick)
        {
            return;
        }

        SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
        // Checks run in this order: chip balance, star materials, then remaining balance. A player
        // short on both chips and materials sees only the shop prompt.
        float neededChipAmount = m_CurRoleCfg.add_star_need_num * m_CurRoleCfg.GetUpgradeStarFactor;
        if (UserInfoManager.Instance()._selfBaseInfo._chipsCount < neededChipAmount)
        {
            bool bChip = true;
            string text = bChip ? "NotEnoughChipsToUnlock" : "NotEnoughDiamondsToUnlock";
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                .Content(LocalizationManager.Instance().GetLocalizationText(text))
                .OKText(LocalizationManager.Instance().GetLocalizationText("GotoRightNow"))
                .OKCallBack(() => OnClickedShop(bChip ? ShopJumpAreaType.CHIPS_TYPE : ShopJumpAreaType.DIAMONDS_TYPE), true)
                .ShowTwoBtn(false)
                .ShowClose(true)
                .ShowBlackBg(true));
            return;
        }

        // Uses the same owned-versus-needed test as the star layout. For example, 3 of 5 shows the
        // "NotEnoughAddStarMat" tip.
        if (m_CurRoleCfg.own_add_star_mat_num < m_CurRoleCfg.add_star_need_num)
        {
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            param.Content = LocalizationManager.Instance().GetLocalizationText("NotEnoughAddStarMat");
            dispatcher.Dispatch("ShowCommonTip", param);
            return;
        }

        // Balance after paying below 5000 triggers a confirmation. Its OK callback dispatches the
        // star request.
        if (UserInfoManager.Instance()._selfBaseInfo._chipsCount - neededChipAmount  < 5000)
        {
            string strContent = LocalizationManager.Instance().GetLocalizationText("CostChipBankruptcyTip").Replace("\\n", "\n");
            strContent = string.Format(strContent, UserInfoManager.Instance()._selfBaseInfo._chipsCount, neededChipAmount);

            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                .Content(strContent)
                .CancelText(LocalizationManager.Instance().GetLocalizationText("Cancel"))
                .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                .OKCallBack(() => { dispatcher.Dispatch("RequestUpgradeRoleStar", m_CurSelectRoleID); }, true)
                .ShowBlackBg(true));

            return;
        }

        // The payload here is the role id alone.
        dispatcher.Dispatch("RequestUpgradeRoleStar", m_CurSelectRoleID);
    }

    /// <summary>
    /// Unlock
    /// </summary>
    private void OnClickUnlock()
    {
        if (!m_CanClick)
        {
            return;
        }

        SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
        // No price or currency check happens here. The role id is passed in a "TryUnlockRole"
        // event.
        dispatcher.Dispatch("TryUnlockRole", m_CurSelectRoleID);
    }

    /// <summary>
    /// Reset ui
    /// </summary>
    private void Reset()
    {
        // 默认全部隐藏
        if (null != m_RootCannotAddMat)
        {
            // Hides every node the layout helpers can activate and clears the three price texts.
            // The star material icon is not hidden here; the star layout hides it itself before
            // loading.
            m_RootCannotAddMat.SetActive(false);
        }

        if (null != m_BtnUpgrade_lvl)
        {
            m_BtnUpgrade_lvl.gameObject.SetActive(false);
        }

        if (null != m_BtnUnlock)
        {
            m_BtnUnlock.gameObject.SetActive(false);
        }

        if (null != m_BtnUpgrade_Star)
        {
            m_BtnUpgrade_Star.gameObject.SetActive(false);
        }

        if (null != m_RootAddMat_UpLvl)
        {
            m_RootAddMat_UpLvl.SetActive(false);
        }

        if (null != m_ImgSelectedMatIcon_UpLvl)
        {
            m_ImgSelectedMatIcon_UpLvl.gameObject.SetActive(false);
        }

        if (null != m_RootAddMat_UpStar)
        {
            m_RootAddMat_UpStar.SetActive(false);
        }

        if (null != m_RootBelowBtnCanUnlock)
        {
            m_RootBelowBtnCanUnlock.SetActive(false);
        }

        if (null != m_RootBelowBtnCannotOperate)
        {
            m_RootBelowBtnCannotOperate.SetActive(false);
        }

        if (null != m_RootBelowBtnUpgradeLevel)
        {
            m_RootBelowBtnUpgradeLevel.SetActive(false);
        }

        if (null != m_RootBelowBtnUpgradeStar)
        {
            m_RootBelowBtnUpgradeStar.SetActive(false);
        }

        if (null != m_RootBelowBtnMaxLevel)
        {
            m_RootBelowBtnMaxLevel.SetActive(false);
        }

        if (null != m_RootCanAddMat)
        {
            m_RootCanAddMat.SetActive(false);
        }

        if (null != m_RootChip_Unlock)
        {
            m_RootChip_Unlock.SetActive(false);
        }

        if (null != m_RootDiamond_Unlock)
        {
            m_RootDiamond_Unlock.SetActive(false);
        }

        if (null != m_TextPrice_Unlock)
        {
            // Cleared so the previous role's price cannot remain when the new state does not write
            // one.
            m_TextPrice_Unlock.text = string.Empty;
        }

        if (null != m_RootNum_Unlock)
        {
            m_RootNum_Unlock.SetActive(false);
        }

        if (null != m_RootChip_UpLvl)
        {
            m_RootChip_UpLvl.SetActive(false);
        }

        if (null != m_RootDiamond_UpLvl)
        {
            m_RootDiamond_UpLvl.SetActive(false);
        }

        if (null != m_TextPrice_UpLvl)
        {
            m_TextPrice_UpLvl.text = string.Empty;
        }

        if (null != m_RootNum_UpLvl)
        {
            m_RootNum_UpLvl.SetActive(false);
        }

        if (null != m_RootChip_UpStar)
        {
            m_RootChip_UpStar.SetActive(false);
        }

        if (null != m_RootDiamond_UpStar)
        {
            m_RootDiamond_UpStar.SetActive(false);
        }

        if (null != m_TextPrice_UpStar)
        {
            m_TextPrice_UpStar.text = string.Empty;
        }

        if (null != m_RootNum_UpStar)
        {
            m_RootNum_UpStar.SetActive(false);
        }

        if (null != m_RootUpgradeAddMat)
        {
            // Hiding the outer panel also hides everything under AddMaterial, even children left
            // active above.
            m_RootUpgradeAddMat.SetActive(false);
        }
    }
}
