/*
 * Contract for a logic-layer forwarder around a strange IEventDispatcher: Init supplies the
 * dispatcher, UpdateListeners(true or false) adds or removes its listeners, and Destroy tears it
 * down.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Basement
{
    /// <summary>
    /// 逻辑层转发器
    /// </summary>
    public interface IEventProxy
    {
        IEventDispatcher _dispatcher { get; set; }
        void Init(IEventDispatcher dispatcher);
        void Destroy();
        void UpdateListeners(bool bAdd);
    }
}
