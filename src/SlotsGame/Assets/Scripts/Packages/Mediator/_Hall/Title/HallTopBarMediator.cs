/*
 * Links HallTopBar to the activity red-point count. At registration and on each room_activity_hint
 * socket message it requests the count from the activity API, stores it in ActivityRedPointModel
 * and has the view replay or reset its activity animation. The RefreshHallAnimation event triggers
 * only that last step.
 */
namespace VELLAVO.Views
{
	using strange.extensions.dispatcher.eventdispatcher.api;
	using VELLAVO;
	using VELLAVO.ApiModel;
	using VELLAVO.Manager;
	using VELLAVO.Utils;
	using UnityEngine;

	public class HallTopBarMediator : NetworkMediator	
	{
		[Inject]
		public HallTopBar _hallTopBarView { get; set; }

		public override void OnRegister()
		{
			base.OnRegister();
			// Called with a null event so the count is fetched as soon as the mediator registers.
			OnRefreshAllRedPoint(null);
		}

		protected override void UpdateListener(bool toAdd)
		{
			base.UpdateListener(toAdd);
			// The same flag adds or removes both listeners, so they are attached and detached
			// together.
			dispatcher.UpdateListener(toAdd, "RefreshHallAnimation", _RefreshHallActivity);
			SocketManger.Instance().UpdateListener(toAdd, "room_activity_hint", OnRefreshAllRedPoint);
		}

		private void _RefreshHallActivity()
		{
			if (_hallTopBarView != null)
			{
				_hallTopBarView.ShowHallActivityAnimation();
			}
		}

		/// <summary>
		/// 刷新红点数量
		/// </summary>
		/// <param name="evt"></param>
		private void OnRefreshAllRedPoint(IEvent evt)
		{
			IWWWPackage package = ApiPackage.Builder()
			     .Url(WWWManager.Instance().GetApiHost())
				 .ApiModule("activity.direct")
				 .ApiRoute("activity")
			     .ApiName("get_activities_red_count")
			     .ApiToken(AccountManager.Instance().GetUserToken())
				 .ApiResponse(new AKGetActivityRedPointCountResp())
			     .CallTimeout(5f)
			     .RetryTimes(3)
			     .Build();

			// The request is sent only while this object is active in the hierarchy; otherwise the
			// built package is discarded.
			if(this.gameObject.activeInHierarchy)
			{
				WWWApiCall(package, (IWWWPackage apiResponse) =>
				{
				    // A network failure and a failed result code are logged differently; in both
				    // cases the stored count is left unchanged.
				    if (!apiResponse.ApiCallSuccess())
				    {
						Debug.Log("OnRefreshAllRedPoint: network failed");
				        return;
				    }

					if (!apiResponse.ApiResultSuccess())
					{
						Debug.LogError(StringBuilderHelper.GetPathString("OnRefreshAllRedPoint | request failed ! Code:", apiResponse.ApiResultCode()));
						return;
					}


					AKGetActivityRedPointCountResp response = apiResponse._apiResponse as AKGetActivityRedPointCountResp;
					if (response == null)
					{
						Debug.Log("OnRefreshAllRedPoint: param is null");
						return;
					}

					//更新红点数量
					ActivityRedPointModel.Instance().redPointCount = response.m_redPointCount;
					//刷新活动红点显示
					_RefreshHallActivity();
					
				});
			}

		}

	}
}
