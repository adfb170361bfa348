// Stands in for StrangeIoC's EventView: a View given its own dispatcher (a new EventDispatcher, as
// StrangeIoC binds unnamed IEventDispatcher injections); its mediator listens on it.
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.mediation.impl
{
    public class EventView : View
    {
        [Inject]
        public IEventDispatcher dispatcher { get; set; }
    }
}
