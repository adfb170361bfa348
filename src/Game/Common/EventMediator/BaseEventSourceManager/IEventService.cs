/*
 * Contract for the cache-side forwarder: it exposes a read-only dispatcher and adds or removes one
 * listener per call, with overloads for callbacks with and without an event argument.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Basement
{
    /// <summary>
    /// cache部分的转发器
    /// </summary>
    public interface IEventService
    {
        IEventDispatcher _dispatcher { get; }
        void UpdateListener(bool toAdd, object evt, EmptyCallback callback);
        void UpdateListener(bool toAdd, object evt, EventCallback callback);
    }
}
