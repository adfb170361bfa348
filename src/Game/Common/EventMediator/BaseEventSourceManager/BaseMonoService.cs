/*
 * MonoBehaviour that owns an EventDispatcher created with each instance and lets other code add or
 * remove listeners on it, with overloads for callbacks that take the event and callbacks that take
 * nothing.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace VELLAVO.Basement
{
    public class BaseMonoService : MonoBehaviour, IEventService
    {
        private IEventDispatcher m_dispatcher = new EventDispatcher();
        /// <summary>
        /// Read-only, so the dispatcher created with the component cannot be swapped out.
        /// </summary>
        public IEventDispatcher _dispatcher { get { return m_dispatcher; } }

        public void UpdateListener(bool toAdd, object evt, EmptyCallback callback)
        {
            _dispatcher.UpdateListener(toAdd, evt, callback);
        }
        public void UpdateListener(bool toAdd, object evt, EventCallback callback)
        {
            _dispatcher.UpdateListener(toAdd, evt, callback);
        }
    }
}
