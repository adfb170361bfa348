// Stands in for StrangeIoC's InjectionBinding: one key type (and name) bound to a type, a shared instance or a value.
using System;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        internal InjectionBinder _owner;
        internal InjectionBinding _displaced;
        internal object _instance;
        internal bool _valueInjected;

        internal InjectionBinding(InjectionBinder owner, Type key)
        {
            _owner = owner;
            this.key = key;
            toInject = true;
        }

        public Type key { get; }
        public object name { get; internal set; }
        public object value { get; private set; }
        public InjectionBindingType type { get; private set; }
        public bool toInject { get; private set; }
        public bool isCrossContext { get; private set; }

        public IInjectionBinding To<T>() { return To(typeof(T)); }

        public IInjectionBinding To(Type type)
        {
            value = type;
            if (this.type == InjectionBindingType.VALUE) this.type = InjectionBindingType.DEFAULT;
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            this.value = value;
            type = InjectionBindingType.VALUE;
            _valueInjected = false;
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            if (type != InjectionBindingType.VALUE) type = InjectionBindingType.SINGLETON;
            return this;
        }

        public IInjectionBinding ToName(object name)
        {
            _owner.Rename(this, name);
            return this;
        }

        public IInjectionBinding ToInject(bool value)
        {
            toInject = value;
            return this;
        }

        public IInjectionBinding CrossContext()
        {
            isCrossContext = true;
            _owner.MoveToCrossContext(this);
            return this;
        }

        /// <summary>The type that is made for this binding: the bound type, or the key itself when none was given.</summary>
        internal Type ConcreteType => value as Type ?? key;
    }
}
