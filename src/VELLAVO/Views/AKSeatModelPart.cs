/*
 * Drives the card animations for one seat by forwarding card lists, reset and play calls to
 * animation plugins found on the same GameObject. Init must run first: it chooses the self or the
 * other discard/follow plugin from pbSelf and fetches the recycle plugin. Each later method does
 * nothing, or returns 0 or null, when its plugin is missing. Last-round card lists go to both
 * plugins, while discard and follow animations use only the discard/follow plugin.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Basement;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    /// <summary>
    /// 座位上的牌的动画效果
    /// </summary>
    public class AKSeatModelPart : MonoBehaviour
    {
        /// <summary>
        /// Holds the self or the other variant, chosen once in Init; it stays null if the
        /// GameObject lacks that component.
        /// </summary>
        private AKPokerPostAnimBasePlugin m_DiscardFollowView;
        private AKPokerRecycleAnimPlugin m_RecycleView;

        public void Init(bool pbSelf)
        {
            // The lookup runs only while the field is null, so a second Init with a different
            // pbSelf keeps the first plugin.
            if (null == m_DiscardFollowView)
            {
                if (pbSelf)
                {
                    m_DiscardFollowView = GetComponent<AKPokerPostAnimSelfPlugin>();
                }
                else
                {
                    m_DiscardFollowView = GetComponent<AKPokerPostAnimOtherPlugin>();
                }
            }

            if(null == m_RecycleView)
            {
                m_RecycleView = GetComponent<AKPokerRecycleAnimPlugin>();
            }
        }

        public void SetCurRoundPokerView(List<AKPokerCard> pList)
        {
            if(null != m_DiscardFollowView)
            {
                m_DiscardFollowView.SetPokerView(pList);
            }
        }

        public void SetLastRoundPokerView(List<AKPokerCard> pList)
        {
            // A null list returns here before reaching either plugin, whereas SetCurRoundPokerView
            // passes its list on unchecked.
            if(null == pList)
                return;

            if (null != m_DiscardFollowView)
            {
                m_DiscardFollowView.SetPokerView(pList);
            }
            if(null != m_RecycleView)
            {
                m_RecycleView.SetPokerView(pList);
            }
        }

        public void ShowLastRoundPokerView()
        {
            if(null != m_DiscardFollowView)
            {
                m_DiscardFollowView.ShowPokersAtDefaultPos();
            }
        }

        public void Reset()
        {
            if (null != m_DiscardFollowView)
            {
                m_DiscardFollowView.Reset();
            }
            if(null != m_RecycleView)
            {
                m_RecycleView.Reset();
            }
        }

        public float PlaySelfDiscardPokerAnim(int pHandPokerNum,
                                              List<int> pSelectIndexs,
                                              List<Vector3> pListPos)
        {
            // Start transforms come from pListPos, not from pHandPokerNum, and the discard always
            // plays with follow count 0. The plugin's duration is returned, or 0 without a plugin.
            float fSum = 0f;
            if (null != m_DiscardFollowView)
            {
                m_DiscardFollowView.SetPokerStartTransformInfo(pListPos);
                m_DiscardFollowView.SetDiscardIndex(pSelectIndexs);
                fSum = m_DiscardFollowView.PlayDiscardAnim(0);
            }
            return fSum;
        }

        public void PlaySelfFollowPokerAnim(int pHandPokerNum, 
                                List<int> pSelectIndexs, int followTimes = 0)
        {
            if(null != m_DiscardFollowView)
            {
                // Starting positions here are computed from the hand size and the selected
                // indexes; the duration from PlayDiscardAnim is not returned.
                m_DiscardFollowView.SetPokerStartPos(pHandPokerNum, pSelectIndexs);
                m_DiscardFollowView.PlayDiscardAnim(followTimes);
            }
        }

        public float PlayOtherDiscardPokerAnim(int followTimes = 0)
        {
            float fSum = 0f;
            if (null != m_DiscardFollowView)
            {
                fSum = m_DiscardFollowView.PlayDiscardAnim(followTimes);
            }
            return fSum;
        }

        public CoroutineSynTask PlayRecycleAnim()
        {
            if (null != m_RecycleView)
            {
                return m_RecycleView.PlayRecycleAnim();
            }
            // Callers get null when there is no recycle plugin and must check for it before
            // waiting on the task.
            return null;
        }
    }
}
