/*
 * Sets up the guide scene's bindings. After the base mapping, four views get their mediators.
 * GuideStartCommand is then bound to START with Once(), so it runs a single time when the context
 * starts.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;
using VELLAVO.Views;

namespace VELLAVO.Main
{
    // 新手引导场景的context
    public class GuideContext : MVCSContext
    {
        public GuideContext(MonoBehaviour view) : base(view)
        {
        }

        protected override void mapBindings()
        {
            base.mapBindings();

            mediationBinder.Bind<PopupBoxStageView>().To<PopupBoxStageMediator>();
            mediationBinder.Bind<GuidePopWindow>().To<GuidePopMediator>();
            mediationBinder.Bind<DataLoadingView>().To<DataLoadingMediator>();
            mediationBinder.Bind<CommonTipWindows>().To<CommonTipMediator>();

            commandBinder.Bind(ContextEvent.START).To<GuideStartCommand>().Once();
        }
    }
}
