/*
 * Configurable confirm dialog. Callers obtain a fresh ConfirmWindowInfo from WindowInfo() and
 * chain its setters, each of which returns the same object. The finished info goes to
 * SetWindowInfo, which toggles the panel's children and fills the texts and the icon. Awake runs
 * Init, which caches the children, sets localized default button labels and wires the close,
 * cancel and OK buttons. Each button handler plays a sound, dispatches the stored TmEvent through
 * @dispatcher, invokes the stored callback and fades the window out according to the info's flags;
 * OnPressEscape consults the same info to decide whether Escape is honored.
 */
using UnityEngine;
using UnityEngine.UI;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

using VELLAVO.Manager;

namespace VELLAVO.Views
{
    public class ConfirmWindow : UIView
    {
        /// <summary>
        /// Fluent builder kept private so callers only work through IConfirmWindowInfo; anything
        /// not set keeps the constructor's default.
        /// </summary>
        private class ConfirmWindowInfo : IConfirmWindowInfo
        {
            #region Variables
            /**
             * 标题显示文本
             */
            public string _showTitle { get; set; }

            /**
             * 提示显示文本
             */
            public string _showContent { get; set; }

            /**
             * 显示图片
             */
            public bool _showImg { get; set; }

            /**
             * 显示图片Url
             */
            public string _showImgUrl { get; set; }

            /**
             * 显示图片Id
             */
            public string _showImgId { get; set; }

            /**
             * 左侧按钮显示文本
             */
            public string _showCancelText { get; set; }

            /**
             * 右侧按钮显示文本
             */
            public string _showOKText { get; set; }

            /**
             * 显示右上角关闭按钮
             */
            public bool _showCloseButton { get; set; }

            /**
             * 显示女孩提示区
             */
            public bool _showGirl { get; set; }

            /**
             * 显示左右两个按钮
             */
            public bool _showTwoBtn { get; set; }

            /**
             * 确定按钮事件信息
             */
            public IEvent _confirmEvent { get; set; }

            /**
             * 取消按钮事件信息
             */
            public IEvent _cancelEvent { get; set; }

            /**
             * 关闭按钮事件信息
             */
            public IEvent _closeEvent { get; set; }

            /**
             * 退出按钮事件信息
             */
            public IEvent _pressEscapeEvent { get; set; }

            /**
             * 确定按钮回调方法
             */
            public ConfirmWindowDelegate _confirmCallBack { get; set; }

            /**
             * 取消按钮回调方法
             */
            public ConfirmWindowDelegate _cancelCallBack { get; set; }

            /**
             * 关闭按钮回调方法
             */
            public ConfirmWindowDelegate _closeCallBack { get; set; }

            /**
             * 退出按钮回调方法
             */
            public ConfirmWindowDelegate _pressEscapeCallBack { get; set; }

            /**
             * 点击取消按钮关闭
             */
            public bool _cancelFadeOut { get; set; }

            /**
             * 点击确定按钮关闭
             */
            public bool _confirmFadeOut { get; set; }

            /**
             * 显示遮罩
             */
            public bool _showBlackBg { get; set; }

            /**
             * 是否可以退出键退出
             */
            public bool _isCanPressEscape { get; set; }
            #endregion

            #region Functions
            // 构造函数
            public ConfirmWindowInfo()
            {
                // Defaults: close button shown, two buttons, both buttons fade out, Escape
                // allowed, no mask, no girl area, no image. Empty strings make SetWindowInfo leave
                // the current labels and content untouched.
                _showTitle = "";
                _showContent = "";
                _showImg = false;
                _showImgUrl = "";
                _showImgId = "";
                _showCancelText = "";
                _showOKText = "";
                _showCloseButton = true;
                _showGirl = false;
                _showTwoBtn = true;
                _cancelFadeOut = true;
                _confirmFadeOut = true;
                _showBlackBg = false;
                _isCanPressEscape = true;
            }

            public IConfirmWindowInfo Content(string strContent)
            {
                _showContent = strContent;

                return this;
            }

            public IConfirmWindowInfo ShowImage(bool isShowImg)
            {
                _showImg = isShowImg;

                return this;
            }

            public IConfirmWindowInfo ShowImageUrl(string showImgUrl)
            {
                _showImgUrl = showImgUrl;
                return this;
            }

            public IConfirmWindowInfo ShowImageId(string showImgId)
            {
                _showImgId = showImgId;
                return this;
            }

            public IConfirmWindowInfo CancelText(string strCancelText)
            {
                _showCancelText = strCancelText;

                return this;
            }

            public IConfirmWindowInfo OKText(string strOKText)
            {
                _showOKText = strOKText;

                return this;
            }

