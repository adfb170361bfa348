/*
 * Drives a role showcase screen made of a scroll list of role groups and two display slots, front
 * and back, each of which shows one role model. Init finds the scroll view and the scene's model
 * root, adds a RoleExhibitionPlugin to each slot and rescales the plugins' stored model positions.
 * It must run before the refresh methods, several of which use the scroll view or the plugins
 * directly. RefreshGroupRoleModel sorts a group's roles by using state and fills the slots, and
 * RoleManager's singleton holds the selected group and the shown role and skin IDs.
 * SwitchFrontBackPos flips which slot is selected, and skin, upgrade and red-point calls go to the
 * selected slot.
 */
using System;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using VELLAVO.ApiModel;
using VELLAVO.Common;
using DG.Tweening;

namespace VELLAVO.Views
{
    public class RoleExhibitionView : UIView
    {
        /// <summary>
        /// Reference world position passed to AdaptRatio with each plugin's selected and only-one
        /// model positions in Init.
        /// </summary>
        private Vector3 C_POS_IMG_WORLD_SELECTED = new Vector3(-16.0f, 0.0f, 30F);
        
        /// <summary>
        /// Reference world position passed to AdaptRatio with each plugin's unselected model
        /// position in Init.
        /// </summary>
        private Vector3 C_POS_IMG_WORLD_UNSELECT = new Vector3(-0.7f, 3.1f, 30F);

        #region 路径
        /// <summary>
        /// Looked up relative to this view's transform, so it depends on the prefab's child
        /// hierarchy.
        /// </summary>
        private const string C_PATH_GROUP_SCV = "Role_List/List_Infomation";
        
        /// <summary>
        /// Each slot path gets a RoleExhibitionPlugin added to it in Init; if a path is missing, an
        /// error is logged and that slot stays null.
        /// </summary>
        private const string C_PATH_UIFRONT_ROLE = "Role_Modle_Info/Role_Front";
        private const string C_PATH_UIBACK_ROLE = "Role_Modle_Info/Role_After";

        /// <summary>
        /// Resolved with GameObject.Find from the scene root rather than from this view. Unity's
        /// Find only returns active objects, so if the root is inactive when Init runs, the field
        /// stays null and Show does nothing.
        /// </summary>
        private const string C_PATH_MODEL_ROOT = "Root/MainView/ModelRoot/RootRoleSystem";
        #endregion

        private const int C_ROLE_NUM = 2;

        /// <summary>
        /// One comparer instance is reused for every sort in RefreshGroupRoleModel.
        /// </summary>
        private CompareRoleIndex m_CompareRoleIndex = new CompareRoleIndex();

        private List<RoleGroupItem> m_ListGroupItems;
        
        /// <summary>
        /// Initialised with Init(true); RefreshGroupRoleModel starts it as the selected slot.
        /// </summary>
        private RoleExhibitionPlugin m_PluginFrontRole;
        /// <summary>
        /// Initialised with Init(false); RefreshGroupRoleModel starts it unselected.
        /// </summary>
        private RoleExhibitionPlugin m_PluginBackRole;
        
        private ScrollView m_ScvGroup;

        private GameObject m_RootRoles;

