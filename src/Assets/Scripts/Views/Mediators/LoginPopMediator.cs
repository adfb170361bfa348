/*
 * Connects dispatcher events to the LoginPopWindow on the same GameObject. OnRegister fetches that
 * component and runs its Init. UpdateListener adds or removes handlers for view fade-out, confirm,
 * escape, update-announcement and authorize events. Each handler casts the event payload and hands
 * it to the window.
 */
using UnityEngine;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using VELLAVO.Manager;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
	public class LoginPopMediator : NetworkMediator
	{
		protected LoginPopWindow _popWindow { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			// GetComponent returns null if this GameObject has no LoginPopWindow; the Init call
			// would then throw.
			_popWindow = this.gameObject.GetComponent<LoginPopWindow>();
			_popWindow.Init();
		}


		protected override void UpdateListener(bool toAdd)
		{
			base.UpdateListener(toAdd);
			// The toAdd flag drives both subscribing and unsubscribing, so every event listed here
			// is removed as symmetrically as it is added.
			dispatcher.UpdateListener(toAdd, "ViewFadeOut", OnViewFadeOut);
			dispatcher.UpdateListener(toAdd, "ShowConfirmWindow", OnShowConfirmWindow);
			dispatcher.UpdateListener(toAdd, "HideConfirmWindow", OnHideConfirmWindow);
			dispatcher.UpdateListener(toAdd, "CodeKeyEscapeEvent", OnEscapeEvent);
			dispatcher.UpdateListener(toAdd, "ShowUpdateAnnounceView", OnShowUpdateAnnounceView);
            dispatcher.UpdateListener(toAdd, "ShowAuthorizeWindow", OnShowAuthorizeWindow);
		}

        public virtual void OnViewFadeOut(IEvent evt)
        {
            Debug.Log("OnViewFadeOut");
            // The as casts here and in the other handlers yield null on a payload of the wrong
            // type, and that null is passed on to the window unchanged.
            UIView view = evt.data as UIView;

            _popWindow.OnViewFadeOut(view);
        }

        private void OnEscapeEvent()
        {
            Debug.Log("OnEscapeEvent");
            _popWindow.OnHandleEsapeEvent();
        }

        private void OnShowConfirmWindow(IEvent evt)
        {
            IConfirmWindowInfo windowInfo = evt.data as IConfirmWindowInfo;
            _popWindow.ShowConfirmWindow(windowInfo);
        }

        private void OnHideConfirmWindow()
        {
            // Guards against a hide event arriving before OnRegister has set the window.
            if (_popWindow != null)
            {
                _popWindow.HideConfirmWindow();
            }
        }

        private void OnShowAuthorizeWindow(IEvent evt)
        {
            ICommonAuthorizeInfo windowInfo = evt.data as ICommonAuthorizeInfo;
            _popWindow.ShowAuthorizeWindow(windowInfo);
        }

        private void OnHideAuthorizeWindow()
        {
            if (_popWindow != null)
            {
                _popWindow.HideAuthorizeWindow();
            }
        }

		private void OnShowUpdateAnnounceView(IEvent evt)
		{
			// The payload must be an object[] with at least two items: [0] a boxed bool for forced
			// update and [1] a VersionInfo.
			if(evt == null || evt.data == null)
			{
				Debug.LogError("LoginPopMediator::OnShowUpdateAnnounceView is error,evt is null");
				return;
			}
			var obj = evt.data as object[];
			if(obj == null || obj.Length < 2)
			{
				Debug.LogError("LoginPopMediator::OnShowUpdateAnnounceView is error,obj is null");
				return;
			}
			
			// The cast to bool throws if obj[0] is not a bool, while obj[1] merely becomes null if
			// it is not a VersionInfo.
			bool isForcedUpdate = (bool)obj[0];
			VELLAVO.ApiModel.VersionInfo versionInfo = obj[1] as VELLAVO.ApiModel.VersionInfo;
			_popWindow.ShowUpdateAnnounceView(isForcedUpdate, versionInfo);
		}
	}
}
