/*
 * Plain-class counterpart of BaseMonoService: each instance creates its own EventDispatcher and
 * forwards add and remove requests for both callback kinds to it.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace VELLAVO.Basement
{
    /// <summary>
    /// 他也是专门负责一个转发器，但是专门负责cache的部分
    /// </summary>
    public class BaseService : IEventService
    {
        /// <summary>
        /// 返回转发器  与下面的Proxy没有直接关系
        /// </summary>
        private IEventDispatcher m_dispatcher = new EventDispatcher();
        /// <summary>
        /// The getter always returns the dispatcher created with the object; there is no setter.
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
