/*
 * Plain-object proxy that registers listeners on a dispatcher handed in through Init, guarded by
 * _bInit. Only the first Init stores the dispatcher and adds listeners; later calls are ignored
 * until Destroy unregisters, clears the dispatcher and resets the flag, after which Init works
 * again.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace VELLAVO.Basement
{
    /// <summary>
    /// 这个类的意义也在于转发器
    /// 也是strange中使用dispatcher转发自身实现
    /// </summary>
    public class BaseProxy
        : IEventProxy
    {
        /// <summary>
        /// 返回监听消息,数据解析单位的唯一标记，理论上挂在Dispatcher提供子类单例挂载点
        /// </summary>
        public IEventDispatcher _dispatcher { get; set; }

        /// <summary>
        /// Public, so setting it from outside changes whether Init will run.
        /// </summary>
        public bool _bInit = false;

        public virtual void Init(IEventDispatcher dispatcher)
        {
            // A second Init is ignored even if it passes a different dispatcher; call Destroy
            // first to rebind.
            if (false == _bInit)
            {
                _dispatcher = dispatcher;
                _bInit = true;
                UpdateListeners(true);
            }
        }

        public virtual void Destroy()
        {
            UpdateListeners(false);
            _dispatcher = null;
            _bInit = false;
        }

        public virtual void UpdateListeners(bool bAdd)
        {
            if (_dispatcher != null)
            {
                //消息的转发  专门负责逻辑层
            }
        }
    }
}
