/*
 * Drives the local player's hand of cards on a Unity UI panel. Pooled card items are spawned under
 * a child panel, sorted with a comparer and renumbered so that each item's hand index equals its
 * list position. A dictionary from point value to positions is rebuilt after every reorder so that
 * a click can select every card of one point. Discard and follow animations play on the items; a
 * coroutine then waits out the animation time, frees the removed items from the highest index down
 * and re-sorts what is left. A three-stage draw animation is returned as a sequenced task. Delayed
 * coroutines show and hide compare-phase effects, whose child objects are looked up on first use,
 * and Init must run first because it fetches the Animation and grid helper the animation methods
 * rely on.
 */
using VELLAVO.ApiModel;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Utils;
using VELLAVO.Manager;

namespace VELLAVO.Views
{

    /// <summary>
    /// CE1-62 自己手牌界面
    /// </summary>
    public class AKUISelfHandcard : MonoBehaviour
    {
        #region const variables

        /// <summary>
        /// Format pattern for the result sprite name: ShowCompareSpecialWinnerAnim puts the enum
        /// member's name into {0}, so a member named X gives "Myself_X".
        /// </summary>
        private const string C_RES_COMPARE_TYPE = "Myself_{0}";

        /// <summary>
        /// Both images receive the same sprite in SetCompareWinImageType; the array built there has
        /// length 2 to match these two paths.
        /// </summary>
        private string[] C_PATH_COMPARE_WIN_TYPE = new string[] { "Winner/Panel/Image_Winner", "Winner/Panel/Image_WinnerGlow" };

        /// <summary>
        /// 手牌Item父路径
        /// </summary>
        private const string C_PARENT_POKER_ITEM = "Panel";
        /// <summary>
        /// 手牌Item名称
        /// </summary>
        private const string C_RES_POKER_ITEM = "PokerUI";
        /// <summary>
        /// 手牌牌项父节点
        /// </summary>
        private const string C_PARENT_DRAW_POKER_ITEM = "DrawPanel/Poker_";
        /// <summary>
        /// 手牌牌项资源
        /// </summary>
        private const string C_RES_DRAW_POKER_ITEM = "DrawPokerUI";
        /// <summary>
        /// 卡牌剩余张数
        /// </summary>
        private const string C_RemainPokerTip = "RemainPoker";


        /// <summary>
        /// 胜利动画的索引
        /// </summary>
        private const string C_RES_WINNER_EFF = "Winner";
        /// <summary>
        /// 胜利动画皇冠
        /// </summary>
        private const string C_RES_CROWN_EFF = "Bigwin_Crow";
        /// <summary>
        /// 特殊胜利动画的资源
        /// </summary>
        private const string C_RES_SPECIAL_WINNER_EFF = "Pfb_MyselfBigwin";
        /// <summary>
        /// RefreshHandPoint writes the same number into the Text at this path and into the one at
        /// the base path below.
        /// </summary>
        private const string C_PATH_POKER_WINNER_POINT = "Point/WinnerPoint";
        private const string C_PATH_POKER_BASE_POINT = "Point/BasePoint";

        /// <summary>
        /// Follow特效路径
        /// </summary>
        private const string C_PATH_FOLLOW_WIN = "Knock2";
        /// <summary>
        /// Knock特效路径
        /// </summary>
        private const string C_PATH_KNOCK_WIN = "Knock";

        /// <summary>
        /// 胜利的节点显示的时长
        /// </summary>
        private const float C_WINNER_HIDE_TIME = 3.5f;

        /// <summary>
        /// Y轴上升高度
        /// </summary>
        private const float C_DRAWANIM_YDISTANCE = 280.0f;
        /// <summary>
        /// 抽到牌之后飘移的动画
        /// </summary>
        private const float C_DURATION_DRAW_ANIM = 0.42f;
        /// <summary>
        /// 比牌动画时长
        /// </summary>
        private const float C_DURATION_COMPARE_ANIM = 0.2f;
        private const float C_DURATION_COMPARE_ANIM_PAUSE = 0.1f;
        /// <summary>
        /// Passed to GridAnimHelper.Init as the number of grid slots.
        /// </summary>
        private const int C_MAX_HANDCARD_NUM = 6;
        /// <summary>
        /// Used as the initial capacity of each per-point index list and of the following list.
        /// </summary>
        private const int C_MAX_SINGLECARD_NUM = 4;
        /// <summary>
        /// Delay handed to each item's discard animation; the item's returned time becomes
        /// m_discardAniTime.
        /// </summary>
        private const float C_Discard_Delay = 0.2f;
        private const float C_Follow_Delay = 0.2f;
        /// <summary>
        /// Serves twice: as the hide time given to the draw item's AutoHideHelper, and as the wait
        /// after draw stage X (less one fixed step).
        /// </summary>
        private const float C_DRAWPOKER_AUTOHIDE_TIME = 0.25f;

        /// <summary>
        /// Horizontal spread per position in the compare animation: the card at position 3 ends 30
        /// units right of where it started and C_YOFFSET_COMPARE units higher.
        /// </summary>
        private const float C_XOFFSET_COMPARE = 10.0f;
        private const float C_YOFFSET_COMPARE = 50.0f;
        /// <summary>
        /// Child object that ShowCompareBaseEff turns on and HideCompareBaseEff turns off.
        /// </summary>
        private const string C_PATH_COMPARE_BASE_EFF = "Base";
        /// <summary>
        /// 比牌点数动画
        /// </summary>
        private const string C_PATH_COMPARE_POINT_ANIM = "Point";
        /// <summary>
        /// 比牌点数动画——胜利
        /// </summary>
        private const string C_ANIM_COMPARE_POINT_WIN = "Pointchange";
        /// <summary>
        /// 比牌点数动画——重置
        /// </summary>
        private const string C_ANIM_COMPARE_POINT_RESET = "Pointrest";
        /// <summary>
        /// 比牌阶段点数显示
        /// </summary>
        private const string C_PATH_COMPARE_POINT = "Point";

        /// <summary>
        /// Child object shown by ShowOperateLoadingAnim and hidden by HideOperateLoading.
        /// </summary>
        private const string C_PATH_LOADING = "loading";

        /// <summary>
        /// The loading object appears only after this delay, so a HideOperateLoading call within
        /// 0.5 s stops the pending coroutine before anything is shown.
        /// </summary>
        private const float C_SHOW_LOADING_DELAY = 0.5f;

        /// <summary>
        /// X轴动画
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_X = "Winner_Knock";
        /// <summary>
        /// Y轴动画
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_Y = "Winner_Knock2";
        /// <summary>
        /// Z轴动画
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_Z = "Winner_Knock3";
        /// <summary>
        /// 重置动画
        /// </summary>
        private const string C_ANIM_NAME_KNOCK_RESET = "Winner_Knock4";

        #endregion

        #region member variables

        /// <summary>
        /// 扑克动画的管理器
        /// </summary>
        private GridAnimHelper m_GridAnimHelper = null;
        /// <summary>
        /// 手牌的动画节点
        /// </summary>
        private Animation m_AnimPoker = null;
        /// <summary>
        /// 抽到的牌的动画节点
        /// </summary>
        private Animation m_AnimDrawPokerItem = null;

        /// <summary>
        /// 抽到的那张牌的缓存
        /// </summary>
        private AKUIPokerItem m_DrawPokerItem = null;

        /// <summary>
        /// Found by path on first use in AddHandCardList; every hand item is created as its child.
        /// </summary>
        private Transform m_ParentPokerItems = null;
        /// <summary>
        /// Kept sorted by m_ComparePoker; after RefreshPokerItemListIndex each item's
        /// v_HandCardIndex equals its position here, and all index lists below point into this
        /// list.
        /// </summary>
        private List<AKUIPokerItem> m_ListPokerItems = new List<AKUIPokerItem>(6);  //已选中的所有扑克牌。
        /// <summary>
        /// Draw animation start: the slot's x with y set to C_DRAWANIM_YDISTANCE; filled by
        /// PlayDrawAnim_x.
        /// </summary>
        private Vector3 m_PosDrawPokerStart = Vector3.zero;
        /// <summary>
        /// Draw animation end: the slot position from the grid helper; stage Y tweens the new card
        /// to it.
        /// </summary>
        private Vector3 m_PosDrawPokerEnd = Vector3.zero;

