/*
 * Connects dispatcher events to the general PopWindow on the same GameObject. OnRegister fetches
 * the window and runs its Init, and UpdateListener adds or removes handlers for fade-out, confirm,
 * reward, role-show, help, bankrupt-award, hide-all, authorize and escape events. The mediator
 * also listens to PermissionManager for lost permissions and rechecks external storage. Allow is
 * only logged. Deny shows a common tip. Deny_Anytime shows an authorize window whose confirm
 * button opens system settings and whose close button shows the same tip as Deny.
 */
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    public class PopMediator : NetworkMediator
    {
        protected PopWindow _popWindow { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            // GetComponent returns null if this GameObject has no PopWindow; Init would then
            // throw.
            _popWindow = this.gameObject.GetComponent<PopWindow>();
            _popWindow.Init();
        }

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "ViewFadeOut", OnViewFadeOut);
            dispatcher.UpdateListener(toAdd, "ShowConfirmWindow", OnShowConfirmWindow);
            dispatcher.UpdateListener(toAdd, "HideConfirmWindow", OnHideConfirmWindow);
            dispatcher.UpdateListener(toAdd, "ShowReceiveRewardView", OnShowRewardWindow);
            dispatcher.UpdateListener(toAdd, "CodeKeyEscapeEvent", OnEscapeEvent);
            dispatcher.UpdateListener(toAdd, "ShowRoleShowView", OnShowRoleShowView);
            dispatcher.UpdateListener(toAdd, "ShowHelpPopView", OnShowHelpPopView);
            dispatcher.UpdateListener(toAdd, "ShowBankruptAwardTip", OnShowBankryptAwardTip);
            dispatcher.UpdateListener(toAdd, "HideAllShowWindow", OnHideAllShowWindow);
            dispatcher.UpdateListener(toAdd, "ShowAuthorizeWindow", OnShowAuthorizeWindow);
            // This subscription goes through PermissionManager's own listener, not the context
            // dispatcher, and follows the same toAdd flag so it is removed together with the
            // others.
            VELLAVO.Manager.PermissionManager.Instance().UpdateListener(toAdd, "OverseeAndGetPermissionsLose", OnOverseePermissionLose);
        }

        private void OnHideAllShowWindow()
        {
            _popWindow.HideAllShowWindow();
        }

        private void OnShowHelpPopView()
        {
            _popWindow.ShowHelpPopView();
        }

        private void OnShowBankryptAwardTip(IEvent evt)
        {
            // A payload that is not a BankruptAwardNotify becomes null and is still passed to the
            // window.
            BankruptAwardNotify data = evt.data as BankruptAwardNotify;
            _popWindow.ShowBankruptAwardView(data);
        }

        /// <summary>
        /// 当子界面隐藏完成后
        /// </summary>
        /// <param name="evt">Evt.</param>
        public virtual void OnViewFadeOut(IEvent evt)
        {
            Debug.Log("OnViewFadeOut");
            UIView view = evt.data as UIView;

            _popWindow.OnViewFadeOut(view);
        }

        private void OnEscapeEvent()
        {
            _popWindow.OnHandleEsapeEvent();
        }

        private void OnShowConfirmWindow(IEvent evt)
        {
            IConfirmWindowInfo windowInfo = evt.data as IConfirmWindowInfo;
            _popWindow.ShowConfirmWindow(windowInfo);
        }

        private void OnHideConfirmWindow()
        {
            // No null guard here, so this depends on OnRegister having already set _popWindow.
            _popWindow.HideConfirmWindow();
        }

        private void OnShowAuthorizeWindow(IEvent evt)
        {
            ICommonAuthorizeInfo windowInfo = evt.data as ICommonAuthorizeInfo;
            _popWindow.ShowAuthorizeWindow(windowInfo);
        }

        private void OnHideAuthorizeWindow()
        {
            if(_popWindow != null)
            {
                _popWindow.HideAuthorizeWindow();
            }
        }

        private void OnShowRewardWindow(IEvent evt)
        {
            CommonRewardWindow windowInfo = evt.data as CommonRewardWindow;
            _popWindow.ShowRewardWindow(windowInfo);
        }

        private void OnShowRoleShowView(IEvent evt)
        {
            IRoleShowWindowInfo windowInfo = evt.data as IRoleShowWindowInfo;
            _popWindow.ShowRoleShowView(windowInfo);
        }

        private void OnOverseePermissionLose(IEvent evt)
        {
            // The callback receives the storage permission status; statuses other than the three
            // handled here fall through with no action.
            PermissionManager.Instance().CheckAndRequestPermissions(PermissionsGroup.EXTERNAL_STORAGE, (VELLAVO.Manager.PermissionsStatus ret) =>
                {
                    Debug.Log("login do callback");
                    if (ret == PermissionsStatus.Allow)
                    {
                        Debug.Log("have PermissionsGroup.EXTERNAL_STORAGE ");
                    }
                    else if (ret == Manager.PermissionsStatus.Deny)
                    {
                        // The localized template takes the localized storage-permission name as
                        // argument {0}; a template with a higher placeholder index would make
                        // string.Format throw.
                        string content = string.Format(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent"), VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
                        TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Authorize_Common_Tip);
                        config.Content = content;
                        dispatcher.Dispatch("ShowCommonTip", config);
                    }
                    else if (ret == Manager.PermissionsStatus.Deny_Anytime)
                    {
                        string content = string.Format(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("LosePermissionsWindowsContent"),
                            VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
                        // This dispatch is also picked up by this mediator's
                        // OnShowAuthorizeWindow, which passes the built info to
                        // PopWindow.ShowAuthorizeWindow.
                        dispatcher.Dispatch("ShowAuthorizeWindow", CommonAuthorizeView.WindowInfo()
                            .Content(content)
                            .ConfirmText(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("LoginPermissionsLoseWindowBtnText"))
                            .ShowBlackBg(true)
                            .ConfirmCallBack(RqSystemSetting , true)
                            .CloseCallBack(RqPermissionsCloseBtnEvent ));
                    }
                } ,true);
        }

        private void RqSystemSetting()
        {
            Debug.Log("RqSystemSetting");
            // Asks PermissionManager to open the system settings for the external-storage group so
            // the user can grant the permission there.
            PermissionManager.Instance().RequestSysytemSetting(PermissionsGroup.EXTERNAL_STORAGE );
        }

        private void RqPermissionsCloseBtnEvent()
        {
            // Builds the same tip as the Deny branch; change both together to keep the two
            // messages identical.
            string content = string.Format(VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("LosePermissionTipsContent"), VELLAVO.Manager.LocalizationManager.Instance().GetLocalizationText("StoragePermissionText"));
            TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Authorize_Common_Tip);
            config.Content = content;
            dispatcher.Dispatch("ShowCommonTip", config);
        }
    }
}
