// Stands in for StrangeIoC's ICommandBinder: event keys to the commands run when they are dispatched.
namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        ICommandBinding Bind(object key);
        ICommandBinding Bind<T>();
        ICommandBinding GetBinding(object key);
        void Unbind(object key);
        void ReactTo(object key);
        void ReactTo(object key, object data);
        void ReleaseCommand(ICommand command);
        void Stop(object key);
    }
}