        /// <summary>
        /// Target scale for every card in the compare gather animation.
        /// </summary>
        private Vector3 m_EndScale = new Vector3(0.8f, 0.8f, 0.8f);

        /// <summary>
        /// Sort order for m_ListPokerItems after every add and after every discard or follow.
        /// </summary>
        private ComparePokerIndex m_ComparePoker = new ComparePokerIndex();
        /// <summary>
        /// Maps a point to the positions holding it; lists are emptied rather than removed on
        /// rebuild, so points no longer in the hand keep an empty list.
        /// </summary>
        private Dictionary<int, List<int>> m_DictPokerPointToIndex = new Dictionary<int, List<int>>(6);
        /// <summary>
        /// Positions of the selected cards; the click path keeps them all on m_SelectedPoint.
        /// </summary>
        private List<int> m_ListSelectedIndex = new List<int>(4);
        private List<int> m_ListDiscardingIndex = new List<int>(4);
        private List<int> m_ListFollowingIndex = new List<int>(4);
        /// <summary>
        /// While this holds any index, OnItemClick ignores clicks on every other position.
        /// </summary>
        private List<int> m_ListCanFollowIndex = new List<int>(4);

        /// <summary>
        /// 0 means nothing is selected; a click on a card whose point differs from this value
        /// replaces the whole selection.
        /// </summary>
        private int m_SelectedPoint = 0;
        /// <summary>
        /// Last card passed through AddHandCardList; RefreshPokerItemListIndex looks for it to set
        /// m_LastAddIndex, and the draw item shows it.
        /// </summary>
        private AKPokerCard m_LastAddCard = null;
        /// <summary>
        /// Position of m_LastAddCard after sorting; the three draw stages all work on this item.
        /// </summary>
        private int m_LastAddIndex = 0;

        /// <summary>
        /// 是否正在播放绘制的
        /// </summary>
        private bool m_IsPlayingDrawAnim = false;
        /// <summary>
        /// While true, OnItemClick returns at once; Reset sets it back to false.
        /// </summary>
        public bool IsComparing { get; set; }
        private System.Action m_OnDrawAnimComplete = null;

        private GameObject m_goRemainPokerTip = null;
        private Text m_textRemainPokerTip = null;


        private GameObject m_OperatePokerLoading = null;

        /// <summary>
        /// Handle of the pending delayed-show coroutine; ShowOperateLoadingAnim sets it to null
        /// when it runs.
        /// </summary>
        private Coroutine _delayShowOperatePokerLoading = null;
        #endregion

        #region member variables  比牌

        private GameObject m_ObjWinnerEff = null;
        private GameObject m_ObjCrownEff = null;
        private GameObject m_ObjSpecialWinnerEff = null;

        private GameObject m_ObjFollowWinEff = null;
        private GameObject m_ObjKnockWinEff = null;
        private Text m_TextBaseHandCardPoint = null;
        private Text m_TextWinnerHandCardPoint = null;
        private Animation m_AnimFollowCompare = null;
        private Animation m_AnimKnockCompare = null;
        private GameObject m_ObjCompareBaseEff = null;
        private Animation m_AnimComparePoint = null;
        private GameObject m_ObjComparePoint = null;
        private Image[] m_ImgCompareWinType = null;

        /// <summary>
        /// Time returned by the last discard or follow animation started; the refresh coroutine
        /// waits this long.
        /// </summary>
        private float m_discardAniTime = 0;

        /// <summary>
        /// Remaining count per point, keyed by the point as a string such as "12"; created on first
        /// update.
        /// </summary>
        private Dictionary<string, int> m_dicSelectCardRemainNum = null;

        #endregion
        /// <summary>
        /// The draw item is created only once; LoadPokerPanelAsset is called on every Init but only
        /// fetches what is still null.
        /// </summary>
        public void Init()
        {

            if (null == m_DrawPokerItem)
            {
                LoadDrawPokerItem();
            }

            LoadPokerPanelAsset();
        }

        public float GetDiscardAniTime()
        {
            return m_discardAniTime;
        }

        /// <summary>
        /// Merges counts into the cache: keys in info overwrite, keys absent from info keep their
        /// old counts, and a null info or null dicInfo changes nothing.
        /// </summary>
        public void UpdateRemainPokerInfo(AKRemainCardNumChangeInfo info)
        {
            if(null == info || null == info.dicInfo)
            {
                return;
            }

            if(null == m_dicSelectCardRemainNum)
            {
                m_dicSelectCardRemainNum = new Dictionary<string, int>();
            }

            foreach(KeyValuePair<string, int> pairInfo in info.dicInfo)
            {
                string pokerPoint = pairInfo.Key;
                int pokerRemain = pairInfo.Value;
                if (m_dicSelectCardRemainNum.ContainsKey(pokerPoint))
                {
                    m_dicSelectCardRemainNum[pokerPoint] = pokerRemain;
                }
                else
                {
                    m_dicSelectCardRemainNum.Add(pokerPoint, pokerRemain);
                }
            }
        }


        /// <summary>
        /// Finds the tip object and its Text once and reuses them; hiding only deactivates the
        /// object.
        /// </summary>
        private void ShowRemainPokerTip(bool bShow, int PokerPoint = 0)
        {
            if (null == m_goRemainPokerTip)
            {
                Transform subTrans = transform.Find(C_RemainPokerTip);
                if (null == subTrans)
                {
                    return;
                }

                m_goRemainPokerTip = subTrans.gameObject;
                if(null == m_textRemainPokerTip)
                {
                    Transform subText = subTrans.Find("Text");
                    if (null == subText)
                    {
                        return;
                    }

                    m_textRemainPokerTip = subText.GetComponent<Text>();
                }
            }

            m_goRemainPokerTip.SetActive(bShow);

            if (bShow)
            {
                // When no count is stored for the point, the object is shown but its text keeps
                // whatever it last held.
                int remainNum = 0;

                if (null == m_dicSelectCardRemainNum)
                {
                    return;
                }

                // Example: point 12 with {"12": 3} cached gives the label "Q" and the count 3 as
                // the two format arguments.
                if (m_dicSelectCardRemainNum.TryGetValue(PokerPoint.ToString(), out remainNum))
                {
                    string pokerPointMark = _getPokerPintStr(PokerPoint);

                    m_textRemainPokerTip.text = System.String.Format(LocalizationManager.Instance().GetLocalizationText("ClickUpCardTip"), pokerPointMark, remainNum);
                }
            }

        }

        /// <summary>
        /// 设置起手牌数据
        /// </summary>
        public void SetDealHandCardList(List<AKPokerCard> pList)
        {
            // Frees the current items first, so the new list replaces the hand rather than adding
            // to it.
            RecyclePokerItem();
            AddHandCardList(pList, true);
        }

        /// <summary>
        /// Replaces the hand; with bDealCardDuration the deal clip is jumped to its last frame,
        /// otherwise each item's x is set to its grid slot while y and z stay as they are.
        /// </summary>
        public void SetSyncHandCardList(List<AKPokerCard> pList, bool bDealCardDuration = false)
        {
            RecyclePokerItem();
            AddHandCardList(pList, true);
            if (bDealCardDuration)
            {
                PlayDealAnim(false);
                return;
            }
            if (m_GridAnimHelper != null)
            {
                // Slot positions are recalculated before any are read, as PlayDrawAnim_x also
                // does.
                m_GridAnimHelper.CalItemPos();
                for (var i = 0; i < m_ListPokerItems.Count; i++)
                {
                    AKUIPokerItem item = m_ListPokerItems[i];
                    if (null == item)
                    {
                        continue;
                    }

                    float xOffsetPos = m_GridAnimHelper.GetXPosWithIndex(i);
                    var tmpV3Pos = item.transform.localPosition;
                    tmpV3Pos.x = xOffsetPos;

                    item.transform.localPosition = tmpV3Pos;
                }
            }
        }

