// Stands in for StrangeIoC's IInjectionBinder: the bindings of one context, and the instances they give.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinder
    {
        IInjector injector { get; }
        IInjectionBinder CrossContextBinder { get; set; }

        IInjectionBinding Bind<T>();
        IInjectionBinding Bind(Type key);
        IInjectionBinding GetBinding<T>();
        IInjectionBinding GetBinding<T>(object name);
        IInjectionBinding GetBinding(Type key);
        IInjectionBinding GetBinding(Type key, object name);
        T GetInstance<T>();
        T GetInstance<T>(object name);
        object GetInstance(Type key);
        object GetInstance(Type key, object name);
        void Unbind<T>();
        void Unbind<T>(object name);
        void Unbind(Type key);
        void Unbind(Type key, object name);
    }
}
