// Stands in for StrangeIoC's Context: made from its view, it maps its bindings and launches; the first living
// context takes in the views that find no context of their own.
using strange.extensions.context.api;

namespace strange.extensions.context.impl
{
    public class Context : IContext
    {
        /// <summary>The first context made (while its view lives); later contexts are added to it.</summary>
        public static IContext firstContext;

        protected bool autoStartup;

        public object contextView { get; set; }

        public Context() { }

        public Context(object view) : this(view, ContextStartupFlags.AUTOMATIC) { }

        public Context(object view, bool autoMapping)
            : this(view, autoMapping ? ContextStartupFlags.AUTOMATIC : ContextStartupFlags.MANUAL_MAPPING | ContextStartupFlags.MANUAL_LAUNCH) { }

        public Context(object view, ContextStartupFlags flags)
        {
            if (firstContext == null || IsGone(firstContext.GetContextView())) firstContext = this;
            else firstContext.AddContext(this);
            SetContextView(view);
            addCoreComponents();
            autoStartup = (flags & ContextStartupFlags.MANUAL_LAUNCH) != ContextStartupFlags.MANUAL_LAUNCH;
            if ((flags & ContextStartupFlags.MANUAL_MAPPING) != ContextStartupFlags.MANUAL_MAPPING) Start();
        }

        private static bool IsGone(object view)
        {
            if (view is UnityEngine.Object o) return o == null;
            return view == null;
        }

        public virtual IContext SetContextView(object view)
        {
            contextView = view;
            return this;
        }

        public virtual object GetContextView() { return contextView; }

        protected virtual void addCoreComponents() { }

        protected virtual void instantiateCoreComponents() { }

        /// <summary>Where a context binds its injections, mediators and commands.</summary>
        protected virtual void mapBindings() { }

        protected virtual void postBindings() { }

        public virtual IContext Start()
        {
            instantiateCoreComponents();
            mapBindings();
            postBindings();
            if (autoStartup) Launch();
            return this;
        }

        public virtual void Launch() { }

        public virtual IContext AddContext(IContext context) { return this; }

        public virtual IContext RemoveContext(IContext context)
        {
            if (context == firstContext) firstContext = null;
            return this;
        }

        public virtual void AddView(object view) { }

        public virtual void RemoveView(object view) { }

        public virtual object GetComponent<T>() { return GetComponent<T>(null); }

        public virtual object GetComponent<T>(object name) { return null; }

        /// <summary>Called when the context's view is destroyed.</summary>
        public virtual void OnRemove()
        {
            if (firstContext == this) firstContext = null;
        }
    }
}
