// Stands in for StrangeIoC's MediationBinding: one view type and the mediator types made for it.
using System;
using System.Collections.Generic;
using strange.extensions.mediation.api;

namespace strange.extensions.mediation.impl
{
    public class MediationBinding : IMediationBinding
    {
        private readonly List<Type> _mediators = new List<Type>();

        public MediationBinding(Type key) { this.key = key; }

        public Type key { get; }

        public Type[] value => _mediators.ToArray();

        public IMediationBinding To<T>() { return To(typeof(T)); }

        public IMediationBinding To(Type mediatorType)
        {
            // This stub throws as soon as the binding is made, while StrangeIoC makes the same
            // check only when the view is mapped.
            if (mediatorType == key) throw new MediationException("A view cannot be its own mediator: " + key);
            if (!_mediators.Contains(mediatorType)) _mediators.Add(mediatorType);
            return this;
        }
    }
}
