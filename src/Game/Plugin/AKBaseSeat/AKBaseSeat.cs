using strange.extensions.mediation.impl;
using System.Collections.Generic;
using VELLAVO.Role;
using UnityEngine;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using VELLAVO.Views;


namespace VELLAVO.Basement
{
    //===================================================================
    // 这个类用于真实游戏过程中牌桌位置的显示与刷新
    // 要求显示逻辑不依赖于模型
    // json下载之后 就立即显示数据  真正的座位刷新写在这个类
    // 不然的话  在断线重连 或者 玩家没有坐下 此时牌桌刷新 位置的显示是滞后的
    //===================================================================
    public class AKBaseSeat
        : MonoBehaviour
    {
        /// <summary>
        /// 是否为比牌发起者
        /// </summary>
        protected bool m_IsLastCompareInitiative = false;
        /// <summary>
        /// Written only by SetCommonCompareDetails; the follow, knock and special setters leave it
        /// as it was.
        /// </summary>
        protected bool m_IsLastCompareInitiativePlayerWin = false;
        /// <summary>
        /// 发起者是否大于对方
        /// </summary>
        protected bool m_IsLastComparePointSmallerThanInitiative = false;
        /// <summary>
        /// 上次的比牌数值
        /// </summary>
        protected EM_CompareResult m_LastCompareResult = EM_CompareResult.Undefine;
        /// <summary>
        /// -1 until SetSpecialCompareDetails runs; the other compare setters leave the last value
        /// in place.
        /// </summary>
        protected int m_LastSpeicalAccountGroupType = -1;
        /// <summary>
        /// -1 until one of the compare detail setters stores a total point.
        /// </summary>
        protected int m_LastCompareHandPoint = -1;
        /// <summary>
        /// These two are written only by SetCompareChipDetail.
        /// </summary>
        protected long m_LastCompareAddChipCount = 0L;
        protected long m_LastCompareSkillAddChipCount = 0L;

        /// <summary>
        /// 是否强制显示扑克点数动画
        /// demo场比牌输赢只有服务器返回最终的比牌结果，需要更新UI做效果
        /// </summary>
        protected bool m_bForceShowPokerPointAnim = false;
        /// <summary>
        /// demo场比牌胜利玩家列表，用于正确显示赢的效果
        /// </summary>
        protected List<int> m_ListLastCompareWinnerSeatIndex = null;

        /// <summary>
        /// 座位上的角色
        /// </summary>
        public RoleView m_RoleView;
        /// <summary>
        /// 座位的椅子
        /// </summary>
        protected AKChairView m_ViewChair;

        #region Property
        /// <summary>
        /// 座位ID
        /// </summary>
        public int v_SeatId { get; set; }
        /// <summary>
        /// 座位索引
        /// </summary>
        public int v_SeatIndex { get; set; }
        #endregion

        #region Public

        //让player 模型的渲染队列逻辑自己主动刷新一下  因为位置可能没有变化  
        //但是状态却变化了  例如  化身->望舒  望舒 ->化身
        public void SetGameRoleWatchStyle(bool isWatchStyle)
        {
            // m_RoleView is a public field and may be unassigned; with no role view this does
            // nothing.
            if (m_RoleView != null)
            {
                m_RoleView.v_IsWatchStyle = isWatchStyle;
                // Must come after the flag is set, so the render queue is computed for the new
                // style even when the position did not change.
                m_RoleView.SetAkGameModelRenderQueue();
            }
        }
        #region 桌椅管理
        //========================
        // 一开始 generateTreeStyle 调用的时候
        // 仅仅显示椅子  不显示桌子
        // 当第一个玩家坐下去了以后  走 ClearPlayerInfo 的时候
        // 此时把桌子显示出来
        //以后多人模式  之能显示 12椅子  增加桌子 与椅子显示
        //======================
        public void RefreshChairView(bool pShowNormalStyle)
        {
            // Nothing in this class assigns m_ViewChair, so unless a subclass sets it both styles
            // are skipped.
            if (m_ViewChair != null)
            {
                if (pShowNormalStyle)
                {
                    m_ViewChair.ShowNormalStyle();
                }
                else
                {
                    m_ViewChair.ShowBlurStyle();
                }
            }
        }
        #endregion
        #region 男女语音判断
        /// <summary>
        /// Empty string unless a subclass supplies the voice info.
        /// </summary>
        public virtual string GetAudioSexInfo()
        {
            return string.Empty;
        }
        #endregion
        #region 座位基本操作
        /// <summary>
        ///  初始化View
        /// </summary>
        public virtual void Init(int pSeatId, int pIndex)
        {
            v_SeatId = pSeatId;
            v_SeatIndex = pIndex;

            // Id and index are stored first so InitView overrides can read them.
            InitView();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        protected virtual void InitView()
        { }

        /// <summary>
        /// 初始化座位上人的信息
        /// </summary>
        /// <param name="pPlayer"></param>
        public virtual void SetPlayerInfo(AKSeatedPlayer pPlayer)
        { }

        /// <summary>
        /// 表现层展示
        /// </summary>
        public virtual void ShowView()
        { }

        /// <summary>
        /// 清空座位玩家
        ///  这个时候  会把椅子消失 显示珠子
        /// </summary>
        public virtual void ClearPlayerInfo()
        { }

        /// <summary>
        /// 播放入座动画
        /// </summary>
        public virtual CoroutineSynTask PlayEnterAnim()
        { return null; }

        /// <summary>
        /// 标记是否显示首发信息，PLAYING阶段显示，其他状态隐藏
        /// </summary>
        /// <param name="bPlayAni">是否需要播放首发动画</param>
        public virtual void PlayShowDealerAnim(bool bPlayAni)
        { }

        /// <summary>
        /// 发牌
        /// </summary>
        public virtual void PlayDealAnim()
        { }

        /// <summary>
        /// 等待玩家操作的读秒动画
        /// </summary>
        public virtual void PlayThinkAnim()
        { }

        /// <summary>
        /// 玩家操作
        /// </summary>
        public virtual void PlaySayAnim()
        { }

        /// <summary>
        ///  更新玩家筹码
        /// </summary>
        /// <param name="pChipCount">筹码数量</param>
        public virtual void SetTotalChip(long pChipCount)
        { }

        /// <summary>
        /// 设置角色手牌数
        /// </summary>
        /// <param name="pCardNum"></param>
        public virtual void SetHandCardNum(int pCardNum)
        { }

        /// <summary>
        /// 过注飘分
        /// </summary>
        /// <param name="pChipCount"></param>
        /// <param name="pCarryAfterWin"></param>
        public virtual void SetChangeChip(long pChipCount, long pCarryAfterWin = -1)
        { }

        /// <summary>
        /// 站起离开动画
        /// </summary>
        public virtual void PlayLeaveAnim()
        { }

        /// <summary>
        /// 回收牌(有些角色需要播放回收动画，比如游离的回收放回去，因为游离的本就只有一张牌),一般大小比牌用
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayRecyclePokerAnim()
        { return null; }

        #endregion

        #region 倒计时

        /// <summary>
        /// 显示座位上人的倒计时
        /// </summary>
        /// <param name="pTotalTime"></param>
        /// <param name="pLeftSecs">参考Fsm,有返回秒数时更新计时条的当前值为返回值</param>
        public virtual void ShowActiveCountDown(int pTotalTime, int pLeftSecs = -1)
        { }

        /// <summary>
        /// 隐藏座位上人的倒计时
        /// </summary>
        public virtual void HideActiveCountDown()
        { }

        #endregion

        #region 牌

        /// <summary>
        /// 跟注的牌
        /// </summary>
        /// <param name="pList"></param>
        public virtual void SetFollowCards(List<AKPokerCard> pList)
        { }

        /// <summary>
        ///  最后一轮的牌
        /// </summary>
        /// <param name="pList"></param>
        public virtual void SetLastRoundCards(List<AKPokerCard> pList)
        { }
        #endregion

        #region Trustee
        /// <summary>
        /// 开启托管
        /// </summary>
        public virtual void SetTrusteeOn()
        {

        }
        /// <summary>
        /// 关闭托管
        /// </summary>
        public virtual void SetTrusteeOff()
        {

        }
        #endregion
        #region 展示头牌
        /// <summary>
        /// 展示垫牌
        /// </summary>
        public virtual void ShowLastRoundPokerView()
        { }
        #endregion


        //显示金钱
        public virtual void ShowChip()
        { }
        public virtual void HideChip()
        { }


        /// <summary>
        /// 状态切换的时候 重置数据
        /// </summary>
        public virtual void Reset()
        { }



        /// <summary>
        /// 播放角色 循环点击动画
        /// </summary>
        public virtual void CheckPlaySpecialIdleAni()
        { }
        /// <summary>
        /// 停止角色循环点击动画
        /// </summary>
        public virtual void StopSpecialIdleAni(bool bKill = false)
        { }

        /// <summary>
        /// 设置角色是否允许点击显示的动画
        /// </summary>
        /// <param name="pCanPlay"></param>
        public virtual void SetRoleCanPlayTouchAnimState(bool pCanPlay)
        { }

        /// <summary>
        /// 显示玩家属性信息
        /// </summary>
        public virtual void ShowPlayerPropertyInfo(EM_PropertyViewType pType)
        { }

        /// <summary>
        /// Unlike most members here this has a default body: it forces the role into its playing
        /// idle, and does nothing without a role view.
        /// </summary>
        public virtual void ForcePlayIdleAnimWithPoker()
        {
            if (m_RoleView != null)
            {
                m_RoleView.ForceToPlayingIdle();
            }
        }

        /// <summary>
        /// 无牌首个Idle动画
        /// </summary>
        public virtual void PlayIdleAnimWithoutPoker()
        { }

        /// <summary>
        /// 有牌首个Idle动画
        /// </summary>
        public virtual void SetIdleWithPokerAnimType()
        { }

        /// <summary>
        /// 展示几张牌
        /// </summary>
        public virtual void ShowPokerModel(int pNum)
        { }

        /// <summary>
        /// 展示Chat
        /// </summary>
        /// <param name="chatContent"></param>
        public virtual void ShowChat(string chatContent, bool hasStartFlag)
        { }

        /// <summary>
        /// 角色说话
        /// </summary>
        /// <param name="expressionID"></param>
        public virtual void ShowEmojiPopupView(string expressionID, bool hasStartFlag)
        { }

        /// <summary>
        /// 当存在道具动画的情况下 强制让角色其他动鸡打断
        /// </summary>
        public virtual void StopOtherAnim()
        { }

        /// <summary>
        /// 播放角色道具攻击动画，带等待时间
        /// </summary>
        /// <param name="pbPositive"></param>
        /// <param name="delayTime"></param>
        public virtual void PlayPropsAnimOfRole(bool pbPositive, float delayTime = 0f)
        { }


        /// <summary>
        /// The methods returning CoroutineSynTask return null unless overridden; a caller yielding
        /// that null in a Unity coroutine only waits one frame.
        /// </summary>
        public virtual CoroutineSynTask PlayDrawAnim(int pCardNum,int pHandPoint)
        { return null; }



        public virtual void ShowSkillDesc(bool pFlag)
        { }

        public virtual void PlayChangeRoleEff()
        {

        }
        #region  弃牌表现
        public virtual void SetDiscardCards(List<AKPokerCard> pList)
        { }

        /// <summary>
        /// 弃牌飘牌动画,带回收
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayDiscardAnim(List<AKPokerCard> pList)
        { return null; }
        #endregion
        
        #region  跟注技能表现和 跟注表现
        //是否播放了技能
        public bool IsLastFollowPlaySkillSuccess { set; get; } = false;
        //技能失败
        public bool IsLastFollowPlaySkillFail { set; get; } = false;
        /// <summary>
        /// 上一次是我跟注过来的 不播放技能
        /// </summary>
        public bool IsLastRoundFollowed { set; get; } = false;
        //谁跟注了我  实际上被跟注这一边有个 跟的角色的表现
        //这里需要记录 跟注发起者的id  因为后端在结算的时候
        //真正播放被跟注技能的角色不是自己
        //当前跟注谁
        public int LastFollowSeatIndex { set; get; } = -1;
        /// <summary>
        /// 头像跟注动画 跟注角色被跟注角色动画
        /// </summary>
        /// <param name="followTimes"></param>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayFollowAnim(int followTimes)
        { return null; }

        /// <summary>
        /// 击飞动作
        /// </summary>
        /// <param name="followTimes">跟注次数</param>
        public virtual CoroutineSynTask PlayBeenFollowedAnim(int followTimes)
        { return null; }
        //筹码  技能后  或者  技能后不满足 
        //这里有杀 或者 弃牌的情况为 滚不满足的情况  但是这些不满足都是通过techickname表现的
        // 技能播放的时候 CompareInfo 会添加收筹码信息 以 compareInfo 的数据为准
        /// <summary>
        /// 技能  筹码 显示
        /// </summary>
        /// <param name="pChipCount"></param>
        /// <param name="pCarryAfterWin"></param>
        /// <param name="pLastSkillGetChip"></param>
        public virtual CoroutineSynTask PlayFollowChipAnim(long pChipCount, long pCarryAfterWin,long pLastSkillGetChip)
        { return null; }
        #endregion

        #region 比牌表现
        //是否播放了比牌技能
        public bool IsLastComparePlaySkillSuccess { set; get; } = false;
        /// <summary>
        /// 设置比牌结果的筹码变化
        /// </summary>
        /// <param name="pAccountResult"></param>
        public virtual void SetCompareChipDetail(EM_CompareResult pAccountResult, long pLastAddChipCount, long pLastSkillGetChip = 0)
        {
            // The result argument is not stored by the base; only the chip amounts are kept.
            m_LastCompareAddChipCount = pLastAddChipCount;
            // pLastSkillGetChip defaults to 0, so a call without it clears the previous skill
            // amount.
            m_LastCompareSkillAddChipCount = pLastSkillGetChip;
        }

        /// <summary>
        /// 设置能看到的胜利玩家列表
        /// </summary>
        public virtual void SetCompareWinnerSeatID(List<int> pList)
        {
            // Keeps the caller's list reference, not a copy, so later changes to that list are
            // seen here; null is accepted.
            m_ListLastCompareWinnerSeatIndex = pList;
        }

        /// <summary>
        /// 设置普通比牌数值
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pIsInitiativePlayerWin"></param>
        /// <param name="pIsCurPointSmallerThanInitiative"></param>
        /// <param name="pIsInitiative"></param>
        /// <param name="bForceShowPokerPointAnim">强制表现点数动画（服务器出人点数，会有一段时间展示，这里手动播放个delay方便）</param>
        public virtual void SetCommonCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, bool pIsInitiativePlayerWin, bool pIsCurPointSmallerThanInitiative, bool pIsInitiative, int pTotalPoint, bool bForceShowPokerPointAnim = false)
        {
            // The card list is not used by the base; overrides handle the cards.
            m_LastCompareResult = pAccountResult;
            m_IsLastCompareInitiativePlayerWin = pIsInitiativePlayerWin;
            m_IsLastComparePointSmallerThanInitiative = pIsCurPointSmallerThanInitiative;
            m_IsLastCompareInitiative = pIsInitiative;
            m_LastCompareHandPoint = pTotalPoint;
            // Defaults to false, so each call that omits it turns off a forced point animation set
            // earlier.
            m_bForceShowPokerPointAnim = bForceShowPokerPointAnim;
        }

        /// <summary>
        /// 普通比牌赢家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayCommonAccountWinnerView()
        { return null; }
        /// <summary>
        /// 普通比牌输家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayCommonAccountLoserView()
        { return null; }

        /// <summary>
        /// 设置随机比牌数值
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pTotalPoint"></param>
        public virtual void SetFollowCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pTotalPoint)
        {
            m_LastCompareResult = pAccountResult;
            // For follow compares the initiative flag is derived, not passed: Win gives true, any
            // other result gives false.
            m_IsLastCompareInitiative = m_LastCompareResult == EM_CompareResult.Win ? true : false;
            m_LastCompareHandPoint = pTotalPoint;
        }

