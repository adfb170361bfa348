// Stands in for StrangeIoC's MediationBinder: when a view registers, it is injected and each mediator bound to
// its exact type is added to the view's GameObject, injected (the view bound as its own type meanwhile) and
// registered; when the view goes, its mediators are told OnRemove.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class MediationBinder : IMediationBinder
    {
        private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();
        private readonly Dictionary<IView, List<MonoBehaviour>> _mediators = new Dictionary<IView, List<MonoBehaviour>>(ReferenceEqualityComparer.Instance);

        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        public IMediationBinding Bind<T>() { return Bind(typeof(T)); }

        public IMediationBinding Bind(Type viewType)
        {
            if (!_bindings.TryGetValue(viewType, out var binding))
            {
                binding = new MediationBinding(viewType);
                _bindings[viewType] = binding;
            }
            return binding;
        }

        public IMediationBinding GetBinding(Type viewType)
        {
            return _bindings.TryGetValue(viewType, out var binding) ? binding : null;
        }

        public void Unbind<T>() { Unbind(typeof(T)); }

        public void Unbind(Type viewType) { _bindings.Remove(viewType); }

        public void Trigger(MediationEvent evt, IView view)
        {
            if (view == null) return;
            switch (evt)
            {
                case MediationEvent.AWAKE:
                    view.registeredWithContext = true;
                    // Only the view itself is injected here; StrangeIoC also injects the views
                    // below it that have not yet registered and marks them as registered.
                    injectionBinder.injector.Inject(view, false);
                    var binding = GetBinding(view.GetType());
                    if (binding != null) MapView(view, binding);
                    break;
                case MediationEvent.DESTROYED:
                    UnmapView(view);
                    break;
            }
        }

        private void MapView(IView view, IMediationBinding binding)
        {
            var mono = (MonoBehaviour)view;
            var viewType = view.GetType();
            foreach (var mediatorType in binding.value)
            {
                var mediator = (MonoBehaviour)mono.gameObject.AddComponent(mediatorType);
                if (!_mediators.TryGetValue(view, out var list))
                {
                    list = new List<MonoBehaviour>();
                    _mediators[view] = list;
                }
                list.Add(mediator);
                if (mediator is IMediator m) m.PreRegister();
                injectionBinder.Bind(viewType).ToValue(view).ToInject(false);
                try { injectionBinder.injector.Inject(mediator); }
                finally { injectionBinder.Unbind(viewType); }
                if (mediator is IMediator registered) registered.OnRegister();
            }
        }

        private void UnmapView(IView view)
        {
            if (!_mediators.TryGetValue(view, out var list)) return;
            _mediators.Remove(view);
            foreach (var mediator in list)
                if (mediator is IMediator m) m.OnRemove();
        }
    }
}
