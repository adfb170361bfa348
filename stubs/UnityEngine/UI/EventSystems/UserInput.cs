// Stand-in for Unity's input module: the start program's entries for the user's touch on an object and typing into a field.
// A click on a 3D object (an enabled Collider) is the mouse pressed over it for the game's own raycasts (Input, Physics).
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UserInput
    {
        /// <summary>
        /// A tap on the object, as a touch: enter, down (to the object or the nearest parent that takes it), up, click, exit.
        /// False when the object cannot be hit (inactive, not a raycast target, under a CanvasGroup that lets touches through)
        /// or nothing took the press or the click. On an object with an enabled Collider, the mouse goes down over it in the next frame.
        /// </summary>
        public static bool Click(GameObject go)
        {
            if (go != null && go.activeInHierarchy && go.TryGetComponent<Collider>(out var collider) && collider.enabled)
            {
                Input.Press(collider);
                return true;
            }
            var data = Press(go);
            if (data == null) return false;
            bool taken = data.pointerPress != null;
            taken |= Release(go, data);
            return taken;
        }

        /// <summary>
        /// Typing into the InputField on the object: it takes the focus, its text becomes the typed text (checked as the
        /// field checks typed characters, onValueChanged) and the edit ends (onEndEdit). False when the object has no
        /// InputField or it is inactive or not interactable.
        /// </summary>
        public static bool Type(GameObject go, string text)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var fields = go.GetComponents<InputField>();
            if (fields.Length > 0 && fields[0].IsActive() && !fields[0].interactable && fields[0] is IPointerClickHandler native)
            {
                // a field that opens the device's own edit box when tapped (the game's TFInputField): the user types there
                AndroidActivity.EditBoxText = text;
                native.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = go });
                bool opened = AndroidActivity.EditBoxText == null;
                AndroidActivity.EditBoxText = null;
                if (opened) return true;
            }
            if (fields.Length == 0 || !fields[0].IsActive() || !fields[0].IsInteractable()) return false;
            EventSystem.current.SetSelectedGameObject(go);
            fields[0].TypeText(text);
            return true;
        }

        private static PointerEventData Press(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || !CanBeHit(go)) return null;
            var p = go.transform.position;
            var data = new PointerEventData(EventSystem.current)
            {
                button = PointerEventData.InputButton.Left,
                position = new Vector2(p.x, p.y),
                eligibleForClick = true,
                pointerEnter = go,
            };
            for (var t = go.transform; t != null; t = t.parent)
                EventDispatch.Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(data));

            var pressed = EventDispatch.ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            if (pressed == null) pressed = EventDispatch.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;
            data.pointerDrag = EventDispatch.GetEventHandler<IDragHandler>(go);
            return data;
        }

        /// <summary>Up to the pressed object, click if it is the one that takes clicks here, end of drag, exit; true if clicked.</summary>
        private static bool Release(GameObject go, PointerEventData data)
        {
            EventDispatch.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            var clickHandler = EventDispatch.GetEventHandler<IPointerClickHandler>(go);
            bool clicked = false;
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                clicked = EventDispatch.Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            data.eligibleForClick = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
                EventDispatch.Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            data.dragging = false;
            data.pointerDrag = null;
            EventDispatch.ExecuteHierarchy<IPointerExitHandler>(data.pointerEnter, h => h.OnPointerExit(data));
            data.pointerEnter = null;
            return clicked;
        }

        /// <summary>As a raycast would: not under a CanvasGroup that lets touches through, and a raycast target if it draws.</summary>
        private static bool CanBeHit(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.blocksRaycasts) return false;
            var graphics = go.GetComponents<Graphic>();
            if (graphics.Length == 0) return true;
            foreach (var g in go.GetComponentsInChildren<Graphic>())
                if (g.isActiveAndEnabled && g.raycastTarget) return true;
            return false;
        }
    }
}
