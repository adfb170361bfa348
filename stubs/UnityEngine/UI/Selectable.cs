// Stand-in for Unity's Selectable: interactable (with the CanvasGroups above it), press and selection state, the transition hook.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }

        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        private bool _pointerDown;
        private bool _pointerInside;

        public Transition transition { get => m_Transition; set => m_Transition = value; }

        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                var es = EventSystem.Existing;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
                Transit(false);
            }
        }

        /// <summary>Interactable, and no enabled CanvasGroup above says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            // Unlike Unity, a group with ignoreParentGroups set does not stop this walk up the
            // parents.
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        private SelectionState CurrentState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (_pointerDown) return SelectionState.Pressed;
                var es = EventSystem.Existing;
                if (es != null && es.currentSelectedGameObject == gameObject) return SelectionState.Selected;
                return _pointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        private void Transit(bool instant)
        {
            if (IsActive()) DoStateTransition(CurrentState, instant);
        }

        /// <summary>Unity tints or swaps the target graphic here; nothing is drawn in the stand-in.</summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Transit(true);
        }

        protected override void OnDisable()
        {
            // Unity also resets the target graphic's tint or sprite here; this stub only clears
            // the pointer flags.
            _pointerDown = false;
            _pointerInside = false;
            base.OnDisable();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Unlike Unity, this ignores the navigation mode and does not check
            // EventSystem.current for null.
            if (IsInteractable()) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            _pointerDown = true;
            Transit(false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _pointerDown = false;
            Transit(false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            _pointerInside = true;
            Transit(false);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            _pointerInside = false;
            Transit(false);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            Transit(false);
        }
    }
}
