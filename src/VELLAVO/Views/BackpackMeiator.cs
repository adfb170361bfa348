/*
 * Mediates the backpack screen: it wires view and socket events, loads the prop list from the bag
 * API, and sends use requests for role cards, experience cards and chip boxes. After each request
 * it updates the shared TFPropModel and TFRoleModel singletons and the view. The prop list is
 * drawn only once both the load response and the enter animation have arrived, in either order,
 * which is tracked through _propsLoadDataStuta and _bIsEnterAniFinished. Separate status fields
 * track role-card and prop-card requests and a pending role switch. OnClose hands the role change
 * to the hall and resets these fields, and OnRemove clears both models.
 */
using UnityEngine;
using System;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using System.Collections.Generic;
using VELLAVO.ApiModel;
using VELLAVO.Utils;
using VELLAVO.Manager;
using VELLAVO.CtrlEvent;

namespace VELLAVO.Views
{
    /*道具*/   
    public class BackpackMeiator : NetworkMediator
    {
        /// <summary>
        /// Request lifecycle shared by the prop list load and the two experience-card flows.
        /// </summary>
        private enum LoadDataStuta
        {
            None,
            Loading,
            Finished,
        }

        [Inject]
        public BackpackView _backpackView { get; set; }
        /// <summary>
        /// Both card statuses start as Finished and return to Finished in OnClose. For the role
        /// card, this makes the first NormalProp tab switch after opening refetch the prop list.
        /// </summary>
        private LoadDataStuta _roleExperienceCardStuta = LoadDataStuta.Finished;  // 角色体验卡使用请求状态
        private LoadDataStuta _propExperienceCardStuta = LoadDataStuta.Finished;  // 道具经验卡使用请求状态

        private List<TFBackpackRoleData> _listRoleInfo;
        /// <summary>
        /// The prop that was selected before the last list reload. RefreshPropListView uses it to
        /// reselect the same prop by PropID.
        /// </summary>
        private TFPropData  _lastSelectedPropData;
        private bool _bIsEnterAniFinished = false;

        /// <summary>
        /// None → Loading in RequestPropInfos, Loading → Finished when a valid response arrives,
        /// and Finished → None once the list has been drawn.
        /// </summary>
        private LoadDataStuta _propsLoadDataStuta = LoadDataStuta.None;			// 道具请求状态
        /// <summary>
        /// True while a role switch has been sent but not confirmed. On close it makes the mediator
        /// dispatch EventRequestUsingRole.
        /// </summary>
        private bool _bIsRequestUsingRole = false;
        
        public override void OnRegister()
        {
            base.OnRegister();
            // The view is initialised before the chip and diamond counts are written into it.
            _backpackView.Init();

            //刷新
            _backpackView.RefreshChipNum(UserInfoManager.Instance()._selfBaseInfo._chipsCount);
            _backpackView.RefreshDiamondNum(UserInfoManager.Instance()._selfBaseInfo._diamondsCount);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            // The models are singletons, so clearing them here keeps data from a previous opening
            // from leaking into the next one.
            TFRoleModel.Instance.Clear();
            TFPropModel.Instance.Clear();
        }
        
        protected override void UpdateListener(bool toAdd)
        {
            // One method both adds and removes every listener, driven by toAdd, so registration
            // and removal stay symmetric.
            base.UpdateListener(toAdd);
            dispatcher.UpdateListener(toAdd, "EventClose", OnClose);
            SocketManger.Instance().UpdateListener(toAdd, "coins_change", OnApiCoinsChange);
            SocketManger.Instance().UpdateListener(toAdd, "diamonds_change", OnApiDiamondsChange);
            dispatcher.UpdateListener(toAdd, "BackpackFadeIn", OnFadeIn);
            dispatcher.UpdateListener(toAdd, "EventEnterAniFinished", OnEnterAniFinished);
            dispatcher.UpdateListener(toAdd, "EventTabChange", OnTabChange);
            dispatcher.UpdateListener(toAdd, "EventPropItemSelected", OnPropItemSelected);
            dispatcher.UpdateListener(toAdd, "EventUseProp", OnUseProp);
        }

