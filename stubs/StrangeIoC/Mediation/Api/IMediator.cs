// Stands in for StrangeIoC's IMediator: made beside a view, told when it is registered and removed.
using UnityEngine;

namespace strange.extensions.mediation.api
{
    public interface IMediator
    {
        GameObject contextView { get; set; }
        void PreRegister();
        void OnRegister();
        void OnRemove();
    }
}
