// Stands in for StrangeIoC's IMediationBinding: mediationBinder.Bind<SomeView>().To<SomeMediator>().
using System;

namespace strange.extensions.mediation.api
{
    public interface IMediationBinding
    {
        Type key { get; }
        Type[] value { get; }
        IMediationBinding To<T>();
        IMediationBinding To(Type mediatorType);
    }
}