        /// <summary>
        /// 绘制手牌
        /// </summary>
        public void AddHandCardList(List<AKPokerCard> pList, bool pbShow)
        {
            // A null list adds nothing and skips the re-sort and refresh steps below.
            if (pList == null)
            {
                return;
            }

            if (null == m_ParentPokerItems)
            {
                m_ParentPokerItems = transform.Find(C_PARENT_POKER_ITEM);
            }

            if (null == m_ParentPokerItems)
            {
                Debug.LogErrorFormat("path cannot find:{0}", C_PARENT_POKER_ITEM);
                return;
            }

            // Items whose pooled object or AKUIPokerItem component cannot be obtained are skipped,
            // so the hand can end up shorter than pList.
            for (int i = 0; i < pList.Count; i++)
            {
                var goItemUI = GameObjectPool.CreateChildObj(C_RES_POKER_ITEM, m_ParentPokerItems);
                if (null == goItemUI)
                { continue; }
                // Set before the component check, so after the loop this is the last card of
                // pList.
                m_LastAddCard = pList[i];

                var pokerItem = goItemUI.GetComponent<AKUIPokerItem>();
                if (null == pokerItem)
                { continue; }
                pokerItem.Init(m_LastAddCard, OnItemClick);
                // Placeholder; RefreshPokerItemListIndex below assigns the real position.
                pokerItem.v_HandCardIndex = -1;
                m_ListPokerItems.Add(pokerItem);

                goItemUI.SetActive(pbShow);
            }

            if (m_ListPokerItems != null)
            {
                // Sorting must come before the three refresh calls, since each of them reads list
                // positions.
                m_ListPokerItems.Sort(m_ComparePoker);
            }

            // Sibling order and names, then indexes (which also finds m_LastAddIndex), then the
            // point dictionary, all from the sorted order.
            RefreshPokerSibing(true);
            RefreshPokerItemListIndex();
            RefreshPokerPointDictionary();
        }

        /// <summary>
        /// 播放发牌的动画
        /// </summary>
        public void PlayDealAnim(bool bPlayAni = true)
        {
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            if (bPlayAni)
            {
                // Plays the component's default clip from the start.
                m_AnimPoker.Play();
            }
            else
            {
                //调整到动画结束瞬间的状态
                m_AnimPoker.clip.SampleAnimation(this.gameObject, m_AnimPoker.clip.length);
            }
        }

        /// <summary>
        /// Lets the grid helper animate the items toward their current slots; called after a
        /// discard or follow refresh.
        /// </summary>
        public void PlayRefreshAnim()
        {
            if (m_GridAnimHelper != null)
            {
                m_GridAnimHelper.PlayRefreshAnim();
            }
        }

        /// <summary>
        /// 获取手牌的数量
        /// </summary>
        public int GetHandCardNum()
        {
            // Counts list entries, including any null ones.
            if (null != m_ListPokerItems)
            {
                return m_ListPokerItems.Count;
            }
            return 0;
        }

        /// <summary>
        /// 播放丢弃牌的动画
        /// </summary>
        public float PlayDiscardAnim(ref List<Vector3> pListPos)
        {
            // With no discarding indexes nothing is played and the previous m_discardAniTime is
            // returned.
            if (m_ListDiscardingIndex != null && m_ListDiscardingIndex.Count > 0)
            {
                //播放所有牌的动画
                foreach (var index in m_ListDiscardingIndex)
                {
                    // Out-of-range indexes still add Vector3.zero, so pListPos always gains one
                    // entry per discarding index, in list order.
                    Vector3 posEnd = Vector3.zero;
                    if (index >= 0 && index < m_ListPokerItems.Count)
                    {
                        // Each item overwrites the time, so the value kept is the one returned by
                        // the last item.
                        m_discardAniTime = m_ListPokerItems[index].PlayDiscardAnim(C_Discard_Delay, ref posEnd);
                    }
                    pListPos.Add(posEnd);
                }

                //等待动画播放完毕之后，再刷新界面
                StartCoroutine(_delayRefreshHandCardAfterDiscard(() =>
                {
                    if (m_ListDiscardingIndex != null)
                    {
                        // Removing from the highest index down keeps the lower indexes valid: for
                        // [1, 4], position 4 goes first, then 1; removing 1 first would move the
                        // card at 4 to position 3.
                        m_ListDiscardingIndex.Sort();
                        for (var i = m_ListDiscardingIndex.Count - 1; i >= 0; i--)
                        {
                            var index = m_ListDiscardingIndex[i];

                            // Freed before RemoveAt because RemoveItemByIndex reads the item from
                            // the list.
                            RemoveItemByIndex(index);
                            m_ListPokerItems.RemoveAt(index);
                        }
                    }
                }));
            }
            return m_discardAniTime;
        }

        /// <summary>
        /// The wait length is read when the coroutine starts; then the caller's removal runs, and
        /// the remaining cards are re-sorted, renumbered, re-mapped and moved.
        /// </summary>
        private IEnumerator _delayRefreshHandCardAfterDiscard(System.Action callback)
        {
            yield return Yielders.GetWaitForSeconds(m_discardAniTime);


            if (callback != null)
            {
                callback();
            }

            //对剩余的“未出牌”，重新排序。
            m_ListPokerItems.Sort(m_ComparePoker);
            RefreshPokerItemListIndex();
            RefreshPokerPointDictionary();
            RefreshPokerSibing(true);
            PlayRefreshAnim();
        }


