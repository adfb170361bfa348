/*
 * Prepares the guide scene: starts data reporting, places an instance of the cached BoxPopup
 * prefab under GuideCanvas, then attaches the popup stage and guide window views.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using VELLAVO.Views;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Main
{
    public class GuideStartCommand : EventCommand
    {
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        public override void Execute()
        {            
            AppDataReportManager.Instance().StartReport();
            //BoxPopup预加载
            GameObject prefabBox = AssetCacheManager.Instance().LoadGameObjectWithCache("BoxPopup");
            Transform box = contextView.transform.Find("MainView/GuideCanvas");
            // Placing the popup is skipped when either the cached prefab or the GuideCanvas node
            // is missing; the two views below are still attached.
            if (prefabBox != null && box != null)
            {
                GameObject boxInstance = GameObject.Instantiate(prefabBox, box);
                // Renamed so the instance goes by BoxPopup rather than the clone name Unity gives
                // it.
                boxInstance.name = "BoxPopup";
                boxInstance.gameObject.SetActive(true);
            }
            contextView.transform.Find("MainView").gameObject.AddComponent<PopupBoxStageView>();
            contextView.transform.Find("MainView/GuideCanvas/PopWindows").gameObject.AddComponent<GuidePopWindow>();
        }
    }
}
