/*
 * Drives the local player's own seat at the card table. It builds and owns the hand-card panel,
 * operation buttons, seat UI, model cards, follow and settle score panels, trustee panel and role
 * model, and it forwards game events to them. InitView finds or creates each part once under fixed
 * scene paths, SetPlayerInfo then initialises the parts that exist with the player's data, and
 * ClearPlayerInfo or Reset returns them to a blank state. Draw, discard, follow and settlement
 * presentations are returned as chained tasks whose steps drive the role, sounds, hand panel and
 * model cards, with most later effects scheduled by explicit second delays inside one step.
 * Settlement state stored by the Set...CompareDetails calls picks the branches those steps take,
 * and a looping DOTween sequence plays a random idle or think animation after the role has been
 * still for a while.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Basement;
using VELLAVO.Manager;
using VELLAVO.Role;
using VELLAVO.Utils;
using UnityEngine;


namespace VELLAVO.Views
{
    /// <summary>
    /// Seat view for the local player. Every part reference starts null and is filled by InitView,
    /// so most public methods check for null and quietly do nothing when that part was not found in
    /// the scene.
    /// </summary>
    public class AKSelfSeat : AKBaseSeat
    {
        // 玩家模型
        private const string C_ROLE_MODEL_PARENT = "MainView/ModelRoot/PlayerModel/Root_";
        // 玩家模型中的牌
        private const string C_MODEL_POKER_PARENT = "MainView/ModelRoot/OtherCard/Player_0/Panel";
        /// <summary>
        /// The {0} placeholder is filled with v_SeatIndex by string.Format, so seat 0 resolves to
        /// the Player_0 node; the compare and follow score paths below use the same pattern.
        /// </summary>
        private const string C_UI_POKER_PARENT = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}";
        /// <summary>
        /// Prefab created under C_MODEL_POKER_PARENT in InitView. Its AKSeatModelPart is fetched
        /// with GetComponent rather than added, so the prefab must already carry that component or
        /// m_SeatModelPartView stays null.
        /// </summary>
        private const string C_RES_MODEL_PART_VIEW_PREFAB = "PfbPokerModelPart_0";
        /// <summary>
        /// 玩家自己牌的父节点
        /// </summary>
        private const string C_PARENT_POKER_PANEL = "MainView/UIRoot/SelfHandcardPanel/HandCardPanel";
        /// <summary>
        /// 功能按钮父节点
        /// </summary>
        private const string C_PARENT_BTN_PANEL = "MainView/UIRoot/SelfHandcardPanel/OperationPanel";

        /// <summary>
        /// InitView adds an AKTrusteeWinView component to the scene object at this path; nothing is
        /// instantiated for it.
        /// </summary>
        private const string C_PARENT_TRUSTEE_PANEL = "MainView/UIRoot/TrusteePanel";
        /// <summary>
        /// Resource names handed to GameObjectPool.CreateChildObj. AKUISelfHandcard and
        /// AKUISelfButton are added to the created objects at runtime, so these prefabs do not need
        /// to carry them.
        /// </summary>
        private const string C_RES_HANDVIEW = "HandPoker";
        private const string C_RES_BUTTONVIEW = "Pfb_SelfHandcardBtns";
        /// <summary>
        /// 对比面板父结点
        /// </summary>
        private const string C_PARENT_COMPARE_POINT = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootShowhandPoint";
        /// <summary>
        /// 跟注分数父节点
        /// </summary>
        private const string C_PARENT_FOLLOW_POINT = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootFollow_ScorePart";
        /// <summary>
        /// 跟注开始延迟播放
        /// </summary>
        private const float C_FOLLOW_ROLE_DELAY = 0f;
        /// <summary>
        /// 被跟注的延迟
        /// </summary>
        private const float C_BEEN_FOLLOW_BOOM_DELAY = 0.5f;
        /// <summary>
        /// 摸牌动画时间
        /// </summary>
        private const float C_DRAW_ROLE_ANIM_DURATION = 1.50f;

        /// <summary>
        /// Each part below is created at most once. InitView and _setHandCardView only create a
        /// part while its field is still null, and a part whose parent is not found stays null for
        /// the rest of the seat's life unless InitView runs again.
        /// </summary>
        private AKUISelfHandcard m_SelfHandCardView = null;
        private AKTrusteeWinView m_ViewTrusteeWin = null;
        private AKUISelfButton m_ButtonPartView = null;
        private AKSeatUIPart m_ViewUIPart = null;
        private AKSeatModelPart m_SeatModelPartView = null;
        private AKSeatFollowScorePart m_ViewFollowScorePart = null;
        private AKSeatSettleScorePart m_ViewSettleScorePart = null;
        /// <summary>
        /// Sorts the discarded cards in place before the discard voice line reads the first card's
        /// point.
        /// </summary>
        private CompareAKPokerCardIndex m_ComparePoker = new CompareAKPokerCardIndex();
        private System.Action m_CurDrawAnimComplete = null;
        /// <summary>
        /// Card positions shared between two discard steps. The UI step clears this list and has
        /// the hand panel fill it, and the model step that follows passes it on to the model part.
        /// </summary>
        private List<Vector3> m_ListDiscardPos = new List<Vector3>();
        /// <summary>
        /// Handle of the running countdown think coroutine. It is kept so that a newer countdown,
        /// an idle check or HideActiveCountDown can stop it.
        /// </summary>
        private IEnumerator _delayPlayThinkAni = null;
        private Coroutine _delayShowDrawPokerModel = null;
        /// <summary>
        /// Looping idle timer. SetAutoKill(false) keeps it alive after each cycle, so it can be
        /// paused and restarted instead of rebuilt. Only StopSpecialIdleAni(true) destroys it.
        /// </summary>
        private Sequence _seqLoopPlaySpecialIdleAni = null;

        /// <summary>
        /// Used by OnClickRole to raise click events. It must be assigned before the role model can
        /// be clicked.
        /// </summary>
        public IEventDispatcher v_Dispatcher { get; set; }

        /// <summary>
        /// 设置自己手牌view
        /// </summary>
        private void _setHandCardView()
        {
            // A second call keeps the existing hand view and creates nothing.
            if (null != m_SelfHandCardView)
            {
                return;
            }

            // GameObject.Find only returns active objects. If the panel is missing or inactive,
            // the field stays null, and callers then log an error or skip their work.
            var homeCardParent = GameObject.Find(C_PARENT_POKER_PANEL);

            if (homeCardParent == null)
            {
                return;
            }

            GameObject homeCardView = GameObjectPool.CreateChildObj(C_RES_HANDVIEW, homeCardParent.transform);

            if (homeCardView == null)
            {
                return;
            }

            // The pooled object is activated before AKUISelfHandcard is attached to it.
            homeCardView.SetActive(true);

            m_SelfHandCardView = homeCardView.AddComponent<AKUISelfHandcard>();
        }

        /// <summary>
        /// Recursively moves a transform's subtree onto the named layer. With bRootPoint true, the
        /// root keeps its own layer, while each recursive call passes false so every child and
        /// grandchild is changed. Example: a root R with child A and grandchild B ends with A and B
        /// on Root_0 and R untouched.
        /// </summary>
        private void _changeLayer(Transform trans, string targetLayer, bool bRootPoint)
        {
            // NameToLayer returns -1 for a layer name that is not defined in the project. The
            // method then logs the name and changes no layers at all.
            if (LayerMask.NameToLayer(targetLayer) == -1)
            {
                Debug.LogFormat("targetLayer不存在,请手动添加LayerName:{0}", targetLayer);
                return;
            }
            // 如果是根节点，则不改Layer，其子物体全部改为目标Layer
            if (!bRootPoint)
            {
                trans.gameObject.layer = LayerMask.NameToLayer(targetLayer);
            }
            foreach (Transform item in trans)
                _changeLayer(item, targetLayer, false);
        }
        /// <summary>
        /// 停止播放特殊idle动态动画
        /// </summary>
        /// <param name="bKill"></param>
        public override void StopSpecialIdleAni(bool bKill = false)
        {
            if (_seqLoopPlaySpecialIdleAni == null)
            {
                return;
            }
            // Killing also clears the field, so the next CheckPlaySpecialIdleAni builds a new
            // sequence with a newly drawn interval. Pausing keeps the sequence and its interval
            // for a later Restart.
            if (bKill)
            {
                _seqLoopPlaySpecialIdleAni.Kill(false);
                _seqLoopPlaySpecialIdleAni = null;
            }
            else
            {
                _seqLoopPlaySpecialIdleAni.Pause();
            }
        }
        /// <summary>
        /// 检查播放Idle动态动画
        /// </summary>
        public override void CheckPlaySpecialIdleAni()
        {
            // Any pending countdown think coroutine is cancelled before the idle timer is reset,
            // so two delayed poses are never queued at once.
            _stopDelayPlayThinkAnim();
            if (_seqLoopPlaySpecialIdleAni != null)
            {
                // 如果已存在创建好的Sequence则进行刷新操作
                _seqLoopPlaySpecialIdleAni.Restart(true, -1);
                return;
            }
            // The integer overload of Random.Range excludes its upper bound, so the wait is 8 to
            // 12 whole seconds. It is drawn once when the sequence is built and then reused by
            // every loop and restart.
            var tmPDelay = UnityEngine.Random.Range(8, 13);
            _seqLoopPlaySpecialIdleAni = DOTween.Sequence();
            // SetLoops(-1) repeats interval plus callback without end. Each callback also restarts
            // the sequence through PlaySpecialIdleAnim, so after every special animation the
            // countdown starts again from zero.
            _seqLoopPlaySpecialIdleAni.AppendInterval(tmPDelay).AppendCallback(()=> {
                PlaySpecialIdleAnim();
            }).SetLoops(-1).SetAutoKill(false);
        }
        /// <summary>
        /// 播放idle特殊动画
        /// </summary>
        private void PlaySpecialIdleAnim() 
        {
            if (m_RoleView != null) 
            {
                // Range(0, 10) yields 0 to 9, which holds five even and five odd values. Specidle
                // and Think are therefore each picked half the time.
                var x = UnityEngine.Random.Range(0, 10);
                if (x % 2 == 0)
                {
                    m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Specidle);
                }
                else
                {
                    m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Think);
                }
                // Re-arms the idle timer after the pose. With no role view, nothing plays and the
                // timer is not re-armed from here.
                CheckPlaySpecialIdleAni();
            }
        }

        /// <summary>
        /// Stops the countdown think coroutine if one is running and clears its handle, so a second
        /// call does nothing.
        /// </summary>
        private void _stopDelayPlayThinkAnim()
        {
            if (_delayPlayThinkAni != null)
            {
                StopCoroutine(_delayPlayThinkAni);
                _delayPlayThinkAni = null;
            }
        }
        /// <summary>
        /// Adds frame time to passTime and plays the think pose once the total exceeds 5 seconds.
        /// Example: a start of 3.2 waits about 1.8 more seconds of frames. A start above 5 skips
        /// the loop and plays at once, though ShowActiveCountDown handles that case itself.
        /// </summary>
        private IEnumerator _delayPlayThinkAnim(float passTime)
        {
            while (passTime <= 5.0f)
            {
                passTime += Time.deltaTime;
                // The frame's deltaTime is added before each end-of-frame wait, so the total grows
                // once per rendered frame.
                yield return Yielders.EndOfFrame;
            }

            PlayThinkAnim();
        }
        /// <summary>
        /// Returns the seat to an empty state. It stops every coroutine on this component,
        /// including the think delay, delayed prop reactions and DelayRun callbacks. It then resets
        /// each part that exists, drops the draw callback and kills the idle sequence, and only
        /// then lets the base seat clear its own data.
        /// </summary>
        public override void ClearPlayerInfo()
        {
            StopAllCoroutines();

            if (m_RoleView != null)
            {
                m_RoleView.Clear();
            }
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.Reset();
            }
            if (m_SeatModelPartView != null)
            {
                m_SeatModelPartView.Reset();
            }
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.Reset();
            }
            if (m_ButtonPartView != null)
            {
                m_ButtonPartView.Reset();
            }
            if (m_ViewFollowScorePart != null)
            {
                m_ViewFollowScorePart.Reset();
            }
            if (m_ViewSettleScorePart != null)
            {
                m_ViewSettleScorePart.Reset();
            }
            m_CurDrawAnimComplete = null;
            // The sequence is killed rather than paused, so the next player seated here gets a
            // newly drawn idle interval.
            StopSpecialIdleAni(true);
            base.ClearPlayerInfo();
        }
        /// <summary>
        /// Supplies the sound-name prefix used with SoundManager in the discard and compare steps.
        /// Without a role view, the empty string is passed on instead.
        /// </summary>
        public override string GetAudioSexInfo()
        {
            if (m_RoleView != null)
            {
                return m_RoleView.RoleSexAudioName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns null when there is no role view, so any caller chaining this task must accept
        /// null.
        /// </summary>
        public override CoroutineSynTask PlayEnterAnim()
        {
            if (m_RoleView != null)
            {
                return m_RoleView.PlayEnterAnimEff(true);
            }
            return null;
        }
        /// <summary>
        /// Starts the hand panel's deal animation and the role's draw pose together, then restarts
        /// the idle timer from zero.
        /// </summary>
        public override void PlayDealAnim()
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.PlayDealAnim(true);
            }
            if (m_RoleView != null)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Draw);
            }
            CheckPlaySpecialIdleAni();
        }
        public override void PlayThinkAnim()
        {
            if (m_RoleView != null)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Think);
            }
        }
        public override void PlaySayAnim()
        {
            if (m_RoleView != null)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Say);
            }
            CheckPlaySpecialIdleAni();
        }
        /// <summary>
        /// The base seat receives both values. The UI part gets only the chip count, with -1 passed
        /// in place of the carry-after-win amount.
        /// </summary>
        public override void SetChangeChip(long pChipCount, long pCarryAfterWin = -1)
        {
            base.SetChangeChip(pChipCount, pCarryAfterWin);
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.SetChangeChip(pChipCount, -1);
            }
        }
        /// <summary>
        /// Returns null when the model part is missing.
        /// </summary>
        public override CoroutineSynTask PlayRecyclePokerAnim()
        {
            if (m_SeatModelPartView != null)
            {
                return m_SeatModelPartView.PlayRecycleAnim();
            }

            return null;
        }
        /// <summary>
        /// Starts the turn countdown and arranges the think pose for 5 seconds into the turn. A
        /// negative pLeftSecs means a full turn and becomes pTotalTime. A pLeftSecs above the total
        /// would make passTime negative, and it is clamped to 0.
        /// </summary>
        public override void ShowActiveCountDown(int pTotalTime, int pLeftSecs = -1)
        {
            Debug.LogFormat("posId: {0}pTotalTime:{1},pLeftSecs :{2}", v_SeatIndex, pTotalTime, pLeftSecs);
            // A zero or negative total shows no countdown and schedules no think pose.
            if (pTotalTime <= 0)
            {
                return;
            }
            if (m_ViewUIPart != null)
            {
                if (pLeftSecs < 0)
                {
                    pLeftSecs = pTotalTime;
                }

                m_ViewUIPart.PlayActiveCountDown(pTotalTime, pLeftSecs);
                // Example: a total of 15 with 12 left gives passTime 3, so a coroutine waits about
                // 2 more seconds. With 9 left, passTime is 6 and the think pose plays at once.
                float passTime = pTotalTime - pLeftSecs;
                if (passTime >= 5.0f)
                {
                    PlayThinkAnim();
                    return;
                }

                // 塞一个自有的协程，而流程控制器中的计时器不是帧频严格限制的
                // 这个主要是断线重连再回来时会触发
                _stopDelayPlayThinkAnim();
                passTime = passTime < 0.0f ? 0.0f : passTime;
                // The earlier coroutine was stopped just above, so only one think delay runs at a
                // time. Its handle is kept so HideActiveCountDown can cancel it.
                _delayPlayThinkAni = _delayPlayThinkAnim(passTime);
                StartCoroutine(_delayPlayThinkAni);
            }
        }
        /// <summary>
        /// Also cancels the pending think pose, so a turn that ends within its first 5 seconds
        /// never shows it.
        /// </summary>
        public override void HideActiveCountDown()
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.StopActiveCountDown();
            }
            _stopDelayPlayThinkAnim();
        }
        public override void SetLastRoundCards(List<AKPokerCard> pList)
        {
            if (null != m_SeatModelPartView)
            {
                m_SeatModelPartView.SetLastRoundPokerView(pList);
            }
        }
        public override void ShowLastRoundPokerView()
        {
            if (m_SeatModelPartView != null)
            {
                m_SeatModelPartView.ShowLastRoundPokerView();
            }
        }
        /// <summary>
        /// Zero or negative scores are ignored and leave the displayed chips unchanged.
        /// </summary>
        public override void SetTotalChip(long pScore)
        {
            if (m_ViewUIPart != null && pScore > 0)
            {
                m_ViewUIPart.UpdatePlayerChip(pScore);
            }
        }
        public void RefrshChangeChips(SelfCoinChange coinChange)
        {
            if (m_ViewUIPart != null && coinChange != null)
            {
                m_ViewUIPart.UpdateSelfChips(coinChange);
            }
        }
        /// <summary>
        /// Negative counts are ignored; zero is still shown.
        /// </summary>
        public override void SetHandCardNum(int pCardNum)
        {
            if (m_ViewUIPart != null && pCardNum >= 0)
            {
                m_ViewUIPart.UpdateHandCardNum(pCardNum);
            }
        }
        /// <summary>
        /// Reset calls this method for the button part as well.
        /// </summary>
        public void ResetHandPokerOperateBtn()
        {
            if (null != m_ButtonPartView)
            {
                m_ButtonPartView.Reset();
            }
        }
        public override void PlayShowDealerAnim(bool bPlayAni)
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.PlayDealerAnim(bPlayAni);
            }
        }
        public override void ShowChip()
        {
            if (null == m_ViewUIPart)
            {
                return;
            }

            m_ViewUIPart.ShowProperty();
        }
        public override void HideChip()
        {
            if (null == m_ViewUIPart)
            {
                return;
            }
            m_ViewUIPart.HideProperty();
        }
        public override void ShowChat(string chatContent, bool hasStartFlag)
        {
            if (null == m_ViewUIPart)
            {
                return;
            }

            m_ViewUIPart.ShowChatAnim(chatContent, 0, hasStartFlag);
        }
        public override void ShowEmojiPopupView(string expressionID, bool hasStartFlag)
        {
            // An empty or null expression ID is dropped before reaching the UI part.
            if (string.IsNullOrEmpty(expressionID) || null == m_ViewUIPart)
            {
                return;
            }

            m_ViewUIPart.ShowExpressionAnim(expressionID, 0, hasStartFlag);
        }
        public override void SetRoleCanPlayTouchAnimState(bool pCanPlay)
        {
            if (m_RoleView != null)
            {
                m_RoleView.SetCanPlayTouchAnimState(pCanPlay);
            }
        }
        public override void ShowPlayerPropertyInfo(EM_PropertyViewType pType)
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.ShowPropertyInfo(pType);
            }
        }
        public override void PlayIdleAnimWithoutPoker()
        {
            if (m_RoleView != null)
            {
                m_RoleView.PlayIdleAnim(EM_RoleAnimType.EnterIdle);
            }
        }
        public override void SetIdleWithPokerAnimType()
        {
            if (m_RoleView != null)
            {
                m_RoleView.SetIdleAnimType(EM_RoleAnimType.Idle);
            }
        }
        /// <summary>
        /// Shows pNum cards on the role model and updates the hand-count label. Neither happens
        /// without a role view, even if the UI part exists.
        /// </summary>
        public override void ShowPokerModel(int pNum)
        {
            if (m_RoleView != null)
            {
                m_RoleView.ShowPokerModel(pNum);
                SetHandCardNum(pNum);
            }
        }
        /// <summary>
        /// Stops every coroutine on this component, including the think delay and any pending
        /// DelayRun or prop reaction. The idle DOTween sequence is not a coroutine and keeps
        /// running.
        /// </summary>
        public override void StopOtherAnim()
        {
            StopAllCoroutines();
        }
        /// <summary>
        /// Runs as a coroutine so the reaction can wait delayTime seconds. A StopAllCoroutines call
        /// in Reset, ClearPlayerInfo or StopOtherAnim cancels a reaction that is still waiting.
        /// </summary>
        public override void PlayPropsAnimOfRole(bool pbPositive, float delayTime = 0)
        {
            StartCoroutine(_delayPlayPropRoleAni(pbPositive, delayTime));
        }
        private IEnumerator _delayPlayPropRoleAni(bool pbPositive, float delayTime = 0)
        {
            yield return Yielders.GetWaitForSeconds(delayTime);
            if (m_RoleView != null)
            {
                // A positive prop plays Gift and a negative one plays Naughty. If that animation
                // is already playing it is not restarted, but the idle timer is still reset.
                var pAinType = pbPositive ? EM_RoleAnimType.Gift : EM_RoleAnimType.Naughty;

                if (!m_RoleView.GetIfPlayingAnim(pAinType))
                {
                    m_RoleView.PlayCommonAnim(pAinType);
                }
                CheckPlaySpecialIdleAni();
            }
        }
        public override void ShowSkillDesc(bool pFlag)
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.ShowSkillDesc(pFlag);
            }
        }
        public override void PlayChangeRoleEff()
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.PlayChangeRoleEff();
            }
        }
        public void ShowHandPoint()
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.ShowHandPoint();
            }
        }
        /// <summary>
        /// The follow and small draw buttons are always shown or hidden together.
        /// </summary>
        public void SetFollowBtnVisible(bool pbShow)
        {
            if (m_ButtonPartView != null)
            {
                m_ButtonPartView.SetFollowBtnVisible(pbShow);
                m_ButtonPartView.SetSmallDrawBtnVisible(pbShow);
            }
            else
            {
                Debug.LogError("m_ButtonPartView is null");
            }
        }
        public void SetCompareBtnVisible(bool pbShow)
        {
            if (m_ButtonPartView != null)
            {
                m_ButtonPartView.SetCompareBtnVisible(pbShow);
            }
            else
            {
                Debug.LogError("m_ButtonPartView is null");
            }
        }
        public void SetDrawBtnVisible(bool pbShow)
        {
            if (m_ButtonPartView != null)
            {
                m_ButtonPartView.SetDrawBtnVisible(pbShow);
            }
            else
            {
                Debug.LogError("m_ButtonPartView is null");
            }
        }
        public void SetDiscardBtnVisible(bool pbShow)
        {
            if (m_ButtonPartView != null)
            {
                m_ButtonPartView.SetDiscardBtnVisible(pbShow);
            }
            else
            {
                Debug.LogError("m_ButtonPartView is null");
            }
        }
        /// <summary>
        /// Unlike the other hand-card setters, this one first tries to create the hand view if it
        /// is still null. It logs an error only if that attempt also fails.
        /// </summary>
        public void SetDealHandCardList(List<AKPokerCard> pList)
        {
            if (m_SelfHandCardView == null)
            {
                _setHandCardView();
            }
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.SetDealHandCardList(pList);
            }
            else
            {
                Debug.LogError("m_SelfHandCardView is null");
            }
        }
        public void UpdateRemainPokerInfo(AKRemainCardNumChangeInfo info)
        {
            if (null == m_SelfHandCardView)
            {
                return;
            }

            m_SelfHandCardView.UpdateRemainPokerInfo(info);
        }
        public void SetHandCardsOnSync(List<AKPokerCard> pList, bool bDealCardDuration = false)
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.SetSyncHandCardList(pList, bDealCardDuration);
            }
            else
            {
                Debug.LogError("m_SelfHandCardView is null");
            }
        }
        /// <summary>
        /// 增加手牌（不检查）
        /// </summary>
        /// <param name="pList"></param>
        public void AddHandCards(List<AKPokerCard> pList, bool isShow = true)
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.AddHandCardList(pList, isShow);
            }
            else
            {
                Debug.LogError("m_SelfHandCardView is null");
            }
        }
        public void SetCanDiscardPokerList(List<AKPokerCard> pPokerList)
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.SetCanDiscardPokerList(pPokerList);
            }
            else
            {
                Debug.LogError("m_SelfHandCardView is null");
            }
        }
        public void SetCanFollowPokerList(List<AKPokerCard> pFollowList)
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.SetCanFollowPokerList(pFollowList);
            }
            else
            {
                Debug.LogError("m_SelfHandCardView is null");
            }
        }
        /// <summary>
        /// Returns null rather than an empty list when there is no hand view, so callers must check
        /// for null.
        /// </summary>
        public List<AKPokerCard> GetSelectedList()
        {
            if (m_SelfHandCardView == null)
            {
                return null;
            }

            return m_SelfHandCardView.GetSelectedPokerList();
        }
        public void ClearCanFollowList()
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.ClearCanFollowPokerList();
            }
        }
        public void ResetHandCardOnReady()
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.ResetDiscardFollowList();
            }
        }
        /// <summary>
        /// The same point value updates both the seat UI and the hand panel; each is skipped
        /// independently if missing.
        /// </summary>
        public void RefreshHandPointView(int pPoint)
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.RefreshHandPoint(pPoint);
            }

            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.RefreshHandPoint(pPoint);
            }
        }
        public void PlaySelectedAnim()
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.PlaySelectedAnim();
            }
        }

        public void ShowOperateLoading()
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.ShowOperateLoading();
            }
        }

        public void HideOperateLoading()
        {
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.HideOperateLoading();
            }
        }
        /// <summary>
        /// Finds or creates each part the seat needs, with each part guarded by its own null check,
        /// so a second call only fills the parts still missing. Parts found by path get a component
        /// added to an existing scene object. The hand view, model cards and buttons are
        /// instantiated from pooled resources under their parent. A part whose parent path is not
        /// found stays null, and later calls on it are skipped.
        /// </summary>
        protected override void InitView()
        {
            //为获取界面的奔溃添加保护
            //获取RoleView
            if (m_RoleView == null)
            {
                // The path is built from C_ROLE_MODEL_PARENT and the seat index, so each seat
                // looks for its own role root.
                var parentWrapRole = GameObject.Find(StringBuilderHelper.GetString(2, new string[] { C_ROLE_MODEL_PARENT, v_SeatIndex.ToString() }));

                if (null != parentWrapRole)
                {
                    //将RoleView挂在父节点
                    var currentEmptyObject = new GameObject();
                    // The role holder is a new empty object under the seat's role root. Zero local
                    // position and rotation and unit scale place the role exactly at that root.
                    currentEmptyObject.transform.SetParent(parentWrapRole.transform);
                    currentEmptyObject.transform.localPosition = Vector3.zero;
                    currentEmptyObject.transform.localScale = Vector3.one;
                    currentEmptyObject.transform.localEulerAngles = Vector3.zero;

                    m_RoleView = currentEmptyObject.AddComponent<RoleView>();
                }
            }

            // 获取椅子--该组件与角色节点同层级
            if (m_ViewChair == null)
            {
                // The chair object is created without a parent. AKChairView.Init receives the seat
                // index and the chair starts in its normal style.
                var objChair = new GameObject();
                m_ViewChair = objChair.AddComponent<AKChairView>();
                m_ViewChair.Init(v_SeatIndex);
                m_ViewChair.ShowNormalStyle();
            }

            //获取自己手牌的view
            if (m_SelfHandCardView == null)
            {
                _setHandCardView();
            }

            //获取UI层中的PokerPart
            if (m_ViewUIPart == null)
            {
                // For seat 0, this finds the Player_0 head-info node, and AKSeatUIPart is added to
                // it.
                var wrap_UI_HeadInfo = GameObject.Find(string.Format(C_UI_POKER_PARENT, v_SeatIndex));

                if (null != wrap_UI_HeadInfo)
                {
                    m_ViewUIPart = wrap_UI_HeadInfo.AddComponent<AKSeatUIPart>();
                    m_ViewUIPart.Init(v_SeatIndex);
                }
            }

            //获取Model层牌的PokerPart
            if (m_SeatModelPartView == null)
            {
                var wrap_ModelPoker = GameObject.Find(C_MODEL_POKER_PARENT);

                if (null != wrap_ModelPoker)
                {
                    // The pooled instance is activated before its existing AKSeatModelPart is
                    // read.
                    var modelParentGO = GameObjectPool.CreateChildObj(C_RES_MODEL_PART_VIEW_PREFAB, wrap_ModelPoker.transform);

                    if (modelParentGO != null)
                    {
                        modelParentGO.SetActive(true);

                        m_SeatModelPartView = modelParentGO.GetComponent<AKSeatModelPart>();
                    }
                }
            }

            if (m_ViewSettleScorePart == null)
            {
                var objCompareScoreParent = GameObject.Find(string.Format(C_PARENT_COMPARE_POINT, v_SeatIndex));

                if (null != objCompareScoreParent)
                {
                    m_ViewSettleScorePart = objCompareScoreParent.AddComponent<AKSeatSettleScorePart>();
                }
            }

            if (m_ViewTrusteeWin == null)
            {
                var objTrusteeWin = GameObject.Find(C_PARENT_TRUSTEE_PANEL);

                if (null != objTrusteeWin)
                {
                    m_ViewTrusteeWin = objTrusteeWin.AddComponent<AKTrusteeWinView>();
                }
            }

            if (m_ButtonPartView == null)
            {
                if (null != m_ButtonPartView)
                {
                    return;
                }

                var wrapCardBtn = GameObject.Find(C_PARENT_BTN_PANEL);

                if (null != wrapCardBtn)
                {
                    // The button prefab is instantiated under the operation panel, activated, and
                    // then given an AKUISelfButton component.
                    var btnViewGO = GameObjectPool.CreateChildObj(C_RES_BUTTONVIEW, wrapCardBtn.transform);
                    if (btnViewGO != null)
                    {
                        btnViewGO.SetActive(true);
                        m_ButtonPartView = btnViewGO.AddComponent<AKUISelfButton>();
                    }
                }
            }

            if (m_ViewFollowScorePart == null)
            {
                var objFollowScoreParent = GameObject.Find(string.Format(C_PARENT_FOLLOW_POINT, v_SeatIndex));
                if (null != objFollowScoreParent)
                {
                    m_ViewFollowScorePart = objFollowScoreParent.AddComponent<AKSeatFollowScorePart>();
                }
            }
        }
        /// <summary>
        /// A missing role view is logged as an error, but the base ShowView still runs.
        /// </summary>
        public override void ShowView()
        {
            if (m_RoleView != null)
            {
                m_RoleView.ShowRoleView();
            }
            else
            {
                Debug.LogErrorFormat("RoleView is null");
            }

            base.ShowView();

        }
        /// <summary>
        /// Must run after InitView, because it only initialises the parts that already exist. A
        /// null player is logged and nothing is changed. Otherwise the base seat stores the player
        /// first, and the role is then built from the model and skin IDs, given a collider and the
        /// OnClickRole handler, and moved onto the seat's layer.
        /// </summary>
        public override void SetPlayerInfo(AKSeatedPlayer pPlayer)
        {
            if (pPlayer == null)
            {
                Debug.LogError("AKOtherSeat.SetPlayerInfo,pPlayer is null!");
                return;
            }

            base.SetPlayerInfo(pPlayer);

            if (m_RoleView != null)
            {
                m_RoleView.Init(pPlayer._modelID, pPlayer._SkinID, AnimControllType.RoomController);
                m_RoleView.InitCollider();
                m_RoleView.InitClickListener(OnClickRole);
                // The layer name follows the seat, so seat 0 uses Root_0. If that layer is not
                // defined, _changeLayer logs it and leaves the role's layers unchanged.
                string sLayer = "Root_" + v_SeatIndex;
                _changeLayer(m_RoleView.transform, sLayer, true);
            }

            if (m_SeatModelPartView != null)
            {
                m_SeatModelPartView.Init(true);
            }
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.SetPlayerName(pPlayer._userName, pPlayer._userImage);
                m_ViewUIPart.InitSkillInfo(pPlayer._SkillName, pPlayer._SkillIconUrl, pPlayer._SkillStarLevel, pPlayer._SkillLevel, pPlayer.v_SkillDescDetail);
            }
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.Init();
            }
            if (m_ViewTrusteeWin != null)
            {
                m_ViewTrusteeWin.Init();
            }
            if (m_ButtonPartView != null)
            {
                m_ButtonPartView.Init();
            }
            if (m_ViewFollowScorePart != null)
            {
                m_ViewFollowScorePart.Init(true, v_SeatIndex);
            }
            if (m_ViewSettleScorePart != null)
            {
                m_ViewSettleScorePart.Init(true, v_SeatIndex);
            }
        }
        /// <summary>
        /// Resets the model, UI, hand and button parts and stops coroutines. Unlike
        /// ClearPlayerInfo, it leaves the role view, score panels and idle sequence alone. The
        /// model and UI parts are used here without null checks, so InitView must have found both.
        /// </summary>
        public override void Reset()
        {
            m_SeatModelPartView.Reset();
            m_ViewUIPart.Reset();
            if (m_SelfHandCardView != null)
            {
                m_SelfHandCardView.Reset();
            }
            ResetHandPokerOperateBtn();
            StopAllCoroutines();
        }


        /// <summary>
        /// Builds a four-step chain: the draw sound plus touch pose, the hand panel's own draw
        /// task, showing pCardNum cards on the role model, and then the count label and hand point.
        /// The hand-card task is requested when this method runs, not when the chain reaches it, so
        /// the hand view must exist at call time.
        /// </summary>
        public override CoroutineSynTask PlayDrawAnim(int pCardNum, int pHandPoint)
        {
            var sequenceTask = MultiSequenceSyncTask.Create();
            var rolePart = CoroutineCustomTask.Create();
            rolePart.SetTargetCallback(
                param =>
                {
                    SoundManager.Instance().PlayActionSound("Table_DrawCard");
                    float time = 0;
                    if (m_RoleView != null)
                    {
                        m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Touch);
                    }

                    CheckPlaySpecialIdleAni();
                    return time;
                }
            );

            //自己牌将会以下落的效果落在桌子上：摸牌动画
            var handCardPart = m_SelfHandCardView.PlayDrawAnim();
            //处理Model中牌的显示
            var modelPartGo = CoroutineCustomTask.Create();
            modelPartGo.SetTargetCallback(
                param =>
                {
                    if (m_RoleView != null)
                    {
                        m_RoleView.ShowPokerModel(pCardNum);
                    }
                    return 0.0f;
                }
            );

            var uiPart = CoroutineCustomTask.Create();
            uiPart.SetTargetCallback(
                param =>
                {
                    SetHandCardNum(pCardNum);
                    RefreshHandPointView(pHandPoint);
                    return 0.0f;
                }
            );

            // The label and hand point are updated last, after the hand-card and model steps
            // appended before them.
            sequenceTask.Append(rolePart).Append(handCardPart).Append(modelPartGo).Append(uiPart);
            return sequenceTask;
        }

        /// <summary>
        /// Marks the cards as being discarded in the hand panel and records them as this round's
        /// cards on the model part, ready for PlayDiscardAnim.
        /// </summary>
        public override void SetDiscardCards(List<AKPokerCard> pList)
        {
            if (null != m_SelfHandCardView)
            {
                m_SelfHandCardView.SetDiscardingPokerList(pList);
            }
            if (null != m_SeatModelPartView)
            {
                m_SeatModelPartView.SetCurRoundPokerView(pList);
            }
        }

        /// <summary>
        /// Chains the role pose, the voice line, the hand-card discard and the model discard. The
        /// UI step must precede the model step, because it fills m_ListDiscardPos and the model
        /// step reads it.
        /// </summary>
        public override CoroutineSynTask PlayDiscardAnim(List<AKPokerCard> pList)
        {
            var sequenceTask = MultiSequenceSyncTask.Create();

            var rolePart = PlayDiscardRolePart();
            var audioPart = PlayDiscardAudioPart(pList);
            var uiPart = PlayDiscardUIPokerPart();
            var modelPart = PlayDiscardModelPokerPart();

            sequenceTask.Append(rolePart).Append(audioPart).Append(uiPart).Append(modelPart);

            return sequenceTask;
        }
        /// <summary>
        /// 播放角色动画
        /// </summary>
        /// <returns></returns>
        private CoroutineSynTask PlayDiscardRolePart()
        {
            //自己角色将会播放pci：PCI-自己出牌动画
            var rolePart = CoroutineCustomTask.Create();
            rolePart.SetTargetCallback(
                param =>
                {
                    if (m_RoleView != null)
                    {
                        m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Play);
                    }

                    CheckPlaySpecialIdleAni();
                    return 0.0f;
                }
            );
            return rolePart;
        }
        /// <summary>
        /// 播放自己点牌后的对话音效
        /// </summary>
        /// <param name="pList"></param>
        /// <returns></returns>
        private CoroutineSynTask PlayDiscardAudioPart(List<AKPokerCard> pList)
        {
            var audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback(
                param =>
                {
                    // Nothing plays for a null or empty list. The list is sorted in place with
                    // m_ComparePoker, so the caller's list order changes. The voice line then uses
                    // the card count and the point of the card that sorts first.
                    if (pList != null && pList.Count > 0)
                    {
                        pList.Sort(m_ComparePoker);

                        SoundManager.Instance().
                            PlayTableShowCardAudio(GetAudioSexInfo(), pList.Count, pList[0]._point);
                    }
                    return 0.0f;
                }
            );
            return audioPart;
        }
        /// <summary>
        /// 播放自己点牌的手牌动画
        /// </summary>
        /// <returns></returns>
        private CoroutineSynTask PlayDiscardUIPokerPart()
        {
            var uiPart = CoroutineCustomTask.Create();
            uiPart.SetTargetCallback(
                param =>
                {
                    float time = 0.0f;
                    // Clears the positions from an earlier discard, so the model step only sees
                    // this discard's positions.
                    m_ListDiscardPos.Clear();
                    if (m_SelfHandCardView != null)
                    {
                        // The hand panel fills the card positions and returns its animation
                        // length. One fixed time step is subtracted from that length before it is
                        // returned as this step's time. Without a hand view, the time stays 0 and
                        // no positions are filled.
                        time = m_SelfHandCardView.PlayDiscardAnim(ref m_ListDiscardPos) - Time.fixedDeltaTime;
                    }
                    return time;
                }
            );
            return uiPart;
        }
        /// <summary>
        /// 播放自己点牌后模型上的手牌动画
        /// </summary>
        /// <returns></returns>
        private CoroutineSynTask PlayDiscardModelPokerPart()
        {
            var modelPart = CoroutineCustomTask.Create();
            modelPart.SetTargetCallback(
                param =>
                {
                    var time = 0.0f;
                    // The hand count is read after the discard, so adding the discarded count
                    // gives the count before it. Example: 5 cards left after discarding 2 gives 7.
                    // The hand and model parts are used here without null checks.
                    List<int> listDscardPos = m_SelfHandCardView.GetDiscardPokerIndexList();
                    int leftHandCardNum = m_SelfHandCardView.GetHandCardNum() + listDscardPos.Count;
                    if (listDscardPos != null)
                    {
                        time = m_SeatModelPartView.PlaySelfDiscardPokerAnim(
                            leftHandCardNum,
                            listDscardPos,
                            m_ListDiscardPos
                        );
                    }
                    return time;
                }
            );
            return modelPart;
        }

        /// <summary>
        /// Marks the follow cards in the hand panel and records them as this round's cards on the
        /// model, ready for PlayFollowAnim.
        /// </summary>
        public override void SetFollowCards(List<AKPokerCard> pList)
        {
            if (null != m_SelfHandCardView)
            {
                m_SelfHandCardView.SetFollowingPokerList(pList);
            }
            if (null != m_SeatModelPartView)
            {
                m_SeatModelPartView.SetCurRoundPokerView(pList);
            }
        }

        /// <summary>
        /// Chains four steps. The first shows the follow-count animation plus the skill success or
        /// failure banners from the base seat's last-follow flags. Then come the SuperPlay pose,
        /// the hand panel's follow animation, and the model cards for followTimes.
        /// </summary>
        public override CoroutineSynTask PlayFollowAnim(int followTimes)
        {
            MultiSequenceSyncTask mulTask = MultiSequenceSyncTask.Create();
            CoroutineCustomTask coroutine = CoroutineCustomTask.Create();
            coroutine.SetTargetCallback(
                param =>
                {
                    if (m_ViewUIPart != null)
                    {
                        m_ViewUIPart.PlayFollowAnim(followTimes);
                        if (IsLastFollowPlaySkillSuccess)
                        {
                            m_ViewUIPart.PlaySkillSuccessAnim();
                        }

                        if (IsLastFollowPlaySkillFail)
                        {
                            m_ViewUIPart.PlaySkillFailureAnim();
                        }
                    }
                    return 0.0f;
                }
            );

            //玩家将会以强力出击的动作完成跟打动作
            var rolePart = PlayFollowAnimRolePart();
            //玩家摸出的牌将会被自动打出
            var handCardPart = PlayFollowAnimHandCardPart();
            //玩家的跟牌加上，根据跟注次数，确定是加几张牌，目前跟牌加上为4张牌

            var modelPart = PlayFollowAnimModelPart(followTimes);

            mulTask.Append(coroutine).Append(rolePart).Append(handCardPart).Append(modelPart);

            return mulTask;
        }
        /// <summary>
        /// 玩家将会以强力出击的动作完成跟打动作
        /// </summary>
        /// <returns></returns>
        private CoroutineSynTask PlayFollowAnimRolePart()
        {
            var rolePart = CoroutineCustomTask.Create();
            rolePart.SetTargetCallback
            (
                param =>
                {
                    if (m_RoleView != null)
                    {
                        m_RoleView.PlayAnimImmediately(EM_RoleAnimType.SuperPlay);
                    }

                    CheckPlaySpecialIdleAni();
                    return 0.0f;
                }
            );
            return rolePart;
        }
        /// <summary>
        /// 玩家摸出的牌将会被自动打出
        /// </summary>
        /// <returns></returns>
        private CoroutineSynTask PlayFollowAnimHandCardPart()
        {
            var handCardPart = CoroutineCustomTask.Create();
            handCardPart.SetTargetCallback(
                param =>
                {
                    float discardTime = 0.0f;

                    if (m_SelfHandCardView != null)
                    {
                        m_SelfHandCardView.PlayFollowAnim();
                        // The hand panel's discard animation time becomes this step's time. It is
                        // 0 when the hand view is missing.
                        discardTime = m_SelfHandCardView.GetDiscardAniTime();
                    }
                    return discardTime;
                }
            );
            return handCardPart;
        }
        /// <summary>
        /// 玩家的跟牌加上，根据跟注次数，确定是加几张牌，目前跟牌加上为4张牌
        /// </summary>
        /// <param name="pFollowTimes"></param>
        /// <returns></returns>
        private CoroutineSynTask PlayFollowAnimModelPart(int pFollowTimes)
        {
            var modelPart = CoroutineCustomTask.Create();
            modelPart.SetTargetCallback(
                param =>
                {
                    // Uses the same before-follow count as the discard step: the current hand
                    // count plus the followed cards. This step returns 0 whatever the model
                    // animation's length is.
                    List<int> listFollowPos = m_SelfHandCardView.GetFollowPokerIndexList();
                    int leftHandCardNum = m_SelfHandCardView.GetHandCardNum() + listFollowPos.Count;
                    if (listFollowPos != null)
                    {
                        m_SeatModelPartView.PlaySelfFollowPokerAnim(
                            leftHandCardNum,
                            listFollowPos,
                            pFollowTimes
                        );
                    }
                    return 0.0f;
                }
            );
            return modelPart;
        }
        /// <summary>
        /// 被跟注的角色动画以及UI展示
        /// </summary>
        /// <param name="followTimes"></param>
        /// <returns></returns>
        public override CoroutineSynTask PlayBeenFollowedAnim(int followTimes)
        {
            CoroutineCustomTask coroutine = CoroutineCustomTask.Create();
            coroutine.SetTargetCallback
                    (
                        param =>
                        {
                            // Only a third follow triggers the been-followed burst. It arrives
                            // after C_BEEN_FOLLOW_BOOM_DELAY through DelayRun, so a
                            // StopAllCoroutines call within that half second cancels it.
                            if (m_ViewUIPart != null && followTimes == 3)
                            {
                                StartCoroutine(DelayRun(() =>
                                {
                                    m_ViewUIPart.PlayBeenFollowAnim(false);
                                }, C_BEEN_FOLLOW_BOOM_DELAY));
                            }

                            // The upset pose, idle reset and chip flight run for any follow count.
                            // The chip flight starts 0.83 s in, while the step itself returns 0.
                            if (m_RoleView != null)
                            {
                                m_RoleView.PlayCommonAnim(EM_RoleAnimType.Upset);
                            }
                            CheckPlaySpecialIdleAni();
                            if (m_ViewFollowScorePart != null)
                            {
                                m_ViewFollowScorePart.DelayPlayChipFlyingAnim(0.83f);
                            }
                            return 0.0f;
                        }
                   );

            return coroutine;
        }


        /// <summary>
        /// 玩家跟牌中的对比增加筹码动画与文字动画的展示
        /// </summary>
        /// <param name="pChipCount">增加筹码的数量</param>
        /// <param name="pLastSkillGetChip">玩家通过客户端技能得到的筹码</param>
        /// <returns></returns>
        public override CoroutineSynTask PlayFollowChipAnim(long pChipCount, long pCarryAfterWin, long pLastSkillGetChip)
        {
            // Everything is scheduled by delay within one step. The score text and the chip total
            // appear at 2.3 s, and the effects are hidden at 2.64 s. The coin collection also runs
            // at 2.3 s, but only when the last round was followed.
            CoroutineCustomTask coroutine = CoroutineCustomTask.Create();
            coroutine.SetTargetCallback
            (
                param =>
                {
                    if (m_ViewFollowScorePart != null)
                    {
                        m_ViewFollowScorePart.SetData(IsLastFollowPlaySkillSuccess, pChipCount, pLastSkillGetChip, LastFollowSeatIndex);
                        m_ViewFollowScorePart.DelayPlayScoreTextAnim(2.3f);
                        m_ViewFollowScorePart.HideAllEff(2.64f);
                    }
                    if (m_ViewUIPart != null)
                    {
                        if (IsLastRoundFollowed)
                        {
                            m_ViewUIPart.PlayCollectCoinAnim(2.3f);
                        }
                        // pCarryAfterWin becomes the displayed total. pChipCount and
                        // pLastSkillGetChip only feed the follow score panel.
                        m_ViewUIPart.UpdatePlayerChip(pCarryAfterWin, 2.3f);

                    }
                    return 0.0f;
                }
            );
            return coroutine;
        }
        /// <summary>
        /// 跟注、出击对比数据
        /// </summary>
        /// <param name="pAccountResult"></param>
        /// <param name="pLastAddChipCount"></param>
        /// <param name="pLastSkillGetChip"></param>
        public override void SetCompareChipDetail(EM_CompareResult pAccountResult, long pLastAddChipCount, long pLastSkillGetChip)
        {
            base.SetCompareChipDetail(pAccountResult, pLastAddChipCount,pLastSkillGetChip);
            if (m_ViewSettleScorePart != null)
            {
                // Only Win counts as a win for the settle panel; Draw and Lose both pass false.
                bool bIsWin = (pAccountResult == EM_CompareResult.Win);
                m_ViewSettleScorePart.SetData(bIsWin, IsLastComparePlaySkillSuccess, pLastAddChipCount, pLastSkillGetChip);
            }
            
        }
        /// <summary>
        /// 缓存通用比较数据，不管是出击结算还是全压结算
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult">自己的结算结果</param>
        /// <param name="pIsSelfPlayerWin"></param>
        /// <param name="pIsCurPointBiggerThanSelf"></param>
        /// <param name="pIsInitiative"></param>
        /// <param name="pTotalPoint"></param>
        public override void SetCommonCompareDetails(List<AKPokerCard> pList,
               EM_CompareResult pAccountResult,
               bool pIsSelfPlayerWin,
               bool pIsCurPointBiggerThanSelf,
               bool pIsInitiative,
               int pTotalPoint,
               bool bForceShowPokerPointAnim = false)
        {
            base.SetCommonCompareDetails(
                pList,
                pAccountResult,
                pIsSelfPlayerWin,
                pIsCurPointBiggerThanSelf,
                pIsInitiative,
                pTotalPoint,
                bForceShowPokerPointAnim
                );
            // Puts the hand panel into compare mode and clears its discard and follow selections,
            // so no earlier selection is left visible during the settlement animation.
            if (null != m_SelfHandCardView)
            {
                m_SelfHandCardView.IsComparing = true;
                m_SelfHandCardView.ResetDiscardFollowList();
            }
        }
        /// <summary>
        /// 展示通用结算状态动画
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayCommonAccountWinnerView()
        {
            // The common and showdown winner, loser and draw views all build these same four
            // steps. The difference comes from m_LastCompareResult and m_IsLastCompareInitiative,
            // stored by the Set...CompareDetails call, which must therefore run first.
            var mulAccountTask = MultiSequenceSyncTask.Create();
            var rolePart = PlayCompareRolePart();
            var audioPart = PlayCommonCompareAudioPart();
            var audioResultPart = PlayCommonCompareResultAudioPart();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(rolePart).Append(audioPart).Append(audioResultPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 展示通用结算失败动画
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayCommonAccountLoserView()
        {
            // Same chain as the winner view; a stored Lose result selects the lose branches in
            // each step.
            var mulAccountTask = MultiSequenceSyncTask.Create();

            var rolePart = PlayCompareRolePart();
            var audioPart = PlayCommonCompareAudioPart();
            var audioResultPart = PlayCommonCompareResultAudioPart();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(rolePart).Append(audioPart).Append(audioResultPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 播放摊牌结算胜利动画
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayShowDownAccountWinnerView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            var rolePart = PlayCompareRolePart();
            var audioPart = PlayCommonCompareAudioPart();
            var audioResultPart = PlayCommonCompareResultAudioPart();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(rolePart).Append(audioPart).Append(audioResultPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 播放摊牌结算平局动画
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayShowDownAccountDrawerView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            var rolePart = PlayCompareRolePart();
            var audioPart = PlayCommonCompareAudioPart();
            var audioResultPart = PlayCommonCompareResultAudioPart();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(rolePart).Append(audioPart).Append(audioResultPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 播放摊牌结算失败动画
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayShowDownAccountLoserView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            var rolePart = PlayCompareRolePart();
            var audioPart = PlayCommonCompareAudioPart();
            var audioResultPart = PlayCommonCompareResultAudioPart();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(rolePart).Append(audioPart).Append(audioResultPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 缓存特殊结算数据
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pGroupType"></param>
        /// <param name="pTotalPoint"></param>
        public override void SetSpecialCompareDetails(List<AKPokerCard> pList,
                             EM_CompareResult pAccountResult,
                             int pGroupType,
                             int pTotalPoint
                      )
        {
            base.SetSpecialCompareDetails(pList, pAccountResult, pGroupType, pTotalPoint);
            if (null != m_SelfHandCardView)
            {
                m_SelfHandCardView.IsComparing = true;
                m_SelfHandCardView.ResetDiscardFollowList();
            }
        }
        /// <summary>
        /// 展示特殊比较的玩家胜利状态
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlaySpecialAccountWinnerView()
        {
            // A special win uses the hand-type voice line and the special winner UI step in place
            // of the two compare sound steps and the common UI step.
            var mulAccountTask = MultiSequenceSyncTask.Create();
            //播放结算的角色动画
            var rolePart = PlayCompareRolePart();
            //播放结算中的音效
            var audioPart = PlaySpecialAccountSound();
            //播放比牌赢家的动画
            var uiPart = PlaySpecialCompareWinnerUIPart();

            mulAccountTask.Append(rolePart).Append(audioPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// A special-settlement loser gets the ordinary result sound and the common compare UI, but
        /// not the initiator's compare voice line.
        /// </summary>
        public override CoroutineSynTask PlaySpecialAccountLoserView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            //播放结算的角色动画
            var rolePart = PlayCompareRolePart();
            //播放结算中的音效
            var audioPart = PlayCommonCompareResultAudioPart();
            //播放比牌的动画
            var uiPart = PlayCommonCompareUIPart();

            mulAccountTask.Append(rolePart).Append(audioPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 展示出击结算数据
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pTotalPoint"></param>
        public override void SetFollowCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pTotalPoint)
        {
            base.SetFollowCompareDetails(pList, pAccountResult, pTotalPoint);
            if (null != m_SelfHandCardView)
            {
                m_SelfHandCardView.IsComparing = true;
                m_SelfHandCardView.ResetDiscardFollowList();
            }
        }
        /// <summary>
        /// 展示出击结算状态赢家状态
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayFollowAccountWinnerView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            //延迟1000ms播放
            var delayTask = CoroutineCustomTask.Create();
            delayTask.SetTargetCallback(param =>
            {
                return 1.0f;
            });
            //播放结算的角色动画
            var rolePart = PlayCompareRolePart();
            //UI界面增加
            var uiPart = PlayFollowAccountWinnerUIPart();
            // There is no separate audio step here; the winner UI step schedules its own score
            // sound at 3 s.
            mulAccountTask.Append(delayTask).Append(rolePart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 展示出击结算失败者状态
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayFollowAccountLoserView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            var delayTask = CoroutineCustomTask.Create();
            // Follow and knock losers share PlayFollowNKnockAccountLoserAudio, which always uses
            // the passive-loss sound.
            delayTask.SetTargetCallback(param =>
            {
                return 1.0f;
            });
            var rolePart = PlayCompareRolePart();
            var audioPart = PlayFollowNKnockAccountLoserAudio();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(delayTask).Append(rolePart).Append(audioPart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 展示出击结算数据
        /// </summary>
        /// <param name="pList"></param>
        /// <param name="pAccountResult"></param>
        /// <param name="pTotalPoint"></param>
        public override void SetKnockCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pTotalPoint)
        {
            base.SetKnockCompareDetails(pList, pAccountResult, pTotalPoint);
            if (null != m_SelfHandCardView)
            {
                m_SelfHandCardView.IsComparing = true;
                m_SelfHandCardView.ResetDiscardFollowList();
            }
        }
        /// <summary>
        /// 展示出击结算赢家状态
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayKnockAccountWinnerView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            //播放结算的角色动画
            var rolePart = PlayCompareRolePart();
            // Unlike the follow winner, the knock winner has no leading one-second delay step.
            var uiPart = PlayKnockAccountWinnerUIPart();
            mulAccountTask.Append(rolePart).Append(uiPart);

            return mulAccountTask;
        }
        /// <summary>
        /// 展示出击击失败者状态
        /// </summary>
        /// <returns></returns>
        public override CoroutineSynTask PlayKnockAccountLoserView()
        {
            var mulAccountTask = MultiSequenceSyncTask.Create();
            var rolePart = PlayCompareRolePart();
            var audioPart = PlayFollowNKnockAccountLoserAudio();
            var uiPart = PlayCommonCompareUIPart();
            mulAccountTask.Append(rolePart).Append(audioPart).Append(uiPart);

            return mulAccountTask;
        }
        
        public override void RefreshSkillDesc(AkSkillDescApi pInfo)
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.RefreshSkilDesc(pInfo);
            }
        }

        /// <summary>
        /// Refreshes the description first, then plays the gaining effect, whose crit variant
        /// follows pInfo.IsCrit.
        /// </summary>
        public override void RefreshSkillOnGaining(AkSkillDescApi pInfo)
        {
            if (m_ViewUIPart != null)
            {
                m_ViewUIPart.RefreshSkilDesc(pInfo);
                m_ViewUIPart.PlayGainingAnim(pInfo.IsCrit);
            }
        }

        public override void SetAccountSkillOnGaining(AkSkillResultDetail pInfo)
        {
            if (null == pInfo)
            {
                return;
            }
            // Only a Success result reaches the UI part; a null detail or any other result leaves
            // the skill display as it was.
            if (pInfo.v_Result == AkSkillResultDetail.EM_Result.Success)
            {
                if (m_ViewUIPart != null)
                {
                    m_ViewUIPart.SetAccountSkillInfo(pInfo);
                }
            }
        }

        /// <summary>
        /// Click handler given to the role in SetPlayerInfo. It plays the popup sound, then
        /// dispatches a generic button-click event followed by the model-click event carrying
        /// v_SeatId.
        /// </summary>
        private void OnClickRole()
        {
            SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");
            v_Dispatcher.Dispatch("RoomCommonClickBtnEvent");
            v_Dispatcher.Dispatch("PlayerModelOnClicked", v_SeatId);
        }
        /// <summary>
        /// Runs pAction after pTime seconds. As a coroutine on this component, it is dropped if
        /// StopAllCoroutines runs first.
        /// </summary>
        private IEnumerator DelayRun(System.Action pAction, float pTime)
        {
            yield return Yielders.GetWaitForSeconds(pTime);
            pAction();
        }

        private CoroutineSynTask PlayCommonCompareAudioPart()
        {
            var audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback(
                param =>
                {
                    // Only the side that started the comparison plays the compare voice line; the
                    // other side's step does nothing.
                    if (m_IsLastCompareInitiative)
                    {
                        SoundManager.Instance().PlayAKGameRoleSound(GetAudioSexInfo(), "ComparePoker");
                    }
                    return 0.0f;
                }
            );
            return audioPart;
        }
        private CoroutineSynTask PlayCompareRolePart()
        {
            CoroutineCustomTask rolePart = CoroutineCustomTask.Create();
            rolePart.SetTargetCallback(
                        param =>
                        {
                            if (null == m_RoleView)
                            {
                                return 0.0f;
                            }
                            if (m_IsLastCompareInitiative)
                            {
                                //角色动画先瞬间播放到角色跳起比牌状态，然后播放胜利动画，胜利动画完毕之后结束角色比牌动画
                                m_RoleView.SetIdleAnimType(EM_RoleAnimType.EnterIdle);
                                m_RoleView.DelayPlayAnim(EM_RoleAnimType.Comparison);
                            }

                            //延迟4.8秒后播放结果动画
                            if (m_LastCompareResult == EM_CompareResult.Win || m_LastCompareResult == EM_CompareResult.Draw)
                            {
                                m_RoleView.DelayPlayAnim(EM_RoleAnimType.Win, 4.8f);
                            }
                            else
                            {
                                m_RoleView.DelayPlayAnim(EM_RoleAnimType.Lose, 4.8f);
                            }

                            // Runs for every result and for both sides, after the delayed poses
                            // are queued.
                            m_RoleView.HidePokerModel(2);
                            return 0.0f;
                        }
                   );

            return rolePart;
        }
        private CoroutineSynTask PlayCommonCompareUIPart()
        {
            var uiPart = CoroutineCustomTask.Create();
            // Schedules the whole compare presentation from one step by delays, then returns 9.83,
            // the same time as the last scheduled hide. The settle panel, UI part and hand view
            // are all required. If any of them is missing, nothing is shown and 0 is returned.
            uiPart.SetTargetCallback(
                param =>
                {
                    //接下来播致对比的UI界面动画
                    if (null == m_ViewSettleScorePart || 
                        null == m_ViewUIPart || 
                        null == m_SelfHandCardView)
                    {
                        return 0.0f;
                    }
                    //播放比牌动画
                    if (m_IsLastCompareInitiative)
                    {
                        m_ViewUIPart.PlayCompareBattleAnim();
                    }
                    m_ViewUIPart.HideHandPoint();
                    // The initiator's cards turn over 1 s in and the other side's 2 s in, with the
                    // base point 0.5 s after that. Example: an initiator gets 1.0, 1.5 and a
                    // winner point effect at 2.5, while the passive side gets 2.0, 2.5 and 3.5.
                    float delayAnimTime = m_IsLastCompareInitiative ? 1.0f : 2.0f;
                    m_SelfHandCardView.ShowComparePokerAnim(delayAnimTime);
                    float delayShowPoint = delayAnimTime + 0.5f;
                    m_SelfHandCardView.ShowCompareBasePokerPoint(delayShowPoint);

                    // A winner's point effect only shows when this player started the compare,
                    // when the smaller-than-initiator flag is set, or when the effect was forced.
                    // The winner banner at 3.0 s shows for every win.
                    if (m_LastCompareResult == EM_CompareResult.Win)
                    {
                        //主动方胜、被动方先收到比牌结算胜利、被动角色增强比较时，展示玩家牌面积分特效
                        if (m_IsLastCompareInitiative || m_IsLastComparePointSmallerThanInitiative || m_bForceShowPokerPointAnim)
                        {
                            float delayShow = delayShowPoint + 1.0f;
                            m_SelfHandCardView.ShowCompareWinnerPokerPointAnim(delayShow);
                        }
                        
                        m_SelfHandCardView.ShowCompareWinnerAnim(3.0f, C_DRAW_ROLE_ANIM_DURATION);
                    }
                    else if (m_LastCompareResult == EM_CompareResult.Draw)
                    {
                        // A draw always shows the point effect, with the same timing as a win,
                        // followed by the draw banner at 3.0 s.
                        float delayShow = delayShowPoint + 1.0f;
                        m_SelfHandCardView.ShowCompareWinnerPokerPointAnim(delayShow);
                        m_SelfHandCardView.ShowCompareDrawerAnim(3.0f, C_DRAW_ROLE_ANIM_DURATION);
                    }

                    //玩家头上的胜利结果将会略放大，同时会消失，消失后会有减去筹码数，而胜利则会获得筹码数，
                    m_SelfHandCardView.DelayPlayAlphaDisappear(5.8f);
                    
                    //回收牌的动画
                    m_SelfHandCardView.DelayRecyclePoker(6.0f);
                    //牌背面
                    m_SelfHandCardView.HideAllComparePokerEff(6.0f);

                    // With a successful skill, the success banner appears at 5.8 s and the gaining
                    // effect at 6.2 s, around the card recycle at 6.0 s.
                    if (IsLastComparePlaySkillSuccess)
                    {
                        m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                        //显示技能获取动态光效
                        m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                    }

                    // A win collects coins at 7.85 s. A loss instead sends coins toward the
                    // winners' seats at 7.0 s. Both then show score text and the chip change at
                    // 7.85 s, and a draw gets none of these.
                    if (m_LastCompareResult == EM_CompareResult.Win)
                    {
                        m_ViewUIPart.PlayCollectCoinAnim(7.85f);
                        m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);
                        m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                    }
                    else if (m_LastCompareResult == EM_CompareResult.Lose)
                    {
                        m_ViewSettleScorePart.DelayPlayCoinFlyingAnim(7.0f, m_ListLastCompareWinnerSeatIndex);
                        m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);
                        m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                    }

                    // Both panels' effects are hidden at 9.83 s, the latest delay in this step and
                    // the value it returns.
                    m_ViewSettleScorePart.HideAllEff(9.83f);
                    m_ViewUIPart.HideAllCompareEff(9.83f);

                    return 9.83f;
                }
            );
            return uiPart;
        }
        private CoroutineSynTask PlaySpecialCompareWinnerUIPart()
        {
            var uiPart = CoroutineCustomTask.Create();
            // Keeps the common UI step's shape from 5.8 s on. The cards open at 2.5 s with the
            // special hand-type banner for m_LastSpeicalAccountGroupType, the score sound plays at
            // 3.0 s, and chips fly from 4.0 s. Coins are always collected, because only the
            // special winner view uses this step.
            uiPart.SetTargetCallback(
                param =>
                {
                    if (null == m_ViewSettleScorePart ||
                      null == m_ViewUIPart ||
                      null == m_SelfHandCardView)
                    {
                        return 0.0f;
                    }

                    //播放比牌动画
                    m_ViewUIPart.HideHandPoint();
                    m_ViewUIPart.PlayCompareBattleAnim();

                    m_ViewUIPart.PlayScoreAudio(3.0f, "Table_SpecialSuperWin");

                    m_SelfHandCardView.ShowComparePokerAnim(2.5f);
                    m_SelfHandCardView.ShowCompareSpecialWinnerAnim(m_LastSpeicalAccountGroupType, 2.5f);
                    //cps赢家的筹码飞行
                    m_SelfHandCardView.PlaySpecialTypeChipFlyingAnim(4.0f, 6.0f);

                    //玩家头上的胜利结果将会略放大，同时会消失，消失后会有减去筹码数，而胜利则会获得筹码数，
                    m_SelfHandCardView.DelayPlayAlphaDisappear(5.8f);
                    //回收牌
                    m_SelfHandCardView.DelayRecyclePoker(6.0f);
                    //牌背面
                    m_SelfHandCardView.HideAllComparePokerEff(6.0f);

                    //播放技能成功标题
                    if (IsLastComparePlaySkillSuccess)
                    {
                        m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                        //显示技能获取动态光效
                        m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                    }
   
                    m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                    m_ViewUIPart.PlayCollectCoinAnim(7.85f);

                    m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);

                    m_ViewSettleScorePart.HideAllEff(9.83f);
                    m_ViewUIPart.HideAllCompareEff(9.83f);

                    return 9.83f;
                }
            );
            return uiPart;
        }
        private CoroutineSynTask PlaySpecialAccountSound()
        {
            var audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback(
                param =>
                {
                    // The stored group type is cast to EM_AccountWinType. Six types have a voice
                    // line, and any other value leaves the key empty, so no sound plays.
                    var key = string.Empty;
                    switch ((EM_AccountWinType)m_LastSpeicalAccountGroupType)
                    {
                        case EM_AccountWinType.ThreeOfKind:
                            key = "ThreeOfKindSuperWin";
                            break;
                        case EM_AccountWinType.FourOfKind:
                            key = "FourOfKindSuperWin";
                            break;
                        case EM_AccountWinType.Flush:
                            key = "FlushSuperWin";
                            break;
                        case EM_AccountWinType.StraightFlush:
                            key = "StraightFlushSuperWin";
                            break;
                        case EM_AccountWinType.Straight:
                            key = "StraightSuperWin";
                            break;
                        case EM_AccountWinType.FullHouse:
                            key = "CucurbitSuperWin";
                            break;
                    }
                    if (string.IsNullOrEmpty(key))
                    {
                        return 0.0f;
                    }

                    SoundManager.Instance().PlayAKGameRoleSound(GetAudioSexInfo(), key);

                    return 0.0f;
                }
            );
            return audioPart;
        }
        private CoroutineSynTask PlayFollowAccountWinnerUIPart()
        {
            var uiPart = CoroutineCustomTask.Create();
            // Plays the follow-win card effects in three stages at 2.5, 3.0 and 5.0 s, overlapping
            // with the chip flight from 4.0 s. Unlike the common compare UI, there is no alpha
            // fade or card recycle in this step.
            uiPart.SetTargetCallback(
                param =>
                {
                    if (null == m_ViewSettleScorePart ||
                       null == m_ViewUIPart ||
                       null == m_SelfHandCardView)
                    {
                        return 0.0f;
                    }

                    //播放比牌动画
                    m_ViewUIPart.HideHandPoint();
                    m_ViewUIPart.PlayCompareBattleAnim();

                    m_ViewUIPart.PlayScoreAudio(3.0f, "Table_SuperWin");

                    m_SelfHandCardView.PlayFollowWinnerAnimX(2.5f);
                    m_SelfHandCardView.PlayFollowWinnerAnimY(3.0f);
                    m_SelfHandCardView.PlayFollowWinnerAnimZ(5.0f);
                    //特殊赢家类型的筹码飞行
                    m_SelfHandCardView.PlaySpecialTypeChipFlyingAnim(4.0f, 6.0f);
                    m_SelfHandCardView.HideAllComparePokerEff(6.0f);

                    m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                    if (IsLastComparePlaySkillSuccess)
                    {
                        m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                        //显示技能获取动态光效
                        m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                    }
                    m_ViewUIPart.PlayCollectCoinAnim(7.85f);

                    m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);

                    m_ViewSettleScorePart.HideAllEff(9.83f);
                    m_ViewUIPart.HideAllCompareEff(9.83f);

                    return 9.83f;
                }
            );
            return uiPart;
        }
        private CoroutineSynTask PlayFollowNKnockAccountLoserAudio()
        {
            var audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback(
                param =>
                {
                    // Plays the passive-loss score sound 3 s in, whether or not this player
                    // started the compare.
                    if (null != m_ViewUIPart)
                    {
                        var key = "Table_PassiveSelfLose";

                        var delay = 3.0f;

                        m_ViewUIPart.PlayScoreAudio(delay, key);
                    }
                    return 0.0f;
                }
            );
            return audioPart;
        }
        private CoroutineSynTask PlayKnockAccountWinnerUIPart()
        {
            var uiPart = CoroutineCustomTask.Create();
            // Mirrors the follow-winner step with the knock animations, using identical timings
            // through to the 9.83 s hide.
            uiPart.SetTargetCallback(
                param =>
                {
                    if (null == m_ViewSettleScorePart ||
                       null == m_ViewUIPart ||
                       null == m_SelfHandCardView)
                    {
                        return 0.0f;
                    }

                    //播放比牌动画
                    m_ViewUIPart.HideHandPoint();
                    m_ViewUIPart.PlayCompareBattleAnim();

                    m_ViewUIPart.PlayScoreAudio(3.0f, "Table_SuperWin");

                    m_SelfHandCardView.PlayKnockWinnerAnimX(2.5f);
                    m_SelfHandCardView.PlayKnockWinnerAnimY(3.0f);
                    m_SelfHandCardView.PlayKnockWinnerAnimZ(5.0f);
                    //特殊赢家类型的筹码飞行
                    m_SelfHandCardView.PlaySpecialTypeChipFlyingAnim(4.0f, 6.0f);
                    m_SelfHandCardView.HideAllComparePokerEff(6.0f);

                    m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                    if (IsLastComparePlaySkillSuccess)
                    {
                        m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                        //显示技能获取动态光效
                        m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                    }
                    m_ViewUIPart.PlayCollectCoinAnim(7.85f);

                    m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);

                    m_ViewSettleScorePart.HideAllEff(9.83f);
                    m_ViewUIPart.HideAllCompareEff(9.83f);

                    return 9.83f;
                }
            );
            return uiPart;
        }
        /// <summary>
        /// 播放通过结算胜利的音效
        /// </summary>
        /// <returns></returns>
        private CoroutineSynTask PlayCommonCompareResultAudioPart()
        {
            var audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback(
                param =>
                {
                    if (null == m_ViewUIPart)
                    {
                        return 0.0f;
                    }

                    //平局和赢du是胜利动画（胜利音）
                    var changeSoundName = (m_LastCompareResult == EM_CompareResult.Win ||
                        m_LastCompareResult == EM_CompareResult.Draw) ? "Table_Normal_Win" : m_IsLastCompareInitiative ? "Table_InitiativeSelfLose" : "Table_PassiveSelfLose";
                    //分数面板动画时间：飞行时间 + 0.5秒飞行晃动 + 1秒文本显示动画
                    var delay = (m_IsLastCompareInitiative ? 1.0f : 2.0f) + 0.5f + 1.0f;
                    // Example: an initiator gets 1.0 + 0.5 + 1.0 = 2.5 s and the passive side 3.5
                    // s, the same times at which the common UI step shows the winner point effect.
                    m_ViewUIPart.PlayScoreAudio(delay, changeSoundName);
                    return 0.0f;
                }
          );
            return audioPart;
        }
    }
}
