/*
 * Declares the settings of a confirm dialog as properties: text, optional image, button labels,
 * which buttons and which background are shown, and what each button triggers. It also declares
 * setter methods that each return the interface, so a caller can build the whole configuration as
 * one chained expression.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    // 确认框配置信息
    public interface IConfirmWindowInfo
    {
        string _showContent { get; set; }
        bool _showImg { get; set; }
        string _showImgUrl { get; set; }
        string _showImgId { get; set; }
        string _showCancelText { get; set; }
        string _showOKText { get; set; }
        bool _showCloseButton { get; set; }
        bool _showGirl { get; set; }
        bool _showTwoBtn { get; set; }
        /// <summary>
        /// A button can act through dispatched events or through ConfirmWindowDelegate callbacks.
        /// The event setters take the event's name as a string.
        /// </summary>
        IEvent _confirmEvent { get; set; }
        IEvent _cancelEvent { get; set; }
        IEvent _closeEvent { get; set; }
        ConfirmWindowDelegate _confirmCallBack { get; set; }
        ConfirmWindowDelegate _cancelCallBack { get; set; }
        ConfirmWindowDelegate _closeCallBack { get; set; }
        bool _cancelFadeOut { get; set; }
        bool _confirmFadeOut { get; set; }
        bool _showBlackBg { get; set; }
        bool _isCanPressEscape { get; set; }

        IConfirmWindowInfo Content(string strContent);
        IConfirmWindowInfo ShowImage(bool isShowImg);
        IConfirmWindowInfo ShowImageUrl(string showImgUrl);
        IConfirmWindowInfo ShowImageId(string showImgId);
        IConfirmWindowInfo CancelText(string strCancelText);
        IConfirmWindowInfo OKText(string strOKText);
        IConfirmWindowInfo ShowClose(bool isShowClose);
        IConfirmWindowInfo ShowGirl(bool isShowGirl);
        IConfirmWindowInfo ShowTwoBtn(bool isShowTwoBtn);
        IConfirmWindowInfo CloseCallBack(ConfirmWindowDelegate pcwDelegate);
        IConfirmWindowInfo CloseEvent(string strEventName);
        /// <summary>
        /// The cancel and OK setters take an isFadeOut flag that defaults to true, alongside the
        /// _cancelFadeOut and _confirmFadeOut properties.
        /// </summary>
        IConfirmWindowInfo CancelEvent(string strEventName, bool isFadeOut = true);
        IConfirmWindowInfo CancelCallBack(ConfirmWindowDelegate pcwDelegate, bool isFadeOut = true);
        IConfirmWindowInfo OKEvent(string strEventName, bool isFadeOut = true);
        IConfirmWindowInfo OKParameter(object eventData);
        IConfirmWindowInfo OKCallBack(ConfirmWindowDelegate pcwDelegate, bool isFadeOut = true);
        IConfirmWindowInfo ShowBlackBg(bool isShowBlackBg = true);
        IConfirmWindowInfo SetCanPressEscape(bool isCanPressEscape);
    }
}
