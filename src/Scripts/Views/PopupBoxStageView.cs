/*
 * Runs the welcome box stage. Init caches the UI parts, hides the box and debris effect, disables
 * the box button, adds a reconnect helper once, fills the welcome text and starts a timed intro.
 * The intro shows the tip after 0.5 s, the looping box 1.2 s later, and the finger animation 0.7 s
 * after that, which also enables the button. The first click dispatches "BoxClicked". The mediator
 * answers by calling BoxClick, which plays the burst and hides the finger and tip.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using System;
using VELLAVO.Utils;
using VELLAVO.Manager;
using System.Collections;

namespace VELLAVO.Views
{
    public class PopupBoxStageView : UIView
    {
        private Text _showText;
        private Button _boxButton;

        private GameObject _boxGo;
        private GameObject _fingerGo;
        private GameObject _introGo;
        private GameObject _blackImg;

        private SkeletonGraphic _boxSpineAnim;

        private Animation _fingerAnimation;
        private Animation _introAnimation;

        private GameObject _efDebris;

        /// <summary>
        /// Delays in seconds between steps, so the tip, box and finger appear 0.5, 1.7 and 2.4
        /// seconds after StartGuide.
        /// </summary>
        private const float _introAnimDelayed = 0.5f;
        private const float _boxPopupAnimDelayed = 1.2f;
        private const float _fingerAnimDelayed = 0.7f;
        private const float _efDebrisDelayed = 1.8f;

        /// <summary>
        /// Set on the first click so "BoxClicked" is dispatched once; only Init resets it.
        /// </summary>
        public bool _isClicked;

        private CommonTipWindows _commonTipWindows;

        private NetReconnectManager _netReconnectView;

        public void Init()
        {
            _isClicked = false;
            _showText = GetChildUIText("GuideCanvas/BoxPopup/Tips/Text_Character");
            _boxButton = GetChildUIButton("GuideCanvas/BoxPopup/GiveBox/SkeletonGraphic (98K_GiftBox)");
            _boxButton.onClick.AddListener(() =>
            {
                _BoxOneClick();
            });
            // The button stays disabled until the FingerClick animation step enables it.
            _BoxBtnEnable(false);

            _boxGo = GetChildGameObject("GuideCanvas/BoxPopup/GiveBox");
            if (_boxGo.activeInHierarchy)
            {
                _boxGo.SetActive(false);
            }

            _introGo = GetChildGameObject("GuideCanvas/BoxPopup/Tips");
            _fingerGo = GetChildGameObject("GuideCanvas/BoxPopup/ClickAnim");
            _blackImg = GetChildGameObject("GuideCanvas/Image_BgMask");

            _boxSpineAnim = GetChildGameObject("GuideCanvas/BoxPopup/GiveBox/SkeletonGraphic (98K_GiftBox)").GetComponent<SkeletonGraphic>();

            _fingerAnimation = _fingerGo.GetComponent<Animation>();
            _introAnimation = _introGo.GetComponent<Animation>();

            _efDebris = GetChildGameObject("GuideCanvas/BoxPopup/GiveBox/EF_Debris");
            _efDebris.SetActive(false);

            // The helper object is created once; a repeated Init reuses the existing one.
            if (null == _netReconnectView)
            {
                GameObject go = new GameObject();
                go.transform.SetParent(transform);
                go.name = "NetReconnectObj";
                _netReconnectView = go.AddComponent<NetReconnectManager>();
                _netReconnectView.Init(this.dispatcher);
            }

            GetUserInfo();

            StartGuide();
        }

        /// <summary>
        /// The click sound plays on every click, but the event is dispatched only for the first.
        /// </summary>
        private void _BoxOneClick()
        {
            SoundManager.Instance().PlayActionSound("CommonClickBtn", 0f, true);

            if (!_isClicked)
            {
                dispatcher.Dispatch("BoxClicked");
                _isClicked = true;
            }
        }

        /// <summary>
        /// Disabling the Button component stops onClick while the box stays visible.
        /// </summary>
        private void _BoxBtnEnable(bool isEnable)
        {
            if (_boxButton != null)
            {
                _boxButton.enabled = isEnable;
            }
        }

        /// <summary>
        /// If starting the coroutine throws, the button is enabled at once so the box can still be
        /// clicked.
        /// </summary>
        public void StartGuide()
        {
            try
            {
                StartCoroutine(StartGuide_i());
            } catch (Exception e) {

                Debug.LogException(e);

                _BoxBtnEnable(true);
            }
        }

        IEnumerator StartGuide_i()
        {
            yield return Yielders.GetWaitForSeconds(_introAnimDelayed);

            PlayBoxStageAnimation(EBoxStageAnimationType.IntroPopup);

            yield return Yielders.GetWaitForSeconds(_boxPopupAnimDelayed);

            PlayBoxStageAnimation(EBoxStageAnimationType.BoxPopup);

            yield return Yielders.GetWaitForSeconds(_fingerAnimDelayed);

            PlayBoxStageAnimation(EBoxStageAnimationType.FingerClick);
        }

        /// <summary>
        /// Uses an empty name when base info is null; any exception is logged and the text is left
        /// unchanged.
        /// </summary>
        public void GetUserInfo()
        {
            try
            {
                string playerName = "";

                if (UserInfoManager.Instance()._selfBaseInfo != null)
                {
                    playerName = UserInfoManager.Instance()._selfBaseInfo._name;
                }
                string gameName = LocalizationManager.Instance().GetLocalizationText("GameName");

                ShowTip(playerName, gameName);
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Each case does nothing when its component is missing. FingerClick is the only case that
        /// enables the button, so without the finger Animation the button stays disabled.
        /// </summary>
        public void PlayBoxStageAnimation(EBoxStageAnimationType pAnimationType)
        {
            switch (pAnimationType)
            {
                case EBoxStageAnimationType.IntroPopup:
                    if (_introAnimation != null)
                    {
                        _introGo.SetActive(true);
                        _introAnimation.Play("NoviceGuidance1");
                    }
                    break;

                case EBoxStageAnimationType.BoxPopup:
                    if (_boxSpineAnim != null)
                    {
                        _boxGo.SetActive(true);
                        _boxSpineAnim.startingAnimation = "animation1";
                        _boxSpineAnim.startingLoop = true;
                        // Initialize(true) rebuilds the skeleton so the new starting animation and
                        // loop flag take effect.
                        _boxSpineAnim.Initialize(true);
                    }
                    break;

                case EBoxStageAnimationType.BoxBomb:
                    if (_boxSpineAnim != null)
                    {
                        _boxGo.SetActive(true);
                        _boxSpineAnim.startingAnimation = "animation2";
                        _boxSpineAnim.startingLoop = false;
                        _boxSpineAnim.Initialize(true);

                        StartCoroutine(EFPlay());
                    }
                    break;

                case EBoxStageAnimationType.FingerClick:
                    if (_fingerAnimation != null)
                    {
                        _fingerGo.SetActive(true);
                        _fingerAnimation.Play("ClickAnim");

                        _BoxBtnEnable(true);
                    }
                    break;

                default:
                    Debug.LogError("PopupBoxStageView#PlayBoxStageAnimation#PlayAnimation Fail!");
                    break;
            }
        }

        /// <summary>
        /// The debris shows 1.8 s after the burst starts and the box hides 1.2 s later, at 3.0 s;
        /// the mediator's reward window at 2.5 s comes between them.
        /// </summary>
        IEnumerator EFPlay()
        {
            yield return Yielders.GetWaitForSeconds(_efDebrisDelayed);

            if (_efDebris != null)
            {
                _efDebris.SetActive(true);
            }

            yield return Yielders.GetWaitForSeconds(_boxPopupAnimDelayed);

            if (_boxGo != null)
            {
                _boxGo.SetActive(false);
            }
        }

        /// <summary>
        /// The GuideWelcome text takes the player name as {0} and the game name as {1}.
        /// </summary>
        public void ShowTip(string pNiceName, string pGameName)
        {
            string boxStageText = string.Format(LocalizationManager.Instance().GetLocalizationText("GuideWelcome").Replace("\\n", "\n"), pNiceName, pGameName);
            _showText.text = boxStageText;
        }

        public void BoxClick()
        {
            PlayBoxStageAnimation(EBoxStageAnimationType.BoxBomb);
            _fingerAnimation.Stop();
            _fingerGo.SetActive(false);
            _introGo.SetActive(false);
        }

        /// <summary>
        /// The argument is the visibility, so false hides the mask.
        /// </summary>
        public void HideBlackGround(bool isShow)
        {
            if (_blackImg != null)
            {
                _blackImg.SetActive(isShow);
            }
        }
    }
}
