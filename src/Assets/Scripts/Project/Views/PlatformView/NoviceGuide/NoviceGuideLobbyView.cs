/*
 * Shows and hides the lobby novice-guide popups: a pointing finger, a dialogue bubble and a
 * play-now panel. Each popup is loaded on first use and then reused. Init resolves invisible
 * anchor objects under this view and the lobby buttons they track. Each stage method moves an
 * anchor onto its target and then places the dialogue and finger at fixed offsets from it.
 * StartLobbyGuide picks the first unguided lobby stage and records it in
 * NoviceGuideData._currentGuideStage. HideLobbyGuideView and HidePopupGuideView later read that
 * value to decide whether to hide the popups and whether the lobby guide is finished.
 */
using DG.Tweening;
using System;
using VELLAVO.Config;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class NoviceGuideLobbyView : UIView
    {
        #region PublicParam
        /// <summary>
        /// These popup instances start empty unless set elsewhere, and _ShowGuideView fills them.
        /// Both the mediator and HideGuideView check them for null before use.
        /// </summary>
        public PopupFingerClickStageView fingerView;
        public PopupCommonStageView dialogueView;
        public PopupPlayNowView playNowView;
        #endregion

        #region PrivateParam
        /// <summary>
        /// These are child anchors of this view. Each stage copies a target's position onto one of
        /// them and passes its transform to the popups.
        /// </summary>
        private GameObject _signGo;
        private GameObject _playNowGo;
        private GameObject _playNowBtn;
        private GameObject _knapsackGo;
        private GameObject _knapsackBtn;
        private GameObject _feedbackGo;
        private GameObject _lobbyFeedbackBtn;
        /// <summary>
        /// The parent of this view. All lobby button paths in SetGuideRootPostion are looked up
        /// under it.
        /// </summary>
        private GameObject _mainViewGo;

        /// <summary>
        /// This is the same singleton the mediator uses. _currentGuideStage on it is the shared
        /// record of which stage is on screen.
        /// </summary>
        private NoviceGuideData _guideData;
        #endregion

        #region 公共方法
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
        /// Must be called before any stage method, because those methods dereference the anchors
        /// and buttons set here.
        /// </summary>
        public void Init()
        {
            _guideData = NoviceGuideData.GetInstance();
            SetGuideRootPostion();
        }

        public void SetGuideRootPostion()
        {
            // The lookups below assume this fixed hierarchy under the parent. If Transform.Find
            // returns null for a path, reading .position or .gameObject throws.
            _mainViewGo = transform.parent.gameObject;
            _signGo = GetChildGameObject("SignGo");
            _playNowGo = GetChildGameObject("PlayGo");
            _knapsackGo = GetChildGameObject("KnapsackGo");
            _feedbackGo = GetChildGameObject("FeedbackGo");

            // The sign anchor is placed once, at Init time. The other anchors are moved each time
            // their stage starts.
            _signGo.transform.position = _mainViewGo.transform.Find("PopWindows/RegistAward/Panel/GetReward/Button_GetAward").position;
            _playNowBtn = _mainViewGo.transform.Find("RootHallCanvas/HallUI_Panel/HallCentre/Panel/Button_PlayNow").gameObject;
            _knapsackBtn = _mainViewGo.transform.Find("RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Tasku").gameObject;
            _lobbyFeedbackBtn = _mainViewGo.transform.Find("RootHallCanvas/HallUI_Panel/HallDownBar/Panel/Image_DownBarBG/Button_Pengaturan").gameObject;
        }

        /// <summary>
        /// 保存引导状态
        /// </summary>
        public void SaveGuideState()
        {
            if (fingerView == null)
            {
                return;
            }
            fingerView.SaveGuideStage();
        }

        public void StartLobbyGuide(bool isHaveRegist)
        {
            // Stages are tried in a fixed order, and only the first match is shown. The sign stage
            // needs isHaveRegist true, and every other stage needs it false. For example, with
            // isHaveRegist false, play-now already guided and knapsack not, the knapsack stage is
            // shown. If no branch matches, nothing is shown and _currentGuideStage is left
            // unchanged.
            if ((!_guideData.HaveGuided(ENoviceGuideStage.SignStage)) && (isHaveRegist))
            {
                //签到引导
                SignStage();
                // The stage is recorded after its popups are shown. HideLobbyGuideView and
                // HidePopupGuideView branch on this value.
                _guideData._currentGuideStage = ENoviceGuideStage.SignStage;
            }
            else if ((!_guideData.HaveGuided(ENoviceGuideStage.PlayNowStage)) && (!isHaveRegist))
            {
                //立即开始游戏引导
                PlayNowStage();
                _guideData._currentGuideStage = ENoviceGuideStage.PlayNowStage;
            }
            else if (!_guideData.HaveGuided(ENoviceGuideStage.KnapsackStage) && (!isHaveRegist))
            {
                //背包引导
                KnapsackStage();
                _guideData._currentGuideStage = ENoviceGuideStage.KnapsackStage;
            }
            else if (!_guideData.HaveGuided(ENoviceGuideStage.LobbyFeedbackStage) && (!isHaveRegist) &&
                NoviceGuideData.GetInstance()._lobbyFeedbackGuideReason != LobbyFeedbackGuideReason.None)
            {
                //大厅反馈按钮引导
                LobbyFeedbackStage();
                _guideData._currentGuideStage = ENoviceGuideStage.LobbyFeedbackStage;
            }
        }

        public void SignStage()
        {
            // The finger sits 28 units below the sign button anchor. The sign and play-now stages
            // pass -1 as the show time, while the other stages pass 3.6.
            Vector3 tempFingerVec = new Vector3(0, -28, 0);
            ShowFingerView(_signGo.transform, tempFingerVec, ENoviceGuideStage.SignStage, -1f);
        }

        public void PlayNowStage()
        { 
            Vector3 tempDialogueVec = new Vector3(0, 100, 0);
            Vector3 tempFingerVec = new Vector3(0, -70, 0);
            // The play-now panel is loaded first, so the anchor can be taken from the button copy
            // inside that panel. The lobby button is used only when the panel could not be loaded.
            ShowPlayNowView();
            if (playNowView != null)
            {
                _playNowGo.transform.position = playNowView.transform.Find("HallCentre/Panel/Button_PlayNow").position;
            }
            else
            {
                _playNowGo.transform.position = _playNowBtn.transform.position;
            }
            // The localized text holds literal backslash-n sequences, and they are turned into
            // real line breaks. The dialogue then goes 100 units above the anchor and the finger
            // 70 below.
            string tips = LocalizationManager.Instance().GetLocalizationText("GuidePlayNow").Replace("\\n", "\n");
            ShowDialogueView(tips, _playNowGo.transform, tempDialogueVec, ENoviceGuideStage.PlayNowStage, -1f);
            ShowFingerView(_playNowGo.transform, tempFingerVec, ENoviceGuideStage.PlayNowStage, -1f);
        }

        public void KnapsackStage()
        {
            // The anchor is moved to the knapsack button's current position. Both popups then use
            // a 3.6 show time, with the dialogue 80 up and the finger 20 down.
            _knapsackGo.transform.position = _knapsackBtn.transform.position;

            Vector3 tempDialogueVec = new Vector3(0, 80, 0);
            Vector3 tempFingerVec = new Vector3(0, -20, 0);
            string tips = LocalizationManager.Instance().GetLocalizationText("GuidePackSack").Replace("\\n", "\n");
            ShowDialogueView(tips, _knapsackGo.transform, tempDialogueVec, ENoviceGuideStage.KnapsackStage, 3.6f);
            ShowFingerView(_knapsackGo.transform, tempFingerVec, ENoviceGuideStage.KnapsackStage, 3.6f);
        }

        /// <summary>
        /// 大厅反馈按钮引导
        /// </summary>
        public void LobbyFeedbackStage()
        {
            // The same offsets and show time are used as for the knapsack stage. This method does
            // not set _currentGuideStage; StartLobbyGuide sets it when it picks this stage.
            _feedbackGo.transform.position = _lobbyFeedbackBtn.transform.position;

            Vector3 tempDialogueVec = new Vector3(0, 80, 0);
            Vector3 tempFingerVec = new Vector3(0, -20, 0);
            string tips = LocalizationManager.Instance().GetLocalizationText("GuideFeedBack").Replace("\\n", "\n");
            ShowDialogueView(tips, _feedbackGo.transform, tempDialogueVec, ENoviceGuideStage.LobbyFeedbackStage, 3.6f);
            ShowFingerView(_feedbackGo.transform, tempFingerVec, ENoviceGuideStage.LobbyFeedbackStage, 3.6f);
        }

        /// <summary>
        /// 商城反馈按钮引导
        /// </summary>
        public void StoreFeedbackStage(Vector3 feedbackVec)
        {
            // The stage is recorded before showing, so a later HideLobbyGuideView returns early
            // and HidePopupGuideView resets this stage to None. The position comes from the
            // caller, not from a cached button.
            _guideData._currentGuideStage = ENoviceGuideStage.StoreFeedbackStage;
            _feedbackGo.transform.position = feedbackVec;

            // The dialogue is shifted 190 units to the right, as well as 60 up, while the finger
            // sits 40 below.
            Vector3 tempDialogueVec = new Vector3(190, 60, 0);
            Vector3 tempFingerVec = new Vector3(0, -40, 0);
            string tips = LocalizationManager.Instance().GetLocalizationText("GuideFeedBack").Replace("\\n", "\n");
            ShowDialogueView(tips, _feedbackGo.transform, tempDialogueVec, ENoviceGuideStage.StoreFeedbackStage, 3.6f);
            ShowFingerView(_feedbackGo.transform, tempFingerVec, ENoviceGuideStage.StoreFeedbackStage, 3.6f);
        }

        /// <summary>
        /// 设置反馈按钮引导
        /// </summary>
        public void SettingFeedbackStage(Vector3 feedbackVec)
        {
            // This works like StoreFeedbackStage, but the dialogue is 40 up and the finger 30
            // below the given position.
            _guideData._currentGuideStage = ENoviceGuideStage.SettingFeedbackStage;
            _feedbackGo.transform.position = feedbackVec;

            Vector3 tempDialogueVec = new Vector3(0, 40, 0);
            Vector3 tempFingerVec = new Vector3(0, -30, 0);
            string tips = LocalizationManager.Instance().GetLocalizationText("GuideFeedBack").Replace("\\n", "\n");
            ShowDialogueView(tips, _feedbackGo.transform, tempDialogueVec, ENoviceGuideStage.SettingFeedbackStage, 3.6f);
            ShowFingerView(_feedbackGo.transform, tempFingerVec, ENoviceGuideStage.SettingFeedbackStage, 3.6f);
        }

        /// <summary>
        /// 立即开始弹框
        /// </summary>
        private void ShowPlayNowView()
        {
            // The panel is reparented under this view before fading in, so it is placed among this
            // view's children.
            _ShowGuideView(ENoviceGuidePopupView.PlayNowPopup);
            playNowView.transform.SetParent(transform);
            playNowView.FadeIn();
        }

        /// <summary>
        /// 显示手指显隐UI
        /// </summary>
        /// <param name="pTransform"></param>
        /// <param name="pVector"></param>
        /// <param name="pEGuideStage"></param>
        /// <param name="pShowTime"></param>
        private void ShowFingerView(Transform pTransform, Vector3 pVector, ENoviceGuideStage pEGuideStage, float pShowTime = 3.6f)
        {
            // The steps run in order: make sure the finger popup exists, tell it the stage, then
            // position it relative to pTransform with pVector and pShowTime, and only then fade it
            // in.
            _ShowGuideView(ENoviceGuidePopupView.FingerPopup);
            fingerView.SetFingeStage(pEGuideStage);
            fingerView.SetFingerTransform(pTransform, pVector, pShowTime);
            fingerView.FadeIn();
        }

        /// <summary>
        /// 显示对话弹框
        /// </summary>
        /// <param name="pTips"></param>
        /// <param name="pTransform"></param>
        /// <param name="pVector"></param>
        /// <param name="pEGuideStage"></param>
        /// <param name="pShowTime"></param>
        private void ShowDialogueView(string pTips, Transform pTransform, Vector3 pVector, ENoviceGuideStage pEGuideStage, float pShowTime = 3.6f)
        {
            _ShowGuideView(ENoviceGuidePopupView.DialoguePopup);
            dialogueView.SetDialogueStage(pEGuideStage);
            dialogueView.SetDialogue(pTips, pTransform, pVector, pShowTime);
            dialogueView.FadeIn();
        }

        /// <summary>
        /// 实例化相应的预制体
        /// </summary>
        /// <param name="ePopupView"></param>
        private void _ShowGuideView(ENoviceGuidePopupView ePopupView)
        {
            // Each popup is loaded synchronously from its named prefab only while its field is
            // null. Later calls reuse the same instance. An unknown value just logs an error and
            // loads nothing.
            switch (ePopupView)
            {
                case ENoviceGuidePopupView.FingerPopup:
                    if (null == fingerView)
                    {
                        fingerView = this.LoadChildWindowSync<PopupFingerClickStageView>("Finger_Click");
                    }
                    break;
                case ENoviceGuidePopupView.DialoguePopup:
                    if (null == dialogueView)
                    {
                        dialogueView = this.LoadChildWindowSync<PopupCommonStageView>("Dialogue_R");
                    }
                    break;
                case ENoviceGuidePopupView.PlayNowPopup:
                    if (null == playNowView)
                    {
                        playNowView = this.LoadChildWindowSync<PopupPlayNowView>("PlayNowGuide");
                    }
                    break;
                default:
                    Debug.LogError("NoviceGuideView#ShowGuideView#ePopupView is error!");
                    break;
            }
        }

        public void HideLobbyGuideView()
        {
            // The popups stay up while the sign, store feedback or setting feedback stage is
            // current, and when no stage is current.
            if (_guideData._currentGuideStage == ENoviceGuideStage.SignStage ||
                _guideData._currentGuideStage == ENoviceGuideStage.SettingFeedbackStage ||
                _guideData._currentGuideStage == ENoviceGuideStage.StoreFeedbackStage ||
                _guideData._currentGuideStage == ENoviceGuideStage.None)
            {
                return;
            }
            // All active popups are faded out first. The stage record is then set to None on both
            // branches below.
            HideGuideView();
            // "LobbyGuideFinish" is dispatched only when no lobby stage follows. That is when the
            // knapsack stage ends and the lobby feedback reason is None, or when the lobby
            // feedback stage itself ends. For example, if knapsack ends while a feedback reason is
            // set, only the stage is cleared.
            if ((_guideData._currentGuideStage == ENoviceGuideStage.KnapsackStage &&
                NoviceGuideData.GetInstance()._lobbyFeedbackGuideReason == LobbyFeedbackGuideReason.None) ||
                _guideData._currentGuideStage == ENoviceGuideStage.LobbyFeedbackStage)
            {
                _guideData._currentGuideStage = ENoviceGuideStage.None;
                dispatcher.Dispatch("LobbyGuideFinish");
            }
            else
            {
                _guideData._currentGuideStage = ENoviceGuideStage.None;
            }
        }

        public void HidePopupGuideView(ENoviceGuideStage guideStage)
        {
            // The sign, store feedback and setting feedback stages are cleared first. The
            // comparison below then hides the popups for them unless guideStage is None.
            if (_guideData._currentGuideStage == ENoviceGuideStage.SignStage ||
                _guideData._currentGuideStage == ENoviceGuideStage.StoreFeedbackStage ||
                _guideData._currentGuideStage == ENoviceGuideStage.SettingFeedbackStage)
            {
                _guideData._currentGuideStage = ENoviceGuideStage.None;
            }
            // For other stages, the popups are hidden only when the named stage is not the current
            // one. For example, current Knapsack with guideStage Knapsack keeps them shown.
            if (_guideData._currentGuideStage != guideStage)
            {
                HideGuideView();
            }
        }

        private void HideGuideView()
        {
            // Only popups that exist and are active in the hierarchy are faded out. The stage
            // record is left to the callers.
            if (fingerView != null && fingerView.gameObject.activeInHierarchy)
            {
                fingerView.FadeOut();
            }
            if (dialogueView != null && dialogueView.gameObject.activeInHierarchy)
            {
                dialogueView.FadeOut();
            }
            if (playNowView != null && playNowView.gameObject.activeInHierarchy)
            {
                playNowView.FadeOut();
            }
        }
        #endregion
    }
}
