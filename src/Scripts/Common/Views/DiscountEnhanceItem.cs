/*
 * Overrides the selection hook so the item's Button, when there is one, can be clicked only while
 * the item is at the center.
 */
using UnityEngine.UI;

namespace VELLAVO.Views
{
    // 破产充值卡的折扣商品：居中的才能点
    public class DiscountEnhanceItem : EnhanceItem
    {
        public override void SetSelectState(bool isCenter)
        {
            Button btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.interactable = isCenter;
            }
        }
    }
}
