/*
 * Drives a two-tab role property panel, with a level tab showing a RolePropertyDetailView and a
 * skin tab showing a RolePropertySkinView, each attached to its child panel during Init. Init must
 * run first, because it fills three parallel lists of tab buttons, panels and highlight/normal
 * state objects, where index 0 is level and index 1 is skin. It also wires an AudioTabControl
 * whose selection callback switches panels by that index. RefreshDetailView stores the current
 * role id, which the skin red point logic, the skin request dispatch and the tab callback all
 * read. The remaining public methods pass refresh calls on to the two sub-views when those exist.
 */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.mediation.impl;
using VELLAVO.ApiModel;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace VELLAVO.Views
{
    public class RolePropertyView : UIView
    {
        private Button btnLevel;
        private Button btnSkin;

        private GameObject goLevelPanel;
        private GameObject goSkinPanel;

        private GameObject goSkinRedPoint;


        private BaseTabControl m_tabs;                                        //选项卡组件
        private List<GameObject> m_goListTabs;                                //用于存储选项卡指向的对象
        private List<GameObject> m_goListTabChilds;
        private List<SelectBtnStateChangeObj> m_listSelectBtnStateChangeObj;
        private RolePropertyDetailView m_DetailView;
        private RolePropertySkinView m_skinView;

        private string m_curSelectRoleId = "";

        private GetOneRoleGroupCfgApi m_oneGroupCfg;

        /// <summary>
        /// Builds the view before wiring clicks, because _initTabBtnClickEvent hands m_goListTabs
        /// to the tab control and that list is only filled by _initView.
        /// </summary>
        internal void Init()
        {
            _initView();
            _initClickEvent();
        }

        private void InitComponent()
        {
        }

        private void _initView()
        {
            //Tab按钮
            btnLevel = GetChildUIButton("Tab/Button_Level");
            btnSkin = GetChildUIButton("Tab/Button_Skin");
            // The red point starts hidden; RefreshSkinRedPoint, RefreshDetailView and
            // RefreshSkinView later decide whether it shows.
            goSkinRedPoint = GetChildGameObject("Tab/Button_Skin/Image_Point");
            //默认隐藏
            goSkinRedPoint.SetActive(false);

            if (null == m_goListTabs)
            {
                m_goListTabs = new List<GameObject>();
            }

            // The order of these Add calls fixes the tab indices used everywhere else: 0 for the
            // level tab and 1 for the skin tab.
            m_goListTabs.Add(btnLevel.gameObject);
            m_goListTabs.Add(btnSkin.gameObject);

            //等级面板
            goLevelPanel = GetChildGameObject("LevelPanel");
            // The detail view component is added only once, and Init is called on it only if a
            // LevelPanel child was found.
            if (null == m_DetailView)
            {
                var goLevelPanel = GetChildGameObject("LevelPanel");
                if (null != goLevelPanel)
                {
                    m_DetailView = goLevelPanel.AddComponent<RolePropertyDetailView>();
                }
                if (null != m_DetailView)
                {
                    m_DetailView.Init();
                }
            }

            //皮肤面板
            goSkinPanel = GetChildGameObject("SkinPanel");
            if (null != goSkinPanel)
            {
                // Reuses a skin view already on the panel, otherwise adds one; it receives this
                // view in Init.
                m_skinView = goSkinPanel.GetComponent<RolePropertySkinView>();
                if (null == m_skinView)
                {
                    m_skinView = goSkinPanel.AddComponent<RolePropertySkinView>();
                }
                m_skinView.Init(this);
            }

            
            if (null == m_goListTabChilds)
            {
                m_goListTabChilds = new List<GameObject>();
            }
            // Panels are added in the same order as the buttons, so index i in each list refers to
            // the same tab; a missing panel goes in as null and RefreshPropertyView skips it.
            m_goListTabChilds.Add(goLevelPanel);
            m_goListTabChilds.Add(goSkinPanel);

            if (null == m_listSelectBtnStateChangeObj)
            {
                m_listSelectBtnStateChangeObj = new List<SelectBtnStateChangeObj>();
            }
            // Builds one state object per tab button; if a button lacks either child, that field
            // stays null and RefreshPropertyView leaves the button's look unchanged.
            foreach (var item in m_goListTabs)
            {
                SelectBtnStateChangeObj btnObj = new SelectBtnStateChangeObj();
                //背景选中状态
                var goHighlight = item.transform.Find("Image_Highlight");
                if (null != goHighlight)
                {
                    btnObj.goHighlight = goHighlight.gameObject;
                }
               
                //未选中状态
                var goNormal = item.transform.Find("Text_Normal");
                if (null != goNormal)
                {
                    btnObj.goNormal = goNormal.gameObject;
                }
                m_listSelectBtnStateChangeObj.Add(btnObj);
            }
        }

        private void _initClickEvent()
        {
            _initTabBtnClickEvent();
        }

        //选项卡按钮点击事件
        private void _initTabBtnClickEvent()
        {
            // Reuses an AudioTabControl already on this object, otherwise adds one.
            m_tabs = GetComponent<AudioTabControl>();
            if (null == m_tabs) 
            {
                m_tabs = gameObject.AddComponent<AudioTabControl>();
            }
            // 通过 TabControl 的事件回调同一个回调函数，然后在回调函数里面以 index 区分是哪个选项卡
            m_tabs.ItemSelectedCallback = _selectTabCallback;
            // The callback is assigned before SetItems, so every tab selection reports its index
            // to _selectTabCallback.
            m_tabs.SetItems(m_goListTabs);
        }


        /// <summary>
        /// Shows the skin red point only while the skin panel is hidden and RoleManager reports a
        /// new avatar for the current role; while the skin panel is visible, the point is always
        /// hidden.
        /// </summary>
        public void RefreshSkinRedPoint()
        {
            if (!goSkinPanel.activeInHierarchy)
            {
                //不是显示皮肤界面时做判断
                if (RoleManager.GetInstance().IsContainsNewAvatarID(m_curSelectRoleId))
                {
                    ShowSkinRedPoint(true);
                }
                else
                {
                    ShowSkinRedPoint(false);
                }
            }
            else
            {
                ShowSkinRedPoint(false);
            }
        }

        /// <summary>
        /// 显示与否皮肤按钮红点
        /// </summary>
        /// <param name="bShow"></param>
        public void ShowSkinRedPoint(bool bShow)
        {
            // Returns without effect if the red point object was not found during Init.
            if (null == goSkinRedPoint)
            {
                return;
            }
            goSkinRedPoint.SetActive(bShow);
        }

        /// <summary>
        /// 显示默认选项卡
        /// </summary>
        /// <param name="defalutIndex"></param>
        public void ShowDefaultTab(int defalutIndex, bool pNeedCallBack = true)
        {
            // Records the index in the tab control, then switches panels and highlights directly
            // instead of through _selectTabCallback, so no RequestGetSkin is dispatched here.
            m_tabs.SetLastSelectedIndex(defalutIndex);
            RefreshPropertyView(defalutIndex);
        }

        private void RefreshPropertyView(int pIndex)
        {
            // Does nothing if any list is missing or the counts differ; after a single Init there
            // are two buttons, two panels and two state objects, so the check passes.
            if (null == m_goListTabChilds || null == m_goListTabs || null == m_listSelectBtnStateChangeObj
                || m_goListTabChilds.Count != m_goListTabs.Count || m_goListTabs.Count != m_listSelectBtnStateChangeObj.Count)
            {
                return;
            }
            for (int i = 0; i < m_goListTabChilds.Count; i++)
            { 
                var item = m_goListTabChilds[i];
                if (null == item)
                {
                    continue;
                }
                // With pIndex 1, the level panel is hidden and shows its normal text, while the
                // skin panel is activated and shows its highlight; an index outside 0..1 hides
                // every panel.
                var isShow = i == pIndex;
                item.SetActive(isShow);
                var btnObj = m_listSelectBtnStateChangeObj[i];
                // Highlight and normal text are swapped only when both children exist for that
                // button.
                if (null != btnObj.goHighlight && null != btnObj.goNormal)
                {
                    btnObj.goHighlight.SetActive(isShow);
                    btnObj.goNormal.SetActive(!isShow);
                }
            }
        }

        void _selectTabCallback(int index)
        {
            RefreshPropertyView(index);
            // Index 1 is the skin tab; selecting it asks for skin data for the current role id,
            // which stays empty until RefreshDetailView has run.
            if (1 == index)
            {
                if (null != dispatcher)
                {
                    dispatcher.Dispatch("RequestGetSkin", m_curSelectRoleId);
                }
            }
            else
            {
                PreviewSkinInfo preViewInfo = new PreviewSkinInfo();
                preViewInfo.m_roleId = m_curSelectRoleId;
                string strCurUseSkinID = string.Empty;
                RoleManager.GetInstance().GetUsingRoleSkinID(m_curSelectRoleId, out strCurUseSkinID);
                preViewInfo.m_skin_id = strCurUseSkinID;
            }
        }

        /// <summary>
        /// Passes quick-add material results to the detail view, if there is one.
        /// </summary>
        public void RefreshAfterQuickAddMat(GetQuickAddMatApi info)
        {
            if (null != m_DetailView)
            {
                m_DetailView.RefreshAfterQuickAddMat(info);
            }
        }

        /// <summary>
        /// Passes the clear-added-material refresh to the detail view, if there is one.
        /// </summary>
        public void RefreshAfterClearAddedMat()
        {
            if (null != m_DetailView)
            { 
                m_DetailView.RefreshAfterClearAddedMat();
            }
        }

        /// <summary>
        /// Logs an error and returns when skinCfg is null or role_id is empty; otherwise the skin
        /// view is refreshed first and the red point is handled afterwards.
        /// </summary>
        public void RefreshSkinView(string role_id, RoleSkinCfgApi skinCfg)
        {
            if (null == skinCfg || string.IsNullOrEmpty(role_id))
            {
                Debug.LogError("RolePropertyView.RefreshSkinView,param is null");
                return;
            }
            if (null != m_skinView)
            {
                m_skinView.RefreshView(role_id, skinCfg);
                // Only while the skin panel is visible: if the current role has a new avatar, the
                // red point is hidden and SelectRefreshRoleSkin is dispatched with role_id.
                if (goSkinPanel.activeInHierarchy)
                {
                    if (RoleManager.GetInstance().IsContainsNewAvatarID(m_curSelectRoleId))
                    {
                        ShowSkinRedPoint(false);
                        dispatcher.Dispatch("SelectRefreshRoleSkin", role_id);
                    }
                }
            }
        }

        /// <summary>
        /// 选择皮肤但未GetSkin时更新皮肤数据
        /// </summary>
        /// <param name="skinCfg"></param>
        public void UpdateSkinDataInView(RoleSkinCfgApi skinCfg)
        {
            // Unlike RefreshSkinView, this checks only skinCfg and takes no role id, updating the
            // skin view's data for a skin that was selected but not yet fetched.
            if (null == skinCfg)
            {
                Debug.LogError("RolePropertyView.RefreshSkinView,param is null");
                return;
            }
            if (null != m_skinView)
            {
                m_skinView.UpdateViewData(skinCfg);
            }
        }



        /// <summary>
        /// 刷新角色属性
        /// </summary>
        /// <param name="role_id"></param>
        public void RefreshDetailView(string role_id, GetOneRoleGroupCfgApi oneGroupCfg, bool pIsDetailChange)
        {
            if (null == oneGroupCfg || string.IsNullOrEmpty(role_id))
            {
                Debug.LogError("RolePropertyView.RefreshLevelView,param is null");
                return;
            }
            // The config and role id are stored before the sub-view refresh, so later tab
            // callbacks and red point checks use this role.
            m_oneGroupCfg = oneGroupCfg;
            m_curSelectRoleId = role_id;
            if (null != m_DetailView)
            {
                m_DetailView.RefreshView(role_id, oneGroupCfg);
            }

            // While the level panel is visible, the skin red point follows whether the new role
            // has a new avatar; while it is hidden, the point is left as it was.
            if (null != goLevelPanel && goLevelPanel.activeInHierarchy)
            {
                if (RoleManager.GetInstance().IsContainsNewAvatarID(m_curSelectRoleId))
                {
                    ShowSkinRedPoint(true);
                }
                else
                {
                    ShowSkinRedPoint(false);
                }
            }
        }

        /// <summary>
        /// 刷新角色属性等级XP信息
        /// </summary>
        public void RefreshDetailViewExpInfo()
        {
            // Passes the star-level experience refresh to the detail view, if there is one.
            if (null != m_DetailView)
            {
                m_DetailView.RefreshStarLevelExpInfo();
            }
        }
        
        //是否可以操作按钮
        public void EnableOperateBtn(bool enable)
        {
            // Enables or disables the detail view's operation buttons, if the detail view exists.
            if (null != m_DetailView)
            {
                m_DetailView.EnableOperateBtn(enable);
            }
        } 

        /// <summary>
        /// 显示与否角色可升级红点
        /// </summary>
        /// <param name="bShow"></param>
        public void ShowUpgradeDot(bool bShow)
        {
        }
    }
}
