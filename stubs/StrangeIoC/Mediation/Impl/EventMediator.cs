// Stands in for StrangeIoC's EventMediator: a Mediator given the context's event bus, with the shortcuts the game's mediators call on it.
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.mediation.impl
{
    public class EventMediator : Mediator
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        protected void AddListener(object evt, EmptyCallback callback) { dispatcher.AddListener(evt, callback); }
        protected void RemoveListener(object evt, EmptyCallback callback) { dispatcher.RemoveListener(evt, callback); }
        protected void Dispatch(object evt) { dispatcher.Dispatch(evt); }
        protected void Dispatch(object evt, object data) { dispatcher.Dispatch(evt, data); }
    }
}
