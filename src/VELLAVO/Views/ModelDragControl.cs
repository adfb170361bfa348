/*
 * Turns horizontal pointer drags on this UI element into Y-axis rotation of roleGoTransform, and
 * uses a click that comes while no drag is in progress to fire the registered callback. _beginDrag
 * is set in OnBeginDrag, cleared in OnEndDrag and exposed through GetDragState.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace VELLAVO.Views
{
    public class ModelDragControl : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform roleGoTransform;

        private bool _beginDrag;
        private Vector2 _oldPos;
        private Vector2 _newPos;

        public delegate void BeginDragCallbackDelegate();

        private BeginDragCallbackDelegate _beginDragCallback;

        private void Awake()
        {
        }

        public void SetBeginDragCallback(BeginDragCallbackDelegate callback)
        {
            _beginDragCallback = callback;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The callback set through SetBeginDragCallback runs here on a click, and only when no
            // drag is under way.
            if (_beginDragCallback != null && !_beginDrag)
            {
                Debug.Log("OnPointerClick");
                _beginDragCallback();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _beginDrag = true;
            _oldPos = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            float speed = -0.5f;
            if (_beginDrag)         //拖拽的过程
            {
                // Each pixel of horizontal movement turns the model by -0.5 degrees: moving 40
                // pixels right adds -20 to the Y angle. _oldPos moves only when x changed, so
                // purely vertical movement leaves it in place.
                var dis = eventData.position.x - _oldPos.x;
                if (dis > 0)        //向右滑
                {
                    roleGoTransform.localEulerAngles += new Vector3(0, dis * speed, 0);
                    _oldPos = eventData.position;
                }
                else if (dis < 0)   //向左滑
                {
                    roleGoTransform.localEulerAngles += new Vector3(0, dis * speed, 0);
                    _oldPos = eventData.position;
                }
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _beginDrag = false;
        }

        public bool GetDragState
        {
            get { return _beginDrag; }
        }
    }
}
