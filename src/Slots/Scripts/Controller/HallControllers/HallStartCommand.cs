/*
 * Starts the hall scene: gives the context's dispatcher to the shared managers, starts data
 * reporting, clears cached image records and attaches HallView to MainView.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using VELLAVO.Views;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    public class HallStartCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {
            ContinuPopViewManager.Instance().Init(dispatcher);
            ShopOrderManager.Instance().Init(dispatcher);
            AppDataReportManager.Instance().Init(dispatcher);
            NiudanTimerManager.Instance().Init(dispatcher);
            // Reporting starts only after AppDataReportManager has received the dispatcher two
            // lines above.
            AppDataReportManager.Instance().StartReport();
            ImageLoadMgr.GetInstance().RemoveAllImageInfo();
            ImageLoadMgr.GetInstance().RemoveAllRawImageInfo();

            //RoleManager
            {

                RoleManager.GetInstance().Init(dispatcher);
                
                RoleExperienceManager.GetInstance()._dispatcher = dispatcher;
            }

            {
                SceneInfoManager.Instance()._dispatcher = dispatcher;
            }

            // The view is added last, once every manager above has been initialised.
            contextView.transform.Find("MainView").gameObject.AddComponent<HallView>();
        }
    }
}
