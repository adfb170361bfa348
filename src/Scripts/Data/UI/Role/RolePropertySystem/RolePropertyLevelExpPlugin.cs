/*
 * Shows a role's level, experience and a tip text, and previews how a quick material add would
 * change them. Init binds child widgets by path and hooks the background button. RefreshBaseData
 * then copies level, experience and star values into fields, clears any earlier preview, and
 * redraws the level and experience texts, the bar, the tip text and the max-level panel.
 * RefreshExtraData reads those stored fields, so its preview matches the role only after
 * RefreshBaseData has run for it. The tip panel opens on the background click and closes through
 * CloseTips, and SetBtnCloseTips can hand in a shared close button.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;

/// <summary>
/// 等级相关经验区域，玩家的等级和经验条等UI展示.
/// </summary>
public class RolePropertyLevelExpPlugin : VELLAVO.Views.UIView
{
    #region UI Field
    /// <summary>
    /// lv等级的格式Format
    /// </summary>
    private const string C_Format_Lvl = "level-{0}";
    /// <summary>
    /// 总等级的格式Format
    /// </summary>
    private const string C_Format_Total = "/{0}";
    /// <summary>
    /// 增加数值的格式.
    /// </summary>
    private const string C_Format_Add = "+{0}";

    /// <summary>
    /// 当前等级
    /// </summary>
    private Text m_TextLevel_Base;
    /// <summary>
    /// 当前等级增加数额
    /// </summary>
    private Text m_TextLevel_Extra;
    /// <summary>
    /// 总等级
    /// </summary>
    private Text m_TextLevel_Total;
    /// <summary>
    /// 当前等级的经验数
    /// </summary>
    private Text m_TextExp_Base;
    /// <summary>
    /// 当前等级的增加经验数
    /// </summary>
    private Text m_TextExp_Extra;
    /// <summary>
    /// 总经验数
    /// </summary>
    private Text m_TextExp_Total;
    /// <summary>
    /// 满等级的Tip
    /// </summary>
    private GameObject m_RootMaxTip;
    /// <summary>
    /// 未达最大等级
    /// </summary>
    private GameObject m_RootNotMax;
    /// <summary>
    /// 当前等级经验条
    /// </summary>
    private Slider m_SlrBaseExp;
    /// <summary>
    /// 增加等级经验条
    /// </summary>
    private Slider m_SlrExtraExp;
    /// <summary>
    /// 经验提示Tip的Text文本
    /// </summary>
    private Text m_TextExpTips;
    /// <summary>
    /// 经验提示Tip
    /// </summary>
    private GameObject m_RootTips;
    /// <summary>
    /// Close button supplied from outside through SetBtnCloseTips rather than found under this
    /// view; it is switched on together with the tip panel.
    /// </summary>
    private GameObject m_RootBtnCloseTips;
    #endregion

    #region 参数记录

    /// <summary>
    /// 当前星级
    /// </summary>
    private int m_CurStarLvl;
    /// <summary>
    /// 最大星级
    /// </summary>
    private int m_MaxStarLvl;
    /// <summary>
    /// 当前等级的经验
    /// </summary>
    private int m_CurExp;
    /// <summary>
    /// 当前等级最大经验
    /// </summary>
    private int m_MaxExp;
    /// <summary>
    /// 当前等级
    /// </summary>
    private int m_CurLevel;
    /// <summary>
    /// 最大等级
    /// </summary>
    private int m_MaxLevel;
    #endregion

    #region Init
    /// <summary>
    /// 初始化
    /// </summary>
    internal void Init()
    {
        InitView();
        // Widget lookups are guarded, so calling Init again keeps earlier bindings, but
        // InitClickEvent adds one more listener on each call, so OnClickTip then runs once per
        // Init.
        InitClickEvent();
    }

    /// <summary>
    /// 初始化View绑定
    /// </summary>
    private void InitView()
    {
        // Each widget is looked up only while its field is still null; a path that finds nothing
        // leaves the field null, and the null checks below then skip that widget.
        if (m_TextLevel_Base == null)
        {
            m_TextLevel_Base = GetChildUIText("Exp_Info/Level_Info/LevelText/Text_CurLevel");
        }

        if (m_TextLevel_Extra == null)
        {
            m_TextLevel_Extra = GetChildUIText("Exp_Info/Level_Info/LevelText/Text_AddLevel");
        }

        if (m_TextLevel_Total == null)
        {
            m_TextLevel_Total = GetChildUIText("Exp_Info/Level_Info/LevelText/Text_TotalLevel");
        }

        if (m_TextExp_Base == null)
        {
            m_TextExp_Base = GetChildUIText("Exp_Info/Exp/Text_CurExp");
        }

        if (m_TextExp_Extra == null)
        {
            m_TextExp_Extra = GetChildUIText("Exp_Info/Exp/Text_AddExp");
        }

        if (m_TextExp_Total == null)
        {
            m_TextExp_Total = GetChildUIText("Exp_Info/Exp/Text_TotalExp");
        }

        if (m_RootMaxTip == null)
        {
            m_RootMaxTip = GetChildGameObject("Exp_Info/Image_Max");
        }

        if (m_RootNotMax == null)
        {
            // The group holding the experience texts also serves as the not-max root, so hiding it
            // at max level hides the current and total experience numbers as well.
            m_RootNotMax = GetChildGameObject("Exp_Info/Exp");
        }

        if (m_SlrBaseExp == null)
        {
            m_SlrBaseExp = GetChildUISlider("Exp_Info/Slider_CurExp");
        }

        if (m_SlrExtraExp == null)
        {
            m_SlrExtraExp = GetChildUISlider("Exp_Info/Slider_AddExp");
        }

        if (m_RootTips == null)
        {
            m_RootTips = GetChildGameObject("Exp_Info/Image_Tip");
        }

        if (m_TextExpTips == null)
        {
            m_TextExpTips = GetChildUIText("Exp_Info/Image_Tip/Text_Tip");
        }
    }

    /// <summary>
    /// 关闭Tip的统一Button 用于接入
    /// </summary>
    public void SetBtnCloseTips(GameObject pBtn)
    {
        // Stored as given and only switched on in OnClickTip; nothing in this class switches it
        // off again.
        m_RootBtnCloseTips = pBtn;
    }

    /// <summary>
    /// 初始化点击事件
    /// </summary>
    private void InitClickEvent()
    {
        // The background acts as the tip trigger; if no button is found at this path no listener
        // is added and the tip cannot be opened from this view.
        Button btn = GetChildUIButton("Exp_Info/Background");
        if(btn != null)
        {
            btn.onClick.AddListener(OnClickTip);
        }
    }

    #endregion

    #region 数据/View刷新相关
    /// <summary>
    /// 根据GroupApi数据，刷新基本的玩家当前等级信息
    /// </summary>
    /// <param name="pInfo"></param>
    public void RefreshBaseData(VELLAVO.ApiModel.GetOneRoleGroupCfgApi pInfo)
    {
        // Null data leaves every field and widget as it was, including any preview from
        // RefreshExtraData.
        if(pInfo == null)
        {
            return;
        }

        // Clears the preview bar and hides the "+N" texts first, so a preview built on earlier
        // data does not stay on screen.
        Reset();

        m_CurLevel = pInfo.cur_level;
        m_MaxLevel = pInfo.max_level;

        m_CurExp = pInfo.cur_exp;
        m_MaxExp = pInfo.max_exp;

        m_CurStarLvl = pInfo.cur_star;
        m_MaxStarLvl = pInfo.max_star;

        // These read the fields just assigned, so the assignments must come first; RefreshExpTips
        // also needs the star values.
        SetLevelView();
        SetExpView();
        RefreshExpTips();

        //刷新最大值界面
        if (m_RootMaxTip != null && m_RootNotMax != null)
        {
            // Only equality counts as max here, so a current level above max shows the not-max
            // panel while RefreshExpTips logs an error for it.
            if(pInfo.cur_level == pInfo.max_level)
            {
                //最大等级
                m_RootMaxTip.SetActive(true);
                m_RootNotMax.SetActive(false);
            }
            else
            {
                m_RootMaxTip.SetActive(false);
                m_RootNotMax.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 设置当前角色等级UI
    /// </summary>
    private void SetLevelView()
    {
        if (m_TextLevel_Base != null)
        {
            m_TextLevel_Base.text = m_CurLevel.ToString();
        }

        if (m_TextLevel_Total != null)
        {
            // With a max level of 60 this shows "/60" beside the current level text.
            m_TextLevel_Total.text = string.Format(C_Format_Total, m_MaxLevel);
        }
    }

    /// <summary>
    /// 设置当前角色的等级经验信息
    /// </summary>
    private void SetExpView()
    {
        //基础经验
        if(m_TextExp_Base != null)
        {
            m_TextExp_Base.text = m_CurExp.ToString();
        }

        if (m_TextExp_Total != null)
        {
            m_TextExp_Total.text = string.Format(C_Format_Total, m_MaxExp);
        }

        //Slider
        if (m_CurLevel == m_MaxLevel)
        {
            //最大等级，Slider置1
            m_SlrBaseExp.value = 1;
        }
        else
        {
            // Fraction of the current level filled, e.g. 300 of 1200 exp gives 0.25; at max level
            // the branch above pins the bar at 1 whatever the exp values are.
            m_SlrBaseExp.value = (float)m_CurExp / (float)m_MaxExp;
        }
    }

    /// <summary>
    /// 快速添加后，刷新经验条的状态显示. 该方法会显示快捷添加指定材料后，等级经验条发生的变化
    /// </summary>
    /// <param name="info"></param>
    public void RefreshExtraData(VELLAVO.ApiModel.GetQuickAddMatApi info)
    {
        //1.经验条的刷新
        bool hasAddExp = info.add_exp > 0;

        // Zero or negative add_exp counts as no gain and hides the "+N" experience text.
        if (hasAddExp)
        {
            if(m_TextExp_Extra != null)
            {
                m_TextExp_Extra.text = string.Format(C_Format_Add, info.add_exp);
                m_TextExp_Extra.gameObject.SetActive(true);
            }
        }
        else
        {
            if(m_TextExp_Extra != null)
            {
                m_TextExp_Extra.gameObject.SetActive(false);
            }
        }

        //2.1等级的刷新
        int addLevel = info.target_level - m_CurLevel;
        // The level gain is measured against the stored current level, e.g. target 48 from level
        // 45 shows "+3"; a target at or below the current level hides the text.
        if (addLevel > 0)
        {
            if (m_TextLevel_Extra != null)
            {
                m_TextLevel_Extra.text = string.Format(C_Format_Add, addLevel);
                m_TextLevel_Extra.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_TextLevel_Extra != null)
            {
                m_TextLevel_Extra.gameObject.SetActive(false);
            }
        }

        // The preview bar changes only when experience is added, otherwise it keeps its last value
        // (0 after Reset). With 300 current, 1500 added and 1200 max the ratio is 1.5, which the
        // Slider clamps to its maximum.
        if (hasAddExp && null != m_SlrExtraExp)
        {
            int tempExp = info.add_exp + m_CurExp;
            m_SlrExtraExp.value = (float)tempExp / (float)m_MaxExp;
        }
    }

    /// <summary>
    /// 刷新经验提示信息
    /// </summary>
    public void RefreshExpTips()
    {
        // Without the tip text nothing else is computed.
        if(m_TextExpTips == null)
        {
            return;
        }

        if (m_CurLevel == m_MaxLevel)
        {
            // At max level the message depends on stars: a star below the max gives the star-up
            // hint, otherwise the fully maxed message.
            if(m_CurStarLvl < m_MaxStarLvl)
            {
                //滿級，可升星
                m_TextExpTips.text = LocalizationManager.Instance().GetLocalizationText("RoleSys_UpStarCanSeeDesc");
            }
            else
            {
                //满级满星
                m_TextExpTips.text = LocalizationManager.Instance().GetLocalizationText("RoleSys_AlreadyMaxLvlDesc");
            }
        }
        else if(m_CurLevel < m_MaxLevel)
        {
            // Experience still needed for the next level, e.g. 1200 − 300 = 900.
            int needExp = m_MaxExp - m_CurExp;
            // The second format argument is the stored current star value as it is.
            int nextlvl = m_CurStarLvl;
            // The third argument comes from RoleManager's currently selected group and the current
            // level, not from the data passed to RefreshBaseData.
            int maxLvl = RoleManager.GetInstance().GetNeedNextStarLvlExp(RoleManager.GetInstance().SelectedGroupID, m_CurLevel);
            var strFormat = LocalizationManager.Instance().GetLocalizationText("RoleStarExpDesc");
            // The localized format must take three placeholders in this order: needed exp, star
            // value, RoleManager's value.
            m_TextExpTips.text = string.Format(strFormat, needExp, nextlvl, maxLvl); 
        }
        else
        {
            // Reached only when the current level exceeds the max; the tip text keeps whatever it
            // showed before.
            UnityEngine.Debug.LogErrorFormat("Lvl is Wrong:{0}-{1}", m_CurLevel, m_MaxLevel);
        }



    }
    #endregion

    #region EventHandler

    /// <summary>
    /// 设置显示Tip
    /// </summary>
    private void OnClickTip()
    {
        if (m_RootTips != null)
        {
            m_RootTips.SetActive(true);
        }

        if (m_RootBtnCloseTips != null)
        {
            // The shared close button is shown alongside the tip so a click elsewhere can dismiss
            // it.
            m_RootBtnCloseTips.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭Tip显示.
    /// </summary>
    public void CloseTips()
    {
        // Hides the tip panel only if it is showing; the close button from SetBtnCloseTips is left
        // untouched here.
        if(m_RootTips != null && m_RootTips.activeSelf)
        {
            m_RootTips.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// 重置状态
    /// </summary>
    private void Reset()
    {
        // Only preview widgets are reset; the base texts and bar are overwritten by the refresh
        // that follows.
        if(m_SlrExtraExp != null)
        {
            m_SlrExtraExp.value = 0.0f;
        }

        if(m_TextLevel_Extra != null)
        {
            m_TextLevel_Extra.gameObject.SetActive(false);
        }

        if(m_TextExp_Extra != null)
        {
            m_TextExp_Extra.gameObject.SetActive(false);
        }
    }
}
