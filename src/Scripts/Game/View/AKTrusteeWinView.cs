/*
 * Shows a full-screen mask while auto-play is on, which blocks the player's own input, and lets
 * the player ask to leave auto-play. Init must run first: it finds the mask, hooks up the cancel
 * button and subscribes to the show/hide event, and OnDestroy removes that subscription.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Basement;

namespace VELLAVO.Views
{
    // 托管中的遮罩：挡住自己的操作，点"取消托管"申请退出托管
    public class AKTrusteeWinView : UIBaseView
    {
        private const string C_PATH_MASK = "Mask";
        private const string C_PATH_BTN_CANCEL = "Mask/Button_CancelTrustee";

        private GameObject _objMask;

        public void Init()
        {
            _objMask = GetChildGameObject(C_PATH_MASK);
            Button btnCancel = GetChildUIButton(C_PATH_BTN_CANCEL);
            if (null != btnCancel)
            {
                btnCancel.onClick.AddListener(OnClickCancelTrustee);
            }
            // The mask starts hidden and stays hidden until a ShowMask event arrives carrying
            // true.
            ShowMask(false);
            if (null != Dispatcher)
            {
                Dispatcher.UpdateListener(true, TrusteeMaskEvent.ShowMask, OnShowMaskEvent);
            }
        }

        protected override void OnDestroy()
        {
            if (null != Dispatcher)
            {
                Dispatcher.UpdateListener(false, TrusteeMaskEvent.ShowMask, OnShowMaskEvent);
            }
            base.OnDestroy();
        }

        private void OnShowMaskEvent(IEvent evt)
        {
            // Any payload other than a boxed true hides the mask, including null and non-bool
            // data.
            ShowMask(evt.data is bool && (bool)evt.data);
        }

        private void ShowMask(bool bShow)
        {
            if (null != _objMask)
            {
                _objMask.SetActive(bShow);
            }
        }

        private void OnClickCancelTrustee()
        {
            VELLAVO.Manager.SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);
            // This handler only dispatches the request and does not hide the mask itself.
            Dispatcher.Dispatch("ApplyTrusteeOff");
        }
    }
}
