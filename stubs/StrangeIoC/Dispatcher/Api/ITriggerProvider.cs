// Stands in for StrangeIoC's strange.extensions.dispatcher.api.ITriggerProvider.
namespace strange.extensions.dispatcher.api
{
    public interface ITriggerProvider
    {
        void AddTriggerable(ITriggerable target);
        void RemoveTriggerable(ITriggerable target);
        int Triggerables { get; }
    }
}
