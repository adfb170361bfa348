/*
 * Enables or disables the claim button on each activity item in the list. Entries in _allItems
 * that are not AKActivityItem are skipped.
 */
using VELLAVO.Common;

namespace VELLAVO.Views
{
    // 房间活动列表
    public class AKActivityScrollView : ScrollView
    {
        // 所有活动项的领奖按钮是否可点
        public void RefrshAllAwardBtnEnble(bool isShow)
        {
            foreach (ScrollItem item in _allItems)
            {
                AKActivityItem activityItem = item as AKActivityItem;
                if (null != activityItem)
                {
                    activityItem.RefreshBtnEnble(isShow);
                }
            }
        }
    }
}
