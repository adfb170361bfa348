/*
 * Lets callers attach click, press and release callbacks to any GameObject that receives UI
 * pointer events. Get returns the existing listener component or adds one, so repeated calls on
 * one object share the same delegates. Each pointer handler invokes its delegate with the host
 * GameObject only when one is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VELLAVO.Utils
{
    // 给任意物体挂上点击/按下/抬起回调
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public delegate void VoidDelegate(GameObject go);

        /// <summary>
        /// These are public fields, so plain assignment replaces any earlier callback, while +=
        /// chains another one.
        /// </summary>
        public VoidDelegate onClick;
        public VoidDelegate onDown;
        public VoidDelegate onUp;

        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null)
            {
                onClick(gameObject);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onDown != null)
            {
                onDown(gameObject);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onUp != null)
            {
                onUp(gameObject);
            }
        }
    }
}
