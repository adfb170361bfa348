/*
 * Gives room widgets an injected context-wide event dispatcher, so their events go straight onto
 * the shared context bus.
 */
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Views;

namespace VELLAVO.Basement
{
    // 房间内的控件view：事件直接发到上下文的总线上
    public class UIBaseView : UIView
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher Dispatcher { get; set; }
    }
}
