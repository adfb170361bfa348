/*
 * Mediates the material-selection page for raising a role's level. It binds five dispatcher events
 * to handlers, recomputes the preview level whenever a material cell is selected, deselected or
 * stepped, and runs two bag API requests. Each level handler reads the experience already
 * committed in the view and adds the event's delta. It then asks RoleManager for the resulting
 * level and whether the cap is reached, and at the cap it trims the selection near the experience
 * the cap needs. The quick-add result is stored in RoleManager, and the level-info and
 * material-list handlers read it back and reapply it to the page.
 */
using strange.extensions.mediation.impl;
using VELLAVO.ApiModel;
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;
using System.Collections.Generic;

namespace VELLAVO.Views
{
    /// <summary>
    /// 角色选择材料页面
    /// </summary>
    public class RolePropertySelectMatsMediator : NetworkMediator
    {
        /// <summary>
        /// 视图属性
        /// </summary>
        [Inject]
        public RolePropertySelectMatsView m_view { get; set; }

        public override void OnRegister()
        {
            base.OnRegister();
        }

        /// <summary>
        /// 设值事件
        /// </summary>
        /// <param name="toAdd">是否绑定事件</param>
        protected override void UpdateListener(bool toAdd)
        {
            // toAdd is passed unchanged to every call, so binding with true and unbinding with
            // false always cover the same five event names and handlers.
            base.UpdateListener(toAdd);

            // The first two handlers take no payload, the two level-update handlers read an
            // object[] whose layout the item cell builds when it dispatches, and the quick-add
            // handler ignores its event.
            dispatcher.UpdateListener(toAdd, "GetCurRoleLevelInfo", new strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback(OnGetCurRoleLevelInfo));
            dispatcher.UpdateListener(toAdd, "RequestGetMaterialList", new strange.extensions.dispatcher.eventdispatcher.api.EmptyCallback(OnRequestGetMaterialList));
            dispatcher.UpdateListener(toAdd, "UpdateLevelInfoAfterAddMat", new strange.extensions.dispatcher.eventdispatcher.api.EventCallback(_updateLevelInfoAfterAddMat));
            dispatcher.UpdateListener(toAdd, "UpdateLevelInfoAfterChangeOneMat", new strange.extensions.dispatcher.eventdispatcher.api.EventCallback(_updateLevelInfoAfterAddOneMat));
            dispatcher.UpdateListener(toAdd, "PreRequestQuickAddMat", new strange.extensions.dispatcher.eventdispatcher.api.EventCallback(OnPreRequestQuickAddMat));
        }

        /// <summary>
        /// 修改某一个材料数量后更新等级信息
        /// </summary>
        private void _updateLevelInfoAfterAddOneMat(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Payload is { int experience delta, RolePropertySelectMatItemView cell }, sent by a
            // cell's add (+add_exp) or reduce (-add_exp) button after that button has already
            // changed select_mat_num by one.
            if (null == evt || null == evt.data)
            {
                return;
            }

            object[] tmpParam = evt.data as object[];
            int addExp = (int)tmpParam[0];
            RolePropertySelectMatItemView itemView = tmpParam[1] as RolePropertySelectMatItemView;

            // Without the group config there is no current level or experience to project from, so
            // the view is left as it is.
            if (null == m_view.m_oneGroupCfg)
            {
                return;
            }

            // totalAddExp is the experience committed before this click; changeExp is what it
            // would become with the one-unit step.
            int totalAddExp = m_view.GetRealChangeExp();
            int changeExp = totalAddExp + addExp;

            // 当前状态是否已经升到最高的等级
            bool bMax = false;
            // 当前升级到了多少经验后到最大的经验
            int maxLevelNeedExp = int.MaxValue;
            // 用当前等级和改变后的经验来获得目标等级
            int curLevel = RoleManager.GetInstance().GetRoleLevelAfterOperate(RoleManager.GetInstance().SelectedGroupID, m_view.m_oneGroupCfg.cur_level, m_view.m_oneGroupCfg.cur_exp, changeExp, ref bMax, ref maxLevelNeedExp);

            // At the cap the step is either undone or kept whole. Example: maxLevelNeedExp 1000,
            // totalAddExp 900, step +200 gives 1000 - 900 = 100 > 0, so the step is kept and
            // changeExp becomes 1100, one unit past the need. With totalAddExp already 1000 the
            // difference is 0, so the cell's count is stepped back and changeExp stays 1000.
            int setExpToMaxLevelNeedExp = 0;
            if (bMax)
            {
                curLevel = m_view.m_oneGroupCfg.max_level;
                // With no cell in the payload nothing is adjusted, setExpToMaxLevelNeedExp stays 0
                // and the delta is dropped from changeExp.
                if (null != itemView)
                {
                    m_view.ShowMaxLevelTips();
                    if ((maxLevelNeedExp - totalAddExp) <= 0)
                    {
                        itemView.m_oneMatCfg.select_mat_num--;
                        m_view.UpdateCurSelectMatCfgList(true, itemView.m_oneMatCfg);
                    }
                    else
                    {
                        setExpToMaxLevelNeedExp += itemView.m_oneMatCfg.add_exp;
                    }

                    // Redraws the cell with the possibly reverted count; SetSelectState also
                    // writes that count back into m_oneMatCfg.
                    itemView.SetSelectState(true, itemView.m_oneMatCfg.select_mat_num);
                }
                changeExp = totalAddExp + setExpToMaxLevelNeedExp;
            }

            // The accepted total is stored before redrawing so the next click starts from it
            // through GetRealChangeExp.
            m_view.SetRealChangeExp(changeExp);
            m_view.RefreshLevelInfoAfterOperate(curLevel, changeExp, bMax);

            m_view.ShowCurAddMatStateDesc(bMax);
        }