            public IConfirmWindowInfo ShowClose(bool isShowClose)
            {
                _showCloseButton = isShowClose;

                return this;
            }

            public IConfirmWindowInfo ShowGirl(bool isShowGirl)
            {
                _showGirl = isShowGirl;

                return this;
            }

            public IConfirmWindowInfo ShowTwoBtn(bool isShowTwoBtn)
            {
                _showTwoBtn = isShowTwoBtn;

                return this;
            }

            /// <summary>
            /// A null delegate is ignored, so a callback set earlier remains in place.
            /// </summary>
            public IConfirmWindowInfo CloseCallBack(ConfirmWindowDelegate pcwDelegate)
            {
                if (pcwDelegate != null)
                {
                    _closeCallBack = pcwDelegate;
                }

                return this;
            }

            /// <summary>
            /// The event setters create the TmEvent lazily, so an event's type and parameter can be
            /// set in either order on the same object.
            /// </summary>
            public IConfirmWindowInfo CloseEvent(string strEventName)
            {
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }
                _closeEvent.type = strEventName;

                return this;
            }

            public IConfirmWindowInfo CloseParameter(object eventData)
            {
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }
                _closeEvent.data = eventData;

                return this;
            }

            /// <summary>
            /// The fade flag is written here on every call, while CancelCallBack writes it only for
            /// a non-null delegate; whichever setter runs last decides the flag.
            /// </summary>
            public IConfirmWindowInfo CancelEvent(string strEventName, bool isFadeOut = true)
            {
                if (_cancelEvent == null)
                {
                    _cancelEvent = new TmEvent();
                }
                _cancelEvent.type = strEventName;

                _cancelFadeOut = isFadeOut;

                return this;
            }

            public IConfirmWindowInfo CancelParameter(object eventData)
            {
                if (_cancelEvent == null)
                {
                    _cancelEvent = new TmEvent();
                }
                _cancelEvent.data = eventData;

                return this;
            }

            /// <summary>
            /// The fade flag changes only together with a non-null delegate.
            /// </summary>
            public IConfirmWindowInfo CancelCallBack(ConfirmWindowDelegate pcwDelegate, bool isFadeOut = true)
            {
                if (pcwDelegate != null)
                {
                    _cancelCallBack = pcwDelegate;
                    _cancelFadeOut = isFadeOut;
                }

                return this;
            }

