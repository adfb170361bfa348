/*
 * Strange EventMediator base that ties listener registration to the mediator lifecycle: OnRegister
 * does base setup and then adds listeners, while OnRemove removes them before base teardown runs.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

namespace VELLAVO.Basement
{
    public class BaseMediator
        : EventMediator
    {
        #region 界面的转发器，处理MB下绑定的事件注册情况。

        #region 注册事件监听者(使用BaseMediator自身Dispatcher实现)
        public override void OnRegister()
        {
            base.OnRegister();
            UpdateListeners(true);
        }
        public override void OnRemove()
        {

            UpdateListeners(false);
            base.OnRemove();
        }
        /// <summary>
        /// Overrides should add on true and remove the same listeners on false so the two lifecycle
        /// calls stay symmetrical.
        /// </summary>
        public virtual void UpdateListeners(bool bAdd)
        {
            //消息的转发    现在专门负责View层
        }
        #endregion

        #endregion
    }



}
