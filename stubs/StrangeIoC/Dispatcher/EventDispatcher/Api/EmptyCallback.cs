// Stands in for StrangeIoC's EmptyCallback: a listener that takes no event.
namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EmptyCallback();
}
