/*
 * Routes lobby novice-guide events from the shared dispatcher to NoviceGuideLobbyView and reports
 * finished guide steps to the server. OnRegister caches the NoviceGuideData instance and calls the
 * view's Init. Init must run before any handler fires, because the handlers call view methods that
 * rely on the anchors Init resolves. Most handlers first ask NoviceGuideData whether a stage is
 * already guided, and show its popups only if not. PlayNowClick marks the play-now stage as done
 * and dispatches "UpLoadingGuideData", which UpLoadingGuideData below turns into a finish_guide
 * API call.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Config;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VELLAVO.Views
{
    public class NoviceGuideLobbyMediator : NetworkMediator
    {
        #region 成员变量
        [Inject]
        public NoviceGuideLobbyView _guideView { get; set; }

        /// <summary>
        /// Holds NoviceGuideData.GetInstance(), cached in OnRegister. Every HaveGuided check in
        /// this mediator reads it.
        /// </summary>
        NoviceGuideData _guideData;
        #endregion

        #region 公共方法
        /// <summary>
        /// Base registration runs first. The view's Init then resolves its anchor objects, so later
        /// stage calls can position popups.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            _guideData = NoviceGuideData.GetInstance();
            _guideView.Init();
        }
        #endregion

        /// <summary>
        /// Each event is added or removed by the same toAdd flag, so all the subscriptions here are
        /// attached and detached together. Handlers without a parameter ignore the event payload.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "ShowLobbyGuideView", ShowLobbyGuideView);
            dispatcher.UpdateListener(toAdd, "HideLobbyGuideView", OnHideLobbyGuideView);
            dispatcher.UpdateListener(toAdd, "LobbyFeedBack", ShowLobbyFeedBack);
            dispatcher.UpdateListener(toAdd, "StoreFeedBack", ShowStoreFeedBack);
            dispatcher.UpdateListener(toAdd, "SettingFeedBack", OnSettingFeedBack);
            dispatcher.UpdateListener(toAdd, "AKPlayNow", PlayNowClick);
            dispatcher.UpdateListener(toAdd, "SaveGuideState", OnSaveGuideState);
            dispatcher.UpdateListener(toAdd, "HidePopupGuideView", OnHidePopupGuideView);
            dispatcher.UpdateListener(toAdd, "UpLoadingGuideData", UpLoadingGuideData);
        }

        #region 方法对应的事件
        //开始显示引导界面
        private void ShowLobbyGuideView(IEvent evt)
        {
            // A missing payload counts as "not registered". In that case StartLobbyGuide can only
            // pick the play-now, knapsack or lobby-feedback stages, not the sign stage.
            bool isHaveRegist = false;
            if (evt != null && evt.data != null)
            {
                isHaveRegist = (bool)evt.data;
            }
            _guideView.StartLobbyGuide(isHaveRegist);
        }

        //结束显示引导界面
        private void OnHideLobbyGuideView()
        {
            _guideView.HideLobbyGuideView();
        }

        /// <summary>
        /// 关闭小弹框
        /// </summary>
        /// <param name="evt"></param>
        private void OnHidePopupGuideView(IEvent evt)
        {
            // The payload must be a boxed ENoviceGuideStage. Events without data are dropped, so
            // no popup is hidden.
            if (evt == null || evt.data == null)
            {
                return;
            }
            ENoviceGuideStage tempEGuideStage = (ENoviceGuideStage)evt.data;
            _guideView.HidePopupGuideView(tempEGuideStage);
        }

        /// <summary>
        /// 显示大厅Feedback引导
        /// </summary>
        private void ShowLobbyFeedBack()
        {
            if (!_guideData.HaveGuided(ENoviceGuideStage.LobbyFeedbackStage))
            {
                _guideView.LobbyFeedbackStage();
            }
        }

        /// <summary>
        /// 记录商城Feedback的位置
        /// </summary>
        private void ShowStoreFeedBack(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            // The payload must be a boxed Vector3 giving the store feedback button position. The
            // guide is shown only if that stage is unguided and the shop guide reason is not None.
            Vector3 feedbackPos = (Vector3)evt.data;
            if (!_guideData.HaveGuided(ENoviceGuideStage.StoreFeedbackStage) &&
                NoviceGuideData.GetInstance()._shopGuideReason != ShopGuideReason.None)
            {
                _guideView.StoreFeedbackStage(feedbackPos);
            }
        }

        /// <summary>
        /// 记录设置Feedback的位置
        /// </summary>
        private void OnSettingFeedBack(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            // This mirrors ShowStoreFeedBack, but it is gated on the setting stage and the setting
            // guide reason.
            Vector3 feedbackPos = (Vector3)evt.data;
            if (!_guideData.HaveGuided(ENoviceGuideStage.SettingFeedbackStage) &&
                NoviceGuideData.GetInstance()._settingGuideReason != SettingGuideReason.None)
            {
                _guideView.SettingFeedbackStage(feedbackPos);
            }
        }

        /// <summary>
        /// PlayNowClick
        /// </summary>
        private void PlayNowClick()
        {
            // Once PlayNowStage counts as guided, later clicks do nothing here.
            if (!_guideData.HaveGuided(ENoviceGuideStage.PlayNowStage))
            {
                // The stage is recorded and uploaded only inside this branch. If the finger popup
                // was never loaded, the click hides the other popups but leaves the stage
                // unrecorded.
                if (_guideView.fingerView != null)
                {
                    NoviceGuideData.GetInstance().SetGuideData(ENoviceGuideStage.PlayNowStage);
                    // The dispatched value comes from GetCurrentHavedGuideData. UpLoadingGuideData
                    // casts it to int, so it must be an int.
                    dispatcher.Dispatch("UpLoadingGuideData", NoviceGuideData.GetInstance().GetCurrentHavedGuideData(ENoviceGuideStage.PlayNowStage));
                    _guideView.fingerView.FadeOut();
                }
                if (_guideView.dialogueView != null)
                {
                    _guideView.dialogueView.FadeOut();
                }
                if (_guideView.playNowView != null)
                {
                    _guideView.playNowView.FadeOut();
                }
            }
        }

        /// <summary>
        /// 保存引导状态
        /// </summary>
        private void OnSaveGuideState()
        {
            _guideView.SaveGuideState();
        }

        /// <summary>
        /// evt.data must be a boxed int, or the cast throws before any request is built. For
        /// example, a value of 5 is sent as the string "5" in _guideStep.
        /// </summary>
        private void UpLoadingGuideData(IEvent evt)
        {
            GuideData tempGuideData = new GuideData();
            tempGuideData._guideStep = ((int)evt.data).ToString();
            // The request carries the user token, a 5 second timeout and up to 3 retries.
            IWWWPackage package = ApiPackage.Builder()
               .Url(WWWManager.Instance().GetApiHost())
               .ApiModule("user.direct")
               .ApiRoute("user.status")
               .ApiName("finish_guide")
               .ApiToken(AccountManager.Instance().GetUserToken())
               .ApiParameter(tempGuideData)
               .CallTimeout(5f)
               .RetryTimes(3)
               .Build();
            // The callback only logs. A transport failure and a server error are told apart but
            // neither is retried here, and the local guide state set before the dispatch stays as
            // it is.
            WWWApiCall(package, delegate (IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("UpLoadingGuideData: network failed");
                    return;
                }

                if (!apiResponse.ApiResultSuccess())
                {
                    Debug.LogError("UpLoadingGuideData | request failed ! Code:" + apiResponse.ApiResultCode());
                    return;
                }
                Debug.Log("LoginMainMediator#UpLoadingGuideData Succeed!");
                return;
            });
        }
        #endregion
    }
}
