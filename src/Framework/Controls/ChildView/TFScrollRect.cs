/*
 * A ScrollRect that also fires two inspector-assignable UnityEvents when a drag begins and ends,
 * each raised after the base scroll handling for that event has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace VELLAVO.Common
{
    public class TFScrollRect : ScrollRect
    {
        public UnityEvent m_OnEndDrag;
        public UnityEvent m_OnBeginDrag;
        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // The event fires only when the field holds an instance.
            if (m_OnEndDrag != null)
            {
                m_OnEndDrag.Invoke();
            }
        }
        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            if (m_OnBeginDrag != null)
            {
                m_OnBeginDrag.Invoke();
            }
        }
    }
}
