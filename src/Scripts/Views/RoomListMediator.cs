/*
 * Runs the room list screen. On registration it loads a bundled JSON room config into
 * RoomListModel, initializes the view, and then listens to dispatcher and socket events. Entering
 * the list starts two separate web API requests: one for the room blind list and one for room
 * activities. Each response sets its own DataStatus. Whichever of the two succeeds second calls
 * RefreshRoomListAct, which merges the activity data into the model and redraws the view. Optional
 * activity-center parameters from EnterRoomList stay in _openRoomListData until RoomListFadeOut
 * clears them, and while set they decide which tab is selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class RoomListMediator : NetworkMediator
    {
        /// <summary>
        /// Tracks each of the two requests separately. Each response handler checks the other's
        /// status against Success, so the merged refresh runs once both have succeeded, in either
        /// order.
        /// </summary>
        enum DataStatus
        {
            None = 0,
            Loading,
            Failed,
            Success,
        }
        /// <summary>
        /// Stays true until the first successful room list response. Until then, the tab choice
        /// waits for RespRoomListInfos, and OnEnterRoomList and OnOpenRoomByEnterHall may skip
        /// selecting a tab.
        /// </summary>
        private bool _bIsFirst = true;
        /// <summary>
        /// Set from EnterRoomList event data and cleared on RoomListFadeOut. While it is non-null,
        /// IsOpenRoomFromActivityCenter picks the tab from it instead of from the user's chip
        /// count.
        /// </summary>
        private ActivityOpenRoomListData _openRoomListData = null;
        private DataStatus _roomListStatus = DataStatus.None;
        private DataStatus _roomActStatus = DataStatus.None;

        [Inject]
        public RoomListView _roomListView { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
            LoadLocalRoomListConfig();
            _roomListView.Init();
        }

		/// <summary>
		/// Adds or removes every listener in one place. Passing false removes them all, so a
		/// listener that is only added elsewhere would not be removed here.
		/// </summary>
		protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            dispatcher.UpdateListener(toAdd, "RoomListFadeOut", OnRoomListFadeOut);
            dispatcher.UpdateListener(toAdd, "EnterRoomList", OnEnterRoomList);
            dispatcher.UpdateListener(toAdd, "OpenRoomByEnterHall", OnOpenRoomByEnterHall);
            dispatcher.UpdateListener(toAdd, "TXJoinRoom", OnReqAKJoinRoom);
            dispatcher.UpdateListener(toAdd, "AKJoinRoomFaied", OnAKJoinRoomFaied);

            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);

            SocketManger.Instance().UpdateListener(toAdd, "room_activity_hint", OnRoomActivityHint);
		}

        /// <summary>
        /// If the asset is missing, the model's local config is left untouched. If parsing fails,
        /// it logs an error and returns before SetLocalRoomConfig.
        /// </summary>
        private void LoadLocalRoomListConfig()
        {
            TextAsset asset = Resources.Load<TextAsset>("RoomConfig/RoomListConfig");
            if (null != asset)
            {
                // The result is cast with as, so a JSON root that is not an object reaches
                // FromObject as null.
                IDictionary rootData = MiniJSON.Json.Deserialize(asset.text) as IDictionary;
                LocalRoomItemConfigApi localRoomConfigApi = new LocalRoomItemConfigApi();
                if (!localRoomConfigApi.FromObject(rootData))
                {
                    Debug.LogError("LoadLocalRoomListConfig | parse failed !");
                    return;
                }
                RoomListModel.Instance.SetLocalRoomConfig(localRoomConfigApi);
            }
        }

        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt.data == null)
            {
                Debug.LogError("RoomListMediator | OnApiCoinsChange | evt.data = null");
                return;
            }

            // A payload of any other type is ignored without a log, unlike the null case above.
            SelfCoinChange changeCoinsData = evt.data as SelfCoinChange;
            if (null != changeCoinsData)
            {
                _roomListView.RefreshChipNum(changeCoinsData._coinsCount);
            }
        }
    	
        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt.data == null)
            {
                Debug.LogError("RoomListMediator | OnApiDiamondsChange | evt.data = null");
                return;
            }
            SelfDiamondChange changeDiamondsData = evt.data as SelfDiamondChange;
            if (null != changeDiamondsData)
            {
                _roomListView.RefreshDiamondNum(changeDiamondsData._diamondsCount);
            }
        }
    
        /// <summary>
        /// Refetches only the activities. The merged refresh follows only if the room list has
        /// already succeeded.
        /// </summary>
        private void OnRoomActivityHint(IEvent evt)
        {
            RequestRoomAcitvityInfos();
        }

        private void OnRoomListFadeOut()
        {
            _openRoomListData = null;
        }

        private void OnReqAKJoinRoom()
        {
            _roomListView.SetItemStatus(false);
        }

        private void OnAKJoinRoomFaied()
        {
            _roomListView.SetItemStatus(true);
        }

        #region Resquest & Response
        /// <summary>
        /// The loading indicator appears only when the model holds no rooms, so a refresh with
        /// cached rooms keeps the old list visible. The request has a 5-second timeout and up to 3
        /// retries.
        /// </summary>
        private void RequestRoomListInfos()
        {
            if (RoomListModel.Instance.RoomInfoList.Count == 0)
            {
                _roomListView.ShowDataLoading();
            }
            _roomListStatus = DataStatus.Loading;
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

            WWWApiCall(apiRequest, (apiResponse) =>
            {
                RespRoomListInfos(apiRequest, apiResponse);
                return;
            });
        }

        private void RespRoomListInfos(IWWWPackage apiRequest, IWWWPackage apiResponse)
        {
			_roomListView.HideDataLoading();

            // A network failure leaves _roomListStatus at Loading, not Failed. The retry path
            // through NetFailedHandle is offered only when the view is showing and nothing is
            // cached; the callback shows the loading indicator again.
            if (!apiResponse.ApiCallSuccess())
            {
                Debug.Log("RequestRoomListInfos: network failed");
                if (_roomListView.IsAlreadyShow() && RoomListModel.Instance.RoomInfoList.Count == 0)
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        _roomListView.ShowDataLoading();
                    });
                }
                return;
            }

            if (!apiResponse.ApiResultSuccess())
            {
                Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "RequestRoomListInfos | request failed ! Code:", apiResponse.ApiResultCode() }));
                _roomListStatus = DataStatus.Failed;
                return;
            }

            AKApplyRoomList roomListData = apiResponse._apiResponse as AKApplyRoomList;
            if (null == roomListData)
            {
                Debug.Log("RequestRoomListInfos: param is null");
                _roomListStatus = DataStatus.Failed;
                return;
            }

            // The room list is replaced first. The recommended item is then recomputed from the
            // current chip count, and the view is redrawn from the model's item list.
            _roomListStatus = DataStatus.Success;
            RoomListModel.Instance.SetRoomList(roomListData._roomBlindList);

            long selfChipCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            RoomListModel.Instance.ResetRecommendItem(selfChipCount);
            _roomListView.RefreshRoomListView( RoomListModel.Instance.RoomItemDataList );

            // On the first success only, the tab comes from the chip count unless activity-center
            // parameters exist. In that case IsOpenRoomFromActivityCenter selects the tab itself
            // as a side effect.
            if(_bIsFirst)
            {
                if (!IsOpenRoomFromActivityCenter())
                {
                    _roomListView.SetRoomTabByChipsCount(selfChipCount);
                }
                _bIsFirst = false;
            }

            // Covers the case where the activity response arrived first: the merge runs now.
            if (_roomActStatus == DataStatus.Success)
            {
                RefreshRoomListAct();
            }

            // Dispatched after both the model and the view are updated.
            dispatcher.Dispatch( "ResponseRoomListInfo" );
        }

        private void RequestRoomAcitvityInfos()
        {
            _roomActStatus = DataStatus.Loading;
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
				.ApiModule("activity.direct")
                .ApiRoute("activity")
                .ApiName("get_activity_detail_of_user")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .CallTimeout(5f)
                .RetryTimes(3)
                .ApiResponse(new RoomActivityInfoList())
                .Build();

            WWWApiCall(apiRequest, (apiResponse) =>
            {
                RespRoomAcitvityInfos(apiRequest, apiResponse);
				return;
            });
        }

        private void RespRoomAcitvityInfos(IWWWPackage apiRequest, IWWWPackage apiResponse)
        {
            // A network failure here leaves _roomActStatus at Loading and offers no retry prompt.
            if (!apiResponse.ApiCallSuccess())
            {
                Debug.Log("RequestRoomAcitvityInfos: network failed");
                return;
            }

            if (!apiResponse.ApiResultSuccess())
            {
                Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "RequestRoomAcitvityInfos | request failed ! Code:", apiResponse.ApiResultCode() }));
                _roomActStatus = DataStatus.Failed;
                return;
            }

            RoomActivityInfoList actRoomListData = apiResponse._apiResponse as RoomActivityInfoList;
            if (null == actRoomListData)
            {
                Debug.Log("RequestRoomAcitvityInfos: param is null");
                _roomActStatus = DataStatus.Failed;
                return;
            }
            _roomActStatus = DataStatus.Success;
            RoomListModel.Instance.SetRoomActList(actRoomListData.listActivityInfo);

            // Mirrors the check in RespRoomListInfos, so the refresh runs only after both requests
            // have succeeded.
            if (_roomListStatus == DataStatus.Success)
            {
                RefreshRoomListAct();
            }
        }

        /// <summary>
        /// Chooses the recommended room from the chip count and asks the model which activities to
        /// show for it. The shown list is replaced only when the new one is non-empty, so an empty
        /// result keeps the previous one. Any activity-center effect data is applied before the
        /// recommended item is reset and the view is redrawn.
        /// </summary>
        private void RefreshRoomListAct()
        {
            long curChipCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            AKBlindRoomInfo recommRoomInfo = RoomListModel.Instance.GetRecommendRoomInfo(curChipCount);
            var tempActInfoList = RoomListModel.Instance.GetShowActivityInfoList(recommRoomInfo);
            if (tempActInfoList.Count > 0)
            {
                RoomListModel.Instance.SetShowActList(tempActInfoList);
            }

            if (null != _openRoomListData)
            {
                RoomListModel.Instance.SetRoomEffectActData(_openRoomListData.labelId, _openRoomListData.actId, _openRoomListData.listBlind);
            }

            RoomListModel.Instance.ResetRecommendItem(curChipCount);
            _roomListView.RefreshRoomListView(RoomListModel.Instance.RoomItemDataList);
        }
        #endregion

        #region Event Callback Method
        /// <summary>
        /// First stores any activity-center parameters. On entries after the first, it then selects
        /// a tab and redraws right away from cached data. The room list is always requested again.
        /// Activities are fetched only when none are cached or FlowControlManager says an update is
        /// due, and the update timer is ticked after the request.
        /// </summary>
        private void OnEnterRoomList(IEvent evt)
        {
            if (evt.data != null)
            {
                Dictionary<string, object> dataDict = evt.data as Dictionary<string, object>;
                if (dataDict != null)
                {
                    _openRoomListData = new ActivityOpenRoomListData(dataDict);
                }
            }

			// When _bIsFirst is true, && short-circuits, so IsOpenRoomFromActivityCenter does not
			// run and no tab is selected on the first entry.
			if (!_bIsFirst && !IsOpenRoomFromActivityCenter())
            {
                long chipCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
                _roomListView.SetRoomTabByChipsCount(chipCount);
                RefreshRoomListAct();
            }
            RequestRoomListInfos();

            if (RoomListModel.Instance.RoomActivityList.Count == 0 || FlowControlManager.Instance().IsToUpdateRoomListActivityInfo)
            {
                RequestRoomAcitvityInfos();
                FlowControlManager.Instance().TickRoomListActivityInfoUpdateTime();
            }    
        }

        /// <summary>
        /// Redraws from the cached model without a request. A tab is selected only once rooms have
        /// loaded or a first response has already arrived.
        /// </summary>
        private void OnOpenRoomByEnterHall()
        {
            long chipCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
            RoomListModel.Instance.ResetRecommendItem(chipCount);
            _roomListView.RefreshRoomListView(RoomListModel.Instance.RoomItemDataList);
            if(!_bIsFirst || RoomListModel.Instance.RoomInfoList.Count > 0)
			{
                if (!IsOpenRoomFromActivityCenter())
                {
                    _roomListView.SetRoomTabByChipsCount(chipCount);
                }
			}
        }

        /// <summary>
        /// Returns true whenever parameters exist, even for an openType that matches no case, and
        /// selects a tab as a side effect. With no parameters it returns false and leaves the tab
        /// alone.
        /// </summary>
        bool IsOpenRoomFromActivityCenter()
        {
            if (null == _openRoomListData)
            {
                return false;
            }

            ActivityOpenRoomListData.ActivityCenterOpenRoomType openType = _openRoomListData.openType;
            switch (openType)
            {
                case ActivityOpenRoomListData.ActivityCenterOpenRoomType.Type_Primary_Room_Level:
                    _roomListView.SetRoomTabByLevel(Type_Room_Level.Room_Level_1);
                    break;
                case ActivityOpenRoomListData.ActivityCenterOpenRoomType.Type_Middle_Room_Level:
                    _roomListView.SetRoomTabByLevel(Type_Room_Level.Room_Level_2);
                    break;
                case ActivityOpenRoomListData.ActivityCenterOpenRoomType.Type_Senior_Room_Level:
                    _roomListView.SetRoomTabByLevel(Type_Room_Level.Room_Level_3);
                    break;
                case ActivityOpenRoomListData.ActivityCenterOpenRoomType.Type_User_Chip_Count:
                    long curChipCount = UserInfoManager.Instance()._selfBaseInfo._chipsCount;
                    _roomListView.SetRoomTabByChipsCount(curChipCount);
                    break;
                case ActivityOpenRoomListData.ActivityCenterOpenRoomType.Type_Least_Blind:
                    // Selects the tab of the smallest blind in the list passed from the activity
                    // center.
                    _roomListView.SetRoomTabByBlind(System.Linq.Enumerable.Min(_openRoomListData.listBlind));
                    break;
                default:
                    break;
            }
            return true;
        }
        #endregion
    }
}