        /// <summary>
        /// Each step is guarded by a null check on its field, so a second call does not add
        /// duplicate plugin components or re-init the scroll view.
        /// </summary>
        public void Init()
        {
            if (null == m_ScvGroup)
            {
                Transform tempTransGroup = transform.Find(C_PATH_GROUP_SCV);
                
                if (null != tempTransGroup)
                {
                    m_ScvGroup = tempTransGroup.GetComponent<ScrollView>();

                    if (null != m_ScvGroup)
                    {
                        m_ScvGroup.Init();
                    }
                }
            }

            if (null == m_RootRoles)
            {
                m_RootRoles = GameObject.Find(C_PATH_MODEL_ROOT);
            }
            
            if (null == m_PluginFrontRole)
            {
                Transform tempTransFrontRole = transform.Find(C_PATH_UIFRONT_ROLE);
                
                if (null != tempTransFrontRole)
                {
                    m_PluginFrontRole = tempTransFrontRole.gameObject.AddComponent<RoleExhibitionPlugin>();
                    // The dispatcher is assigned before Init so it is already set while the plugin
                    // initialises.
                    m_PluginFrontRole.v_Dispatcher = dispatcher;
                    m_PluginFrontRole.Init(true);
                }
                else
                {
                    Debug.LogErrorFormat("Root Front is null");
                }
            }

            if (null == m_PluginBackRole)
            {
                Transform tempTransBackRole = transform.Find(C_PATH_UIBACK_ROLE);
                
                if (null != tempTransBackRole)
                {
                    m_PluginBackRole = tempTransBackRole.gameObject.AddComponent<RoleExhibitionPlugin>();
                    m_PluginBackRole.v_Dispatcher = dispatcher;
                    m_PluginBackRole.Init(false);
                }
                else
                {
                    Debug.LogErrorFormat("Root Back is null");
                }
            }

            //更新ModelPos
            if (null != m_PluginFrontRole && null != m_PluginBackRole)
            {
                // The selected and only-one positions are adapted against the front slot's
                // transform, and the unselected position against the back slot's, for both
                // plugins. Whichever plugin becomes selected therefore moves to where the front
                // slot sits. This only runs when both plugins exist.
                m_PluginFrontRole.AdaptRatio(ref m_PluginFrontRole.C_POS_MODEL_SELECTED, C_POS_IMG_WORLD_SELECTED, m_PluginFrontRole.transform.position);
                m_PluginFrontRole.AdaptRatio(ref m_PluginFrontRole.C_POS_MODEL_UNSELECT, C_POS_IMG_WORLD_UNSELECT, m_PluginBackRole.transform.position);
                m_PluginFrontRole.AdaptRatio(ref m_PluginFrontRole.C_POS_MODEL_ONLYONE, C_POS_IMG_WORLD_SELECTED, m_PluginFrontRole.transform.position);
                
                m_PluginBackRole.AdaptRatio(ref m_PluginBackRole.C_POS_MODEL_SELECTED, C_POS_IMG_WORLD_SELECTED, m_PluginFrontRole.transform.position);
                m_PluginBackRole.AdaptRatio(ref m_PluginBackRole.C_POS_MODEL_UNSELECT, C_POS_IMG_WORLD_UNSELECT, m_PluginBackRole.transform.position);
                m_PluginBackRole.AdaptRatio(ref m_PluginBackRole.C_POS_MODEL_ONLYONE, C_POS_IMG_WORLD_SELECTED, m_PluginFrontRole.transform.position);
            }
        }

        /// <summary>
        /// Toggles the whole scene model root, not just this UI.
        /// </summary>
        public void Show(bool bShow)
        {
            if (null != m_RootRoles)
            {
                m_RootRoles.SetActive(bShow);
            }
        }

        /// <summary>
        /// Delegates to each existing plugin; the scroll list is left untouched.
        /// </summary>
        public void Clear()
        {
            if (null != m_PluginFrontRole)
            {
                m_PluginFrontRole.Clear();
            }
            if (null != m_PluginBackRole)
            {
                m_PluginBackRole.Clear();
            }
        }

        #region 角色
        
