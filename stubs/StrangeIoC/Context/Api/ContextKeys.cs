// Stands in for StrangeIoC's ContextKeys: the names of the values every context binds.
namespace strange.extensions.context.api
{
    public enum ContextKeys
    {
        /// <summary>The context itself (IContext).</summary>
        CONTEXT,
        /// <summary>The GameObject carrying the ContextView.</summary>
        CONTEXT_VIEW,
        /// <summary>The context's event bus (IEventDispatcher).</summary>
        CONTEXT_DISPATCHER,
        /// <summary>The event bus shared by the contexts (IEventDispatcher).</summary>
        CROSS_CONTEXT_DISPATCHER,
    }
}
