/*
 * Fills and animates the settlement score shown on one seat, and launches chip flights from this
 * seat to the seats listed by the caller. Init spawns the score prefab once and caches its texts
 * and Animation, the chip flying helper, five coin end positions and the Bezier control objects
 * found in the scene. SetData then stores win or loss and writes the formatted numbers. The Delay
 * methods run PlayScoreTextAnim, PlayChipFlying or HideAllEff either at once or after a coroutine
 * wait. Reset snaps the animation back to its idle pose and cancels any delayed call still
 * pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;
using System;
using System.Collections.Generic;

/// <summary>
/// 结算时座位上信息部分的表现层逻辑，主要是对钱字符串的操作
/// </summary>
public class AKSeatSettleScorePart : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Prefab that Init spawns once as a child of this seat; the four text paths below are looked
    /// up inside that spawned instance.
    /// </summary>
    private const string C_Res_Score = "Settlement_Me";
    private const string C_PATH_Win_Final_Text = "Text_Win";
    private const string C_PATH_Win_Skill_Text = "Text_Win/Text_Addition";
    private const string C_PATH_Lose_Final_Text = "Text_Lose";
    private const string C_PATH_Lose_Skill_Text = "Text_Lose/Text_Addition";

    /// <summary>
    /// Format path filled with seat numbers 0 to 4 in Init, to capture each seat's chip end
    /// position once.
    /// </summary>
    private string C_Path_CoinPos = "Root/MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootShowhandPoint/PosCoinEnd";
    /// <summary>
    /// Root whose children are named by seat pairs and serve both as Bezier control points and as
    /// holders of chip scale settings.
    /// </summary>
    private string C_Path_BeizerPos = "Root/MainView/UIRoot/PlayerInfoPanel/Panel/RootBeizerPos";
    

    /// <summary>
    /// Win values and the loss bonus get a leading plus; the base score of a loss is written
    /// without it.
    /// </summary>
    private const string C_TEXT_ADDED_CHIP = "+{0}";
    private const string C_TEXT_ADDED_RATIO = "+{0}%";

    /// <summary>
    /// Clips on the prefab's Animation: own win, another seat's win, any loss, and an idle clip
    /// used only to snap back to the rest pose.
    /// </summary>
    private const string C_Anim_Win = "Settlement_Me_Win";
    private const string C_Anim_Win_Other = "Settlement_Other_Win";
    private const string C_Anim_Lose = "Settlement_Lose";
    private const string C_Anim_Reset = "Settlement_Idle";

    private GameObject m_ObjScorePfb;

    //赢取加成的显示钱币和加成金币
    private Text m_TextWinOriginScore;
    private Text m_TextWinSkillScore;
    //输掉加成的显示钱币和加成金币
    private Text m_TextLoseOriginScore;
    private Text m_TextLoseSkillScore;

    private string m_AnimNameCommon = string.Empty;
    private string m_AnimNameSkill = string.Empty;
    private string m_AnimNameReset = string.Empty;

    private Animation m_AnimComp;

    private List<GameObject> m_ListMovingChip = new List<GameObject>();
    private AKChipFlyingAnim m_ChipFlyHelper = null;
    private Transform m_RootChipParent;

    //头像图标完成移动，呈现图标漂浮在UI中的位置
    private Vector3[] m_PosCoinEnd;

    //控制点的父节点
    private Dictionary<string, GameObject> m_DictBeizerPos;

    //上次比较是否是赢
    private bool IsLastCompareWin { get; set; }

    //是否是自己的座位
    private bool IsSelfType { get; set; }

    //座位的位置
    private int SeatIndex { get; set; }

    #endregion

    #region Public

    /// <summary>
    /// 初始化，是否是自己，以及在服务器的座位号
    /// </summary>
    /// <param name="IsSelf"></param>
    /// <param name="pSeatIndex"></param>
    public void Init(bool IsSelf, int pSeatIndex)
    {
        // Init may be called again: seat identity is always overwritten, while each lookup below
        // runs only while its field is still null, so the prefab spawn, component add and scene
        // searches happen once.
        IsSelfType = IsSelf;
        SeatIndex = pSeatIndex;

        if (m_ObjScorePfb == null)
        {
            // All text and Animation lookups below hang off this instance, so if it is null they
            // stay null and later calls skip that work.
            m_ObjScorePfb = GameObjectPool.CreateChildObj(C_Res_Score, transform);
            m_ObjScorePfb.SetActive(true);
        }

        if (m_TextWinOriginScore == null)
        {
            if (m_ObjScorePfb != null)
            {
                Transform tfText = m_ObjScorePfb.transform.Find(C_PATH_Win_Final_Text);
                if (tfText != null)
                {
                    m_TextWinOriginScore = tfText.GetComponent<Text>();
                }
            }
        }

        if (m_TextWinSkillScore == null)
        {
            if (m_ObjScorePfb != null)
            {
                Transform tfText = m_ObjScorePfb.transform.Find(C_PATH_Win_Skill_Text);
                if (tfText != null)
                {
                    m_TextWinSkillScore = tfText.GetComponent<Text>();
                }
            }
        }

        if (m_TextLoseOriginScore == null)
        {
            if (m_ObjScorePfb != null)
            {
                Transform tfText = m_ObjScorePfb.transform.Find(C_PATH_Lose_Final_Text);
                if (tfText != null)
                {
                    m_TextLoseOriginScore = tfText.GetComponent<Text>();
                }
            }
        }

        if (m_TextLoseSkillScore == null)
        {
            if (m_ObjScorePfb != null)
            {
                Transform tfText = m_ObjScorePfb.transform.Find(C_PATH_Lose_Skill_Text);
                if (tfText != null)
                {
                    m_TextLoseSkillScore = tfText.GetComponent<Text>();
                }
            }
        }

        //动画
        if (m_AnimComp == null)
        {
            if (m_ObjScorePfb != null)
            {
                m_AnimComp = m_ObjScorePfb.GetComponent<Animation>();
            }
        }

        if(m_RootChipParent == null)
        {
            m_RootChipParent = transform.Find("PosCoin");
        }

        if (m_ChipFlyHelper == null)
        {
            // Added on the first Init only; later calls reuse the same helper.
            m_ChipFlyHelper = gameObject.AddComponent<AKChipFlyingAnim>();
        }

        if (m_PosCoinEnd == null)
        {
            // Positions are read from the scene only once; a seat whose object is not found keeps
            // Vector3.zero, and later moves in the scene are not picked up.
            m_PosCoinEnd = new Vector3[5];
            for (int i = 0; i < 5; i++)
            {
                var go = GameObject.Find(string.Format(C_Path_CoinPos, i));
                if(go != null)
                {
                    m_PosCoinEnd[i] = go.transform.position;
                }
            }
        }

        if(m_DictBeizerPos == null)
        {
            // Keyed by child name, so with duplicate names the last child wins; GetBeizerPos and
            // GetChipScaleParamter build keys from this seat and the target seat.
            m_DictBeizerPos = new Dictionary<string, GameObject>(20);
            var rootBeizer = GameObject.Find(C_Path_BeizerPos);
            if(rootBeizer != null)
            {
                int max = rootBeizer.transform.childCount;
                for (int i = 0; i < max; i++)
                {
                    Transform tfChild = rootBeizer.transform.GetChild(i);
                    m_DictBeizerPos[tfChild.name] = tfChild.gameObject;
                }
            }
        }
    }

    //设置数据，是否赢
    public void SetData(bool pIsWin, bool pIsHasSkill, long pOriginScore, long pSkillGaining)
    {
        // Stored so that PlayScoreTextAnim, which may run later after a delay, picks the clip for
        // this result.
        IsLastCompareWin = pIsWin;
        if (IsLastCompareWin == true)
        {
            // With a skill, base and bonus go on separate texts; without one they are summed onto
            // a single text and the bonus text is hidden, e.g. a win with 100 and 20 shows '+'
            // followed by the formatted 120.
            if (pIsHasSkill == true)
            {
                if (m_TextWinOriginScore != null)
                {
                    string C_Score = FormatUtil.GetFullFormatSize(pOriginScore.ToString());
                    m_TextWinOriginScore.text = string.Format(C_TEXT_ADDED_CHIP, C_Score);
                }

                if (m_TextWinSkillScore != null)
                {
                    string C_SkillScore = FormatUtil.GetFullFormatSize(pSkillGaining.ToString());
                    m_TextWinSkillScore.text = string.Format(C_TEXT_ADDED_CHIP, C_SkillScore);
                    m_TextWinSkillScore.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_TextWinOriginScore != null)
                {
                    string Score = FormatUtil.GetFullFormatSize((pOriginScore + pSkillGaining).ToString());
                    m_TextWinOriginScore.text = string.Format(C_TEXT_ADDED_CHIP, Score);
                }

                if (m_TextWinSkillScore != null)
                {
                    m_TextWinSkillScore.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (pIsHasSkill == true)
            {
                if (m_TextLoseOriginScore != null)
                {
                    string C_Score = FormatUtil.GetFullFormatSize(pOriginScore.ToString());
                    // The base score of a loss carries no plus sign, unlike the win texts and the
                    // loss bonus.
                    m_TextLoseOriginScore.text = C_Score;
                }

                if (m_TextLoseSkillScore != null)
                {
                    string C_SkillScore = FormatUtil.GetFullFormatSize(pSkillGaining.ToString());
                    m_TextLoseSkillScore.text = string.Format(C_TEXT_ADDED_CHIP, C_SkillScore);
                    m_TextLoseSkillScore.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_TextLoseOriginScore != null)
                {
                    string Score = FormatUtil.GetFullFormatSize((pOriginScore + pSkillGaining).ToString());
                    m_TextLoseOriginScore.text = Score;
                }

                if (m_TextLoseSkillScore != null)
                {
                    m_TextLoseSkillScore.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 延时播放输赢分数的动画
    /// </summary>
    /// <param name="pDelayTime"></param>
    public void DelayPlayScoreTextAnim(float pDelayTime)
    {
        // A zero or negative delay plays in the same call; a positive one waits in a coroutine
        // that Reset can cancel.
        if (pDelayTime > 0)
        {
            StartCoroutine(DelayPlayAction(pDelayTime, PlayScoreTextAnim));
        }
        else
        {
            PlayScoreTextAnim();
        }
    }

    /// <summary>
    ///  延时播放金币飞向赢家座位的动画
    /// </summary>
    /// <param name="pDelayTime"></param>
    /// <param name="pListSeatIndex"></param>
    public void DelayPlayCoinFlyingAnim(float pDelayTime, List<int> pListSeatIndex)
    {
        if (pDelayTime > 0)
        {
            // The lambda holds the list reference, so any change made to that list before the
            // delay ends changes which seats get chips.
            StartCoroutine(DelayPlayAction(pDelayTime, delegate ()
            {
                PlayChipFlying(pListSeatIndex);
            }));
        }
        else
        {
            PlayChipFlying(pListSeatIndex);
        }
    }

    /// <summary>
    /// 延时隐藏所有动画
    /// </summary>
    public void HideAllEff(float pDelayTime)
    {
        if (pDelayTime > 0)
        {
            // The method group resolves to the parameterless private HideAllEff rather than this
            // overload, because Action takes no arguments.
            StartCoroutine(DelayPlayAction(pDelayTime, HideAllEff));
        }
        else
        {
            HideAllEff();
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Snaps to the rest pose, then stops any pending delayed score, chip or hide call so none
        // fires after the reset.
        HideAllEff();
        StopAllCoroutines();
    }

    #endregion

    #region Private

    /// <summary>
    /// 播放飞向赢家的飘币动画
    /// </summary>
    /// <param name="pListSeatIndex"></param>
    private void PlayChipFlying(List<int> pListSeatIndex)
    {
        if (m_ChipFlyHelper == null)
        {
            return;
        }
        if (m_PosCoinEnd == null)
        {
            return;
        }
        if (pListSeatIndex == null)
        {
            return;
        }
        // Each listed seat gets one flight from this seat; indices of 5 or more are skipped
        // because only five end positions exist.
        for (int i = 0; i < pListSeatIndex.Count; i++)
        {
            int idx = pListSeatIndex[i];
            if (idx < m_PosCoinEnd.Length)
            {
                var Pos = m_PosCoinEnd[idx];
                var PosBezier = GetBeizerPos(idx);
                // The Bezier point and the scale parameter both come from the same child, keyed by
                // this seat's number followed by the target's, e.g. seat 1 to seat 3 uses '13'.
                var ParamScale = GetChipScaleParamter(idx);
    
                m_ChipFlyHelper.Play(Pos, PosBezier, ParamScale, 5);  
            }
        }
    }

    /// <summary>
    /// 播放控制金币数的动画
    /// </summary>
    private void PlayScoreTextAnim()
    {
        // Uses the result stored by the last SetData; own and other seats have different win clips
        // but share one lose clip.
        if (IsLastCompareWin == true)
        {
            if (m_AnimComp != null)
            {
                if (IsSelfType == true)
                {
                    m_AnimComp.Play(C_Anim_Win);
                }
                else
                {
                    m_AnimComp.Play(C_Anim_Win_Other);
                }
            }
        }
        else
        {
            if (m_AnimComp != null)
            {
                m_AnimComp.Play(C_Anim_Lose);
            }
        }
    }

    private IEnumerator DelayPlayAction(float pTime, Action pCallBack)
    {
        // The wait object comes from Yielders; the callback then runs once, unless Reset stopped
        // the coroutine first.
        yield return Yielders.GetWaitForSeconds(pTime);
        pCallBack();
    }

    /// <summary>
    /// 将动画重置到初始状态
    /// </summary>
    private void HideAllEff()
    {
        if (m_AnimComp != null)
        {
            // Applies the last frame of the idle clip without playing it: enable the state, jump
            // to its end, sample the pose once, then disable it so it does not keep affecting the
            // pose.
            m_AnimComp[C_Anim_Reset].enabled = true;
            m_AnimComp[C_Anim_Reset].time = m_AnimComp[C_Anim_Reset].length;
            m_AnimComp.Sample();
            m_AnimComp[C_Anim_Reset].enabled = false;
        }
    }

    /// <summary>
    /// 获取贝塞尔曲线的位置
    /// </summary>
    /// <param name="targetSeatIndex"></param>
    /// <returns></returns>
    private Vector3 GetBeizerPos(int targetSeatIndex)
    {
        Vector3 pos = Vector3.zero;
        string strKey = string.Empty;

        // Plain concatenation of the two numbers, matching the child names collected in Init.
        strKey = SeatIndex.ToString() + targetSeatIndex.ToString();
        m_DictBeizerPos.TryGetValue(strKey, out GameObject pTarget);

        return pTarget.transform.position;
    }

    /// <summary>
    /// 返回金币的参数，最大中间值，最小值
    /// </summary>
    /// <param name="targetSeatIndex"></param>
    /// <returns></returns>
    private AkChipFilyingScaleParameter GetChipScaleParamter(int targetSeatIndex)
    {
        Vector3 pos = Vector3.zero;
        string strKey = string.Empty;

        strKey = SeatIndex.ToString() + targetSeatIndex.ToString();
        m_DictBeizerPos.TryGetValue(strKey, out GameObject pTarget);

        // Same key as GetBeizerPos; returns the scale settings component found on that child.
        return pTarget.GetComponent<AkChipFilyingScaleParameter>();
    }

    #endregion
}
