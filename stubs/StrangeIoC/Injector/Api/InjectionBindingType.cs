// Stands in for StrangeIoC's InjectionBindingType: a new instance each time, one shared instance, or a given value.
namespace strange.extensions.injector.api
{
    public enum InjectionBindingType
    {
        DEFAULT,
        SINGLETON,
        VALUE,
    }
}
