/*
 * Shows a timed banner tip at the top of the screen from a TipParamConfig, with an optional icon,
 * title and action button. Awake caches the child widgets by path and the icon's design size.
 * ShowTip applies the icon, picks a content width budget from the tip type and subtracts the
 * title's length from it. When the content exceeds that budget, ShowTip switches to a scroll area.
 * Layout rebuilds run as coroutines, content layout first and background second, and every ShowTip
 * restarts the hide timer; the button runs the config's callback, hides the tip and raises
 * OnCloseEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using VELLAVO.Manager;

namespace VELLAVO.Views
{
    /// <summary>
    /// 通用屏幕TOP构件的脚本
    /// </summary>
    public class CommonTopTip : CommonTipView
    {
        #region Variables
        /// <summary>
        /// Design size of the icon, read once in Awake; ShowTip writes it back before each tip so
        /// the icon starts from the same size every time.
        /// </summary>
        private Vector2 _Image_Tip_Icon_SizeDelta = Vector2.zero;
        private RectTransform _Image_Bg_TrRect;
        private GameObject _Tip_Icon;
        private Image _Image_Tip_Icon;
        private RectTransform _Image_Tip_Icon_TrRect;
        private GameObject _content_Layout;
        private RectTransform _content_Layout_TrRect;
        private Text _text_Content;
        private Text _text_Title;
        private GameObject _scroll_Content;
        private Text _scroll_text_Content;
        private Button _Button;

        private TipParamConfig      _tipParamConfig         = null;         // 提示框(TopTip)所共用的提示信息结构体( 标题，内容，提示时间间隔，小图标，小图标地址，按钮文字，按钮回调，关闭回调，点空白处回调 )
        private bool                _bIsShowTitle           = false;        // 是否显示标题
        private bool                _bIsShowButton          = false;        // 是否显示按钮
        private bool                _bIsShowScroll          = false;        // 是否滚动
        /// <summary>
        /// Widest content budget: used for the types without a button, and as the content layout's
        /// width when the content scrolls.
        /// </summary>
        private int                 _maxLenght              = 1100;
        /// <summary>
        /// Limit handed to StringIntercept for the title before the title's length is measured.
        /// </summary>
        private int                 _limitTotleLenght       = 240;
        /// <summary>
        /// Content budget for the current tip; each recognized tip type overwrites it in ShowTip,
        /// and the title length is then subtracted, so the initial 760 only survives when the type
        /// matches no case.
        /// </summary>
        private int _limitContentLenght = 760;
        #endregion

        #region Unity Functions Polymerization
        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Each lookup may return null; the matching fields then stay null and ShowTip skips
            // the widgets guarded by null checks.
            GameObject obj = GetChildGameObject("Image_Bg");
            if (obj != null)
            {
                _Image_Bg_TrRect = obj.GetComponent<RectTransform>();
            }

            _Tip_Icon = GetChildGameObject("Image_Bg/Icon");
            _Image_Tip_Icon = GetChildUIImage("Image_Bg/Icon/Image_Icon");
            if (_Image_Tip_Icon != null)
            {
                _Image_Tip_Icon_TrRect = _Image_Tip_Icon.GetComponent<RectTransform>();
                _Image_Tip_Icon_SizeDelta = _Image_Tip_Icon_TrRect.sizeDelta;
            }

            _content_Layout = GetChildGameObject("Image_Bg/Content_Layout");
            if (_content_Layout != null)
            {
                _content_Layout_TrRect = _content_Layout.GetComponent<RectTransform>();
            }

            _text_Content = GetChildUIText("Image_Bg/Content_Layout/Text_Content");
            _text_Title = GetChildUIText("Image_Bg/Content_Layout/Text_Title");
            _scroll_Content = GetChildGameObject("Image_Bg/Content_Layout/ScrollContent");
            _scroll_text_Content = GetChildUIText("Image_Bg/Content_Layout/ScrollContent/Viewport/Text_Content");


            _Button = GetChildUIButton("Image_Bg/Content_Layout/Button");
            if (_Button != null)
            {
                // The listener captures _Button, so the config's button callback receives the
                // button's own GameObject as the sender.
                _Button.onClick.AddListener(
                    delegate ()
                    {
                        OnClickedGet(_Button.gameObject);
                    }
                );
            }
        }
        #endregion

        #region Functions
        public override void ShowTip(TipParamConfig pTipParamConfig)
        {
            base.ShowTip(pTipParamConfig);

            if (pTipParamConfig == null)
            {
                Debug.LogError("CommonTopTip | ShowTip() | pTipParamConfig = null");
                return;
            }
            // Kept in a field so OnClickedGet can reach the button callback after ShowTip has
            // returned.
            _tipParamConfig = pTipParamConfig;


            #region 展示
            Show();
            #endregion


            #region 小图标

            if (_Tip_Icon != null && _Image_Tip_Icon != null)
            {
                _Tip_Icon.SetActive(_tipParamConfig.TopTipConfig.bIsShowIcon);
                // Restores the Awake size so a size left by an earlier tip does not carry over; an
                // icon URL takes precedence over IconSprite, and with neither set the previous
                // sprite stays on the Image.
                _Image_Tip_Icon_TrRect.sizeDelta = _Image_Tip_Icon_SizeDelta;
                if (!string.IsNullOrEmpty(_tipParamConfig.TopTipConfig.IconUrl))
                {
                    LocalImageLoader.GetInstance().LoadImageTexture(_Image_Tip_Icon, _tipParamConfig.TopTipConfig.IconUrl, EM_LocalLoaderType.None);
                }
                else if (_tipParamConfig.TopTipConfig.IconSprite != null)
                {
                    _Image_Tip_Icon.sprite = _tipParamConfig.TopTipConfig.IconSprite;
                }
            }
            #endregion


            #region 标题，按钮，长度
            // Example: Type_With_Both sets a budget of 1000, a title measuring 200 lowers it to
            // 800, and content measuring 900 then scrolls while 750 does not. A type matching no
            // case keeps the budget and both flags from the previous call.
            switch (pTipParamConfig.TopTipConfig.TopTipType)
            {
                case TipParamConfig.TypeTopTip.Type_Without_Title_Button:
                    {
                        _limitContentLenght = _maxLenght;
                        _bIsShowTitle = false;
                        _bIsShowButton = false;
                        break;
                    }
                case TipParamConfig.TypeTopTip.Type_With_Title:
                    {
                        _limitContentLenght = _maxLenght;
                        _bIsShowTitle = true;
                        _bIsShowButton = false;
                        break;
                    }
                case TipParamConfig.TypeTopTip.Type_With_Btn:
                    {
                        _limitContentLenght = 1000;
                        _bIsShowTitle = false;
                        _bIsShowButton = true;
                        break;
                    }
                case TipParamConfig.TypeTopTip.Type_With_Both:
                    {
                        _limitContentLenght = 1000;
                        _bIsShowTitle = true;
                        _bIsShowButton = true;
                        break;
                    }
            }

            int titleLenth = 0;
            if (_text_Title != null)
            {
                _text_Title.gameObject.SetActive(_bIsShowTitle);
                if (_bIsShowTitle)
                {
                    _text_Title.text = pTipParamConfig.TopTipConfig.TipTitle;
                    // The title is passed through StringIntercept with the 240 limit before
                    // GetTextLenght measures it; a hidden title subtracts nothing from the budget.
                    _text_Title.StringIntercept(_limitTotleLenght, string.Empty);
                    titleLenth = _text_Title.GetTextLenght();
                    _limitContentLenght -= titleLenth;
                }
            }
            if (_Button != null)
            {
                _Button.gameObject.SetActive(_bIsShowButton);
            }
            #endregion


            #region 展示内容
            if (_text_Content != null)
            {
                _text_Content.text = pTipParamConfig.Content;
                // The content is first set on the plain Text and measured there; exactly one of
                // the plain text and the scroll area ends up active.
                _bIsShowScroll = _text_Content.GetTextLenght() > _limitContentLenght;

                _scroll_Content.SetActive(_bIsShowScroll);
                _text_Content.gameObject.SetActive(!_bIsShowScroll);

                if (_bIsShowScroll)
                {
                    // In scroll mode the layout is widened to _maxLenght and the scroll area takes
                    // the reduced budget as its width, e.g. 1100 minus a title of 200 gives 900.
                    _content_Layout_TrRect.sizeDelta = new Vector2(_maxLenght, _content_Layout_TrRect.sizeDelta.y);
                    RectTransform Scroll_RectTransform = _scroll_Content.GetComponent<RectTransform>();
                    Scroll_RectTransform.sizeDelta = new Vector2(_limitContentLenght, Scroll_RectTransform.sizeDelta.y);
                    _scroll_text_Content.text = pTipParamConfig.Content;
                }
                // The background rebuild is chained after the content layout rebuild; the
                // activeInHierarchy check is needed because Unity cannot start a coroutine on an
                // inactive object.
                StartCoroutine(UpdateLayout(_content_Layout_TrRect, delegate ()
                {
                    if (_Image_Bg_TrRect != null && gameObject.activeInHierarchy == true)
                    {
                        StartCoroutine(UpdateLayout(_Image_Bg_TrRect));
                    }
                }));
            }
            #endregion

            // Stopping the pending hide coroutine makes a repeated ShowTip restart the countdown
            // from ShowTime instead of hiding on the earlier schedule.
            if (_waitForHide != null)
            {
                StopCoroutine(_waitForHide);
            }
            _waitForHide = StartCoroutine(WaitForHideTip(pTipParamConfig.ShowTime));
        }

        /// <summary>
        /// Order matters: the config's callback runs first while the tip is still shown, then Hide,
        /// then OnCloseEvent.
        /// </summary>
        private void OnClickedGet(GameObject sender)
        {
            if (_tipParamConfig.TopTipConfig.OnClickedWithTopBtn != null)
            {
                _tipParamConfig.TopTipConfig.OnClickedWithTopBtn(sender);
            }
            
            this.Hide();

            if (OnCloseEvent != null)
            {
                OnCloseEvent();
            }
        }
        #endregion

        #region 辅助函数
        /// <summary>
        /// Records the width, then forces an immediate rebuild; if the width changed at once,
        /// finishCallBack runs right away. After the frame ends, an unchanged width triggers a
        /// second rebuild, and finishCallBack runs again in either case, so a caller can see it
        /// twice.
        /// </summary>
        IEnumerator UpdateLayout(RectTransform rect, System.Action finishCallBack = null)
        {
            float width = rect.rect.width;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            if(rect.rect.width != width && finishCallBack != null)
            {
                finishCallBack();
            }
            // Waiting for the end of the frame lets Unity's own layout pass run before the width
            // is compared again.
            yield return Yielders.EndOfFrame;
            if (rect.rect.width == width)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }
            if (finishCallBack != null)
            {
                finishCallBack();
            }
        }
        #endregion
    }
}
