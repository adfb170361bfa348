// Stands in for StrangeIoC's MVCSContext: binds the context's view, event bus, command and mediation binders,
// lets the subclass map its bindings (mapBindings), then dispatches ContextEvent.START.
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext : CrossContext
    {
        private readonly List<object> _viewCache = new List<object>();
        private bool _mapped;

        public MVCSContext() { }

        public MVCSContext(MonoBehaviour view) : base(view) { }

        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags) { }

        public MVCSContext(MonoBehaviour view, bool autoMapping) : base(view, autoMapping) { }

        /// <summary>The GameObject carrying the ContextView.</summary>
        public new GameObject contextView { get; set; }

        public ICommandBinder commandBinder { get; set; }

        public IEventDispatcher dispatcher { get; set; }

        public IMediationBinder mediationBinder { get; set; }

        public override IContext SetContextView(object view)
        {
            base.SetContextView(view);
            contextView = view is GameObject go ? go : (view as Component)?.gameObject;
            if (contextView == null) throw new ContextException("MVCSContext requires a ContextView of type MonoBehaviour");
            // Views made while the context starts (its START commands) find it through their ContextView.
            if (view is IContextView holder && holder.context == null) holder.context = this;
            return this;
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder).ToInject(false);
            injectionBinder.Bind<IContext>().ToValue(this).ToName(ContextKeys.CONTEXT).ToInject(false);
            injectionBinder.Bind<ICommandBinder>().To<CommandBinder>().ToSingleton();
            // A new dispatcher for each unnamed injection (a view's own), the context's bus by name.
            injectionBinder.Bind<IEventDispatcher>().To<EventDispatcher>();
            injectionBinder.Bind<IEventDispatcher>().To<EventDispatcher>().ToSingleton().ToName(ContextKeys.CONTEXT_DISPATCHER);
            injectionBinder.Bind<IMediationBinder>().To<MediationBinder>().ToSingleton();
            if (firstContext == this)
                injectionBinder.Bind<IEventDispatcher>().To<EventDispatcher>().ToSingleton().ToName(ContextKeys.CROSS_CONTEXT_DISPATCHER).CrossContext();
        }

        protected override void instantiateCoreComponents()
        {
            base.instantiateCoreComponents();
            injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW).ToInject(false);
            commandBinder = injectionBinder.GetInstance<ICommandBinder>();
            dispatcher = injectionBinder.GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
            mediationBinder = injectionBinder.GetInstance<IMediationBinder>();
            if (dispatcher is ITriggerProvider provider && commandBinder is ITriggerable triggerable) provider.AddTriggerable(triggerable);
        }

        protected override void postBindings()
        {
            base.postBindings();
            _mapped = true;
            var cached = _viewCache.ToArray();
            _viewCache.Clear();
            foreach (var view in cached) AddView(view);
        }

        public override void Launch()
        {
            dispatcher.Dispatch(ContextEvent.START);
        }

        public override void AddView(object view)
        {
            // Views stay cached until postBindings has run, so none is mediated while mapBindings
            // is still binding, unlike StrangeIoC, which mediates a view as soon as the mediation
            // binder exists and caches it only before that.
            if (!_mapped)
            {
                if (!_viewCache.Contains(view)) _viewCache.Add(view);
                return;
            }
            if (view is IView v) mediationBinder.Trigger(MediationEvent.AWAKE, v);
        }

        public override void RemoveView(object view)
        {
            if (_viewCache.Remove(view)) return;
            if (view is IView v && mediationBinder != null) mediationBinder.Trigger(MediationEvent.DESTROYED, v);
        }

        public override object GetComponent<T>(object name)
        {
            if (injectionBinder.GetBinding(typeof(T), name) == null) return null;
            return injectionBinder.GetInstance(typeof(T), name);
        }
    }
}
