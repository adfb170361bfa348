// Stands in for StrangeIoC's IInjector: fills an object's [Inject] members and runs its [PostConstruct] methods.
namespace strange.extensions.injector.api
{
    public interface IInjector
    {
        IInjectionBinder binder { get; }
        object Inject(object target);
        object Inject(object target, bool attemptConstructorInjection);
    }
}