        /// <summary>
        /// An empty or null group ID returns before RoleManager is queried.
        /// </summary>
        public void RefreshGroupRoleModel(string pGroupID)
        {
            if (String.IsNullOrEmpty(pGroupID))
            {
                return;
            }

            // The list is sorted in place below, so the order of the returned list itself changes.
            List<RoleCfgApi> gatDatas = RoleManager.GetInstance().GetRoleListByGroupID(pGroupID);

            if (null != gatDatas)
            {
                //按使用状态对列表排序
                gatDatas.Sort(m_CompareRoleIndex);

                if (gatDatas.Count > 0)
                {
                    // Sent only for a non-empty list, using the top-ranked role after sorting.
                    dispatcher.Dispatch("RefreshSelectedGroupRoleProperty",new object[]{pGroupID,gatDatas[0].role_id});
                }

                //设置前台RoleMode
                if (gatDatas.Count > 0 && null != m_PluginFrontRole)
                {
                    // Worked cases: with 1 role, isOnlyOne is true and the back slot shows the
                    // empty view. With 3 roles, the front gets [0], the back gets [1], and [2] is
                    // not shown in either slot.
                    var isOnlyOne = gatDatas.Count <= 1;
                    m_PluginFrontRole.IsSelected = true;
                    m_PluginFrontRole.ResetSelectedMode(isOnlyOne);
                    m_PluginFrontRole.SetRoleData(gatDatas[0]);
                    // The front slot starts selected, so its role and skin become the ones
                    // RoleManager records as showing.
                    RoleManager.GetInstance().RoleViewShowingRoleID = m_PluginFrontRole.RoleID;
                    RoleManager.GetInstance().RoleViewShowingSkinID = m_PluginFrontRole.SkinID;
                }

                //设置后台RoleMode
                if (gatDatas.Count > 1)
                {
                    if (null != m_PluginBackRole)
                    {
                        m_PluginBackRole.IsSelected = false;
                        // The back slot always starts unselected, so a later SwitchFrontBackPos
                        // keeps the two slots opposite.
                        m_PluginBackRole.ResetSelectedMode(false);
                        m_PluginBackRole.SetRoleData(gatDatas[1]);
                    }
                }
                else
                {
                    if (null != m_PluginBackRole)
                    {
                        m_PluginBackRole.IsSelected = false;
                        m_PluginBackRole.ResetSelectedMode(false);
                        // Also reached with an empty list. In that case nothing is dispatched, and
                        // the front slot keeps whatever it showed before.
                        m_PluginBackRole.ShowNoneRoleView();
                    }
                }
            }
            else
            {
                Debug.LogErrorFormat("List is null，GroupID:{0}", pGroupID);
            }
        }

        #endregion

        #region 组