        /// <summary>
        /// 选择或取消选择某一个材料后更新等级信息
        /// </summary>
        private void _updateLevelInfoAfterAddMat(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Payload is { int experience delta, int material level type, bool quick }; a cell
            // sends a positive total on select, a negative amount on deselect, and false for
            // quick.
            if (null == evt || null == evt.data)
            {
                return;
            }

            object[] tmpParam = evt.data as object[];
            int addExp = (int)tmpParam[0];
            int matLevelType = (int)tmpParam[1];
            bool bQuick = (bool)tmpParam[2];

            if (null == m_view.m_oneGroupCfg)
            {
                return;
            }

            int totalAddExp = m_view.GetRealChangeExp();
            int changeExp = totalAddExp + addExp;

            // 当前状态是否已经升到最高的等级
            bool bMax = false;
            // 当前升级到了多少经验后到最大的经验
            int maxLevelNeedExp = int.MaxValue;
            // 用当前等级和改变后的经验来获得目标等级
            int curLevel = RoleManager.GetInstance().GetRoleLevelAfterOperate(RoleManager.GetInstance().SelectedGroupID, m_view.m_oneGroupCfg.cur_level, m_view.m_oneGroupCfg.cur_exp, changeExp, ref bMax, ref maxLevelNeedExp);

            if (bMax)
            {
                curLevel = m_view.m_oneGroupCfg.max_level;
            }

            int setExpToMaxLevelNeedExp = 0;
            if (bMax)
            {
                m_view.ShowMaxLevelTips();
                // At the cap, the materials from the last operation are walked in order and kept
                // only while their running experience fits in remainNeedExp, the room left below
                // the cap before this operation.
                List<RoleGrowthMatCfgApi> listBeyondMax = new List<RoleGrowthMatCfgApi>();
                List<RoleGrowthMatCfgApi> listLastOparate = m_view.GetLastOperateAddMatCfg();
                if (null != listLastOparate)
                {
                    int tmpAddExp = 0;
                    bool bHasPartSetToMax = false;
                    for (int j = 0; j < listLastOparate.Count; j++)
                    {
                        RoleGrowthMatCfgApi itemMatCfg = listLastOparate[j];
                        if (null == itemMatCfg)
                        {
                            continue;
                        }
                        // tmpAddExp is the running sum of each entry's GetAddTotalExp so far in
                        // this walk.
                        tmpAddExp += itemMatCfg.GetAddTotalExp;
                        // 超过目标需要的经验就移除掉
                        int remainNeedExp = maxLevelNeedExp - totalAddExp;
                        // While the running sum fits, the whole prefix up to this entry is
                        // accepted as setExpToMaxLevelNeedExp.
                        if (tmpAddExp <= remainNeedExp)
                        {
                            setExpToMaxLevelNeedExp = tmpAddExp;
                        }
                        else
                        {
                            // Only the first entry that overflows, and only if room was left, is
                            // cut down to a partial count; later overflowing entries, or all of
                            // them when remainNeedExp is 0 or less, are deselected.
                            if (!bHasPartSetToMax && remainNeedExp > 0)
                            {
                                bHasPartSetToMax = true;

                                // 可以到最大的整个材料选项的数量
                                int allMaxNum = itemMatCfg.mat_num - (tmpAddExp - remainNeedExp) / itemMatCfg.add_exp;
                                // allMaxNum drops as many whole units as the overflow covers, by
                                // integer division, so the kept part can pass the cap by less than
                                // one unit. Example: first entry, mat_num 5, add_exp 100,
                                // remainNeedExp 250 gives tmpAddExp 500, overflow 250, 250 / 100 =
                                // 2, so 3 units are kept.
                                itemMatCfg.select_mat_num = allMaxNum;
                                // 更新材料的选择数量
                                m_view.UpdateCurSelectMatCfgList(true, itemMatCfg);

                                // 存在部分材料到最大的经验值，刷新选择显示状态
                                List<RolePropertySelectMatItemView> bItemPartSetToMaxList = new List<RolePropertySelectMatItemView>();
                                // Writes allMaxNum into every cell with the same mat_id and
                                // same_mat_type, including cells already selected, then redraws
                                // those cells.
                                m_view.SelectMatItemByMatId(itemMatCfg.mat_id, itemMatCfg.same_mat_type, allMaxNum, bItemPartSetToMaxList, true);
                                foreach (RolePropertySelectMatItemView item in bItemPartSetToMaxList)
                                {
                                    item.SetSelectState(true, allMaxNum);
                                }

                                // Adds the trimmed entry's experience on top of the prefix
                                // accepted in earlier iterations.
                                setExpToMaxLevelNeedExp += itemMatCfg.GetRealAddExp;
                            }
                            else
                            {
                                // 更新材料的选择数量
                                m_view.UpdateCurSelectMatCfgList(false, itemMatCfg);
                                
                                // Entries collected here are removed from the last-operation list
                                // only after the loop, once the walk over listLastOparate has
                                // finished.
                                listBeyondMax.Add(itemMatCfg);

                                // 超过最大的，设置已选为0
                                List<RolePropertySelectMatItemView> bItemOverMaxList = new List<RolePropertySelectMatItemView>();
                                // Sets the count of every matching cell to 0 and draws it
                                // unselected.
                                m_view.SelectMatItemByMatId(itemMatCfg.mat_id, itemMatCfg.same_mat_type, 0, bItemOverMaxList, true);
                                foreach (RolePropertySelectMatItemView item in bItemOverMaxList)
                                {
                                    item.SetSelectState(false, 0);
                                }
                            }
                        }
                    }

                    // 超过的要移除掉
                    foreach (RoleGrowthMatCfgApi itemOver in listBeyondMax)
                    {
                        m_view.SetLastOperateAddMatCfg(false, itemOver);
                    }
                }
                // Without a last-operation list setExpToMaxLevelNeedExp stays 0, so the committed
                // total is left unchanged.
                changeExp = totalAddExp + setExpToMaxLevelNeedExp;
                m_view.SetRealChangeExp(changeExp);
            }
            else
            {
                m_view.SetRealChangeExp(changeExp);
            }
            
            m_view.RefreshLevelInfoAfterOperate(curLevel, changeExp, bMax);

            m_view.ShowCurAddMatStateDesc(bMax);

            // 如果找不到可以再添加的数据
            if (bMax && 0 == setExpToMaxLevelNeedExp)
            {
                // Nothing could be added at the cap: a quick selection hides that level type's
                // quick-select state, and a manual one leaves it as it is.
                if (bQuick)
                {
                    m_view.ShowQuickSelectSingleLevelState(false, matLevelType);
                    
                }
            }
            else
            {
                // Reached below the cap, or at the cap when part of the selection was accepted.
                m_view.RefreshQuickSelectSingleBtnState(matLevelType, bQuick);
            }
        }

