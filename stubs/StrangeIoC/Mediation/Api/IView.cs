// Stands in for StrangeIoC's IView: a behaviour that registers with its context.
namespace strange.extensions.mediation.api
{
    public interface IView
    {
        bool requiresContext { get; set; }
        bool registeredWithContext { get; set; }
        bool autoRegisterWithContext { get; }
    }
}
