/*
 * Runs a personal-info panel: it turns dispatcher events and two socket events into web API
 * requests and pushes the parsed results into the injected view. OnPersonalNoticeFadeIn is the
 * entry point: it stores the target user in v_ShowFromInfos and dispatches the load events that
 * the other handlers here serve. That field, the cached prop cost m_propCostInfo, the room data in
 * v_RoomInfo and the pending sex choice in v_Sex are shared across handlers. Each request built
 * here uses a 5 second timeout and 3 retries; where its callback checks them, a transport failure
 * goes to NetFailedHandle, a result code other than "0" is logged, and otherwise the typed
 * response is cast and shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    /// <summary>
    /// Mediator for the personal info view; WWWApiCall, NetFailedHandle and the listener plumbing
    /// are called unqualified and come from the NetworkMediator base.
    /// </summary>
    public class PersonalInfoMediator : NetworkMediator
    {
        /// <summary>
        /// View driven by every handler below; the mediator never creates or destroys it, it only
        /// calls into it.
        /// </summary>
        [Inject]
        public PersonalInfoView v_PersonalWindow { get; set; }

        // private variables
        private PersonalShowFromInfo v_ShowFromInfos;

        private ModifyBaseInfo v_ModifyInfo;

        private OtherBaseInfo v_OtherBaseInfo;

		/// <summary>
		/// Last successful get_inter_prop_info result, used by OnTryToUseProp for free counts and
		/// chip cost; null until loaded and cleared again on ChangeRoomSuccess, since the request
		/// depends on the current room.
		/// </summary>
		private PropCostInfo m_propCostInfo;
		/// <summary>
		/// Created once and refilled in place by _initRoomInfo from stored JSON, so it holds the
		/// values of the most recent successful parse.
		/// </summary>
		protected AKRoomInfo v_RoomInfo = new AKRoomInfo();
        /// <summary>
        /// Id of the other user last shown; lets OnPersonalNoticeFadeIn tell a first open of a user
        /// from a reopen of the same one.
        /// </summary>
        private string _lastOtherUserId = "";
        /// <summary>
        /// Pending sex choice as "0" for male and "1" for female, matching OnSetSelfSexStatus;
        /// compared with the stored profile value when the panel fades out.
        /// </summary>
        private string v_Sex = "0";

        /// <summary>
        /// Order matters: the base registers listeners first, then the view is initialised, then
        /// room data is loaded so v_RoomInfo is filled before any event arrives.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();

            v_PersonalWindow.Init();
            _initRoomInfo();
        }

        /// <summary>
        /// Every listener is added or removed under the same toAdd flag, so registration and
        /// removal stay symmetric; an event missing here is never heard, including the ones this
        /// mediator dispatches to itself such as LoadSelfGameInfo.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            dispatcher.UpdateListener(toAdd, "LoadSelfGameInfo", OnLoadSelfGameInfo);
            dispatcher.UpdateListener(toAdd, "LoadOtherBaseInfo", OnLoadOtherBaseInfo);
            dispatcher.UpdateListener(toAdd, "LoadOtherGameInfo", OnLoadOtherGameInfo);
			
			dispatcher.UpdateListener(toAdd, "LoadPropCostInfo", OnLoadPropCostInfo);
			
			dispatcher.UpdateListener(toAdd, "UpdatePropCostInfo", OnUpdatePropCostInfo);


            dispatcher.UpdateListener(toAdd, "PersonalNoticeFadeIn", OnPersonalNoticeFadeIn);

            dispatcher.UpdateListener(toAdd, "ChangeHeadLocalImage", OnChangeHeadLocalImage);
            dispatcher.UpdateListener(toAdd, "ChangeHeadSysImage", OnChangeHeadSysImage);

            dispatcher.UpdateListener(toAdd, "RequestOwnRolesInfo", OnRequestOwnRolesInfo);
            dispatcher.UpdateListener(toAdd, "RequestRecordInfo", OnRequestRecordInfo);

            dispatcher.UpdateListener(toAdd, "SaveEditInfo", OnUpdateEditInfo);
            dispatcher.UpdateListener(toAdd, "AddFriend", OnAddFriend);

			dispatcher.UpdateListener(toAdd, "TryToUseProp", OnTryToUseProp);

            dispatcher.UpdateListener(toAdd, "CheckIsRefuseOutcome", OnCheckIsRefuseOutcome);
            dispatcher.UpdateListener(toAdd, "SetOutcomeRefuseStatus", OnSetOutcomeRefuseStatus);


            // Prop costs are priced by room small blind, so a room change only drops the cache and
            // the next LoadPropCostInfo fetches fresh values.
            dispatcher.UpdateListener(toAdd, "ChangeRoomSuccess", OnResetPropCostInfo);

            dispatcher.UpdateListener(toAdd, "ShowBigHeadImage", OnShowBigHeadImage);
            dispatcher.UpdateListener(toAdd, "HideBigHeadImage", OnHideBigHeadImage);

            dispatcher.UpdateListener(toAdd, "TryToAddFriend", OnTryToAddFriend);

            dispatcher.UpdateListener(toAdd, "ClosePanel", OnClosePanel);

            dispatcher.UpdateListener(toAdd, "JumpToShowRoleSystem", OnJumpToShowRoleSystem);
            dispatcher.UpdateListener(toAdd, "SetSelfSexStatus", OnSetSelfSexStatus);
            dispatcher.UpdateListener(toAdd, "PersonalFadeOut", OnPersonalFadeOut);

            // Coin and diamond pushes come from the socket singleton rather than the dispatcher
            // and must be removed there as well.
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
        }

        /// <summary>
        /// Entry point for opening the panel. Traced by source type: FromHallSelfInfo loads self
        /// game info and the refuse flag; FromGameSelfSeat loads self game info only;
        /// FromHallOhterInfo loads other base info, other game info and prop costs;
        /// FromGameOtherSeat loads base info and prop costs but no game info. Any type, including
        /// others not listed, then requests roles and records for the user.
        /// </summary>
        private void OnPersonalNoticeFadeIn(IEvent evt)
        {
            PersonalShowFromInfo fromInfo = evt.data as PersonalShowFromInfo;
            if (fromInfo == null)
            {
                Debug.LogError("OnPersonalNoticeFadeIn fromInfo is null");
                return;
            }
            v_ShowFromInfos = fromInfo;
            // Detail sections appear only for the two hall sources; seat sources from a game show
            // the compact view.
            bool showDetailInfo = fromInfo._showViewFromType == PersonalShowFromType.FromHallOhterInfo ||
                                  fromInfo._showViewFromType == PersonalShowFromType.FromHallSelfInfo ? true : false;
            if (fromInfo._showViewFromType == PersonalShowFromType.FromHallSelfInfo ||
                fromInfo._showViewFromType == PersonalShowFromType.FromGameSelfSeat)
            {
                v_PersonalWindow.SetDetailInfoShowStatus(true, showDetailInfo);
                // Self data is drawn straight from the local profile so it appears at once, before
                // the game info request returns.
                v_PersonalWindow.UpdateSelfUserInfo(UserInfoManager.Instance()._selfBaseInfo, showDetailInfo);
                dispatcher.Dispatch("LoadSelfGameInfo");
                if (showDetailInfo == true)
                {
                    dispatcher.Dispatch("CheckIsRefuseOutcome");
                }
            }
            else if (fromInfo._showViewFromType == PersonalShowFromType.FromHallOhterInfo ||
                     fromInfo._showViewFromType == PersonalShowFromType.FromGameOtherSeat)
            {
                bool forceRequestInfo = false;
                // True for a first open or a different user than last time; reopening the same
                // user leaves it false.
                if (string.IsNullOrEmpty(_lastOtherUserId) || _lastOtherUserId != fromInfo._userID)
                {
                    forceRequestInfo = true;
                }
                // Reads the cache that OnLoadOtherBaseInfo fills, so a known user renders before
                // the network answers.
                OtherBaseInfo otherBaseInfo = GameOtherUsersInfoModel.Instance.GetOtherBaseInfo(fromInfo._userID);
                v_PersonalWindow.SetDetailInfoShowStatus(false, showDetailInfo);
                // New user with no cache: the view prepares a placeholder. Cached user: cached
                // data is shown. Same user with no cache: neither branch runs and the view keeps
                // its previous content until the request returns.
                if (forceRequestInfo && otherBaseInfo == null)
                {
                    v_PersonalWindow.PrepareUpdateUserInfo(fromInfo);
                }
                else if (otherBaseInfo != null)
                {
                    v_PersonalWindow.UpdateOtherUserInfo(otherBaseInfo, showDetailInfo);
                }
                // Recorded before the loads are dispatched so the next open compares against this
                // user.
                _lastOtherUserId = fromInfo._userID;
                dispatcher.Dispatch("LoadOtherBaseInfo", fromInfo._userID);
                if (showDetailInfo == true)
                {
                    dispatcher.Dispatch("LoadOtherGameInfo", fromInfo._userID);
                }
                dispatcher.Dispatch("LoadPropCostInfo");
            }
            // Roles and records are requested for every source type; both handlers return early on
            // an empty user id.
            dispatcher.Dispatch("RequestOwnRolesInfo", fromInfo._userID);
            dispatcher.Dispatch("RequestRecordInfo", fromInfo._userID);
        }

        /// <summary>
        /// Fetches the signed-in user's game stats; the request carries only the token, so it needs
        /// no user id.
        /// </summary>
        public void OnLoadSelfGameInfo()
        {
            v_PersonalWindow.ShowDataLoading(false);
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("self_game_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new UserGameInfo())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                // The loading indicator is hidden on every outcome; the network-failure path
                // passes NetFailedHandle a callback that shows it again.
                v_PersonalWindow.HideDataLoading(false);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadSelfGameInfo:: network failed");
                    NetFailedHandle(apiRequest, () => { v_PersonalWindow.ShowDataLoading(false); });
                    return;
                }
                // The server reports success as the string "0"; any other code is logged and the
                // view is left unchanged.
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnLoadSelfGameInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                UserGameInfo gameInfo = apiResponse._apiResponse as UserGameInfo;
                if (gameInfo != null)
                {
                    v_PersonalWindow.RefreshPlayGameInfo(gameInfo, true);
                }
                else
                {
                    Debug.Log("OnLoadUserGameInfo: parse data fail");
                }
            });
        }

        /// <summary>
        /// Expects evt.data to be the other user's id string; it is sent as the parameter and later
        /// reused as the cache key.
        /// </summary>
        public void OnLoadOtherBaseInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            v_PersonalWindow.ShowDataLoading(false);
            UserID parameter = new UserID();
            parameter._userID = evt.data as string;
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("other_base_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new OtherBaseInfo())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (IWWWPackage apiRespose) =>
            {
                v_PersonalWindow.HideDataLoading(false);
                if (!apiRespose.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherBaseInfo:: network failed");
                    NetFailedHandle(apiRequest, () => { v_PersonalWindow.ShowDataLoading(false); });
                    return;
                }
                if (!apiRespose.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnLoadOtherBaseInfo failed, code:{0}", apiRespose.ApiResultCode());
                    return;
                }
                OtherBaseInfo otherInfo = apiRespose._apiResponse as OtherBaseInfo;
                if (otherInfo != null)
                {
                    // The detail flag follows the active scene, true only in "Lobby", not the
                    // source type stored by OnPersonalNoticeFadeIn.
                    bool flag = SceneManager.GetActiveScene().name.Equals("Lobby");
                    v_PersonalWindow.UpdateOtherUserInfo(otherInfo, flag);
                    // Caching here is what lets the next OnPersonalNoticeFadeIn for this id render
                    // immediately.
                    GameOtherUsersInfoModel.Instance.InsertInfo(parameter._userID, otherInfo);
                    dispatcher.Dispatch("RefreshOtherCoinsInfo", otherInfo);
                }
                else
                {
                    Debug.Log("OnLoadOtherBaseInfo: parse data failed!");
                }
            });
        }

        /// <summary>
        /// Same flow as the base info load but for game stats; the false flag tells
        /// RefreshPlayGameInfo the stats are not the user's own.
        /// </summary>
        private void OnLoadOtherGameInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            v_PersonalWindow.ShowDataLoading(false);
            string userId = evt.data as string;
            UserID parameter = new UserID();
            parameter._userID = userId;
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("other_game_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(parameter)
                .ApiResponse(new UserGameInfo())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (IWWWPackage apiRespose) =>
            {
                v_PersonalWindow.HideDataLoading(false);
                if (!apiRespose.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherGameInfo:: network failed");
                    NetFailedHandle(apiRequest, () => { v_PersonalWindow.ShowDataLoading(false); });
                    return;
                }
                if (!apiRespose.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnLoadOtherGameInfo failed, code:{0}", apiRespose.ApiResultCode());
                    return;
                }
                UserGameInfo otherInfo = apiRespose._apiResponse as UserGameInfo;
                if (otherInfo != null)
                {
                    v_PersonalWindow.RefreshPlayGameInfo(otherInfo, false);
                    // Stored under the same id key as the base info, through the overload that
                    // takes UserGameInfo.
                    GameOtherUsersInfoModel.Instance.InsertInfo(parameter._userID, otherInfo);
                }
                else
                {
                    Debug.LogError("OnLoadOtherGameInfo: parse data failed");
                }
            });
        }
		
		/// <summary>
		/// Room data is reloaded first because the cost request is keyed by the current room's
		/// small blind, sent as a string; no loading indicator is shown for this request.
		/// </summary>
		private void OnLoadPropCostInfo()
        {			
			_initRoomInfo();
			var param = new GetPropCostInfoParam();
			
			if(v_RoomInfo == null)
			{
				return;
			}
			
			param._smallBlind = v_RoomInfo._roomSmallBlind.ToString();

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
				.ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("get_inter_prop_info")
	            .ApiParameter(param)
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new PropCostInfo())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadPropCostInfo:: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }
                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnLoadPropCostInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }
                var response = apiResponse._apiResponse as PropCostInfo;

                if (response != null)
                {
                    // Cached so a later OnTryToUseProp can fill free counts and chip cost without
                    // another request.
                    m_propCostInfo = response;
                    v_PersonalWindow.SetPropCostStatus(response);
                }
                else
                {
                    Debug.Log("OnLoadPropCostInfo: parse failed");
                }
            });
        }


        /// <summary>
        /// Pushes a cost pushed by another component to the view without touching m_propCostInfo,
        /// so OnTryToUseProp still uses the last loaded values; non-PropCostInfo data reaches the
        /// view as null.
        /// </summary>
        private void OnUpdatePropCostInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            var costInfo = evt.data as PropCostInfo;
            v_PersonalWindow.SetPropCostStatus(costInfo);
        }

        /// <summary>
        /// Uploads a local image file as the head picture; evt.data must be the file name string.
        /// </summary>
        private void OnChangeHeadLocalImage(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string filename = evt.data as string;
            AsyncImageUploader.GetInstance().UploadHeadImage(filename, (returnCode, texture) =>
            {
                // The forbidden code is checked before the texture, so a banned user gets the tip
                // event regardless of what texture comes back.
                if (returnCode == AsyncImageUploader.UPLOAD_HEAD_FORBIDDEN)
                {
                    Debug.Log("UploadHeadImage failed, because user have been banned from this function!");
                    dispatcher.Dispatch("UserHeadForbiddenTips");
                }
                else
                {
                    if (null != texture)
                    {
                        Debug.Log("UploadHeadImage success!");
                        // Clearing the stored head URL precedes the broadcast so listeners read
                        // the new state; LoadSelfBaseInfo then pulls the server's values.
                        UserInfoManager.Instance()._selfBaseInfo._headUrl = "";
                        v_PersonalWindow.ChangeHeadLocalImage(texture);
                        dispatcher.Dispatch("RefreshHeadImage", texture);
                        dispatcher.Dispatch("LoadSelfBaseInfo");
                    }
                    else
                    {
                        Debug.Log("UploadHeadImage failed!");
                    }
                }
            });
        }

        /// <summary>
        /// Loads the role list for any user id, self or other; empty or missing ids send no
        /// request.
        /// </summary>
        private void OnRequestOwnRolesInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string userId = evt.data as string;
            if (string.IsNullOrEmpty(userId))
            {
                return;
            }

            PersonalRoleDetailInfoParam param = new PersonalRoleDetailInfoParam();
            param.v_Uid = userId;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("get_user_base_role_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new PersonalRoleDetailInfoDictApi())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnRequestOwnRolesInfo:: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnRequestOwnRolesInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                PersonalRoleDetailInfoDictApi apiInfo = apiResponse._apiResponse as PersonalRoleDetailInfoDictApi;
                if (apiInfo != null)
                {
                    v_PersonalWindow.UpdateRoleDetailInfo(apiInfo.GetList);
                }
                else
                {
                    Debug.Log("OnRequestOwnRolesInfo: parse failed");
                }
            });
        }

        /// <summary>
        /// Loads game records for the given user id with the same empty-id guard as the roles
        /// request.
        /// </summary>
        private void OnRequestRecordInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }

            string userId = evt.data as string;
            if (string.IsNullOrEmpty(userId))
            {
                return;
            }

            PersonalRecordInfoParam param = new PersonalRecordInfoParam();
            param.v_Uid = userId;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("get_user_base_outcome_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(param)
                .ApiResponse(new PersonalGameRecordDictApi())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnRequestRecordInfo:: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnRequestRecordInfo failed, code:{0}", apiResponse.ApiResultCode());
                    // For result code 1535 the view receives an empty list, so it clears instead
                    // of keeping the previous user's records; other failure codes leave the view
                    // as it was.
                    if (apiResponse.ApiResultCode().Equals("1535"))
                    {
                        List<PersonalGameRecordInfo> recordInfos = new List<PersonalGameRecordInfo>();
                        v_PersonalWindow.UpdateRecordDetailInfo(recordInfos);
                    }
                    return;
                }

                PersonalGameRecordDictApi apiInfo = apiResponse._apiResponse as PersonalGameRecordDictApi;
                if (apiInfo != null)
                {
                    v_PersonalWindow.UpdateRecordDetailInfo(apiInfo.GetList);
                }
                else
                {
                    Debug.Log("OnRequestRecordInfo: parse failed");
                }
            });
        }

        /// <summary>
        /// Sends profile edits; evt.data must be a ModifyBaseInfo. No response type is set, so only
        /// the result code is read.
        /// </summary>
        public void OnUpdateEditInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            ModifyBaseInfo info = evt.data as ModifyBaseInfo;
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("modify_base_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(info)
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherGameInfo:: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }
                if (apiResponse.ApiResultCode().Equals("0"))
                {
                    // Local profile is updated from the same object that was sent, and only after
                    // the server returns "0"; on failure nothing local changes.
                    UserInfoManager.Instance().UpdateUserInfo(info);
                    v_PersonalWindow.UpdateSelfUserInfo(UserInfoManager.Instance()._selfBaseInfo, true);
                    dispatcher.Dispatch("UpdateUserName", info);
                }
                else
                {
                    Debug.Log("OnSaveEditInfo fail");
                }
            });
        }

        /// <summary>
        /// Switches to a built-in avatar. Local state and the view change before the request is
        /// sent, and a failed call does not roll them back. The stored URL carries the
        /// "defaultavatar/" prefix while the server receives the file name with ".png" only.
        /// </summary>
        private void OnChangeHeadSysImage(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string fileName = evt.data as string;
            string newUrl = StringBuilderHelper.GetPathString("defaultavatar/", fileName, ".png");
            UserInfoManager.Instance().UpdateUserAvatar(newUrl);
            v_PersonalWindow.ChangeHeadSystemImage(fileName);
            UserAvatar userAvatar = new UserAvatar();
            userAvatar._avatarID = StringBuilderHelper.GetPathString(fileName, ".png");
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("modify_sys_head")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(userAvatar)
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, null);
                    return;
                }
                if (apiResponse.ApiResultCode().Equals("0"))
                {
                    // Reloads self base info so local data matches what the server stored.
                    dispatcher.Dispatch("LoadSelfBaseInfo");
                }
                else
                {
                    Debug.Log("OnLoadOtherGameInfo failed");
                }
            });
        }

        /// <summary>
        /// Sends a friend request built by OnTryToAddFriend; the current room id is filled in here
        /// from freshly reloaded room data.
        /// </summary>
        private void OnAddFriend(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            AKApplyAddFriendInfo applyInfo = evt.data as AKApplyAddFriendInfo;
            if (applyInfo == null)
            {
                return;
            }
            _initRoomInfo();
            applyInfo._roomId = v_RoomInfo._roomID;

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("fans.direct")
                .ApiRoute("fans")
                .ApiName("add_friend")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(applyInfo)
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiRespose) =>
            {
                // The callback reads only the result code and does not check ApiCallSuccess before
                // branching.
                if (apiRespose.ApiResultCode().Equals("0"))
                {
                    Debug.Log("AddFriend success!");
                    OtherBaseInfo otherInfo = GameOtherUsersInfoModel.Instance.GetOtherBaseInfo(applyInfo._recId);
                    if (otherInfo != null)
                    {
                        // Marks the cached entry as applied so reopening this user reflects the
                        // pending request without a reload.
                        otherInfo._isApplyFriend = true;
                        GameOtherUsersInfoModel.Instance.InsertInfo(applyInfo._recId, otherInfo);
                    }
                    v_PersonalWindow.HideView();
                    // After this, OnTryToUseProp sends "0" as recipient and coin or diamond pushes
                    // are ignored until the panel is opened again.
                    v_ShowFromInfos = null;
                    dispatcher.Dispatch("PlayerAddFriend", applyInfo);
                }
                else if (apiRespose.ApiResultCode().Equals("1002"))
                {
                    v_PersonalWindow.HideView();
                    dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                        .Content(LocalizationManager.Instance().GetLocalizationText("SelfFriendOverLimit"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                        .OKParameter(v_ShowFromInfos)
                        .OKEvent("ShowOtherInfoWindow", true));
                }
                else if (apiRespose.ApiResultCode().Equals("1003"))
                {
                    v_PersonalWindow.HideView();
                    dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo()
                        .Content(LocalizationManager.Instance().GetLocalizationText("OtherFriendOverLimit"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                        .OKParameter(v_ShowFromInfos)
                        .OKEvent("ShowOtherInfoWindow", true)
                        .ShowTwoBtn(false));
                }
                else
                {
                    Debug.Log("AddFriend failed!");
                    // Any other code shows a middle tip for 2 seconds.
                    TipParamConfig config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    config.Content = LocalizationManager.Instance().GetLocalizationText("AddFriendFailedTip");
                    config.ShowTime = 2f;
                    dispatcher.Dispatch("ShowCommonTip", config);
                }
            });
        }

		/// <summary>
		/// Uses an interactive prop on the shown user; evt.data must be the prop name, mapped to an
		/// id by PropHelper. The sender position is always 0.
		/// </summary>
		private void OnTryToUseProp(IEvent evt)
		{
			if (evt == null || evt.data == null)
			{
				return;
			}
            string propName = evt.data as string;
            if (string.IsNullOrEmpty(propName))
            {
                return;
            }

            var useProp = new PropHelper.UseInteractivePropInfo();
			useProp.propId = PropHelper.Instance.GetPropTypeByName(propName);
			useProp.sendPosid = 0;
            // With no shown user the request is still dispatched, with recipient "0".
            if (v_ShowFromInfos != null)
            {
                useProp.recUserId = v_ShowFromInfos._userID;
            }
            else
            {
                Debug.LogError("UserInfoWindow | UseProp error. _showFromInfo is null");
                useProp.recUserId = "0";
            }
            // With no cached cost a reload is dispatched and this use goes out with zero free
            // props and zero chips; the reloaded values apply only to later uses.
            if (m_propCostInfo != null)
            {
                useProp.freePropCount = m_propCostInfo._freePropCount;
                useProp.useChips = m_propCostInfo.useChips;
            }
            else
			{
                Debug.LogError("UserInfoWindow | UseProp error. UserPropCostInfo is null. try load info again");
				dispatcher.Dispatch("LoadPropCostInfo");
                useProp.freePropCount = 0;
                useProp.useChips = 0;
            }
			dispatcher.Dispatch("UseInteractiveProps", useProp);
		}

        /// <summary>
        /// Reads the signed-in user's refuse-record setting; OnPersonalNoticeFadeIn dispatches it
        /// only for the self view with details.
        /// </summary>
        private void OnCheckIsRefuseOutcome()
        {
            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("is_refuse_outcome")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new UserRefuseOutComeCfg())
                .CallTimeout(5)
                .RetryTimes(3)
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnRequestRecordInfo:: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnRequestRecordInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                UserRefuseOutComeCfg apiInfo = apiResponse._apiResponse as UserRefuseOutComeCfg;
                if (apiInfo != null)
                {
                    // The true flag enables the refuse control; the second argument is its current
                    // state.
                    v_PersonalWindow.SetRefuseRecordStatus(true, apiInfo.GetRefuseStatus());
                }
                else
                {
                    Debug.Log("OnRequestRecordInfo: parse failed");
                }
            });
        }
        
        /// <summary>
        /// Stores the refuse-record setting; evt.data must be a boxed bool, since the cast throws
        /// on any other type. On success only a log is written, as the view already shows the
        /// chosen state.
        /// </summary>
        private void OnSetOutcomeRefuseStatus(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }

            bool refuse = (bool)evt.data;

            UserRefuseOutComeCfg parameterInfo = new UserRefuseOutComeCfg();
            parameterInfo.SetRefuse(refuse);

            IWWWPackage apiRequest = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost())
                            .ApiModule("user.direct")
                            .ApiRoute("baseinfo")
                            .ApiName("set_base_outcome_refuse_status")
                            .ApiToken(AccountManager.Instance().GetUserToken())
                            .ApiParameter(parameterInfo)
                            .CallTimeout(5)
                            .RetryTimes(3)
                            .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("OnRequestRecordInfo:: network failed");
                    NetFailedHandle(apiRequest, null);
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("OnRequestRecordInfo failed, code:{0}", apiResponse.ApiResultCode());
                    return;
                }

                Debug.Log("OnSetOutcomeRefuseStatus success");
            });
        }

        /// <summary>
        /// Triggered by ChangeRoomSuccess so stale costs from the old room are never used.
        /// </summary>
        private void OnResetPropCostInfo()
        {
            m_propCostInfo = null;
        }

        /// <summary>
        /// Shows the enlarged head picture; a non-Sprite payload reaches the view as null with
        /// visibility still true.
        /// </summary>
        private void OnShowBigHeadImage(IEvent message)
        {
            if (message == null || message.data == null)
            {
                return;
            }
            Sprite background = message.data as Sprite;
            v_PersonalWindow.SetBigHeadImage(true, background);
        }

        private void OnHideBigHeadImage()
        {
            v_PersonalWindow.SetBigHeadImage(false, null);
        }

        /// <summary>
        /// Builds a friend request from the shown user to the signed-in user and hands it to
        /// OnAddFriend through the AddFriend event; does nothing when no user is shown.
        /// </summary>
        private void OnTryToAddFriend()
        {
            AKApplyAddFriendInfo applyInfo = new AKApplyAddFriendInfo();
            if (v_ShowFromInfos == null)
            {
                return;
            }
            applyInfo._recId = v_ShowFromInfos._userID;
            applyInfo._sendId = UserInfoManager.Instance()._selfBaseInfo._userID;

            dispatcher.Dispatch("AddFriend", applyInfo);
        }

        private void OnClosePanel()
        {
            v_PersonalWindow.HideView();
        }

        /// <summary>
        /// Opens the role system only when the panel shows the signed-in user; v_ShowFromInfos must
        /// already be set by OnPersonalNoticeFadeIn.
        /// </summary>
        private void OnJumpToShowRoleSystem(IEvent evt)
        {
            if (v_ShowFromInfos._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                dispatcher.Dispatch("ShowRoleSystemView");
            }
        }

        private void OnSetSelfSexStatus(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            // evt.data must be a boxed bool: true maps to "0", false to "1".
            bool isMale = (bool)evt.data;
            v_Sex = isMale ? "0" : "1";
        }

        /// <summary>
        /// Writes back a changed sex choice when the panel closes. Example: stored _sex "1" and the
        /// user picks male, so v_Sex is "0", the values differ, and RequestUpgradeInfo is
        /// dispatched with the current name and sign plus the new sex.
        /// </summary>
        private void OnPersonalFadeOut()
        {
            if (!UserInfoManager.Instance()._selfBaseInfo._sex.Equals(v_Sex))
            {
                ModifyBaseInfo parameter = new ModifyBaseInfo
                {
                    _name = UserInfoManager.Instance()._selfBaseInfo._name,
                    _sex = v_Sex,
                    _customSign = UserInfoManager.Instance()._selfBaseInfo._customSign
                };
                dispatcher.Dispatch("RequestUpgradeInfo", parameter);
            }
        }

        /// <summary>
        /// Refreshes the self view on a coin push only when the panel is open on the signed-in user
        /// and the view is active; the detail flag again follows the "Lobby" scene check.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            if (v_ShowFromInfos == null || !v_ShowFromInfos._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                return;
            }
            if (evt.data is SelfCoinChange)
            {
                if (!v_PersonalWindow.gameObject.activeInHierarchy)
                {
                    return;
                }
                bool flag = SceneManager.GetActiveScene().name.Equals("Lobby");
                v_PersonalWindow.UpdateSelfUserInfo(UserInfoManager.Instance()._selfBaseInfo, flag);
            }
        }

        /// <summary>
        /// Same guards and refresh as the coin handler, for diamond pushes.
        /// </summary>
        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            if (v_ShowFromInfos == null || !v_ShowFromInfos._userID.Equals(UserInfoManager.Instance()._selfBaseInfo._userID))
            {
                return;
            }
            if (evt.data is SelfDiamondChange)
            {
                if (!v_PersonalWindow.gameObject.activeInHierarchy)
                {
                    return;
                }
                bool flag = SceneManager.GetActiveScene().name.Equals("Lobby");
                v_PersonalWindow.UpdateSelfUserInfo(UserInfoManager.Instance()._selfBaseInfo, flag);
            }
        }

        /// <summary>
        /// Reloads v_RoomInfo from the JSON stored under the "##JoinRoomInfo" key in PlayerPrefs. A
        /// parse that FromDictionary rejects, or any exception, is logged and swallowed, so callers
        /// continue with whatever values v_RoomInfo already holds.
        /// </summary>
        void _initRoomInfo()
        {
            try
            {
                string jsonString = PlayerPrefs.GetString("##JoinRoomInfo", "");
                IDictionary _params = MiniJSON.Json.Deserialize(jsonString) as IDictionary;

                if (!v_RoomInfo.FromDictionary(_params))
                {
                    Debug.LogError("PersonalInfoMediator invalid room info : " + jsonString);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("PersonalInfoMediator invalid room info : " + e.ToString());
            }
        }
    }
}