        /// <summary>
        /// 获取当前角色的等级信息
        /// </summary>
        private void OnGetCurRoleLevelInfo()
        {
            // Draws the selected group's stored level info, then overlays any quick-add result
            // kept by OnClickQuickAddMatResp, so an earlier quick selection shows again.
            GetOneRoleGroupCfgApi tmpGroupCfg = RoleManager.GetInstance().GetOneRoleGroupInfo(RoleManager.GetInstance().SelectedGroupID);
            m_view.RefreshLevelInfo(tmpGroupCfg);

            GetQuickAddMatApi lastQuickAddMat = RoleManager.GetInstance().GetLastQuickAddMatData();
            if (null != lastQuickAddMat)
            {
                m_view.RefreshLevelInfoAfterQuickAddMat(lastQuickAddMat);
            }
        }

        /// <summary>
        /// 获取可选择的材料
        /// </summary>
        private void OnRequestGetMaterialList()
        {
            // The loading indicator is shown before the request and hidden first thing in the
            // callback, whichever way the call ends.
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);

            // 发送请求获取材料
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("get_material_list")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new GetRoleGrowthMatCfgApi())
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse)
            {
                m_view.HideDataLoading(false);

                // A transport failure goes to NetFailedHandle; the delegate it receives shows the
                // loading indicator again.
                if (!apiResponse.ApiCallSuccess())
                {
                    NetFailedHandle(apiRequest, delegate
                    {
                        m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                    });
                    return;
                }

                // ApiResultSuccess checks the server's result code, which is separate from the
                // transport check above; a failure code is only logged.
                if (apiResponse.ApiResultSuccess())
                {
                    GetRoleGrowthMatCfgApi tmpResult = apiResponse._apiResponse as GetRoleGrowthMatCfgApi;
                    if (null == tmpResult)
                    {
                        Debug.LogError("OnRequestGetMaterialList,resp is null");
                        return;
                    }

                    // The last stored quick-add result is applied after SetAllData, so it is drawn
                    // on top of the newly loaded list.
                    m_view.EnableQuickSelectMatBtn(tmpResult._listMatCfg);

                    m_view.SetAllData(tmpResult._listMatCfg);

                    GetQuickAddMatApi lastQuickAddMat = RoleManager.GetInstance().GetLastQuickAddMatData();
                    if (null != lastQuickAddMat)
                    {
                        m_view.RefreshItemInfoAfterQuickAddMat(lastQuickAddMat);
                    }
                }
                else
                {
                    Debug.LogErrorFormat("OnRequestGetMaterialList | request get_material_list ! Code:{0}", apiResponse.ApiResultCode());
                }
            });
        }

        /// <summary>
        /// 请求一键选择
        /// </summary>
        private void OnPreRequestQuickAddMat(strange.extensions.dispatcher.eventdispatcher.api.IEvent evt)
        {
            // Only the selected group id is sent, and the materials come back in the response; the
            // event payload is not read.
            QuickAddMatApiParam tmpParam = new QuickAddMatApiParam();
            tmpParam.group_id = RoleManager.GetInstance().SelectedGroupID;
            m_view.ShowDataLoading(false, Vector3.zero, 0.5f);

            // 发送请求一键选择材料
            IWWWPackage apiRequest = ApiPackage.Builder()
                .Url(WWWManager.Instance().GetApiHost())
                .ApiModule("bag.direct")
                .ApiRoute("bag")
                .ApiName("quick_add_material")
                .ApiToken(AccountManager.Instance().GetUserToken())
                .ApiResponse(new GetQuickAddMatApi())
                .ApiParameter(tmpParam)
                .CallTimeout(5f)
                .RetryTimes(3)
                .Build();
            WWWApiCall(apiRequest, delegate (IWWWPackage apiResponse)
            {
                OnClickQuickAddMatResp(apiRequest, apiResponse);
            });
        }

        /// <summary>
        /// 点击快速选择的响应
        /// </summary>
        private void OnClickQuickAddMatResp(IWWWPackage apiRequest, IWWWPackage apiResponse)
        {
            // Same response handling as the material list: hide loading, send transport failures
            // to NetFailedHandle, and log failure codes.
            m_view.HideDataLoading(false);

            if (!apiResponse.ApiCallSuccess())
            {
                NetFailedHandle(apiRequest, delegate
                {
                    m_view.ShowDataLoading(false, Vector3.zero, 0.5f);
                });
                return;
            }

            if (apiResponse.ApiResultSuccess())
            {
                GetQuickAddMatApi tmpResult = apiResponse._apiResponse as GetQuickAddMatApi;
                if (null == tmpResult)
                {
                    Debug.LogError("OnPreRequestQuickAddMat,resp is null");
                    return;
                }

                // The result is only stored here, not drawn; OnGetCurRoleLevelInfo and
                // OnRequestGetMaterialList read it back through GetLastQuickAddMatData.
                RoleManager.GetInstance().SetLastQuickAddMatData(tmpResult);
            }
            else
            {
                Debug.LogError("OnPreRequestQuickAddMat | request failed ! Code:" + apiResponse.ApiResultCode());
            }
        }
    }
}