        /// <summary>
        /// 随机比牌赢家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayFollowAccountWinnerView()
        { return null; }
        /// <summary>
        /// 随机比牌输家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayFollowAccountLoserView()
        { return null; }

        /// <summary>
        /// 设置挑战比牌数值
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pTotalPoint"></param>
        public virtual void SetKnockCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pTotalPoint)
        {
            m_LastCompareResult = pAccountResult;
            // Same derivation as the follow compare: only Win marks this seat as initiative.
            m_IsLastCompareInitiative = m_LastCompareResult == EM_CompareResult.Win ? true : false;
            m_LastCompareHandPoint = pTotalPoint;
        }

        /// <summary>
        /// 挑战比牌赢家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayKnockAccountWinnerView()
        { return null; }
        /// <summary>
        /// 挑战比牌输家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayKnockAccountLoserView()
        { return null; }

        /// <summary>
        /// 设置许愿比牌数值
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pGroupType"></param>
        /// <param name="pTotalPoint"></param>
        public virtual void SetSpecialCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pGroupType, int pTotalPoint)
        {
            m_LastCompareResult = pAccountResult;
            m_IsLastCompareInitiative = (m_LastCompareResult == EM_CompareResult.Win) ? true : false;
            // The group type is kept only for special compares; the other setters leave it
            // unchanged.
            m_LastSpeicalAccountGroupType = pGroupType;
            m_LastCompareHandPoint = pTotalPoint;
        }

        /// <summary>
        /// 许愿比牌赢家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlaySpecialAccountWinnerView()
        { return null; }
        /// <summary>
        /// 许愿比牌输家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlaySpecialAccountLoserView()
        { return null; }

        /// <summary>
        /// 梭哈比牌赢家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayShowDownAccountWinnerView()
        { return null; }
        /// <summary>
        /// 梭哈比牌平局身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayShowDownAccountDrawerView()
        { return null; }
        /// <summary>
        /// 梭哈比牌输家身份效果
        /// </summary>
        /// <returns></returns>
        public virtual CoroutineSynTask PlayShowDownAccountLoserView()
        { return null; }
        #endregion
        #endregion

        #region 技能
        /// <summary>
        /// 展示技能
        /// </summary>
        /// <param name="pInfo"></param>
        public virtual void RefreshSkillDesc(AkSkillDescApi pInfo)
        { }

        /// <summary>
        /// 技能获得时
        /// </summary>
        /// <param name="pInfo"></param>
        public virtual void RefreshSkillOnGaining(AkSkillDescApi pInfo)
        { }

        /// <summary>
        /// 播放技能造成筹码效果
        /// </summary>
        /// <param name="pInfo">技能变化详情</param>
        public virtual void SetAccountSkillOnGaining(AkSkillResultDetail pInfo)
        { }

        /// <summary>
        /// 技能效跟随而飘筹码
        /// </summary>
        /// <param name="pInfo">技能变化详情</param>
        public virtual void PlaySkillOnFollowing(AkSkillResultDetail pInfo)
        { }
        #endregion
    }
}
