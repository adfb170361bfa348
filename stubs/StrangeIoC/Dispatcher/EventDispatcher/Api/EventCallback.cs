// Stands in for StrangeIoC's EventCallback: a listener that takes the dispatched event.
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
}
