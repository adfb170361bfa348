/*
 * Drives the widgets of one seat at a card table. Init must run first: it records the seat index
 * and whether the seat is the local player's. InitView then builds each widget once from the
 * object pool under fixed child paths, and later calls show, hide, move or animate those widgets
 * as game events arrive. Chip text is tracked through lastTotalChip, which absolute updates write
 * and relative updates read to compute new totals. Many calls take a delay and defer their work
 * through coroutines on this component, and Reset cancels all of them while returning the seat to
 * its idle look.
 */
using System;
using System.Collections;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace VELLAVO.Views
{
    /// <summary>
    /// Seat 0 is the local player's seat. Seats with index below 3 get the left-side layout and the
    /// others the right side, as the skill panel offset and the L/R chat and emoji resources show.
    /// </summary>
    public class AKSeatUIPart : MonoBehaviour
    {
        #region field
        /// <summary>
        /// Seat index that Init compares against to decide IsSelfPlayerType.
        /// </summary>
        private const int C_SELF_SEAT_INDEX = 0;
        /// <summary>
        /// Hide delay for the follow effect. PlayChangeRoleEff and the battle coroutine reuse the
        /// same value.
        /// </summary>
        private const float C_FOLLOWEFF_HIDE_TIME = 1f;
        private const float C_CHIP_COMPARE_CHANGE_HIDE_TIME = 2f;
        public const float C_FOLLOW_CHIP_CHANGE_HIDE_TIME = 1f;
        /// <summary>
        /// Hide delay given to the AutoHideHelper that LoadCompareBattleAsset attaches to the
        /// battle effect.
        /// </summary>
        private const float C_BATTLE_HIDE_TIME = 1f;
        /// <summary>
        /// Wait used by UpdateSelfChips when the change reason is 103. The shown total only changes
        /// nine seconds after the event.
        /// </summary>
        public const float C_BANKRUPT_CHIP_CHANGE_DELAY_TIME = 9f;
        private const string C_TEXT_ADDED_CHIP = "+{0}";
        /// <summary>
        /// Child that holds both the property panel and the countdown effect. LoadCountDownAsset
        /// places the countdown right after the panel inside it.
        /// </summary>
        private const string C_PARENT_PLAYER_CHIP = "Panel/RootProperty";
        private const string C_PARENT_PLAYER_DEALER = "Panel/RootDealer";
        private const string C_PARENT_BATTLEOBJ = "Panel/RootBattle";
        private const string C_PARENT_COMPARE_POINT = "Panel/RootShowhandPoint";
        private const string C_PARENT_FOLLOWCHIP_POINT = "Panel/RootPoint";
        /// <summary>
        /// Parent under which LoadFollowEffAsset creates the follow effect.
        /// </summary>
        private const string C_PARENT_FOLLOW_EFF = "Panel/ShowPoker";
        /// <summary>
        /// In-game chat and emoji bubbles go under this parent. The pre-game bubbles of seat 0 go
        /// under C_PARENT_CHAT_EFF_TWO.
        /// </summary>
        private const string C_PARENT_CHAT_EFF_ONE = "Panel/Chat";
        private const string C_PARENT_CHAT_EFF_TWO = "Panel/Chat2";
        private const string C_PARENT_TRUSTEE_EFF = "Panel/RootTrustee";
        private const string C_RES_FOLLOW_EFF = "Follow";
        /// <summary>
        /// Paths inside the follow effect to three images, one for each follow count from 1 to 3,
        /// toggled by _showFollowTimesImg.
        /// </summary>
        private const string C_RES_FOLLOW_IMG1 = "Panel/Follow1";
        private const string C_RES_FOLLOW_IMG2 = "Panel/Follow2";
        private const string C_RES_FOLLOW_IMG3 = "Panel/Follow3";
        private const string C_RES_BONUS = "Bonus";
        private const string C_RES_DEDUCTION = "Deduction";
        private const string C_RES_COUNTDOWN = "EF_CountDown";
        private const string C_RES_COMPARE_VIEW = "PfbShowHand_";
        /// <summary>
        /// Paths inside the pooled Property object. LoadPlayerPropertyAsset resolves them once and
        /// caches the components.
        /// </summary>
        private const string C_PATH_CHIP2 = "Big/Text_Chips";
        private const string C_PATH_NAME2 = "Big/Text_Name";
        private const string C_PATH_PROPERTY_CARD = "Big/Image_Poker";
        private const string C_PATH_CARD_NUM2 = "Big/Image_Poker/Text";
        private const string C_RES_PLAYER_PROPERTY = "Property";
        private const string C_RES_BATTLE = "Battle";
        private const string C_RES_DEALER = "AK_Dealer";
        private const string C_RES_TRUSTEE_EFF = "Sleep_Animation";
        /// <summary>
        /// Prefix that LoadChatAsset completes with L or R, by seat side, to form the chat bubble
        /// resource name.
        /// </summary>
        private const string C_RES_CHAT_EFF = "Chat_Frame_";
        /// <summary>
        /// Emoji counterpart of C_RES_CHAT_EFF, completed with L or R in the same way.
        /// </summary>
        private const string C_RES_EMOJI_EFF = "Chat_Frame_Emoji_";
        /// <summary>
        /// Win-type effect resources, chosen by GetSpecialTypeEffNameByType.
        /// </summary>
        private const string C_RES_SPECIALTYPE_ThreeOfKind = "Type_OtherThreeOfTheKing";
        private const string C_RES_SPECIALTYPE_Staight = "Type_OtherStraight";
        private const string C_RES_SPECIALTYPE_Flush = "Type_OtherFlush";
        private const string C_RES_SPECIALTYPE_FullHouse = "Type_OthersFullHouse";
        private const string C_RES_SPECIALTYPE_FourOfKind = "Type_OtherFourOfTheKing";
        private const string C_RES_SPECIALTYPE_StraightFlush = "Type_OtherRoyalFlush";
        private const string C_RES_SPECIALTYPE_Common = "Type_OthersBigWin";
        /// <summary>
        /// Scene-wide path found with GameObject.Find, so the hand-point widget lives outside this
        /// seat's hierarchy.
        /// </summary>
        private const string C_PARENT_HANDPOINT = "MainView/UIRoot/SelfHandcardPanel/StaticPanel";
        private const string C_RES_HANDPOINT = "PfbMySelfPoint";
        /// <summary>
        /// Pool key used both to create the followed effect and to free it.
        /// </summary>
        private const string C_FOLLOW_BOOM = "Follow_Boom";
        /// <summary>
        /// Seconds after which PlayBeenFollowAnim's callback returns the followed effect to the
        /// pool.
        /// </summary>
        private const float C_FOLLOW_BOOM_HIDE_TIME = 2f;
        private const string C_PATH_SKILL = "Skill_Panel";
        private const string C_RES_ROLE_CHANGE = "EF_Disappear_Table";
        private const string C_Path_CompareGainingEff = "Skill_Panel/Settlement_Skill";

        private Vector3 C_SCALE_SMALLER = new Vector3(0.9f, 0.9f, 0.9f);
        /// <summary>
        /// HideAway parks the property panel at this local position instead of deactivating it, so
        /// the panel stays active while out of view.
        /// </summary>
        private Vector3 C_PosAway = new Vector3(9999f, 9999f, 9999f);

        /// <summary>
        /// Set by Init before InitView runs. LoadPlayerPropertyAsset reads it to shift the skill
        /// panel to the right or left.
        /// </summary>
        private int m_SeatIndex;
        /// <summary>
        /// Chip total shown last for this seat. UpdatePlayerChip and SetChangeChip write it, and
        /// PlayChipChangeAnim and UpdateSelfChips add relative changes to it.
        /// </summary>
        public long lastTotalChip;
        /// <summary>
        /// Optional rolling-number component. When present it drives the chip text, and the text is
        /// not written directly.
        /// </summary>
        private UIRollText m_RollText;
        private Text m_TextPlayerChipBig;
        private Text m_TextPlayerNameBig;
        private Text m_TextPlayerHandCardNumBig;
        private GameObject m_ObjCountDown;
        private GameObject m_ObjPlayerProperty;
        private GameObject m_ObjCompareBattle;
        private GameObject m_ObjChatBonusOne;
        private GameObject m_ObjChatBonusTwo;
        private GameObject m_ObjPropertyPoker;
        private GameObject m_ObjPropertyWatching;
        private GameObject m_ObjExpressionBonusOne;
        private GameObject m_ObjExpressionBonusTwo;
        private GameObject m_ObjTrusteeEff;
        private GameObject m_ObjFollowEff;
        private GameObject m_ObjBeenFollowEff;
        private Transform m_tfFollow1;
        private Transform m_tfFollow2;
        private Transform m_tfFollow3;
        private GameObject m_ObjDealerEff;
        private Animation m_aniDealerAppear;
        /// <summary>
        /// Speed controller on the countdown effect. PlayActiveCountDown uses it to stretch the
        /// clip to the length of the turn.
        /// </summary>
        private AnimSpeedHelper m_ActiveAnimSpeed;
        /// <summary>
        /// Hand-point widget created under a scene-level parent, together with the Text inside it
        /// that RefreshHandPoint writes.
        /// </summary>
        private GameObject m_ObjHandPoint;
        private Text m_TextHandPoint;
        private AKSeatUISkillPart m_SkillPart;
        private AKSeatUISpecialRatio _seatUISpecialRation;
        private Animation m_AnimCollectCoin;
        private Animation m_AnimCompareSkillGaining;
        private GameObject m_ObjCompareGainingEff;
        /// <summary>
        /// Role-change effect, created under the property panel by InitView.
        /// </summary>
        private GameObject m_AnimRoleChangeObj;
        /// <summary>
        /// Handle of the pending hide for the role-change effect. A new PlayChangeRoleEff or
        /// StopChangeRoleEff uses it to cancel that hide.
        /// </summary>
        private Coroutine m_RoleChangeCoroutine;

        private string m_UserImgUrl = string.Empty;
        private string m_UserName = string.Empty;
        /// <summary>
        /// Resource names built most recently by LoadChatAsset and LoadExpressionAsset.
        /// </summary>
        private string m_chatResName = "";
        private string m_emojiResName = "";
        #endregion

        #region property
        /// <summary>
        /// True only when Init got C_SELF_SEAT_INDEX. It keeps the card-count icon hidden and turns
        /// on the add/reduce chip sounds.
        /// </summary>
        private bool IsSelfPlayerType { get; set; }
        #endregion
        #region method
        /// <summary>
        /// Must be called before the rest of the class. The seat index and self flag are set first
        /// because InitView's property loading reads both. The skill part found during loading is
        /// then initialised, and the screen-ratio adjustment is applied last.
        /// </summary>
        public void Init(int pSeatIndex)
        {
            m_SeatIndex = pSeatIndex;
            this.IsSelfPlayerType = pSeatIndex == C_SELF_SEAT_INDEX;
            this.InitView();
            if (null != m_SkillPart)
            {
                m_SkillPart.Init(pSeatIndex);
            }
            // Adds the ratio component only when the screen matches one of the aspect-ratio bands
            // in SpecialResolution.
            RefreshSpecialRotaio(pSeatIndex);
        }

        /// <summary>
        /// Creates each widget only while its field is still null, so a repeated call only fills in
        /// what an earlier call could not find. The property panel must load first: the countdown
        /// is ordered relative to it, and the role-change effect is created under it.
        /// </summary>
        public void InitView()
        {
            if (null == m_ObjPlayerProperty)
            {
                this.LoadPlayerPropertyAsset();
            }

            // The countdown is reloaded when either the effect or its speed helper is missing,
            // since PlayActiveCountDown needs both.
            if (null == m_ObjCountDown || null == m_ActiveAnimSpeed)
            {
                this.LoadCountDownAsset();
            }

            if (null == m_ObjCompareGainingEff || null == m_AnimCompareSkillGaining)
            {
                // Looked up by literal path under this seat. The lookup can only succeed after
                // LoadPlayerPropertyAsset has renamed the panel to Property. If the child is
                // absent, both fields stay null.
                Transform tfOjb = this.transform.Find("Panel/RootProperty/Property/Skill_Panel/Settlement_Skill");
                if (null != tfOjb)
                {
                    m_ObjCompareGainingEff = tfOjb.gameObject;
                    m_AnimCompareSkillGaining = m_ObjCompareGainingEff.GetComponent<Animation>();
                }
            }

            if (null == m_ObjCompareBattle)
            {
                this.LoadCompareBattleAsset();
            }

            if (null == m_ObjFollowEff)
            {
                this.LoadFollowEffAsset();
            }

            // Reloaded when either the widget or its Text is missing.
            if (null == m_TextHandPoint || null == m_ObjHandPoint)
            {
                this.LoadHandPointAsset();
            }

            if (null == m_ObjDealerEff)
            {
                this.LoadDealerEffAsset();
            }

            // Reads m_ObjPlayerProperty.transform with no null check, so this step relies on the
            // property panel having loaded above.
            if (null == m_AnimRoleChangeObj)
            {
                Transform parentTf = m_ObjPlayerProperty.transform;
                if (null != parentTf)
                {
                    // Parented under the property panel, so the effect follows the panel when
                    // HideAway and ShowHere move it.
                    GameObject res = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_ROLE_CHANGE, parentTf);
                    if (null != res)
                    {
                        m_AnimRoleChangeObj = res;
                    }
                }
            }


           
        }

        /// <summary>
        /// play or replay _dealer anim
        /// </summary>
        /// <param name="bPlayAni">true is play,false is sample</param>
        public void PlayDealerAnim(bool bPlayAni)
        {
            // Activates the dealer marker. It then either plays the clip from the start or samples
            // it at its final time, so the marker appears in its end pose with no visible
            // animation.
            if (null != m_ObjDealerEff)
            {
                m_ObjDealerEff.SetActive(true);

                // Without an Animation component the marker is only shown.
                if (null == m_aniDealerAppear) return;

                if (bPlayAni)
                {
                    m_aniDealerAppear.Play();
                }
                else
                {
                    m_aniDealerAppear.clip.SampleAnimation(m_aniDealerAppear.gameObject, m_aniDealerAppear.clip.length);
                }
            }
        }

        /// <summary>
        /// Waits, then writes pChip as an absolute total with no further delay. UpdateSelfChips
        /// starts it for reason 103.
        /// </summary>
        System.Collections.IEnumerator DelayRefreshSelfChip(float pWaitTime, long pChip)
        {
            yield return Yielders.GetWaitForSeconds(pWaitTime);
            this.UpdatePlayerChip(pChip, 0);
        }

        /// <summary>
        /// set seat chip changed
        /// </summary>
        /// <param name="pChip">actually changed chip,defalt=0</param>
        /// <param name="pCarryAfterWin">chip after win,it is used for updating lastTotalChip,defalt=-1</param>
        public void SetChangeChip(long pChip, long pCarryAfterWin = -1)
        {
            // Only rebases lastTotalChip to the amount before the change; the text is not touched.
            // With pChip 500 and pCarryAfterWin 2000, lastTotalChip becomes 1500, so a later
            // PlayChipTextChangeAnim with 500 shows 2000. A carry of zero or less, including the
            // default -1, leaves it unchanged.
            if (pCarryAfterWin > 0 && pCarryAfterWin - pChip != this.lastTotalChip)
            {
                this.lastTotalChip = pCarryAfterWin - pChip;
            }
        }

        /// <summary>
        /// 当前轮到玩家下注
        /// </summary>
        /// <param name="pTotalTime"></param>
        /// <param name="pLeftSecs"></param>
        public void PlayActiveCountDown(int pTotalTime, int pLeftSecs)
        {
            // Sets the speed to clip seconds divided by pTotalTime, so one full play lasts the
            // whole turn, then starts at the elapsed fraction. With a 2-second clip, pTotalTime 10
            // and pLeftSecs 4, the speed is 0.2 and the position 0.6. If either value is zero or
            // less, the retiming is skipped but the effect is still re-shown.
            if (null != m_ActiveAnimSpeed && pLeftSecs > 0 && pTotalTime > 0)
            {
                float initSpeed = m_ActiveAnimSpeed.GetAnimClipSecs() / pTotalTime;
                m_ActiveAnimSpeed.SetSpeed(initSpeed);
                // The cast comes before the division so the fraction is not truncated to 0 by
                // integer division.
                float pos = (float)(pTotalTime - pLeftSecs) / pTotalTime;
                m_ActiveAnimSpeed.SetAniPlayState(pos);
            }

            // Turning the object off before on gives it a fresh enable even when it is already
            // showing, which restarts the countdown effect.
            if (null != m_ObjCountDown)
            {
                if (m_ObjCountDown.activeSelf)
                {
                    m_ObjCountDown.SetActive(false);
                }

                m_ObjCountDown.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the countdown only if it is active. Reset calls this as well.
        /// </summary>
        public void StopActiveCountDown()
        {
            if (null != m_ObjCountDown)
            {
                if (m_ObjCountDown.activeSelf)
                    m_ObjCountDown.SetActive(false);
            }
        }



        /// <summary>
        /// show pnlRoleProperty obj
        /// </summary>
        public void ShowProperty(float pDelay = 0)
        {
            // A positive delay defers the activation through a coroutine, and zero or a negative
            // delay acts at once. Reset's StopAllCoroutines drops any pending delayed show.
            if (pDelay > 0)
            {
                this.StartCoroutine(DelayPlayAction(pDelay, delegate ()
                {
                    if (null != m_ObjPlayerProperty)
                    {
                        m_ObjPlayerProperty.SetActive(true);
                    }
                }));
                return;
            }
            if (null != m_ObjPlayerProperty)
            {
                m_ObjPlayerProperty.SetActive(true);
            }
        }

        /// <summary>
        /// hide pnlRoleProperty obj
        /// </summary>
        public void HideProperty()
        {
            if (null != m_ObjPlayerProperty)
            {
                m_ObjPlayerProperty.SetActive(false);
            }
        }

        /// <summary>
        /// Counterpart of HideAway. It returns the property panel to its parent's origin,
        /// optionally after a delay, and Reset calls it with 0.
        /// </summary>
        public void ShowHere(float pDelay = 0)
        {
            if (pDelay > 0)
            {
                this.StartCoroutine(DelayPlayAction(pDelay, delegate ()
                {
                    if (null != m_ObjPlayerProperty)
                    {
                        m_ObjPlayerProperty.transform.localPosition = Vector3.zero;
                    }
                }));
                return;
            }
            if (null != m_ObjPlayerProperty)
            {
                m_ObjPlayerProperty.transform.localPosition = Vector3.zero;
            }
        }

        public void HideAway()
        {
            if (null != m_ObjPlayerProperty)
            {
                m_ObjPlayerProperty.transform.localPosition = C_PosAway;
            }
        }

        /// <summary>
        /// Sets lastTotalChip and shows totalChip as an absolute value. With a rolling-number
        /// component, any running roll is stopped and the number set with a two-decimal formatted
        /// string. Otherwise a size-formatted string is written straight into the text. If the chip
        /// Text was not found nothing is shown, but lastTotalChip is still set.
        /// </summary>
        public void UpdatePlayerChip(long totalChip, float pDelayTime = 0)
        {
            if (pDelayTime > 0)
            {
                // On the delayed path even lastTotalChip only changes when the coroutine fires.
                // Relative updates in the meantime still add to the old total.
                this.StartCoroutine(DelayPlayAction(pDelayTime, delegate ()
                {
                    lastTotalChip = totalChip;
                    if (null != m_TextPlayerChipBig)
                    {
                        if (null != m_RollText)
                        {
                            m_RollText.StopRollNumber("");
                            m_RollText.SetChipNumber(totalChip, FormatUtil.GetFormatKeep2Decimal(totalChip.ToString()));
                        }
                        else
                        {
                            m_TextPlayerChipBig.text = FormatUtil.GetFormatSize(totalChip.ToString());
                        } 
                    }
                }));
                return;
            }

            lastTotalChip = totalChip;
            if (null != m_TextPlayerChipBig)
            {
                if(null != m_RollText)
                {                   
                    m_RollText.StopRollNumber("");
                    m_RollText.SetChipNumber(totalChip, FormatUtil.GetFormatKeep2Decimal(totalChip.ToString()));
                }
                else
                {
                    m_TextPlayerChipBig.text = FormatUtil.GetFormatSize(totalChip.ToString());
                }                
            }
        }

        /// <summary>
        /// Three cases. With a nonzero known total and any reason but 103, the change count is
        /// added to lastTotalChip: 1000 and -200 shows 800. Reason 103 waits
        /// C_BANKRUPT_CHIP_CHANGE_DELAY_TIME and then shows the absolute coin count. While the
        /// total is still 0, the absolute coin count is shown at once. A null argument does
        /// nothing.
        /// </summary>
        public void UpdateSelfChips(SelfCoinChange coinChange)
        {
            if (coinChange != null)
            {
                if (this.lastTotalChip != 0 && coinChange._changeReason != 103)
                {
                    this.UpdatePlayerChip(this.lastTotalChip + coinChange._changeCount, 0);
                    return;
                }

                if (coinChange._changeReason == 103)
                {
                    this.StartCoroutine(DelayRefreshSelfChip(C_BANKRUPT_CHIP_CHANGE_DELAY_TIME, coinChange._coinsCount));
                    return;
                }
                this.UpdatePlayerChip(coinChange._coinsCount, 0);
            }
        }

        public void UpdateHandCardNum(int pHandCardNum)
        {
            if (null != m_TextPlayerHandCardNumBig)
            {
                m_TextPlayerHandCardNumBig.text = pHandCardNum.ToString();
            }
        }

        /// <summary>
        /// Loads the trustee effect on first use, then shows it. HideTrusteeOn only hides it, so
        /// the same object is reused.
        /// </summary>
        public void ShowTrusteeOn()
        {
            if (null == m_ObjTrusteeEff)
            {
                this.LoadTrusteeAsset();
            }

            if (null != m_ObjTrusteeEff)
            {
                m_ObjTrusteeEff.SetActive(true);
            }
        }

        public void HideTrusteeOn()
        {
            if (null != m_ObjTrusteeEff)
            {
                m_ObjTrusteeEff.SetActive(false);
            }
        }

        /// <summary>
        /// Hides any chat bubble first, so a seat shows a chat or an emoji bubble but not both.
        /// Seat 0 before the game starts uses the second bubble, and every other case uses the
        /// first. The Spine animation named by expressionId becomes the starting animation, and its
        /// duration is the hide time. Without a SkeletonGraphic the bubble hides after 3 seconds.
        /// </summary>
        public void ShowExpressionAnim(string expressionId, int seatId, bool hasStartGame)
        {
            HideChat();
            if (seatId == 0 && !hasStartGame)
            {
                if (null == m_ObjExpressionBonusTwo)
                {
                    // Passes hasStartGame, which is false on this branch, so the loader fills the
                    // second bubble.
                    LoadExpressionAsset(seatId, hasStartGame);
                }

                if (null != m_ObjExpressionBonusTwo)
                {
                    m_ObjExpressionBonusTwo.SetActive(true);
                    AutoHideHelper autoHide = m_ObjExpressionBonusTwo.GetComponent<AutoHideHelper>();
                    if (null == autoHide)
                    {
                        autoHide = m_ObjExpressionBonusTwo.AddComponent<AutoHideHelper>();
                    }

                    // Requires an Emoji child. The duration lookup also requires expressionId to
                    // name an animation in the skeleton data.
                    GameObject goChat = m_ObjExpressionBonusTwo.transform.Find("Emoji").gameObject;
                    SkeletonGraphic skeletonAni = goChat.GetComponent<SkeletonGraphic>();
                    if (null != skeletonAni)
                    {
                        skeletonAni.startingAnimation = expressionId;
                        skeletonAni.Initialize(true);
                        float hideTime = skeletonAni.SkeletonData.FindAnimation(expressionId).duration;
                        autoHide.InitHideTime(hideTime, true);
                    }
                    else
                    {
                        autoHide.InitHideTime(3f, true);
                    }
                }
            }
            else
            {
                if (null == m_ObjExpressionBonusOne)
                {
                    // Passes true, so the first bubble is loaded for other seats and for seat 0
                    // once the game has started.
                    LoadExpressionAsset(seatId, true);
                }

                if (null != m_ObjExpressionBonusOne)
                {
                    m_ObjExpressionBonusOne.SetActive(true);
                    AutoHideHelper autoHide = m_ObjExpressionBonusOne.GetComponent<AutoHideHelper>();
                    if (null == autoHide)
                    {
                        autoHide = m_ObjExpressionBonusOne.AddComponent<AutoHideHelper>();
                    }

                    GameObject goChat = m_ObjExpressionBonusOne.transform.Find("Emoji").gameObject;
                    SkeletonGraphic skeletonAni = goChat.GetComponent<SkeletonGraphic>();
                    if(null != skeletonAni)
                    {                        
                        skeletonAni.startingAnimation = expressionId;
                        skeletonAni.Initialize(true);
                        float hideTime = skeletonAni.SkeletonData.FindAnimation(expressionId).duration;
                        autoHide.InitHideTime(hideTime, true);
                    }
                    else
                    {
                        autoHide.InitHideTime(3f, true);
                    }
                }
            }


        }

        private void HideExpression()
        {
            if (null != m_ObjExpressionBonusOne)
            {
                if (m_ObjExpressionBonusOne.activeSelf)
                {
                    m_ObjExpressionBonusOne.SetActive(false);
                }
            }

            if (null != m_ObjExpressionBonusTwo)
            {
                if (m_ObjExpressionBonusTwo.activeSelf)
                {
                    m_ObjExpressionBonusTwo.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Mirrors ShowExpressionAnim with a text bubble that lasts 3 seconds, and hides any emoji
        /// bubble first. The pre-game bubble of seat 0 gets a callback that returns it to the pool
        /// and clears its field, so the next pre-game chat loads a fresh one. The in-game bubble is
        /// only hidden and kept for reuse.
        /// </summary>
        public void ShowChatAnim(string chatContent, int seatId, bool hasStartGame)
        {
            HideExpression();
            if (seatId == 0 && !hasStartGame)
            {
                if (null == m_ObjChatBonusTwo)
                {
                    LoadChatAsset(seatId, hasStartGame);
                }

                if (null != m_ObjChatBonusTwo)
                {
                    m_ObjChatBonusTwo.SetActive(true);
                    AutoHideHelper autoHide = m_ObjChatBonusTwo.GetComponent<AutoHideHelper>();
                    if (null == autoHide)
                    {
                        autoHide = m_ObjChatBonusTwo.AddComponent<AutoHideHelper>();
                    }

                    autoHide.InitFreeTime(3f, delegate
                    {
                        if (null != m_ObjChatBonusTwo)
                        {
                            // Freed under the object's name, which LoadChatAsset set to the
                            // resource name the bubble was created from.
                            VELLAVO.Utils.GameObjectPool.Free(m_ObjChatBonusTwo.name, m_ObjChatBonusTwo);
                            m_ObjChatBonusTwo = null;
                        }

                    }, true);
                    // The text sits under Panel/Text in the bubble prefab, and both branches write
                    // chatContent there after arming the hide.
                    GameObject goChat = m_ObjChatBonusTwo.transform.Find("Panel/Text").gameObject;

                    Text text = goChat.GetComponent<Text>();
                    if (null != text)
                    {
                        text.text = chatContent;
                    }

                }
            }
            else
            {
                if (null == m_ObjChatBonusOne)
                {
                    LoadChatAsset(seatId, true);
                }

                if (null != m_ObjChatBonusOne)
                {
                    m_ObjChatBonusOne.SetActive(true);
                    AutoHideHelper autoHide = m_ObjChatBonusOne.GetComponent<AutoHideHelper>();
                    if (null == autoHide)
                    {
                        autoHide = m_ObjChatBonusOne.AddComponent<AutoHideHelper>();
                    }

                    autoHide.InitHideTime(3f, true);

                    GameObject goChat = m_ObjChatBonusOne.transform.Find("Panel/Text").gameObject;

                    Text text = goChat.GetComponent<Text>();
                    if (null != text)
                    {
                        text.text = chatContent;
                    }
                }
            }
        }

        private void HideChat()
        {
            if (null != m_ObjChatBonusOne)
            {
                if (m_ObjChatBonusOne.activeSelf)
                {
                    m_ObjChatBonusOne.SetActive(false);
                }
            }

            if (null != m_ObjChatBonusTwo)
            {
                if (m_ObjChatBonusTwo.activeSelf)
                {
                    m_ObjChatBonusTwo.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the name shortened by FormatUtil.AbbrName with a limit of 12. The full name and
        /// the image URL are only stored.
        /// </summary>
        public void SetPlayerName(string pName, string pImgUrl)
        {
            m_UserName = pName;
            m_UserImgUrl = pImgUrl;

            if (null != m_TextPlayerNameBig)
            {
                m_TextPlayerNameBig.text = FormatUtil.AbbrName(pName, 12);
            }
        }

        /// <summary>
        /// Switches between the watching badge and the card-count poker icon. Normal turns the icon
        /// on only for other players' seats, and both watching states turn it off. Active leaves
        /// the icon as it is. Both objects must have been found during loading, since there are no
        /// null checks here.
        /// </summary>
        public void ShowPropertyInfo(EM_PropertyViewType pType)
        {
            switch (pType)
            {
                case EM_PropertyViewType.Active:
                    m_ObjPropertyWatching.SetActive(false);
                    break;
                case EM_PropertyViewType.Normal:
                    m_ObjPropertyWatching.SetActive(false);
                    if (!IsSelfPlayerType && !m_ObjPropertyPoker.activeSelf)
                    {
                        m_ObjPropertyPoker.SetActive(true);
                    }
                    break;
                case EM_PropertyViewType.OtherWatching:
                    m_ObjPropertyWatching.SetActive(true);
                    if (m_ObjPropertyPoker.activeSelf)
                    {
                        m_ObjPropertyPoker.SetActive(false);
                    }
                    break;
                case EM_PropertyViewType.SelfWatching:
                    m_ObjPropertyWatching.SetActive(false);
                    if (m_ObjPropertyPoker.activeSelf)
                    {
                        m_ObjPropertyPoker.SetActive(false);
                    }
                    break;
                default:
                    Debug.LogErrorFormat("Not Define: {0}", pType);
                    break;
            }
        }

        public void RefreshHandPoint(int pPoint)
        {
            if (null != m_TextHandPoint)
            {
                m_TextHandPoint.text = pPoint.ToString();
            }
        }

        /// <summary>
        /// Returns the seat to its idle look. It resets the skill part, rewinds the collect-coin
        /// clip to time 0, hides the hand point and brings the panel back from HideAway. It also
        /// sets the card count to 0 and hides every effect. Widgets are deactivated rather than
        /// freed, so the next round reuses them.
        /// </summary>
        public void Reset()
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.Reset();
            }

            if (null != m_AnimCollectCoin)
            {
                m_AnimCollectCoin.clip.SampleAnimation(m_AnimCollectCoin.gameObject, 0);
            }

            ToHideHandPoint();
            ShowHere(0);

            if (null != m_TextPlayerHandCardNumBig)
            {
                m_TextPlayerHandCardNumBig.text = "0";
            }

            if (null != m_ObjDealerEff)
            {
                m_ObjDealerEff.SetActive(false);
            }

            if (null != m_ObjCompareBattle)
            {
                m_ObjCompareBattle.SetActive(false);
            }

            if (null != m_ObjBeenFollowEff)
            {
                m_ObjBeenFollowEff.SetActive(false);
            }

            if (null != m_ObjTrusteeEff)
            {
                m_ObjTrusteeEff.SetActive(false);
            }

            if (null != m_ObjChatBonusOne)
            {
                m_ObjChatBonusOne.SetActive(false);
            }

            if (null != m_ObjChatBonusTwo)
            {
                m_ObjChatBonusTwo.SetActive(false);
            }

            if (null != m_ObjExpressionBonusOne)
            {
                m_ObjExpressionBonusOne.SetActive(false);
            }

            if (null != m_ObjExpressionBonusTwo)
            {
                m_ObjExpressionBonusTwo.SetActive(false);
            }

            if (null != m_AnimCompareSkillGaining && null != m_ObjCompareGainingEff)
            {
                // The clip state is enabled only long enough to sample time 0 onto the effect,
                // then disabled again so the state is not left running.
                m_AnimCompareSkillGaining["Settlement_Skill"].enabled = true;
                m_AnimCompareSkillGaining.clip.SampleAnimation(m_ObjCompareGainingEff, 0);
                m_AnimCompareSkillGaining["Settlement_Skill"].enabled = false;
            }

            if (null != m_ObjCompareGainingEff)
            {
                m_ObjCompareGainingEff.SetActive(false);
            }

            if (null != m_ObjCompareBattle)
            {
                m_ObjCompareBattle.SetActive(false);
            }

            if (null != m_ObjPropertyWatching)
            {
                m_ObjPropertyWatching.SetActive(false);
            }

            if (null != m_ObjHandPoint)
            {
                m_ObjHandPoint.SetActive(false);
            }

            // Cancels a pending role-change hide before the object itself is deactivated below.
            StopChangeRoleEff();
            if (null != m_AnimRoleChangeObj)
            {
                m_AnimRoleChangeObj.SetActive(false);
            }

            StopActiveCountDown();
            // Runs last, so nothing scheduled earlier can re-show what was just hidden: delayed
            // shows, chip updates and sounds are all cancelled.
            this.StopAllCoroutines();
        }

        public void ShowSkillDesc(bool pFlag)
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.SetSkillDescStatus(pFlag);
            }
        }

        /// <summary>
        /// Activation waits Time.deltaTime seconds through a coroutine and does not happen in the
        /// calling frame. If the widget was never created, nothing shows.
        /// </summary>
        public void ShowHandPoint()
        {
            this.StartCoroutine(DelayPlayAction(Time.deltaTime, delegate ()
            {
                if (null != m_ObjHandPoint)
                {
                    m_ObjHandPoint.SetActive(true);
                }
            }));
        }

        /// <summary>
        /// A positive wait defers the hide through a coroutine, and Reset's StopAllCoroutines
        /// cancels it.
        /// </summary>
        public void HideHandPoint(float pWaitTime = 0)
        {
            if (pWaitTime > 0)
            {
                this.StartCoroutine(DelayPlayAction(pWaitTime, ToHideHandPoint));
                return;
            }
            ToHideHandPoint();
        }

        void ToHideHandPoint()
        {
            if (null != m_ObjHandPoint)
            {
                m_ObjHandPoint.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the follow effect with the image for followTimes and plays a sound whose name ends
        /// in followTimes, so 2 gives Table_Follow2. A count outside 1 to 3 shows no image, but the
        /// sound is still requested with that number.
        /// </summary>
        public void PlayFollowAnim(int followTimes)
        {
            if (null != m_ObjFollowEff)
            {
                m_ObjFollowEff.SetActive(true);
                _showFollowTimesImg(followTimes);
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound(string.Format("Table_Follow{0}",followTimes), 0, true);
            }
        }

        /// <summary>
        /// The effect hides itself through the AutoHideHelper attached in LoadCompareBattleAsset.
        /// </summary>
        public void PlayCompareBattleAnim()
        {
            if (null != m_ObjCompareBattle)
            {
                m_ObjCompareBattle.SetActive(true);
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Table_VS", 0, true);
            }
        }

        /// <summary>
        /// pChip is a change, not a total. PlayChipChangeAnim adds it to lastTotalChip as it stands
        /// when the change runs, which may be after the delay.
        /// </summary>
        public void PlayChipTextChangeAnim(float pWaitShowTime, long pChip)
        {
            if (pWaitShowTime > 0)
            {
                this.StartCoroutine(DelayPlayAction(pWaitShowTime, PlayChipChangeAnim, pChip));
                return;
            }
            this.PlayChipChangeAnim(pChip);
        }

        /// <summary>
        /// For the local seat, a positive change plays the add sound and zero or a negative change
        /// plays the reduce sound. Other seats get no sound.
        /// </summary>
        void PlayChipChangeAnim(long pAddChip)
        {
            UpdatePlayerChip(this.lastTotalChip + pAddChip);
            if (IsSelfPlayerType)
            {
                string audioName = pAddChip > 0 ? "Common_AddChips" : "Common_ReduceChips";
                VELLAVO.Manager.SoundManager.Instance().PlayActionSound(audioName, 0, true);
            }

        }

        /// <summary>
        /// Rewinds the clip to time 0 before playing, so every run starts from the beginning. Even
        /// a zero delay goes through the coroutine.
        /// </summary>
        public void PlayCollectCoinAnim(float pDelay)
        {
            this.StartCoroutine(DelayPlayAction(pDelay, delegate ()
            {
                if (null != m_AnimCollectCoin)
                {
                    m_AnimCollectCoin.clip.SampleAnimation(m_AnimCollectCoin.gameObject, 0);
                    m_AnimCollectCoin.Play();
                }
            }));
        }

        /// <summary>
        /// Turning the effect off and on gives it a fresh enable even when it is already active.
        /// </summary>
        public void PlayShowSkillGainingOnCompare(float pDelay)
        {
            this.StartCoroutine(DelayPlayAction(pDelay, delegate ()
            {
                if (null != m_ObjCompareGainingEff)
                {
                    m_ObjCompareGainingEff.SetActive(false);
                    m_ObjCompareGainingEff.SetActive(true);
                }
            }));
        }

        public void PlayScoreAudio(float delayTime, string audioName)
        {
            this.StartCoroutine(_delayPlayScoreAudio(delayTime, audioName));
        }

        /// <summary>
        /// Runs the full Reset after the delay. Reset's StopAllCoroutines also cancels everything
        /// else this seat still has pending.
        /// </summary>
        public void HideAllCompareEff(float pDelay)
        {
            this.StartCoroutine(DelayPlayAction(pDelay, delegate ()
            {
                this.Reset();
            }));
        }

        /// <summary>
        /// Cancels the pending hide from an earlier call so it cannot cut the new run short. It
        /// then shows the effect and hides it after C_FOLLOWEFF_HIDE_TIME. m_AnimRoleChangeObj must
        /// already exist from InitView.
        /// </summary>
        public void PlayChangeRoleEff()
        {
            if (null != m_RoleChangeCoroutine)
            {
                this.StopCoroutine(m_RoleChangeCoroutine);
                m_RoleChangeCoroutine = null;
            }

            m_AnimRoleChangeObj.SetActive(true);           
            m_RoleChangeCoroutine = this.StartCoroutine(DelayPlayAction(C_FOLLOWEFF_HIDE_TIME, delegate ()
            {
                m_AnimRoleChangeObj.SetActive(false);
                m_RoleChangeCoroutine = null;
            }));
        }

        /// <summary>
        /// Cancels only the pending hide and leaves the object as it is. Reset deactivates it
        /// afterwards.
        /// </summary>
        public void StopChangeRoleEff()
        {
            if (null != m_RoleChangeCoroutine)
            {
                this.StopCoroutine(m_RoleChangeCoroutine);
                m_RoleChangeCoroutine = null;
            }
        }

        /// <summary>
        /// Logs an error and does nothing when the skill part was not found during loading.
        /// </summary>
        public void InitSkillInfo(string pSkillName, string pSkillIconUrl, int pStarLevel, int pLevel, AkSkillDescDetailApi pDescDetail)
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.InitSkillInfo(pSkillName, pSkillIconUrl, pStarLevel, pLevel, pDescDetail);
                return;
            }
            Debug.LogErrorFormat("m_SkillPart is null");
        }

        /// <summary>
        /// This and the following skill calls forward to the skill part and do nothing when it is
        /// missing.
        /// </summary>
        public void RefreshSkilDesc(AkSkillDescApi pInfo)
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.RefreshSkillInfo(pInfo);
            }
        }

        public void SetAccountSkillInfo(AkSkillResultDetail pInfo)
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.SetAccountSkillInfo(pInfo);
            }
        }

        public void PlayGainingAnim(bool isCrit)
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.PlayGainingAnim(isCrit);
            }
        }

        /// <summary>
        /// The delay is passed to the skill part and is not scheduled on this component.
        /// </summary>
        public void PlaySkillSuccessAnim(float pDelayTime = 0)
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.DelayPlaySkillSuccessAnim(pDelayTime);
            }
        }

        public void PlaySkillFailureAnim()
        {
            if (null != m_SkillPart)
            {
                m_SkillPart.PlaySkillFailureAnim();
            }
        }
        #endregion

        #region function
        /// <summary>
        /// Sound counterpart of DelayPlayAction, used by PlayScoreAudio.
        /// </summary>
        System.Collections.IEnumerator _delayPlayScoreAudio(float pSecs, string audioName)
        {
            yield return Yielders.GetWaitForSeconds(pSecs);
            VELLAVO.Manager.SoundManager.Instance().PlayActionSound(audioName, 0, true);
        }

        System.Collections.IEnumerator _delayPlayCompareBattleAnim()
        {
            yield return Yielders.GetWaitForSeconds(C_FOLLOWEFF_HIDE_TIME);
            this.PlayCompareBattleAnim();
        }

		System.Collections.IEnumerator PlaySpecialTypeAnim
		(
			float delayShowTime
			, float delayHideTime
			, EM_AccountWinType pType
			, Transform tfParent
			, Action activeCallback = null
		)
        {
            yield return Yielders.GetWaitForSeconds(delayShowTime);
            if (null != tfParent)
            {
                string pRes = this.GetSpecialTypeEffNameByType(pType);
                GameObject goEff = this.CreateSepcialTypeEff(pType, pRes, tfParent, delayHideTime);
                if (null != goEff)
                {
                    if (null != activeCallback)
                    {
                        activeCallback();
                    }

                    AutoHideHelper autoHide = goEff.GetComponent<AutoHideHelper>();
                    if (null == autoHide)
                    {
                        autoHide = goEff.AddComponent<AutoHideHelper>();
                    }
                    autoHide.InitFreeTime(delayHideTime, delegate ()
                    {
                        VELLAVO.Utils.GameObjectPool.Free(pRes, goEff);
                    }, false);
                    goEff.SetActive(true);
                }
            }
        }

		/// <summary>
		/// Maps a win type to its effect resource name. Any other type returns null, so a caller
		/// must check the result before creating from the pool.
		/// </summary>
		public string GetSpecialTypeEffNameByType(EM_AccountWinType type)
		{
			switch (type)
			{
			case EM_AccountWinType.ThreeOfKind:
				return C_RES_SPECIALTYPE_ThreeOfKind;
			case EM_AccountWinType.Straight:
				return C_RES_SPECIALTYPE_Staight;
			case EM_AccountWinType.Flush:
				return C_RES_SPECIALTYPE_Flush;
			case EM_AccountWinType.FullHouse:
				return C_RES_SPECIALTYPE_FullHouse;
			case EM_AccountWinType.FourOfKind:
				return C_RES_SPECIALTYPE_FourOfKind;
			case EM_AccountWinType.StraightFlush:
				return C_RES_SPECIALTYPE_StraightFlush;
			case EM_AccountWinType.CommonBigWin:
				return C_RES_SPECIALTYPE_Common;
			default:
				return null;
			}
		}

		GameObject CreateSepcialTypeEff(EM_AccountWinType pType, string pRes, Transform tfParent, float delayHideTime = 0)
        {
            GameObject goObj = VELLAVO.Utils.GameObjectPool.CreateChildObj(pRes, tfParent);
            if (null != goObj)
            {
                AutoHideHelper autoHide = goObj.GetComponent<AutoHideHelper>();
                if (null == autoHide)
                {
                    autoHide = goObj.AddComponent<AutoHideHelper>();
                }
                autoHide.InitHideTime(delayHideTime, false);
                return goObj;
            }
            return null;
        }

        /// <summary>
        /// Creates the dealer marker under RootDealer and caches its Animation, which
        /// PlayDealerAnim needs to play or sample. If the parent path is missing, both fields stay
        /// null.
        /// </summary>
        void LoadDealerEffAsset()
        {
            if (null == m_ObjDealerEff)
            {
                Transform parentTf = this.transform.Find(C_PARENT_PLAYER_DEALER);
                if (null != parentTf)
                {
                    this.m_ObjDealerEff = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_DEALER, parentTf);
                }

                if (null != m_ObjDealerEff)
                {
                    m_aniDealerAppear = m_ObjDealerEff.GetComponent<Animation>();
                }
            }
        }

        /// <summary>
        /// Frees any earlier followed effect, so a seat holds at most one. A new one is created
        /// under the shared prop-animation parent at the property panel's world position, or the
        /// origin if the panel is missing. It is mirrored 180 degrees about Y when bLeftPlayAni is
        /// false. It frees itself after C_FOLLOW_BOOM_HIDE_TIME and clears the field.
        /// </summary>
        public void PlayBeenFollowAnim(bool bLeftPlayAni)
        {
            if (null != m_ObjBeenFollowEff)
            {
                VELLAVO.Utils.GameObjectPool.Free(C_FOLLOW_BOOM, m_ObjBeenFollowEff);
                m_ObjBeenFollowEff = null;
            }
                      

            Transform curParent = PropHelper.Instance.GetPropAniParent();
            if (null == curParent)
            {
                Debug.LogError("AKSeatUIPart.LoadBeenFollowEffAsset,GetAniParent failed!");
            }
            m_ObjBeenFollowEff = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_FOLLOW_BOOM, curParent);
            if (null == m_ObjBeenFollowEff)
            {
                Debug.LogError("AKSeatUIPart.LoadBeenFollowEffAsset,goBeenFollowEff failed!");
                return;
            }

            Vector3 pos = Vector3.zero;
            if (null != m_ObjPlayerProperty)
            {
                pos = m_ObjPlayerProperty.transform.position;
            }

            m_ObjBeenFollowEff.transform.position = pos;
            m_ObjBeenFollowEff.transform.localScale = Vector3.one;
            m_ObjBeenFollowEff.transform.localEulerAngles = bLeftPlayAni ? Vector3.zero : new Vector3(0,180,0);

            AutoHideHelper autoHide = m_ObjBeenFollowEff.GetComponent<AutoHideHelper>();
            if (null == autoHide)
            {
                autoHide = m_ObjBeenFollowEff.AddComponent<AutoHideHelper>();
            }

            autoHide.InitFreeTime(C_FOLLOW_BOOM_HIDE_TIME, delegate ()
            {

                if (null != m_ObjBeenFollowEff)
                {
                    VELLAVO.Utils.GameObjectPool.Free(C_FOLLOW_BOOM, this.m_ObjBeenFollowEff);
                    m_ObjBeenFollowEff = null;
                }

            }, false);

            // Deactivated before the final SetActive(true), so an object taken from the pool
            // already active still gets a fresh enable.
            if (m_ObjBeenFollowEff.activeSelf)
            {
                m_ObjBeenFollowEff.SetActive(false);
            }
            VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Table_FollowBoom", 0, true);
            m_ObjBeenFollowEff.SetActive(true);
            // Moved to last sibling so it draws above the other UI under the same parent.
            m_ObjBeenFollowEff.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Arms the effect's hide timer with C_FOLLOWEFF_HIDE_TIME and caches the three count
        /// images that _showFollowTimesImg toggles.
        /// </summary>
        void LoadFollowEffAsset()
        {
            Transform parentTf = this.transform.Find(C_PARENT_FOLLOW_EFF);
            if (null != parentTf)
            {
                this.m_ObjFollowEff = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_FOLLOW_EFF, parentTf);
                if (null != m_ObjFollowEff)
                {
                    this.m_ObjFollowEff.AddComponent<AutoHideHelper>().InitHideTime(C_FOLLOWEFF_HIDE_TIME, false);
                    m_tfFollow1 = m_ObjFollowEff.transform.Find(C_RES_FOLLOW_IMG1);
                    m_tfFollow2 = m_ObjFollowEff.transform.Find(C_RES_FOLLOW_IMG2);
                    m_tfFollow3 = m_ObjFollowEff.transform.Find(C_RES_FOLLOW_IMG3);
                }
            }
        }

        /// <summary>
        /// Hides all three images before enabling one, so only the current count shows. A count
        /// other than 1, 2 or 3 leaves all hidden. If any image is missing, nothing changes.
        /// </summary>
        void _showFollowTimesImg(int times)
        {
            if (null == m_tfFollow1 || null == m_tfFollow2 || null == m_tfFollow3)
            {
                return;
            }

            m_tfFollow1.gameObject.SetActive(false);
            m_tfFollow2.gameObject.SetActive(false);
            m_tfFollow3.gameObject.SetActive(false);

            switch (times)
            {
                case 1:
                    {
                        m_tfFollow1.gameObject.SetActive(true);
                        break;
                    }
                case 2:
                    {
                        m_tfFollow2.gameObject.SetActive(true);
                        break;
                    }
                case 3:
                    {
                        m_tfFollow3.gameObject.SetActive(true);
                        break;
                    }
            }
        }

        /// <summary>
        /// The battle effect gets its hide timer once, at load, using C_BATTLE_HIDE_TIME.
        /// </summary>
        void LoadCompareBattleAsset()
        {
            Transform parentTf = this.transform.Find(C_PARENT_BATTLEOBJ);
            if (null != parentTf)
            {
                m_ObjCompareBattle = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_BATTLE, parentTf);
                if (null != m_ObjCompareBattle)
                {
                    m_ObjCompareBattle.AddComponent<AutoHideHelper>().InitHideTime(C_BATTLE_HIDE_TIME, false);
                }
            }
        }

        /// <summary>
        /// Creates the countdown under RootProperty and sets its sibling order. Then it ensures an
        /// AnimSpeedHelper exists and initialises it with the ChildOnly style. PlayActiveCountDown
        /// depends on that helper.
        /// </summary>
        void LoadCountDownAsset()
        {
            if (null == this.m_ObjCountDown)
            {
                Transform parentTf = this.transform.Find(C_PARENT_PLAYER_CHIP);
                if (null != parentTf)
                {
                    m_ObjCountDown = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_COUNTDOWN, parentTf);

                    if (null != m_ObjCountDown)
                    {
                        // Moved to the front first. With a property panel at index 0 it then goes
                        // to index 1, drawing right after the panel. Without a panel it stays
                        // first.
                        m_ObjCountDown.transform.SetAsFirstSibling();
                        if (null != m_ObjPlayerProperty)
                        {
                            m_ObjCountDown.transform.SetSiblingIndex(m_ObjPlayerProperty.transform.GetSiblingIndex() + 1);
                        }

                        m_ActiveAnimSpeed = m_ObjCountDown.GetComponent<AnimSpeedHelper>();
                        if (null == m_ActiveAnimSpeed)
                        {
                            m_ActiveAnimSpeed = m_ObjCountDown.AddComponent<AnimSpeedHelper>();
                        }
                        if(null != m_ActiveAnimSpeed)
                        {
                            m_ActiveAnimSpeed.Init(AnimSpeedHelper.EM_ComponentStyle.ChildOnly);
                        }
                    }
                }
            }       
        }

        /// <summary>
        /// Creates the Property panel and renames it to the resource name. The literal paths under
        /// Panel/RootProperty/Property used here and in InitView need that name. It then caches the
        /// texts, badges, Animation and rolling-number component inside it. Each missing child
        /// leaves its field null.
        /// </summary>
        void LoadPlayerPropertyAsset()
        {
            if (null == m_ObjPlayerProperty)
            {
                Transform parentTf = this.transform.Find(C_PARENT_PLAYER_CHIP);
                if (null != parentTf)
                {
                    m_ObjPlayerProperty = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_PLAYER_PROPERTY, parentTf);

                    if (null != m_ObjPlayerProperty)
                    {
                        m_ObjPlayerProperty.name = C_RES_PLAYER_PROPERTY;
                        m_AnimCollectCoin = m_ObjPlayerProperty.GetComponent<Animation>();

                        m_RollText = m_ObjPlayerProperty.GetComponentInChildren<UIRollText>();

                        Transform tfBigChip = m_ObjPlayerProperty.transform.Find(C_PATH_CHIP2);
                        if (null != tfBigChip)
                        {
                            m_TextPlayerChipBig = tfBigChip.GetComponent<Text>();
                        }

                        Transform tfBigName = m_ObjPlayerProperty.transform.Find(C_PATH_NAME2);
                        if (null != tfBigName)
                        {
                            m_TextPlayerNameBig = tfBigName.GetComponent<Text>();
                        }

                        Transform tfBigHCardNum = m_ObjPlayerProperty.transform.Find(C_PATH_CARD_NUM2);
                        if (null != tfBigHCardNum)
                        {
                            m_TextPlayerHandCardNumBig = tfBigHCardNum.GetComponent<Text>();
                        }

                        Transform tfWaiting = m_ObjPlayerProperty.transform.Find("Waiting");
                        if (null != tfWaiting)
                        {
                            m_ObjPropertyWatching = tfWaiting.gameObject;
                        }

                        Transform tfBigCard = m_ObjPlayerProperty.transform.Find(C_PATH_PROPERTY_CARD);
                        if (null != tfBigCard)
                        {
                            m_ObjPropertyPoker = tfBigCard.gameObject;

                            // The local seat's card-count icon starts hidden, and ShowPropertyInfo
                            // never turns it on for that seat.
                            if (this.IsSelfPlayerType)
                            {
                                m_ObjPropertyPoker.SetActive(false);
                            }
                        }

                        //技能
                        Transform skillDescTf = this.transform.Find("Panel/RootProperty/Property/Skill_Panel");
                        if (null != skillDescTf)
                        {

                            m_SkillPart = skillDescTf.GetComponent<AKSeatUISkillPart>();
                            if (null == m_SkillPart)
                            {
                                m_SkillPart = skillDescTf.gameObject.AddComponent<AKSeatUISkillPart>();
                            }

                            // Shifts the skill panel to x 116 for seats 0 to 2 and to -116 for the
                            // rest, keeping y and z. The panel must have a RectTransform.
                            RectTransform rt = skillDescTf.gameObject.GetComponent<RectTransform>();
                            Vector3 anchoredPosition3D = rt.anchoredPosition3D;
                            if(m_SeatIndex < 3)
                            {
                                anchoredPosition3D.x = 116f;
                            }
                            else
                            {
                                anchoredPosition3D.x = -116f;
                            }
                            rt.anchoredPosition3D = anchoredPosition3D;

                        }
                    }
                }
            }
        }

        void LoadTrusteeAsset()
        {
            if (null == m_ObjTrusteeEff)
            {
                Transform parentTf = this.transform.Find(C_PARENT_TRUSTEE_EFF);
                if (null != parentTf)
                {
                    m_ObjTrusteeEff = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_TRUSTEE_EFF, parentTf);
                }
            }
        }

        /// <summary>
        /// Seats above 2 get the R variant and the rest L. startFlag true fills the first bubble
        /// under Chat, and false fills the second under Chat2. Nothing is created when the chosen
        /// bubble already exists. Only the second bubble is renamed, because ShowChatAnim frees it
        /// under its name.
        /// </summary>
        void LoadChatAsset(int seatId, bool startFlag)
        {
            string position = seatId > 2 ? "R" : "L";
            string pathName = StringBuilderHelper.GetPathString(C_RES_CHAT_EFF, position);
            m_chatResName = pathName;

            if (startFlag && null == m_ObjChatBonusOne)
            {
                Transform parentTf = this.transform.Find(C_PARENT_CHAT_EFF_ONE);
                if (null != parentTf)
                {
                    m_ObjChatBonusOne = VELLAVO.Utils.GameObjectPool.CreateChildObj(pathName, parentTf);
                }
            }
            else if (!startFlag && null == m_ObjChatBonusTwo)
            {
                Transform parentTf = this.transform.Find(C_PARENT_CHAT_EFF_TWO);
                if (null != parentTf)
                {
                    this.m_ObjChatBonusTwo = VELLAVO.Utils.GameObjectPool.CreateChildObj(pathName, parentTf);
                    if (null != this.m_ObjChatBonusTwo)
                    {
                        this.m_ObjChatBonusTwo.name = pathName;
                    }
                }
            }
        }

        /// <summary>
        /// Same choice of side and parent as LoadChatAsset, for the emoji bubbles. Neither bubble
        /// is renamed, since neither is freed here.
        /// </summary>
        void LoadExpressionAsset(int seatId, bool startFlag)
        {
            string position = seatId > 2 ? "R" : "L";
            string pathName = StringBuilderHelper.GetPathString(C_RES_EMOJI_EFF, position);
            m_emojiResName = pathName;
            if (startFlag && null == m_ObjExpressionBonusOne)
            {
                Transform parentTf = this.transform.Find(C_PARENT_CHAT_EFF_ONE);
                if (null != parentTf)
                {
                    m_ObjExpressionBonusOne = VELLAVO.Utils.GameObjectPool.CreateChildObj(pathName, parentTf);
                }
            }
            else if (!startFlag && null == m_ObjExpressionBonusTwo)
            {
                Transform parentTf = this.transform.Find(C_PARENT_CHAT_EFF_TWO);
                if (null != parentTf)
                {
                    m_ObjExpressionBonusTwo = VELLAVO.Utils.GameObjectPool.CreateChildObj(pathName, parentTf);
                }
            }
        }

        void LoadHandPointAsset()
        {
            if (null == m_ObjHandPoint || null == m_TextHandPoint)
            {
                //特殊处理一下,因为此对象为global behavior的子类,并且移植前已经存放在父容器中,所以无法直接走正常流程进行资源归类
                GameObject parentGo = GameObject.Find(C_PARENT_HANDPOINT);
                // When the scene path is absent, both fields stay null, and RefreshHandPoint and
                // ShowHandPoint then do nothing.
                if (null != parentGo)
                {
                    m_ObjHandPoint = VELLAVO.Utils.GameObjectPool.CreateChildObj(C_RES_HANDPOINT, parentGo.transform);
                    if (null != m_ObjHandPoint)
                    {
                        // Searches inactive children too, so the Text is found while the widget is
                        // hidden.
                        m_TextHandPoint = m_ObjHandPoint.GetComponentInChildren<Text>(true);
                    }
                }
            }
        }

        /// <summary>
        /// Delay helper behind most deferred actions in this class. The coroutines run on this
        /// component, so Reset or deactivating this GameObject stops them.
        /// </summary>
        IEnumerator DelayPlayAction(float pTime, Action pCallBack)
        {
            yield return Yielders.GetWaitForSeconds(pTime);
            pCallBack();
        }

        /// <summary>
        /// Overload that carries one long argument, used for the delayed chip change.
        /// </summary>
        IEnumerator DelayPlayAction(float pTime, Action<long> pCallBack, long Param)
        {
            yield return Yielders.GetWaitForSeconds(pTime);
            pCallBack(Param);
        }

        /// <summary>
        /// Does nothing for screens outside the listed bands. Otherwise it adds the ratio component
        /// once and initialises it with the seat and the ratio label.
        /// </summary>
        void RefreshSpecialRotaio(int seatId)
        {
            if (string.IsNullOrEmpty(this.SpecialResolution()))
            {
                return;
            }
            if (null == this._seatUISpecialRation)
            {
                _seatUISpecialRation = this.gameObject.AddComponent<AKSeatUISpecialRatio>();
            }
            _seatUISpecialRation.Init(seatId, this.SpecialResolution());
        }

        /// <summary>
        /// Classifies width divided by height. 2400x1600 gives 1.5, which is 3To2. 1024x768 gives
        /// about 1.333, above 1.33, which is 4To3. 1280x800 gives 1.6, the inclusive top of the
        /// 8To5 band. 1920x1080 gives about 1.78 and returns an empty string.
        /// </summary>
        string SpecialResolution()
        {
            float ration = UnityEngine.Screen.width * 1f / (UnityEngine.Screen.height * 1f);
            if (ration >= 1.49 && ration < 1.55)
            {
                return "3To2";
            }

            if (ration > 1.33 && ration < 1.49)
            {
                return "4To3";
            }

            if (ration <= 1.6f && ration >= 1.55)
            {
                return "8To5";
            }
            return "";
        }

        #endregion
    }
}
