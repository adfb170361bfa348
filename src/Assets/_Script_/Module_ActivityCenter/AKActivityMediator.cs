/*
 * Connects the activity-center view to the server and the app's event bus. Item and view events
 * ("GetAward", "AK_BtnGoToTargetRoom", list and free-award requests) become HTTP calls built with
 * ApiPackage. The replies update the view and LoginAwardModel and dispatch follow-up events.
 * Game-over, game-sync and room-change notices mark the view's data as stale through
 * ChangeDataRefreshState; a game-over while the view is visible requests the list right away.
 * Claim replies are handled 0.1 seconds after they arrive, through DelayInvoke.
 */
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using System;
using VELLAVO.Utils;
using UnityEngine;
using DG.Tweening;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
    public class AKActivityMediator : NetworkMediator
    {
        [Inject]
        public AKActivityView m_view { get; set; }

        /// <summary>
        /// The base registration runs before the view is initialized.
        /// </summary>
        public override void OnRegister ()
        {
            base.OnRegister ();
            m_view.Init ();
        }

        /// <summary>
        /// Called with true to subscribe and false to unsubscribe, so each subscription below must
        /// appear here for both to stay matched.
        /// </summary>
        protected override void UpdateListener (bool toAdd)
        {
            base.UpdateListener (toAdd);

            dispatcher.UpdateListener (toAdd, "GetAward", OnTakeAwardEvent);
            dispatcher.UpdateListener (toAdd, "AK_BtnGoToTargetRoom", OnGoToTargetEvent);
            dispatcher.UpdateListener (toAdd, "AK_ApplyGetActivityListInfo", OnApplyGetActivityListInfo);
            dispatcher.UpdateListener (toAdd, "ApplyFreeAwardInfo", OnRefreshFreeAwardInfo);
            dispatcher.UpdateListener (toAdd, "ApplyTakeFreeAward", OnApplyTakeFreeAward);
            dispatcher.UpdateListener (toAdd, "AK_OnResetDataRefreshState", OnResetDataRefreshState);

            SocketManger.Instance ().UpdateListener (toAdd, "ak_game_over", OnApiGameOver);
            SocketManger.Instance ().UpdateListener (toAdd, "ak_game_sync", OnApiGameSync);

            dispatcher.UpdateListener (toAdd, "ChangeRoomSuccess", OnChangeRoomSuccess);

            // The login-award countdown ticks and end go straight to the view.
            LoginAwardTimerManager.Instance.UpdateListener (toAdd, m_view.OnCountDownUpdateCallback, m_view.OnCountDownEndCallback);
        }

        /// <summary>
        /// Unpacks the three-int payload built by AKActivityItem: activity id, stage id, item
        /// index. Arrays of any other length are dropped.
        /// </summary>
        void OnTakeAwardEvent (IEvent evt)
        {
            if (null == evt || null == evt.data) {
                return;
            }
            int[] arrData = (int[])evt.data;
            if (arrData.Length == 3) {
                int iActId = arrData [0];
                int iStageId = arrData [1];
                int iItemIndex = arrData [2];
                ApplyTakeAwardOfActivity (iActId, iStageId, iItemIndex);
            }
        }

        /// <summary>
        /// The view is hidden before the room change is requested, passing on the blind chosen by
        /// the item.
        /// </summary>
        void OnGoToTargetEvent (IEvent evt)
        {
            m_view.OnHide ();
            dispatcher.Dispatch ("ApplyChangeRoomWithBlind", evt.data);
        }

        /// <summary>
        /// The loading indicator is skipped during automatic reconnection. Claim buttons are
        /// disabled until a reply arrives.
        /// </summary>
        void OnApplyGetActivityListInfo ()
        {
            if (!NetReconnectState.IsRetryConnecting) {
                m_view.ShowDataLoading (false, m_view.GetActivityCenterPosition (), 0.5f);
            }
			CurRoomID curRoomID = new CurRoomID ();
            // The current room blind is sent as a string so the server can report progress for
            // that room.
            curRoomID._cueRoomBlind = m_view.GetCurRoomBlind ().ToString ();
            m_view.RefreshBtnEnble (false);
            IWWWPackage apiRequest = ApiPackage.Builder ()
				.Url (WWWManager.Instance ().GetApiHost ())
				.ApiModule ("activity.direct")
				.ApiRoute ("activity")
				.ApiName ("get_r_act_detail_game_8")
				.ApiToken (AccountManager.Instance ().GetUserToken ())
				.ApiParameter(curRoomID)
				.ApiResponse (new AKActivityDetailList ())
				.CallTimeout (5)
				.RetryTimes (3)
				.Build ();

            // On a transport failure, NetFailedHandle gets a callback that shows the loading
            // indicator again. On a nonzero result code the view gets null instead of a list.
            WWWApiCall (apiRequest, delegate(IWWWPackage apiResponse) {
                m_view.HideDataLoading (false);
                if (!apiResponse.ApiCallSuccess ()) {
                    NetFailedHandle(apiRequest, delegate {
						if(!NetReconnectState.IsRetryConnecting) {
							m_view.ShowDataLoading(false, m_view.GetActivityCenterPosition(), 0.5f);
						}
					});
                        return;
                }
                m_view.RefreshBtnEnble (true);
                if (!apiResponse.ApiResultCode().Equals ("0")) {
                    m_view.SetActivityDetail (null);
                    return;
                } 

                // If the response does not cast to AKActivityDetailList, the error is logged and
                // the view is left as it was.
                AKActivityDetailList detailInfo = apiResponse._apiResponse as AKActivityDetailList;
                if (null == detailInfo) {
                    Debug.LogError ("AKActivityMediator.OnApplyGetActivityListInfo parse failed !");
                    return;
                }
                m_view.SetActivityDetail (detailInfo.v_ListDetails);
            });
        }

        /// <summary>
        /// 刷新上线时间等信息
        /// </summary>
        void OnRefreshFreeAwardInfo ()
        {
            // The view is drawn from the cached model first, then refreshed once the server
            // replies.
            m_view.SetFreeAwardInfo ();
            ApplyFreeAwardInfo ();
        }

        void ApplyFreeAwardInfo ()
        {
            IWWWPackage apiRequest = ApiPackage.Builder ()
                .Url (WWWManager.Instance ().GetApiHost ())
                .ApiModule ("freecoins.direct")
                .ApiRoute ("freecoins")
                .ApiName ("get_login_reward_time")
                .ApiToken (AccountManager.Instance ().GetUserToken ())
                .ApiResponse (new LoginAwardInfo ())
                .CallTimeout (5)
                .RetryTimes (3)
                .Build ();
            // Transport failures are ignored silently here, unlike the claim requests.
            WWWApiCall (apiRequest, delegate(IWWWPackage apiResponse) {
                if (!apiResponse.ApiCallSuccess ()) {
                    return;
                } 
                if (!apiResponse.ApiResultCode().Equals ("0")) {
                    Debug.LogError (StringBuilderHelper.GetPathString (new string [] { "RequestLoginAwardInfo | request failed ! Code:", apiResponse.ApiResultCode() }));
                    return;
                }
                LoginAwardInfo pInfo = apiResponse._apiResponse as LoginAwardInfo;
                if (null == pInfo) {
                    Debug.LogError ("AKActivityOnApplyRefreshFreeAwardInfo | parse failed !");
                    return;
                }
                // The model is saved before the view reads it again and before the left count and
                // expiry are broadcast to other listeners.
                LoginAwardModel.Instance.SaveLoginAwardInfo (pInfo);
                m_view.SetFreeAwardInfo ();
                dispatcher.Dispatch ("RefreshLoginRewardGetState", new object[] { pInfo.LeftCount, pInfo.OutTime });
            });
        }

        /// <summary>
        /// 领取免费筹码
        /// </summary>
        void OnApplyTakeFreeAward ()
        {
            if (!NetReconnectState.IsRetryConnecting) {
                m_view.ShowDataLoading (false, new Vector3 (), 0.5f);
            }
            // A 20-second timeout, with no retry count set on the builder.
            IWWWPackage apiRequest = ApiPackage.Builder ()
				.Url (WWWManager.Instance ().GetApiHost ())
				.ApiModule ("freecoins.direct")
				.ApiRoute ("freecoins")
				.ApiName ("get_login_reward")
				.ApiToken (AccountManager.Instance ().GetUserToken ())
				.ApiResponse (new GetLoginAward ())
				.CallTimeout (20)
				.Build ();
            WWWApiCall (apiRequest, delegate(IWWWPackage apiResponse) {
                // The reply is handled 0.1 seconds later under a named delayed call.
                DelayInvoke("OnTakeLoginAwardResp", delegate {
                    OnTakeLoginAwardResp(apiResponse);
                },0.1f);
            });
        }

        void OnTakeLoginAwardResp(IWWWPackage apiResponse) {
            m_view.HideDataLoading (false);
            if (!apiResponse.ApiCallSuccess ()) {
                // A transport failure starts a manual reconnect rather than retrying the claim.
                dispatcher.Dispatch("StartManualConnect"); 
                return;
            }
            if (!apiResponse.ApiResultCode().Equals ("0")) {
                //免费筹码已领完
                if (apiResponse.ApiResultCode().Equals("817")) {
                    Debug.LogError("OnTakeLoginAwardResp failed: LoginAwardAllCompleted");
                    return;
                }
                // "806" means the claim came too early, so the award timing is fetched again to
                // correct the countdown.
                if (apiResponse.ApiResultCode().Equals("806")) {
                    Debug.LogError("OnTakeLoginAwardResp failed: LoginAwardTimeNotReach");
                    ApplyFreeAwardInfo();
                    return;
                }
                Debug.LogErrorFormat ("OnTakeLoginAwardResp | request failed ! Code:{0}", apiResponse.ApiResultCode ());
                return;
            }

            GetLoginAward pGetAward = apiResponse._apiResponse as GetLoginAward;
            if (null == pGetAward) {
                Debug.LogError ("OnApplyTakeFreeAward | parse failed !");
                return;
            }
            // The reward amount rolls first. The claim reply carries the new left count and
            // expiry, which are saved as a fresh LoginAwardInfo with no second request.
            m_view.PlayRollAnim (pGetAward.ChipCount.ToString ());

            LoginAwardInfo pAwardInfo = new LoginAwardInfo ();
            pAwardInfo.LeftCount = pGetAward.LeftCount;
            pAwardInfo.OutTime = pGetAward.OutTime;
            LoginAwardModel.Instance.SaveLoginAwardInfo (pAwardInfo);
            dispatcher.Dispatch ("RefreshLoginRewardGetState", new object[] { pGetAward.LeftCount, pGetAward.OutTime });
            // The sequence holds only a 2-second interval; the result popup is shown from its kill
            // callback, which DOTween runs when the finished sequence is killed.
            DOTween.Sequence ().AppendInterval (2).OnKill(delegate() {
                m_view.ShowTakeFreeAwardResult(pGetAward.ChipCount);
            });
        }

        void OnApiGameSync (IEvent evt)
        {
            OnResetDataRefreshState ();
        }

        /// <summary>
        /// 结算界面在下一步时刷列表
        /// </summary>
        /// <param name="evt">Evt.</param>
        void OnApiGameOver (IEvent evt)
        {
            if (gameObject.activeInHierarchy == false) {
                OnResetDataRefreshState ();
                return;
            }
            dispatcher.Dispatch ("AK_ApplyGetActivityListInfo");
        }

        /// <summary>
        /// The blind is updated before the refresh flag is set, so the next list request sends the
        /// new room.
        /// </summary>
        void OnChangeRoomSuccess ()
        {
            m_view.UpdateRoomBlind ();
            OnResetDataRefreshState ();
        }

        void OnResetDataRefreshState (){
            m_view.ChangeDataRefreshState (true);
        }

        void ApplyTakeAwardOfActivity (int actId, int stageID, int pItemIndex)
        {

            AKActivityReward awardInfo = new AKActivityReward ();
            awardInfo.m_actId = actId;
            awardInfo.m_stageID = stageID;
            if (!NetReconnectState.IsRetryConnecting) {
                m_view.ShowDataLoading (false, m_view.GetActivityCenterPosition (), 0.5f);
            }
            m_view.RefreshBtnEnble (false);
            // RetryTimes(0): a failed claim is not sent again automatically.
            IWWWPackage apiRequest = ApiPackage.Builder ()
				.Url (WWWManager.Instance ().GetApiHost ())
				.ApiModule ("activity.direct")
				.ApiRoute ("activity")
				.ApiName ("get_room_activity_reward_of_game")
				.ApiToken (AccountManager.Instance ().GetUserToken ())
				.ApiParameter (awardInfo)
				.CallTimeout (20)
				.RetryTimes (0)
				.Build ();

            WWWApiCall (apiRequest, delegate(IWWWPackage apiResponse) {
                DelayInvoke("OnTakeAwardOfActivityResp", delegate {
                    OnTakeAwardOfActivityResp(apiResponse, actId, stageID, pItemIndex);
                },0.1f);
            });
        }

        /// <summary>
        /// Claim buttons are enabled again whenever the call itself succeeds, whatever the result
        /// code. Only a successful result marks the list stale, shows success on the item, updates
        /// the red-point count and clears the tip data for that stage.
        /// </summary>
        void OnTakeAwardOfActivityResp(IWWWPackage apiResponse,int actId,int stageID,int pItemIndex) {
            m_view.HideDataLoading (false);
            if (!apiResponse.ApiCallSuccess ()) {
                dispatcher.Dispatch("StartManualConnect"); 
                return;
            }
            m_view.RefreshBtnEnble (true);
            if (apiResponse.ApiResultSuccess ()) {
                OnResetDataRefreshState ();
                m_view.ShowTakeActivityAwardSuccess (pItemIndex);
                dispatcher.Dispatch ("ApplyActRedPointCount");
                // 红点刷新状态
                AkActivityTipsModel.Instance ().DeleteData (actId, stageID);
            }
        }
    }
}