        /// <summary>
        /// Marks each list item selected exactly when its GroupID equals RoleManager's
        /// SelectedGroupID and clears the rest. It needs Init to have found the scroll view.
        /// </summary>
        public void RefreshGroupItemsSelectState()
        {
            List<ScrollItem> tempItemDatas = m_ScvGroup.GetAllItems();
            
            for (int i = 0; i < tempItemDatas.Count; i++)
            {
                var tempItemData = tempItemDatas[i] as RoleGroupItem;
                
                if (RoleManager.GetInstance().SelectedGroupID == tempItemData.GroupID)
                {
                    tempItemData.IsSelected = true;
                }
                else
                {
                    tempItemData.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// 添加角色组列表
        /// </summary>
        public void SetAllGroupItems()
        {
            // Collects group configs by index 0 to count-1 in manager order. If the scroll view is
            // missing, the list is built but never applied.
            var tempCount = RoleManager.GetInstance().GetRoleGroupCount();
            IList<System.Object> listData = new List<System.Object>(tempCount);
           
            for (int i = 0; i < tempCount; i++)
            {
                listData.Add(RoleManager.GetInstance().GetRoleGroupCfgByIndex(i));
            }

            //添加Group
            if (null != m_ScvGroup)
            {
                m_ScvGroup.SetDataSource(listData);
            }
        }
        
        #endregion
        
        #region UI
        /// <summary>
        /// 切换卡牌上下显示
        /// </summary>
        public void SwitchFrontBackPos()
        {
            if (null != m_PluginFrontRole)
            {
                // Both slots flip their flags. Whichever one ends up selected last writes the
                // shown role and skin IDs, so the back slot wins if both become selected.
                m_PluginFrontRole.IsSelected = !m_PluginFrontRole.IsSelected;
                m_PluginFrontRole.SwitchSelectedMode();

                if (m_PluginFrontRole.IsSelected)
                {
                    RoleManager.GetInstance().RoleViewShowingRoleID = m_PluginFrontRole.RoleID;
                    RoleManager.GetInstance().RoleViewShowingSkinID = m_PluginFrontRole.SkinID;
                }
            }

            if (null != m_PluginBackRole)
            {
                m_PluginBackRole.IsSelected = !m_PluginBackRole.IsSelected;
                m_PluginBackRole.SwitchSelectedMode();

                if (m_PluginBackRole.IsSelected)
                {
                    RoleManager.GetInstance().RoleViewShowingRoleID = m_PluginBackRole.RoleID;
                    RoleManager.GetInstance().RoleViewShowingSkinID = m_PluginBackRole.SkinID;
                }
            }
        }

        /// <summary>
        /// 当前组信息更新
        /// </summary>
        public void UpdateCurGroupInfo()
        {
            // Re-reads the selected group's roles and pushes fresh data only to a slot whose
            // current RoleID matches. Roles not shown in either slot are skipped, and both plugins
            // must exist.
            string curGroupID = RoleManager.GetInstance().SelectedGroupID;
            List<RoleCfgApi> gatDatas = RoleManager.GetInstance().GetRoleListByGroupID(curGroupID);

            if (null != gatDatas)
            {
                foreach (var roleModel in gatDatas)
                {
                    if (m_PluginFrontRole.RoleID == roleModel.role_id)
                    {
                        m_PluginFrontRole.SetRoleData(roleModel);
                    }
                    else if (m_PluginBackRole.RoleID == roleModel.role_id)
                    {
                        m_PluginBackRole.SetRoleData(roleModel);
                    }
                }
            }
        }
        
        /// <summary>
        /// 刷新幻化
        /// </summary>
        /// <param name="pSkinID"></param>
        public void RefreshSelectedRoleSkin(string pSkinID)
        {
            // The front slot takes precedence. If neither slot is selected, the skin is not
            // applied anywhere.
            if (m_PluginFrontRole.IsSelected)
            {
                m_PluginFrontRole.RefreshRoleSkinView(pSkinID);
            }
            else if (m_PluginBackRole.IsSelected)
            {
                m_PluginBackRole.RefreshRoleSkinView(pSkinID);
            }
        }

        public void RefreshSelectedStatus()
        {
            // Dispatches SelectGroup with the group of the role in use, then resets
            // SelectedGroupID to empty. The order of these two steps is kept as shown.
            string groupID = RoleManager.GetInstance().GetUsingRoleCfgGroupID();

            dispatcher.Dispatch("SelectGroup", groupID);
            RoleManager.GetInstance().SelectedGroupID = string.Empty;
        }

        
        /// <summary>
        /// 播放升星动画
        /// </summary>
        public void PlayUpgradeStarAnim()
        {
            // Both slots must exist; if either is missing, no animation plays, even on the one
            // that exists.
            if (null == m_PluginFrontRole || null == m_PluginBackRole)
            {
                return;
            }

            if (m_PluginFrontRole.IsSelected)
            {
                m_PluginFrontRole.PlayStartUpgradeAnim();
            }
            else if (m_PluginBackRole.IsSelected)
            {
                m_PluginBackRole.PlayStartUpgradeAnim();
            }
        }

        /// <summary>
        /// 播放升级动画
        /// </summary>
        public void PlayUpgradeLevelAnim()
        {
            // Same rule as the star animation: both slots are required, and the front slot takes
            // precedence when selected.
            if (null == m_PluginFrontRole || null == m_PluginBackRole)
            {
                return;
            }

            if (m_PluginFrontRole.IsSelected)
            {
                m_PluginFrontRole.PlayLevelUpgradeAnim();
            }
            else if (m_PluginBackRole.IsSelected)
            {
                m_PluginBackRole.PlayLevelUpgradeAnim();
            }
        }

        /// <summary>
        /// Logs the item count on every call. Items that are not RoleGroupItem are skipped.
        /// </summary>
        public void RefreshGroupItemNewStatus()
        {
            List<ScrollItem> tempItemDatas = m_ScvGroup.GetAllItems();
            Debug.Log("RefreshGroupItemNewStatus itemList'count :" + tempItemDatas.Count.ToString());
            for (int i = 0; i < tempItemDatas.Count; i++)
            {
                var tempItemData = tempItemDatas[i] as RoleGroupItem;
                if (null != tempItemData)
                {
                    tempItemData.ResetNewsStatus();
                }
            }
        }
        
        /// <summary>
        /// Works in two passes. It first finds the group config whose v_group_id matches, then
        /// gives that config to the first list item with the same GroupID. It returns early on an
        /// empty list or a missing config, and stops after one item.
        /// </summary>
        public void RefreshGroupItemStatus(string GroupID)
        {
            List<RoleGroupCfgApi> gatData = RoleManager.GetInstance().GetRoleGroupList();
            
            if (null == gatData || gatData.Count == 0)
            {
                return;
            }

            RoleGroupCfgApi tempRoleGroupInfo = null;
            List<ScrollItem> tempItemDatas;
            
            for (int i = 0; i < gatData.Count; i++)
            {
                if (null != gatData[i] && gatData[i].v_group_id.Equals(GroupID))
                {
                    tempRoleGroupInfo = gatData[i];
                    break;
                }
            }

            if (null == tempRoleGroupInfo)
            {
                return;
            }
            
            tempItemDatas = m_ScvGroup.GetAllItems();
            for (int i = 0; i < tempItemDatas.Count; i++)
            {
                var tempItemData = tempItemDatas[i] as RoleGroupItem;
                if (null != tempItemData && tempItemData.GroupID.Equals(GroupID))
                {
                    tempItemData.SetData(tempRoleGroupInfo);
                    return;
                }
            }
        }

        /// <summary>
        /// Each existing slot refreshes its own red point, whether or not it is selected.
        /// </summary>
        public void RefreshExhibitionRedPoint()
        {
            if (null != m_PluginFrontRole)
            {
                m_PluginFrontRole.RefreshExhibitionRedPoint();
            }

            if (null != m_PluginBackRole)
            {
                m_PluginBackRole.RefreshExhibitionRedPoint();
            }
        }
        #endregion
    
        private void RefreshRoleView()
        {
            if (null != m_PluginFrontRole)
            {
            }

            if (null != m_PluginBackRole)
            {
            }
        }   
    }

    /// <summary>
    /// Ranks roles by using state in tiers: InUse or Experience first, then Experience_UnSelect,
    /// then Owned, then CanUnlock, and any other state last. For example, with x Owned and y
    /// CanUnlock, the first four checks fail, x matches Owned, and -1 places x first. List.Sort is
    /// not stable, so roles in the same tier may not keep the manager's order.
    /// </summary>
    class CompareRoleIndex : IComparer<RoleCfgApi>
    {
        public int Compare(RoleCfgApi x, RoleCfgApi y)
        {
            if(x.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.InUse || x.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.Experience)
            {return -1;}
            if(y.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.InUse || y.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.Experience)
            {return 1;}
            if(x.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.Experience_UnSelect)
            {return -1;}
            if(y.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.Experience_UnSelect)
            {return 1;}
            if(x.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.Owned)
            {return -1;}
            if(y.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.Owned)
            {return 1;}
            if(x.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.CanUnlock)
            {return -1;}
            if(y.GetRoleUsingState == RoleCfgApi.EM_RoleUsingState.CanUnlock)
            {return 1;}
            
            return 0;
        }
    }
}
