/*
 * Mediates role and skin unlock purchases by turning dispatcher events into authenticated requests
 * to the "bag" API and reacting to the result. Each handler shows the view's loading indicator,
 * sends the request through the inherited WWWApiCall, and hides the indicator when the response
 * arrives. On success it closes the view, dispatches "EventOpen", updates RoleManager data and
 * shows a localized success tip. Result code 1544 shows a localized tip, and other failing result
 * codes are only logged. Transport failures go to NetFailedHandle.
 */
using System;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using VELLAVO;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Views
{
public class RolePropertyUnlockMediator : NetworkMediator
{
	[Inject]
	public RolePropertyUnlockView m_view { get; set; }

	public override void OnRegister()
	{
		base.OnRegister();
	}
	
	/// <summary>
	/// The same call registers the handlers when toAdd is true and removes them when it is false,
	/// so adding and removing stay paired with the base listeners.
	/// </summary>
	protected override void UpdateListener(bool toAdd)
	{
		base.UpdateListener(toAdd);
		dispatcher.UpdateListener(toAdd, "RequestUnLockRole", OnRequestUnLockRole);
		dispatcher.UpdateListener(toAdd, "RequestUnlockSkin", OnRequestUnlockSkin);
	}

	private void OnRequestUnLockRole(IEvent evt)
	{
		// A missing event or payload ends the handler before any loading indicator or request, so
		// the view is left untouched.
		if(evt == null || evt.data == null)
		{
			return;
		}

		UnlockRoleApiParam apiParam = new UnlockRoleApiParam();
		apiParam.role_id = evt.data.ToString();
		// The selected group is read before the asynchronous call, so the lookup after success
		// uses the group that was selected when the unlock was requested.
		string groupId = RoleManager.GetInstance().SelectedGroupID;
		m_view.ShowDataLoading();
        // The buy_role request carries the user token and the role id and gives up after 20
        // seconds.
        IWWWPackage request = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("bag.direct").ApiRoute("bag").ApiName("buy_role").ApiToken(AccountManager.Instance().GetUserToken()).ApiParameter(apiParam).CallTimeout(20f).Build();
        WWWApiCall(request, (apiResponse) =>
        {
            // The indicator is hidden before any branch, so it is cleared on every outcome.
            m_view.HideDataLoading();
			if (apiResponse.ApiCallSuccess())
			{
				if(apiResponse.ApiResultSuccess())
                {
					m_view.FadeOut();
					dispatcher.Dispatch("EventOpen");
					RoleManager.GetInstance().RequestAllGroupRole();
					
					TFBaseRoleInfo roleInfo = new TFBaseRoleInfo();
					
					// The role info comes from RoleManager's stored group data, which is read
					// right after RequestAllGroupRole. If the group or role isn't found, roleInfo
					// keeps its default fields and is still dispatched.
					GetOneRoleGroupCfgApi groupData = RoleManager.GetInstance().GetOneRoleGroupInfo(groupId);
					if(groupData != null && groupData.listRoleCfg != null)
					{
						foreach(RoleCfgApi apiData in groupData.listRoleCfg)
						{
							if(apiData.role_id.Equals(apiParam.role_id))
							{
								roleInfo.RoleID = apiData.role_id;
								roleInfo.RoleName = apiData.role_name;
								roleInfo.RolePrice = apiData.role_price.ToString();
								// Only role_sex value 1 sets IsMan to true; any other value sets
								// it to false.
								roleInfo.IsMan = apiData.role_sex == 1;
								roleInfo.SkinId = apiData.using_skin_id;
								break;
							}
						}
					}

					dispatcher.Dispatch("HallChangeRole", roleInfo);
					//Show Tip
					TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
					tipParam.Content = LocalizationManager.Instance().GetLocalizationText("UnlockSuccessTip");
					dispatcher.Dispatch("ShowCommonTip", tipParam);
                }
                else
                {
					// Result code 1523 is logged as a missing role, and 1544 shows the
					// "AtRoomCanNotUseChip" tip.
					if(apiResponse.ApiResultCode().Equals("1523"))
                    {
						Debug.LogError(StringBuilderHelper.GetPathString("OnRequestUnLockRole | Role is not Exist! "));
                    }
					else if(apiResponse.ApiResultCode().Equals("1544"))
                    {
						TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
						tipParam.Content = LocalizationManager.Instance().GetLocalizationText("AtRoomCanNotUseChip");
						dispatcher.Dispatch("ShowCommonTip", tipParam);
                    }
					else
                    {
						Debug.LogError(StringBuilderHelper.GetPathString("OnRequestUnLockRole | request failed ! Code:", apiResponse.ApiResultCode()));
					}
                }
            }
            else
            {
				// The request is passed to NetFailedHandle with a callback that shows the loading
				// indicator again.
				NetFailedHandle(request, ()=>{
					m_view.ShowDataLoading();
				});
            }
        });
	}

	private void OnRequestUnlockSkin(IEvent evt)
	{
		// The payload is read as an object array with the role id at index 0 and the skin id at
		// index 1. Elements past index 1 are ignored.
		object[] arrays = evt.data as object[];
		if(arrays.Length < 2)
		{
			Debug.LogError("RoleSystemMediator.OnRequestUnlockSkin,evt.data Length less");
			return;
		}
		string groupId = RoleManager.GetInstance().SelectedGroupID;
		UnlockSkinApiParam apiParam = new UnlockSkinApiParam();
		apiParam.role_id = arrays[0].ToString();
		apiParam.skin_id = arrays[1].ToString();
		m_view.ShowDataLoading();
        IWWWPackage request = ApiPackage.Builder().Url(WWWManager.Instance().GetApiHost()).ApiModule("bag.direct").ApiRoute("bag").ApiName("unlock_skin").ApiToken(AccountManager.Instance().GetUserToken()).ApiParameter(apiParam).CallTimeout(20f).Build();
        WWWApiCall(request, (apiResponse) =>
        {
            m_view.HideDataLoading();
            if (apiResponse.ApiCallSuccess())
            {
                if (apiResponse.ApiResultSuccess())
                {
					m_view.FadeOut();
					dispatcher.Dispatch("EventOpen");
					//Refresh Single Role, Use Role on Hall
					RoleManager.GetInstance().RequestRefreshSingleGroup(groupId, false, apiParam.role_id);
					//Update Local Data
					RoleManager.GetInstance().UpdateRoleSkinCfgAfterUnlock(apiParam.role_id, apiParam.skin_id);
					// After the group refresh request and the local skin update, "RequestUseSkin"
					// is dispatched with the same role and skin ids so that the unlocked skin is
					// used.
					dispatcher.Dispatch("RequestUseSkin", new object[] {apiParam.role_id, apiParam.skin_id});
					//Tip
					TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
					tipParam.Content = LocalizationManager.Instance().GetLocalizationText("UnlockSuccessTip");
					dispatcher.Dispatch("ShowCommonTip", tipParam);
                }
                else
                {
					// Result codes are handled as in the role unlock: 1523 is logged, 1544 shows a
					// tip, and any other code is logged.
					if(apiResponse.ApiResultCode().Equals("1523"))
                    {
						Debug.LogError(StringBuilderHelper.GetPathString("OnRequestUnlockSkin | Role is not Exist! "));
                    }
					else if(apiResponse.ApiResultCode().Equals("1544"))
                    {
						TipParamConfig tipParam = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
						tipParam.Content = LocalizationManager.Instance().GetLocalizationText("AtRoomCanNotUseChip");
						dispatcher.Dispatch("ShowCommonTip", tipParam);
                    }
					else
                    {
						Debug.LogError(StringBuilderHelper.GetPathString("OnRequestUnlockSkin | request failed ! Code:", apiResponse.ApiResultCode()));
					}
                }
            }
            else
            {
				// The transport failure path matches the role unlock: the loading indicator comes
				// back through the callback given to NetFailedHandle.
				NetFailedHandle(request, () =>
				{
					m_view.ShowDataLoading();
				});
            }
        });
	}
}
}
