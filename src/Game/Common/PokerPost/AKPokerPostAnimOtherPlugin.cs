/*
 * For other players, a played card with no recorded start position flies from this plugin's own
 * position instead of appearing in place at its slot.
 */
using UnityEngine;

namespace VELLAVO.Basement
{
    // 其他玩家的出牌/跟牌动画：牌从其手牌处(本节点)飞出
    public class AKPokerPostAnimOtherPlugin : AKPokerPostAnimSelfPlugin
    {
        protected override Vector3 GetNoHandStartWorldPos(int index)
        {
            return transform.position;
        }
    }
}
