// Stands in for StrangeIoC's CrossContext: a context with an injection binder whose CrossContext() bindings are
// kept by the first context and seen by the contexts added to it.
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl
{
    public class CrossContext : Context, ICrossContextCapable
    {
        private IInjectionBinder _injectionBinder;

        public CrossContext() { }

        public CrossContext(object view) : base(view) { }

        public CrossContext(object view, ContextStartupFlags flags) : base(view, flags) { }

        public CrossContext(object view, bool autoMapping) : base(view, autoMapping) { }

        public virtual IInjectionBinder injectionBinder
        {
            get => _injectionBinder ?? (_injectionBinder = new InjectionBinder());
            set => _injectionBinder = value;
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            if (firstContext == this) injectionBinder.CrossContextBinder = new InjectionBinder();
        }

        public override IContext AddContext(IContext context)
        {
            base.AddContext(context);
            if (context is ICrossContextCapable child) AssignCrossContext(child);
            return this;
        }

        public virtual void AssignCrossContext(ICrossContextCapable childContext)
        {
            // Only the binder is shared here; StrangeIoC also hands on its cross-context
            // dispatcher.
            childContext.injectionBinder.CrossContextBinder = injectionBinder.CrossContextBinder;
        }
    }
}
