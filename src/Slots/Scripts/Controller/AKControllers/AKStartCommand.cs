/*
 * Sets up the AK room scene when its context starts: clears cached image records, gives the
 * context's event dispatcher to the shared managers, starts data reporting, attaches AKGameRoom to
 * MainView and shows or hides the common light by the saved quality setting.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using VELLAVO.Views;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    public class AKStartCommand : EventCommand
    {
        const string C_LOCATION_LIGHT = "MainView/ModelRoot/Light_Common";

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }
        public override void Execute()
        {
            // Both image caches are cleared before any view is attached, so the room starts
            // without records left from the previous scene.
            ImageLoadMgr.GetInstance().RemoveAllImageInfo();
            ImageLoadMgr.GetInstance().RemoveAllRawImageInfo();

            RoomPopUpManager.Instance().Init(dispatcher);
            ShopOrderManager.Instance().Init(dispatcher);
            NiudanTimerManager.Instance().Init(dispatcher);
            AppDataReportManager.Instance().Init(dispatcher);
            AppDataReportManager.Instance().StartReport();

            //RoleManager
            {
                RoleManager.GetInstance().Init(dispatcher);
                
                RoleExperienceManager.GetInstance()._dispatcher = dispatcher;
            }
            {
                SceneInfoManager.Instance()._dispatcher = dispatcher;
            }

            contextView.transform.Find("MainView").gameObject.AddComponent<AKGameRoom>();

            //Light初始化设置
            Transform light = contextView.transform.Find(C_LOCATION_LIGHT);
            if (light != null)
            {
                // A missing ScreenQuality key reads as 1, so the light stays on by default; any
                // other saved value turns it off.
                bool isActive = PlayerPrefs.GetFloat("ScreenQuality", 1) == 1;
                light.gameObject.SetActive(isActive);
            }
        }
    }
}
