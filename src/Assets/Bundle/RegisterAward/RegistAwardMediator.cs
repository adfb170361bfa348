/*
 * Runs the registration reward panel. When the view raises RequestGetAward, it shows a loading
 * indicator, disables the claim button and posts a token-authenticated request, then handles the
 * reply after a 0.1 second delay. The reply is read against the reward schedule held in
 * RegisterAwardModel, where awardToday picks that day's entry. On success, a ShowReceiveRewardView
 * window is shown, and its confirm button fades the panel out. A transport failure hands off to
 * StartManualConnect, while a refused result closes the panel and shows a tip.
 */
namespace VELLAVO.Views {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Newtonsoft.Json.Linq;
	using Newtonsoft.Json;
	using VELLAVO.Manager;
	using VELLAVO.ApiModel;
	using strange.extensions.dispatcher.eventdispatcher.api;
	using VELLAVO.CtrlEvent;
	using VELLAVO.Utils;
	
	public class RegistAwardMediator :NetworkMediator
	{
	    [Inject]
		public RegistAwardView						m_view														{get; set;}
		
		//====================================================================
		//====================================================================
		public override void OnRegister()
		{ 
			base.OnRegister();
			m_view._init();
		}

		protected override void UpdateListener(bool toAdd)
		{
			base.UpdateListener(toAdd); 
			// Both subscriptions follow the same toAdd flag, so adding and removing stay paired
			// through this one override.
			dispatcher.UpdateListener(toAdd,"RequestGetAward",_requestGetAward);
			dispatcher.UpdateListener(toAdd,"ClosePanel",_closePanel);
		} 
		
		
		private void _closePanel(){
			m_view.FadeOut(false);
		}
		
		private void _requestGetAward(IEvent evt){
			if(null == evt){
				Debug.LogError("[RegistAwardMediator] | [_requestGetAward] failed. evt is null");
				_closePanel();
				return;
			}
			// Loading is shown and the claim button disabled for the whole round trip, so a second
			// tap cannot send another claim while one is pending; OnGetRegAwardResp undoes both.
			m_view.ShowDataLoading(true,Vector3.zero);
			m_view.EnableGetAwardBtnClickEvent(false);

			// No day or reward id is sent, only the user token; the reply is parsed into a
			// CommonGetRewardResp, with a 20 second timeout.
			IWWWPackage package = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("freecoins.direct")
				.ApiRoute("freecoins")
				.ApiName("get_reg_reward")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new CommonGetRewardResp())
				.CallTimeout(20f).Build();
			WWWApiCall(package,(IWWWPackage apiResponse)=>{
				// The handler runs 0.1 seconds later under the key OnGetRegAwardResp, not directly
				// inside the network callback.
				DelayInvoke("OnGetRegAwardResp", ()=>{ OnGetRegAwardResp(apiResponse); }, 0.1f); 				
			});
		}
		
		private void OnGetRegAwardResp(IWWWPackage apiResponse){
			// The schedule comes from the shared model, not from the response; without it nothing
			// can be shown, so the panel is closed.
			RegistRewardInfo model = RegisterAwardModel.Instance._regAwardInfo;
			if(null == model){
				Debug.LogError("[RegistAwardMediator] | [OnGetRegAwardResp]. fatel error: regInfo null");
				_closePanel();
				return;
			}
			m_view.HideDataLoading();
			m_view.EnableGetAwardBtnClickEvent(true);

			// ApiCallSuccess covers the transport: on failure the panel stays open with the button
			// re-enabled, and the reconnect flow takes over.
			if (!apiResponse.ApiCallSuccess()){
				dispatcher.Dispatch("StartManualConnect");
				return;
			}

			if (apiResponse.ApiResultSuccess()){
		
				// awardToday is one-based: with awardToday 3, both lists must hold at least 3
				// entries and index 2 is read; an out-of-range day returns quietly and leaves the
				// panel open.
				int awardDay = model.awardToday;
				if(awardDay < 1 || 
					awardDay > model.m_awardInfoList.Count || awardDay > model.m_validTimeList.Count){
					return;
				}
				

				// rewardInfo is the model's own list element, so writing m_desc changes the entry
				// stored in RegisterAwardModel to that day's validity text.
				CommonRewardInfo rewardInfo = model.m_awardInfoList[awardDay - 1];
				rewardInfo.m_desc = model.m_validTimeList[awardDay - 1];
				
				//边框
				List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
				rewardList.Add(rewardInfo);
				CommonRewardWindow rewardWnd = new CommonRewardWindow();
				rewardWnd.m_rewardList = rewardList;
				rewardWnd._confirmBtnEvent = ()=>{ m_view.FadeOut(false); };
				// bCanUsePhysicEscape is cleared here and in the chip window below; the skin
				// window further down leaves it at its default.
				rewardWnd.bCanUsePhysicEscape = false;
				dispatcher.Dispatch("ShowReceiveRewardView",rewardWnd);
				return;
			}
			else
			{
				//  领取奖励失败
				_closePanel();
				// The panel closes before the tip and the lobby guide are dispatched.
				TipParamConfig tipParam2 = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
				tipParam2.Content = LocalizationManager.Instance().GetLocalizationText("NetworkInvalid");
				dispatcher.Dispatch("ShowCommonTip",tipParam2);
				dispatcher.Dispatch("ShowLobbyGuideView");
			}

		}
		
