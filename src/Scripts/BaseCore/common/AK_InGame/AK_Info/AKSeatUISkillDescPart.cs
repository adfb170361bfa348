/*
 * Drives a skill description popup for a seat. Init caches its child texts, star objects and
 * arrow, hooks a shared raycast button under the UI root as a close control, and places the arrow
 * for the given seat. SetSkillInfo colours the name and level by star level, toggles the star
 * icons and passes the detail record to RefreshSkillDesc. RefreshSkillDesc fills the percentage
 * fields and breaks the description after its first ']'. Show and Hide toggle the panel together
 * with that shared button, and Clear removes the click listener that Init added.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.ApiModel;

/// <summary>
/// 预制体：AkSkillDescPanel  对应的脚本
/// </summary>
public class AKSeatUISkillDescPart : MonoBehaviour
{
    #region Fields

    private const string C_PATH_SKILL_NAME = "Text_Name";
    private const string C_PATH_SKILL_DESCRIPTION = "Text_Describe";

    private const string C_PATH_SKILL_LEVEL = "Text_Level";
    private const string C_LEVEL_FORMAT = "Lv.{0}";

    private const string C_PATH_STAR_ROOT = "NormalStars";

    /// <summary>
    /// Searched from Init only while no button is cached; its child named Common_RaycastTarget
    /// supplies the button that closes this panel.
    /// </summary>
    private const string C_PATH_PARENT_CLOSE_BTN = "Root/MainView/UIRoot";

    private const string C_ADD_FORMAT = "+{0}";
    private const string C_Format_Percent = "{0}%";

    private Text m_TextSkillName;
    private Text m_TextSkillLevel;
    private Text m_TextSkillDecs;

    private Text m_TextPropertyBase_Ratio;
    private Text m_TextPropertyBase_Benefit;
    private Text m_TextPropertyExtra_Ratio;
    private Text m_TextPropertyExtra_Benefit;

    //星星的显示
    private string[] C_Skill_StarLv_Color = new string[]
    {
        "<color=#986e6a>{0}</color>",
        "<color=#cf7548>{0}</color>",
        "<color=#788fa9>{0}</color>",
        "<color=#00bbd1>{0}</color>",
        "<color=#ffba00>{0}</color>"
    };

    private GameObject[] m_RootStarLevels;

    private Button m_BtnClose;

    //对应的箭头背景的x轴位置
    private float[] C_XPos_Arrow = new float[] { 72, 60, 81.5f, -100, -62 };
    private RectTransform m_RectArrow;

    private string CurSkillDesc { get; set; }

    private int CurStarLevel { get; set; }

    #endregion

    #region Public
    /// <summary>
    /// Each lookup runs only while its field is null, so repeated Init calls reuse the cached
    /// references; the arrow position, though, is applied again on every call.
    /// </summary>
    public void Init(int pSeatIndex)
    {
        if (m_TextSkillName == null)
        {
            Transform tfSkillName = transform.Find(C_PATH_SKILL_NAME);
            if (tfSkillName != null)
            {
                m_TextSkillName = tfSkillName.GetComponent<Text>();
            }
        }

        if (m_TextSkillDecs == null)
        {
            Transform tfDecs = transform.Find(C_PATH_SKILL_DESCRIPTION);
            if (tfDecs != null)
            {
                m_TextSkillDecs = tfDecs.GetComponent<Text>();
            }
        }

        if (m_TextSkillLevel == null)
        {
            Transform tfSkillLevel = transform.Find(C_PATH_SKILL_LEVEL);
            if (tfSkillLevel != null)
            {
                m_TextSkillLevel = tfSkillLevel.GetComponent<Text>();
            }
        }

        if (m_RootStarLevels == null)
        {
            Transform tfStarLevelRoot = transform.Find(C_PATH_STAR_ROOT);
            if (tfStarLevelRoot != null)
            {
                int max = tfStarLevelRoot.childCount;
                // Array length follows the child count under the star root; SetSkillInfo toggles
                // these stars in child order.
                m_RootStarLevels = new GameObject[max];
                for (int i = 0; i < max; i++)
                {
                    m_RootStarLevels[i] = tfStarLevelRoot.GetChild(i).gameObject;
                }
            }
        }

        if (m_BtnClose == null)
        {
            var goRaycastTargetRoot = GameObject.Find(C_PATH_PARENT_CLOSE_BTN);
            if (goRaycastTargetRoot != null)
            {
                var tfRaycastTarget = goRaycastTargetRoot.transform.Find("Common_RaycastTarget");
                if (tfRaycastTarget != null)
                {
                    m_BtnClose = tfRaycastTarget.GetComponent<Button>();
                    if (m_BtnClose != null)
                    {
                        // Added only once, because m_BtnClose is non-null after this; Clear
                        // removes the same handler.
                        m_BtnClose.onClick.AddListener(OnClickClose);
                    }
                }
            }
        }

        if (m_TextPropertyBase_Ratio == null)
        {
            Transform tfRation = transform.Find("Icon_1/Number/Text_2");
            if (tfRation != null)
            {
                m_TextPropertyBase_Ratio = tfRation.GetComponent<Text>();
            }
        }

        if (m_TextPropertyBase_Benefit == null)
        {
            Transform tfBenefit = transform.Find("Icon_1/Number/Text_3");
            if (tfBenefit != null)
            {
                m_TextPropertyBase_Benefit = tfBenefit.GetComponent<Text>();
            }
        }

        if (m_TextPropertyExtra_Ratio == null)
        {
            Transform tfRatio = transform.Find("Icon_2/Number/Text_2");
            if (tfRatio != null)
            {
                m_TextPropertyExtra_Ratio = tfRatio.GetComponent<Text>();
            }
        }

        if (m_TextPropertyExtra_Benefit == null)
        {
            Transform tfBenefit = transform.Find("Icon_2/Number/Text_3");
            if (tfBenefit != null)
            {
                m_TextPropertyExtra_Benefit = tfBenefit.GetComponent<Text>();
            }
        }

        if(m_RectArrow == null)
        {
            Transform tfArrow =transform.Find("Image_Bg/Image_Arrow");
            if(tfArrow != null)
            {
                m_RectArrow = tfArrow.GetComponent<RectTransform>();
            }
        }

        if(m_RectArrow != null)
        {
            Vector3 pos = m_RectArrow.anchoredPosition3D;
            // Only x changes, while y and z keep their layout values; e.g. seat 3 moves the arrow
            // to -100.
            pos.x = C_XPos_Arrow[pSeatIndex];
            m_RectArrow.anchoredPosition3D = pos;
        }
    }

    /// <summary>
    /// 设置技能数据
    /// </summary>
    /// <param name="pSkillName">技能名称</param>
    /// <param name="pStarLevel">星级</param>
    /// <param name="pSkillLevel">技能等级</param>
    /// <param name="pDescDetail"></param>
    public void SetSkillInfo(string pSkillName, int pStarLevel, 
        int pSkillLevel, AkSkillDescDetailApi pDescDetail)
    {
        CurStarLevel = pStarLevel;

        if (m_TextSkillName != null)
        {
            // e.g. star level 3 gives index 2 and wraps the name in <color=#788fa9>; a level of 0
            // or 6 logs an error and leaves the previous text in place.
            int idx = pStarLevel - 1;
            if(idx < C_Skill_StarLv_Color.Length && idx > -1)
            {
                string C_NameColor = string.Format(C_Skill_StarLv_Color[idx],
                pSkillName);
                
                m_TextSkillName.text = C_NameColor;
            }
            else
            {
                Debug.LogErrorFormat("Index is out of Range:{0}", idx);
            }
        }

        if (m_TextSkillLevel != null)
        {
            int idx = pStarLevel - 1;
            if(idx < C_Skill_StarLv_Color.Length && idx > -1)
            {
                // The level number is first made into 'Lv.N', then takes the same star colour as
                // the name.
                string C_LevelStr = string.Format(C_LEVEL_FORMAT, pSkillLevel.ToString());
                string C_LevelColor = string.Format(C_Skill_StarLv_Color[idx], C_LevelStr);
            
                m_TextSkillLevel.text = C_LevelColor;
            }
            else
            {
                Debug.LogErrorFormat("Index is out of Range:{0}", idx);
            }
        }

        // Shows the first CurStarLevel stars and hides the rest; e.g. level 2 with five stars
        // lights children 0 and 1.
        for (int i = 0; i < m_RootStarLevels.Length; i++)
        {
            if (i < CurStarLevel)
            {
                m_RootStarLevels[i].SetActive(true);
            }
            else
            {
                m_RootStarLevels[i].SetActive(false);
            }
        }

        // A null detail record is logged and skipped, so the property texts keep their previous
        // values.
        if (pDescDetail != null)
        {
            RefreshSkillDesc(pDescDetail);
        }
        else
        {
            Debug.LogErrorFormat("AkSkillDescDetailApi is null");
        }
    }

    /// <summary>
    /// 刷新技能的描述
    /// </summary>
    /// <param name="pInfo"></param>
    public void RefreshSkillDesc(AkSkillDescDetailApi pInfo)
    {
        if (pInfo == null)
        {
            Debug.LogErrorFormat("AkSkillDescDetailApi is null");
            return;
        }

        if (m_TextPropertyBase_Ratio != null)
        {
            // Base values are always shown as 'N%'; the benefit fields below appear only when they
            // are positive.
            m_TextPropertyBase_Ratio.text = string.Format(C_Format_Percent, pInfo.v_ProbabilityBase);
        }

        if (m_TextPropertyBase_Benefit != null)
        {
            // e.g. 5 becomes '+5%'; zero or a negative value clears the text instead of showing
            // '+0%'.
            if(pInfo.v__ProbabilityBenefit > 0)
            {
                string C_AddStr = string.Format(C_ADD_FORMAT, pInfo.v__ProbabilityBenefit);
                m_TextPropertyBase_Benefit.text = string.Format(C_Format_Percent, C_AddStr);
            }
            else
            {
                m_TextPropertyBase_Benefit.text = string.Empty;
            }  
        }

        if (m_TextPropertyExtra_Ratio != null)
        {
            m_TextPropertyExtra_Ratio.text = string.Format(C_Format_Percent, pInfo.v_EffectBase);
            
        }

        if (m_TextPropertyExtra_Benefit != null)
        {
            if (pInfo.v_EffectBenefit > 0)
            {
                string BaseStr = string.Format(C_ADD_FORMAT, pInfo.v_EffectBenefit.ToString());
                m_TextPropertyExtra_Benefit.text = string.Format(C_Format_Percent, BaseStr);
                
            }
            else
            {
                m_TextPropertyExtra_Benefit.text = string.Empty;
            }
        }

        if (m_TextSkillDecs != null)
        {
            // Passed through MachiningSkillDesc, which breaks the line after the first closing
            // bracket.
            m_TextSkillDecs.text = MachiningSkillDesc(pInfo.v_Decs);
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        // The shared raycast button is activated with the panel, so clicking it reaches
        // OnClickClose.
        if (!m_BtnClose.gameObject.activeSelf)
        {
            m_BtnClose.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        // Hiding also deactivates the shared button, so it stops receiving clicks.
        if (m_BtnClose.gameObject.activeSelf)
        {
            m_BtnClose.gameObject.SetActive(false);
        }
    }

    public void Clear()
    {
        if (m_BtnClose != null)
        {
            // Removes only the handler added in Init; the button object itself is left as it is.
            m_BtnClose.onClick.RemoveListener(OnClickClose);
        }
    }

    #endregion

    #region Private

    //技能描述进行换行操作
    private string MachiningSkillDesc(string curSkillDesc)
    {
        if (curSkillDesc != null)
        {
            // Inserts a newline after the first ']' unless that bracket is the last character;
            // e.g. '[Chip]Win more' becomes '[Chip]\nWin more'. Text with no bracket, text ending
            // in one, and null all come back unchanged.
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

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    private void OnClickClose()
    {
        // Takes the same path as Hide, so closing the panel also hides the shared button.
        Hide();
    }

    #endregion
}
