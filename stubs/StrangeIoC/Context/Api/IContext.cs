// Stands in for StrangeIoC's IContext.
namespace strange.extensions.context.api
{
    public interface IContext
    {
        IContext Start();
        void Launch();
        IContext AddContext(IContext context);
        IContext RemoveContext(IContext context);
        void AddView(object view);
        void RemoveView(object view);
        object GetContextView();
        object GetComponent<T>();
        object GetComponent<T>(object name);
        void OnRemove();
    }
}
