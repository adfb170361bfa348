// Stands in for StrangeIoC's IMediationBinder: view types to mediator types.
using System;

namespace strange.extensions.mediation.api
{
    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();
        IMediationBinding Bind(Type viewType);
        IMediationBinding GetBinding(Type viewType);
        void Unbind<T>();
        void Unbind(Type viewType);
        void Trigger(MediationEvent evt, IView view);
    }
}