		/// <summary>
		/// 奖励物品是角色
		/// </summary>
		private void OnHandleRewardRole(RegistRewardInfo info, IWWWPackage apiResponse){
			if(null == info || null == apiResponse){
				return;
			}
			
			//判断是自身奖励类型，成功，不存在在else里
			bool isExistRole = false;
			// The already-owned branch is taken only when RewardType is "3" or "6" and IsExist is
			// set; any other type, or a response that is not a CommonGetRewardResp, falls to the
			// schedule branch.
			CommonGetRewardResp commonRsp = apiResponse._apiResponse as CommonGetRewardResp;
			if(null != commonRsp){
				// 6-皮肤 3-角色
				isExistRole = (commonRsp.RewardType.Equals("6") || commonRsp.RewardType.Equals("3")) && commonRsp.IsExist;
			}

			if(isExistRole){
				//重复奖励
				string tipInfo = "";
				if(commonRsp.RewardType.Equals("3")){
					tipInfo = LocalizationManager.Instance().GetLocalizationText("Own_Role");
				}else if(commonRsp.RewardType.Equals("6")){
					tipInfo = LocalizationManager.Instance().GetLocalizationText("Own_Skin");
				}

				TipParamConfig tipParam2 = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
				tipParam2.Content = tipInfo;
				tipParam2.ShowTime = 2;
				dispatcher.Dispatch("ShowCommonTip",tipParam2);
				CommonRewardInfo rewardInfo = new CommonRewardInfo();
				rewardInfo.m_type = "1";
				rewardInfo.m_desc = CommonRewardUtil.SplicingChip(commonRsp.DiscountPrice);
				long chipAmount = -1;
				// TryParse writes 0 when DiscountPrice is not a whole number, so the -1 start
				// value never reaches ChipImgId; "500" yields 500, and "free" yields 0.
				long.TryParse(commonRsp.DiscountPrice, out chipAmount);
				rewardInfo.m_imgId = FormatUtil.ChipImgId(chipAmount);

				List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
				rewardList.Add(rewardInfo);

				CommonRewardWindow rewardWnd = new CommonRewardWindow();
				rewardWnd.m_rewardList = rewardList;
				rewardWnd._confirmBtnEvent = ()=>{ m_view.FadeOut(false); };
				rewardWnd.bCanUsePhysicEscape = false;
				dispatcher.Dispatch("ShowReceiveRewardView",rewardWnd);

			}
			else{
				int awardDay = info.awardToday;
				string validDay = "";
				// awardDay is one-based here too: awardDay 2 needs at least two validity entries
				// and reads index 1.
				if(null == info.m_validTimeList || 
					info.m_validTimeList.Count < awardDay || awardDay < 1){
					return;
				}

				validDay = info.m_validTimeList[awardDay - 1];
				//当不是限时皮肤的时候，直接转到选角界面的专属皮肤
				List<TFBaseRoleInfo> roles = new List<TFBaseRoleInfo>();
				TFBaseRoleInfo role = new TFBaseRoleInfo();
				role.RoleID = info.role_id;
				role.RoleName = info.role_name;
				roles.Add(role);
				
				// A validity text of exactly "0" is the role case, shown in a role showcase whose
				// second button raises RequestUseRole and whose close raises ClosePanel; any other
				// text is shown as a skin in a reward window.
				if(validDay.Equals("0")){
					//表示领取角色
					dispatcher.Dispatch("ShowRoleShowView",
						CommonRoleShowView.WindowInfo()
						.RoleInfos(roles)
						.SetTitleType(RoleShowTitleType.GetRoleTitle)
						.BtnTwoEvent("RequestUseRole")
						.SetCloseEvent("ClosePanel"));
				}
				else{
					//领取皮肤, 显示边框
					CommonRewardInfo rewardInfo = info.m_awardInfoList[awardDay - 1];
					rewardInfo.m_desc = validDay;
					
					//边框
					List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
					rewardList.Add(rewardInfo);
					CommonRewardWindow rewardWnd = new CommonRewardWindow();
					rewardWnd.m_rewardList = rewardList;
					rewardWnd._confirmBtnEvent = ()=>{ m_view.FadeOut(false); };
					dispatcher.Dispatch("ShowReceiveRewardView",rewardWnd);
				}
			}
		}
	}
}
