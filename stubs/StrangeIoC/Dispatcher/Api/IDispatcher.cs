// Stands in for StrangeIoC's strange.extensions.dispatcher.api.IDispatcher.
namespace strange.extensions.dispatcher.api
{
    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }
}