            /// <summary>
            /// As with the cancel setters, the fade flag is written on every call here, and
            /// OKCallBack writes it only for a non-null delegate.
            /// </summary>
            public IConfirmWindowInfo OKEvent(string strEventName, bool isFadeOut = true)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }
                _confirmEvent.type = strEventName;

                _confirmFadeOut = isFadeOut;

                return this;
            }

            public IConfirmWindowInfo OKParameter(object eventData)
            {
                if (_confirmEvent == null)
                {
                    _confirmEvent = new TmEvent();
                }
                _confirmEvent.data = eventData;

                return this;
            }

            public IConfirmWindowInfo OKCallBack(ConfirmWindowDelegate pcwDelegate, bool isFadeOut = true)
            {
                if (pcwDelegate != null)
                {
                    _confirmCallBack = pcwDelegate;
                    _confirmFadeOut = isFadeOut;
                }

                return this;
            }

            public IConfirmWindowInfo PressEscapeCallBack(ConfirmWindowDelegate pcwDelegate)
            {
                if (pcwDelegate != null)
                {
                    _closeCallBack = pcwDelegate;
                }

                return this;
            }

            public IConfirmWindowInfo PressEscapeEvent(string strEventName)
            {
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }
                _closeEvent.type = strEventName;

                return this;
            }

            public IConfirmWindowInfo PressEscapeParameter(object eventData)
            {
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }
                _closeEvent.data = eventData;

                return this;
            }

            public IConfirmWindowInfo ShowBlackBg(bool isShowBlackBg)
            {
                _showBlackBg = isShowBlackBg;

                return this;
            }

            public IConfirmWindowInfo SetCanPressEscape(bool isCanPressEscape)
            {
                _isCanPressEscape = isCanPressEscape;

                return this;
            }
            #endregion
        }

        #region Variables
        private Button _closeButton = null;

        private Button _cancleButton = null;
        private Text _cancelText = null;

        private Button _okButton = null;
        private Text _okText = null;

        private GameObject _girlInterface = null;
        private Text _girlContentText = null;

        private GameObject _textInterface = null;
        private Text _contentText = null;

        private Image _iconImg = null;
        private Text _iconText = null;

        private GameObject _blackBg = null;

        private float _imgWidth;
        private float _imgHeight;

        IConfirmWindowInfo _windowInfo = null;
        #endregion

        /// <summary>
        /// Each call returns a new builder, so settings from one dialog do not leak into the next.
        /// </summary>
        public static IConfirmWindowInfo WindowInfo()
        {
            return new ConfirmWindowInfo();
        }

        #region Unity Functions Polymerization
        protected override void Awake()
        {
            base.Awake();

            Init();
        }
        #endregion

        #region Functions
        /// <summary>
        /// _blackBg and _iconImg are used without a null check, so both children must exist; the
        /// button labels and listeners are set up here once per window.
        /// </summary>
        public void Init()
        {
            _closeButton = GetChildUIButton("Panel/Button_Close");
            _blackBg = GetChildGameObject("BackMask");
            _blackBg.SetActive(false);

            _cancleButton = GetChildUIButton("Panel/Buttons/Button_Cancel");
            _cancelText = GetChildUIText("Panel/Buttons/Button_Cancel/Text");

            _okButton = GetChildUIButton("Panel/Buttons/Button_OK");
            _okText = GetChildUIText("Panel/Buttons/Button_OK/Text");

            _girlInterface = GetChildGameObject("Panel/Girl_Interface");
            _girlContentText = GetChildUIText("Panel/Girl_Interface/Tip_Text");

            _textInterface = GetChildGameObject("Panel/Text_Interface");
            _contentText = GetChildUIText("Panel/Text_Interface/Tip_Text");

            _iconImg = GetChildUIImage("Panel/Text_Interface/Image_Icon");
            // Icon design size, captured before the icon is hidden; SetWindowInfo reapplies it
            // after every image load.
            _imgWidth = _iconImg.GetComponent<RectTransform>().sizeDelta.x;
            _imgHeight = _iconImg.GetComponent<RectTransform>().sizeDelta.y;
            _iconImg.gameObject.SetActive(false);

            _iconText = GetChildUIText("Panel/Text_Interface/Icon_Text");

            // These localized labels stay until an info supplies non-empty button texts, and a
            // later info with empty texts keeps the labels set by an earlier one.
            if (_cancelText != null)
            {
                _cancelText.text = LocalizationManager.Instance().GetLocalizationText("Cancel");
            }

            if (_okText != null)
            {
                _okText.text = LocalizationManager.Instance().GetLocalizationText("OK");
            }

            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(OnClose);
            }

            if (_cancleButton != null)
            {
                _cancleButton.onClick.AddListener(OnCancel);
            }

            if (_okButton != null)
            {
                _okButton.onClick.AddListener(OnOK);
            }
        }

        /// <summary>
        /// _windowInfo must have been set by SetWindowInfo; when it forbids Escape, the base
        /// handling is skipped entirely.
        /// </summary>
        public override void OnPressEscape(bool bPlayClosePopWindowAudio = true)
        {
            if (_windowInfo._isCanPressEscape == false)
            {
                return;
            }
            base.OnPressEscape(bPlayClosePopWindowAudio);
        }

        public void SetWindowInfo(IConfirmWindowInfo info)
        {
            if (info == null)
            {
                Debug.LogError("ConfirmWindow | SetWindowInfo() | info = null ");
                return;
            }
            _windowInfo = info;

            if (_blackBg != null)
            {
                _blackBg.SetActive(_windowInfo._showBlackBg);
            }

            if (_girlInterface != null)
            {
                // The girl area and the text interface are mutually exclusive; the image toggles
                // below act inside the text interface only.
                _girlInterface.SetActive(_windowInfo._showGirl);
            }

            if (_textInterface != null)
            {
                _textInterface.SetActive(!_windowInfo._showGirl);
            }

            _cancleButton.gameObject.SetActive(_windowInfo._showTwoBtn);

            if (_closeButton != null)
            {
                _closeButton.gameObject.SetActive(_windowInfo._showCloseButton);
            }

            if (_iconImg != null)
            {
                _iconImg.gameObject.SetActive(_windowInfo._showImg);
            }

            if (_iconText != null)
            {
                _iconText.gameObject.SetActive(_windowInfo._showImg);
            }

            // With an image, the icon text takes the place of the plain content text.
            if (_contentText != null)
            {
                _contentText.gameObject.SetActive(!_windowInfo._showImg);
            }

            // Content is routed by priority: girl area, then icon text, then plain text. For
            // example, with both _showGirl and _showImg true only the girl text is written. An
            // empty content leaves whatever text each widget already had.
            if (!string.IsNullOrEmpty(_windowInfo._showContent))
            {
                if (_windowInfo._showGirl)
                {
                    if (_girlContentText != null)
                    {
                        _girlContentText.text = _windowInfo._showContent;
                    }
                }
                else if (_windowInfo._showImg)
                {
                    if (_iconText != null)
                    {
                        _iconText.text = _windowInfo._showContent;
                    }
                }
                else
                {
                    if (_contentText != null)
                    {
                        _contentText.text = _windowInfo._showContent;
                    }
                }
            }

            if (_windowInfo._showImg && _iconImg != null)
            {
                _iconImg.gameObject.SetActive(true);
                // The size is copied and set to the Init design size before loading, so it can be
                // reapplied once the image is in place; the Vector3 converts back to Vector2 on
                // assignment, dropping z.
                var sizeDelta = (Vector3)_iconImg.GetComponent<RectTransform>().sizeDelta;
                sizeDelta.x = _imgWidth;
                sizeDelta.y = _imgHeight;

                if (!string.IsNullOrEmpty(_windowInfo._showImgUrl))
                {
                    // The URL is tried first; on a failed load the callback falls back to the
                    // sprite id when one is set, and the design size is reapplied in both
                    // outcomes.
                    LocalImageLoader.GetInstance().LoadImageTexture(_iconImg, _windowInfo._showImgUrl, EM_LocalLoaderType.ItemImg, delegate (Image img, bool ret)
                    {
                        if (ret == false)
                        {
                            if (!string.IsNullOrEmpty(_windowInfo._showImgId))
                            {
                                _iconImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(_windowInfo._showImgId);
                            }
                        }
                        _iconImg.GetComponent<RectTransform>().sizeDelta = sizeDelta;
                    });
                }
                else if (!string.IsNullOrEmpty(_windowInfo._showImgId))
                {
                    _iconImg.sprite = AssetCacheManager.Instance().LoadSpriteWithCache(_windowInfo._showImgId);
                    _iconImg.GetComponent<RectTransform>().sizeDelta = sizeDelta;
                }
            }

            if (!string.IsNullOrEmpty(_windowInfo._showCancelText))
            {
                _cancelText.text = _windowInfo._showCancelText;
            }

            if (!string.IsNullOrEmpty(_windowInfo._showOKText))
            {
                _okText.text = _windowInfo._showOKText;
            }
        }
        #endregion

        #region OnClick
        ////////////////////////////////
        // OnClick
        ////////////////////////////////
        protected void OnOK()
        {
            // The event is dispatched with data only when its data is non-null. The fade-out
            // starts before the confirm callback runs.
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

            if (_windowInfo != null)
            {
                if (_windowInfo._confirmEvent != null)
                {
                    if (_windowInfo._confirmEvent.data != null)
                    {
                        @dispatcher.Dispatch(_windowInfo._confirmEvent.type, _windowInfo._confirmEvent.data);
                    }
                    else
                    {
                        @dispatcher.Dispatch(_windowInfo._confirmEvent.type);
                    }
                }

                if (_windowInfo._confirmFadeOut)
                {
                    FadeOut(false);
                }

                if (_windowInfo._confirmCallBack != null)
                {
                    _windowInfo._confirmCallBack();
                }
            }
        }

        /// <summary>
        /// This follows the same steps as OnOK, except that the cancel callback runs before the
        /// fade-out.
        /// </summary>
        protected void OnCancel()
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

            if (_windowInfo != null)
            {
                if (_windowInfo._cancelEvent != null)
                {
                    if (_windowInfo._cancelEvent.data != null)
                    {
                        @dispatcher.Dispatch(_windowInfo._cancelEvent.type, _windowInfo._cancelEvent.data);
                    }
                    else
                    {
                        @dispatcher.Dispatch(_windowInfo._cancelEvent.type);
                    }
                }

                if (_windowInfo._cancelCallBack != null)
                {
                    _windowInfo._cancelCallBack();
                }

                if (_windowInfo._cancelFadeOut)
                {
                    FadeOut(false);
                }
            }
        }

        /// <summary>
        /// The close event and callback run first, then the window fades out unconditionally,
        /// regardless of the two fade flags.
        /// </summary>
        protected void OnClose()
        {
            SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0f, true);
            HandleClose();
            FadeOut(false);
        }

        /// <summary>
        /// Fires the close event and the close callback without playing a sound or fading, so those
        /// close actions can run on their own.
        /// </summary>
        public void HandleClose()
        {
            if (_windowInfo != null)
            {
                if (_windowInfo._closeEvent != null)
                {
                    if (_windowInfo._closeEvent.data != null)
                    {
                        @dispatcher.Dispatch(_windowInfo._closeEvent.type, _windowInfo._closeEvent.data);
                    }
                    else
                    {
                        @dispatcher.Dispatch(_windowInfo._closeEvent.type);
                    }
                }

                if (_windowInfo._closeCallBack != null)
                {
                    _windowInfo._closeCallBack();
                }
            }
        }
        #endregion
    }
}
