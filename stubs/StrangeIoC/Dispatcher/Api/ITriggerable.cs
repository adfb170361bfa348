// Stands in for StrangeIoC's strange.extensions.dispatcher.api.ITriggerable: something a dispatcher passes each event to.
namespace strange.extensions.dispatcher.api
{
    public interface ITriggerable
    {
        /// <summary>Returns false to stop the dispatch.</summary>
        bool Trigger(object key, object data);
    }
}
