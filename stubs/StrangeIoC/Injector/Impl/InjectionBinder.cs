// Stands in for StrangeIoC's InjectionBinder (with its cross-context part): bindings by key type and name; a
// binding bound over another hides it until it is unbound or renamed; cross-context bindings are shared by the
// contexts made while the first context lives.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinder : IInjectionBinder
    {
        private static readonly object NoName = new object();
        private readonly Dictionary<Type, Dictionary<object, InjectionBinding>> _bindings = new Dictionary<Type, Dictionary<object, InjectionBinding>>();

        public InjectionBinder()
        {
            injector = new Injector(this);
        }

        public IInjector injector { get; }

        public IInjectionBinder CrossContextBinder { get; set; }

        public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }

        public IInjectionBinding Bind(Type key)
        {
            var binding = new InjectionBinding(this, key);
            Register(binding);
            return binding;
        }

        public IInjectionBinding GetBinding<T>() { return GetBinding(typeof(T), null); }
        public IInjectionBinding GetBinding<T>(object name) { return GetBinding(typeof(T), name); }
        public IInjectionBinding GetBinding(Type key) { return GetBinding(key, null); }

        public IInjectionBinding GetBinding(Type key, object name)
        {
            if (_bindings.TryGetValue(key, out var slots) && slots.TryGetValue(name ?? NoName, out var binding)) return binding;
            return CrossContextBinder?.GetBinding(key, name);
        }

        public T GetInstance<T>() { return (T)GetInstance(typeof(T), null); }
        public T GetInstance<T>(object name) { return (T)GetInstance(typeof(T), name); }
        public object GetInstance(Type key) { return GetInstance(key, null); }

        public object GetInstance(Type key, object name)
        {
            var binding = GetBinding(key, name) as InjectionBinding;
            if (binding == null)
                throw new InjectionException("InjectionBinder has no binding for key: " + key + (name == null ? "" : ", name: " + name));
            return Instantiate(binding);
        }

        private object Instantiate(InjectionBinding binding)
        {
            switch (binding.type)
            {
                case InjectionBindingType.VALUE:
                    if (binding.toInject && !binding._valueInjected && binding.value != null)
                    {
                        binding._valueInjected = true;
                        injector.Inject(binding.value);
                    }
                    return binding.value;
                case InjectionBindingType.SINGLETON:
                    if (binding._instance == null)
                    {
                        // Kept before its own injection, so that two singletons may hold each other.
                        binding._instance = ((Injector)injector).Create(binding.ConcreteType);
                        if (binding.toInject) injector.Inject(binding._instance);
                    }
                    return binding._instance;
                default:
                    var instance = ((Injector)injector).Create(binding.ConcreteType);
                    if (binding.toInject) injector.Inject(instance);
                    return instance;
            }
        }

        public void Unbind<T>() { Unbind(typeof(T), null); }
        public void Unbind<T>(object name) { Unbind(typeof(T), name); }
        public void Unbind(Type key) { Unbind(key, null); }

        public void Unbind(Type key, object name)
        {
            if (_bindings.TryGetValue(key, out var slots) && slots.TryGetValue(name ?? NoName, out var binding)) Detach(binding);
            else CrossContextBinder?.Unbind(key, name);
        }

        internal void Register(InjectionBinding binding)
        {
            if (!_bindings.TryGetValue(binding.key, out var slots))
            {
                slots = new Dictionary<object, InjectionBinding>();
                _bindings[binding.key] = slots;
            }
            var slot = binding.name ?? NoName;
            slots.TryGetValue(slot, out binding._displaced);
            slots[slot] = binding;
        }

        /// <summary>Takes a binding out of its slot; what it hid comes back.</summary>
        internal void Detach(InjectionBinding binding)
        {
            if (!_bindings.TryGetValue(binding.key, out var slots)) return;
            var slot = binding.name ?? NoName;
            if (!slots.TryGetValue(slot, out var top)) return;
            if (top == binding)
            {
                if (binding._displaced != null) slots[slot] = binding._displaced;
                else slots.Remove(slot);
            }
            else
            {
                for (var b = top; b != null; b = b._displaced)
                {
                    if (b._displaced != binding) continue;
                    b._displaced = binding._displaced;
                    break;
                }
            }
            binding._displaced = null;
        }

        internal void Rename(InjectionBinding binding, object name)
        {
            Detach(binding);
            binding.name = name;
            Register(binding);
        }

        internal void MoveToCrossContext(InjectionBinding binding)
        {
            var cross = CrossContextBinder as InjectionBinder;
            if (cross == null || cross == this) return;
            Detach(binding);
            binding._owner = cross;
            cross.Register(binding);
        }
    }
}
