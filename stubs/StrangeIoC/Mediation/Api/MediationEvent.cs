// Stands in for StrangeIoC's MediationEvent: what happens to a view that the mediation binder reacts to.
namespace strange.extensions.mediation.api
{
    public enum MediationEvent
    {
        AWAKE,
        DESTROYED,
    }
}
