// Stands in for StrangeIoC's View: in Awake it looks up the hierarchy for a ContextView with a context and
// registers there (its mediators are made); if none is found, Start tries again and falls back on
// Context.firstContext; OnDestroy removes it (its mediators get OnRemove).
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour, IView
    {
        private IContext _context;
        protected bool registerWithContext = true;

        public bool requiresContext { get; set; } = true;

        public virtual bool autoRegisterWithContext
        {
            get => registerWithContext;
            set => registerWithContext = value;
        }

        public bool registeredWithContext { get; set; }

        protected virtual void Awake()
        {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, false);
        }

        protected virtual void Start()
        {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, true);
        }

        protected virtual void OnDestroy()
        {
            bubbleToContext(this, false, false);
        }

        /// <summary>Adds the view to (or removes it from) the context above it; on the final try, the first context.</summary>
        protected virtual void bubbleToContext(MonoBehaviour view, bool toAdd, bool finalTry)
        {
            if (!toAdd)
            {
                var registered = _context;
                _context = null;
                if (registered != null) registered.RemoveView(view);
                return;
            }
            var context = FindContext(view.transform);
            if (context == null && requiresContext && finalTry)
            {
                context = Context.firstContext;
                if (context == null)
                {
                    Debug.LogError("A view was added with no context. Views must be added into the hierarchy of their ContextView.\nView: " + view);
                    return;
                }
            }
            if (context == null) return;
            _context = context;
            registeredWithContext = true;
            context.AddView(view);
        }

        private static IContext FindContext(Transform start)
        {
            for (var t = start; t != null; t = t.parent)
            {
                // TryGetComponent: GetComponent on a placeholder object would add the component.
                if (t.gameObject.TryGetComponent<ContextView>(out var contextView) && contextView != null && contextView.context != null)
                    return contextView.context;
            }
            return null;
        }
    }
}
