/*
 * Shows a popup for entering a CD key. The mediator's OnRegister calls _init, which runs the base
 * Awake, finds the input field and the three buttons by child path and wires their clicks. The
 * left button removes spaces from the input and rejects empty or non-alphanumeric text with a tip.
 * Valid text is upper-cased and dispatched as RequestExchange on the view's dispatcher. The right
 * button opens the fan page and the close button fades the popup out, while ShowTips is also used
 * by the mediator for server error codes.
 */
using System.Text.RegularExpressions;
using VELLAVO.Common;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class CDKeyView : UIView
    {
        /// <summary>
        /// These public fields are overwritten by the child-path lookups in _initView, so any
        /// values assigned in the inspector are replaced.
        /// </summary>
        public TFInputField m_inputContent;
        public Button _closeBtn;
        public Button _rightBtn;
        public Button _leftBtn;
		
        /// <summary>
        /// The mediator subscribes to this event name. Its payload is the normalized code string.
        /// </summary>
        internal const string RequestExchange = "RequestExchange";

        /// <summary>
        /// Must run before FadeIn or any click, because FadeIn and the click handlers dereference
        /// the fields found here.
        /// </summary>
        internal void _init()
        {
            base.Awake();
			// Sets the popup type that UIView uses to present this view.
			_popUpViewType = PopUpViewType.MiddleType;

            //Get child item
            _initView();
            //init listener
            _initClickEvent();
        }

        /// <summary>
        /// Each opening clears the previous code and re-enables the left button, which the mediator
        /// may have left disabled after a request.
        /// </summary>
        public override void FadeIn()
        {
            base.FadeIn();
            if (null != m_inputContent)
            {
                m_inputContent.text = "";
            }
            _leftBtn.enabled = true;
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            // Passes false whatever isNeedDestroy says, so this override only hides the popup.
            base.FadeOut(false);
        }

        private void _initView()
        {
            m_inputContent = GetChildUITFInputField("Panel/Content/InputField");
            _closeBtn = GetChildUIButton("Panel/Image_BG/Button_Delete");
            _leftBtn = GetChildUIButton("Panel/Button_LeftBtn");
            _rightBtn = GetChildUIButton("Panel/Button_RightBtn");
        }
        
        private void _initClickEvent()
        {
            if (null != _closeBtn)
            {
                _closeBtn.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClosePopWindow");
                    this.FadeOut();
                });
            }

            if (null != _rightBtn)
            {
                _rightBtn.onClick.AddListener(() =>
                {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    FBUtils.FBOpenFanPage();
                });
            }

            if (null != _leftBtn)
            {
                _leftBtn.onClick.AddListener(() => {
                    SoundManager.Instance().PlayActionSound("CommonClickBtn");
                    string inputStr = m_inputContent.text;
                    //去掉空格
                    inputStr = inputStr.Replace(" ", "");
                    // The check runs after spaces are removed, so input made only of spaces counts
                    // as empty and gets the InputNull tip rather than InputError.
                    if (string.IsNullOrEmpty(inputStr))
                    {
                        ShowTips("InputNull");
                        NoviceGuideData.GetInstance()._settingGuideReason = SettingGuideReason.ExchangeCodeNull;
                        return;
                    }
                    //check
                    if (this._checkInputValid(ref inputStr))
                    {
                        dispatcher.Dispatch(RequestExchange, inputStr);
                    }
                    else
                    {
                        ShowTips("InputError");
                        NoviceGuideData.GetInstance()._settingGuideReason = SettingGuideReason.ExchangeCodeError;
                    }
                });
            }
        }
		
        /// <summary>
        /// The tip key is turned into localized text and shown as a middle common tip through the
        /// ShowCommonTip event.
        /// </summary>
        public void ShowTips(string tip)
        {
            TipParamConfig param = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
            param.Content = LocalizationManager.Instance().GetLocalizationText(tip);
            dispatcher.Dispatch("ShowCommonTip", param);
        }

        /// <summary>
        /// The ref parameter lets the caller dispatch the upper-cased string. The regex allows only
        /// ASCII letters and digits, and since its * also matches empty text, the empty check comes
        /// first. Each lowercase letter is shifted down by 32 to its capital, and Replace changes
        /// every copy of it at once. For example, "ab1a" becomes "Ab1A" at i=0 and "AB1A" at i=1,
        /// and later letters are already upper-case. The length never changes, so the index stays
        /// valid.
        /// </summary>
        private bool _checkInputValid(ref string strInput)
        {
            //is null
            if (string.IsNullOrEmpty(strInput))
            {
                return false;
            }
            if (!Regex.IsMatch(strInput, @"^[a-zA-Z0-9]*$"))
            {
                return false;
            }
            for (int i = 0; i < strInput.Length; i++)
            {
                char ch = strInput[i];
                if (ch >= 'a' && ch <= 'z')
                {
                    strInput = strInput.Replace(ch, (char)(ch - 32));//to upper
                }
            }
            //回去请求
            return true;
        }
    }
}
