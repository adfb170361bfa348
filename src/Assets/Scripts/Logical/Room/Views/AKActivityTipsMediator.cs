/*
 * Connects the activity tips view to the event dispatcher and the reward API. On registration it
 * initializes the view. It then feeds each item of a "Show_Activity_Progress_Tip" list into the
 * view's queue. It also turns a "TipsTakeAward" event, raised by the view's claim button, into a
 * reward request for that activity and stage. The response picks the outcome: a failed call starts
 * manual reconnect, success shows the reward window and dispatches refresh events, a result code
 * equal to arleadyRet shows a localized tip, and any other code records the item through the tips
 * model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Common;
using VELLAVO.ApiModel;
using VELLAVO.Manager;

namespace VELLAVO.Views
{
	public class AKActivityTipsMediator : NetworkMediator
	{
		[Inject]
		public AKActivityTipsView m_view { get; set; }
		public override void OnRegister()
        {
            base.OnRegister();
            m_view.Init();
        }

		protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
			// The same method registers or removes both handlers, depending on toAdd, together
			// with the base listeners.
			dispatcher.UpdateListener(toAdd, "TipsTakeAward", _applyTakeAwardOfActivity);
            dispatcher.UpdateListener(toAdd, "Show_Activity_Progress_Tip", _onShowActivityProgressTipEvent);
        }

		private void _onShowActivityProgressTipEvent(IEvent evt)
		{
			List<AKGameActivityTipIItem> lstTips = evt.data as List<AKGameActivityTipIItem>;
			// A null list, an empty list, or event data of another type (the "as" cast then yields
			// null) is ignored.
			if(lstTips == null || lstTips.Count == 0)
			{
				return;
			}

			for(int i = 0; i < lstTips.Count; i++)
			{
				// Items are only enqueued here; the view decides when each one appears on screen.
				m_view.AddTips(lstTips[i]);
			}
		}

		private void _applyTakeAwardOfActivity(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            AKGameActivityTipIItem akTipData = evt.data as AKGameActivityTipIItem;
            int actId = akTipData.m_actId;
            int stageId = akTipData.m_stageId;

            AKActivityReward akReward = new AKActivityReward();
            akReward.m_actId = actId;
            akReward.m_stageID = stageId;

            // The request carries the activity id and stage id, waits at most 20 seconds and uses
            // zero retries, so a failed claim is not resent by this call.
            IWWWPackage package = ApiPackage.Builder()
                    .Url(WWWManager.Instance().GetApiHost())
                    .ApiModule("activity.direct")
                    .ApiRoute("activity")
                    .ApiName("get_room_activity_reward_of_game")
                    .ApiToken(AccountManager.Instance().GetUserToken())
                    .ApiParameter(akReward)
                    .CallTimeout(20f)
                    .RetryTimes(0)
                    .Build();
            WWWApiCall(package, delegate(IWWWPackage apiResponse)
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    // On a failed call nothing else happens, and the claim button stays hidden
                    // because the view hid it on click.
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }
                if (apiResponse.ApiResultSuccess())//领取成功
                {
                    m_view.ShowTakeAwardSuccess();
					// After a successful claim, the refresh-state reset and the red point count
					// request go out so other views can update.
					dispatcher.Dispatch("AK_OnResetDataRefreshState");
					dispatcher.Dispatch("ApplyActRedPointCount");
                    return;
                }

                // The result code is compared as a string, so the constant below must match the
                // code's exact text.
                string recRet = apiResponse.ApiResultCode();
                string arleadyRet = "1905";
                if (recRet.Equals(arleadyRet))
                {
                    TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    config.Content = LocalizationManager.Instance().GetLocalizationText("AlreadyReward");
                    dispatcher.Dispatch("ShowCommonTip", config);
                    return;
                }
                else
                {
                    // Every other failure code stores the item through the model's
                    // InsertGetRewardFailedData.
                    AkActivityTipsModel.Instance().InsertGetRewardFailedData(akTipData);
                }
            });
        }
	}
}
