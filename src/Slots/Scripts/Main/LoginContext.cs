using strange.extensions.context.impl;
using UnityEngine;

namespace VELLAVO.Main
{
    // 登录场景的context
    public class LoginContext : MVCSContext
    {
        public LoginContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();
            // 登录界面的view/mediator与ContextEvent.START的启动命令在这里绑定
        }
    }
}
