/*
 * Connects the friend window to server APIs and socket pushes. Dispatcher events from the view and
 * its rows select a handler. Each handler builds an ApiPackage, calls WWWApiCall and updates
 * FriendView in the callback. The friend list and message list reloads are throttled per page by
 * timestamps in _requestTimeDic, which OnDisable clears. Unread apply and message counts are shown
 * as red points and mirrored into SelfPlayerPrefs under "FriendApplyUndisposed" and
 * "FriendMessageUndisposed".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using DG.Tweening;

namespace VELLAVO.Views
{
	internal class FriendMediator : NetworkMediator
	{
		/// <summary>
		/// api请求频率控制
		/// </summary>
		private Dictionary<EFriendPage, float> _requestTimeDic = new Dictionary<EFriendPage, float>();
		/// <summary>
		/// Minimum gap in seconds between two successful loads of the same throttled page; it is
		/// static, so every mediator shares it.
		/// </summary>
		private static float _timeDelta = 3.0f;

		/// <summary>
		/// 好友主界面View
		/// </summary>
		[Inject]
		public FriendView		_friendView	{ get; set; }

		private void OnDisable()
		{
			// Clearing the timestamps makes the next visit after the window is disabled load fresh
			// data, whatever the elapsed time.
			_requestTimeDic.Clear();
		}
		
		public override void OnRegister()
		{
			base.OnRegister();

			// The view is initialised only after base registration.
			_friendView.Init();
		}

		/// <summary>
		/// toAdd true subscribes and false unsubscribes with the same list. Keeping one list means
		/// every handler added here is also removed, on both the dispatcher and the socket manager.
		/// </summary>
		protected override void UpdateListener(bool toAdd)
		{
			base.UpdateListener(toAdd);

			//好友
			dispatcher.UpdateListener(toAdd, "LoadFriendList", OnLoadFriendList);
			dispatcher.UpdateListener(toAdd, "LoadMessageList", OnLoadFriendMessage);
			dispatcher.UpdateListener(toAdd, "LoadRequestList", OnLoadRequestList);
			dispatcher.UpdateListener(toAdd, "LoadRecallList", OnLoadRecallList);
			
			dispatcher.UpdateListener(toAdd, "DeleteFriend", OnDeleteFriend);
			dispatcher.UpdateListener(toAdd, "DeleteFriendMessage", OnDeleteFriendMessage);
			dispatcher.UpdateListener(toAdd, "RefuseAddFriend", OnRefuseAddFriend);
			dispatcher.UpdateListener(toAdd, "AcceptAddFriend", OnAcceptAddFriend);

			dispatcher.UpdateListener(toAdd, "FriendLoginSuccess", OnFBLoginSuccess);
			dispatcher.UpdateListener(toAdd, "FriendDetailInfo", OnFindFriendDetailInfo);
			
			dispatcher.UpdateListener(toAdd, "SetNoAcceptApply", OnSetNoAcceptApply);
			dispatcher.UpdateListener(toAdd, "GetNoAcceptApply", OnGetNoAcceptApply);
			dispatcher.UpdateListener(toAdd, "GetApplyCount", OnGetApplyCount);

			// Server pushes update the counts without a request: "pending_friend" carries the
			// apply count and "pending_fans_msg_count" carries the message count.
			SocketManger.Instance().UpdateListener(toAdd, "pending_friend", OnApplyCountChange);
			SocketManger.Instance().UpdateListener(toAdd, "pending_fans_msg_count", OnMessageCountChange);
		}

		private void OnApplyCountChange(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			// The pushed count drives the red point and the stored value at once, so both stay
			// equal.
			PendingFriend friendPending = evt.data as PendingFriend;
			
			_friendView.RefreshApplyRedPoint(friendPending._waitPendingCount);
			UserInfoManager.SelfPlayerPrefs.SetInt("FriendApplyUndisposed", friendPending._waitPendingCount);
		}

		private void OnMessageCountChange(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			MessageFriend messageFriend = evt.data as MessageFriend;
			
			_friendView.RefreshMessageRedPoint(messageFriend._messageCount);
			UserInfoManager.SelfPlayerPrefs.SetInt("FriendMessageUndisposed", messageFriend._messageCount);
		}
		
		/// <summary>
		/// Fetches the pending apply count when asked. It reads _messageCount from a MessageFriend
		/// response and stores it under the apply key. On any failure it only logs, leaving the red
		/// point unchanged.
		/// </summary>
		private void OnGetApplyCount()
		{
			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("fans.direct")
				.ApiRoute("fans")
				.ApiName("get_pending_count")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new MessageFriend())
				.CallTimeout(5.0f)
				.RetryTimes(3)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnGetApplyCount: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnGetApplyCount | request failed ! Code:", apiResponse.ApiResultCode()));
					return;
				}
                MessageFriend messageFriend = apiResponse._apiResponse as MessageFriend;
                if(messageFriend == null)
                {
                	Debug.Log("OnGetApplyCount: param is null");
                	return;
                }
                
                _friendView.RefreshApplyRedPoint(messageFriend._messageCount);
				UserInfoManager.SelfPlayerPrefs.SetInt("FriendApplyUndisposed", messageFriend._messageCount);
			});
		}

		/// <summary>
		/// 获取好友列表
		/// </summary>
		private void OnLoadFriendList()
		{
			// The page switches before the throttle check, so a tab change shows the existing list
			// even when no request is sent.
			_friendView.SwithFriendPage(EFriendPage.FriendList);
			// Example: a successful load at 10.0 s and a return at 12.5 s gives 2.5 s, which is
			// not over 3, so nothing is sent. At 13.5 s the gap is 3.5 s and the list reloads.
			if (!IsToUpdateData(EFriendPage.FriendList))
				return;

			// The loading overlay and the disabled right-side buttons stay until the callback,
			// whose first step calls HidePageLoading on every outcome.
			_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
			_friendView.SetRightViewBtnEnble(false);

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("user.direct")
				.ApiRoute("baseinfo")
				.ApiName("friend_list")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new FriendListResponse())
				.CallTimeout(5.0f)
				.RetryTimes(3)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				HidePageLoading(EFriendPage.FriendList);
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnLoadFriendList: network failed");
					// The callback passed here shows the loading overlay again.
					NetFailedHandle(apiRequest, () =>
                    {
                    	_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
                    });
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnLoadFriendList | request failed ! Code:",
						apiResponse.ApiResultCode()));
					// A server-side failure clears the list by passing null; the timestamp is not
					// ticked, so the next visit requests again.
					_friendView.SetFriendList(null);
					return;
				}

				FriendListResponse friendListResponse = apiResponse._apiResponse as FriendListResponse;
				if (friendListResponse == null)
				{
					Debug.Log("OnLoadFriendList: param is null");
					_friendView.SetFriendList(null);
					return;
				}

				var model = friendListResponse._friendList;
				_friendView.SetFriendList(model);
				// Only a successful load starts the throttle window.
				TickUpdateTime(EFriendPage.FriendList);
			});
		}

		/// <summary>
		/// 获取好友消息
		/// </summary>
		private void OnLoadFriendMessage()
		{
			_friendView.SwithFriendPage(EFriendPage.MessageList);
			if (!IsToUpdateData(EFriendPage.MessageList))
				return;

			_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
			_friendView.SetRightViewBtnEnble(false);

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.reader")
				.ApiName("get_fans_message")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new FriendMessageListData())
				.CallTimeout(5.0f)
				.RetryTimes(3)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				HidePageLoading(EFriendPage.MessageList);
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnLoadFriendMessage: network failed");
					NetFailedHandle(apiRequest, () =>
					{
						_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
					});
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnLoadFriendMessage | request failed ! Code:",
						apiResponse.ApiResultCode()));
					_friendView.SetFriendMessageList(null);
					return;
				}

				FriendMessageListData friendMessageListData = apiResponse._apiResponse as FriendMessageListData;
				if (friendMessageListData == null)
				{
					Debug.Log("OnLoadFriendMessage: param is null");
					_friendView.SetFriendMessageList(null);
					return;
				}

				// Once the message list has loaded, the unread message count is reset to 0 both on
				// screen and in the stored preference.
				_friendView.RefreshMessageRedPoint(0);
				UserInfoManager.SelfPlayerPrefs.SetInt("FriendMessageUndisposed", 0);
				
				var model = friendMessageListData.messageList;
				_friendView.SetFriendMessageList(model);
				TickUpdateTime(EFriendPage.MessageList);
			});
		}

		/// <summary>
		/// 获取好友的申请
		/// </summary>
		private void OnLoadRequestList()
		{
			_friendView.SwithFriendPage(EFriendPage.ApplyList);
			_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
			_friendView.SetRightViewBtnEnble(false);

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("user.direct")
				.ApiRoute("baseinfo")
				.ApiName("pending_friend_list")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new FriendApplyList())
				.CallTimeout(5.0f)
				.RetryTimes(3)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				HidePageLoading(EFriendPage.ApplyList);
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnLoadRequestList: network failed");
					NetFailedHandle(apiRequest, () =>
					{
						_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
					});
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnLoadRequestList | request failed ! Code:",
						apiResponse.ApiResultCode()));
					_friendView.SetFriendApplyList(null);
					return;
				}

				var data = apiResponse._apiResponse as FriendApplyList;
				if (data == null)
				{
					Debug.Log("OnLoadRequestList: param is null");
					_friendView.SetFriendApplyList(null);
					return;
				}

				var model = data._requestList;
				// The stored apply count becomes the size of the returned list; the red point is
				// not refreshed here.
				UserInfoManager.SelfPlayerPrefs.SetInt("FriendApplyUndisposed", model.Count);
				_friendView.SetFriendApplyList(model);
			});
		}

		/// <summary>
		/// 获取召回的好友列表
		/// </summary>
		private void OnLoadRecallList()
		{
			_friendView.SwithFriendPage(EFriendPage.RecallList);
			_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
			_friendView.SetRightViewBtnEnble(false);

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("freecoins.direct")
				.ApiRoute("freecoins")
				.ApiName("get_recall_friend_list")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new FriendReCallList())
				.CallTimeout(5.0f)
				.RetryTimes(3)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				HidePageLoading(EFriendPage.RecallList);
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnLoadRecallList: network failed");
					NetFailedHandle(apiRequest, () =>
					{
						_friendView.ShowDataLoading(false, _friendView.GetTabDetailsPosition(), 0.5f);
					});
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnLoadRecallList | request failed ! Code:",
						apiResponse.ApiResultCode()));
					_friendView.SetFriendRecallList(null);
					return;
				}

				FriendReCallList data = apiResponse._apiResponse as FriendReCallList;
				if (data == null)
				{
					Debug.Log("OnLoadRecallList: param is null");
					_friendView.SetFriendRecallList(null);
					return;
				}

				var model = data._requestList;
				_friendView.SetFriendRecallList(model);
			});
		}

		/// <summary>
		/// 删除好友的消息
		/// </summary>
		/// <param name="evt"></param>
		private void OnDeleteFriendMessage(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			FriendMessageListItem friendMessage = evt.data as FriendMessageListItem;

			DeleteID model = new DeleteID();
			model._id = friendMessage._item._messageId;

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.reader")
				.ApiName("del_fans_msg")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(model)
				.CallTimeout(20.0f)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnDeleteFriendMessage: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnDeleteFriendMessage | request failed ! Code:",
						apiResponse.ApiResultCode()));
					return;
				}

				_friendView.DeleteFriendMessage(friendMessage);
			});
		}

		/// <summary>
		/// 删除好友
		/// </summary>
		/// <param name="evt"></param>
		private void OnDeleteFriend(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			FriendListItem friend = evt.data as FriendListItem;

			FriendID model = new FriendID();
			model._id = friend._item._userId;

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("fans.direct")
				.ApiRoute("fans")
				.ApiName("del_friend")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(model)
				.CallTimeout(20.0f)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnDeleteFriend: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnDeleteFriend | request failed ! Code:",
						apiResponse.ApiResultCode()));
					return;
				}

				_friendView.DeleteFriend(friend);
			});
		}

		/// <summary>
		/// 拒绝好友的请求
		/// </summary>
		private void OnRefuseAddFriend(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			FriendApplyItem friend = evt.data as FriendApplyItem;
			// The nickname is read before the request so the tip can still use it after the row
			// has been removed.
			string nickName = friend.GetNiceName();
			
			FriendID model = new FriendID();
			model._id = friend._item._userId;

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("fans.direct")
				.ApiRoute("fans")
				.ApiName("refuse_friend")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(model)
				.CallTimeout(20.0f)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnRefuseAddFriend: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnRefuseAddFriend | request failed ! Code:",
						apiResponse.ApiResultCode()));
					return;
				}

				// After success the request row is removed, a localized tip formatted with the
				// nickname shows for 2 s, and the list is fetched again.
				_friendView.DeleteRequest(friend);
				_friendView.ShowTips(string.Format(LocalizationManager.Instance().GetLocalizationText("FriendRefuse"), nickName), 2.0f);
				
				OnLoadRequestList();
			});
		}

		/// <summary>
		/// 接收新好友的申请
		/// </summary>
		private void OnAcceptAddFriend(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			FriendApplyItem friend = evt.data as FriendApplyItem;
			string nickName = friend.GetNiceName();
			
			FriendID model = new FriendID();
			model._id = friend._item._userId;

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("fans.direct")
				.ApiRoute("fans")
				.ApiName("accept_friend")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(model)
				.CallTimeout(20.0f)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnAcceptAddFriend: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnAcceptAddFriend | request failed ! Code:",
						apiResponse.ApiResultCode()));
					return;
				}

				_friendView.DeleteRequest(friend);
				_friendView.ShowTips(string.Format(LocalizationManager.Instance().GetLocalizationText("FriendAdd"), nickName), 2.0f);
				
				OnLoadRequestList();
			});
		}
		
		private void OnFBLoginSuccess()
		{
			_friendView.SetInviteBtnStatue();
		}

		/// <summary>
		/// No network call is made here. The event data is a user ID string, which is forwarded as
		/// a PersonalShowFromInfo so another handler opens the profile window.
		/// </summary>
		private void OnFindFriendDetailInfo(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			string userID = evt.data as string;
			PersonalShowFromInfo personalShowFromInfo		= new PersonalShowFromInfo();
			personalShowFromInfo._showViewFromType			= PersonalShowFromType.FromHallOhterInfo;
			personalShowFromInfo._userID					= userID;
			dispatcher.Dispatch("ShowOtherInfoWindow", personalShowFromInfo);
		}

		/// <summary>
		/// The event data string is sent as the refuse-apply status. The outcome is only logged and
		/// the view is not updated.
		/// </summary>
		private void OnSetNoAcceptApply(IEvent evt)
		{
			if (evt == null || evt.data == null)
				return;

			NoAcceptApply noAcceptApply = new NoAcceptApply();
			noAcceptApply._status = evt.data as string;

			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("fans.direct")
				.ApiRoute("fans")
				.ApiName("set_friend_refuse_status")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(noAcceptApply)
				.CallTimeout(20.0f)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnSetNoAcceptApply: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnSetNoAcceptApply | request failed ! Code:",
						apiResponse.ApiResultCode()));
					return;
				}
			});
		}

		private void OnGetNoAcceptApply()
		{
			var apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("fans.direct")
				.ApiRoute("fans")
				.ApiName("get_friend_refuse_status")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new GetNoAcceptApplyResponse())
				.CallTimeout(5.0f)
				.RetryTimes(3)
				.Build();

			this.WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
				if (!apiResponse.ApiCallSuccess())
				{
					Debug.Log("OnGetNoAcceptApply: network failed");
					return;
				}

				if (!apiResponse.ApiResultSuccess())
				{
					Debug.LogError(StringBuilderHelper.GetPathString("OnGetNoAcceptApply | request failed ! Code:",
						apiResponse.ApiResultCode()));
					return;
				}
				GetNoAcceptApplyResponse noAcceptApplyResponse = apiResponse._apiResponse as GetNoAcceptApplyResponse;
				if(noAcceptApplyResponse == null)
				{
					Debug.Log("OnGetNoAcceptApply: param is null");
					return;
				}

				// The view receives the server's state as returned, with no conversion here.
				_friendView.OnRefreshNoAcceptApplyState(noAcceptApplyResponse._state);
			});
		}

		/// <summary>
		/// Re-enables the buttons and hides the overlay the same way for every page.
		/// </summary>
		private void HidePageLoading(EFriendPage page)
		{
			_friendView.SetRightViewBtnEnble(true);
			_friendView.HideDataLoading(false);
		}
		
		/// <summary>
        /// 是否需要请求更新数据
        /// </summary>
        /// <param name="ePage"></param>
        /// <returns></returns>
        public bool IsToUpdateData(EFriendPage ePage)
        {
            float requestTime = -1;
            // True when the page has never been loaded or its stored time is not positive, so the
            // first visit always requests.
            if (!_requestTimeDic.TryGetValue(ePage, out requestTime) || requestTime <= 0)
                return true;
            // Uses realtimeSinceStartup, so the throttle does not depend on the game's time scale.
            return (Time.realtimeSinceStartup - requestTime) > _timeDelta;
        }

        public void TickUpdateTime(EFriendPage ePage)
        {
            // Overwrites the page's entry, so only the latest successful load counts toward the
            // throttle.
            _requestTimeDic[ePage] = Time.realtimeSinceStartup;
        }
	}
}
