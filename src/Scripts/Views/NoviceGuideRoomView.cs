/*
 * Runs the novice guide inside the main game view: it places marker objects over parts of that
 * view and shows a dialogue popup, and sometimes a finger popup, for each guide stage. Init must
 * run first. It takes the view two levels up as the root for every path lookup, finds the marker
 * children, builds _otherPlayers from four seat info panels, and moves the player marker onto the
 * first seat that holds a RoleView. Each stage method moves its marker onto the matching button,
 * picks an offset, and passes localized text, the marker and a duration to the dialogue popup.
 * Each popup is loaded once and reused.
 */
using DG.Tweening;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Role;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
    public class NoviceGuideRoomView : UIView
    {
        /// <summary>
        /// Completed with a seat number from 1 to 4, e.g. seat 2 gives
        /// "ModelRoot/PlayerModel/Root_2".
        /// </summary>
        private readonly string playerRoot  = "ModelRoot/PlayerModel/Root_";
        /// <summary>
        /// Completed with a seat number; SetPlayerUIRoot then appends "/Panel/RootProperty" to
        /// reach that seat's panel.
        /// </summary>
        private readonly string playerUiRoot = "UIRoot/PlayerInfoPanel/Panel/Player_";

        /// <summary>
        /// Seat panels in seat order, so seat n is at index n - 1; SetPlayerRoot relies on this
        /// mapping.
        /// </summary>
        private List<GameObject> _otherPlayers;

        /// <summary>
        /// Anchor that the PlayerStage dialogue follows; Init sets the right-hand anchor and
        /// SetPlayerRoot may switch it to the left.
        /// </summary>
        private GameObject _playerTipGo;
        private GameObject _playerGo;
        private GameObject _activeGo;
        private GameObject _outCardGo;
        private GameObject _followCardGo;
        private GameObject _chestsGo;

        private GameObject _mainViewGo;

        /// <summary>
        /// Each is cached by its Set*Pos method after the first successful lookup; after that the
        /// method no longer moves the marker.
        /// </summary>
        private Transform _chestsBtn;
        private Transform _activeBtn;
        private Transform _outCardBtn;
        private Transform _followCardBtn;

        #region UI

        /// <summary>
        /// Loaded by _ShowGuideView when still null, so an instance already assigned here is
        /// reused.
        /// </summary>
        public PopupFingerClickStageView fingerView;
        public PopupCommonStageView dialogueView;

        #endregion

        protected override void Awake()
        {
            base.Awake();

        }

        public override void FadeIn()
        {
            base.FadeIn();
        }

        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
        }

        /// <summary>
        /// SetPlayerUIRoot must run before SetPlayerRoot, because SetPlayerRoot reads _otherPlayers
        /// by seat index.
        /// </summary>
        public void Init()
        {
            _mainViewGo = transform.parent.parent.gameObject;

            _playerGo = GetChildGameObject("PalyerRoot");
            _activeGo = GetChildGameObject("ActiveRoot");
            _outCardGo = GetChildGameObject("OutCardRoot");
            _followCardGo = GetChildGameObject("FollowCardRoot");
            _chestsGo = GetChildGameObject("ChestsRoot");
            _playerTipGo = GetChildGameObject("TipsCoordinate_R");

            SetPlayerUIRoot();
            SetPlayerRoot();
        }

        /// <summary>
        /// Snaps the four markers onto the draw, post, follow and chest image positions; every path
        /// must resolve when this runs, since each position is read straight from the Find result.
        /// </summary>
        public void SetGuideRootPostion()
        {
            _activeGo.transform.position = _mainViewGo.transform.Find("UIRoot/SelfHandcardPanel/Panel/Pfb_SelfHandcardBtns/Button_Draw").position;
            _outCardGo.transform.position = _mainViewGo.transform.Find("UIRoot/SelfHandcardPanel/Panel/Pfb_SelfHandcardBtns/Button_Post").position;
            _followCardGo.transform.position = _mainViewGo.transform.Find("UIRoot/SelfHandcardPanel/Panel/Pfb_SelfHandcardBtns(Clone)/Button_Follow").position;
            _chestsGo.transform.position = _mainViewGo.transform.Find("UIRoot/CommonMenuPanel/Panel/PfbCommonMenuBtns/Panel/Button_TreasureBox/Image_TreasureChest_Shut1").position;
        }

        /// <summary>
        /// Checks seats in the order 2, 3, 4, 1 and stops at the first model root with a RoleView
        /// below it. Example: seats 2 and 3 have no role and seat 4 has one, so the marker moves to
        /// _otherPlayers[3] and the right-hand anchor is used. If no seat matches, the marker and
        /// the anchor keep their current values.
        /// </summary>
        public void SetPlayerRoot() // 动态确定
        {
            var cordNumbers = new List<int> {2, 3, 4, 1};
            
            for (int i = 0; i < cordNumbers.Count; i++)
            {
                Transform aRoot = _mainViewGo.transform.Find(playerRoot + cordNumbers[i].ToString());
                
                // A seat whose model root is not found is skipped rather than ending the scan.
                if (aRoot != null)
                {
                    if (aRoot.GetComponentInChildren<RoleView>() != null) // 查找到随机角色
                    {
                        _playerGo.transform.position = _otherPlayers[cordNumbers[i] - 1].transform.position; // 将教学重定位到随机角色上

                        if (cordNumbers[i] <= 2)
                        {
                            _playerTipGo = GetChildGameObject("TipsCoordinate_L");     // 【发言】引导提示文本左置
                        }
                        else
                        {
                            _playerTipGo = GetChildGameObject("TipsCoordinate_R");     // 【发言】引导提示文本右置
                        }

                        return;     // 定位完随机角色后退出
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list on each call, e.g. i = 0 gives "UIRoot/PlayerInfoPanel/Panel/Player_1"
        /// joined with "/Panel/RootProperty". All four paths must exist, because .gameObject is
        /// read from each Find result without a check.
        /// </summary>
        public void SetPlayerUIRoot() // 动态确定
        {
            _otherPlayers = new List<GameObject>();

            for (int i = 0; i < 4; i++)
            {
                Transform ourTransform = _mainViewGo.transform.Find(StringBuilderHelper.GetPathString(playerUiRoot + (i + 1).ToString(), "/Panel/RootProperty"));
                GameObject otherPlayer = ourTransform.gameObject;
                _otherPlayers.Add(otherPlayer);
            }
        }

        /// <summary>
        /// Uses the marker and anchor that SetPlayerRoot positioned, with zero offsets and 3.2
        /// seconds for both popups.
        /// </summary>
        public void PlayerStage()
        {
            // The localized text holds line breaks as a backslash followed by n; Replace turns
            // them into real newlines, and every stage does the same.
            string pokerTypeText = LocalizationManager.Instance().GetLocalizationText("GuideActive").Replace("\\n", "\n");
            ShowDialogueView(pokerTypeText, _playerTipGo.transform, Vector3.zero, ENoviceGuideStage.PlayerStage, 3.2f);
            ShowFingerView(_playerGo.transform, Vector3.zero, ENoviceGuideStage.PlayerStage, 3.2f);
        }

        /// <summary>
        /// When the button panel is not found the offset is zero and the marker stays where it was,
        /// for example where SetGuideRootPostion put it.
        /// </summary>
        public void ActiveStage()
        {
            Vector3 offset3 = SetActiveBtnPos();
            string pokerTypeText = LocalizationManager.Instance().GetLocalizationText("GuideDrawCard").Replace("\\n", "\n");
            ShowDialogueView(pokerTypeText, _activeGo.transform, offset3, ENoviceGuideStage.ActiveStage, 3.6f);
        }

        public void OutCardStage()
        {
            Vector3 offset1 = SetOutCardBtnPos();
            string pokerTypeText = LocalizationManager.Instance().GetLocalizationText("GuideOutCard").Replace("\\n", "\n");
            ShowDialogueView(pokerTypeText, _outCardGo.transform, offset1, ENoviceGuideStage.OutCardStage, 3.2f);
        }

        public void FollowCardStage()
        {
            Vector3 offset2 = SetFollowCardBtnPos();
            string pokerTypeText = LocalizationManager.Instance().GetLocalizationText("GuideFollowCard").Replace("\\n", "\n");
            ShowDialogueView(pokerTypeText, _followCardGo.transform, offset2, ENoviceGuideStage.FollowCardStage, 3.2f);
        }

        public void TaskStage()
        {
            Vector3 vectorOffset = SetTaskGoPos();
            string taskBoxTips = LocalizationManager.Instance().GetLocalizationText("GuideTaskBook").Replace("\\n", "\n");
            ShowDialogueView(taskBoxTips, _chestsGo.transform, vectorOffset, ENoviceGuideStage.TaskStage, 3.0f);
        }

        /// <summary>
        /// The popup is loaded if needed, then given its stage and target before FadeIn.
        /// </summary>
        private void ShowFingerView(Transform pTransform, Vector3 pVector, ENoviceGuideStage pEGuideStage, float pShowTime = 3.0f)
        {
            _ShowGuideView(ENoviceGuidePopupView.FingerPopup);

            fingerView.SetFingeStage(pEGuideStage);

            fingerView.SetFingerTransform(pTransform, pVector, pShowTime);

            fingerView.FadeIn();

            if (fingerView != null)
            {
                // With overrideSorting off, this nested canvas follows its parent canvas's sort
                // order instead of its own.
                Canvas fc = fingerView.GetComponent<Canvas>();

                if (fc != null && fc.overrideSorting)
                {
                    fc.overrideSorting = false;
                }
            }
        }

        private void ShowDialogueView(string pTips, Transform pTransform, Vector3 pVector, ENoviceGuideStage pEGuideStage, float pShowTime = 3.0f)
        {
            _ShowGuideView(ENoviceGuidePopupView.DialoguePopup);

            dialogueView.SetDialogueStage(pEGuideStage);

            dialogueView.SetDialogue(pTips, pTransform, pVector, pShowTime);

            dialogueView.FadeIn();

            if (dialogueView != null)
            {
                Canvas dc = dialogueView.GetComponent<Canvas>();

                if (dc != null && dc.overrideSorting)
                {
                    dc.overrideSorting = false;
                }
            }
        }

        /// <summary>
        /// Loads the named prefab synchronously only while the field is null; any other enum value
        /// logs an error and loads nothing.
        /// </summary>
        private void _ShowGuideView(ENoviceGuidePopupView ePopupView)
        {
            switch (ePopupView)
            {
                case ENoviceGuidePopupView.FingerPopup:
                    if (fingerView == null)
                    {
                        fingerView = LoadChildWindowSync<PopupFingerClickStageView>("Finger_Click");
                    }
                    break;

                case ENoviceGuidePopupView.DialoguePopup:
                    if (dialogueView == null)
                    {
                        dialogueView = LoadChildWindowSync<PopupCommonStageView>("Dialogue_R");
                    }
                    break;

                default:
                    Debug.LogError("NoviceGuideView#ShowGuideView#ePopupView is error!");
                    break;
            }
        }

        /// <summary>
        /// The Set*Pos methods share one pattern. The first successful lookup moves the marker onto
        /// the button and returns the offset. Later calls return the offset at once. A missing main
        /// view or button gives Vector3.zero, and the lookup is tried again on the next call.
        /// </summary>
        private Vector3 SetTaskGoPos()
        {
            if (_chestsBtn != null)
            {
                return new Vector3(-110f, 65f, 0f);
            }
            else if (_mainViewGo != null)
            {
                _chestsBtn = _mainViewGo.transform.
                    Find("UIRoot/CommonMenuPanel/Panel/PfbCommonMenuBtns/Panel/Button_TreasureBox");

                if (_chestsBtn != null)
                {
                    _chestsGo.transform.position = _chestsBtn.position;
                    return new Vector3(-110f, 65f, 0f);
                }
            }
            return Vector3.zero;
        }

        private Vector3 SetActiveBtnPos()
        {
            if (_activeBtn != null)
            {
                return new Vector3(0f, -40f, 0f);
            }
            else if (_mainViewGo != null)
            {
                // Targets the whole button panel, not one button inside it, so the marker goes to
                // the panel's position.
                _activeBtn = _mainViewGo.transform.
                    Find("UIRoot/SelfHandcardPanel/Panel/Pfb_SelfHandcardBtns(Clone)");


                if (_activeBtn != null)
                {
                    _activeGo.transform.position = _activeBtn.position;
                    return new Vector3(0f, -40f, 0f);
                }
            }
            return Vector3.zero;
        }

        private Vector3 SetOutCardBtnPos()
        {
            if (_outCardBtn != null)
            {
                return new Vector3(10f, 50f, 0f);
            }
            else if (_mainViewGo != null)
            {
                _outCardBtn = _mainViewGo.transform.
                    Find("UIRoot/SelfHandcardPanel/Panel/Pfb_SelfHandcardBtns(Clone)/Button_Post");

                if (_outCardBtn != null)
                {
                    _outCardGo.transform.position = _outCardBtn.position;
                    return new Vector3(10f, 50f, 0f);
                }
            }
            return Vector3.zero;
        }

        /// <summary>
        /// A first successful lookup returns (-10, 50, 0), while later calls with the cached button
        /// return (-20, 50, 0).
        /// </summary>
        private Vector3 SetFollowCardBtnPos()
        {
            if (_followCardBtn != null)
            {
                return new Vector3(-20f, 50f, 0f);
            }
            else if (_mainViewGo != null)
            {
                _followCardBtn = _mainViewGo.transform.
                    Find("UIRoot/SelfHandcardPanel/Panel/Pfb_SelfHandcardBtns(Clone)/Button_Follow");

                if (_followCardBtn != null)
                {
                    _followCardGo.transform.position = _followCardBtn.position;
                    return new Vector3(-10f, 50f, 0f);
                }
            }
            return Vector3.zero;
        }
    }
}
