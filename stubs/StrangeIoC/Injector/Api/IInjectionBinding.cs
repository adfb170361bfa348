// Stands in for StrangeIoC's IInjectionBinding: Bind<T>().To<U>() / ToValue / ToSingleton / ToName / CrossContext.
using System;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        Type key { get; }
        object name { get; }
        object value { get; }
        InjectionBindingType type { get; }
        bool toInject { get; }
        bool isCrossContext { get; }

        IInjectionBinding To<T>();
        IInjectionBinding To(Type type);
        IInjectionBinding ToValue(object value);
        IInjectionBinding ToSingleton();
        IInjectionBinding ToName(object name);
        IInjectionBinding ToInject(bool value);
        IInjectionBinding CrossContext();
    }
}
