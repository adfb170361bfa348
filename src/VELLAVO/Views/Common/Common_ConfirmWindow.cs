/*
 * Fluent contract for setting up a confirm window. It takes the title, content and button texts,
 * and confirm and cancel actions given either as StrangeIoC IEvent values with an object payload
 * or as parameterless callbacks. Each action has its own fade-out flag, stored in _confirmFadeOut
 * and _cancelFadeOut.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
namespace VELLAVO.Views
{
	public delegate void ConfirmWindowDelegate();
	public interface ICommonConfirmInfo {
		string _showTitle { get; set; }
		string _showContent { get; set; }
		string _showConfirmBtnText {get; set;}
		string _showCancelBtnText { get; set;}
		
		IEvent _confirmEvent {get; set;}
		IEvent _cancelEvent { get; set;}

        ConfirmWindowDelegate _confirmCallBack { get; set; }
        ConfirmWindowDelegate _cancelCallBack { get; set; }

		bool _confirmFadeOut {get; set;}
		bool _cancelFadeOut {get; set;}
		
		ICommonConfirmInfo Title(string strTitle);
		ICommonConfirmInfo Content (string strContent);
		ICommonConfirmInfo ConfirmText(string strOKText);
		ICommonConfirmInfo CancelText (string strCancelText);

		/// <summary>
		/// Each isFadeOut default of true is taken from this interface when a call goes through an
		/// ICommonConfirmInfo reference.
		/// </summary>
		ICommonConfirmInfo CancelEvent(string strEventName, bool isFadeOut = true);
		
		ICommonConfirmInfo  CancelParameter (object eventData);
		ICommonConfirmInfo ConfirmEvent(string strEventName, bool isFadeOut = true);
		
		ICommonConfirmInfo ConfirmParameter (object eventData);

		ICommonConfirmInfo ConfirmCallBack (ConfirmWindowDelegate pcwDelegate, bool isFadeOut = true);

		ICommonConfirmInfo CancelCallBack (ConfirmWindowDelegate pcwDelegate, bool isFadeOut = true);
	}
}
