// Stands in for StrangeIoC's TmEvent: the event an EventDispatcher hands its listeners.
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class TmEvent : IEvent
    {
        public object type { get; set; }
        public IEventDispatcher target { get; set; }
        public object data { get; set; }

        public TmEvent() { }

        public TmEvent(object type, IEventDispatcher target, object data)
        {
            this.type = type;
            this.target = target;
            this.data = data;
        }
    }
}
