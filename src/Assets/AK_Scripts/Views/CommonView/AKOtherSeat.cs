/*
 * Drives what is shown for one opponent's seat at the card table: a 3D role model, the seat's UI
 * panel, its card models, the showdown hand display, and the follow and settlement chip displays.
 * InitView finds or builds each part by putting the seat index into scene paths and prefab names.
 * A scene-placed part it cannot find stays null, and later methods skip it. SetPlayerInfo loads
 * the player's model, name and skill data into those parts, while ClearPlayerInfo and Reset undo
 * them. Draw, discard, follow and the showdown kinds return chained tasks whose callbacks start
 * role animations, sounds and UI effects at fixed delays, driven by result flags inherited from
 * the base seat. A looping DOTween sequence and a countdown coroutine add idle and thinking
 * animations between actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.dispatcher.api;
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
    /// 其他玩家 View
    /// </summary>
    public class AKOtherSeat : AKBaseSeat
    {
        //角色所在位置
        private const string C_ROLE_PARENT = "MainView/ModelRoot/PlayerModel/Root_{0}";

        //ui所在位置
        private const string C_UI_POKER_PARENT = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}";

        //父物体
        private const string C_PARENT_COMPARE_VIEW = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootShowHand";

        //跟注父物体
        private const string C_PARENT_FOLLOW_POINT = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootFollow_ScorePart";

        //比牌部分 res 路径
        private const string C_RES_COMPARE_PART = "PfbShowHand_{0}";

        //model part
        private const string C_MODEL_PART_PARENT = "MainView/ModelRoot/OtherCard/Player_{0}/Panel";
        /// <summary>
        /// Card-model prefab name per seat: with seat index 2 this becomes "PfbPokerModelPart_2".
        /// InitView creates it under the matching OtherCard/Player_{n}/Panel node.
        /// </summary>
        private const string C_RES_MODEL_PART_VIEW_PREFAB = "PfbPokerModelPart_{0}";
        /// <summary>
        /// Hand-point text shown instead of the numeric total when this seat wins a special
        /// comparison; SetSpecialCompareDetails chooses between the two.
        /// </summary>
        private const string C_TEXT_SPECIAL_COMPARE = ".";

        private const float C_DISCARD_ROLE_DELAY = 0f;
        private const float C_DISCARD_MODEL_DELAY = 0.45f;   //model动画延时 出牌那里同步用
        /// <summary>
        /// Returned by the follow UI step in PlayFollowAnimUIPart as that step's delay, ahead of
        /// the model step that comes after it in the chain.
        /// </summary>
        private const float C_FOLLOW_MODEL_DELAY = 0.36f;    //model动画延时 出牌那里同步用
        private const float C_FOLLOW_ROLE_DELAY = 0f;
        /// <summary>
        /// Wait before the UI panel's been-followed effect, started through DelayRun, and only when
        /// followTimes is 3.
        /// </summary>
        private const float C_BEEN_FOLLOW_BOOM_DELAY = 0.2f;
        /// <summary>
        /// Passed to the follow score part's DelayPlayChipFlyingAnim each time this seat is
        /// followed.
        /// </summary>
        private const float C_FOLLOW_CHIP_DELAY = 0.83f;                    //被跟注时，跟注筹码慢慢飞行效果
        public const float C_FOLLOW_CHIP_CHANGE_DELAY_TIME = 0.6f; //跟注UIPart，把筹码数据从成功筹码->最终筹码，是延时的时间

        //摸牌动画时间
        private const float C_DRAW_ROLE_ANIM_DURATION = 1.5f;

        //上一轮牌型父物体
        private const string C_PARENT_COMPARE_POINT = "MainView/UIRoot/PlayerInfoPanel/Panel/Player_{0}/Panel/RootShowhandPoint";

        /// <summary>
        /// Seat UI panel, added as a component onto the existing Player_{n} node. It takes name,
        /// chips, countdown, chat, skill and compare effects. Stays null if that node is missing,
        /// and every caller checks for that.
        /// </summary>
        private AKSeatUIPart m_ViewUIPart;
        /// <summary>
        /// Showdown hand display, added onto a pooled PfbShowHand_{n} instance. The
        /// Set*CompareDetails methods fill it with cards and a hand point. The compare UI steps
        /// then play its timed reveal.
        /// </summary>
        private AKOtherPlayerCompareView m_ViewComparePart;
        /// <summary>
        /// Card models beside the role: current-round and last-round cards, plus the discard and
        /// recycle animations. Comes from the seat's own prefab.
        /// </summary>
        private AKSeatModelPart m_ViewModelPart;

        //发牌位置，角色要过一会播放
        private IEnumerator _delayPlayThinkAni;

        /// <summary>
        /// Looping special-idle timer. It is built once with auto-kill off so it can be paused and
        /// restarted, and it is only thrown away when StopSpecialIdleAni is called with bKill true.
        /// </summary>
        private Sequence _seqLoopPlaySpecialIdleAni;

        //摸牌动画回调
        private Action m_CurDrawAnimComplete;

        //结算筹码部分
        private AKSeatSettleScorePart m_ViewSettleScorePart;

        //跟注分数部分
        private AKSeatFollowScorePart m_ViewFollowScorePart;

        //直接引用对象
        public IEventDispatcher v_Dispatcher { get; set; }

        /// <summary>
        /// One comparer instance, reused to sort each discarded hand before the discard sound is
        /// chosen.
        /// </summary>
        private CompareAKPokerCardIndex m_ComparePoker = new CompareAKPokerCardIndex();

        /// <summary>
        /// Builds each seat part only if it is still null, so calling this again leaves existing
        /// parts untouched. For v_SeatIndex 3, for example, the UI panel is looked up at
        /// MainView/UIRoot/PlayerInfoPanel/Panel/Player_3.
        /// </summary>
        protected override void InitView()
        {
            if (null == m_ViewChair)
            {
                GameObject chairViewObj = new GameObject();
                m_ViewChair = chairViewObj.AddComponent<AKChairView>();
                m_ViewChair.Init(v_SeatIndex);
                m_ViewChair.ShowNormalStyle();
            }

            if (null == m_RoleView)
            {
                // If Root_{n} is not in the scene, m_RoleView stays null and every role animation
                // call in this class does nothing for this seat.
                GameObject roleParentObj = GameObject.Find(string.Format(C_ROLE_PARENT, v_SeatIndex.ToString()));
                if (roleParentObj != null)
                {
                    // The role host gets zero position and rotation and unit scale relative to
                    // Root_{n}, so the model sits exactly on the seat's anchor.
                    GameObject pRoleObj = new GameObject();
                    pRoleObj.transform.SetParent(roleParentObj.transform);
                    pRoleObj.transform.localPosition = Vector3.zero;
                    pRoleObj.transform.localScale    = Vector3.one;
                    pRoleObj.transform.localEulerAngles = Vector3.zero;
                    m_RoleView = pRoleObj.AddComponent<RoleView>();
                }
            }

            //model part
            if (null == m_ViewModelPart)
            {
                GameObject modelParentObj = GameObject.Find(string.Format(C_MODEL_PART_PARENT, v_SeatIndex.ToString()));
                if (null != modelParentObj)
                {
                    // The model part is a pooled prefab instance under the seat's Panel node. It
                    // is activated explicitly, and its component is read from the prefab rather
                    // than added, unlike the UI panel.
                    GameObject modelPartPrefab = GameObjectPool.CreateChildObj(string.Format(C_RES_MODEL_PART_VIEW_PREFAB, v_SeatIndex), modelParentObj.transform);
                    if (null != modelPartPrefab)
                    {
                        modelPartPrefab.SetActive(true);
                        m_ViewModelPart = modelPartPrefab.GetComponent<AKSeatModelPart>();
                    }
                }
            }

            if (null == m_ViewUIPart)
            {
                GameObject uiParent = GameObject.Find(string.Format(C_UI_POKER_PARENT, v_SeatIndex));
                if (null != uiParent)
                {
                    // Attached to the existing scene node, not instantiated, and given its seat
                    // index straight away.
                    m_ViewUIPart = uiParent.AddComponent<AKSeatUIPart>();
                    m_ViewUIPart.Init(v_SeatIndex);
                }
            }

            //比牌
            if (null == m_ViewComparePart)
            {
                GameObject compareViewParent = GameObject.Find(string.Format(C_PARENT_COMPARE_VIEW, v_SeatIndex));
                if (null != compareViewParent)
                {
                    // The compare view component is added onto the pooled prefab instance and
                    // initialised at once; the prefab itself does not carry it.
                    GameObject compareViewPrefabObj = GameObjectPool.CreateChildObj(string.Format(C_RES_COMPARE_PART, v_SeatIndex), compareViewParent.transform);
                    if (null != compareViewPrefabObj)
                    {
                        compareViewPrefabObj.SetActive(true);
                        m_ViewComparePart = compareViewPrefabObj.AddComponent<AKOtherPlayerCompareView>();
                        m_ViewComparePart.Init();
                    }
                }
            }

            //跟注
            if (null == m_ViewFollowScorePart)
            {
                GameObject followPointParent = GameObject.Find(string.Format(C_PARENT_FOLLOW_POINT, v_SeatIndex));
                if (null != followPointParent)
                {
                    // The follow and settle score parts are only attached here. Their
                    // seat-specific Init calls happen later in SetPlayerInfo.
                    m_ViewFollowScorePart = followPointParent.AddComponent<AKSeatFollowScorePart>();
                }
            }

            //上一轮牌型
            if (null == m_ViewSettleScorePart)
            {
                GameObject prePointParent = GameObject.Find(string.Format(C_PARENT_COMPARE_POINT, v_SeatIndex));
                if (null != prePointParent)
                {
                    m_ViewSettleScorePart = prePointParent.AddComponent<AKSeatSettleScorePart>();
                }
            }

            if (null == m_ViewChair)
            {
                GameObject chairViewObj = new GameObject();
                m_ViewChair = chairViewObj.AddComponent<AKChairView>();
                m_ViewChair.Init(v_SeatIndex);
                m_ViewChair.ShowNormalStyle();
            }
        }

        /// <summary>
        /// Shows the role before the base class shows the rest. A missing role only logs an error,
        /// and the base view still appears.
        /// </summary>
        public override void ShowView()
        {
            if (null != m_RoleView)
            {
                m_RoleView.ShowRoleView();
            }
            else
            {
                Debug.LogErrorFormat("RoleView is null");
            }
            base.ShowView();
        }

        public override void SetPlayerInfo(AKSeatedPlayer pPlayer)
        {
            if (null == pPlayer)
            {
                Debug.LogError("AKOtherSeat.SetPlayerInfo,pPlayer is null!");
                return;
            }

            // Shared seat data is stored by the base first; the parts below are configured after
            // it. A null player returns before any of this runs.
            base.SetPlayerInfo(pPlayer);

            if (null != m_RoleView)
            {
                // Loads the player's model and skin with the room animation controller, then adds
                // a collider and a click hook so tapping the model reaches OnClickRole.
                m_RoleView.Init(pPlayer._modelID, pPlayer._SkinID, AnimControllType.RoomController);
                m_RoleView.InitCollider();
                m_RoleView.InitClickListener(OnClickRole);

                //因为该节点以及所有子节点一开始是被设定为Defaut一般层的, 为了点击事件能正常相应, 手动修改该节点以及其所有子节点的层级为首父对象的层
                string targetLayerName = string.Concat("Root_", v_SeatIndex);
                // Layer name follows the seat: seat 2 gives "Root_2". Passing true leaves the role
                // host itself on its layer and relayers only its descendants.
                _changeLayer(m_RoleView.transform, targetLayerName, true);
            }

            if (null != m_ViewModelPart)
            {
                m_ViewModelPart.Init(false);
            }

            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.SetPlayerName(pPlayer._userName, pPlayer._userImage);

                m_ViewUIPart.InitSkillInfo(pPlayer._SkillName, pPlayer._SkillIconUrl, pPlayer._SkillStarLevel,
                    pPlayer._SkillLevel,pPlayer.v_SkillDescDetail);
            }

            if (null!=m_ViewFollowScorePart)
            {
                m_ViewFollowScorePart.Init(true,v_SeatIndex);
            }
            if (null != m_ViewSettleScorePart)
            {
                m_ViewSettleScorePart.Init(false, v_SeatIndex);
            }
        }

        private void _changeLayer(Transform trans, string targetLayer, bool bRootPoint)
        {
            // If the layer name is not defined in the project, it logs and returns before
            // recursing. In that case no node in the subtree changes layer.
            int targetLayerIndex = LayerMask.NameToLayer(targetLayer);
            if (targetLayerIndex == -1)
            {
                Debug.LogFormat("targetLayer不存在,请手动添加LayerName:{0}",targetLayer);
                return;
            }
            // Only the first call skips the node it was given. Every recursive call passes false,
            // so every node below the root is relayered, depth first.
            if (!bRootPoint)
            {
                trans.gameObject.layer = LayerMask.NameToLayer(targetLayer);
            }

            foreach (Transform childTrans in trans)
            {
                _changeLayer(childTrans,targetLayer, false);
            }
        }

        /// <summary>
        /// With bKill false the loop is only paused and keeps its interval for the next restart.
        /// With true it is killed without completing and dropped, so the next
        /// CheckPlaySpecialIdleAni builds a fresh loop with a new random interval.
        /// </summary>
        public override void StopSpecialIdleAni(bool bKill=false)
        {
            if (null == _seqLoopPlaySpecialIdleAni)
                return;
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

        //if role is idle animation, then play special idle animation
        public override void CheckPlaySpecialIdleAni()
        {
            // A pending countdown think animation is cancelled first, so it cannot fire on top of
            // the animation that just started.
            _stopDelayPlayThinkAnim();

            if (null != _seqLoopPlaySpecialIdleAni)
            {
                // Replays the existing loop from its start with its delay unchanged, so the idle
                // wait counts again from every action that calls this method.
                _seqLoopPlaySpecialIdleAni.Restart(true,-1f);
            }
            else
            {
                // The int overload of Random.Range excludes the upper bound, so the interval is a
                // whole number of seconds from 8 to 12. It is chosen once per sequence, so
                // restarts keep the same gap.
                float randomTime = UnityEngine.Random.Range(8, 13);
                _seqLoopPlaySpecialIdleAni = DOTween.Sequence();
                // Loops forever with auto-kill off. Each cycle waits the interval, then calls
                // DoPlaySpecialIdleAnim.
                _seqLoopPlaySpecialIdleAni.AppendInterval(randomTime).AppendCallback((() =>
                {
                    DoPlaySpecialIdleAnim();
                })).SetLoops(-1).SetAutoKill(false);
            }
        }

        private void _stopDelayPlayThinkAnim()
        {
            if (null != _delayPlayThinkAni)
            {
                StopCoroutine(_delayPlayThinkAni);
                _delayPlayThinkAni = null;
            }
        }


        /// <summary>
        /// Adds frame time to the seconds already spent on the countdown and plays Think once the
        /// total passes 5. Started with passTime 2, it fires about 3 s later. The handle is cleared
        /// at the end so _stopDelayPlayThinkAnim does not stop a finished coroutine.
        /// </summary>
        private IEnumerator _delayPlayThinkAnim(float passTime)
        {
            // Waits at end of frame each step. With a passTime already above 5 the loop body never
            // runs and Think plays on the first step.
            while (passTime <= 5f)
            {
                passTime += Time.deltaTime;
                yield return Yielders.EndOfFrame;
            }
            PlayThinkAnim();
            _delayPlayThinkAni = null;
        }

        /// <summary>
        /// Picks between two animations at random each time the idle loop fires. Nothing is played
        /// if the role is missing.
        /// </summary>
        private void DoPlaySpecialIdleAnim()
        {
            if (null == m_RoleView)
                return;
            int chance = UnityEngine.Random.Range(0, 10);

            // Random.Range(0, 10) yields 0 to 9. The five even values play the special idle and
            // the five odd ones play Think, so each is picked half the time.
            if (chance % 2 == 0)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Specidle);
            }
            else
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Think);
            }
        }

        public override void ClearPlayerInfo()
        {
            // Stopping coroutines first keeps a pending think, prop animation or delayed
            // been-followed effect from firing on an emptied seat. The DOTween idle loop is not a
            // coroutine and is left as it is.
            StopAllCoroutines();
            if (null != m_RoleView)
            {
                m_RoleView.Clear();
            }

            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.Reset();
                m_ViewUIPart.HideProperty();
            }

            if (null != m_ViewModelPart)
            {
                m_ViewModelPart.Reset();
            }
            if (null != m_ViewComparePart)
            {
                m_ViewComparePart.Reset();
            }

            if (null != m_ViewSettleScorePart)
            {
                m_ViewSettleScorePart.Reset();
            }

            if (null != m_ViewFollowScorePart)
            {
                m_ViewFollowScorePart.Reset();
            }

            m_CurDrawAnimComplete = null;
            base.ClearPlayerInfo();
        }

        /// <summary>
        /// The sex-audio key comes from the role model and is passed to every voice and card sound
        /// in this class. Without a role it is the empty string.
        /// </summary>
        public override string GetAudioSexInfo()
        {
            if (null != m_RoleView)
            {
                return m_RoleView.RoleSexAudioName;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null when there is no role, so the caller gets no task to wait on.
        /// </summary>
        public override CoroutineSynTask PlayEnterAnim()
        {
            if (null != m_RoleView)
            {
                return m_RoleView.PlayEnterAnimEff(false);
            }
            else
            {
                return null;
            }
        }

        public override void SetTotalChip(long pScore)
        {
            // Zero or negative totals are ignored, and the panel keeps the last chip count it
            // showed.
            if (null != m_ViewUIPart && pScore > 0)
            {
                m_ViewUIPart.UpdatePlayerChip(pScore, 0f);
            }
        }

        public override void SetHandCardNum(int pCardNum)
        {
            // The base always stores the count. The UI only updates for counts of 0 or more.
            base.SetHandCardNum(pCardNum);
            if (null != m_ViewUIPart && pCardNum >= 0)
            {
                m_ViewUIPart.UpdateHandCardNum(pCardNum);
            }
        }

        public override void ShowActiveCountDown(int pTotalTime, int pLeftSecs = -1)
        {
            // Example: total 15 and left 8 gives 7 s already passed, which is over 5, so Think
            // plays at once. Left 12 gives 3 s passed, so the coroutine waits about 2 s more.
            Debug.LogFormat("posId: {0}pTotalTime:{1},pLeftSecs :{2}", v_SeatIndex, pTotalTime, pLeftSecs);
            if (pTotalTime <= 0)
                return;
            if (null != m_ViewUIPart)
            {
                // The default of -1 means the countdown has just started. Left then equals total
                // and the pass time is 0, so Think follows after about 5 s.
                if (pLeftSecs < 0)
                    pLeftSecs = pTotalTime;
                m_ViewUIPart.PlayActiveCountDown(pTotalTime, pLeftSecs);
                float fPassTime = pTotalTime - pLeftSecs;
                // The 5 s threshold here matches the one in _delayPlayThinkAnim, so a resumed
                // countdown shows Think at the same moment a fresh one would.
                if (fPassTime > 5f)
                {
                    PlayThinkAnim();
                }
                else
                {
                    _stopDelayPlayThinkAnim();
                    // A left time larger than the total would give a negative pass time, so it is
                    // clamped to 0. Any earlier pending think coroutine is stopped first, so only
                    // one runs.
                    fPassTime = fPassTime < 0 ? 0f : fPassTime;
                    _delayPlayThinkAni = _delayPlayThinkAnim(fPassTime);
                    StartCoroutine(_delayPlayThinkAni);
                }
            }
        }

        /// <summary>
        /// Also cancels the pending think, so a player who acts within 5 s never shows Think.
        /// </summary>
        public override void HideActiveCountDown()
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.StopActiveCountDown();
            }
            _stopDelayPlayThinkAnim();
        }

        /// <summary>
        /// After the one-shot Draw animation, it restarts the special-idle timer so its wait counts
        /// from this animation.
        /// </summary>
        public override void PlayDealAnim()
        {
            if (null != m_RoleView)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Draw);
            }
            // Same timer restart as in PlaySayAnim and the animation task callbacks. It also
            // cancels a pending countdown think.
            CheckPlaySpecialIdleAni();
        }

        public override void PlayThinkAnim()
        {
            if (null != m_RoleView)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Think);
            }
        }

        public override void PlaySayAnim()
        {
            if (null != m_RoleView)
            {
                m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Say);
            }
            CheckPlaySpecialIdleAni();
        }

        public override void SetChangeChip(long pChipCount, long pCarryAfterWin = -1)
        {
            base.SetChangeChip(pChipCount, pCarryAfterWin);
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.SetChangeChip(pChipCount, pCarryAfterWin);
            }
        }

        public override CoroutineSynTask PlayRecyclePokerAnim()
        {
            if (null != m_ViewModelPart)
            {
                return m_ViewModelPart.PlayRecycleAnim();
            }

            return null;
        }


        public override void SetFollowCards(List<AKPokerCard> pList)
        {
            if (null != m_ViewModelPart)
            {
                m_ViewModelPart.SetCurRoundPokerView(pList);
            }
        }

        public override void SetLastRoundCards(List<AKPokerCard> pList)
        {
            if (null != m_ViewModelPart)
            {
                m_ViewModelPart.SetLastRoundPokerView(pList);
            }
        }

        public override void SetTrusteeOn()
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.ShowTrusteeOn();
            }
        }

        public override void SetTrusteeOff()
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.HideTrusteeOn();
            }
        }

        public override void ShowLastRoundPokerView()
        {
            if (null != m_ViewModelPart)
            {
                m_ViewModelPart.ShowLastRoundPokerView();
            }
        }

        /// <summary>
        /// Lighter than ClearPlayerInfo. It resets only the model, UI and compare parts, leaves the
        /// role and the settle and follow score parts untouched, and does not clear the player.
        /// </summary>
        public override void Reset()
        {
            if (null != m_ViewModelPart)
            {
                m_ViewModelPart.Reset();
            }

            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.Reset();
            }

            if (null != m_ViewComparePart)
            {
                m_ViewComparePart.Reset();
            }
            // Stops every coroutine of this seat, including a pending think and delayed effects
            // started through DelayRun.
            StopAllCoroutines();
        }

        public override void PlayShowDealerAnim(bool bPlayAni)
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.PlayDealerAnim(bPlayAni);
            }
        }

        public override void ShowChip()
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.ShowProperty(0f);
            }
        }

        public override void HideChip()
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.HideProperty();
            }
        }

        public override void SetRoleCanPlayTouchAnimState(bool pCanPlay)
        {
            if (null != m_RoleView)
            {
                m_RoleView.SetCanPlayTouchAnimState(pCanPlay);
            }
        }

        public override void ShowPlayerPropertyInfo(EM_PropertyViewType pType)
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.ShowPropertyInfo(pType);
            }
        }

        public override void PlayIdleAnimWithoutPoker()
        {
            if (null != m_RoleView)
            {
                m_RoleView.PlayIdleAnim(EM_RoleAnimType.EnterIdle);
            }
        }

        public override void SetIdleWithPokerAnimType()
        {
            if (null != m_RoleView)
            {
                m_RoleView.SetIdleAnimType(EM_RoleAnimType.Idle);
            }
        }

        /// <summary>
        /// The hand-card count is only updated when the role exists. Without a role, this call
        /// changes nothing.
        /// </summary>
        public override void ShowPokerModel(int pNum)
        {
            if (null != m_RoleView)
            {
                m_RoleView.ShowPokerModel(pNum);
                SetHandCardNum(pNum);
            }
        }

        public override void ShowChat(string chatContent, bool hasStartFlag)
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.ShowChatAnim(chatContent, v_SeatIndex, hasStartFlag);
            }
        }

        /// <summary>
        /// An empty expression id or a missing UI panel ends the call silently.
        /// </summary>
        public override void ShowEmojiPopupView(string expressionID, bool hasStartFlag)
        {
            if (string.IsNullOrEmpty(expressionID) || null == m_ViewUIPart)
            {
                return;
            }
            m_ViewUIPart.ShowExpressionAnim(expressionID, v_SeatIndex, hasStartFlag);
        }

        /// <summary>
        /// Stops every coroutine of this seat: the pending think, queued prop animations and
        /// delayed been-followed effects. The special-idle tween keeps running.
        /// </summary>
        public override void StopOtherAnim()
        {
            StopAllCoroutines();
        }

        public override void PlayPropsAnimOfRole(bool pbPositive, float delayTime=0f)
        {
            // Runs as a coroutine, so StopAllCoroutines before the delay ends drops the animation.
            StartCoroutine(_delayPlayPropRoleAni(pbPositive,delayTime));
        }

        private IEnumerator _delayPlayPropRoleAni(bool pbPositive, float delayTime=0f)
        {
            // After the wait, positive results play Win and others play Lose. Nothing is played if
            // that same animation is already running, so repeated prop hits do not restart it, and
            // the idle timer is only reset when it does play.
            yield return Yielders.GetWaitForSeconds(delayTime);
            if (null != m_RoleView)
            {
                EM_RoleAnimType pAniType = pbPositive ? EM_RoleAnimType.Win : EM_RoleAnimType.Lose;
                if (!m_RoleView.GetIfPlayingAnim(pAniType))
                {
                    m_RoleView.PlayCommonAnim(pAniType);
                    CheckPlaySpecialIdleAni();
                }
            }
        }

        public override void ShowSkillDesc(bool pFlag)
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.ShowSkillDesc(pFlag);
            }
        }

        public override void PlayChangeRoleEff()
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.PlayChangeRoleEff();
            }
        }


        public override CoroutineSynTask PlayDrawAnim(int pCardNum, int pHandPoint)
        {
            // Two chained steps. The first plays the draw sound and the Touch animation and
            // restarts the idle timer. The second shows pCardNum card models in the role's hand.
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();

            CoroutineCustomTask delayDrawRoleAnim = CoroutineCustomTask.Create();
            delayDrawRoleAnim.SetTargetCallback((object param) =>
            {
                SoundManager.Instance().PlayActionSound("Table_DrawCard", 0f, true);
                float delay = 0f;

                if (null != m_RoleView)
                {
                    m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Touch);
                }
                CheckPlaySpecialIdleAni();

                return delay;
            }, null);

            CoroutineCustomTask delayChangeModelCard = CoroutineCustomTask.Create();
            delayChangeModelCard.SetTargetCallback((object param) =>
            {
                if (null != m_RoleView)
                {
                    m_RoleView.ShowPokerModel(pCardNum);
                }
                return 0f;
            }, null);

            syncTask.Append(delayDrawRoleAnim).Append(delayChangeModelCard);
            return syncTask;
        }

        public override void SetDiscardCards(List<AKPokerCard> pList)
        {
            if (null == m_ViewModelPart)
                return;
            m_ViewModelPart.SetCurRoundPokerView(pList);
        }

        public override CoroutineSynTask PlayDiscardAnim(List<AKPokerCard> pList)
        {
            // Steps run in the appended order: role Play animation (reporting 0.3 s), then the
            // card sound, then the model part's discard animation, which reports its own delay.
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePartAnim = PlayDiscardRolePart();
            CoroutineSynTask audioPart = PlayDiscardAudioPart(pList);
            CoroutineSynTask discardPokerModelPart = PlayDiscardModelPokerPart();
            syncTask.Append(rolePartAnim).Append(audioPart).Append(discardPokerModelPart);
            return syncTask;
        }

        private CoroutineSynTask PlayDiscardRolePart()
        {
            CoroutineCustomTask rolePartAnim = CoroutineCustomTask.Create();
            rolePartAnim.SetTargetCallback(((param) =>
            {
                if (null != m_RoleView)
                {
                    m_RoleView.PlayAnimImmediately(EM_RoleAnimType.Play);
                }

                CheckPlaySpecialIdleAni();
                return 0.3f;
            }), null);
            return rolePartAnim;
        }

        private CoroutineSynTask PlayDiscardAudioPart(List<AKPokerCard> pList)
        {
            CoroutineCustomTask audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback((param) =>
            {
                if (null != pList && pList.Count > 0)
                {
                    // Sorts the caller's list in place. The sound then uses the card count and the
                    // point of whichever card the comparer puts first. A null or empty list plays
                    // no sound.
                    pList.Sort(m_ComparePoker);
                    SoundManager.Instance().PlayTableShowCardAudio(GetAudioSexInfo(), pList.Count, pList[0]._point);
                }

                return 0f;
            }, null);
            return audioPart;
        }

        private CoroutineSynTask PlayDiscardModelPokerPart()
        {
            CoroutineCustomTask discardPokerModelPart = CoroutineCustomTask.Create();
            discardPokerModelPart.SetTargetCallback((param) =>
            {
                float delay = 0f;
                if (null != m_ViewModelPart)
                {
                    // Passes 0 for a plain discard. PlayFollowAnimModelPart calls the same method
                    // with the real follow count, and the delay it reports becomes this step's
                    // delay.
                    delay = m_ViewModelPart.PlayOtherDiscardPokerAnim(0);
                }

                return delay;
            }, null);
            return discardPokerModelPart;
        }

        public override CoroutineSynTask PlayFollowAnim(int followTimes)
        {
            // Follow chain: SuperPlay role animation, then the UI follow effect (reporting
            // C_FOLLOW_MODEL_DELAY), then the model part's card animation for this follow count.
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayFollowAnimRolePart();
            CoroutineSynTask uiPart = PlayFollowAnimUIPart(followTimes);
            CoroutineSynTask modelPart = PlayFollowAnimModelPart(followTimes);
            syncTask.Append(rolePart).Append(uiPart).Append(modelPart);
            return syncTask;
        }

        private CoroutineSynTask PlayFollowAnimRolePart()
        {
            CoroutineCustomTask delayRole = CoroutineCustomTask.Create();
            delayRole.SetTargetCallback((param) =>
            {
                if (null != m_RoleView)
                {
                    m_RoleView.PlayAnimImmediately(EM_RoleAnimType.SuperPlay);
                }

                CheckPlaySpecialIdleAni();
                return 0f;
            }, null);
            return delayRole;
        }

        private CoroutineSynTask PlayFollowAnimUIPart(int followTimes)
        {
            CoroutineCustomTask delayPlayFollowUIPart = CoroutineCustomTask.Create();
            delayPlayFollowUIPart.SetTargetCallback((object param) =>
            {
                if (null != m_ViewUIPart)
                {
                    m_ViewUIPart.PlayFollowAnim(followTimes);

                    // The skill-success flash plays only when the base seat recorded that the last
                    // follow's skill succeeded. Its delay of 0 lines it up with the follow effect.
                    if (IsLastFollowPlaySkillSuccess)
                    {
                        m_ViewUIPart.PlaySkillSuccessAnim(0f);
                    }                
                }

                return C_FOLLOW_MODEL_DELAY;
            }, null);
            return delayPlayFollowUIPart;
        }

        private CoroutineSynTask PlayFollowAnimModelPart(int followTimes)
        {
            CoroutineCustomTask delayPlayModelPart = CoroutineCustomTask.Create();
            delayPlayModelPart.SetTargetCallback((object param) =>
            {
                if (null != m_ViewModelPart)
                {
                    m_ViewModelPart.PlayOtherDiscardPokerAnim(followTimes);
                }
                return 0f;
            }, null);
            return delayPlayModelPart;
        }

        public override CoroutineSynTask PlayBeenFollowedAnim(int followTimes=1)
        {
            // A single step for the seat being followed. It plays the Upset animation and restarts
            // the idle timer, and it schedules the chips to fly 0.83 s later.
            CoroutineCustomTask followBeenAnim = CoroutineCustomTask.Create();
            followBeenAnim.SetTargetCallback((param) =>
            {
                if (null != m_ViewUIPart && followTimes == 3)
                {
                    // Seats 3 and 4 pass true for bLeftPlayAni; every other seat index passes
                    // false.
                    bool bLeftPlayAni = (v_SeatIndex == 3 || v_SeatIndex == 4);
                    // Only the third follow (followTimes == 3) triggers the panel effect, 0.2 s
                    // later through DelayRun. A StopAllCoroutines before then cancels it.
                    StartCoroutine(DelayRun((() =>
                    {
                        m_ViewUIPart.PlayBeenFollowAnim(bLeftPlayAni);
                    }), C_BEEN_FOLLOW_BOOM_DELAY));
                }

                if (null != m_RoleView)
                {
                    m_RoleView.PlayCommonAnim(EM_RoleAnimType.Upset);
                }

                CheckPlaySpecialIdleAni();

                if (null != m_ViewFollowScorePart)
                {
                    m_ViewFollowScorePart.DelayPlayChipFlyingAnim(C_FOLLOW_CHIP_DELAY);
                }
                return 0f;
            }, null);
            return followBeenAnim;
        }

        public override CoroutineSynTask PlayFollowChipAnim(long pChipCount, long pCarryAfterWin, long pLastSkillGetChip)
        {
            CoroutineCustomTask followChipAnim = CoroutineCustomTask.Create();
            followChipAnim.SetTargetCallback((param) =>
            {
                if (null != m_ViewFollowScorePart)
                {
                    // The follow part gets the skill flag, chip amounts and the seat that
                    // followed. The 2.3 s used below is the sum in the comment that follows: 0.83
                    // + 0.64 + 0.83 = 2.30.
                    m_ViewFollowScorePart.SetData(IsLastFollowPlaySkillSuccess,pChipCount,pLastSkillGetChip,LastFollowSeatIndex);
                    //0.83+0.64+0.83
                    m_ViewFollowScorePart.DelayPlayScoreTextAnim(2.3f);
                    // Effects hide at 2.64 s, 0.34 s after the score text, coin collection and
                    // chip total have all started at 2.3 s.
                    m_ViewFollowScorePart.HideAllEff(2.64f);
                }

                if (null != m_ViewUIPart)
                {
                    // Coin collection plays only when the last round was followed. The chip total
                    // is updated to pCarryAfterWin at 2.3 s either way.
                    if (IsLastRoundFollowed)
                    {
                        m_ViewUIPart.PlayCollectCoinAnim(2.3f);
                    }
                    m_ViewUIPart.UpdatePlayerChip(pCarryAfterWin,2.3f);
                }
                return 0f;
            }, null);
            return followChipAnim;
        }

        public override void RefreshSkillDesc(AkSkillDescApi pInfo)
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.RefreshSkilDesc(pInfo);
            }
        }

        public override void RefreshSkillOnGaining(AkSkillDescApi pInfo)
        {
            if (null != m_ViewUIPart)
            {
                m_ViewUIPart.RefreshSkilDesc(pInfo);
                m_ViewUIPart.PlayGainingAnim(pInfo.IsCrit);
            }
        }

        public override void SetAccountSkillOnGaining(AkSkillResultDetail pInfo)
        {
            if (null != pInfo && pInfo.v_Result == AkSkillResultDetail.EM_Result.Success)
            {
                if (null != m_ViewUIPart)
                {
                    m_ViewUIPart.SetAccountSkillInfo(pInfo);
                }
            }
        }

        public override void SetCompareChipDetail(EM_CompareResult pAccountResult, long pLastAddChipCount, long pLastSkillGetChip)
        {
            base.SetCompareChipDetail(pAccountResult,pLastAddChipCount, pLastSkillGetChip);
            if (null != m_ViewSettleScorePart)
            {
                // Only Win counts as a win for the settle display. Draw and Lose both pass false.
                bool bIsSelfPlayerWin = pAccountResult == EM_CompareResult.Win;
                m_ViewSettleScorePart.SetData(bIsSelfPlayerWin,IsLastComparePlaySkillSuccess,pLastAddChipCount,pLastSkillGetChip);
            }
        }

        public override void SetCommonCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, bool pIsSelfPlayerWin,
            bool pIsCurPointBiggerThanSelf, bool pIsInitiative, int pTotalPoint,bool bForceShowPokerPointAnim=false)
        {
            base.SetCommonCompareDetails(pList,pAccountResult,pIsSelfPlayerWin,pIsCurPointBiggerThanSelf,pIsInitiative,pTotalPoint,bForceShowPokerPointAnim);
            // The cards and the plain total go to the compare view. The other flags are only
            // stored by the base, where the compare steps later read them.
            if (null != m_ViewComparePart)
            {
                m_ViewComparePart.SetPoker(pList);
                m_ViewComparePart.RefreshHandPoint(pTotalPoint.ToString());
            }
        }

        public override CoroutineSynTask PlayCommonAccountWinnerView()
        {
            // Winner and loser views build the same three-step chain. What differs is which
            // animations play, chosen inside the steps from the stored result and initiative
            // flags.
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlayCommonAccountLoserView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override void SetFollowCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pTotalPoint)
        {
            base.SetFollowCompareDetails(pList,pAccountResult,pTotalPoint);
            if (null != m_ViewComparePart)
            {
                m_ViewComparePart.SetPoker(pList);
                m_ViewComparePart.RefreshHandPoint(pTotalPoint.ToString());
            }
        }

        public override CoroutineSynTask PlayFollowAccountWinnerView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();

            // The follow showdown starts with a step that does nothing but report 1 s, so the
            // role, sound and UI steps come after it.
            CoroutineCustomTask roleWait = CoroutineCustomTask.Create();
            roleWait.SetTargetCallback((param) =>
            {
                return 1f;
            }, null);

            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayFollowAccountWinnerUIPart();
            syncTask.Append(roleWait).Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlayFollowAccountLoserView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            // The loser chain has the same 1 s lead step but no audio step.
            CoroutineCustomTask roleWait = CoroutineCustomTask.Create();
            roleWait.SetTargetCallback((param) =>
            {
                return 1f;
            }, null);
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(roleWait).Append(rolePart).Append(uiPart);
            return syncTask;
        }

        public override void SetKnockCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pTotalPoint)
        {
            base.SetKnockCompareDetails(pList,pAccountResult,pTotalPoint);
            if (null != m_ViewComparePart)
            {
                m_ViewComparePart.SetPoker(pList);
                m_ViewComparePart.RefreshHandPoint(pTotalPoint.ToString());
            }
        }

        public override CoroutineSynTask PlayKnockAccountWinnerView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayKnockAccountWinnerUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlayKnockAccountLoserView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlayShowDownAccountWinnerView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlayShowDownAccountDrawerView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlayShowDownAccountLoserView()
        {
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlayCommonCompareAudioPart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        /// <summary>
        /// Like the other Set*CompareDetails methods, but a winning special hand shows
        /// C_TEXT_SPECIAL_COMPARE in place of the numeric total.
        /// </summary>
        public override void SetSpecialCompareDetails(List<AKPokerCard> pList, EM_CompareResult pAccountResult, int pGroupType, int pTotalPoint)
        {
            base.SetSpecialCompareDetails(pList,pAccountResult,pGroupType,pTotalPoint);
            if (null != m_ViewComparePart)
            {
                m_ViewComparePart.SetPoker(pList);
                if (pAccountResult == EM_CompareResult.Win)
                {
                    m_ViewComparePart.RefreshHandPoint(C_TEXT_SPECIAL_COMPARE);
                }
                else
                {
                    m_ViewComparePart.RefreshHandPoint(pTotalPoint.ToString());
                }
            }
        }

        public override CoroutineSynTask PlaySpecialAccountWinnerView()
        {
            // Special winner chain: the shared role step, a sound chosen from the stored group
            // type, then the special winner UI.
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask audioPart = PlaySpecialAccountSound();
            CoroutineSynTask uiPart = PlaySpecialCompareWinnerUIPart();
            syncTask.Append(rolePart).Append(audioPart).Append(uiPart);
            return syncTask;
        }

        public override CoroutineSynTask PlaySpecialAccountLoserView()
        {
            // Losers of a special comparison get the common UI timeline and no special sound.
            MultiSequenceSyncTask syncTask = MultiSequenceSyncTask.Create();
            CoroutineSynTask rolePart = PlayCompareRolePart();
            CoroutineSynTask uiPart = PlayCommonCompareUIPart();
            syncTask.Append(rolePart).Append(uiPart);
            return syncTask;
        }

        private CoroutineSynTask PlayCompareRolePart()
        {
            // Shared role step for every showdown kind. It reports 0 s, so the next step is not
            // held back by the role's own delayed animations.
            CoroutineCustomTask rolePart = CoroutineCustomTask.Create();
            rolePart.SetTargetCallback((param) =>
            {
                if (null == m_RoleView)
                {
                    return 0f;
                }
                // Only the seat that started the comparison plays the Comparison animation, and
                // its idle is first switched to EnterIdle so it settles there after the
                // comparison.
                if (m_IsLastCompareInitiative)
                {
                    m_RoleView.SetIdleAnimType(EM_RoleAnimType.EnterIdle);

                    //如果输了，得回到EnterIdle动画
                    m_RoleView.DelayPlayAnim(EM_RoleAnimType.Comparison);
                }
                // The hand card models hide 2 s into the showdown.
                m_RoleView.HidePokerModel(2f);

                //播放角色的获胜动画
                if (m_LastCompareResult == EM_CompareResult.Win ||
                    m_LastCompareResult == EM_CompareResult.Draw)
                {
                    // Win and Draw both play Win, 4.8 s in; only Lose plays Lose.
                    m_RoleView.DelayPlayAnim(EM_RoleAnimType.Win, 4.8f);
                }
                else
                {
                    m_RoleView.DelayPlayAnim(EM_RoleAnimType.Lose, 4.8f);
                }
                return 0f;
            }, null);
            return rolePart;
        }

        private CoroutineSynTask PlayCommonCompareAudioPart()
        {
            CoroutineCustomTask audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback((param) =>
            {
                // Only the seat that started the comparison speaks; every other seat plays nothing
                // in this step.
                if (m_IsLastCompareInitiative)
                {
                    SoundManager.Instance().PlayAKGameRoleSound(GetAudioSexInfo(), "ComparePoker");
                }

                return 0f;
            }, null);
            return audioPart;
        }

        private CoroutineSynTask PlayCommonCompareUIPart()
        {
            // The shared showdown UI timeline, reporting 9.83 s, the time of its last scheduled
            // hide. If any of the settle, UI or compare parts is missing, none of it plays and it
            // reports 0.
            CoroutineCustomTask uiPart = CoroutineCustomTask.Create();
            uiPart.SetTargetCallback((param) =>
            {
                // All three parts are required together; this step never plays part of the
                // timeline.
                if (null == m_ViewSettleScorePart || null == m_ViewUIPart || null == m_ViewComparePart)
                {
                    return 0f;
                }
                //播放比牌后半段的ui
                if (m_IsLastCompareInitiative)
                {
                    m_ViewUIPart.PlayCompareBattleAnim();
                }
                // The hand point hides at 3 s. HideAway now and ShowHere at 6 s bracket the card
                // reveal.
                m_ViewUIPart.HideHandPoint(3f);
                m_ViewUIPart.HideAway();
                m_ViewUIPart.ShowHere(6f);

                //技技能的表演
                if (IsLastComparePlaySkillSuccess)
                {
                    m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                    m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                }
                // Example: the seat that started the comparison reveals cards at 1 s, its point at
                // 1.5 s and the winner point animation at 2.5 s. Other seats run 1 s later: 2, 2.5
                // and 3.5 s.
                float delayShowLocalPokerAnim = m_IsLastCompareInitiative ? 1f : 2f;

                m_ViewComparePart.ShowComparePokerAnim(delayShowLocalPokerAnim);
                //播放底部的牌型动画
                float delayShowLocalPoint = delayShowLocalPokerAnim + 0.5f;
                m_ViewComparePart.ShowCompareBasePokerPoint(delayShowLocalPoint);

                if (m_LastCompareResult == EM_CompareResult.Win)
                {
                    // A winning seat shows the point animation if it started the comparison, or if
                    // m_IsLastComparePointSmallerThanInitiative is set, or if it is forced.
                    // Otherwise only the winner animation plays, at 3 s for 1.5 s.
                    if (m_IsLastCompareInitiative || m_IsLastComparePointSmallerThanInitiative || m_bForceShowPokerPointAnim)
                    {
                        float delayNumAni = delayShowLocalPoint + 1f;
                        m_ViewComparePart.ShowCompareWinnerPokerPointAnim(delayNumAni);
                    }

                    //播放获胜动画
                    m_ViewComparePart.ShowCompareWinnerAnim(3f, C_DRAW_ROLE_ANIM_DURATION);
                }
                else if (m_LastCompareResult == EM_CompareResult.Draw)
                {
                    // A draw always shows the point animation, then the draw animation at 3 s for
                    // the same 1.5 s.
                    float delayNumAni = delayShowLocalPoint + 1f;
                    m_ViewComparePart.ShowCompareWinnerPokerPointAnim(delayNumAni);

                    m_ViewComparePart.ShowCompareDrawerAnim(3f, C_DRAW_ROLE_ANIM_DURATION);
                }
                
                
                // The cards fade from 5.8 s, are recycled at 6 s, and their effects clear at 6 s,
                // before any chip animation starts.
                m_ViewComparePart.DelayPlayAlphaDisappear(5.8f);
                m_ViewComparePart.DelayRecyclePoker(6f);
                
                m_ViewComparePart.HideAllComparePokerEff(6f);

                //赢了播放赢钱动画
                if (m_LastCompareResult == EM_CompareResult.Win)
                {
                    // A win collects coins, shows the settle score and animates the chip text by
                    // m_LastCompareAddChipCount, all at 7.85 s.
                    m_ViewUIPart.PlayCollectCoinAnim(7.85f);
                    m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);
                    m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                }
                //输了播放输钱动画
                else if (m_LastCompareResult == EM_CompareResult.Lose)
                {
                    // A loss flies coins at 7 s toward the stored winner seats, then updates the
                    // score and chip text at 7.85 s. A draw reaches neither branch, so its chip
                    // display does not change here.
                    m_ViewSettleScorePart.DelayPlayCoinFlyingAnim(7f, m_ListLastCompareWinnerSeatIndex);
                    m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);
                    m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                }

                // Both settle and UI effects clear at 9.83 s, the same value this step reports.
                m_ViewSettleScorePart.HideAllEff(9.83f);
                m_ViewUIPart.HideAllCompareEff(9.83f);

                return 9.83f;
            }, null);
            return uiPart;
        }

        //三条以上特殊比牌
        private CoroutineSynTask PlaySpecialCompareWinnerUIPart()
        {
            // Timeline for a special-hand winner. It always plays the battle effect, reveals
            // cards, base point and special winner animation together at 2.5 s, and pops the point
            // number at 3 s.
            CoroutineCustomTask uiPart = CoroutineCustomTask.Create();
            uiPart.SetTargetCallback((param) =>
            {
                if (null == m_ViewSettleScorePart || null == m_ViewUIPart || null == m_ViewComparePart)
                {
                    return 0f;
                }
                // Unlike the common timeline, the battle effect and the coin collection play
                // whatever the initiative flag, and the chip text change is scheduled right away
                // for 7.85 s.
                m_ViewUIPart.PlayCompareBattleAnim();
                m_ViewUIPart.HideAway();
                m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                m_ViewUIPart.ShowHere(6f);
                
                //技技能的表演
                if (IsLastComparePlaySkillSuccess)
                {
                    m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                    m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                }
                // Cards, base point and special animation share the 2.5 s start. The stored group
                // type selects the special animation.
                m_ViewComparePart.ShowComparePokerAnim(2.5f);
                m_ViewComparePart.ShowCompareBasePokerPoint(2.5f);
                m_ViewComparePart.ShowCompareSpecialWinnerAnim(m_LastSpeicalAccountGroupType,   2.5f);
                //特殊牌型因为角色的动乱，这边数字动画会延迟弹出
                m_ViewComparePart.ShowCompareWinnerPokerPointAnim(3f);
                // Chips fly with arguments 4 and 6 s, then the cards fade at 5.8 s and are
                // recycled at 6 s, as in the common timeline.
                m_ViewComparePart.PlaySpecialTypeChipFlyingAnim(4f,6f);

                m_ViewComparePart.DelayPlayAlphaDisappear(5.8f);
                m_ViewComparePart.DelayRecyclePoker(6f);
                
                m_ViewComparePart.HideAllComparePokerEff(6f);

                //赢了播放赢钱动画
                m_ViewUIPart.PlayCollectCoinAnim(7.85f);
                m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);

                m_ViewSettleScorePart.HideAllEff(9.83f);
                m_ViewUIPart.HideAllCompareEff(9.83f);
                // Reports 9.83 s, in line with the common timeline, so chained steps wait the same
                // length for every showdown kind.
                return 9.83f;
            }, null);
            return uiPart;
        }

        //特殊牌型音效
        private CoroutineSynTask PlaySpecialAccountSound()
        {
            // Maps the stored special group type to a winner voice line for the role's sex key. A
            // group type that matches none of the six listed cases leaves the name empty, so no
            // sound plays.
            CoroutineCustomTask audioPart = CoroutineCustomTask.Create();
            audioPart.SetTargetCallback((param) =>
            {
                string audioName = string.Empty;

                switch ((EM_AccountWinType) m_LastSpeicalAccountGroupType)
                {
                    case EM_AccountWinType.ThreeOfKind:
                        audioName = "ThreeOfKindSuperWin";
                        break;
                    //同花顺
                    case EM_AccountWinType.StraightFlush:
                        audioName = "StraightFlushSuperWin";
                        break;
                    //金花
                    case EM_AccountWinType.Flush:
                        audioName = "FlushSuperWin";
                        break;
                    //4条
                    case EM_AccountWinType.FourOfKind:
                        audioName = "FourOfKindSuperWin";
                        break;
                    //顺子
                    case EM_AccountWinType.Straight:
                        audioName = "StraightSuperWin";
                        break;
                    //葫芦
                    case EM_AccountWinType.FullHouse:
                        audioName = "CucurbitSuperWin";
                        break;
                }

                if (string.IsNullOrEmpty(audioName))
                {
                    return 0f;
                }

                SoundManager.Instance().PlayAKGameRoleSound(GetAudioSexInfo(), audioName);
                return 0f;
            }, null);
            return audioPart;
        }

        private CoroutineSynTask PlayFollowAccountWinnerUIPart()
        {
            // Timeline for a follow showdown winner. It has the same opening as the special
            // winner, then the compare view's three follow winner animations at 2.5, 3 and 5 s.
            CoroutineCustomTask uiPart = CoroutineCustomTask.Create();
            uiPart.SetTargetCallback((param) =>
            {
                if (null == m_ViewSettleScorePart || null == m_ViewUIPart || null == m_ViewComparePart)
                {
                    return 0f;
                }

                m_ViewUIPart.PlayCompareBattleAnim();
                m_ViewUIPart.HideAway();
                m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                m_ViewUIPart.ShowHere(6f);
                //技技能的表演
                if (IsLastComparePlaySkillSuccess)
                {
                    m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                    m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                }
                
                // These three follow winner animations replace the card reveal, point and fade
                // steps of the other timelines. Only the chip flight and the 6 s effect hide are
                // kept.
                m_ViewComparePart.PlayFollowWinnerAnimX(2.5f);
                m_ViewComparePart.PlayFollowWinnerAnimY(3f);
                m_ViewComparePart.PlayFollowWinnerAnimZ(5f);
                m_ViewComparePart.PlaySpecialTypeChipFlyingAnim(4f, 6f);
                m_ViewComparePart.HideAllComparePokerEff(6f);
                //赢了播放赢钱动画
                m_ViewUIPart.PlayCollectCoinAnim(7.85f);
                m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);
                m_ViewSettleScorePart.HideAllEff(9.83f);
                m_ViewUIPart.HideAllCompareEff(9.83f);

                return 9.83f;
            }, null);
            return uiPart;
        }

        private CoroutineSynTask PlayKnockAccountWinnerUIPart()
        {
            // Knock winner timeline: the same layout and timing as the follow winner, but with the
            // compare view's knock winner animations X, Y and Z.
            CoroutineCustomTask uiPart = CoroutineCustomTask.Create();
            uiPart.SetTargetCallback((param) =>
            {   
                if (null == m_ViewSettleScorePart || null == m_ViewUIPart || null == m_ViewComparePart)
                {
                    return 0f;
                }
                m_ViewUIPart.PlayCompareBattleAnim();
                m_ViewUIPart.HideAway();
                m_ViewUIPart.PlayChipTextChangeAnim(7.85f, m_LastCompareAddChipCount);
                m_ViewUIPart.ShowHere(6f);
                //技技能的表演
                if (IsLastComparePlaySkillSuccess)
                {
                    m_ViewUIPart.PlaySkillSuccessAnim(5.8f);
                    m_ViewUIPart.PlayShowSkillGainingOnCompare(6.2f);
                }
                
                // Runs at 2.5, 3 and 5 s, matching the follow winner version step for step.
                m_ViewComparePart.PlayKnockWinnerAnimX(2.5f);
                m_ViewComparePart.PlayKnockWinnerAnimY(3f);
                m_ViewComparePart.PlayKnockWinnerAnimZ(5f);
                m_ViewComparePart.PlaySpecialTypeChipFlyingAnim(4f, 6f);
                m_ViewComparePart.HideAllComparePokerEff(6f);
                //赢了播放赢钱动画
                m_ViewUIPart.PlayCollectCoinAnim(7.85f);
                m_ViewSettleScorePart.DelayPlayScoreTextAnim(7.85f);
                m_ViewSettleScorePart.HideAllEff(9.83f);
                m_ViewUIPart.HideAllCompareEff(9.83f);

                return 9.83f;
            }, null);
            return uiPart;
        }

        private void OnClickRole()
        {
            // v_Dispatcher has no null check, so it must be assigned before the role can be
            // clicked.
            SoundManager.Instance().PlayActionSound("CommonOpenPopWindow", 0f, true);
            // A generic click event is sent first, then the model-click event carrying this seat's
            // v_SeatId.
            v_Dispatcher.Dispatch("RoomCommonClickBtnEvent");
            v_Dispatcher.Dispatch("PlayerModelOnClicked", v_SeatId);
        }

        private IEnumerator DelayRun(Action pAction, float pTime)
        {
            // Runs pAction after pTime seconds as a coroutine of this seat, so StopAllCoroutines
            // before then drops it.
            yield return Yielders.GetWaitForSeconds(pTime);
            pAction();
        }
    }
}
