/*
 * Connects dispatcher events to the injected CommonTipWindows. OnRegister calls Init on the
 * windows before base.OnRegister, and UpdateListener adds or removes all eight handlers together.
 * The scene loading handlers also update SceneLoadingManager.IsShowLoading before calling the
 * window.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using VELLAVO.CtrlEvent;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    /// <summary>
    /// 常用提示和加载界面的中介：把场景里派发的提示/加载事件交给CommonTipWindows
    /// </summary>
    public class CommonTipMediator : NetworkMediator
    {
        [Inject]
        public CommonTipWindows _tipWindows { get; set; }

        public override void OnRegister()
        {
            _tipWindows.Init();
            base.OnRegister();
        }

        protected override void UpdateListener(bool toAdd)
        {
            // The same toAdd flag is passed for every event, so registration and removal stay
            // symmetric.
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, MainEvent.ShowCommonTip, OnShowCommonTip);
            dispatcher.UpdateListener(toAdd, MainEvent.HideCommonTip, OnHideCommonTip);
            dispatcher.UpdateListener(toAdd, MainEvent.ShowSceneLoading, OnShowSceneLoading);
            dispatcher.UpdateListener(toAdd, MainEvent.CancelSceneLoading, OnCancelSceneLoading);
            dispatcher.UpdateListener(toAdd, MainEvent.HideSceneLoading, OnHideSceneLoading);
            dispatcher.UpdateListener(toAdd, MainEvent.SceneReadyLoading, OnSceneReadyLoading);
            dispatcher.UpdateListener(toAdd, MainEvent.ShowModeBigLoading, OnShowModeBigLoading);
            dispatcher.UpdateListener(toAdd, MainEvent.HideModeBigLoading, OnHideModeBigLoading);
        }

        private void OnShowCommonTip(IEvent evt)
        {
            // A payload that is not a TipParamConfig arrives as null through the as cast.
            _tipWindows.ShowTipWindows(evt.data as TipParamConfig);
        }

        private void OnHideCommonTip(IEvent evt)
        {
            // Hiding needs a Type_Common_Tip payload; any other data, including null, is ignored.
            if (evt.data is Type_Common_Tip)
            {
                _tipWindows.HideTipWindows((Type_Common_Tip)evt.data);
            }
        }

        private void OnShowSceneLoading()
        {
            // Showing marks loading true in SceneLoadingManager; both cancel and hide set it back
            // to false.
            SceneLoadingManager.Instance().IsShowLoading = true;
            _tipWindows.ShowSceneLoading();
        }

        private void OnCancelSceneLoading()
        {
            SceneLoadingManager.Instance().IsShowLoading = false;
            _tipWindows.CancelSceneLoading();
        }

        private void OnHideSceneLoading()
        {
            SceneLoadingManager.Instance().IsShowLoading = false;
            _tipWindows.HideSceneLoading();
        }

        private void OnSceneReadyLoading()
        {
            _tipWindows.SceneReadyLoading();
        }

        private void OnShowModeBigLoading()
        {
            _tipWindows.ShowModeBigLoading();
        }

        private void OnHideModeBigLoading()
        {
            _tipWindows.HideModeBigLoading();
        }
    }
}