        /// <summary>
        /// Same flow as PlayDiscardAnim without end positions; it shares m_discardAniTime and the
        /// refresh coroutine.
        /// </summary>
        public void PlayFollowAnim()
        {
            if (m_ListFollowingIndex != null && m_ListFollowingIndex.Count > 0)
            {
                //播放所有牌的动画
                foreach (var index in m_ListFollowingIndex)
                {
                    if (index >= 0 && index < m_ListPokerItems.Count)
                    {
                        m_discardAniTime = m_ListPokerItems[index].PlayFollowAnim(C_Follow_Delay);
                    }
                }

                //等待动画播放完毕之后，再刷新界面
                StartCoroutine(_delayRefreshHandCardAfterDiscard(() =>
                {
                    if (m_ListFollowingIndex != null)
                    {
                        // Sorted and removed from the top for the same reason as in the discard
                        // callback.
                        m_ListFollowingIndex.Sort();
                        for (var i = m_ListFollowingIndex.Count - 1; i >= 0; i--)
                        {
                            var index = m_ListFollowingIndex[i];

                            RemoveItemByIndex(index);
                            m_ListPokerItems.RemoveAt(index);
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Returns the live list, so the caller sees later Set and Clear calls on it.
        /// </summary>
        public List<int> GetDiscardPokerIndexList()
        {
            if (m_ListDiscardingIndex != null)
            {
                return m_ListDiscardingIndex;
            }
            return null;
        }

        /// <summary>
        /// Returns the live list, as GetDiscardPokerIndexList does.
        /// </summary>
        public List<int> GetFollowPokerIndexList()
        {
            if (m_ListFollowingIndex != null)
            {
                return m_ListFollowingIndex;
            }
            return null;
        }

        /// <summary>
        /// 设置当前正在跟注的扑克Index
        /// </summary>
        public void SetFollowingPokerList(List<AKPokerCard> pList)
        {
            // Each card is matched by point and color to the first item that has both, and that
            // item's v_HandCardIndex is recorded; cards with no match add nothing.
            if (pList == null)
            {
                return;
            }

            if (null == m_ListFollowingIndex)
            {
                new List<int>(C_MAX_SINGLECARD_NUM);
            }
            else
            {
                m_ListFollowingIndex.Clear();
            }

            if (null != m_ListPokerItems)
            {
                for (var i = 0; i < pList.Count; i++)
                {

                    AKPokerCard card = pList[i];
                    if (null == card)
                    {
                        continue;
                    }

                    for (var j = 0; j < m_ListPokerItems.Count; j++)
                    {
                        AKUIPokerItem item = m_ListPokerItems[j];
                        if (null == item)
                        {
                            continue;
                        }

                        if (card._point == item.v_PokerPoint && card._color == item.v_PokerColor)
                        {
                            // v_HandCardIndex matches the item's list position only after a
                            // refresh, which AddHandCardList and the discard refresh both perform.
                            m_ListFollowingIndex.Add(item.v_HandCardIndex);
                            item.v_IsFollowing = false;
                            break;
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 设置当前正在丢弃牌的Index
        /// </summary>
        public void SetDiscardingPokerList(List<AKPokerCard> pList)
        {
            // Rebuilds the discard set from pList the same way the following set is built, then
            // deselects visually any selected card not in it.
            if (null == m_ListDiscardingIndex)
            {
                return;
            }


            // Cleared even when pList is null, which leaves nothing marked for discard.
            m_ListDiscardingIndex.Clear();
            if (pList != null && m_ListPokerItems != null && m_ListPokerItems.Count > 0)
            {
                for (var i = 0; i < pList.Count; i++)
                {
                    AKPokerCard card = pList[i];
                    if (null == card)
                    {
                        continue;
                    }

                    for (var j = 0; j < m_ListPokerItems.Count; j++)
                    {
                        AKUIPokerItem item = m_ListPokerItems[j];
                        if (null == item)
                        {
                            continue;
                        }

                        if (card._point == item.v_PokerPoint && card._color == item.v_PokerColor)
                        {
                            m_ListDiscardingIndex.Add(item.v_HandCardIndex);
                            break;
                        }
                    }
                }
            }

            if (m_ListSelectedIndex != null)
            {
                //对于不是操作中的牌，则取消已选中状态。 针对“ok”的情况。
                for (int i = 0; i < m_ListSelectedIndex.Count; i++)
                {
                    // Only the animation is reverted here; m_ListSelectedIndex keeps these
                    // indexes.
                    var index = m_ListSelectedIndex[i];
                    if (!m_ListDiscardingIndex.Contains(index))
                    {
                        var pokerItem = m_ListPokerItems[index];
                        if (pokerItem != null)
                        {
                            pokerItem.PlayDisSelectedAnim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置玩家可出牌的牌列表
        /// </summary>
        public void SetCanDiscardPokerList(List<AKPokerCard> pList)
        {
            // Clears the selection, then adds every item matching a card in pList without playing
            // the select animation; PlaySelectedAnim shows them later.
            if (pList == null)
            {
                return;
            }

            DisSelectAllCards();

            for (var i = 0; i < pList.Count; i++)
            {
                AKPokerCard card = pList[i];
                if (null == card)
                {
                    continue;
                }

                for (var j = 0; j < m_ListPokerItems.Count; j++)
                {
                    AKUIPokerItem item = m_ListPokerItems[j];
                    if (null == item)
                    {
                        continue;
                    }

                    // There is no break, so every item with this point and color is added;
                    // m_SelectedPoint ends as the point of the last match.
                    if (card._color == item.v_PokerColor && card._point == item.v_PokerPoint)
                    {
                        if (null != m_ListSelectedIndex)
                        {
                            m_ListSelectedIndex.Add(item.v_HandCardIndex);
                        }
                        m_SelectedPoint = item.v_PokerPoint;
                    }
                }
            }
        }

        /// <summary>
        /// 设置玩家可跟注的牌列表
        /// </summary>
        public void SetCanFollowPokerList(List<AKPokerCard> pList)
        {
            // Only the allowed list is cleared; matches are added to whatever selection already
            // exists.
            m_ListCanFollowIndex.Clear();
            for (var i = 0; i < pList.Count; i++)
            {
                AKPokerCard card = pList[i];
                if (null == card)
                {
                    continue;
                }

                for (var j = 0; j < m_ListPokerItems.Count; j++)
                {
                    var item = m_ListPokerItems[j];
                    if (null == item)
                    {
                        continue;
                    }

                    if (card._color == item.v_PokerColor && card._point == item.v_PokerPoint)
                    {
                        // Each match becomes clickable under the follow restriction, joins the
                        // selection and is raised with the select animation.
                        m_ListCanFollowIndex.Add(item.v_HandCardIndex);

                        m_ListSelectedIndex.Add(item.v_HandCardIndex);
                        m_SelectedPoint = item.v_PokerPoint;
                        item.PlaySelectedAnim();
                    }
                }
            }

            // Shows the remaining-count tip for the first selected card's point.
            _checkClickCardRemainNum();
        }

        /// <summary>
        /// 返回当前玩家选中的牌列表
        /// </summary>
        public List<AKPokerCard> GetSelectedPokerList()
        {
            // Maps each selected position to its item's card, in selection order.
            List<AKPokerCard> listCard = new List<AKPokerCard>(m_ListSelectedIndex.Count);
            if (m_ListSelectedIndex != null)
            {
                for (var i = 0; i < m_ListSelectedIndex.Count; i++)
                {
                    int idx = m_ListSelectedIndex[i];
                    listCard.Add(m_ListPokerItems[idx].v_Poker);
                }
            }
            return listCard;
        }

        /// <summary>
        /// 播放Select动画
        /// </summary>
        public void PlaySelectedAnim()
        {
            // Animates every selected position below the hand size; used as draw stage Z.
            for (int i = 0; i < m_ListSelectedIndex.Count; i++)
            {
                int idx = m_ListSelectedIndex[i];
                if (idx < m_ListPokerItems.Count)
                {
                    m_ListPokerItems[idx].PlaySelectedAnim();
                }
            }
            _checkClickCardRemainNum();
        }

        /// <summary>
        /// 清除可跟注的数据
        /// </summary>
        public void ClearCanFollowPokerList()
        {
            if (m_ListCanFollowIndex == null)
            {
                return;
            }
            m_ListCanFollowIndex.Clear();
        }

        public void ResetDiscardFollowList()
        {
            DisSelectAllCards();
        }

        /// <summary>
        /// 回收扑克
        /// </summary>
        public void RecyclePokerItem()
        {
            // Returns every non-null item to the pool under the card key, then empties the list
            // and the grid helper; the selection and discard lists are left as they are.
            if (m_ListPokerItems == null)
            {
                return;
            }
            for (var i = 0; i < m_ListPokerItems.Count; i++)
            {
                var item = m_ListPokerItems[i];
                if (null == item)
                {
                    continue;
                }
                GameObjectPool.Free(C_RES_POKER_ITEM, item.gameObject);
            }
            if (m_ListPokerItems != null)
            {
                m_ListPokerItems.Clear();
            }

            if (null != m_GridAnimHelper)
            {
                m_GridAnimHelper.Clear();
            }
        }

        /// <summary>
        /// 刷新自己手牌的点数
        /// </summary>
        public void RefreshHandPoint(int pPoint)
        {
            // Both Text components are found on first use and get the same number.
            if (m_TextWinnerHandCardPoint == null)
            {
                var tran = transform.Find(C_PATH_POKER_WINNER_POINT);
                if (tran != null)
                {
                    m_TextWinnerHandCardPoint = tran.GetComponent<Text>();
                }
            }

            if (m_TextWinnerHandCardPoint != null)
            {
                m_TextWinnerHandCardPoint.text = pPoint.ToString();
            }
            if (m_TextBaseHandCardPoint == null)
            {
                var tran = transform.Find(C_PATH_POKER_BASE_POINT);
                if (tran != null)
                {
                    m_TextBaseHandCardPoint = tran.GetComponent<Text>();
                }
            }
            if (m_TextBaseHandCardPoint != null)
            {
                m_TextBaseHandCardPoint.text = pPoint.ToString();
            }
        }

        /// <summary>
        /// A second call restarts the delay: calls at 0 s and 0.3 s show the loading object at 0.8
        /// s.
        /// </summary>
        public void ShowOperateLoading()
        {
            if (m_OperatePokerLoading == null)
            {
                var subTrans = transform.Find(C_PATH_LOADING);
                if (subTrans != null)
                {
                    m_OperatePokerLoading = subTrans.gameObject;
                }
            }
            if (m_OperatePokerLoading != null)
            {
                if (_delayShowOperatePokerLoading != null)
                {
                    StopCoroutine(_delayShowOperatePokerLoading);
                }

                _delayShowOperatePokerLoading = StartCoroutine(DelayPlayAction(C_SHOW_LOADING_DELAY, ShowOperateLoadingAnim));
            }
        }

        /// <summary>
        /// Stops any pending show and hides the object; nothing happens if it was never found.
        /// </summary>
        public void HideOperateLoading()
        {
            if (null != m_OperatePokerLoading)
            {
                if (_delayShowOperatePokerLoading != null)
                {
                    StopCoroutine(_delayShowOperatePokerLoading);
                }

                m_OperatePokerLoading.SetActive(false);
            }
        }

        /// <summary>
        /// Puts the view back to its idle state: the deal clip's last frame, no compare flag or
        /// tip, no cards, no selection or follow restriction, and every effect hidden.
        /// </summary>
        public void Reset()
        {
            if (m_AnimPoker != null)
            {
                //调整到动画结束瞬间的状态
                m_AnimPoker.clip.SampleAnimation(this.gameObject, m_AnimPoker.clip.length);
            }

            IsComparing = false;
            ShowRemainPokerTip(false);

            RecyclePokerItem();
            ResetDiscardFollowList();
            ClearCanFollowPokerList();
            HideCompareBaseEff();
            HideCompareBasePoint();
            HideCompareWinnerAnim();
            HideCompareCrownAnim();
            HideChipFlyingAnim();
            HideKnockWinAnim();
            HideFollowWinAnim();
            HideOperateLoading();
            // Runs last, so pending delayed shows, hides and discard refreshes started earlier are
            // cancelled as well.
            StopAllCoroutines();
        }

        /// <summary>
        /// 播放抽牌的动画
        /// </summary>
        public CoroutineSynTask PlayDrawAnim()
        {
            // Blocks card clicks until stage Z clears it.
            m_IsPlayingDrawAnim = true;

            //假组串行异步任务
            MultiSequenceSyncTask mutilSeqMgr = MultiSequenceSyncTask.Create();

            CoroutineCustomTask stageX = CoroutineCustomTask.Create();
            CoroutineCustomTask stageY = CoroutineCustomTask.Create();
            CoroutineCustomTask stageZ = CoroutineCustomTask.Create();

            // Stage X's return value is the wait before stage Y: with a fixed step of 0.02 s, 0.25
            // - 0.02 = 0.23 s.
            stageX.SetTargetCallback((param) =>
            {
                PlayDrawAnim_x();

                //补偿一帧时间，防止在动画播放末尾异步任务就执行
                return C_DRAWPOKER_AUTOHIDE_TIME - Time.fixedDeltaTime;
            });

            // Stage Y works on the item at m_LastAddIndex and returns the grid animation's length
            // as its wait.
            stageY.SetTargetCallback((param) =>
            {
                //标准情况下返回值为动画时长
                return PlayDrawAnim_y(m_ListPokerItems[m_LastAddIndex].gameObject, m_PosDrawPokerEnd);
            });

            // Stage Z selects cards and returns 0, so nothing waits after it.
            stageZ.SetTargetCallback((param) =>
            {
                PlayDrawAnim_z();
                return 0.0f;
            });

            // Stages are appended in X, Y, Z order on the task returned to the caller.
            mutilSeqMgr.Append(stageX).Append(stageY).Append(stageZ);
            return mutilSeqMgr;
        }

        /// <summary>
        /// 播放抽牌动画，第一阶段
        /// </summary>
        private void PlayDrawAnim_x()
        {
            // Puts the real item at the start point, lays the draw item over it at the same world
            // position and starts the draw clip from frame 0.
            int pLastIndex = m_LastAddIndex;

            // An index past the hand end logs and does nothing, leaving the draw item hidden.
            if (m_LastAddIndex >= m_ListPokerItems.Count)
            {
                Debug.LogErrorFormat("Index is out of range:{0} ", pLastIndex);
                return;
            }

            if (null == m_GridAnimHelper)
            {
                return;
            }

            if (m_DrawPokerItem != null)
            {
                m_DrawPokerItem.Init(m_LastAddCard);

                //播放Draw动画
                var destLocalPos = m_ListPokerItems[pLastIndex].transform.localPosition;

                m_GridAnimHelper.CalItemPos();

                // Example: slot x of -120 and local y of 0 give an end of (-120, 0) and a start of
                // (-120, 280).
                destLocalPos.x = m_GridAnimHelper.GetXPosWithIndex(pLastIndex);
                m_PosDrawPokerEnd = destLocalPos;
                destLocalPos.y = C_DRAWANIM_YDISTANCE;
                m_PosDrawPokerStart = destLocalPos;

                //绘制起始点到手牌组原点的初始偏移
                m_ListPokerItems[pLastIndex].transform.localPosition = m_PosDrawPokerStart;

                m_DrawPokerItem.transform.position = m_ListPokerItems[pLastIndex].transform.position;
                m_DrawPokerItem.gameObject.SetActive(true);

                // Enabling, sampling at time 0 and disabling again applies the first frame at
                // once, so the item does not show a stale pose before Play.
                m_AnimDrawPokerItem["DrawPoker"].time = 0.0f;
                m_AnimDrawPokerItem["DrawPoker"].enabled = true;

                m_AnimDrawPokerItem.Sample();

                m_AnimDrawPokerItem["DrawPoker"].enabled = false;
                m_AnimDrawPokerItem.Play();
            }
        }

        /// <summary>
        /// 播放抽牌动画，第二阶段
        /// </summary>
        private float PlayDrawAnim_y(GameObject gb, Vector3 pTargetPos)
        {
            // Starts the grid animation, shows the new card and tweens it from the start to the
            // end point over 0.42 s; the returned wait is the grid time, not the tween time.
            if (null != gb)
            {
                float fAniTime = m_GridAnimHelper.PlayGridAnim();

                gb.SetActive(true);
                gb.transform.DOLocalMove(pTargetPos, C_DURATION_DRAW_ANIM);

                return fAniTime;
            }

            return 0.0f;
        }

        /// <summary>
        /// 播放抽牌动画，第三阶段
        /// </summary>
        private void PlayDrawAnim_z()
        {
            // Raises the selected cards, then allows clicks again.
            PlaySelectedAnim();

            m_IsPlayingDrawAnim = false;
        }

        #region ShowCompareEff

        /// <summary>
        /// 显示比牌动画
        /// </summary>
        public void ShowComparePokerAnim(float pWaitShowTime)
        {
            // The card gather animation and the base effect start after the same delay.
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowComparePokerAnim));

            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareBaseEff));
        }

        /// <summary>
        /// 显示比牌动画基础点数
        /// </summary>
        public void ShowCompareBasePokerPoint(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareBasePoint));
        }

        /// <summary>
        /// 显示比牌动画胜利点数
        /// </summary>
        public void ShowCompareWinnerPokerPointAnim(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerPoint));
        }

        /// <summary>
        /// 胜利动画
        /// </summary>
        public void ShowCompareWinnerAnim(float pWaitShowTime, float pExistTime)
        {
            // The result image is set at once while the effect shows after the delay; pExistTime
            // is not read here.
            StartCoroutine(DelayPlayAction(pWaitShowTime, HideCompareBaseEff));

            SetCompareWinImageType(EM_AccountWinType.Winner.ToString());
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerAnim));
        }

        /// <summary>
        /// 打平动画
        /// </summary>
        public void ShowCompareDrawerAnim(float pWaitShowTime, float pExistTime)
        {
            // Uses the same effect object as a win, with the tied image.
            StartCoroutine(DelayPlayAction(pWaitShowTime, HideCompareBaseEff));

            SetCompareWinImageType(EM_AccountWinType.Tied.ToString());
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerAnim));
        }

        /// <summary>
        /// 特殊胜利动画
        /// </summary>
        public void ShowCompareSpecialWinnerAnim(int pGroupType, float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, HideCompareBaseEff));

            // The int is cast to EM_AccountWinType and its name goes into C_RES_COMPARE_TYPE; the
            // crown is shown together with the winner effect.
            EM_AccountWinType euGroupType = (EM_AccountWinType)pGroupType;
            string buffCompareTypeName = string.Format(C_RES_COMPARE_TYPE, euGroupType.ToString());

            SetCompareWinImageType(buffCompareTypeName);
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareWinnerAnim));
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowCompareCrownAnim));
        }

