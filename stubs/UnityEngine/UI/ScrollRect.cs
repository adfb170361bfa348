// Stand-in for Unity's ScrollRect: content, settings and normalized position held (onValueChanged when it changes); a drag moves the content,
// and so does its horizontal scrollbar's value.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private Vector2 m_NormalizedPosition = new Vector2(0, 1);
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [NonSerialized] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 _velocity;
        private bool _dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Scrollbar horizontalScrollbar
        {
            get => m_HorizontalScrollbar;
            set
            {
                if (isActiveAndEnabled && m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalFromScrollbar);
                m_HorizontalScrollbar = value;
                if (isActiveAndEnabled && m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalFromScrollbar);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalFromScrollbar);
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalFromScrollbar);
            base.OnDisable();
        }

        /// <summary>The scrollbar's value moves the content over the width the view does not show.</summary>
        private void SetHorizontalFromScrollbar(float value)
        {
            if (m_Content != null)
            {
                var hidden = m_Content.rect.width - ((RectTransform)transform).rect.width;
                m_Content.anchoredPosition = new Vector2(hidden > 0 ? -hidden * value : 0, m_Content.anchoredPosition.y);
            }
            horizontalNormalizedPosition = value;
        }

        /// <summary>
        /// Unity derives the normalized position from content and view bounds without clamping and
        /// fires onValueChanged from LateUpdate; this stub stores a value clamped to 0..1 and fires
        /// at once.
        /// </summary>
        private void SetNormalizedPosition(Vector2 value)
        {
            var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (v.x == m_NormalizedPosition.x && v.y == m_NormalizedPosition.y) return;
            m_NormalizedPosition = v;
            m_OnValueChanged.Invoke(v);
        }

        /// <summary>
        /// Read-only here; settable in Unity.
        /// </summary>
        public Vector2 normalizedPosition => m_NormalizedPosition;

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y));
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value));
        }

        public void StopMovement() { _velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            _velocity = Vector2.zero;
            _dragging = true;
        }

        /// <summary>Moves the content with the pointer on the scrolling axes; the normalized position follows as far as the content is larger than the view.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // Unity converts the pointer to the view's local space and applies its movement type;
            // here the raw delta moves the content without bounds.
            var delta = new Vector2(eventData.delta.x, m_Vertical ? eventData.delta.y : 0);
            if (m_Content == null) return;
            m_Content.anchoredPosition += delta;
            var hidden = m_Content.rect.size - ((RectTransform)transform).rect.size;
            var pos = m_NormalizedPosition;
            if (hidden.x > 0) pos.x -= delta.x / hidden.x;
            if (hidden.y > 0) pos.y -= delta.y / hidden.y;
            SetNormalizedPosition(pos);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Unlike Unity, no inertia follows: velocity is never set from the drag nor moves the
            // content.
            _dragging = false;
        }
    }
}
