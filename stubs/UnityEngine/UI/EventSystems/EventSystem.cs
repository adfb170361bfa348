// Stand-in for Unity's EventSystem: the current one (made on demand) and the selected object; no pointer is ever over the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem _current;
        private GameObject _selected;

        public static EventSystem current
        {
            get
            {
                if (_current == null) _current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return _current;
            }
            set => _current = value;
        }

        /// <summary>The current one if there is one, without making it.</summary>
        internal static EventSystem Existing => _current == null ? null : _current;

        public GameObject currentSelectedGameObject => _selected == null ? null : _selected;

        public bool IsPointerOverGameObject() { return false; }

        public bool IsPointerOverGameObject(int pointerId) { return false; }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == _selected) return;
            _selected = selected;
            if (selected != null) EventDispatch.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_current == null) _current = this;
        }

        protected override void OnDisable()
        {
            if (_current == (object)this) _current = null;
            base.OnDisable();
        }
    }
}
