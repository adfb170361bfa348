/*
 * Connects the user info window to the lobby's HTTP API and socket pushes: it listens for
 * dispatcher events, builds a request with the ApiPackage builder, and sends it through
 * WWWApiCall. When the callback arrives, it writes the parsed result back into the window or the
 * shared models and dispatches follow-up events. Two pieces of state are shared between handlers.
 * _roomInfo is re-read from PlayerPrefs before any request that needs room data. _modifyInfo holds
 * a profile edit that the server has not yet confirmed. Handlers are attached and detached in
 * pairs through UpdateListener, and OnRegister loads room info before initialising the window.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using MiniJSON;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class UserInfoMediator : NetworkMediator
    {
        /// <summary>
        /// Injected before OnRegister runs; every handler below writes its results into this
        /// window.
        /// </summary>
        [Inject]
        public UserInfoWindow _personalWindow { get; set; }
        /// <summary>
        /// The edit most recently sent by OnUpdateEditInfo and not yet accepted by the server. It
        /// is non-null while a save is pending or after a failed save, and OnFadeOut uses that to
        /// re-dispatch it. It is cleared when a save succeeds and when OnLoadSelfGameInfo starts.
        /// </summary>
        private VELLAVO.ApiModel.ModifyBaseInfo _modifyInfo = null;
        /// <summary>
        /// Created once and refilled in place by _initRoomInfo, so handlers read whatever values
        /// the latest parse left in it.
        /// </summary>
        protected AKRoomInfo _roomInfo = new AKRoomInfo();

        public override void OnRegister()
        {
            base.OnRegister();
            // Reads the stored room data before the window is initialised.
            _initRoomInfo();
            _personalWindow.Init();
        }

        private void _initRoomInfo()
        {
            try
            {
                // Uses the JSON saved under this PlayerPrefs key, or an empty string when the key
                // is missing. Every failure, whether a thrown exception or FromDictionary
                // returning false, is only logged. Callers therefore carry on with the current
                // contents of _roomInfo.
                string _roomInfoStr = PlayerPrefs.GetString("##JoinRoomInfo", "");
                var _roomInfoDict = Json.Deserialize(_roomInfoStr) as IDictionary;
                if (!_roomInfo.FromDictionary(_roomInfoDict))
                {
                    Debug.LogError("invalid room info." + _roomInfoStr);
                }
            }
            catch (Exception _e)
            {
                Debug.LogError("invalid room info." + _e.ToString());
            }
        }

        /// <summary>
        /// Called with true to subscribe and with false to unsubscribe, so each dispatcher event
        /// and socket event is added and removed together. The two socket events come from the
        /// SocketManger singleton rather than the view dispatcher, so they must also be removed
        /// here or they outlive the mediator.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "FadeOut", OnFadeOut);
            dispatcher.UpdateListener(toAdd, "LoadSelfGameInfo", OnLoadSelfGameInfo);
            dispatcher.UpdateListener(toAdd, "LoadOtherBaseInfo", OnLoadOtherBaseInfo);
            dispatcher.UpdateListener(toAdd, "LoadOtherGameInfo", OnLoadOtherGameInfo);
            dispatcher.UpdateListener(toAdd, "SaveEditInfo", OnUpdateEditInfo);
            dispatcher.UpdateListener(toAdd, "ChangeHeadSysImage", OnChangeHeadSysImage);
            dispatcher.UpdateListener(toAdd, "ChangeHeadLocalImage", OnChangeHeadLocalImage);
            dispatcher.UpdateListener(toAdd, "AddFriend", OnAddFriend);
            dispatcher.UpdateListener(toAdd, "ClosePanel", OnClosePanel);
            dispatcher.UpdateListener(toAdd, "LoadPropCostInfo", OnLoadPropCostInfo);
            dispatcher.UpdateListener(toAdd, "LoadOtherRoleInfo", OnRequestOtherRole);
            dispatcher.UpdateListener(toAdd, "ChangeRoomSuccess", OnResetPropCostInfo);
            dispatcher.UpdateListener(toAdd, "UpdatePropCostInfo", OnUpdatePropCostInfo);

            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
        }

        /// <summary>
        /// After a room change the window's cost info is reset with null, so costs from the
        /// previous room are not shown. Fresh values need another LoadPropCostInfo.
        /// </summary>
        private void OnResetPropCostInfo()
        {
            _personalWindow.SetPropCostInfo(null);
        }
        private void OnUpdatePropCostInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;

            // If the payload is not a PropCostInfo, the cast yields null and the window gets the
            // same null as a reset.
            PropCostInfo _propCostInfo = evt.data as PropCostInfo;
            _personalWindow.SetPropCostInfo(_propCostInfo);
        }
        private void OnLoadPropCostInfo()
        {
            // Room info is re-read on every request because the player may have changed rooms
            // since registration. Only the small blind is sent, as a string: a small blind of 50
            // goes out as "50".
            _initRoomInfo();
            GetPropCostInfoParam _param = new GetPropCostInfoParam();
            if (_roomInfo == null)
            {
                return;
            }
            _param._smallBlind = _roomInfo._roomSmallBlind.ToString();

            // Same request shape as the other handlers: API host, module, route and name, the user
            // token, a parameter object, a typed response object to parse into, a 5 second timeout
            // and 3 retries.
            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("get_inter_prop_info")
                .ApiParameter(_param)
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new PropCostInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            // Callbacks here check in three steps. First the transport result; on failure, the
            // request goes to NetFailedHandle. Then the result code, where only "0" counts as
            // success and anything else is just logged. Finally the cast of the parsed response.
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                if (!_response.ApiCallSuccess())
                {
                    Debug.Log("OnLoadPropCostInfo:: network failed");
                    NetFailedHandle(_request, null);
                    return;
                }

                if (!_response.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("UserInfoMediator::OnLoadPropCostInfo failed, code:{0}", _response.ApiResultCode());
                    return;
                }

                PropCostInfo _propCostInfo = _response._apiResponse as PropCostInfo;
                if (_propCostInfo != null)
                {
                    _personalWindow.SetPropCostInfo(_propCostInfo);
                }
                else
                {
                    Debug.Log("OnLoadPropCostInfo: parse failed");
                }
                return;
            });
        }

        private void OnClosePanel()
        {
            _personalWindow.HideView();
        }

        /// <summary>
        /// A pending edit, meaning a save that has not succeeded, is handed on as
        /// RequestUpdateUserName when the window fades out.
        /// </summary>
        private void OnFadeOut()
        {
            if (_modifyInfo != null)
            {
                dispatcher.Dispatch("RequestUpdateUserName", _modifyInfo);
            }
        }

        public void OnLoadSelfGameInfo()
        {
            // The pending edit is dropped first, so a later fade-out will not resend an older
            // unsaved name.
            _modifyInfo = null;
            _personalWindow.ShowDataLoading(false);
            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("self_game_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new UserGameInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                // The loading indicator is hidden as soon as any response arrives, whatever the
                // outcome.
                _personalWindow.HideDataLoading(false);
                if (!_response.ApiCallSuccess())
                {
                    Debug.Log("OnLoadSelfGameInfo:: network failed");
                    // The callback given to NetFailedHandle shows the indicator again, so the path
                    // that callback starts begins with loading visible.
                    NetFailedHandle(_request, ()=> {
                        _personalWindow.ShowDataLoading(false);
                    });
                    return;
                }

                if (!_response.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("UserInfoMediator::OnLoadSelfGameInfo failed, code:{0}", _response.ApiResultCode());
                    return;
                }

                UserGameInfo _userGameInfo = _response._apiResponse as UserGameInfo;
                if (_userGameInfo != null)
                {
                    _personalWindow.SetGameInfo(_userGameInfo);
                }
                else
                {
                    Debug.Log("OnLoadUserGameInfo: parse data fail");
                }
                return;
            });
        }

        /// <summary>
        /// The event data is the other user's id string. If the payload is not a string, the cast
        /// gives null and that null id is sent.
        /// </summary>
        public void OnLoadOtherBaseInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            _personalWindow.ShowDataLoading(false);

            UserID _param = new UserID();
            _param._userID = evt.data as string;
            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("other_base_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(_param)
                .ApiResponse(new OtherBaseInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                _personalWindow.HideDataLoading(false);
                if (!_response.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherBaseInfo:: network failed");
                    NetFailedHandle(_request, () => {
                        _personalWindow.ShowDataLoading(false);
                    });
                    return;
                }

                if (!_response.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("UserInfoMediator::OnLoadOtherBaseInfo failed, code:{0}", _response.ApiResultCode());
                    return;
                }

                OtherBaseInfo _otherBaseInfo = _response._apiResponse as OtherBaseInfo;
                if (_otherBaseInfo != null)
                {
                    _personalWindow.SetOtherBaseInfo(_otherBaseInfo);
                    // Cached under the requested id. OnAddFriend later reads this entry to mark
                    // the user as a friend.
                    GameOtherUsersInfoModel.Instance.InsertInfo(_param._userID, _otherBaseInfo);

                    // Other listeners receive the same base info, for example to refresh the coin
                    // display.
                    dispatcher.Dispatch("RefreshOtherCoinsInfo",_otherBaseInfo);
                }
                else
                {
                    Debug.Log("OnLoadOtherBaseInfo: parse data failed!");
                }
                return;
            });
        }

        /// <summary>
        /// Follows the same flow as OnLoadOtherBaseInfo, but fetches game info. It fills the window
        /// through the same SetGameInfo used for the player's own data and caches the result by
        /// user id.
        /// </summary>
        private void OnLoadOtherGameInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            _personalWindow.ShowDataLoading(false);

            UserID _param = new UserID();
            _param._userID = evt.data as string;
            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("other_game_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(_param)
                .ApiResponse(new UserGameInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                _personalWindow.HideDataLoading(false);
                if (!_response.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherGameInfo:: network failed");
                    NetFailedHandle(_request, () =>
                    {
                        _personalWindow.ShowDataLoading(false);
                    });
                    return;
                }

                if (!_response.ApiResultCode().Equals("0"))
                {
                    Debug.LogErrorFormat("UserInfoMediator::OnLoadOtherGameInfo failed, code:{0}", _response.ApiResultCode());
                    return;
                }

                UserGameInfo _userGameInfo = _response._apiResponse as UserGameInfo;
                if (_userGameInfo != null)
                {
                    _personalWindow.SetGameInfo(_userGameInfo);
                    GameOtherUsersInfoModel.Instance.InsertInfo(_param._userID, _userGameInfo);
                }
                else
                {
                    Debug.LogError("OnLoadOtherGameInfo: parse data failed");
                }
                return;
            });
        }

        /// <summary>
        /// The edit is stored in the field before the request, so if the save fails or never
        /// returns, OnFadeOut still sees it as pending.
        /// </summary>
        public void OnUpdateEditInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            
            // This local shadows the field. The callback captures the local, so it keeps the edit
            // that was sent even after the field is cleared or overwritten by a later save.
            ModifyBaseInfo _modifyInfo = evt.data as ModifyBaseInfo;
            this._modifyInfo = _modifyInfo;
            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("modify_base_info")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(_modifyInfo)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                if (!_response.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherGameInfo:: network failed");
                    NetFailedHandle(_request, null);
                    return;
                }

                if (_response.ApiResultCode().Equals("0"))
                {
                    // The field is cleared before the local copy is applied. The following lines
                    // use the captured local, not the field.
                    this._modifyInfo = null;
                    UserInfoManager.Instance().UpdateUserInfo(_modifyInfo);
                    // The window is refreshed from the manager's self info, which UpdateUserInfo
                    // has just changed, not from the edit object directly.
                    _personalWindow.SetSelfBaseInfo(UserInfoManager.Instance()._selfBaseInfo, false);
                    dispatcher.Dispatch("UpdateUserName", _modifyInfo);
                }
                else
                {
                    Debug.Log("OnSaveEditInfo fail");
                }
                return;
            });
        }

        /// <summary>
        /// The change is applied locally first: the manager and window are updated before the
        /// request is sent, and nothing is rolled back if the request fails. The local path and the
        /// server id differ. Head id "3" becomes "defaultavatar/3.png" in UserInfoManager and
        /// "3.png" in the request.
        /// </summary>
        private void OnChangeHeadSysImage(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            
            string _headID = (evt.data as string);

            UserInfoManager.Instance().UpdateUserAvatar("defaultavatar/" + _headID + ".png");
            _personalWindow.ChangeHeadSysImage(_headID);
            UserAvatar _userHead = new UserAvatar();
            _userHead._avatarID = _headID + ".png";

            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("user.direct")
                .ApiRoute("baseinfo")
                .ApiName("modify_sys_head")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(_userHead)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                if (!_response.ApiCallSuccess())
                {
                    NetFailedHandle(_request, null);
                    return;
                }

                if (_response.ApiResultCode().Equals("0"))
                {
                    // On success the player's base info is reloaded so the rest of the lobby picks
                    // up the new avatar.
                    dispatcher.Dispatch("LoadSelfBaseInfo");
                }
                else
                {
                    Debug.Log("OnLoadOtherGameInfo failed");
                }
                return;
            });
        }

        private void OnChangeHeadLocalImage(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;

            // The string payload goes to the uploader unchanged. The uploader reports back through
            // a return code and a texture.
            string bytesString = evt.data as string;

            AsyncImageUploader.GetInstance().UploadHeadImage(bytesString, delegate (int returnCode, Texture2D texture)
            {
                // The forbidden code is checked before the texture, so a banned user gets the tip
                // even if a texture came back.
                if (returnCode == AsyncImageUploader.UPLOAD_HEAD_FORBIDDEN)
                {
                    Debug.Log("UploadHeadImage failed, because user have been banned from this function!");
                    dispatcher.Dispatch("UserHeadForbiddenTips");
                }
                else if (null != texture)
                {
                    Debug.Log("UploadHeadImage success!");

                    // Clears the stored head URL before LoadSelfBaseInfo reloads the player's base
                    // info.
                    UserInfoManager.Instance()._selfBaseInfo._headUrl = "";

                    _personalWindow.ChangeHeadLocalImage(texture);

                    // Other views receive the new texture directly, without waiting for the
                    // reload.
                    dispatcher.Dispatch("RefreshHeadImage", texture);
                    dispatcher.Dispatch("LoadSelfBaseInfo");
                }
                else
                {
                    Debug.Log("UploadHeadImage failed!");
                }
            });
        }

        private void OnAddFriend(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;
            AKApplyAddFriendInfo _param = evt.data as AKApplyAddFriendInfo;
            if (_param==null)
            {
                return;
            }
            // Room info is re-read so the request carries the current room id next to the fields
            // already set on the event's AKApplyAddFriendInfo.
            _initRoomInfo();
            _param._roomId = _roomInfo._roomID;
            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("fans.direct")
                .ApiRoute("fans")
                .ApiName("add_friend")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(_param)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                // Handles four outcomes: "0" is success, "1002" and "1003" are the two
                // friend-limit cases, and any other code shows a generic failure tip.
                if (_response.ApiResultCode().Equals("0"))
                {
                    Debug.Log("AddFriend success!");
                    _personalWindow.SetAddFriendBtnStatus(false);

                    // 修改对象数据
                    OtherBaseInfo _info = GameOtherUsersInfoModel.Instance.GetOtherBaseInfo(_param._recId);
                    // Only a user whose base info was cached earlier gets updated. The entry is
                    // re-inserted under the recipient id with the friend flag set.
                    if(_info != null)
                    {
                        _info._isFriend = true;
                        GameOtherUsersInfoModel.Instance.InsertInfo(_param._recId, _info);
                    }

                    _personalWindow.HideView();
                    // Dispatches the request info itself, so listeners know which player was
                    // added.
                    dispatcher.Dispatch("PlayerAddFriend", _param);
                }
                else if(_response.ApiResultCode().Equals("1002"))
                {
                    // The window is closed before the confirm window is shown. Pressing OK raises
                    // ShowOtherInfoWindow with the window's _showFromInfo, which reopens the
                    // profile that was being viewed.
                    _personalWindow.HideView();
                    dispatcher.Dispatch("ShowConfirmWindow",
                        ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText("SelfFriendOverLimit"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                        .OKParameter(_personalWindow._showFromInfo)
                        .OKEvent("ShowOtherInfoWindow", true));
                }
                else if (_response.ApiResultCode().Equals("1003"))
                {
                    // Same flow as code "1002", but with the localized text for the other player's
                    // friend limit.
                    _personalWindow.HideView();
                    dispatcher.Dispatch("ShowConfirmWindow",
                        ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText("OtherFriendOverLimit"))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
                        .OKParameter(_personalWindow._showFromInfo)
                        .OKEvent("ShowOtherInfoWindow", true));
                }
                else
                {
                    Debug.Log("AddFriend failed!");
                    // A localized middle tip stays on screen for 2 seconds.
                    TipParamConfig _tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    _tipParam.Content = LocalizationManager.Instance().GetLocalizationText("AddFriendFailedTip");
                    _tipParam.ShowTime = 2f;
                    dispatcher.Dispatch("ShowCommonTip", _tipParam);
                }
                return;
            });
        }

        /// <summary>
        /// The event data is the other user's id string. The returned role info is passed to the
        /// window's role model display.
        /// </summary>
        private void OnRequestOtherRole(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;

            string _uid = (evt.data as string);

            FriendRoleInfo _info = new FriendRoleInfo();
            _info.Uid = _uid;

            IWWWPackage _request = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("query_other_role")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(_info)
                .ApiResponse(new TFBaseRoleInfo())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(_request, delegate (IWWWPackage _response)
            {
                if (!_response.ApiCallSuccess())
                {
                    Debug.Log("OnLoadOtherGameInfo:: network failed");
                    NetFailedHandle(_request, null);
                    return;
                }

                if (!_response.ApiResultCode().Equals("0"))
                {
                    // Logs the result code joined to the message through StringBuilderHelper.
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestOtherRole | request other_role_info failed ! Code:", _response.ApiResultCode() }));
                    return;
                }

                TFBaseRoleInfo _baseRoleInfo = _response._apiResponse as TFBaseRoleInfo;
                if (_baseRoleInfo == null)
                {
                    Debug.LogError("RequestUsingRole | parse failed !");
                    return;
                }

                _personalWindow.SetOtherRoleModel(_baseRoleInfo);
            });
        }

        /// <summary>
        /// Coin pushes update the window only while it is active in the hierarchy. Payloads of any
        /// other type are ignored because the cast gives null.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;

            SelfCoinChange coinData = evt.data as SelfCoinChange;

            if(coinData != null && _personalWindow.gameObject.activeInHierarchy)
            {
                   _personalWindow.ResetUserCoins(coinData._coinsCount); 
            }
        }

        /// <summary>
        /// Unlike coins, diamond pushes are applied whether or not the window is active, as long as
        /// the payload casts to SelfDiamondChange.
        /// </summary>
        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
                return;

            SelfDiamondChange coinData = evt.data as SelfDiamondChange;

            if (coinData != null)
            {
                _personalWindow.ResetUserDiamonds(coinData._diamondsCount);
            }
        }
    }
}
