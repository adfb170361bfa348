/*
 * Drives the role screen by connecting RoleSystemView to the cached data in RoleManager and to the
 * server's "bag" API. UpdateListener binds local dispatcher events and three socket pushes to
 * handlers. Each handler either answers from a RoleManager cache or builds an ApiPackage and sends
 * it with WWWApiCall. On success the callback stores the result in RoleManager, refreshes the view
 * and often dispatches further events that this same mediator handles. RoleManager.SelectedGroupID
 * decides which group most requests target, and the cached last quick-add-material result is
 * shared between the add-material, upgrade, close and group-switch paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using VELLAVO.Manager;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using DG.Tweening;

namespace VELLAVO.Views
{
    /// <summary>
    /// Mediator for the role screen. WWWApiCall, NetFailedHandle and dispatcher are not declared in
    /// this class and are inherited through NetworkMediator.
    /// </summary>
    public class RoleSystemMediator : NetworkMediator
    {


        #region MEDIATOR DEFINE
        /// <summary>
        /// Injected by the StrangeIoC binding. Almost every handler dereferences it, so it has to
        /// be set before OnRegister runs.
        /// </summary>
        [Inject]
        public RoleSystemView m_view { get; set; }

        //==============================

        private void Start()
        {
        }
        #endregion
        /// <summary>
        /// Initialises the view and fills the money display from UserInfoManager's cached base
        /// info, so the amounts are correct before any coins_change or diamonds_change push
        /// arrives.
        /// </summary>
        public override void OnRegister()
        {
            base.OnRegister();
            m_view.Init();
            // RefreshMoneyText takes diamonds first and chips second. Both socket handlers below
            // pass their values in the same order.
            m_view.RefreshMoneyText(UserInfoManager.Instance()._selfBaseInfo._diamondsCount, UserInfoManager.Instance()._selfBaseInfo._chipsCount);
        }

        #region ON MESSAGE_FUNC
        /// <summary>
        /// Runs with toAdd true to subscribe and false to unsubscribe. Any binding added here is
        /// undone only because the same list runs again with false. Some handlers, such as OnClose,
        /// OnOpen, OnSwitchRolePosInGroup and OnRefreshSystemRedDot, take no IEvent and ignore any
        /// payload.
        /// </summary>
        protected override void UpdateListener(bool toAdd)
        {
            base.UpdateListener(toAdd);

            dispatcher.UpdateListener(toAdd, "EventClose", OnClose);
            dispatcher.UpdateListener(toAdd, "EventOpen", OnOpen);
            dispatcher.UpdateListener(toAdd, "AppRequestGroupInfo", OnAppRequestGroupInfo);
            dispatcher.UpdateListener(toAdd, "AppRequestSingleGroupInfo", OnAppRequestSingleGroupInfo);
            dispatcher.UpdateListener(toAdd, "RequestUseOneRole", OnAppRequestUseRole);
            dispatcher.UpdateListener(toAdd, "ShowCurSelectRoleProperty", OnSwitchCurSelectRoleProperty);
            dispatcher.UpdateListener(toAdd, "RefreshSelectedGroupRoleProperty", OnRefreshSelectedGroupRoleProperty);
            dispatcher.UpdateListener(toAdd, "SwitchPosInGroup", OnSwitchRolePosInGroup);
            dispatcher.UpdateListener(toAdd, "SelectGroup", OnSelectRoleGroup);
            dispatcher.UpdateListener(toAdd, "RequestQuickAddMat", OnRequestQuickAddMat);
            dispatcher.UpdateListener(toAdd, "RequestGetSkin", OnRequestGetSkin);
            dispatcher.UpdateListener(toAdd, "RequestSwitchSkill", OnRequestSwitchSkill);
            dispatcher.UpdateListener(toAdd, "RequestUpgradeRoleLevel", OnRequestUpgradeRoleLevel);
            dispatcher.UpdateListener(toAdd, "RequestUpgradeRoleStar", OnRequestUpgradeRoleStar);
            // Bound to a handler that stores whatever GetQuickAddMatApi it receives. A dispatch
            // with no payload therefore clears the cached quick-add result.
            dispatcher.UpdateListener(toAdd, "SaveLevelInfoAfterAddMat", _saveLevelInfoAfterAddMat);
            dispatcher.UpdateListener(toAdd, "RequestUseSkin", OnRequestUseSkin);
            // The event name is matched as an exact string, so senders must use this spelling.
            dispatcher.UpdateListener(toAdd, "PrewviewRoleSkin", OnChangeRoleAvatar);
            // UpgradeStartSuccess, UpgradeLevelSuccess, RequestGetRoleLevelList and RequestGetSkin
            // are also dispatched by handlers in this class. Part of each follow-up step therefore
            // runs as a second trip through the dispatcher.
            dispatcher.UpdateListener(toAdd, "UpgradeStartSuccess", OnUpgradeStartSuccess);
            dispatcher.UpdateListener(toAdd, "UpgradeLevelSuccess", OnUpgradeLevelSuccess);
            dispatcher.UpdateListener(toAdd, "ShowUpgradeDot", OnShowUpgradeDot);
            dispatcher.UpdateListener(toAdd, "TryUnlockRole", OnTryUnlockRole);
            dispatcher.UpdateListener(toAdd, "AppRequestRefreshAfterAddMat", OnRefreshAfterAddMat);
            dispatcher.UpdateListener(toAdd, "RequestGetRoleLevelList", OnRequestGetRoleLevelList);

            dispatcher.UpdateListener(toAdd, "RefreshRoleSystemRedDot", OnRefreshSystemRedDot);

            dispatcher.UpdateListener(toAdd, "SelectRefreshRoleSkin", OnSelectRefreshRoleSkin);

            // These three pushes are registered on the shared SocketManger instance, not on the
            // local dispatcher. They are removed only when this method runs with toAdd false.
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
            SocketManger.Instance().UpdateListener(toAdd, "have_new_msg", OnApiRoleSysHaveNews);
        }

        #region UnLock Role
        /// <summary>
        /// Payload is the role id. A role whose animation is missing locally while a newer app
        /// version exists gets an upgrade tip. Otherwise the player's currency is checked against
        /// the selected group's unlock price, and the result is either the unlock view or a prompt
        /// to go to the shop.
        /// </summary>
        private void OnTryUnlockRole(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string roleId = evt.data.ToString();
            // Both conditions are required. A role missing from RoleAnimManager with no newer
            // version flagged falls through to the normal unlock check.
            if (!RoleAnimManager.GetInstance().IsRoleExist(roleId) && GameInfoManager.Instance().v_HasNewVersion)
            {
                TipParamConfig tipconfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                tipconfig.Content = LocalizationManager.Instance().GetLocalizationText("PleaseUpgradeVersion");
                dispatcher.Dispatch("ShowCommonTip", tipconfig);
                return;
            }
            // The price and currency type come from the currently selected group, not from a
            // lookup by roleId.
            GetOneRoleGroupCfgApi roleGroupApi = RoleManager.GetInstance().GetOneRoleGroupInfo(RoleManager.GetInstance().SelectedGroupID);
            int unlockNum = roleGroupApi.currency_num;
            //筹码解锁
            bool bChip = roleGroupApi.GetUnlockCurrencyType == EM_CurrencyType.Chip;
            // Example: currency_num 500 with chip currency. With 800 chips the unlock view opens.
            // With 300 chips the NotEnoughChipsToUnlock window opens, and its OK button jumps to
            // the shop's chip area.
            long sellfCurrencyNum = bChip ? UserInfoManager.Instance()._selfBaseInfo._chipsCount : UserInfoManager.Instance()._selfBaseInfo._diamondsCount;
            if (sellfCurrencyNum >= unlockNum)
            {
                // The receiver reads these three positional values: unlock type, role id and -1.
                dispatcher.Dispatch("ShowRolePropertyUnlockView", new object[] { RolePropertyUnlockView.RolePropertyUnlockType.Role, roleId, -1 });
                return;
            }
            //提示不足
            string content = bChip ? "NotEnoughChipsToUnlock" : "NotEnoughDiamondsToUnlock";
            // Single-button confirm with a close button and a dark backdrop. The OK button opens
            // the shop on the area for whichever currency was short.
            dispatcher.Dispatch("ShowConfirmWindow", ConfirmWindow.WindowInfo().Content(LocalizationManager.Instance().GetLocalizationText(content))
                        .OKText(LocalizationManager.Instance().GetLocalizationText("GotoRightNow"))
                        .OKCallBack(() => { OnClickedShop(bChip? ShopJumpAreaType.CHIP_TYPE : ShopJumpAreaType.DIAMONDS_TYPE); }
                         , true)
                         .ShowTwoBtn(false)
                         .ShowClose(true)
                         .ShowBlackBg(true));


        }

        /// <summary>
        /// Defaults to the diamonds area when called with no argument. It only wraps the area type
        /// in ShopOpenType and dispatches ShowShopView.
        /// </summary>
        private void OnClickedShop(ShopJumpAreaType shopType = ShopJumpAreaType.DIAMONDS_TYPE)
        {
            ShopOpenType shopOpenType = new ShopOpenType();
            
            shopOpenType._areaType = shopType;
            dispatcher.Dispatch("ShowShopView", shopOpenType);
        }
        #endregion

        /// <summary>
        /// The payload is unboxed straight to bool, so the sender must dispatch a boxed bool.
        /// </summary>
        private void OnShowUpgradeDot(IEvent evt)
        {
            bool bDot = (bool)evt.data;
            m_view.ShowUpgradeDot(bDot);
        }

        #region Use Skin
        /// <summary>
        /// Payload is object[] {roleId, skinId}; fewer than two entries only logs. On success the
        /// local skin config is updated first, then the selected group is refreshed and the skin
        /// view redrawn. If the changed role is the one in use, the hall is told to switch its
        /// avatar to the new skin.
        /// </summary>
        private void OnRequestUseSkin(IEvent evt)
        {
            object[] localData = evt.data as object[];
            if (localData.Length < 2)
            {
                Debug.LogError("RoleSystemMediator.OnRequestUseSkin,evt.data Length less");
                return;
            }
            UseSkinApiParam useSkinApiParam = new UseSkinApiParam();
            useSkinApiParam.role_id = localData[0].ToString();
            useSkinApiParam.skin_id = localData[1].ToString();
            // Loading overlay goes up before sending. The callback hides it first on every
            // outcome.
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            IWWWPackage apiRequest = ApiPackage.Builder()
                      .Url(WWWManager.Instance().GetApiHost())
                    .ApiModule("bag.direct").ApiRoute("bag")
                    .ApiName("use_skin")
                    .ApiToken(AccountManager.Instance().GetUserToken())
                    .ApiParameter(useSkinApiParam)
                     .CallTimeout(5)
                    .RetryTimes(3)
                    .Build();
            // The callback has three branches: transport failure (ApiCallSuccess false), server
            // success, and server result error.
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                m_view.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    // NetFailedHandle receives the original request and a callback that puts the
                    // loading overlay back.
                    NetFailedHandle(
                        apiRequest, () =>
                        {
                            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                        }
                        );
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {

                    // Local skin state is updated before the refresh and the view redraw, so
                    // GetRoleSkinCfg below returns the changed config.
                    RoleManager.GetInstance().UpdateRoleSkinCfgAfterUse(useSkinApiParam.role_id, useSkinApiParam.skin_id);
                    RoleManager.GetInstance().RequestRefreshSingleGroup(RoleManager.GetInstance().SelectedGroupID, false);
                    TipParamConfig localTip = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    localTip.Content = LocalizationManager.Instance().GetLocalizationText("SwitchRoleOrSkinSuccessTip");
                    dispatcher.Dispatch("ShowCommonTip", localTip);
                    m_view.UpdateSkinView(RoleManager.GetInstance().GetRoleSkinCfg(useSkinApiParam.role_id));
                    // HallChangeRole is sent only when the role whose skin changed equals the role
                    // currently in use; other roles change only in this screen.
                    RoleCfgApi model = RoleManager.GetInstance().GetUsingRoleCfg();
                    if (model != null)
                    {
                        if (useSkinApiParam.role_id == model.role_id)
                        {
                            if (model != null)
                            {
                                TFBaseRoleInfo roleInfo = new TFBaseRoleInfo();

                                roleInfo.RoleID = model.role_id;
                                roleInfo.RoleName = model.role_name;
                                roleInfo.RolePrice = model.role_price.ToString();
                                // role_sex 1 maps to IsMan true; any other value maps to false.
                                // The price is sent as a string.
                                roleInfo.IsMan = model.role_sex == 1;
                                roleInfo.SkinId = useSkinApiParam.skin_id;
                                dispatcher.Dispatch("HallChangeRole", roleInfo);

                            }
                        }
                    }
                }
                else
                {
                    // Result code 1523 gets its own log message; every other failing code is
                    // logged with its value.
                    if (apiResponse.ApiResultCode().Equals("1523"))
                    {
                        Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestUseSkin | Role is not Exist! " }));
                    }
                    else
                    {
                        Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestUseSkin | request failed ! Code:", apiResponse.ApiResultCode() }));
                    }
                }
            });
        }
        #endregion

        #region Quick Add Mat
        /// <summary>
        /// The payload is read with "as", so a missing or differently typed payload stores null.
        /// OnSelectRoleGroup dispatches this event with no data precisely to clear the cache.
        /// </summary>
        private void _saveLevelInfoAfterAddMat(IEvent evt)
        {
            GetQuickAddMatApi quickAddMatApi = evt.data as GetQuickAddMatApi;
            RoleManager.GetInstance().SetLastQuickAddMatData(quickAddMatApi);
        }
        #endregion

        #region Request RoleGroup
        /// <summary>
        /// OnOpen only fades the view in.
        /// </summary>
        private void OnOpen()
        {
            m_view.FadeIn();
        }
        /// <summary>
        /// Clears the cached quick-add result, so OnRefreshAfterAddMat has nothing to redraw until
        /// new material is added.
        /// </summary>
        private void OnClose()
        {
            RoleManager.GetInstance().SetLastQuickAddMatData(null);
        }

        /// <summary>
        /// Payload is a bool telling whether every group's roles should also be requested. The
        /// group list is fetched only once. After that the cached list is redrawn, and the flag
        /// only controls the follow-up RequestAllGroupRole.
        /// </summary>
        private void OnAppRequestGroupInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            bool needRequestAllGroupRole = (bool)evt.data;
            //如果已经获取则无需再请求
            if ((RoleManager.GetInstance().GetRoleGroupList() != null && RoleManager.GetInstance().GetRoleGroupList().Count > 0))
            {
                Debug.Log("OnAppRequestGroupInfo already get Group List");
                m_view.RefreshGroupList();
                if (needRequestAllGroupRole)
                {
                    RoleManager.GetInstance().RequestAllGroupRole();
                }
                return;
            }
            // The overlay is tied to the flag. With false the fetch runs silently, and the hide
            // and re-show calls in the callback follow the same flag.
            if (needRequestAllGroupRole)
            {
                m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            }
            IWWWPackage apiRequest = ApiPackage.Builder()
.Url(WWWManager.Instance().GetApiHost())
.ApiModule("bag.direct").ApiRoute("bag")
.ApiName("get_role_group")
.ApiToken(AccountManager.Instance().GetUserToken())
.ApiResponse(new RoleGroupListDictApi())
.CallTimeout(5)
.RetryTimes(3)
.Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (needRequestAllGroupRole)
                {
                    m_view.HideDataLoading();
                }
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () => {
                        if (needRequestAllGroupRole)
                        {
                            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                        }
                    });
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    RoleGroupListDictApi localResponse = apiResponse._apiResponse as RoleGroupListDictApi;
                    if (localResponse == null)
                    {
                        Debug.LogError("OnAppRequestGroupInfo,resp is null");
                        return;
                    }
                    // The list is stored before RefreshGroupList, the same order as the cached
                    // branch. RequestAllGroupRole runs only after the list exists.
                    RoleManager.GetInstance().SetRoleGroupList(localResponse.GetList);
                    m_view.RefreshGroupList();
                    if (needRequestAllGroupRole)
                    {
                        RoleManager.GetInstance().RequestAllGroupRole();
                    }
                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRefreshAllRedPoint | request failed ! Code:", apiResponse.ApiResultCode() }));
                }
            });
        }

        #endregion

        #region Request SingleGroup

        /// <summary>
        /// Payload is RequestSingleGroupInfo. Operate buttons are disabled for the duration, and
        /// the callback re-enables them first on every outcome. The overlay appears only when the
        /// requested group is the selected one.
        /// </summary>
        private void OnAppRequestSingleGroupInfo(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            m_view.EnableOperateBtn(false);
            RequestSingleGroupInfo reqInfo = evt.data as RequestSingleGroupInfo;
            string groupID = reqInfo.GroupID;
            bool needRefreshView = reqInfo.IsRefreshView;
            string needRefreshRoleId = reqInfo.NeedRefreshRoleId;
            GetSingleGroupRequest getSingleGroupRequest = new GetSingleGroupRequest();
            getSingleGroupRequest.v_GroupID = groupID;
            bool bCurSelectGroup = RoleManager.GetInstance().SelectedGroupID == groupID;
            if (bCurSelectGroup)
            {
                m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            }
            var apiRequest = ApiPackage.Builder()
    .Url(WWWManager.Instance().GetApiHost())
    .ApiModule("bag.direct").ApiRoute("bag")
    .ApiName("get_one_role_group")
    .ApiToken(AccountManager.Instance().GetUserToken())
    .ApiParameter(getSingleGroupRequest)
    .ApiResponse(new GetOneRoleGroupCfgApi())
     .CallTimeout(5)
    .RetryTimes(3)
    .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                m_view.EnableOperateBtn(true);
                if (bCurSelectGroup)
                {
                    m_view.HideDataLoading();
                }
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        if (bCurSelectGroup)
                        {
                            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                        }
                    });
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    GetOneRoleGroupCfgApi localResponse = apiResponse._apiResponse as GetOneRoleGroupCfgApi;
                    if (localResponse == null)
                    {
                        Debug.LogError("OnAppRequestRoleInfo,resp is null");
                        return;
                    }
                    // The response is tagged with the requested group id before it is cached under
                    // that id.
                    localResponse.group_id = groupID;
                    RoleManager.GetInstance().SetOneRoleGroupInfo(groupID, localResponse);
                    if (RoleManager.GetInstance().SelectedGroupID == groupID)
                    {
                        // With IsRefreshView true the whole exhibition is rebuilt and the skin
                        // view re-applied from the cache for the role being shown. With false only
                        // the group data in the exhibition is updated.
                        if (needRefreshView)
                        {
                            m_view.RefreshGroupInExhibitionView(groupID);
                            string roleID = RoleManager.GetInstance().RoleViewShowingRoleID;
                            //防止曝光时，皮肤将切走（一个组内去领取皮肤）
                            RoleSkinCfgApi localSkinCfg = RoleManager.GetInstance().GetRoleSkinCfg(roleID);
                            if (localSkinCfg != null)
                            {
                                m_view.RefreshSkinView(roleID, localSkinCfg);
                            }
                        }
                        else
                        {
                            m_view.UpdateGroupDataInExhibition();
                        }
                        m_view.RefreshExhibitionRedPoint();
                    }
                    // Runs whether or not the group is selected. The left-side item is redrawn
                    // only when RoleManager reports its status changed.
                    m_view.RefreshGroupItemNewStatus();
                    bool expChange = RoleManager.GetInstance().RefreshRoleGroupStatusInfo(groupID);
                    if (expChange)
                    {
                        //刷新左侧单个组的状态
                        m_view.RefreshGroupItemStatus(groupID);
                    }

                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnAppRequestSingleGroupInfo | request failed ! Code:", apiResponse.ApiResultCode() }));
                }
            });
        }

        #endregion

        #region Use Role
        /// <summary>
        /// Payload is the role id string. There is no loading overlay and no separate
        /// transport-failure branch: anything other than a successful result is logged.
        /// </summary>
        private void OnAppRequestUseRole(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string roleID = evt.data as string;
            UseOneRoleRequest useOneRoleRequest = new UseOneRoleRequest();
            useOneRoleRequest.v_RoleID = roleID;
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("use_one_role")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiParameter(useOneRoleRequest)
            .ApiResponse(new UseOneRoleRequest())
             .CallTimeout(5)
            .RetryTimes(3)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                if (apiResponse.ApiResultSuccess())
                {
                    // On success it notifies listeners, lets RoleExperienceManager react, requests
                    // all group roles again, marks the selected group as in use and redraws the
                    // list before showing the tip.
                    dispatcher.Dispatch("EventRequestUsingRole");
                    RoleExperienceManager.GetInstance().OnRoleChangeEvent();
                    RoleManager.GetInstance().RequestAllGroupRole();
                    RoleManager.GetInstance().UpdateRoleGroupUsingState(RoleManager.GetInstance().SelectedGroupID);
                    m_view.RefreshGroupList();
                    TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("SwitchRoleOrSkinSuccessTip");
                    dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnAppRequestUseRole | request failed ! Code:", apiResponse.ApiResultCode() }));
                }
            });
        }
        #endregion

        #region Group Interface
        /// <summary>
        /// Payload is the group id. Only a real change clears the cached quick-add result
        /// (SaveLevelInfoAfterAddMat has no payload) and resets the property panel to tab 0.
        /// Re-selecting the same group skips both but still redraws.
        /// </summary>
        private void OnSelectRoleGroup(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string groupID = evt.data as string;
            Debug.Log("OnSelectRoleGroup:groupID" + groupID);
            if (RoleManager.GetInstance().SelectedGroupID != groupID)
            {
                dispatcher.Dispatch("SaveLevelInfoAfterAddMat");
                m_view.ShowRolePropertyDefaultTab(0);
            }
            // Assigned after the comparison above and before the refresh calls, so the redraws
            // follow the new selection.
            RoleManager.GetInstance().SelectedGroupID = groupID;
            m_view.RefreshGroupInExhibitionView(groupID);
            m_view.RefreshExhibitionRedPoint();
            m_view.RefreshGroupItemNewStatus();
        }
        #endregion
        #region Change Role Avatar In Exhibition
        /// <summary>
        /// Payload is PreviewSkinInfo, cast directly. Only the skin id is forwarded for display;
        /// nothing is sent to the server.
        /// </summary>
        private void OnChangeRoleAvatar(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            PreviewSkinInfo selectSkinInfo = (PreviewSkinInfo)evt.data;
            if (m_view != null)
            {
                m_view.RefreshSelectedRoleSkinID(selectSkinInfo.m_skin_id);
            }
        }

        private void OnSwitchRolePosInGroup()
        {
            m_view.SwitchRolePosInGroup();
        }


        /// <summary>
        /// Payload is object[] {groupID, roleID}. The detail view is redrawn from the cached group
        /// config. RequestGetSkin then serves the skin from cache or fetches it.
        /// </summary>
        private void OnRefreshSelectedGroupRoleProperty(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            object[] localData = evt.data as object[];
            string groupID = localData[0].ToString();
            string roleID = localData[1].ToString();
            GetOneRoleGroupCfgApi localGroupInfo = RoleManager.GetInstance().GetOneRoleGroupInfo(groupID);
            m_view.RefreshDetailViewAfterGroupChange(roleID, localGroupInfo);
            dispatcher.Dispatch("RequestGetSkin", roleID);
        }

        /// <summary>
        /// Same as above, but the payload is only the role id and the group is always the selected
        /// one.
        /// </summary>
        private void OnSwitchCurSelectRoleProperty(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string localData = evt.data.ToString();
            GetOneRoleGroupCfgApi localGroupInfo = RoleManager.GetInstance().GetOneRoleGroupInfo(RoleManager.GetInstance().SelectedGroupID);
            m_view.RefreshDetailViewAfterRoleSwitch(localData, localGroupInfo);
            dispatcher.Dispatch("RequestGetSkin", localData);
        }
        #endregion

        #region UPGARDE
        /// <summary>
        /// The payload only has to be non-null. The group id dispatched by the star and level
        /// upgrade handlers does not affect which animation plays.
        /// </summary>
        private void OnUpgradeStartSuccess(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string evtData = evt.data.ToString();
            m_view.PlayUpgradeStarSuceessAnim();
        }
        private void OnUpgradeLevelSuccess(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string evtData = evt.data.ToString();
            m_view.PlayUpgradeLevelSuceessAnim();
        }
        #endregion

        #region SCOKET EVENT
        /// <summary>
        /// Chips come from the push and diamonds from cached user info. Example: a push with 1200
        /// coins while 40 diamonds are cached shows 40 diamonds and 1200 chips.
        /// </summary>
        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                UnityEngine.Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            SelfCoinChange userInfo = evt.data as SelfCoinChange;
            m_view.RefreshMoneyText(UserInfoManager.Instance()._selfBaseInfo._diamondsCount, userInfo._coinsCount);
        }

        /// <summary>
        /// Mirror of the coin handler: diamonds from the push, chips from cached user info.
        /// </summary>
        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                UnityEngine.Debug.LogError("ShopMediator | OnApiCoinsChange | evt == null || evt.data == null");
                return;
            }
            SelfDiamondChange userInfo = evt.data as SelfDiamondChange;
            m_view.RefreshMoneyText(userInfo._diamondsCount, UserInfoManager.Instance()._selfBaseInfo._chipsCount);
        }
        #endregion

        /// <summary>
        /// Replaces RoleManager's new-role, new-avatar and can-upgrade id lists from the push, then
        /// redraws every red-dot indicator. A payload of another type is ignored.
        /// </summary>
        private void OnApiRoleSysHaveNews(IEvent evt)
        {
            HaveNewMsgApi roleMsg = evt.data as HaveNewMsgApi;
            if (roleMsg != null)
            {
                RoleManager.GetInstance().SetNewRoleIDList(roleMsg.v_ListNewRoleID);
                RoleManager.GetInstance().SetNewAvatarIDList(roleMsg.v_ListAvatarID);
                RoleManager.GetInstance().SetCanUpgradeRoleIDList(roleMsg.v_ListUpgradeRoleID);
                m_view.RefreshGroupItemNewStatus();
                m_view.RefreshSkinRedPoint();
                m_view.RefreshExhibitionRedPoint();
            }
        }
        /// <summary>
        /// Performs the same three redraws as the push handler but leaves RoleManager's lists
        /// unchanged.
        /// </summary>
        private void OnRefreshSystemRedDot()
        {
            m_view.RefreshGroupItemNewStatus();
            m_view.RefreshSkinRedPoint();
            m_view.RefreshExhibitionRedPoint();
        }
        #region Refresh Skin
        /// <summary>
        /// 选中上个界面刷新皮肤
        /// </summary>
        /// <param name="evt"></param>
        private void OnSelectRefreshRoleSkin(IEvent evt)
        
        {
            if (evt == null || evt.data == null) {
                return;
            }
            string roleID = evt.data.ToString();
            if (string.IsNullOrEmpty(roleID)){
                return;
            }
            // Holds at most the one role id, and only if RoleManager marks it as having a new
            // avatar. When the list is empty nothing is dispatched.
            List<string> needRequstList = new List<string>();
            if (RoleManager.GetInstance().IsContainsNewAvatarID(roleID))
            {
                needRequstList.Add(roleID);
            }
            if (needRequstList.Count > 0){
                RequestCheckRoleNewsMsgInfo param = new RequestCheckRoleNewsMsgInfo();

                param.NewSkinID = needRequstList;
                dispatcher.Dispatch("AppRequestCheckRoleMsg", param);
            }
        }

        /// <summary>
        /// Payload is the role id. A cached skin config is shown immediately; the server is asked
        /// only on a cache miss.
        /// </summary>
        private void OnRequestGetSkin(IEvent evt)
        {
            string role_id = evt.data.ToString();
            if (string.IsNullOrEmpty(role_id))
            {
                Debug.LogError("RoleSystemMediator.OnRequestGetSkin,role_id is null!");
                return;
            }
            RoleSkinCfgApi localSkinCfg = RoleManager.GetInstance().GetRoleSkinCfg(role_id);
            if (localSkinCfg != null)
            {
                m_view.RefreshSkinView(role_id, localSkinCfg);
                return;
            }
            GetRoleSkinCfgApiParam getRoleSkinCfgApiParam = new GetRoleSkinCfgApiParam();
            getRoleSkinCfgApiParam.role_id = role_id;
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("get_skin")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiResponse(new RoleSkinCfgApi())
            .ApiParameter(getRoleSkinCfgApiParam)
             .CallTimeout(5)
            .RetryTimes(3)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                m_view.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    RoleSkinCfgApi localResponse = apiResponse._apiResponse as RoleSkinCfgApi;
                    if (localResponse == null)
                    {
                        Debug.LogError("OnRequestGetSkin,resp is null");
                        return;
                    }
                    // The response is tagged with the requested role id, cached and then drawn.
                    // Later RequestGetSkin events for this role skip the network.
                    localResponse.role_id = role_id;
                    RoleManager.GetInstance().SetRoleSkinCfg(role_id, localResponse);
                    m_view.RefreshSkinView(role_id, localResponse);
                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestGetSkin | request failed ! Code:", apiResponse.ApiResultCode() }));
                }
            });
        }
        #endregion Refresh Skin

        #region Level And Exp
        /// <summary>
        /// The payload is ignored; the request always targets the selected group. The response goes
        /// to OnClickQuickAddMatResp.
        /// </summary>
        private void OnRequestQuickAddMat(IEvent evt)
        {

            QuickAddMatApiParam quickAddMatApiParam = new QuickAddMatApiParam();


            quickAddMatApiParam.group_id = RoleManager.GetInstance().SelectedGroupID;

            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("quick_add_material")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiResponse(new GetQuickAddMatApi())
            .ApiParameter(quickAddMatApiParam)
             .CallTimeout(5)
            .RetryTimes(3)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                OnClickQuickAddMatResp(apiRequest, apiResponse);
            });

        }

        /// <summary>
        /// On success the result is cached in RoleManager before it is drawn. OnRefreshAfterAddMat
        /// can redraw it later until an upgrade, a group switch or OnClose clears it.
        /// </summary>
        private void OnClickQuickAddMatResp(IWWWPackage apiRequest, IWWWPackage apiResponse)
        {
            m_view.HideDataLoading();
            if (!apiResponse.ApiCallSuccess())
            {
                NetFailedHandle(apiRequest, () =>
                {
                    m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                });
                return;
            }
            if (apiResponse.ApiResultSuccess())
            {
                GetQuickAddMatApi localResponse = apiResponse._apiResponse as GetQuickAddMatApi;
                if (localResponse == null)
                {
                    Debug.LogError("OnRequestQuickAddMat,resp is null");
                    return;
                }
                RoleManager.GetInstance().SetLastQuickAddMatData(localResponse);
                m_view.RefreshAfterOperateAddMat(localResponse);
            }
            else
            {
                Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestQuickAddMat | request failed ! Code:", apiResponse.ApiResultCode() }));
            }
        }

        /// <summary>
        /// The payload must be a boxed int skill index. It is sent as a string, and after success
        /// the local config is updated with the int.
        /// </summary>
        private void OnRequestSwitchSkill(IEvent evt)
        {
            SwitchSkillApiParam switchSkillApiParam = new SwitchSkillApiParam();
            int skillIndex = (int)evt.data;
            switchSkillApiParam.skill_index = skillIndex.ToString();
            // group_id is captured at send time, so UpdateCfgAfterSwitchSkill changes the group
            // that was requested.
            switchSkillApiParam.group_id = RoleManager.GetInstance().SelectedGroupID;
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("switch_skill")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiParameter(switchSkillApiParam)
             .CallTimeout(5)
            .RetryTimes(3)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                m_view.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    RoleManager.GetInstance().UpdateCfgAfterSwitchSkill(switchSkillApiParam.group_id, skillIndex);
                    TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("SwitchSkillSuccessTip");
                    dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestSwitchSkill | request failed ! Code:", apiResponse.ApiResultCode() }));

                }
            });
        }

        /// <summary>
        /// Payload is the role id, used only for the detail redraw. This request has a 20-second
        /// timeout and no RetryTimes, unlike the 5-second, 3-retry requests above. Operate buttons
        /// stay disabled until the response.
        /// </summary>
        private void OnRequestUpgradeRoleStar(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            m_view.EnableOperateBtn(false);
            string roleId = evt.data.ToString();
            UpgradeRoleStarApiParam upgradeRoleStarApiParam = new UpgradeRoleStarApiParam();
            upgradeRoleStarApiParam.group_id = RoleManager.GetInstance().SelectedGroupID;
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("upgrade_role_star")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiResponse(new UpgradeRoleStarApi())
            .ApiParameter(upgradeRoleStarApiParam)
             .CallTimeout(20)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                m_view.EnableOperateBtn(true);
                m_view.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    UpgradeRoleStarApi localResponse = apiResponse._apiResponse as UpgradeRoleStarApi;
                    if (localResponse == null)
                    {
                        Debug.LogError("OnRequestUpgradeRoleLevel,resp is null");
                        return;
                    }
                    // The level table for this group is cleared before RequestGetRoleLevelList is
                    // dispatched. That handler returns early whenever it finds a non-empty cached
                    // table.
                    RoleManager.GetInstance().SetRoleLevelCfg(upgradeRoleStarApiParam.group_id, null);
                    RoleManager.GetInstance().SetLastQuickAddMatData(null);
                    //重新请求下一级可以增加的材料列表
                    dispatcher.Dispatch("RequestGetRoleLevelList", upgradeRoleStarApiParam.group_id);
                    localResponse.group_id = upgradeRoleStarApiParam.group_id;
                    // The star response is tagged with the group id and merged into the cached
                    // group before the detail view reads that group back.
                    RoleManager.GetInstance().SetOneRoleGroupInfoAfterChangeStar(localResponse);
                    m_view.RefreshDetailViewAfterGroupChange(roleId, RoleManager.GetInstance().GetOneRoleGroupInfo(RoleManager.GetInstance().SelectedGroupID));

                    TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("UpgradeStarSuccessTip");
                    dispatcher.Dispatch("ShowCommonTip", tipParamConfig);

                    // Dispatched last, after the data and view are updated, so
                    // OnUpgradeStartSuccess plays its animation over the refreshed detail view.
                    dispatcher.Dispatch("UpgradeStartSuccess", upgradeRoleStarApiParam.group_id);
                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestUpgradeRoleStar | request failed ! Code:", apiResponse.ApiResultCode() }));
                    // Every failing code is logged. Only code 1544 also shows the
                    // AtRoomCanNotUseChip tip.
                    if (apiResponse.ApiResultCode().Equals("1544"))
                    {
                        TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("AtRoomCanNotUseChip");
                        dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                    }

                }
            });
        }

        /// <summary>
        /// Payload must be object[] {roleId, List&lt;MatInfoApi&gt;} with exactly two entries.
        /// mat_list is read with "as", so a differently typed second entry is sent as null.
        /// </summary>
        private void OnRequestUpgradeRoleLevel(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            m_view.EnableOperateBtn(false);
            object[] localData = evt.data as object[];
            if (localData.Length != 2)
            {
                return;
            }
            string roleId = localData[0].ToString();
            UpgradeRoleLevelApiParam upgradeRoleLevelApiParam = new UpgradeRoleLevelApiParam();
            upgradeRoleLevelApiParam.group_id = RoleManager.GetInstance().SelectedGroupID;
            upgradeRoleLevelApiParam.mat_list = localData[1] as List<MatInfoApi>;
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("upgrade_role_level")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiResponse(new UpgradeRoleLevelApi())
            .ApiParameter(upgradeRoleLevelApiParam)
             .CallTimeout(20)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                m_view.EnableOperateBtn(true);
                m_view.HideDataLoading();
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, () =>
                    {
                        m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    UpgradeRoleLevelApi localResponse = apiResponse._apiResponse as UpgradeRoleLevelApi;
                    if (localResponse == null)
                    {
                        Debug.LogError("OnRequestUpgradeRoleLevel,resp is null");
                        return;
                    }
                    RoleManager.GetInstance().SetLastQuickAddMatData(null);
                    localResponse.group_id = upgradeRoleLevelApiParam.group_id;
                    RoleManager.GetInstance().SetOneRoleGroupInfoAfterChangeLevel(localResponse);
                    // Cached data is always updated, but the detail view is redrawn only if the
                    // upgraded group is still selected when the response arrives.
                    if (upgradeRoleLevelApiParam.group_id == RoleManager.GetInstance().SelectedGroupID)
                    {
                        m_view.RefreshDetailViewAfterGroupChange(roleId, RoleManager.GetInstance().GetOneRoleGroupInfo(upgradeRoleLevelApiParam.group_id));
                    }

                    TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("UpgradeLevelSuccessTip");
                    dispatcher.Dispatch("ShowCommonTip", tipParamConfig);

                    dispatcher.Dispatch("UpgradeLevelSuccess", upgradeRoleLevelApiParam.group_id);
                }
                else
                {
                    Debug.LogError(StringBuilderHelper.GetPathString(new string[] { "OnRequestUpgradeRoleLevel | request failed ! Code:", apiResponse.ApiResultCode() }));
                    if (apiResponse.ApiResultCode().Equals("1544"))
                    {
                        TipParamConfig tipParamConfig = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                        tipParamConfig.Content = LocalizationManager.Instance().GetLocalizationText("AtRoomCanNotUseChip");
                        dispatcher.Dispatch("ShowCommonTip", tipParamConfig);
                    }


                }
            });
        }
        /// <summary>
        /// Redraws from the cached last quick-add result and does nothing after it has been
        /// cleared.
        /// </summary>
        private void OnRefreshAfterAddMat(IEvent evt)
        {
            GetQuickAddMatApi localResponse = RoleManager.GetInstance().GetLastQuickAddMatData();
            if (localResponse != null)
            {
                m_view.RefreshAfterOperateAddMat(localResponse);
            }
        }

        /// <summary>
        /// The payload group id is used for the request and for storing the result. A non-empty
        /// cached table for the selected group skips the request entirely.
        /// </summary>
        private void OnRequestGetRoleLevelList(IEvent evt)
        {
            if (evt == null || evt.data == null)
            {
                return;
            }
            string currentGetGroupId = RoleManager.GetInstance().SelectedGroupID;
            List<RoleLevelCfgApi> localNextLevelCfg = RoleManager.GetInstance().GetRoleLevelCfg(currentGetGroupId);
            if (localNextLevelCfg != null && localNextLevelCfg.Count > 0)
            {
                return;
            }
            GetRoleLevelTableApiParam getRoleLevelTableApiParam = new GetRoleLevelTableApiParam();
            getRoleLevelTableApiParam.group_id = evt.data as string;
            IWWWPackage apiRequest = ApiPackage.Builder()
              .Url(WWWManager.Instance().GetApiHost())
            .ApiModule("bag.direct").ApiRoute("bag")
            .ApiName("get_level_list")
            .ApiToken(AccountManager.Instance().GetUserToken())
            .ApiResponse(new GetRoleLevelTableApi())
            .ApiParameter(getRoleLevelTableApiParam)
             .CallTimeout(5)
            .RetryTimes(3)
            .Build();
            WWWApiCall(apiRequest, (apiResponse) =>
            {
                // A transport failure returns silently here: no NetFailedHandle, no overlay, no
                // log.
                if (!apiResponse.ApiCallSuccess())
                {
                    return;
                }
                if (apiResponse.ApiResultSuccess())
                {
                    GetRoleLevelTableApi localResponse = apiResponse._apiResponse as GetRoleLevelTableApi;
                    if (localResponse == null)
                    {
                        Debug.LogError("OnRequestGetRoleLevelList,resp is null");
                        return;
                    }

                    // The table is stored under the group id from the payload; then the experience
                    // info is redrawn if the view is still set.
                    RoleManager.GetInstance().SetRoleLevelCfg(getRoleLevelTableApiParam.group_id, localResponse._listRoleLevelCfg);
                    if (m_view != null)
                    {
                        m_view.RefreshDetailViewExpInfo();

                    }
                }
                else
                {
                    Debug.LogErrorFormat("OnRequestGetRoleLevelList | request get_level_list ! Code:{0}", apiResponse.ApiResultCode());
                }
            });
        }
        #endregion
    }
    #endregion
}
