/*
 * Connects the message center view to the shared MessageCenterModel singleton by turning
 * dispatcher events into notice API requests and view updates. Fade-in picks the starting tab from
 * the counts of undisposed system and reward messages. CheckData then either refetches the
 * selected tab's list or redraws the cached one. The other handlers delete messages, mark them
 * read locally, or claim rewards. Before each request the loading indicator is shown and the
 * refresh button disabled, and the response callback reverses both. Callbacks write the model
 * lists before they ask the view to redraw or update its buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
	/// <summary>
	/// Gets its view by injection and takes every input from dispatcher events, never by direct
	/// calls from the view.
	/// </summary>
	internal class MessageCenterMediator : NetworkMediator
	{
		[Inject]
		public MessageCenterView m_view{ get; set;}

		/// <summary>
		/// The base registration runs first, and only then is the injected view initialised.
		/// </summary>
		public override void OnRegister()
		{
			base.OnRegister();

			m_view.Init();
		}

		/// <summary>
		/// The same list serves both adding (toAdd true) and removing (false), so each subscription
		/// made here is undone by the matching call.
		/// </summary>
		protected override void UpdateListener(bool toAdd)
		{
			dispatcher.UpdateListener(toAdd, "MsgCenterFadeInEvent", OnFadeIn);

			dispatcher.UpdateListener(toAdd, "OnRequestMessage", OnRequestMessageNew);

			dispatcher.UpdateListener(toAdd, "ReceiveBtnClick", _onReceiveBtnClick);
			dispatcher.UpdateListener(toAdd, "ReceiveAllBtnClick", _onReceiveAllBtnClick);
			dispatcher.UpdateListener(toAdd, "ClickDetailBtn", _onClickDetailBtn);
			dispatcher.UpdateListener(toAdd, "SetMsgAlreadyRead", _setMsgAlreadyRead);
			dispatcher.UpdateListener(toAdd, "RequestDeleteMsg", _requestDeleteMsg);
			dispatcher.UpdateListener(toAdd, "RequestDeleteReadMsg", _requestDeleteReadMsg);

			dispatcher.UpdateListener(toAdd, "OnRecevieNewMessage", _onRecevieNewMessage);

			dispatcher.UpdateListener(toAdd, "CheckData", OnCheckData);
			dispatcher.UpdateListener(toAdd, "RefreshBottomBtnState", UpdateReceiveBtnState);
		}

		/// <summary>
		/// Chooses the starting tab. With undisposed system messages it opens the system tab and
		/// shows the reward red point if rewards are also pending. Otherwise it opens the reward
		/// tab if rewards are pending, and the system tab if not. Example: system count 0 and
		/// reward count 2 opens the reward tab.
		/// </summary>
		private void OnFadeIn()
		{
			bool sysRead = VELLAVO.Manager.UserInfoManager.Instance().GetUndisposedSysMsgCount()>0;
			bool rewardRead = VELLAVO.Manager.UserInfoManager.Instance().GetUndisposedRewardMsgCount()>0;
			if(sysRead)
			{
				m_view.SetTab(TabMsgIndex.Tab_Sys);
				m_view.ActiveRewardRedPoint(rewardRead);
			}
			else 
			{
				if(rewardRead)
				{
					m_view.SetTab(TabMsgIndex.Tab_Reward);
				}
				else
				{
					m_view.SetTab(TabMsgIndex.Tab_Sys);
				}
			}
		}

		private void OnCheckData()
		{
			bool sysRead = VELLAVO.Manager.UserInfoManager.Instance().GetUndisposedSysMsgCount()>0;
			bool rewardRead = VELLAVO.Manager.UserInfoManager.Instance().GetUndisposedRewardMsgCount()>0;

			// Index 0 works on the normal list with request type "0", and index 1 on the reward
			// list with "1". Any other index does nothing. A tab is refetched when its undisposed
			// count is above zero or its list was never loaded (null). Otherwise the cached list
			// is only redrawn. The red point is refreshed for the other tab.
			switch(m_view._selectIndex)
			{
			case 0:
				{
					if(sysRead || MessageCenterModel.Instance.GetNormalMsgList() == null)
					{
						dispatcher.Dispatch("OnRequestMessage", "0");
					}
					else
					{
						m_view.UpdateMsgContent();
					}
					m_view.ActiveRewardRedPoint(rewardRead);
				}
				break;
			case 1:
				{
					if(rewardRead || MessageCenterModel.Instance.GetRewardMsgList() == null)
					{
						dispatcher.Dispatch("OnRequestMessage", "1");
					}
					else
					{
						m_view.UpdateMsgContent();
					}
					m_view.ActiveSysRedPoint(sysRead);
				}
				break;
			}
		}

		private void _onRecevieNewMessage(IEvent evt)
		{
			// New messages only trigger a check while this object is active in the hierarchy, so a
			// hidden message center sends no request.
			if(this.gameObject.activeInHierarchy)
			{
				OnCheckData();
			}
		}

		/// <summary>
		/// The event data is the type string. "0" stores the result as the normal list and "1" as
		/// the reward list. Any other value still updates the overdue days and redraws, but stores
		/// no list.
		/// </summary>
		private void OnRequestMessageNew(IEvent evt)
		{
			MessageType messageType = new MessageType();
			messageType._type = evt.data as string;

			m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
			m_view.RefreshBtnEnble(false);
			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.reader")
				.ApiName("get_sys_message_new")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new MessageCenterMsgList())
				.ApiParameter(messageType)
				.CallTimeout(5f)
				.RetryTimes(3)
				.Build();

			// When the transport fails, the loading indicator is hidden and the request goes to
			// NetFailedHandle with a callback that shows the indicator again. The refresh button
			// stays disabled on this path.
			WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse) {

				m_view.HideDataLoading(false);
				if (!apiResponse.ApiCallSuccess())
				{
					this.NetFailedHandle(apiRequest, delegate () {

						m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
					});
					return;
				}
				m_view.RefreshBtnEnble(true);
				// Only result code "0" changes the model. Any other code is logged and the view
				// keeps its current content.
				if (apiResponse.ApiResultCode().Equals("0"))
				{
					MessageCenterMsgList userMessageList = apiResponse._apiResponse as MessageCenterMsgList;
					if (userMessageList == null)
					{
						Debug.LogError("MessageCenterMediator._onRequestMessage userMessageList is null!");
						return;
					}


					if (messageType._type.Equals("0"))
					{
						MessageCenterModel.Instance.SetNormalMsgList(userMessageList._userMsgList);
					}
					else if (messageType._type.Equals("1"))
					{
						MessageCenterModel.Instance.SetRewardMsgList(userMessageList._userMsgList);
					}

					// The overdue days are written to the model first, then read back for the
					// deadline tip.
					MessageCenterModel.Instance.m_overdueDay = userMessageList._msgOverdueDay;
					m_view.SetDeadlineTip(MessageCenterModel.Instance.m_overdueDay);
					m_view.UpdateMsgContent();
				}
				else
				{
					Debug.Log("MessageCenterMediator._onRequestMessage Failed");
				}
			});
		}

		/// <summary>
		/// Fetches every message in one list with no type parameter, stores it as the full list and
		/// leaves the splitting to HandleMessageData.
		/// </summary>
		private void _onRequestMessage()
		{
			m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
			m_view.RefreshBtnEnble(false);
			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.reader")
				.ApiName("get_sys_message")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new MessageCenterMsgList())
				.CallTimeout(5f)
				.RetryTimes(3)
				.Build();

			WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse) {

				m_view.HideDataLoading(false);
				if (!apiResponse.ApiCallSuccess())
				{
					this.NetFailedHandle(apiRequest, delegate () {

						m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
					});
					return;
				}
				m_view.RefreshBtnEnble(true);
				if (apiResponse.ApiResultCode().Equals("0"))
				{
					MessageCenterMsgList userMessageList = apiResponse._apiResponse as MessageCenterMsgList;
					if (userMessageList == null)
					{
						Debug.LogError("MessageCenterMediator._onRequestMessage userMessageList is null!");
						return;
					}

					MessageCenterModel.Instance.SetAllMsgList(userMessageList._userMsgList);
					MessageCenterModel.Instance.m_overdueDay = userMessageList._msgOverdueDay;

					HandleMessageData();
				}
				else
				{
					Debug.Log("MessageCenterMediator._onRequestMessage Failed");
				}
			});
		}

		/// <summary>
		/// Splits the full list. Type "1" goes to the reward list, every other type goes to the
		/// normal list, and null entries are skipped. Example: types "1", "0", "2" give one reward
		/// message and two normal ones. It does nothing while the object itself is inactive or the
		/// full list is null.
		/// </summary>
		private void HandleMessageData()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}

			List<MessageCenterMsgItemData> allMsgList = MessageCenterModel.Instance.GetAllMsgList();
			if (allMsgList == null)
			{
				return;
			}

			List<MessageCenterMsgItemData> normalMsgList = new List<MessageCenterMsgItemData>();
			List<MessageCenterMsgItemData> rewardMsgList = new List<MessageCenterMsgItemData>();
			for (int i = 0; i < allMsgList.Count; i++)
			{
				MessageCenterMsgItemData tmpItemData = allMsgList[i];
				if (tmpItemData == null)
				{
					continue;
				}
				if (tmpItemData._msgType.Equals("1"))
				{
					rewardMsgList.Add(tmpItemData);
				}
				else
				{
					normalMsgList.Add(tmpItemData);
				}
			}
			MessageCenterModel.Instance.SetNormalMsgList(normalMsgList);
			MessageCenterModel.Instance.SetRewardMsgList(rewardMsgList);

			m_view.SetDeadlineTip(MessageCenterModel.Instance.m_overdueDay);
			m_view.UpdateMsgContent();
		}

		/// <summary>
		/// Any reward message whose status is not "3" enables the button and clears isDone. isDone
		/// stays true only when the list is non-empty and every status is "3". A null or empty list
		/// leaves both false. Example: statuses "3", "0" give enabled true and done false.
		/// </summary>
		private void UpdateReceiveBtnState()
		{
			bool isEnabled = false;
			bool isDone = false;

			List<MessageCenterMsgItemData> allRewardMsg = MessageCenterModel.Instance.GetRewardMsgList();
			if (allRewardMsg != null && allRewardMsg.Count > 0)
			{
				isDone = true;
				for (int i = 0; i < allRewardMsg.Count; i++)
				{
					if (!allRewardMsg[i]._msgStatus.Equals("3"))
					{
						isEnabled = true;
						isDone = false;
						break;
					}
				}
			}

			m_view.SetBottomBtnState(isEnabled, isDone);
		}
			
		/// <summary>
		/// The item is removed from the view before the request is sent. The model entry is removed
		/// only when the server returns "0".
		/// </summary>
		private void _requestDeleteMsg(IEvent evt)
		{
			m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
			m_view.RefreshBtnEnble(false);
			MessageCenterItemView view = evt.data as MessageCenterItemView;
			if (null == view)
			{
				return;
			}
			MessageCenterMsgItemData data = view.GetItemData();
			if (data == null)
			{
				return;
			}

			m_view.DeleteMsgItem(view);

			UserMsgID param = new UserMsgID();
			param._msgID = data._msgID;

			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.loader")
				.ApiName("del_user_msg")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(param)
				.CallTimeout(5f)
				.RetryTimes(3)
				.Build();

			// The loading indicator and refresh button are restored whatever the outcome, but
			// nothing else happens after a transport failure.
			WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse) {

				m_view.HideDataLoading(false);
				m_view.RefreshBtnEnble(true);
				if (!apiResponse.ApiCallSuccess())
				{
					return;
				}

				if (apiResponse.ApiResultCode().Equals("0"))
				{
					MessageCenterModel.Instance.DeleteMessage(data);

					List<MessageCenterMsgItemData> allCurMsg;
					// The type of the deleted message selects the list to check for emptiness:
					// type "1" uses the reward list, and any other type uses the normal list.
					if (data._msgType.Equals("1"))
					{
						allCurMsg = MessageCenterModel.Instance.GetRewardMsgList();
					}
					else
					{
						allCurMsg = MessageCenterModel.Instance.GetNormalMsgList();
					}
					if (allCurMsg != null)
					{
						bool notEmpty = allCurMsg.Count > 0;
						m_view.ShowMsg(notEmpty);
						MessageCenterView.isReadyDelete = notEmpty;
					}
				}
				else
				{
					Debug.Log("Delete Message Failed");
				}
			});
		}

		/// <summary>
		/// Type "0" deletes the model's normal current list and "1" deletes the received-reward
		/// list. An empty or missing selection restores the controls and returns at once.
		/// </summary>
		private void _requestDeleteReadMsg(IEvent evt)
		{
			MessageType messageType = new MessageType();
			messageType._type = evt.data as string;

			m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
			m_view.RefreshBtnEnble(false);
			List<MessageCenterMsgItemData> deleteDatas = null;
			if (messageType._type.Equals("0"))
			{
				deleteDatas = MessageCenterModel.Instance.GetNormalCurMsgList();
			}
			else if (messageType._type.Equals("1"))
			{
				deleteDatas = MessageCenterModel.Instance.GetRewardReceivedList();
			}
			if (deleteDatas == null || deleteDatas.Count == 0)
			{
				m_view.HideDataLoading(false);
				m_view.RefreshBtnEnble(true);
				return;
			}

			// The view starts its removal and returns a delay. The server request is sent only
			// after that delay, through DelayInvoke under this method's name.
			float delayTime = m_view.DeleteAllReadMsg(deleteDatas);

			DelayInvoke("_requestDeleteReadMsg", delegate {

				IWWWPackage apiRequest = ApiPackage.Builder()
					.Url(WWWManager.Instance().GetApiHost())
					.ApiModule("notice.direct")
					.ApiRoute("notice.loader")
					.ApiName("del_all_msg")
					.ApiToken(AccountManager.Instance().GetUserToken())
					.ApiParameter(messageType)
					.CallTimeout(5f)
					.RetryTimes(3)
					.Build();

				WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse) {

					m_view.HideDataLoading(false);
					m_view.RefreshBtnEnble(true);
					if (!apiResponse.ApiCallSuccess())
					{
						return;
					}
					// The static ready-to-delete flag is cleared once the call completes, whatever
					// its result code.
					MessageCenterView.isReadyDelete = false;
					if (apiResponse.ApiResultCode().Equals("0"))
					{
						// The list captured before the delay is the one removed from the model, so
						// items removed from the view and from the model are the same.
						foreach (var readMsgItemData in deleteDatas)
						{
							MessageCenterModel.Instance.DeleteMessage(readMsgItemData);
						}

						List<MessageCenterMsgItemData> allCurMsg = null;
						if (messageType._type.Equals("0"))
						{
							allCurMsg = MessageCenterModel.Instance.GetNormalMsgList();
						}
						else if (messageType._type.Equals("1"))
						{
							allCurMsg = MessageCenterModel.Instance.GetRewardMsgList();
						}

						bool notEmpty = allCurMsg.Count > 0;
						if (allCurMsg != null)
						{
							m_view.ShowMsg(notEmpty);
						}

						// When messages remain, the view is told to leave the ready-to-delete
						// state.
						if (notEmpty)
						{
							m_view.OnReadyDeleteMsg(false, false);
						}
					}
					else
					{
						Debug.LogFormat("Delete Message Failed,ErrorCode:{0}", apiResponse.ApiResultCode());
					}
				});
			}, delayTime);
		}

		/// <summary>
		/// The event data is unboxed as an int. 0 selects the normal list, 1 the reward list, and
		/// any other value returns. Each status "0" becomes "1" in the model only; no request is
		/// sent.
		/// </summary>
		private void _setMsgAlreadyRead(IEvent evt)
		{
			int type = (int)evt.data;
			List<MessageCenterMsgItemData> curList = null;
			switch (type)
			{
			case 0:
				{
					curList = MessageCenterModel.Instance.GetNormalMsgList();
				}
				break;
			case 1:
				{
					curList = MessageCenterModel.Instance.GetRewardMsgList();
				}
				break;
			}

			if (curList == null)
			{
				return;
			}

			for (int i = 0; i < curList.Count; i++)
			{
				MessageCenterMsgItemData tmpData = curList[i];
				if (tmpData._msgStatus == "0")
				{
					tmpData._msgStatus = "1";
				}
			}
		}

		/// <summary>
		/// Expects an object array holding the item view, a height and a duration. Arrays with
		/// fewer than three entries are ignored. The last two entries are unboxed as floats.
		/// </summary>
		private void _onClickDetailBtn(IEvent evt)
		{
			object[] list = evt.data as object[];
			if(list == null || list.Length < 3)
			{
				return;
			}

			MessageCenterItemView view = (list[0] as MessageCenterItemView);
			float height = (float)list[1];
			float duration = (float)list[2];

			m_view.OnClickItemDetailBtn(view, height, duration);
		}

		/// <summary>
		/// Returns without a request for missing data, missing reward info, or message type "2".
		/// </summary>
		private void _onReceiveBtnClick(IEvent evt)
		{
			MessageCenterMsgItemData msgItemData = evt.data as MessageCenterMsgItemData;
			if (msgItemData == null || msgItemData._rewardInfo == null || msgItemData._rewardInfo == null)
			{
				return;
			}
			if (msgItemData._msgType == "2")
			{
				return;
			}

			m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
			m_view.RefreshBtnEnble(false);

			// A claim for one message still sends an ID list, through the same get_msg_reward call
			// used for claiming everything.
			UserMsgIDList param = new UserMsgIDList();

			List<string> ids = new List<string>();
			ids.Add(msgItemData._msgID);
			param._msgIDList = ids;

			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.loader")
				.ApiName("get_msg_reward")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(param)
				.CallTimeout(20f)
				.Build();

			WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse) {

				// The response is handled after 0.1 seconds. A transport failure dispatches
				// StartManualConnect. On success the status becomes "3" locally, the list is
				// redrawn, and the reward window gets this message's rewards.
				DelayInvoke("_onReceiveBtnClick",delegate 
				{
					m_view.HideDataLoading(false);
					m_view.RefreshBtnEnble(true);
					if (!apiResponse.ApiCallSuccess())
					{
						dispatcher.Dispatch("StartManualConnect");
						return;
					}
					if (apiResponse.ApiResultCode().Equals("0"))
					{
						msgItemData._msgStatus = "3";
						m_view.UpdateMsgContent();

						CommonRewardWindow data = new CommonRewardWindow();
						data.m_rewardList = msgItemData._rewardInfo;
						dispatcher.Dispatch("ShowReceiveRewardView", data);
					}
					else
					{
						Debug.Log("Get Reward Failed");
					}
				
				},0.1f);
			

			
				});
		}

		/// <summary>
		/// Claims every reward message whose status is not "3". With no reward messages it returns
		/// before showing the loading indicator.
		/// </summary>
		private void _onReceiveAllBtnClick(IEvent evt)
		{
			List<MessageCenterMsgItemData> rewardMsgList = MessageCenterModel.Instance.GetRewardMsgList();
			if (rewardMsgList == null || rewardMsgList.Count == 0)
			{
				return;
			}

			m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
			m_view.RefreshBtnEnble(false);
			UserMsgIDList param = new UserMsgIDList();
			List<MessageCenterMsgItemData> unReceiveRewardMsg = new List<MessageCenterMsgItemData>();

			// Example: statuses "3", "0" and "1" put the last two IDs in the request and keep
			// those two items for the success handler.
			for (int i = 0; i < rewardMsgList.Count; i++)
			{
				MessageCenterMsgItemData msgItemData = rewardMsgList[i];
				if (msgItemData == null || msgItemData._msgStatus.Equals("3"))
				{
					continue;
				}
				param._msgIDList.Add(msgItemData._msgID);
				unReceiveRewardMsg.Add(msgItemData);
			}

			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("notice.direct")
				.ApiRoute("notice.loader")
				.ApiName("get_msg_reward")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiParameter(param)
				.CallTimeout(20f)
				.Build();

			WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse) {

				// Uses the same DelayInvoke key as the single-claim handler.
				DelayInvoke("_onReceiveBtnClick",delegate 
					{
						m_view.HideDataLoading(false);
						m_view.RefreshBtnEnble(true);
						if (!apiResponse.ApiCallSuccess())
						{
							dispatcher.Dispatch("StartManualConnect");
							return;
						}

						if (apiResponse.ApiResultCode().Equals("0"))
						{
							// Rewards from every claimed message are merged into one list. Only
							// messages with reward info are marked "3", and the window then shows
							// the combined list.
							List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
							for (int i = 0; i < unReceiveRewardMsg.Count; i++)
							{
								MessageCenterMsgItemData msgItemData = unReceiveRewardMsg[i];
								if (msgItemData != null && msgItemData._rewardInfo != null)
								{
									rewardList.AddRange(msgItemData._rewardInfo);
									msgItemData._msgStatus = "3";
								}
							}

							m_view.UpdateMsgContent();

							CommonRewardWindow data = new CommonRewardWindow();
							data.m_rewardList = rewardList;
							dispatcher.Dispatch("ShowReceiveRewardView", data);
						}
						else
						{
							Debug.Log("Get All Reward Failed");
						}



					},0.1f);



			});
		}
	}
}
