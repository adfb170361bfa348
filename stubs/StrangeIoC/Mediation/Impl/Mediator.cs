// Stands in for StrangeIoC's Mediator: the MonoBehaviour the mediation binder adds beside a view.
using strange.extensions.context.api;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class Mediator : MonoBehaviour, IMediator
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        /// <summary>Before injection.</summary>
        public virtual void PreRegister() { }

        /// <summary>After injection: the view is set, listeners can be added.</summary>
        public virtual void OnRegister() { }

        /// <summary>When the view is destroyed.</summary>
        public virtual void OnRemove() { }
    }
}
