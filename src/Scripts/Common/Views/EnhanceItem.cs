/*
 * Marks an item of EnhanceScrollView and remembers its owner and index. A pointer click asks the
 * owner to center this index, and the owner calls SetSelectState back on every item each time it
 * lays them out.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    // EnhanceScrollView里的一项，点击后移到中间
    public class EnhanceItem : MonoBehaviour, IPointerClickHandler
    {
        private EnhanceScrollView _scrollView;

        /// <summary>
        /// Set only through SetScrollView. Before that it is 0, and clicks are ignored because
        /// there is no owner.
        /// </summary>
        public int Index { get; private set; }

        public void SetScrollView(EnhanceScrollView scrollView, int index)
        {
            _scrollView = scrollView;
            Index = index;
        }

        /// <summary>
        /// Does nothing by default, and subclasses override it to react to being centered.
        /// </summary>
        public virtual void SetSelectState(bool isCenter)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_scrollView != null)
            {
                _scrollView.SetCenterItem(Index);
            }
        }
    }
}
