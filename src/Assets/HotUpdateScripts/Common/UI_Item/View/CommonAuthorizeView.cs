/*
 * A dialog with a close button and a confirm button, configured through a chained builder.
 * WindowInfo creates the builder, and SetWindowInfo applies its text and black-mask flag to the
 * view. OK dispatches the confirm event, runs the confirm callback, then fades out if the config
 * says so. Close plays a sound, runs HandleClose to dispatch the close event and callback, then
 * fades out. HandleClose is public so BaseRoomPopWindow's Esc handling can trigger the close
 * actions.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 对话框配置信息
    public interface ICommonAuthorizeInfo
    {
        /// <summary>
        /// Each builder method returns the same instance so calls can be chained; SetWindowInfo,
        /// OnOK and HandleClose read the resulting properties.
        /// </summary>
        ICommonAuthorizeInfo Content(string strContent);
        ICommonAuthorizeInfo ConfirmText(string strOKText);
        ICommonAuthorizeInfo CloseCallBack(CommonAuthorizeViewDelegate pcwDelegate);
        ICommonAuthorizeInfo CloseEvent(string strEventName);
        ICommonAuthorizeInfo CloseParameter(object eventData);
        ICommonAuthorizeInfo ConfirmEvent(string strEventName,bool isFadeOut = true);
        ICommonAuthorizeInfo ConfirmParameter(object eventData);
        ICommonAuthorizeInfo ConfirmCallBack(CommonAuthorizeViewDelegate pcwDelegate, bool isFadeOut = true);
        ICommonAuthorizeInfo ShowBlackBg(bool isShowBlackBg = false);
        string _showContent { get; set; }
        string _showConfirmBtnText { get; set; }
        IEvent _confirmEvent { get; set; }
        IEvent _closeEvent { get; set; }
        CommonAuthorizeViewDelegate _confirmCallBack { get; set; }
        CommonAuthorizeViewDelegate _closeCallBack { get; set; }
        bool _confirmFadeOut { get; set; }
        bool _showBlackBg { get; set; }
    }

    public class CommonAuthorizeView : UIView
    {
        private Button _closeButton;
        private Button _confirmButton;
        private Text _confirmText;
        private Text _contentText;

        private GameObject _blackBg;

        private ICommonAuthorizeInfo _windowInfo;
        class CommonAuthorizeInfo : ICommonAuthorizeInfo
        {
            public string _showContent { get; set; }

            public string _showConfirmBtnText { get; set; }

            public IEvent _confirmEvent { get; set; }

            public IEvent _closeEvent { get; set; }

            public CommonAuthorizeViewDelegate _confirmCallBack { get; set; }

            public CommonAuthorizeViewDelegate _closeCallBack { get; set; }

            public bool _confirmFadeOut { get; set; }

            public bool _showBlackBg { get; set; }

            /// <summary>
            /// Empty texts make SetWindowInfo keep the labels' current text. Fading out on confirm
            /// is on by default, and the black mask is off.
            /// </summary>
            public CommonAuthorizeInfo()
            {
                _showContent = "";
                _showConfirmBtnText = "";

                _confirmFadeOut = true;
                _showBlackBg = false;
            }

            public ICommonAuthorizeInfo Content(string strContent)
            {
                _showContent = strContent;
                return this;
            }

            public ICommonAuthorizeInfo ConfirmText(string strOKText)
            {
                _showConfirmBtnText = strOKText;
                return this;
            }

            public ICommonAuthorizeInfo CloseCallBack(CommonAuthorizeViewDelegate pcwDelegate)
            {
                // A null delegate is ignored, so any earlier close callback is kept.
                if (pcwDelegate != null)
                {
                    _closeCallBack = pcwDelegate;
                }
                return this;
            }

            public ICommonAuthorizeInfo CloseEvent(string strEventName)
            {
                // The event object is created on first use, so the name and the parameter can be
                // set in either order.
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }

                _closeEvent.type = strEventName;

                return this;
            }

            public ICommonAuthorizeInfo CloseParameter(object eventData)
            {
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }

                _closeEvent.data = eventData;

                return this;
            }

            public ICommonAuthorizeInfo ConfirmEvent(string strEventName, bool isFadeOut = true)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }

                _confirmEvent.type = strEventName;
                // ConfirmEvent always overwrites the fade flag, while ConfirmCallBack overwrites
                // it only for a non-null delegate, and the last call wins. For example,
                // ConfirmEvent("x", false).ConfirmCallBack(cb) leaves fade-out on.
                _confirmFadeOut = isFadeOut;

                return this;
            }

            public ICommonAuthorizeInfo ConfirmParameter(object eventData)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }

                _confirmEvent.data = eventData;

                return this;
            }

            public ICommonAuthorizeInfo ConfirmCallBack(CommonAuthorizeViewDelegate pcwDelegate, bool isFadeOut = true)
            {
                if (pcwDelegate != null)
                {
                    _confirmCallBack = pcwDelegate;
                    _confirmFadeOut = isFadeOut;
                }
                return this;
            }

            /// <summary>
            /// When called through the interface without an argument, the interface default of
            /// false applies.
            /// </summary>
            public ICommonAuthorizeInfo ShowBlackBg(bool isShowBlackBg)
            {
                _showBlackBg = isShowBlackBg;
                return this;
            }
        }

        /// <summary>
        /// Starts a fresh configuration; the finished chain is passed to SetWindowInfo.
        /// </summary>
        public static ICommonAuthorizeInfo WindowInfo()
        {
            return new CommonAuthorizeInfo();
        }
        
        protected override void Awake()
        {
            base.Awake();
            // Runs Init from Awake, so the child controls are looked up and the button listeners
            // added when the component wakes.
            Init();
        }

        public void Init()
        {
            _closeButton = GetChildUIButton("Panel/Button_Close");
            _blackBg = GetChildGameObject("BackMask");
            // The mask stays hidden until a config with _showBlackBg set is applied.
            _blackBg.SetActive(false);
            _confirmButton = GetChildUIButton("Panel/Button_OK");
            _confirmText = GetChildUIText("Panel/Button_OK/Text");
            _contentText = GetChildUIText("Panel/Tip_Text");

            if (_closeButton != null)
                _closeButton.onClick.AddListener(OnClose);
            if (_confirmButton != null)
            {
               _confirmButton.onClick.AddListener(OnOK);
            }
        }

        

        public void SetWindowInfo(ICommonAuthorizeInfo info)
        {
            // A null config is logged and ignored, and the previous config stays in effect.
            if (null == info)
            {
                Debug.LogError("ConfirmWindow | SetWindowInfo() | info = null ");
                return;
            }

            _windowInfo = info;

            if (_blackBg != null)
            {
                _blackBg.SetActive(_windowInfo._showBlackBg);
            }

            // Empty content or button text leaves the label as it was, including text from an
            // earlier config.
            if (!string.IsNullOrEmpty(_windowInfo._showContent))
            {
                _contentText.text = _windowInfo._showContent;
            }

            if (!string.IsNullOrEmpty(_windowInfo._showConfirmBtnText))
            {
                _confirmText.text = _windowInfo._showConfirmBtnText;
            }
        }

        /// <summary>
        /// Does nothing without a config. Otherwise the confirm event fires first, then the
        /// callback, then the fade-out.
        /// </summary>
        protected void OnOK()
        {
            if (_windowInfo != null)
            {
                if (_windowInfo._confirmEvent != null)
                {
                    // The data is sent only when it is non-null; otherwise just the event type is
                    // dispatched.
                    if (_windowInfo._confirmEvent.data != null)
                    {
                        dispatcher.Dispatch(_windowInfo._confirmEvent.type, _windowInfo._confirmEvent.data);
                    }
                    else
                    {
                        dispatcher.Dispatch(_windowInfo._confirmEvent.type);
                    }

                }

                if (_windowInfo._confirmCallBack != null)
                {
                    _windowInfo._confirmCallBack();
                }

                // With fade-out turned off in the config, the window stays open after confirming.
                if (_windowInfo._confirmFadeOut)
                {
                    FadeOut();
                }

            }
        }

        /// <summary>
        /// The close button always fades the window out, whatever the config says.
        /// </summary>
        protected void OnClose()
        {
            SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
            HandleClose();
            FadeOut();
        }

        /// <summary>
        /// Runs the configured close event and close callback without fading out the window;
        /// BaseRoomPopWindow calls this before OnPressEscape.
        /// </summary>
        public void HandleClose()
        {
            if (_windowInfo != null)
            {
                if (_windowInfo._closeEvent != null)
                {
                    if (_windowInfo._closeEvent.data != null)
                    {
                        dispatcher.Dispatch(_windowInfo._closeEvent.type, _windowInfo._closeEvent.data);
                    }
                    else
                    {
                        dispatcher.Dispatch(_windowInfo._closeEvent.type);
                    }
                }

                if (_windowInfo._closeCallBack != null)
                {
                    _windowInfo._closeCallBack();
                }
            }
        }
    }
}