        /// <summary>
        /// 播放大赢家的动画
        /// </summary>
        public void PlaySpecialTypeChipFlyingAnim(float pWaitShowTime, float pExistTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowChipFlyingAnim));

            // The hide time is counted from the call: a wait of 1 s and an exist time of 2 s hide
            // it at 3 s.
            float fSumTime = pWaitShowTime + pExistTime;
            StartCoroutine(DelayPlayAction(fSumTime, HideChipFlyingAnim));
        }

        /// <summary>
        /// Phase X has to run before Y and Z, because X is where the effect object and its
        /// Animation are looked up.
        /// </summary>
        public void PlayFollowWinnerAnimX(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowFollowWinAnim_X));
        }

        public void PlayFollowWinnerAnimY(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowFollowWinAnim_Y));
        }

        public void PlayFollowWinnerAnimZ(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowFollowWinAnim_Z));
        }

        /// <summary>
        /// Same three-phase order as the follow effect, on the knock object.
        /// </summary>
        public void PlayKnockWinnerAnimX(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowKnockWinAnim_X));
        }

        public void PlayKnockWinnerAnimY(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowKnockWinAnim_Y));
        }

        public void PlayKnockWinnerAnimZ(float pWaitShowTime)
        {
            StartCoroutine(DelayPlayAction(pWaitShowTime, ShowKnockWinAnim_Z));
        }


        /// <summary>
        /// Every compare effect is hidden after one shared delay; the chip flying object is not
        /// part of this set.
        /// </summary>
        public void HideAllComparePokerEff(float pDelayTime)
        {
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareBaseEff));
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareBasePoint));
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareWinnerAnim));
            StartCoroutine(DelayPlayAction(pDelayTime, HideCompareCrownAnim));
            StartCoroutine(DelayPlayAction(pDelayTime, HideKnockWinAnim));
            StartCoroutine(DelayPlayAction(pDelayTime, HideFollowWinAnim));
        }

        /// <summary>
        /// 隔多少时间后，回收牌
        /// </summary>
        public void DelayRecyclePoker(float pDelayTime)
        {
            // Frees every card after the delay, as RecyclePokerItem does.
            StartCoroutine(DelayPlayAction(pDelayTime, RecyclePoker));
        }

        /// <summary>
        /// 延迟播放渐隐式消失动画
        /// </summary>
        public void DelayPlayAlphaDisappear(float pDelayTime)
        {
            // Plays the "ClearCard" clip on the hand's Animation after the delay.
            StartCoroutine(DelayPlayAction(pDelayTime, () =>
            {
                if (m_AnimPoker != null)
                {
                    m_AnimPoker.Play("ClearCard");
                }
            }));
        }
        #endregion


        /// <summary>
        /// 刷新手牌的下标索引，用于区分牌。扑素指向它。
        /// </summary>
        private void RefreshPokerItemListIndex()
        {
            // Sets each item's index to its position; m_LastAddIndex becomes the last position
            // whose point and color equal m_LastAddCard and keeps its old value when none match.
            for (var i = 0; i < m_ListPokerItems.Count; i++)
            {
                var item = m_ListPokerItems[i];
                if (null == item)
                {
                    continue;
                }

                if (item.v_PokerColor == m_LastAddCard._color &&
                    item.v_PokerPoint == m_LastAddCard._point)
                {
                    m_LastAddIndex = i;
                }
                item.v_HandCardIndex = i;
            }
        }

        /// <summary>
        /// 刷新点数字段
        /// </summary>
        private void RefreshPokerPointDictionary()
        {
            //清空字段，但不清空List
            foreach (var item in m_DictPokerPointToIndex.Values)
            {
                // Emptying the lists instead of the dictionary lets the List objects be reused.
                if (item != null)
                {
                    item.Clear();
                }
            }

            //零散过后，重装支柱
            for (int i = 0; i < m_ListPokerItems.Count; i++)
            {
                // Example: sorted points 3, 3, 7 give {3: [0, 1], 7: [2]}.
                var pokerItem = m_ListPokerItems[i];
                if (null == pokerItem)
                {
                    continue;
                }

                var curPokerPoint = pokerItem.v_PokerPoint;
                List<int> dictList = null;
                if (m_DictPokerPointToIndex.TryGetValue(curPokerPoint, out dictList))
                {
                    dictList.Add(i);
                }
                else
                {
                    dictList = new List<int>(C_MAX_SINGLECARD_NUM);
                    dictList.Add(i);
                    m_DictPokerPointToIndex[curPokerPoint] = dictList;
                }
            }
        }

        /// <summary>
        /// Moving each item to the last sibling in list order makes the hierarchy follow the sorted
        /// order, so later cards draw over earlier ones; names become their positions.
        /// </summary>
        private void RefreshPokerSibing(bool pNeedSetName = false)
        {
            for (int i = 0; i < m_ListPokerItems.Count; i++)
            {
                var item = m_ListPokerItems[i];
                if (null == item)
                {
                    continue;
                }

                if (pNeedSetName)
                {
                    item.gameObject.name = i.ToString();
                }
                item.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        private void LoadPokerPanelAsset()
        {
            // The Animation sits on this object and the grid helper on a child; each is fetched
            // only while still null.
            if (null == m_AnimPoker)
            {
                m_AnimPoker = transform.GetComponent<Animation>();
            }

            if (null == m_GridAnimHelper)
            {
                m_GridAnimHelper = transform.GetComponentInChildren<GridAnimHelper>();
                if (null != m_GridAnimHelper)
                {
                    m_GridAnimHelper.Init(C_MAX_HANDCARD_NUM);
                }
                else
                {
                    Debug.LogError("GridAnimHelper is null");
                }
            }
        }

        /// <summary>
        /// 加载额外的抽牌动画的扑素
        /// </summary>
        private void LoadDrawPokerItem()
        {
            // The draw item is created as a child of this transform, not of the panel, and is
            // given a hide time equal to the stage X wait.
            if (transform.Find(C_PARENT_POKER_ITEM) != null)
            {
                var goItemUI = GameObjectPool.CreateChildObj(C_RES_DRAW_POKER_ITEM, transform);
                if (null != goItemUI)
                {
                    m_DrawPokerItem = goItemUI.GetComponent<AKUIPokerItem>();
                    m_AnimDrawPokerItem = goItemUI.GetComponent<Animation>();
                    goItemUI.AddComponent<AutoHideHelper>().InitHideTime(C_DRAWPOKER_AUTOHIDE_TIME);
                }
                else
                {
                    Debug.LogErrorFormat("Res is null:{0}", C_RES_DRAW_POKER_ITEM);
                }
            }
            else
            {
                Debug.LogErrorFormat("Path is null:{0}", C_PARENT_DRAW_POKER_ITEM);
            }
        }

        /// <summary>
        /// 依据索引回收打牌
        /// </summary>
        private void RemoveItemByIndex(int pIndex)
        {
            // Returns only the object to the pool; removing the entry from the list is left to the
            // caller.
            if (m_ListPokerItems.Count > pIndex)
            {
                GameObjectPool.Free(C_RES_POKER_ITEM, m_ListPokerItems[pIndex].gameObject);
            }
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        private void OnItemClick(int pIndex)
        {
            //比牌中不能出牌
            if (IsComparing)
            {
                return;
            }

            //正在操作抽牌动画的时候，要禁止手牌的点击操作，因为新抽的牌未必出现在手牌中（手牌可能未加入新抽牌）
            if (m_IsPlayingDrawAnim)
            {
                return;
            }


            // Clicks are checked against the comparing flag, the draw flag, the range and the
            // follow restriction before the selection changes.
            if (pIndex < 0 || pIndex >= m_ListPokerItems.Count)
            {
                Debug.LogErrorFormat("Index is out of range,index is :{0},count is:{1}", pIndex, m_ListPokerItems.Count);
                return;
            }

            //指定Follow
            if (m_ListCanFollowIndex.Count > 0 && !m_ListCanFollowIndex.Contains(pIndex))
            {
                return;
            }

            var pokerItem = m_ListPokerItems[pIndex];
            if (null == pokerItem || null == m_ListSelectedIndex)
            {
                return;
            }

            // Clicking a card of the selected point toggles that card alone; clicking another
            // point replaces the selection with every card of that point. Example: point 5
            // selected at [2, 3], click a 9 at 4 with {9: [4, 5]}: 2 and 3 are lowered, 4 and 5
            // raised, point becomes 9.
            int point = pokerItem.v_PokerPoint;
            if (point == m_SelectedPoint)
            {
                if (pokerItem.v_HasSelected)
                {
                    pokerItem.PlayDisSelectedAnim();
                    m_ListSelectedIndex.Remove(pIndex);
                }
                else
                {
                    pokerItem.PlaySelectedAnim();
                    m_ListSelectedIndex.Add(pIndex);
                }

                if (m_ListSelectedIndex.Count == 0)
                {
                    // Back to 0 so the next click goes to the replace branch.
                    m_SelectedPoint = 0;
                }
            }
            else
            {
                for (int i = 0; i < m_ListSelectedIndex.Count; i++)
                {
                    int idx = m_ListSelectedIndex[i];
                    if (idx < m_ListPokerItems.Count)
                    {
                        m_ListPokerItems[idx].PlayDisSelectedAnim();
                    }
                }
                m_ListSelectedIndex.Clear();

                List<int> curPointPokerList = null;
                if (!m_DictPokerPointToIndex.TryGetValue(point, out curPointPokerList))
                {
                    // A point absent from the dictionary leaves the selection empty, since it was
                    // cleared above.
                    Debug.LogErrorFormat("Not found：{0}", point);
                    return;
                }

                for (int i = 0; i < curPointPokerList.Count; i++)
                {
                    int idx = curPointPokerList[i];
                    if (idx < m_ListPokerItems.Count)
                    {
                        m_ListPokerItems[idx].PlaySelectedAnim();
                    }
                    m_ListSelectedIndex.Add(idx);
                }
                m_SelectedPoint = point;
            }

            // The tip follows the selection after either branch.
            _checkClickCardRemainNum();
        }

        /// <summary>
        /// The tip uses the first selected card's point; an empty selection or an invalid first
        /// index hides it.
        /// </summary>
        private void _checkClickCardRemainNum()
        {
            if (null == m_ListSelectedIndex || null == m_ListPokerItems)
            {
                return;
            }

            if(m_ListSelectedIndex.Count == 0)
            {
                ShowRemainPokerTip(false);
                return;
            }

            int index = m_ListSelectedIndex[0];
            if (index < m_ListPokerItems.Count && index >= 0 && null != m_ListPokerItems[index])
            {
                ShowRemainPokerTip(true, m_ListPokerItems[index].v_PokerPoint);
            }
            else
            {
                ShowRemainPokerTip(false);
            }
        }

        /// <summary>
        /// Maps 1 to "A", 2 to 10 to digits, 11 to 13 to "J", "Q", "K", and anything else to an
        /// empty string.
        /// </summary>
        private string _getPokerPintStr(int point)
        {
            if (point < 1 || point > 13)
            {
                return "";
            }

            if (point > 1 && point <= 10)
            {
                return point.ToString();
            }

            switch (point)
            {
                case 1:
                    return "A";
                case 11:
                    return "J";
                case 12:
                    return "Q";
                case 13:
                    return "K";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Items flagged v_IsFollowing keep their raised pose, but every index is still removed
        /// from the selection and the point is reset to 0.
        /// </summary>
        private void DisSelectAllCards()
        {
            if (m_ListSelectedIndex.Count > 0)
            {
                for (var i = 0; i < m_ListPokerItems.Count; i++)
                {
                    var pokerItem = m_ListPokerItems[i];
                    if (null == pokerItem)
                    {
                        continue;
                    }
                    if (pokerItem.v_HasSelected && !pokerItem.v_IsFollowing)
                    {
                        pokerItem.PlayDisSelectedAnim();
                    }
                }
            }
            if (null != m_ListSelectedIndex)
            {
                m_ListSelectedIndex.Clear();
            }
            m_SelectedPoint = 0;
            _checkClickCardRemainNum();
        }



        /// <summary>
        /// 延迟播放
        /// </summary>
        IEnumerator DelayPlayAction(float pTime, System.Action pCallBack)
        {
            // Waits using the cached yield object for the given seconds, then runs the callback.
            yield return Yielders.GetWaitForSeconds(pTime);
            pCallBack();
        }

        /// <summary>
        /// 播放随后上升动画
        /// </summary>
        void ShowFollowWinAnim_X()
        {
            // Finds the effect once, shows it, samples the reset clip at time 0 to clear any
            // earlier pose, then plays phase X.
            if (m_ObjFollowWinEff == null)
            {
                var subTrans = transform.Find(C_PATH_FOLLOW_WIN);
                if (subTrans != null)
                {
                    m_ObjFollowWinEff = subTrans.gameObject;
                    m_AnimFollowCompare = subTrans.GetComponent<Animation>();
                }
            }

            if (m_ObjFollowWinEff != null)
            {
                m_ObjFollowWinEff.SetActive(true);
            }

            if (m_AnimFollowCompare != null)
            {
                m_AnimFollowCompare[C_ANIM_NAME_KNOCK_RESET].time = 0;
                m_AnimFollowCompare.Sample();
                m_AnimFollowCompare.Play(C_ANIM_NAME_KNOCK_X);
            }
        }

        /// <summary>
        /// Does nothing until phase X has found the Animation.
        /// </summary>
        void ShowFollowWinAnim_Y()
        {
            if (m_AnimFollowCompare != null)
            {
                m_AnimFollowCompare.Play(C_ANIM_NAME_KNOCK_Y);
            }
        }

        void ShowFollowWinAnim_Z()
        {
            if (m_AnimFollowCompare != null)
            {
                m_AnimFollowCompare.Play(C_ANIM_NAME_KNOCK_Z);
            }
        }

        /// <summary>
        /// Only deactivates the object; the Animation state stays as it was.
        /// </summary>
        void HideFollowWinAnim()
        {
            if (m_ObjFollowWinEff != null)
            {
                m_ObjFollowWinEff.SetActive(false);
            }
        }

        /// <summary>
        /// 播放随后上升动画
        /// </summary>
        void ShowKnockWinAnim_X()
        {
            // Same as the follow phase X, on the knock object.
            if (m_ObjKnockWinEff == null)
            {
                var subTrans = transform.Find(C_PATH_KNOCK_WIN);
                if (subTrans != null)
                {
                    m_ObjKnockWinEff = subTrans.gameObject;
                    m_AnimKnockCompare = subTrans.GetComponent<Animation>();
                }
            }

            if (m_ObjKnockWinEff != null)
            {
                m_ObjKnockWinEff.SetActive(true);
            }

            if (m_AnimKnockCompare != null)
            {
                m_AnimKnockCompare[C_ANIM_NAME_KNOCK_RESET].time = 0;
                m_AnimKnockCompare.Sample();
                m_AnimKnockCompare.Play(C_ANIM_NAME_KNOCK_X);
            }
        }

        /// <summary>
        /// Does nothing until phase X has found the knock Animation.
        /// </summary>
        void ShowKnockWinAnim_Y()
        {
            if (m_AnimKnockCompare != null)
            {
                m_AnimKnockCompare.Play(C_ANIM_NAME_KNOCK_Y);
            }
        }

        void ShowKnockWinAnim_Z()
        {
            if (m_AnimKnockCompare != null)
            {
                m_AnimKnockCompare.Play(C_ANIM_NAME_KNOCK_Z);
            }
        }

        void HideKnockWinAnim()
        {
            if (m_ObjKnockWinEff != null)
            {
                m_ObjKnockWinEff.SetActive(false);
            }
        }

        /// <summary>
        /// Deactivating first makes a repeat call re-enable the object even if it is already
        /// active.
        /// </summary>
        void ShowChipFlyingAnim()
        {
            if (m_ObjSpecialWinnerEff == null)
            {
                var subTrans = transform.Find(C_RES_SPECIAL_WINNER_EFF);
                if (subTrans != null)
                {
                    m_ObjSpecialWinnerEff = subTrans.gameObject;
                }
            }

            if (m_ObjSpecialWinnerEff != null)
            {
                m_ObjSpecialWinnerEff.SetActive(false);
                m_ObjSpecialWinnerEff.SetActive(true);
            }
        }

        void HideChipFlyingAnim()
        {
            if (m_ObjSpecialWinnerEff != null)
            {
                m_ObjSpecialWinnerEff.SetActive(false);
            }
        }

        /// <summary>
        /// 显示比牌动画阶段
        /// </summary>
        void ShowComparePokerAnim()
        {
            // Every card shrinks, moves to the first card's position raised by 50, holds for 0.1
            // s, then spreads to its own position shifted by 10 per index and 50 up; one card
            // takes 0.2 + 0.2 + 0.1 + 0.2 = 0.7 s.
            if (m_ListPokerItems != null && m_ListPokerItems.Count > 0)
            {
                //点击动画移动坐标
                var baseLocalPos = m_ListPokerItems[0].transform.localPosition;
                baseLocalPos.y += C_YOFFSET_COMPARE;

                int nCount = m_ListPokerItems.Count;
                for (int i = 0; i < nCount; i++)
                {
                    var pokerItem = m_ListPokerItems[i];
                    if (null == pokerItem)
                    {
                        continue;
                    }

                    // Cards stop taking clicks and are reset before they move.
                    pokerItem.IsCanClick = false;
                    pokerItem.Reset();
                    //播放动画
                    var myLocalPos = pokerItem.transform.localPosition;
                    myLocalPos.x = myLocalPos.x + C_XOFFSET_COMPARE * i;
                    myLocalPos.y = myLocalPos.y + C_YOFFSET_COMPARE;
                    // The gather target is the same for every card, read once before the loop from
                    // the first card.
                    DOTween.Sequence()
                        .Append(pokerItem.transform.DOScale(m_EndScale, C_DURATION_COMPARE_ANIM))
                        .SetEase(Ease.InSine)
                        .Append(pokerItem.transform.DOLocalMove(baseLocalPos, C_DURATION_COMPARE_ANIM))
                        .SetEase(Ease.InSine)
                        .Append(pokerItem.transform.DOLocalMove(baseLocalPos, C_DURATION_COMPARE_ANIM_PAUSE))
                        .Append(pokerItem.transform.DOLocalMove(myLocalPos, C_DURATION_COMPARE_ANIM))
                        .SetEase(Ease.OutSine);
                }
            }
        }

        /// <summary>
        /// 比牌动画显示
        /// </summary>
        void ShowCompareBaseEff()
        {
            // The object is found once and only toggled after that.
            if (m_ObjCompareBaseEff == null)
            {
                var tran = transform.Find(C_PATH_COMPARE_BASE_EFF);
                if (tran != null)
                {
                    m_ObjCompareBaseEff = tran.gameObject;
                }
            }

            if (m_ObjCompareBaseEff != null)
            {
                m_ObjCompareBaseEff.SetActive(true);
            }
        }

        void HideCompareBaseEff()
        {
            if (m_ObjCompareBaseEff != null)
            {
                m_ObjCompareBaseEff.SetActive(false);
            }
        }

        /// <summary>
        /// Both the object and its Animation come from the "Point" child; the reset clip is played
        /// each time it is shown.
        /// </summary>
        void ShowCompareBasePoint()
        {
            if (m_ObjComparePoint == null)
            {
                var tran = transform.Find("Point");
                if (tran != null)
                {
                    m_ObjComparePoint = tran.gameObject;
                }
            }

            if (m_ObjComparePoint != null)
            {
                m_ObjComparePoint.SetActive(true);
            }

            if (m_AnimComparePoint == null)
            {
                var tran = transform.Find("Point");
                if (tran != null)
                {
                    m_AnimComparePoint = tran.gameObject.GetComponent<Animation>();
                }
            }

            if (m_AnimComparePoint != null)
            {
                m_AnimComparePoint.Play(C_ANIM_COMPARE_POINT_RESET);
            }
        }

        void HideCompareBasePoint()
        {
            if (m_ObjComparePoint != null)
            {
                m_ObjComparePoint.SetActive(false);
            }
        }

        /// <summary>
        /// The win clip and the sound play only once ShowCompareBasePoint has found the Animation.
        /// </summary>
        void ShowCompareWinnerPoint()
        {
            if (m_AnimComparePoint != null)
            {
                m_AnimComparePoint.Play(C_ANIM_COMPARE_POINT_WIN);
                SoundManager.Instance().PlayActionSound("Table_MarkWinner", 0f, false);
            }
        }

        /// <summary>
        /// Shown for wins, ties and special wins alike; the image chosen beforehand tells them
        /// apart.
        /// </summary>
        void ShowCompareWinnerAnim()
        {
            if (m_ObjWinnerEff == null)
            {
                Transform tran = transform.Find(C_RES_WINNER_EFF);
                if (tran != null)
                {
                    m_ObjWinnerEff = tran.gameObject;
                }
            }
            if (m_ObjWinnerEff != null)
            {
                m_ObjWinnerEff.SetActive(true);
            }
        }

        /// <summary>
        /// Shown only by the special win path.
        /// </summary>
        void ShowCompareCrownAnim()
        {
            if (m_ObjCrownEff == null)
            {
                var tran = transform.Find(C_RES_CROWN_EFF);
                if (tran != null)
                {
                    m_ObjCrownEff = tran.gameObject;
                }
            }

            if (m_ObjCrownEff != null)
            {
                m_ObjCrownEff.SetActive(true);
            }
        }

        void HideCompareWinnerAnim()
        {
            if (m_ObjWinnerEff != null)
            {
                m_ObjWinnerEff.SetActive(false);
            }
        }

        void HideCompareCrownAnim()
        {
            if (m_ObjCrownEff != null)
            {
                m_ObjCrownEff.SetActive(false);
            }
        }

        /// <summary>
        /// Frees every item to the pool, then empties the list and the grid helper.
        /// </summary>
        private void RecyclePoker()
        {
            for (var i = 0; i < m_ListPokerItems.Count; i++)
            {
                GameObjectPool.Free(C_RES_POKER_ITEM, m_ListPokerItems[i].gameObject);
            }
            if (m_ListPokerItems != null)
            {
                m_ListPokerItems.Clear();
            }

            if (null != m_GridAnimHelper)
            {
                m_GridAnimHelper.Clear();
            }
        }

        /// <summary>
        /// Builds the two-image array on first use, then gives each image the cached sprite and
        /// resizes it to the sprite's native size.
        /// </summary>
        private void SetCompareWinImageType(string pImgResName)
        {
            if (m_ImgCompareWinType == null)
            {
                m_ImgCompareWinType = new Image[2];
                for (int i = 0; i < C_PATH_COMPARE_WIN_TYPE.Length; i++)
                {
                    string path = C_PATH_COMPARE_WIN_TYPE[i];
                    var tran = transform.Find(path);
                    if (tran != null)
                    {
                        var imgTmp = tran.GetComponent<Image>();
                        if (imgTmp != null)
                        {
                            m_ImgCompareWinType[i] = imgTmp;
                        }
                    }
                }
            }
            if (m_ImgCompareWinType != null)
            {
                for (int i = 0; i < m_ImgCompareWinType.Length; i++)
                {
                    m_ImgCompareWinType[i].sprite = AssetCacheManager.Instance().LoadSpriteWithCache(pImgResName);
                    m_ImgCompareWinType[i].SetNativeSize();
                }
            }
        }

        /// <summary>
        /// Clearing the handle marks that no delayed show is pending any more.
        /// </summary>
        private void ShowOperateLoadingAnim()
        {
            if (null != m_OperatePokerLoading)
            {
                m_OperatePokerLoading.SetActive(true);
            }
            _delayShowOperatePokerLoading = null;
        }


    }
}