        /// <summary>
        /// 淡入时开始请求数据
        /// </summary>
        private void OnFadeIn()
        {
            // A load already in flight is not duplicated. Otherwise the prop-card status is reset
            // first, so a card request left in Loading does not carry over.
            if (_propsLoadDataStuta != LoadDataStuta.Loading) 
            {
                _propExperienceCardStuta = LoadDataStuta.Finished;
                RequestPropInfos();
            }
        }

        /// <summary>
        /// 入场动画完成后刷新视图
        /// </summary>
        private void OnEnterAniFinished() 
        {
            // If the data is still loading, OnRepPropInfoList sees this flag and draws the list
            // itself.
            _bIsEnterAniFinished = true;

            // Finished means the data arrived before the animation ended. Drawing here then resets
            // the state to None.
            if (_propsLoadDataStuta == LoadDataStuta.Finished) 
            {
                RefreshPropListView();
            }
        }

        private void OnClose()
		{
            // The currently used role is passed to the hall on close, whichever flow set it.
            TFBackpackRoleData roleInfo = TFRoleModel.Instance.GetUsingRoleInfo();
            if (roleInfo != null)
            {
                dispatcher.Dispatch("HallChangeRole", roleInfo);
            }

            // A role switch sent through _requestUseRole that never succeeded still leaves this
            // flag set.
            if (_bIsRequestUsingRole)
            {
                dispatcher.Dispatch("EventRequestUsingRole");
            }

            // Resets everything so that the next fade-in starts a clean load-and-animate cycle.
            _propsLoadDataStuta = LoadDataStuta.None;
            _bIsEnterAniFinished = false;
            _bIsRequestUsingRole = false;

            _roleExperienceCardStuta = LoadDataStuta.Finished;
            _propExperienceCardStuta = LoadDataStuta.Finished;
        }

        private void OnApiCoinsChange(IEvent evt)
        {
            if (evt.data == null)
            {
                UnityEngine.Debug.LogError("BackpackMediator | OnApiCoinsChange | evt.data = null");
                return;
            }

            // The as-cast turns a payload of any other type into null, and that is ignored
            // silently.
            var coinUpdInfo = evt.data as SelfCoinChange;
            if (coinUpdInfo != null)
            {
                _backpackView.RefreshChipNum(coinUpdInfo._coinsCount);
            }
        }

        private void OnApiDiamondsChange(IEvent evt)
        {
            if (evt.data == null)
            {
                UnityEngine.Debug.LogError("BackpackMediator | OnApiDiamondsChange | evt.data = null");
                return;
            }
            SelfDiamondChange diamondsInfo = evt.data as SelfDiamondChange;
            if (diamondsInfo != null)
            {
                _backpackView.RefreshDiamondNum(diamondsInfo._diamondsCount);
            }
        }

        /// <summary>
        /// 是否请求了使用体验卡
        /// </summary>
        /// <returns></returns>
        private bool IsReqUsedExperienceCard()
        {
            // 有体验卡使用请求时，不允许穿戴道具
            return (_propExperienceCardStuta == LoadDataStuta.Finished || _roleExperienceCardStuta == LoadDataStuta.Finished) && !_bIsRequestUsingRole;
        }

