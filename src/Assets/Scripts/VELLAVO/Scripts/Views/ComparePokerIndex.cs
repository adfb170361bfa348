/*
 * Orders hand card items by their v_Poker value using CompareAKPokerCardIndex. A null item sorts
 * before a non-null one, and the same reference, including two nulls, compares equal.
 */
using System.Collections.Generic;

namespace VELLAVO.Views
{
    // 手牌界面的扑克排序：按牌排序(同 CompareAKPokerCardIndex)
    public class ComparePokerIndex : IComparer<AKUIPokerItem>
    {
        private readonly CompareAKPokerCardIndex _cardCompare = new CompareAKPokerCardIndex();

        public int Compare(AKUIPokerItem x, AKUIPokerItem y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (null == x) return -1;
            if (null == y) return 1;
            return _cardCompare.Compare(x.v_Poker, y.v_Poker);
        }
    }
}
