/*
 * Shows one seat's settlement result: score texts, a win or lose animation, and chips flying to
 * another seat. Init must run first. Once, it creates the score prefab from the pool, caches its
 * Text and Animation components, adds a chip-flying helper, and records five seat end positions
 * and the Bezier control points found by scene path. One SetData overload fills the texts from a
 * follow score and, on a loss, stores the target seat. The other takes a skill percentage.
 * IsPlayWinType, set by either SetData, picks the clip and sound for PlayScoreTextAnim. The Delay
 * methods run their action through a coroutine, which Reset cancels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using VELLAVO.Utils;
using VELLAVO.Manager;
public class AKSeatFollowScorePart : MonoBehaviour
{
	#region 变量
	/// <summary>
	/// This is created once from the pool and reused across rounds, and all four score texts and
	/// the Animation are looked up beneath it.
	/// </summary>
	GameObject m_ObjScorePfb;

	//测试路径
	string C_Path_CoinPos = "Root/MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootShowhandPoint/PosCoinEnd";
	/// <summary>
	/// In Init, the {0} in the coin end path is replaced with seat numbers 0 to 4.
	/// </summary>
	string C_Path_BeizerPos = "Root/MainView/UIRoot/PlayerInfoPanel/Panel/RootBeizerPos";

	//生成的筹码数
	const int C_CREATE_CHIP_COUNT = 5;
	//筹码资源路径
	const string C_RES_CHIP = "EF_FlyingGoldCoins";

	//筹码飞行移除时间
	const float C_CHIP_REMOVE_TIME = 0.3f;

	//筹码结束位置路径
	const string C_PATH_COIN_END = "PosCoinEnd";
	//筹码控制高度，默认0.4f
	const float C_DelayChipAnimYPart = 0.4f;

	//结算分数资源名
	const string C_Res_Score = "Settlement_Me";
	//最终分数Text路径
	const string C_PATH_Win_Final_Text = "Text_Win";
	//技能加成的分数Text路径
	const string C_PATH_Win_Skill_Text = "Text_Win/Text_Addition";

	//最终分数Text路径
	const string C_PATH_Lose_Final_Text = "Text_Lose";
	//技能加成的分数Text路径
	const string C_PATH_Lose_Skill_Text = "Text_Lose/Text_Addition";


	//加注文本的模板
	const string C_TEXT_ADDED_CHIP = "+{0}";
	const string C_TEXT_ADDED_RATIO = "+{0}%";

	//赢的动画名代称
	const string C_Anim_Win = "Settlement_Me_Win";
	/// <summary>
	/// This clip is played instead of Settlement_Me_Win when the winning seat is not the local
	/// player's.
	/// </summary>
	const string C_Anim_Win_Other = "Settlement_Other_Win";
	//输的动画名代称
	const string C_Anim_Lose = "Settlement_Lose";
	//重置动画名代称
	const string C_Anim_Reset = "Settlement_Idle";

	//通用结算分数的文本
	Text m_TextWinOriginScore;
	//技能结算分数的文本
	Text m_TextWinSkillScore;
	Text m_TextLoseOriginScore;
	Text m_TextLoseSkillScore;
    //动画播放控件组件
    Animation m_AnimComp;

    //eg.showhand_check
    string m_AnimNameCommon = string.Empty;
    //eg.showhand_checkskill
    string m_AnimNameSkill = string.Empty;
    //eg.showhand_reset
    string m_AnimNameReset = string.Empty;

	//动态创建的筹码列表
	List<GameObject> m_ListMovingChip = new List<GameObject>();
	/// <summary>
	/// The helper is added to this GameObject at runtime in Init rather than assigned in the
	/// Inspector.
	/// </summary>
	AKChipFlyingAnim m_ChipFlyHelper;
	Transform m_RootChipParent;
	Vector3 m_PosChipEnd;
	Vector3 m_ScaleChipEnd = new Vector3(0.3f,0.3f,0.3f);
    /// <summary>
    /// The array is indexed by seat number. An entry stays Vector3.zero when its scene path is not
    /// found.
    /// </summary>
    Vector3[] m_PosCoinEnd;

	/// <summary>
	/// Keys are the child names of RootBeizerPos, matched against this seat's number followed by
	/// the target seat's number. For example, seat 1 flying to seat 3 uses "13".
	/// </summary>
	Dictionary<string,GameObject> m_DictBeizerPos;

	//跟牌的座位号列表
	List<int> m_ListFollowSeatIndex;

	/// <summary>
	/// This is true for the local player's seat, and it enables the chip sound and picks the self
	/// win clip.
	/// </summary>
	bool IsSelfType {
		get;
		set;
	}

	/// <summary>
	/// This is set by either SetData overload, so SetData must run before PlayScoreTextAnim to get
	/// the right clip and sound.
	/// </summary>
	bool IsPlayWinType {
		get;
		set;
	}
	int SeatIndex {
		get;
		set;
	}
	#endregion

	#region 方法

	//初始化
	public void Init(bool IsSelf, int pSeatIndex)
	{		
		// IsSelfType and SeatIndex are refreshed on every call, while each cached lookup below
		// runs only while its field is still null.
		IsSelfType = IsSelf;
		SeatIndex = pSeatIndex;
		if(null == m_ObjScorePfb)
		{
			m_ObjScorePfb = GameObjectPool.CreateChildObj(C_Res_Score, transform);
			if(null != m_ObjScorePfb)
			{
				m_ObjScorePfb.SetActive(true);
			}
		}
        if(null == m_TextWinOriginScore && null != m_ObjScorePfb)
        {
            Transform lTrans = m_ObjScorePfb.transform.Find(C_PATH_Win_Final_Text);
            if(null != lTrans){
                m_TextWinOriginScore = lTrans.GetComponent<Text>();
            }
        }
        if(null == m_TextWinSkillScore && null != m_ObjScorePfb)
        {
            Transform lTrans = m_ObjScorePfb.transform.Find(C_PATH_Win_Skill_Text);
            if(null != lTrans){
                m_TextWinSkillScore = lTrans.GetComponent<Text>();
            }
        }
        if(null == m_TextLoseOriginScore && null != m_ObjScorePfb)
        {
            Transform lTrans = m_ObjScorePfb.transform.Find(C_PATH_Lose_Final_Text);
            if(null != lTrans){
                m_TextLoseOriginScore = lTrans.GetComponent<Text>();
            }
        }
        if(null == m_TextLoseSkillScore && null != m_ObjScorePfb)
        {
            Transform lTrans = m_ObjScorePfb.transform.Find(C_PATH_Lose_Skill_Text);
            if(null != lTrans){
                m_TextLoseSkillScore = lTrans.GetComponent<Text>();
            }
        }
        if(null == m_AnimComp && null != m_ObjScorePfb)
        {
            m_AnimComp = m_ObjScorePfb.GetComponent<Animation>();
        }

		if(null == m_RootChipParent){
			m_RootChipParent = transform.Find("PosCoin");
        }
        if(null == m_ChipFlyHelper)
        {
            m_ChipFlyHelper = gameObject.AddComponent<AKChipFlyingAnim>();
        }
        if(null == m_PosCoinEnd)
        {
            m_PosCoinEnd = new Vector3[5];
            // Five seats are fixed here, matching the array length, and PlayCoinFlying skips seats
            // at or beyond that length.
            for(int i =  0; i < 5; ++i)
            {
                GameObject lObjInfo = GameObject.Find(string.Format(C_Path_CoinPos,i));
                if(null != lObjInfo){
                    m_PosCoinEnd[i] = lObjInfo.transform.position;
                }
            }
        }

        if(null == m_DictBeizerPos)
        {
            m_DictBeizerPos = new Dictionary<string, GameObject>(20);
            GameObject rootHolder = GameObject.Find(C_Path_BeizerPos);
            if(null != rootHolder)
            {
                int lChildCount = rootHolder.transform.childCount;
                for (int i = 0; i < lChildCount; i++)
                {
                    Transform lChild = rootHolder.transform.GetChild(i);
                    // If two children share a name, the later child overwrites the earlier one in
                    // the dictionary.
                    m_DictBeizerPos[lChild.name] = lChild.gameObject;
                }
            }
        }
 	}

	/// <summary>
	/// 延时播放筹码飞出去的表现
	/// </summary>
	/// <param name="pDelayTime">Delay time.</param>
 	public void DelayPlayChipFlyingAnim(float pDelayTime)
	{
		// A delay of zero or less runs the action immediately, in the same frame.
		if (pDelayTime > 0f) {
			StartCoroutine(DelayPlayAction(pDelayTime,()=>{
				// The lambda reads m_ListFollowSeatIndex when it fires, so a SetData call during
				// the delay changes the targets.
				this.PlayCoinFlying(m_ListFollowSeatIndex);
			}));		
		} else {
			this.PlayCoinFlying(m_ListFollowSeatIndex);			
		}
	}

	/// <summary>
	/// 延时播放分数文本动画
	/// </summary>
	/// <param name="pDelayTime">Delay time.</param>
	public void DelayPlayScoreTextAnim(float pDelayTime)
	{
		if (pDelayTime > 0f) {
			StartCoroutine(DelayPlayAction(pDelayTime,PlayScoreTextAnim));		
		} else {
			PlayScoreTextAnim();			
		}
	}

	/// <summary>
	/// 延时隐藏所有特效
	/// </summary>
	/// <param name="pDelayTime">Delay time.</param>
	public void HideAllEff(float pDelayTime)
	{
		if (pDelayTime > 0f) {
			// The parameterless HideAllEff overload is passed as the System.Action callback.
			StartCoroutine(DelayPlayAction(pDelayTime,HideAllEff));
		} else {
			HideAllEff();
		}
	}


    //筹码飞行
    void PlayCoinFlying(List<int> pListSeatID)
    {
        if(null == m_ChipFlyHelper){
            return;
        }
        if(null == m_PosCoinEnd){
            return;
        }
        // For each target seat, C_CREATE_CHIP_COUNT chips are sent toward that seat's end position
        // along the Bezier point and scale settings stored for the seat pair.
        for (int i = 0,iLen = pListSeatID.Count; i < iLen; i++) {
            int lSeat = pListSeatID[i];
            if (lSeat < m_PosCoinEnd.Length) {
                Vector3 lPos = m_PosCoinEnd[lSeat];
                Vector3 lTargetBeiZier = GetBeizerPos(lSeat);
                AkChipFilyingScaleParameter lParamter = GetChipScaleParamter(lSeat);
                m_ChipFlyHelper.Play(lPos,lTargetBeiZier,lParamter,C_CREATE_CHIP_COUNT);
            }
        }
    }

	//玩分数文本动画
	void PlayScoreTextAnim()
	{
		if (IsSelfType) {
			// The add-chips or reduce-chips sound plays only for the local player's seat.
			string lSoundKey = IsPlayWinType ? "Common_AddChips" : "Common_ReduceChips";
			SoundManager.Instance ().PlayActionSound (lSoundKey);
		}
		if(IsPlayWinType)
		{
            if(null != m_AnimComp){
                if (IsSelfType) {
                    m_AnimComp.Play(C_Anim_Win);
                } else {
                    m_AnimComp.Play(C_Anim_Win_Other);
                }
            }
		}
		else
		{
            if(null != m_AnimComp){
                m_AnimComp.Play(C_Anim_Lose);
            }
		}
	}

	IEnumerator DelayPlayAction(float pTime, System.Action pCallBack)
	{
		yield return Yielders.GetWaitForSeconds(pTime);
		pCallBack();
	}


	/// <summary>
	/// 隐藏所有特效
	/// </summary>
	void HideAllEff()
	{
		if(null != m_AnimComp){
			// The idle clip is enabled at time 0 and Sample applies that pose at once without
			// playing it, so the score display returns to its idle look.
			m_AnimComp[C_Anim_Reset].enabled = true;
			m_AnimComp[C_Anim_Reset].time = 0;
		    m_AnimComp.Sample();
		}
	}

    /// <summary>
    /// 获取贝塞尔曲线控制点的坐标
    /// </summary>
    /// <param name="targetSeatIndex">目标座位号</param>
    /// <returns></returns>
    Vector3 GetBeizerPos(int targetSeatIndex)
    {
        string seatTargetPair = string.Empty;
        // The key is built from two numbers. For example, SeatIndex 2 and target 0 give "20",
        // which must match a child name under RootBeizerPos.
        seatTargetPair = SeatIndex.ToString() + targetSeatIndex.ToString();
        GameObject lBeizerObj;
        m_DictBeizerPos.TryGetValue(seatTargetPair,out lBeizerObj);
        return lBeizerObj.transform.position;
    }

    /// <summary>
    /// 获取筹码飞行的缩放参数
    /// </summary>
    /// <param name="targetSeatIndex">目标座位号</param>
    /// <returns></returns>
    AkChipFilyingScaleParameter GetChipScaleParamter(int targetSeatIndex)
    {
        string seatTargetPair = string.Empty;
        seatTargetPair = SeatIndex.ToString() + targetSeatIndex.ToString();
        GameObject lBeizerObj;
        m_DictBeizerPos.TryGetValue(seatTargetPair,out lBeizerObj);
        return lBeizerObj.GetComponent<AkChipFilyingScaleParameter>();
    }

	public void Reset()
	{
		HideAllEff();
		// Pending delayed actions are stopped so a scheduled chip flight or score animation does
		// not fire after the reset.
		StopAllCoroutines();
	}

	//刷新面板(跟牌的玩家用的)
	//pIsHasSkill :true显示Win/Lose_Posting; false显示黄金飞行等
	//pFollowScore：玩家操作携带的分数Win/Lose
	//pSkillScore：瑞娜西亚技能携带的分数，只有带了技能并且技能成功释放时候才不为0
	public void SetData(bool pIsHasSkill, Int64 pFollowScore, Int64 pSkillScore, int pFollowIndex)
	{
		// A follow score of zero counts as a loss and takes the chip-flying branch.
		IsPlayWinType = pFollowScore > 0;

		//post类型
		if (IsPlayWinType)
		{
			//设置正常得分的文本
			if(null != m_TextWinOriginScore){
				string ldata = FormatUtil.GetFullFormatSize(pFollowScore.ToString());
				m_TextWinOriginScore.text = string.Format(C_TEXT_ADDED_CHIP, ldata);
			}

			if(pIsHasSkill)
			{
				//如果技能得分不为0，那么会显示这个文本，否则关闭掉
				if(null != m_TextWinSkillScore && pSkillScore != 0)
				{
					string ldata = FormatUtil.GetFullFormatSize(pSkillScore.ToString());
					if(pSkillScore > 0)
					{
						// Only positive values get a "+" here, and negative values keep the minus
						// sign from ToString.
						ldata = string.Format(C_TEXT_ADDED_CHIP, ldata);
					}
					m_TextWinSkillScore.text = ldata;
					m_TextWinSkillScore.gameObject.SetActive(true);
				}
			}
			else
			{
                if(null != m_TextWinSkillScore){
                    m_TextWinSkillScore.gameObject.SetActive(false);
                }
			}
		}
		//Lose(黄金飞行)
		else
		{
			if(null == m_ListFollowSeatIndex)
			{
				// The list is reused every round and always holds exactly the one follow target,
				// so the chip flight goes to a single seat.
				m_ListFollowSeatIndex = new System.Collections.Generic.List<int>(1);
			}
            if(null != m_ListFollowSeatIndex){
                m_ListFollowSeatIndex.Clear();
                m_ListFollowSeatIndex.Add(pFollowIndex);
            }
            if(null != m_TextLoseOriginScore){
                // The loss text shows the sum of the follow and skill scores with no "+" prefix.
                string ldata = FormatUtil.GetFullFormatSize((pFollowScore+pSkillScore).ToString());
                m_TextLoseOriginScore.text = ldata;
            }
            //跟注没有技能加成
            if(null != m_TextLoseSkillScore){
                m_TextLoseSkillScore.gameObject.SetActive(false);
            }
		}
	}

    /// <summary>
    /// 刷新面板
    /// </summary>
    /// <param name="pIsWin"></param>
    /// <param name="pIsHasSkill"></param>
    /// <param name="pOriginScore"></param>
    /// <param name="pSkillGaining">pct_value:这个是技能加成的百分比，如果没有技能或者发动失败可以不取.eg.20</param>
    public void SetData(bool pIsWin, bool pIsHasSkill, Int64 pOriginScore, float pSkillGaining)
    {
		// This overload shows the skill bonus as a percentage rather than as a chip amount.
		IsPlayWinType = pIsWin;
        if(pIsWin){
            if(pIsHasSkill){
				if(null != m_TextWinOriginScore){
					string ldata = FormatUtil.GetFullFormatSize(pOriginScore.ToString());
		            m_TextWinOriginScore.text = string.Format(C_TEXT_ADDED_CHIP, ldata);
				}
				if(null != m_TextWinSkillScore){
					// For example, pSkillGaining 20 passes "20" through the formatter into the
					// "+{0}%" template.
					string ldata = FormatUtil.GetFullFormatSize(pSkillGaining.ToString());
                    m_TextWinSkillScore.text = string.Format(C_TEXT_ADDED_RATIO, ldata);
                    m_TextWinSkillScore.gameObject.SetActive(true);
                }
            }else{
                if(null != m_TextWinOriginScore){
                    // Without a skill, the percentage is truncated to Int64 and added to the
                    // score. For example, 1000 and 20.7 are shown as the formatted form of 1020.
                    string ldata = FormatUtil.GetFullFormatSize((pOriginScore+(Int64)pSkillGaining).ToString());
                    m_TextWinOriginScore.text = string.Format(C_TEXT_ADDED_CHIP, ldata);
                }
                if(null != m_TextWinSkillScore){
                    m_TextWinSkillScore.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if(pIsHasSkill){
                if(null != m_TextLoseOriginScore){
                    string ldata = FormatUtil.GetFullFormatSize(pOriginScore.ToString());
                    m_TextLoseOriginScore.text = ldata;
                }
                if(null != m_TextLoseSkillScore){
                    string ldata = FormatUtil.GetFullFormatSize(pSkillGaining.ToString());
                    m_TextLoseSkillScore.text = string.Format(C_TEXT_ADDED_RATIO, ldata);
                    m_TextLoseSkillScore.gameObject.SetActive(true);
                }
            }else{
                if(null != m_TextLoseOriginScore){
                    // This mirrors the win branch without a skill: the truncated value is added to
                    // the score, and the sum is shown without a "+" prefix.
                    string ldata = FormatUtil.GetFullFormatSize((pOriginScore+(Int64)pSkillGaining).ToString());
                    m_TextLoseOriginScore.text = ldata;
                }
                if(null != m_TextLoseSkillScore){
                    m_TextLoseSkillScore.gameObject.SetActive(false);
                }
            }
        }
    }
	#endregion
}
