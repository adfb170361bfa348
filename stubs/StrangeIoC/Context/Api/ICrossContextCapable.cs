// Stands in for StrangeIoC's ICrossContextCapable: a context sharing cross-context bindings.
using strange.extensions.injector.api;

namespace strange.extensions.context.api
{
    public interface ICrossContextCapable
    {
        IInjectionBinder injectionBinder { get; set; }
        void AssignCrossContext(ICrossContextCapable childContext);
    }
}
