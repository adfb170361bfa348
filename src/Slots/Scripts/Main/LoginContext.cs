/*
 * Binds the login scene's four views to their mediators after the base mapping. LoginStartCommand
 * is bound to START with Once(), so it runs a single time when the context starts.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Views;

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

            mediationBinder.Bind<LoginMainView>().To<LoginMainMediator>();
            mediationBinder.Bind<LoginPopWindow>().To<LoginPopMediator>();
            mediationBinder.Bind<DataLoadingView>().To<DataLoadingMediator>();
            mediationBinder.Bind<CommonTipWindows>().To<CommonTipMediator>();

            commandBinder.Bind(ContextEvent.START).To<LoginStartCommand>().Once();
        }
    }
}
