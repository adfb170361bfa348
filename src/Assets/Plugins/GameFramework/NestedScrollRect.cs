/*
 * Passes drag events from this object, which carries a Slider, on to an inner ScrollRect, and on
 * each drag step picks which of the two responds. A near-horizontal move gives the drag to the
 * slider and disables the scroll rect; any other move does the opposite. On release, both are
 * re-enabled and the slider snaps to 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace VELLAVO.Utils
{
    public class NestedScrollRect : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        public delegate void SlideEventDelegate(NestedScrollRect view);

        public SlideEventDelegate OnSlideValueChange { get; set; }
        //内部为ScrollRect
        public ScrollRect anotherScrollRect;
        Slider thisSlider;

        void Awake()
        {
            thisSlider = GetComponent<Slider>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            anotherScrollRect.OnBeginDrag(eventData);

            if (OnSlideValueChange != null)
            {
                OnSlideValueChange(this);
            }
            this.thisSlider.interactable = false;

        }

        public void OnDrag(PointerEventData eventData)
        {
            anotherScrollRect.OnDrag(eventData);
            // Vector2.Angle from up, minus 90, gives the deviation from horizontal: a delta of
            // (5,0) is 90° from up, so angle is 0 and the slider takes over.
            float angle = Math.Abs(Vector2.Angle(eventData.delta, Vector2.up) - 90);
            if (angle < 10 && Math.Abs(eventData.delta.x) > 3)
            {
                // A rightward drag while the slider is already at 0 returns early, leaving both
                // components as the previous step set them.
                if (eventData.delta.x > 0 && thisSlider.value == 0)
                {
                    return;
                }
                this.thisSlider.interactable = true;
                anotherScrollRect.enabled = false;
            }
            else
            {
                this.thisSlider.interactable = false;
                anotherScrollRect.enabled = true;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            anotherScrollRect.OnEndDrag(eventData);
            anotherScrollRect.enabled = true;
            thisSlider.enabled = true;
            // Snap threshold: 0.79 goes to 0, and 0.8 goes to 1.
            if (thisSlider.value < 0.8)
            {
                thisSlider.value = 0;
            }
            else
            {
                thisSlider.value = 1;
            }
        }

    }
}
