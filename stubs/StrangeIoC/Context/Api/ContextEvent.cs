// Stands in for StrangeIoC's ContextEvent: what a context dispatches as it launches.
namespace strange.extensions.context.api
{
    public enum ContextEvent
    {
        START,
    }
}
