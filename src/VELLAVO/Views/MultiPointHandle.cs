/*
 * Forwards EventSystem pointer down, up, enter and exit on this UI object to four public
 * parameterless delegates. A delegate left null is skipped, and the PointerEventData is not passed
 * on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Views
{
    public class MultiPointHandle : UIView, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Each field holds one delegate; assigning replaces the previous handler, while += chains
        /// several handlers.
        /// </summary>
        public PointerDownCallbackDelegate downCallback;
        public PointerEnterCallbackDelegate enterCallback;
        public PointerExitCallbackDelegate exitCallback;
        public PointerUpCallbackDelegate upCallback;

        public delegate void PointerDownCallbackDelegate();

        public delegate void PointerEnterCallbackDelegate();

        public delegate void PointerExitCallbackDelegate();

        public delegate void PointerUpCallbackDelegate();

        public void OnPointerDown(PointerEventData eventData)
        {
            if (downCallback != null)
                downCallback();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (enterCallback != null)
                enterCallback();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (exitCallback != null)
                exitCallback();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (upCallback != null)
                upCallback();
        }
    }
}
