// Stands in for StrangeIoC's IEvent: what a listener receives.
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEvent
    {
        object type { get; set; }
        IEventDispatcher target { get; set; }
        object data { get; set; }
    }
}
