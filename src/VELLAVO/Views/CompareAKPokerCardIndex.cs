/*
 * Orders cards by _point, then by _color when points are equal, and puts null before any card; a
 * card with point 3 sorts ahead of one with point 5 whatever their colors.
 */
using System.Collections.Generic;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
    // 扑克牌排序：点数从小到大，同点数按花色
    public class CompareAKPokerCardIndex : IComparer<AKPokerCard>
    {
        public int Compare(AKPokerCard x, AKPokerCard y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (null == x) return -1;
            if (null == y) return 1;
            if (x._point != y._point)
            {
                return x._point.CompareTo(y._point);
            }
            return x._color.CompareTo(y._color);
        }
    }
}
