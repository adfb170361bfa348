/*
 * Base class for reusable scroll-list rows: subclasses override the empty hooks, and the base
 * tracks which data entry the row currently shows.
 */
using VELLAVO.Views;

namespace VELLAVO.Common
{
    // ScrollView 复用的列表项，_itemIndex 为对应数据下标
    public class ScrollItem : UIView
    {
        /// <summary>
        /// -1 means the row is bound to no data entry; Reset returns it to -1 before the row is
        /// reused.
        /// </summary>
        protected int _itemIndex = -1;

        public virtual void Init()
        {
        }

        public int GetItemIndex()
        {
            return _itemIndex;
        }

        public void SetItemIndex(int index)
        {
            _itemIndex = index;
        }

        public virtual void SetItemData(object data)
        {
        }

        // 数据变化后刷新显示
        public virtual void RefreshData()
        {
        }

        // 展开/收起
        public virtual void SetItemState(bool bSpread)
        {
        }

        // 回收进空闲队列前清理
        public virtual void Reset()
        {
            _itemIndex = -1;
        }
    }
}
