/*
 * Animates played cards flying from hand positions into a row of slot objects in front of a seat.
 * The usual order is: SetPokerView assigns the cards and the shown count,
 * SetPokerStartTransformInfo or SetPokerStartPos records world start positions, and
 * PlayDiscardAnim tweens each shown slot with DOTween from its start to its default local
 * position. Reset hides every slot and clears the pending state. LoadPokerItems builds the slots
 * and their pooled card items once, and each public method except the two start-position setters
 * calls it first. Recorded start positions are used by a single play.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Utils;

namespace VELLAVO.Basement
{
    // 出牌/跟牌动画：打出的牌从手牌位置飞到座位前的出牌位置
    public class AKPokerPostAnimSelfPlugin : AKPokerPostAnimBasePlugin
    {
        /// <summary>
        /// Slot count used only when no slots are assigned in the inspector; slots are then looked
        /// up by path as Poker_0 to Poker_3.
        /// </summary>
        private const int C_MAX_POSTNUM = 4;
        private const string C_PATH_POKER = "Panel/Poker/Poker_{0}";
        private const string C_RES_POKERITEM = "Pfb_ModelPokerItem";

        /// <summary>
        /// The local position each slot has at load time becomes its tween target.
        /// </summary>
        [SerializeField] protected GameObject[] m_ObjPokers;
        [SerializeField] protected float m_AnimDuration = 0.3f;
        /// <summary>
        /// Extra start delay added per follow step in PlayDiscardAnim.
        /// </summary>
        [SerializeField] protected float m_FollowDelay = 0.2f;
        /// <summary>
        /// Horizontal local distance between neighbouring hand cards, used by SetPokerStartPos.
        /// </summary>
        [SerializeField] protected float m_HandCardSpacing = 0.5f;

        /// <summary>
        /// Captured once in LoadPokerItems, so a slot moved later still tweens back to its original
        /// position.
        /// </summary>
        private Vector3[] m_PosDefault;
        /// <summary>
        /// Null until loaded; LoadPokerItems also uses it as its run-once guard. It stays
        /// index-aligned with m_ObjPokers.
        /// </summary>
        private List<AKModelPokerItem> m_ListItems;
        /// <summary>
        /// World start position per shown index; it is cleared after each play so the next play
        /// falls back to the default start.
        /// </summary>
        private readonly List<Vector3> m_StartWorldPos = new List<Vector3>();
        private List<int> m_DiscardIndex = new List<int>();
        /// <summary>
        /// Number of slots shown, capped at the slot count.
        /// </summary>
        private int m_CurDisplayNum;

        public override void SetPokerView(List<AKPokerCard> pList)
        {
            if (null == pList)
            {
                return;
            }
            LoadPokerItems();
            // Example: 6 cards with 4 slots shows 4, and the last two cards are not displayed.
            m_CurDisplayNum = Mathf.Min(pList.Count, m_ObjPokers.Length);
            for (int i = 0; i < m_ObjPokers.Length; i++)
            {
                bool bShow = i < m_CurDisplayNum;
                if (null != m_ObjPokers[i])
                {
                    m_ObjPokers[i].SetActive(bShow);
                }
                // An item can be null when its slot is missing or the pool returned nothing, so
                // Init is skipped for that slot.
                if (bShow && null != m_ListItems[i])
                {
                    m_ListItems[i].Init(pList[i]);
                }
            }
        }

        public override void ShowPokersAtDefaultPos()
        {
            LoadPokerItems();
            for (int i = 0; i < m_CurDisplayNum; i++)
            {
                if (null != m_ObjPokers[i])
                {
                    // Killing the tween first stops a pending move from pulling the card away from
                    // its default position later.
                    m_ObjPokers[i].transform.DOKill();
                    m_ObjPokers[i].transform.localPosition = m_PosDefault[i];
                    m_ObjPokers[i].SetActive(true);
                }
            }
        }

        public override void Reset()
        {
            LoadPokerItems();
            for (int i = 0; i < m_ObjPokers.Length; i++)
            {
                if (null != m_ObjPokers[i])
                {
                    m_ObjPokers[i].transform.DOKill();
                    m_ObjPokers[i].SetActive(false);
                }
            }
            // A zero count makes ShowPokersAtDefaultPos and PlayDiscardAnim do nothing until
            // SetPokerView runs again.
            m_CurDisplayNum = 0;
            m_StartWorldPos.Clear();
            m_DiscardIndex.Clear();
        }

        // 自己出牌：被选中手牌的世界坐标
        public override void SetPokerStartTransformInfo(List<Vector3> selectIndxs)
        {
            // The list is replaced, not appended to; a null argument leaves no start positions.
            m_StartWorldPos.Clear();
            if (null != selectIndxs)
            {
                m_StartWorldPos.AddRange(selectIndxs);
            }
        }

        public override void SetDiscardIndex(List<int> pIndexList)
        {
            // Copies the list, so later changes to the caller's list do not affect the stored
            // indices.
            m_DiscardIndex = null != pIndexList ? new List<int>(pIndexList) : new List<int>();
        }

        // 按手牌张数与选中的下标推算起始位置(手牌以本节点为中心横向排开)
        public override void SetPokerStartPos(int handPokers, List<int> selectIndxs)
        {
            SetDiscardIndex(selectIndxs);
            m_StartWorldPos.Clear();
            for (int i = 0; i < m_DiscardIndex.Count; i++)
            {
                // Centres the hand on this node. Example: with 5 cards and spacing 0.5, index 0
                // gives x = (0 - 2) * 0.5 = -1, index 2 gives 0 and index 4 gives 1.
                float x = (m_DiscardIndex[i] - (handPokers - 1) * 0.5f) * m_HandCardSpacing;
                // TransformPoint turns the local x into a world position, so this node's rotation
                // and scale also apply to the spacing.
                m_StartWorldPos.Add(transform.TransformPoint(new Vector3(x, 0f, 0f)));
            }
        }

        // 播放出牌动画，followTimes 为第几次跟牌(依次延后)，返回动画时长
        public override float PlayDiscardAnim(int followTimes = 0)
        {
            LoadPokerItems();
            // Example: followTimes 2 with the default 0.2 delay gives 0.4, and the method returns
            // 0.3 + 0.4 = 0.7.
            float delay = followTimes * m_FollowDelay;
            for (int i = 0; i < m_CurDisplayNum; i++)
            {
                GameObject objPoker = m_ObjPokers[i];
                if (null == objPoker)
                {
                    continue;
                }
                objPoker.SetActive(true);
                objPoker.transform.DOKill();
                // The start is set in world space, while the target is a local position in the
                // slot's parent space.
                objPoker.transform.position = GetStartWorldPos(i);
                objPoker.transform.DOLocalMove(m_PosDefault[i], m_AnimDuration).SetDelay(delay);
            }
            // Clearing makes the start positions single-use, so a later play without new positions
            // uses GetNoHandStartWorldPos.
            m_StartWorldPos.Clear();
            return m_AnimDuration + delay;
        }

        private Vector3 GetStartWorldPos(int index)
        {
            // Indices beyond the recorded positions fall back to the per-class default start.
            return index < m_StartWorldPos.Count ? m_StartWorldPos[index] : GetNoHandStartWorldPos(index);
        }

        // 没有手牌位置时的起始位置：自己的牌在出牌位置原地出现
        protected virtual Vector3 GetNoHandStartWorldPos(int index)
        {
            // Converts the slot's default local position to world space, so the card starts at its
            // target and does not visibly move. Without a parent, local and world coordinates are
            // the same.
            Transform parent = m_ObjPokers[index].transform.parent;
            return null != parent ? parent.TransformPoint(m_PosDefault[index]) : m_PosDefault[index];
        }

        private void LoadPokerItems()
        {
            if (null != m_ListItems)
            {
                return;
            }
            if (null == m_ObjPokers || 0 == m_ObjPokers.Length)
            {
                m_ObjPokers = new GameObject[C_MAX_POSTNUM];
                for (int i = 0; i < C_MAX_POSTNUM; i++)
                {
                    Transform tf = transform.Find(string.Format(C_PATH_POKER, i));
                    m_ObjPokers[i] = null != tf ? tf.gameObject : null;
                }
            }
            // A missing slot keeps a zero default position and a null item, which keeps every
            // index aligned with m_ObjPokers.
            m_PosDefault = new Vector3[m_ObjPokers.Length];
            m_ListItems = new List<AKModelPokerItem>(m_ObjPokers.Length);
            for (int i = 0; i < m_ObjPokers.Length; i++)
            {
                AKModelPokerItem item = null;
                if (null != m_ObjPokers[i])
                {
                    m_PosDefault[i] = m_ObjPokers[i].transform.localPosition;
                    // The pooled card item is created as a child of the slot, so it moves with the
                    // slot's tween.
                    GameObject goItem = GameObjectPool.CreateChildObj(C_RES_POKERITEM, m_ObjPokers[i].transform);
                    if (null != goItem)
                    {
                        goItem.SetActive(true);
                        item = goItem.GetComponent<AKModelPokerItem>();
                    }
                }
                m_ListItems.Add(item);
            }
        }
    }
}
