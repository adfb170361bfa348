// Stands in for StrangeIoC's ContextView: the MonoBehaviour at the top of a scene's views, holding its context
// (a subclass makes it in Awake: context = new XContext(this)).
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour, IContextView
    {
        public IContext context { get; set; }

        protected virtual void OnDestroy()
        {
            if (context != null) context.OnRemove();
        }
    }
}
