// Stands in for StrangeIoC's IContextView: the behaviour holding a context.
namespace strange.extensions.context.api
{
    public interface IContextView
    {
        IContext context { get; set; }
    }
}
