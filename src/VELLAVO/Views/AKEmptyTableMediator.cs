/*
 * Mediates the empty-table view. On registration it initializes the view and listens for
 * "RequestRoomListInfo". On that event it sends the ak_apply_room_list API request with the user
 * token, a 5 second timeout and 3 retries. The response is checked in stages, and the room list is
 * filtered by the player's chips and lock state before it goes to the view's RefreshRoomList.
 */
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.signal.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
	public class AKEmptyTableMediator : NetworkMediator
	{
		[Inject]
		public AKEmptyTableView m_view { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			m_view.Init();
		}

		public override void OnRemove()
		{
			base.OnRemove();
		}

		protected override void UpdateListener(bool toAdd)
		{
			base.UpdateListener(toAdd);
			dispatcher.UpdateListener(toAdd, "RequestRoomListInfo", OnRequestRoomListInfo);
		}
		private void OnRequestRoomListInfo()
		{
			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("match.direct")
				.ApiRoute("ak.game.match")
				.ApiName("ak_apply_room_list")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new AKApplyRoomList())
				.CallTimeout(5f)
				.RetryTimes(3)
				.Build();
			// The lambda captures apiRequest so the handler receives both the request and the
			// response.
			WWWApiCall(apiRequest, (apiResponse) => RespRoomListInfos(apiRequest, apiResponse));
		}
		private void RespRoomListInfos(IWWWPackage apiRequest, IWWWPackage apiResponse)
		{
			// There are two separate checks: first whether the call itself succeeded, then whether
			// the result code reports success; the code is logged on failure, and the view is not
			// refreshed in either case.
			if (!apiResponse.ApiCallSuccess())
			{
				Debug.Log("RequestRoomListInfos: network failed");
				return;
			}

			if (!apiResponse.ApiResultSuccess())
			{
				Debug.LogError(StringBuilderHelper.GetPathString("RequestRoomListInfos | request failed ! Code:", apiResponse.ApiResultCode()));
				return;
			}

			AKApplyRoomList pParam = apiResponse._apiResponse as AKApplyRoomList;
			if (pParam == null)
			{
				Debug.Log("RequestRoomListInfos: param is null" );
				return;
			}
			m_view.RefreshRoomList(FilterCanPlayList(pParam._roomBlindList));
		}

		/// <summary>
		/// Keeps only rooms that are not locked and whose carry range fits the player's chips; a
		/// null list is returned as null and passed to the view unchanged.
		/// </summary>
		List<AKBlindRoomInfo> FilterCanPlayList(List<AKBlindRoomInfo> pList)
		{
			if (pList == null)
			{
				return null;
			}
			long curChip = UserInfoManager.Instance()._selfBaseInfo._chipsCount;

			List<AKBlindRoomInfo> resultList = new List<AKBlindRoomInfo>();
			for (int i = 0; i < pList.Count; i++)
			{
				bool isOk = false;
				bool otherFlag1 = false;
				bool otherFlag2 = false;

				// The upper limit applies only when min and max differ; for example, with min 1000
				// and max 5000, 6000 chips are rejected, while with min and max both 1000, 6000
				// chips pass.
				otherFlag1 = curChip > pList[i]._roomCarryMax && (pList[i]._roomCarryMin != pList[i]._roomCarryMax);
				otherFlag2 = curChip < pList[i]._roomCarryMin;

				// A carry max of 0 or below means no upper bound, so only the minimum is checked.
				if (pList[i]._roomCarryMax > 0)
				{
					isOk = !otherFlag2 && !otherFlag1;
				}
				else
				{
					isOk = !otherFlag2;
				}

				if (isOk && !pList[i]._isLocked)
				{
					resultList.Add(pList[i]);
				}
			}
			return resultList;
		}
	}
}