        /// <summary>
        /// 选项卡发生变化
        /// </summary>
        private void OnTabChange(IEvent evt) 
        {
            Debug.Log("OnTabChange ");
            if (evt.data == null)
            {
                UnityEngine.Debug.LogError("OnTabChange | evt.data = null");
                return;
            }
             var tabType = evt.data;
             // The payload must be a boxed int, which is then cast to PropTabType. Any other type
             // is ignored.
             if (!(tabType is int))
             {
                 return;
             }
             TFPropData.PropTabType newTab = (TFPropData.PropTabType)(int)tabType;
             // The selected tab is stored in the model before any redraw, so the view reads the
             // new tab.
             TFPropModel.Instance._curSelectedIndex = newTab;
             switch (newTab)
             {
                 case TFPropData.PropTabType.NormalProp:     // 普通道具
                     Debug.Log("OnTabChange NormalType");
                     _backpackView.ShowPropView(true);
                     // 道具数据正在加载中，请求回来后会更新界面，此处不作其他处理
                     if (_propsLoadDataStuta == LoadDataStuta.Loading) 
                     {
                         break;
                     }
                     // 角色使用体验卡成功
                     if (_roleExperienceCardStuta == LoadDataStuta.Finished)
                     {
                         // Setting None means that later NormalProp switches only redraw, until
                         // another role-card use succeeds and sets Finished again.
                         _roleExperienceCardStuta = LoadDataStuta.None;
                         RequestPropInfos();
                     }
                     else // 刷新列表
                     {
                         RefreshPropListView();
                     }
                     break;
                 case TFPropData.PropTabType.UpgradeProp:    // 升级材料
                     Debug.Log("OnTabChange UpgradeType");
                     // While a load is in flight, the upgrade tab is not shown yet. The load
                     // response draws the list once it arrives.
                     if (_propsLoadDataStuta != LoadDataStuta.Loading)
                     {
                         _backpackView.ShowPropView(true);
                         RefreshPropListView();
                     }
                     break;
                 default:
                     break;
             }
        }

        /// <summary>
        /// 请求道具信息
        /// </summary> 
        private void RequestPropInfos()
		{
            // Set before the call so that OnFadeIn and tab switches see Loading and skip a second
            // request.
            _propsLoadDataStuta = LoadDataStuta.Loading;

            Debug.Log("BackpackMediator|RequestPropInfos");
            // 显示载入动画
            _backpackView.HideDataLoading();
            _backpackView.ShowDataLoading();

            // Buttons stay disabled until OnRepPropInfoList runs.
            _backpackView.SetBtnEnble(false);

			// This read uses a 5-second timeout with 3 retries, while the use requests below use
			// 20 seconds and set no retries.
			IWWWPackage apiRequest = ApiPackage.Builder()
				.Url(WWWManager.Instance().GetApiHost())
				.ApiModule("bag.direct")
				.ApiRoute("bag")
				.ApiName("get_bag_props")
				.ApiToken(AccountManager.Instance().GetUserToken())
				.ApiResponse(new TFPropDataList())
				.CallTimeout(5f)
				.RetryTimes(3)
				.Build();

			WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
			{
                OnRepPropInfoList(apiRequest, apiResponse);
			});
		}

        /// <summary>
        /// 拉取道具列表响应处理
        /// </summary>
        private void OnRepPropInfoList(IWWWPackage apiRequest, IWWWPackage apiResponse) 
        {
            // The loading UI is cleared and buttons re-enabled before the result is checked, so
            // every outcome starts from an unlocked view.
            _backpackView.HidePropLoadDataLoading();
            _backpackView.SetBtnEnble(true);
            if (!apiResponse.ApiCallSuccess())
			{
				Debug.Log("OnRepPropInfoList:: network failed");
				// The callback given to NetFailedHandle shows the loading indicator again and
				// disables the buttons.
				NetFailedHandle(apiRequest, () =>
				{
                    _backpackView.ShowDataLoading();

                    _backpackView.SetBtnEnble(false);
				});
				return;
			}

			// Only result code "0" counts as success. On this return and the other early returns,
			// _propsLoadDataStuta stays Loading, so OnFadeIn and the tab handlers skip new
			// requests until OnClose sets None.
			if (!apiResponse.ApiResultCode().Equals("0"))
			{
				UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString(new string[] {
					"OnRepPropInfoList | request failed ! Code:",
					apiResponse.ApiResultCode()
				}));
				return;
			}
            
			TFPropDataList apiResp = apiResponse._apiResponse as TFPropDataList;
			if (apiResp == null)
			{
				UnityEngine.Debug.LogError("OnRepPropInfoList | parse failed !");
				return;
			}
            List<TFPropData> propDataList = apiResp.PropDataList;

