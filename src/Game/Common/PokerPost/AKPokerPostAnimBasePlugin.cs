/*
 * MonoBehaviour base for discard-card animation plugins whose virtual members do nothing by
 * default; PlayDiscardAnim returns 0, so the behaviour and returned value come only from
 * overrides.
 */
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.ApiModel;

namespace VELLAVO.Basement
{
    public class AKPokerPostAnimBasePlugin : MonoBehaviour
    {
        /// <summary>
        /// The base ignores followTimes and returns 0; callers get a nonzero value only from an
        /// override.
        /// </summary>
        public virtual float PlayDiscardAnim(int followTimes = 0)
        { return 0; }

        public virtual void SetPokerStartPos(int handPokers, List<int> selectIndxs)
        { }

        public virtual void SetDiscardIndex(List<int> pIndexList)
        { }

        public virtual void SetPokerStartTransformInfo(List<Vector3> selectIndxs)
        { }

        public virtual void SetPokerView(List<AKPokerCard> pList)
        { }

        public virtual void ShowPokersAtDefaultPos()
        { }

        /// <summary>
        /// Unity's editor also calls a public Reset on a MonoBehaviour when the component is added
        /// or reset.
        /// </summary>
        public virtual void Reset()
        { }
    }
}
