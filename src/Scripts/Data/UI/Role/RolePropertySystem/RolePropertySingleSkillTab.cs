/*
 * Displays one skill entry: its name, a background sprite chosen by star level, and an icon image
 * loaded from a URL. Init binds the three widgets by path, guarded by null so it can be called
 * more than once; RefreshView must follow Init because it writes to those widgets without checking
 * them.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;

/// <summary>
/// 属性UI中的单个技能界面
/// </summary>
public class RolePropertySingleSkillTab : VELLAVO.Views.UIView
{
    /// <summary>
    /// 普通技能的Icon格式
    /// </summary>
    private const string C_Skill_Icon = "level-{0}";

    /// <summary>
    /// 技能Icon
    /// </summary>
    private Image m_ImgSkillIcon;
    /// <summary>
    /// 技能背景
    /// </summary>
    private Image m_ImgSkillIconBg;
    /// <summary>
    /// 技能名称
    /// </summary>
    private Text m_TextSkillName;
    
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        if(m_ImgSkillIcon == null)
        {
            m_ImgSkillIcon = GetChildUIImage("Image_Icon/Image");
        }

        if(m_ImgSkillIconBg == null)
        {
            m_ImgSkillIconBg = GetChildUIImage("Image_Icon");
        }

        if(m_TextSkillName == null)
        {
            m_TextSkillName = GetChildUIText("Text_Normal");
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="starLevel"></param>
    /// <param name="pInfo"></param>
    public void RefreshView(int starLevel, VELLAVO.ApiModel.RoleSkillCfgApi pInfo)
    {
        if(pInfo == null)
        {
            // Null data logs an error and returns, leaving the previously shown skill on screen.
            UnityEngine.Debug.LogErrorFormat("Param is null");
            return;
        }

        //技能名称
        m_TextSkillName.text = pInfo.skill_name;
        //技能背景
        m_ImgSkillIconBg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache
                                            (string.Format(C_Skill_Icon, starLevel));
        //技能图标
        LocalImageLoader.GetInstance().LoadImageTexture(m_ImgSkillIcon, pInfo.skill_icon_url,
                                                EM_LocalLoaderType.ItemImg, (img, ret) =>
                                                {
                                                    // The icon object is switched on only when the load
                                                    // reports success; on failure its active state is
                                                    // left as it was.
                                                    if (ret)
                                                        m_ImgSkillIcon.gameObject.SetActive(true);
                                                });
    }
}