            // The selection is read before SetPropDataList replaces the list, so it still refers
            // to the old entry.
            _lastSelectedPropData = TFPropModel.Instance.GetSelectedPropData();   // 加入使用后需更新选中道具
            TFPropModel.Instance.SetPropDataList(propDataList);

            // If the enter animation has not finished yet, OnEnterAniFinished does the drawing
            // when it sees Finished.
            _propsLoadDataStuta = LoadDataStuta.Finished;
            if (_bIsEnterAniFinished) 
            {
                RefreshPropListView();
            }
		}

        /// <summary>
        /// 刷新道具列表视图
        /// </summary>
        private void RefreshPropListView() 
        {
            // Setting None marks the loaded data as consumed, so OnEnterAniFinished will not
            // redraw it.
            _propsLoadDataStuta = LoadDataStuta.None;
            _backpackView.RefreshPropView();
            // With no previous selection, the first prop (index 0) is selected.
            int selectedPropDataIdx = 0;
            if (_lastSelectedPropData != null) 
            {
                selectedPropDataIdx = TFPropModel.Instance.GetPropIndex(_lastSelectedPropData.PropID);
            }
            TFPropModel.Instance.SetSelectedPropData(selectedPropDataIdx);
            _backpackView.SetSelectPropItem(selectedPropDataIdx);
        }

        /// <summary>
        /// 请求使用角色
        /// </summary>
        private void _requestUseRole(TFBackpackRoleData roleInfo)
        {
            if (roleInfo == null)
            {
                Debug.Log("BackpackMediator|_requestUseRole:: roleInfo is null");
                return;
            }

            // This flag is cleared only on success. A network or result-code failure leaves it
            // set, and OnClose then dispatches EventRequestUsingRole.
            _bIsRequestUsingRole = true;

            // 显示载入动画
            _backpackView.ShowDataLoading();

            TFBaseRoleRequestParameter requestParameter = new TFBaseRoleRequestParameter();
            requestParameter._roleID = roleInfo.RoleID;

            // There is no response type, so only the call status and the result code are checked.
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("use_role")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(requestParameter)
                .CallTimeout(20f)
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                _backpackView.HideDataLoading();
                // A network failure hands off to StartManualConnect instead of retrying here.
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("BackpackMediator_requestUseRole:: network failed");
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString(new string[] {
                        "BackMediatorRequestUseRole | request failed ! Code:",
                        apiResponse.ApiResultCode()
                    }));
                    return;
                }

                // The pending flag is cleared before HallChangeRole is dispatched and the role
                // model is updated.
                _bIsRequestUsingRole = false;

                dispatcher.Dispatch("HallChangeRole", roleInfo);
                _refreshAfterUseRole(roleInfo);
            });
        }

        /// <summary>
        /// 使用体验卡后刷新信息
        /// </summary>
        private void _refreshAfterUseExperienceCard(TFBackpackRoleData roleInfo)
        {
            Debug.Log("BackpackMediator|_refreshAfterUseExperienceCard");
            TFRoleModel.Instance.UseExperienceCard(roleInfo);
        }

        /// <summary>
        /// 使用角色后刷新信息
        /// </summary>
        private void _refreshAfterUseRole(TFBackpackRoleData roleInfo)
        {
            Debug.Log("BackpackMediator|_refreshAfterUseRole");
            // The role becomes both the used role and the selected role in TFRoleModel.
            TFRoleModel.Instance.SetUsingRoleInfo(roleInfo);
            TFRoleModel.Instance.SetSelectRoleData(roleInfo);
        }
        
        /// <summary>
        /// 请求使用角色体验卡
        /// </summary>
        /// <param name="roleInfo">角色信息</param>
        /// <param name="useCount">使用数量</param>
        private void _requestUseRoleExperienceCard(TFBackpackRoleData roleInfo, int useCount = 1, TFPropData propData = null)
        {
            if (roleInfo == null)
            {
                Debug.Log("BackpackMediator|_requestUseRoleExperienceCard:: roleInfo is null");
                return;
            }
            // A null propData marks a role-card use and is tracked in the role status. A non-null
            // propData comes from OnUseProp and is tracked in the prop status.
            if (propData == null)
            {
                _roleExperienceCardStuta = LoadDataStuta.Loading;//角色体验卡请求状态
            }
            else 
            {
                _propExperienceCardStuta = LoadDataStuta.Loading;
            }

            // 显示载入动画
            _backpackView.ShowDataLoading();

            _backpackView.SetBtnEnble(false);

            TFExperienceCardParameter requestParameter = new TFExperienceCardParameter();
            // The card's ExperienceID, not its RoleID, is sent as the role parameter, with the
            // count as a string.
            requestParameter._roleID = roleInfo.ExperienceID;
            requestParameter._userCount = useCount.ToString();

            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("use_query_role_card")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(requestParameter)
                .ApiResponse(new TFRespExperienceCardInfo())
                .CallTimeout(20f) 
                .Build();

            // On a network failure or a non-"0" code, the matching status stays Loading.
            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                _backpackView.HideDataLoading();
                _backpackView.SetBtnEnble(true);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("_requestUseRoleExperienceCard:: network failed");
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString(new string[] {
                        "RequestUseRoleExperienceCard | request failed ! Code:",
                        apiResponse.ApiResultCode()
                    }));
                    return;
                }
                Debug.Log("request success !");
                TFRespExperienceCardInfo apiResp = apiResponse._apiResponse as TFRespExperienceCardInfo;
                if (apiResp == null)
                {
                    UnityEngine.Debug.LogError("RequestUseRole | parse failed !");
                    return;
                }
                
                if (propData == null)
                {
                    // Finished here is what makes the next NormalProp tab switch refetch the prop
                    // list in OnTabChange.
                    _roleExperienceCardStuta = LoadDataStuta.Finished;
                    roleInfo.ExpireTime = apiResp.ExpireTime;   // 角色使用体验卡成功
                }
                else 
                {
                    _propExperienceCardStuta = LoadDataStuta.Finished;
                    // Reduces the used card count in the model and reselects the prop.
                    _refreshAfterUseProp(propData, useCount);   // 道具使用体验卡成功，刷新背包数据
                }

                _refreshAfterUseExperienceCard(roleInfo);

                // 显示角色展示界面
                List<TFBaseRoleInfo> listShowRoles = new List<TFBaseRoleInfo>();
                // The response object itself is shown as the role, after it is given the card's
                // ValidTime.
                apiResp.ValidTime = roleInfo.ValidTime;
                listShowRoles.Add(apiResp);//有体验卡需要存储时间

                int discountPrice = -1;
                // TryParse writes 0 when parsing fails, so an unparsable or "0" DiscountPrice
                // takes the role-show branch. For example, "500" with IsExist true takes the
                // owned-role branch.
                int.TryParse(apiResp.DiscountPrice, out discountPrice);

                //拥有的状态
                if (apiResp.IsExist && discountPrice != 0)
                {
                    string content = "";
                    content = LocalizationManager.Instance().GetLocalizationText("Own_Role");
                    TipParamConfig tipCon = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
                    tipCon.Content = content;
                    tipCon.ShowTime = 2;
                    dispatcher.Dispatch("ShowCommonTip", tipCon);
                    //发出奖励界面
                    CommonRewardInfo reward = new CommonRewardInfo();
                    reward.m_type = "1";
                    reward.m_desc = CommonRewardUtil.SplicingChip(apiResp.DiscountPrice);
                    // 金币数目
                    long rewardCoinCount = -1;
                    // This branch is reached only when the int parse gave a non-zero value, so the
                    // long parse yields the same number of chips.
                    long.TryParse(apiResp.DiscountPrice, out rewardCoinCount);
                    reward.count = rewardCoinCount;
                    //筹码图片
                    reward.m_imgId = FormatUtil.ChipImgId(rewardCoinCount);
                    List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
                    rewardList.Add(reward);

                    CommonRewardWindow gwinfo = new CommonRewardWindow();
                    gwinfo.m_rewardList = rewardList;
                    dispatcher.Dispatch("ShowReceiveRewardView", gwinfo);
                }
                else
                {
                    // The role was not already owned, or its price was 0, so the new role is shown
                    // and switched to.
                    dispatcher.Dispatch("ShowRoleShowView", CommonRoleShowView.WindowInfo()
                        .RoleInfos(listShowRoles)
                        .SetTitleType(RoleShowTitleType.UseRoleTitle)
                        .ShowTwiceBtn(false));

                    // Clears any pending switch flag, so OnClose does not dispatch
                    // EventRequestUsingRole again.
                    _bIsRequestUsingRole = false;
                    dispatcher.Dispatch("HallChangeRole", roleInfo);
                    dispatcher.Dispatch("RefreshRequestGroupInfo");

                    // The response is stored as the user's current role before
                    // RoleExperienceManager is notified.
                    UserInfoManager.Instance()._roleInfo = apiResp;
                    RoleExperienceManager.GetInstance().OnRoleChangeEvent();

                    _refreshAfterUseRole(roleInfo);
                }
            });
        }

        /// <summary>
        /// 选中的道具项发生改变
        /// </summary>
        private void OnPropItemSelected(IEvent evt)
        {
            if (evt.data == null)
            {
                UnityEngine.Debug.LogError("OnPropItemSelected | evt.data = null");
                return;
            }
            var selectedIndex = evt.data;
            // Only a boxed int index is accepted.
            if (!(selectedIndex is int))
            {
                return;
            }
            int idx = (int)selectedIndex;
            // The model is updated first, then the view highlights the same index.
            TFPropModel.Instance.SetSelectedPropData(idx);
            _backpackView.SetSelectPropItem(idx);
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        private void OnUseProp(IEvent evt)
        {
            if (evt.data == null)
            {
                UnityEngine.Debug.LogError("OnUseProp | evt.data = null");
                return;
            }
            // Expects object[] { TFPropData, int count }. Extra elements are ignored.
            object[] arrParam = evt.data as object[];
            if (arrParam == null || arrParam.Length < 2)
            {
                UnityEngine.Debug.LogError("OnUseProp | arrParam is error !");
                return;
            }
            var propData = arrParam[0] as TFPropData;
            if (propData == null)
            {
                UnityEngine.Debug.LogError("OnUseProp | propData = null");
                return;
            }
            // A count that is not an int stays -1 and is rejected by the check below.
            int reduceCount = -1;
            if (arrParam[1] is int) 
            {
                reduceCount = (int)arrParam[1];
            }
            if (reduceCount < 0)
            {
                UnityEngine.Debug.LogError("OnUseProp | reduceCount < 0");
                return;
            }

            // Both card prop types pass a non-null propData, so they use the prop-card status and
            // reduce the prop count on success.
            if (propData.propType == TFPropData.PropType.Experience_Prop)// 道具经验卡
            {
                TFBackpackRoleData role = new TFBackpackRoleData(propData.experienceCardInfo);
                _requestUseRoleExperienceCard(role, reduceCount, propData);
            }
            else if (propData.propType == TFPropData.PropType.New_Role_Card)// 角色体验卡
            {
                TFBackpackRoleData expCard = new TFBackpackRoleData(propData.roleExpCard);
                _requestUseRoleExperienceCard(expCard, reduceCount, propData);
            }
            else if (propData.propType == TFPropData.PropType.Chip_Box_Prop) // 筹码箱
            {
                RequestUseChipBox(propData, reduceCount);
            }
            else if (propData.propType == TFPropData.PropType.Upgrade_Stuff_Prop)    // 角色升级材料
            {
                dispatcher.Dispatch("ShowRoleSystemView");
            }
            else if (propData.propType == TFPropData.PropType.Rise_Start_Prop)//角色转世材料
            {
                // A material with a role group id opens the role system view for that group;
                // without one the view opens with no argument. Prop types not listed here do
                // nothing.
                if (propData.riseStartDebris != null && !string.IsNullOrEmpty(propData.riseStartDebris.role_group_id))
                {
                    dispatcher.Dispatch("ShowRoleSystemView",propData.riseStartDebris.role_group_id);
                }
                else
                {
                    dispatcher.Dispatch("ShowRoleSystemView");
                }
            }
        }

        /// <summary>
        /// 请求使用筹码箱
        /// </summary>
        private void RequestUseChipBox(TFPropData propData, int reduceCount)
        {
            if (propData == null || reduceCount < 0)
            {
                Debug.Log("BackpackMediator|RequestUseChipBox:: propData is null or reduceCount < 0");
                return;
            }
            // 显示载入动画
            _backpackView.ShowDataLoading();

            _backpackView.SetBtnEnble(false);

            TFOpenChipParameter requestParameter = new TFOpenChipParameter();
            requestParameter._propId = propData.PropID;
            // The count is sent as a string, like the experience-card count.
            requestParameter._reduceCount = reduceCount.ToString();

            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("use_chips_box")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiParameter(requestParameter)
                .ApiResponse(new TFRespOpenChipBox())
                .CallTimeout(20f) 
                .Build();

            WWWApiCall(apiRequest, (IWWWPackage apiResponse) =>
            {
                _backpackView.HideDataLoading();
                _backpackView.SetBtnEnble(true);
                if (!apiResponse.ApiCallSuccess())
                {
                    Debug.Log("RequestUseChipBox:: network failed");
                    dispatcher.Dispatch("StartManualConnect");
                    return;
                }

                if (!apiResponse.ApiResultCode().Equals("0"))
                {
                    UnityEngine.Debug.LogError(StringBuilderHelper.GetPathString(new string[] {
                        "RequestUseChipBox | request failed ! Code:",
						apiResponse.ApiResultCode()
                    }));
                    return;
                }

                TFRespOpenChipBox apiResp = apiResponse._apiResponse as TFRespOpenChipBox;
                if (apiResp == null)
                {
                    UnityEngine.Debug.LogError("RequestUseRole | parse failed !");
                    return;
                }

                // The prop count is reduced before the reward window opens, so the backpack
                // already shows the new count.
                _refreshAfterUseProp(propData, reduceCount);

                CommonRewardInfo reward = new CommonRewardInfo();
                reward.m_type = "1";
                // The reward amount and its chip image both come from the server's rewardCount.
                reward.count = apiResp.rewardCount;
                reward.m_imgId = FormatUtil.ChipImgId(apiResp.rewardCount);
                List<CommonRewardInfo> rewardList = new List<CommonRewardInfo>();
                rewardList.Add(reward);

                CommonRewardWindow gwinfo = new CommonRewardWindow();
                gwinfo.m_rewardList = rewardList;
                dispatcher.Dispatch("ShowReceiveRewardView", gwinfo);
            });
        }

        /// <summary>
        /// 使用道具后刷新信息
        /// </summary>
        private void _refreshAfterUseProp(TFPropData propData, int reduceCount)
        {
            // The model is reduced first, then the view is redrawn from it.
            TFPropModel.Instance.ReducePropCount(propData, reduceCount);

            _backpackView.RefreshPropView();

            _backpackView.ShowUsingProp(propData);

            if (propData != null)
            {
                // The prop is looked up again by ID because its index may change after the
                // reduction. If the lookup returns null, the selection is left as it is.
                TFPropData curProp = TFPropModel.Instance.GetPropData(propData.PropID);
                if (curProp != null)
                {
                    TFPropModel.Instance.SetSelectedPropData(curProp.PropIndex);
                    _backpackView.SetSelectPropItem(curProp.PropIndex);
                }
            }
        }
    }
}
