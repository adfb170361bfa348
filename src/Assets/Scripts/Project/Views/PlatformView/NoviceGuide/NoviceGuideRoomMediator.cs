/*
 * Routes in-room novice-guide events from the dispatcher to NoviceGuideRoomView and reports
 * finished guide steps to the server. OnRegister caches the NoviceGuideData instance and calls the
 * view's Init before any handler can fire. Each stage handler shows its guide only while
 * NoviceGuideData says that stage is not yet guided. The hide handlers fade the view's finger and
 * dialogue popups when those exist. UpLoadingGuideData builds the same finish_guide API request as
 * the lobby mediator.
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
    public class NoviceGuideRoomMediator : NetworkMediator
    {
        #region 成员变量
        [Inject]
        public NoviceGuideRoomView _guideView { get; set; }

        /// <summary>
        /// Cached in OnRegister and read by every HaveGuided check below.
        /// </summary>
        NoviceGuideData _guideData;
        #endregion

        #region 公共方法
        public override void OnRegister()
        {
            base.OnRegister();
            _guideData = NoviceGuideData.GetInstance();
            _guideView.Init();
        }
        #endregion

        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            // All the room subscriptions are added or removed together by the toAdd flag.
            dispatcher.UpdateListener(toAdd, "CurrentOperate", TaskStage);
            dispatcher.UpdateListener(toAdd, "StartGame", PlayerGuideStage);
            dispatcher.UpdateListener(toAdd, "SelfActive", SelfActiveGuideStage);
            dispatcher.UpdateListener(toAdd, "SelfOutCard", OutCardGuideStage);
            dispatcher.UpdateListener(toAdd, "SelfFollowCard", FollowCardGuideStage);
            dispatcher.UpdateListener(toAdd, "SelfJoinRoom", SelfJoinRoom);
            dispatcher.UpdateListener(toAdd, "HideRoomGuide", HideGuideStage);
            dispatcher.UpdateListener(toAdd, "HideDialogueGuide", OnHideDialogueGuide);
            dispatcher.UpdateListener(toAdd, "UpLoadingGuideData", UpLoadingGuideData);
        }
        #region 方法对应的事件

        /// <summary>
        /// Only the finger and dialogue popups are faded out, and only when they exist. No guide
        /// stage record is changed here.
        /// </summary>
        private void HideGuideStage()
        {
            if (_guideView.fingerView != null)
            {
                _guideView.fingerView.FadeOut();
            }
            if (_guideView.dialogueView != null)
            {
                _guideView.dialogueView.FadeOut();
            }
        }

        private void PlayerGuideStage()
        {
            if (!_guideData.HaveGuided(ENoviceGuideStage.PlayerStage))
            {
                // The player root is set first, then the player stage is shown.
                _guideView.SetPlayerRoot();
                _guideView.PlayerStage();
            }
        }

        /// <summary>
        /// 主动按钮引导
        /// </summary>
        private void SelfActiveGuideStage()
        {
            if (!_guideData.HaveGuided(ENoviceGuideStage.ActiveStage))
            {
                _guideView.ActiveStage();
            }
        }

        /// <summary>
        /// 出牌引导
        /// </summary>
        private void OutCardGuideStage()
        {
            if (!_guideData.HaveGuided(ENoviceGuideStage.OutCardStage))
            {
                _guideView.OutCardStage();
            }
        }

        /// <summary>
        /// 跟牌引导
        /// </summary>
        private void FollowCardGuideStage()
        {
            if (!_guideData.HaveGuided(ENoviceGuideStage.FollowCardStage))
            {
                _guideView.FollowCardStage();
            }
        }

        private void SelfJoinRoom()
        {
        }

        /// <summary>
        /// evt.data must be a boxed bool, or the cast throws. The task guide appears only when the
        /// value is false and the task stage is unguided.
        /// </summary>
        private void TaskStage(IEvent evt)
        {
            bool isSelect = (bool)evt.data;
            if (!_guideData.HaveGuided(ENoviceGuideStage.TaskStage) && !isSelect)
            {
                _guideView.TaskStage();
            }
        }

        /// <summary>
        /// Fades out just the dialogue popup, and leaves the finger as it is.
        /// </summary>
        private void OnHideDialogueGuide()
        {
            if (_guideView.dialogueView != null)
            {
                _guideView.dialogueView.FadeOut();
            }
        }

        /// <summary>
        /// evt.data must be a boxed int. It is sent as a string step to finish_guide, with the user
        /// token, a 5 second timeout and 3 retries.
        /// </summary>
        private void UpLoadingGuideData(IEvent evt)
        {
            GuideData tempGuideData = new GuideData();
            tempGuideData._guideStep = ((int)evt.data).ToString();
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
            // Transport failures and server result errors are only logged, with the result code
            // for the latter. Nothing is retried or rolled back here.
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
