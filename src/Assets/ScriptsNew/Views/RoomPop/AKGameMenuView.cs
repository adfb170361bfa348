/*
 * Drives the in-room pop-up menu. Awake finds the child buttons and icons, wires their click
 * handlers, and picks the layout and animation clips for the screen's aspect ratio. FadeIn plays
 * the appear clip and syncs the audio and interactive-emoji icons with the stored settings.
 * FadeOut plays the disappear clip and reaches the base FadeOut only once that clip's length has
 * passed. The leave and change-room handlers ask the parent AKGameDesk whether to confirm first;
 * the other buttons dispatch events for help or feedback, toggle background music, or flip the
 * stored interactive switch.
 */
using strange.extensions.injector.api;
using VELLAVO.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views {
    public class AKGameMenuView : UIView {
        private GameObject _menuList;
        private RectTransform _menuListRect;
        private Button _exitButton;
        private Button _changeButton;
        private Button _helpButton;
        private Button _feedBackButton;
        private Button _audioButton;
        private Button _interactiveBtn;
        private Button _menuBgButton;
        private Image _audioOnImage;
        private Image _audioOffImage;
        private Image _interactiveOnImg;
        private Image _interactiveOffImage;
        private Animation _animation;
        /// <summary>
        /// Found with GetComponentInParent in Init; when it is null, the leave and change-room
        /// handlers only log an error.
        /// </summary>
        private AKGameDesk _gameDesk;
        /// <summary>
        /// Y value written into the menu list's anchored position in the wide-screen layout; no
        /// line here assigns it, so it stays 0.
        /// </summary>
        private float _menuListPosY;

        /// <summary>
        /// Default clip names; InitAnimName replaces them with the "2" variants on screens wider
        /// than 2:1.
        /// </summary>
        private string _enterAnim = "PfbMenuList_Appear";
        private string _exitAnim = "PfbMenuList_Disappear";
        /// <summary>
        /// Used only in the wide layout: both anchors sit at 25.369% of the width, one at the
        /// bottom and one at the top, so the list spans the full height at X -302.5.
        /// </summary>
        private Vector2 _menuListAnchorMin = new Vector2(0.25369f, 0);
        private Vector2 _menuListAnchorMax = new Vector2(0.25369f, 1);
        private float _menuListPosX = -302.5f;

        /// <summary>
        /// Init runs once here, so listeners are added only once and every reference is in place
        /// before FadeIn is first called.
        /// </summary>
        protected override void Awake() {
            Init();
        }

        /// <summary>
        /// The icons are refreshed on each opening so they match the current stored values.
        /// </summary>
        public override void FadeIn() {
            base.FadeIn();
            _PlayAniamtion(true);
            _RefreshAudioSwitch();
            _RefreshInteractiveSwitch();
        }

        /// <summary>
        /// base.FadeOut is not called here. The Exit coroutine calls it after the disappear clip,
        /// with its default argument.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false) {
            _PlayAniamtion(false);
        }

        /// <summary>
        /// Order matters: _menuListRect must be set before InitAnimName repositions it, and the
        /// buttons must exist before InitButtonClick adds listeners.
        /// </summary>
        public void Init() {
            _menuList = GetChildGameObject("MenuList");
            _exitButton = GetChildUIButton("MenuList/Button_Tolobby");
            _changeButton = GetChildUIButton("MenuList/Button_ChangeRoom");
            _helpButton = GetChildUIButton("MenuList/Button_Help");
            _feedBackButton = GetChildUIButton("MenuList/Button_FeedBack");
            _audioButton = GetChildUIButton("MenuList/Button_Volume");
            _interactiveBtn = GetChildUIButton("MenuList/Button_Chat");
            _menuBgButton = GetChildUIButton("MenuButton");
            _audioOnImage = GetChildUIImage("MenuList/Button_Volume/Image_Icon");
            _audioOffImage = GetChildUIImage("MenuList/Button_Volume/Image_Icon2");
            _interactiveOnImg = GetChildUIImage("MenuList/Button_Chat/Image_Icon");
            _interactiveOffImage = GetChildUIImage("MenuList/Button_Chat/Image_Icon2");

            _menuListRect = _menuList.GetComponent<RectTransform>();
            _animation = GetComponent<Animation>();
            _gameDesk = GetComponentInParent<AKGameDesk>();

            InitButtonClick();
            InitAnimName();
        }

        public void InitButtonClick() {
            _exitButton.onClick.AddListener(_ExitBtnClick);
            _changeButton.onClick.AddListener(_ChangeBtnClick);
            _helpButton.onClick.AddListener(_HelpBtnClick);
            _feedBackButton.onClick.AddListener(_FeedBackBtnClick);
            _audioButton.onClick.AddListener(_AudioBtnClick);
            _interactiveBtn.onClick.AddListener(_InteractiveBtnClick);
            _menuBgButton.onClick.AddListener(_MenuBgBtnClick);
        }

        /// <summary>
        /// Reads SoundManager's background-sound flag and shows the matching audio icon.
        /// </summary>
        private void _RefreshAudioSwitch()
        {
            if (SoundManager.Instance()._backgroundSoundOpen)
            {
                _ShowAudioSwitch(true);
            }
            else
            {
                _ShowAudioSwitch(false);
            }
        }

        private void _RefreshInteractiveSwitch()
        {
            bool isOpen = RoomInteractiveStatusData.isRoomInteractiveStatus;
            _ShowInteractiveSwitch(isOpen);
        }

        /// <summary>
        /// Spectators leave at once. A player in a running or nearly started game gets a confirm
        /// window whose OK dispatches ApplyLeave. Anyone else leaves at once.
        /// </summary>
        private void _ExitBtnClick() {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
            if (_gameDesk != null) {
                //未参与(旁观/吃位)
                if (_gameDesk.IsSelfNotPlayingGame()) {
                    dispatcher.Dispatch(ControlEvent.ApplyLeave);
                }
                else if (_gameDesk.IsGaming || _gameDesk.IsGameNearlyStart()) {
                    dispatcher.Dispatch(ControlEvent.ShowConfirmWindow, ConfirmWindow.WindowInfo()
                        .Content(LocalizationManager.Instance().GetLocalizationText("MenuPopupExitContent"))
                        .CancelText(LocalizationManager.Instance().GetLocalizationText("MenuPopupCancel"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("MenuPopupExitOk"))
                        .ShowClose(true).ShowBlackBg()
                        .OKEvent(ControlEvent.ApplyLeave));
                }
                else {
                    dispatcher.Dispatch(ControlEvent.ApplyLeave);
                }
            }
            else {
                Debug.LogError("AKGameMenuView#_ExitBtnClick#_gameDesk = null");
            }
        }

        /// <summary>
        /// A player in a running game gets a notice and stays. Anyone else triggers the room change
        /// and the menu closes.
        /// </summary>
        private void _ChangeBtnClick() {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
            if (_gameDesk != null) {
                //游戏中&&玩家参与游戏
                if (_gameDesk.IsGaming && !_gameDesk.IsSelfNotPlayingGame()) {
                    // This window has one button and no OKEvent, so confirming dispatches nothing
                    // and the room does not change.
                    dispatcher.Dispatch(ControlEvent.ShowConfirmWindow, ConfirmWindow.WindowInfo()
                        .Content(LocalizationManager.Instance().GetLocalizationText("MenuPopupChangeContent"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("MenuPopupChangeOk"))
                        .ShowTwoBtn(false).ShowClose(true)
                        .ShowBlackBg());
                }
                else {
                    dispatcher.Dispatch(ControlEvent.AKMenuChangeRoom);
                    FadeOut();
                }
            }
            else {
                Debug.LogError("AKGameMenuView#_ChangeBtnClick#_gameDesk = null");
            }
        }

        private void _HelpBtnClick() {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonOpenPopWindow);
            dispatcher.Dispatch(ControlEvent.ShowHelpPopView);
        }

        private void _FeedBackBtnClick() {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonOpenPopWindow);
            dispatcher.Dispatch(ControlEvent.ShowFeedbackView);
        }

        private void _MenuBgBtnClick() {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClosePopWindow);
            FadeOut();
        }

        /// <summary>
        /// The state is read before toggling. For example, with isOpen true:
        /// SetSwitch("GameBgMusic", false) runs, then CloseBackgroundSound, then the off icon is
        /// shown.
        /// </summary>
        private void _AudioBtnClick() {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
            bool isOpen = SoundManager.Instance()._backgroundSoundOpen;
            SoundManager.Instance().SetSwitch("GameBgMusic", !isOpen);
            if (isOpen) {
                //当前是状态开，点击后为关
                SoundManager.Instance().CloseBackgroundSound();
            }
            else {
                //当前状态为关，点击后为开
                SoundManager.Instance().OpenBackgroundSound();
            }

            _ShowAudioSwitch(!isOpen);
        }

        /// <summary>
        /// Exactly one of the two icons is active; a missing image is skipped without error.
        /// </summary>
        private void _ShowAudioSwitch(bool pIsOpen) {
            if (_audioOffImage != null) {
                _audioOffImage.gameObject.SetActive(!pIsOpen);
            }

            if (_audioOnImage != null) {
                _audioOnImage.gameObject.SetActive(pIsOpen);
            }
        }

        /// <summary>
        /// 点击屏蔽互动表情按钮
        /// </summary>
        private void _InteractiveBtnClick()
        {
            SoundManager.Instance().PlayActionSound(SoundNames.CommonClickBtn);
            bool isOpen = RoomInteractiveStatusData.isRoomInteractiveStatus;
            // Writes 0 when the switch is open and 1 when it is closed. The getter treats only 1
            // as open, so an open switch reads false on the next check. The key is written
            // directly because the property's setter is private.
            UserInfoManager.SelfPlayerPrefs.SetInt(RoomInteractiveStatusData.RoomInteractiveSwitch, isOpen?0:1);
            _ShowInteractiveSwitch(!isOpen);
        }

        /// <summary>
        /// 更新互动表情按钮显示状态
        /// </summary>
        /// <param name="isOpen"></param>
        private void _ShowInteractiveSwitch(bool isOpen)
        {
            // SetActive is called only when the active state actually differs, and the off icon
            // always takes the opposite state.
            if (_interactiveOnImg != null && _interactiveOnImg.gameObject.activeSelf != isOpen)
            {
                _interactiveOnImg.gameObject.SetActive(isOpen);
            }

            if (_interactiveOffImage != null && _interactiveOffImage.gameObject.activeSelf == isOpen)
            {
                _interactiveOffImage.gameObject.SetActive(!isOpen);
            }
        }

        /// <summary>
        /// Without an Animation component, only an error is logged. On fade-out this means
        /// base.FadeOut is never reached.
        /// </summary>
        private void _PlayAniamtion(bool isFaldIn) {
            if (_animation != null) {
                if (isFaldIn) {
                    _animation.Play(_enterAnim);
                }
                else {

                    StartCoroutine(Exit());
                }
            }
            else {
                Debug.LogError("AKGameMenuView#_PlayAniamtion#_animation = null");
            }
        }

        /// <summary>
        /// Waits the clip's full length through a cached Yielders wait, so the view is hidden only
        /// after the disappear animation ends.
        /// </summary>
        private System.Collections.IEnumerator Exit() {
            _animation.Play(_exitAnim);
            float wait_time = _animation.GetClip(_exitAnim).length;
            yield return Yielders.GetWaitForSeconds(wait_time);
            base.FadeOut();
        }

        /// <summary>
        /// True only when width divided by height is above 2. For example, 2340x1080 gives 2.17 and
        /// returns true; 1920x1080 gives 1.78 and returns false; exactly 2:1 returns false.
        /// </summary>
        private bool IsAdaptRotation() {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            float value = screenWidth / screenHeight;
            return value > 2f;
        }

        /// <summary>
        /// Runs once from Init, so the layout follows the screen size at that moment.
        /// </summary>
        private void InitAnimName() {
            if (IsAdaptRotation()) {
                if (_menuListRect != null) {
                    _menuListRect.anchorMin = _menuListAnchorMin;
                    _menuListRect.anchorMax = _menuListAnchorMax;
                    // Keeps the existing z value and overwrites only x and y.
                    Vector3 pos = _menuListRect.anchoredPosition3D;
                    pos.x = _menuListPosX;
                    pos.y = _menuListPosY;
                    _menuListRect.anchoredPosition3D = pos;
                }

                _enterAnim = "PfbMenuList_Appear2";
                _exitAnim = "PfbMenuList_Disappear2";
            }
            else {
                _enterAnim = "PfbMenuList_Appear";
                _exitAnim = "PfbMenuList_Disappear";
            }
        }
    }
}
