/*
 * Fluent contract for setting up an authorization prompt. It takes the content and confirm button
 * text, and close and confirm actions given either as StrangeIoC IEvent values with an object
 * payload or as parameterless callbacks. It also has a confirm fade-out flag and a
 * black-background flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
	public delegate void CommonAuthorizeViewDelegate();
	public interface ICommonAuthorizeInfo {
		string _showContent { get; set; }
		string _showConfirmBtnText {get; set;}
		
		IEvent _confirmEvent {get; set;}
		IEvent _closeEvent { get; set;}

        CommonAuthorizeViewDelegate _confirmCallBack { get; set; }
        CommonAuthorizeViewDelegate _closeCallBack { get; set; }

		bool _confirmFadeOut {get; set;}
		bool _showBlackBg { get; set;}
		
		ICommonAuthorizeInfo Content (string strContent);

		ICommonAuthorizeInfo ConfirmText(string strOKText);

		ICommonAuthorizeInfo CloseEvent(string strEventName);
		
		ICommonAuthorizeInfo  CloseParameter (object eventData);

		ICommonAuthorizeInfo CloseCallBack(CommonAuthorizeViewDelegate pcwDelegate);

		/// <summary>
		/// isFadeOut defaults to true. A default in an interface applies to calls made through the
		/// interface type, whatever default the implementing class declares.
		/// </summary>
		ICommonAuthorizeInfo ConfirmEvent(string strEventName, bool isFadeOut = true);

		ICommonAuthorizeInfo ConfirmParameter (object eventData);

		ICommonAuthorizeInfo ConfirmCallBack (CommonAuthorizeViewDelegate pcwDelegate, bool isFadeOut = true);

		ICommonAuthorizeInfo ShowBlackBg(bool isShowBlackBg);
	}
}
