/*
 * Full-screen pop-up that presents one or two roles. A caller builds a RoleShowViewInfo through
 * the chained setters returned by WindowInfo(), then calls Init and SetWindowInfo. SetWindowInfo
 * chooses which buttons and title are visible, fills a pool of name and time rows cloned from a
 * hidden template, and places 3D role models under a shared scene node. Pressing a button fades
 * the view out, which hides the models and fires the close event and close callback. Only after
 * that does it fire that button's own event and callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using DG.Tweening;
using VELLAVO.ApiModel;
using VELLAVO.CtrlEvent;
using VELLAVO.Manager;
using VELLAVO.Role;
using VELLAVO.Utils;

namespace VELLAVO.Views
{
    public class CommonRoleShowView : UIView
    {
        /// <summary>
        /// Pool of rows cloned from _roleInfoModel. It only grows, and rows past the current role
        /// count stay hidden.
        /// </summary>
        private List<GameObject> _roleInfoList = new List<GameObject>();

        /// <summary>
        /// Settings from the latest successful SetWindowInfo call, read by both button handlers and
        /// by FadeOut.
        /// </summary>
        private IRoleShowWindowInfo _windowInfo;
        private GameObject _title1;
        private GameObject _title2;
        private GameObject _title3;
        private GameObject _title4;
        
        private Text _daysRemainingText;    // 剩余天数显示组件
        private Text _roleName;             // 角色名称显示
        private Button _buttonOne;          // 左边按钮
        private Button _buttonTwo;          // 右边按钮

        private GameObject _roleShadow;
        private GameObject _roleInfoModel;
        private GameObject _roleInfoParent;

        /// <summary>
        /// Returns a fresh builder with two buttons and the get-role title, and no roles, events or
        /// callbacks.
        /// </summary>
        public static IRoleShowWindowInfo WindowInfo()
        {
            var info = new RoleShowViewInfo();
            return info;
        }

        /// <summary>
        /// Must run before SetWindowInfo so the buttons and titles are found, and only once, since
        /// each call adds another listener to both buttons. The template row is hidden because it
        /// serves only as the source for clones.
        /// </summary>
        internal void Init()
        {
            _popUpViewType = PopUpViewType.FullScreenType;
            
            _title1 = GetChildGameObject("Panel/Image_Title1");
            _title2 = GetChildGameObject("Panel/Image_Title2");
            _title3 = GetChildGameObject("Panel/Image_Title3");
            _title4 = GetChildGameObject("Panel/Image_Title4");
            
            _roleInfoModel = GetChildGameObject("Panel/Content/RoleInfo");
            if (_roleInfoModel != null)
            {
                _roleInfoModel.SetActive(false);
            }

            _roleInfoParent = GetChildGameObject("Panel/Content");
            InitClick();
        }

        private void InitClick()
        {
            _buttonOne = GetChildUIButton("Panel/Button/Button1");
            if (_buttonOne != null)
            {
                // Handler order: click sound, then FadeOut (which hides the models, dispatches the
                // close event and runs the close callback), then this button's event, then its
                // callback. The event is sent with its data only when that data is non-null. If no
                // window info has been set, only the sound plays.
                _buttonOne.onClick.AddListener(() =>
                                               {
                                                   Debug.Log("_buttonOne");
                                                   SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0.0f);
                                                   if (_windowInfo == null)
                                                   {
                                                       return;
                                                   }

                                                   FadeOut();
                                                   if (_windowInfo._buttonOneEvent != null)
                                                   {
                                                       if (_windowInfo._buttonOneEvent.data != null)
                                                       {
                                                           dispatcher.Dispatch(_windowInfo._buttonOneEvent.type, _windowInfo._buttonOneEvent.data);
                                                       }
                                                       else
                                                       {
                                                           dispatcher.Dispatch(_windowInfo._buttonOneEvent.type);
                                                       }
                                                   }

                                                   if (_windowInfo._buttonOneCallBack != null)
                                                   {
                                                       _windowInfo._buttonOneCallBack();
                                                   }
                                               });
            }

            _buttonTwo = GetChildUIButton("Panel/Button/Button2");
            if (_buttonTwo != null)
            {
                // Same sequence as the left button, using the right button's event, data and
                // callback.
                _buttonTwo.onClick.AddListener(() =>
                                               {
                                                   Debug.Log("_buttonTwo");
                                                   SoundManager.Instance().PlayActionSound("CommonClosePopWindow", 0.0f);
                                                   if (_windowInfo == null)
                                                   {
                                                       return;
                                                   }

                                                   FadeOut();
                                                   if (_windowInfo._buttonTwoEvent != null)
                                                   {
                                                       if (_windowInfo._buttonTwoEvent.data != null)
                                                       {
                                                           dispatcher.Dispatch(_windowInfo._buttonTwoEvent.type, _windowInfo._buttonTwoEvent.data);
                                                       }
                                                       else
                                                       {
                                                           dispatcher.Dispatch(_windowInfo._buttonTwoEvent.type);
                                                       }
                                                   }

                                                   if (_windowInfo._buttonTwoCallBack != null)
                                                   {
                                                       _windowInfo._buttonTwoCallBack();
                                                   }
                                               });
            }
        }

        /// <summary>
        /// Only the close event's type is dispatched; any data stored on it is not passed along.
        /// </summary>
        private void _executeCloseEvent()
        {
            if (_windowInfo == null || _windowInfo._closeEvent == null)
            {
                return;
            }

            dispatcher.Dispatch(_windowInfo._closeEvent.type);
        }

        public override void FadeIn()
        {
            base.FadeIn();
            SoundManager.Instance().PlayActionSound("Common_OpenAwardPop", 0.0f);
        }

        /// <summary>
        /// Passing true also hides the shared model root, so the role models disappear together
        /// with the window.
        /// </summary>
        public override void FadeOut(bool isNeedDestroy = false)
        {
            base.FadeOut(isNeedDestroy);
            HideAllRoles(true);
            _executeCloseEvent();
            if (_windowInfo._closeCallBack != null)
            {
                _windowInfo._closeCallBack();
            }
        }

        /// <summary>
        /// 设置页面信息
        /// </summary>
        /// <param name="info"></param>
        public void SetWindowInfo(IRoleShowWindowInfo info)
        {
            // A null info is logged and ignored, leaving the previous settings and display
            // unchanged.
            if (info == null)
            {
                Debug.LogError("CommonRoleShowView | SetWindowInfo | info = null");
                return;
            }

            _windowInfo = info;
            
            // The left button is shown either way; the flag only decides whether the right button
            // appears.
            if (info._showTwiceBtn)
            {
                if (_buttonOne != null)
                {
                    _buttonOne.gameObject.SetActive(true);
                }
                if (_buttonTwo != null)
                {
                    _buttonTwo.gameObject.SetActive(true);
                }
            }
            else
            {
                if (_buttonOne != null)
                {
                    _buttonOne.gameObject.SetActive(true);
                }
                if (_buttonTwo != null)
                {
                    _buttonTwo.gameObject.SetActive(false);
                }
            }

            // At most one title is active, the one whose RoleShowTitleType equals _titleType; any
            // other value leaves all four hidden.
            if (_title1 != null)
            {
                _title1.SetActive(info._titleType == RoleShowTitleType.GetRoleTitle);
            }
            
            if (_title2 != null)
            {
                _title2.SetActive(info._titleType == RoleShowTitleType.GetSkinTitle);
            }
            
            if (_title3 != null)
            {
                _title3.SetActive(info._titleType == RoleShowTitleType.UseRoleTitle);
            }
            
            if (_title4 != null)
            {
                _title4.SetActive(info._titleType == RoleShowTitleType.UseSkinTitle);
            }
            
            // A null role list is logged inside SetUIDetail and leaves the rows and models as they
            // were.
            SetUIDetail(info._roleInfoList);
        }

        #region 左右两个按钮界面处理/取消按钮这个页面

        /// <summary>
        /// Every role model shown so far, kept without duplicates so that HideAllRoles can switch
        /// them all off.
        /// </summary>
        private List<GameObject> m_ListRoleObjs = new List<GameObject>();
        /// <summary>
        /// Fills one UI row per role, then places the 3D models. Does nothing if the template row
        /// or its parent was not found in Init.
        /// </summary>
        private void SetUIDetail(List<TFBaseRoleInfo> infos)
        {
            if (infos == null)
            {
                Debug.LogError("CommonRoleShowView | SetUIDetail | infos = null");
                return;
            }
            
            if (_roleInfoModel == null || _roleInfoParent == null)
            {
                return;
            }
            
            // 先隐藏，再处理
            for (int i = 0; i < _roleInfoList.Count; ++i)
            {
                _roleInfoList[i].SetActive(false);
            }

            // Clones the template until there is a row per role. For example, 2 pooled rows and 3
            // roles clone one more; 3 rows and 1 role clone none and leave rows 1 and 2 hidden.
            // Clones copy the template's inactive state until they are activated below.
            while (_roleInfoList.Count < infos.Count)
            {
                GameObject go = GameObject.Instantiate(_roleInfoModel);
                go.transform.SetParent(_roleInfoParent.transform, false);
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                
                _roleInfoList.Add(go);
            }

            for (int i = 0; i < infos.Count; ++i)
            {
                GameObject pCurGo = _roleInfoList[i];
                pCurGo.SetActive(true);
                
                // Labels are found by path inside each row; if a name or time label is missing,
                // that part is skipped.
                Transform roleNameTrans = pCurGo.transform.Find("Name/Text");
                Text nameText = null;
                
                if (roleNameTrans != null)
                {
                    nameText = roleNameTrans.GetComponent<Text>();
                }
                
                // 显示时间的部分
                Transform daysRemainingParent = pCurGo.transform.Find("DaysRemaining");
                Transform daysRemaining = pCurGo.transform.Find("DaysRemaining/Text");
                Text daysRemainingText = null;
                
                if (daysRemaining != null)
                {
                    daysRemainingText = daysRemaining.GetComponent<Text>();
                }

                TFBaseRoleInfo curInfo = infos[i];
                if (nameText != null)
                {
                    nameText.text = curInfo.RoleName;
                }
                
                // The time label follows a priority, each later rule overwriting the earlier one:
                // remaining expiry time, then ValidTime, then ExperienceCount in rounds. For
                // example, ExpireTime 0, a positive ValidTime and ExperienceCount 3 make the row
                // visible with the round-count text.
                if (daysRemainingText != null && daysRemainingParent != null)
                {
                    // 时间相关部分
                    if (curInfo.ExpireTime <= 0)
                    {
                        // With no expiry stamp, the time row is visible only when a duration or a
                        // round count is set. Otherwise it is hidden and its label keeps its old
                        // text.
                        daysRemainingParent.gameObject.SetActive(curInfo.ValidTime > 0 || curInfo.ExperienceCount > 0);
                        if (curInfo.ValidTime > 0)
                        {
                            BackpackUtil.FormatTime(curInfo.ValidTime);
                        }
                    }
                    else if (curInfo.ExpireTime > 0)
                    {
                        daysRemainingParent.gameObject.SetActive(true);
                        
                        // Remaining time is ExpireTime minus the current UTC timestamp from
                        // FormatUtil, formatted by BackpackUtil and placed into the localized
                        // experience-time text.
                        string remianTime = BackpackUtil.FormatTime(curInfo.ExpireTime - FormatUtil.GetUTCTimestamp());
                        string strRemianTime = StringBuilderHelper.GetPathString(LocalizationManager.Instance().GetLocalizationText("Shop_Experience_time"), remianTime);
                        
                        daysRemainingText.text = strRemianTime;
                    }

                    if (curInfo.ValidTime > 0)
                    {
                        string remianTime = BackpackUtil.FormatTime(curInfo.ValidTime);
                        string strRemianTime = StringBuilderHelper.GetPathString(LocalizationManager.Instance().GetLocalizationText("Shop_Experience_time"), remianTime);

                        daysRemainingText.text = strRemianTime;
                    }
                    
                    if (curInfo.ExperienceCount > 0)   // 轮数
                    {
                        string round = LocalizationManager.Instance().GetLocalizationText("Round");
                        string strRemianTime = StringBuilderHelper.GetPathString(LocalizationManager.Instance().GetLocalizationText("Shop_Experience_time"), curInfo.ExperienceCount.ToString(), round);
                        daysRemainingText.text = strRemianTime;
                    }
                }
            }
            
            // Models are placed only after every row is filled, using the same role list.
            ShowRoles(infos);
        }

        /// <summary>
        /// Hides every tracked model, then places one role at x = 0 or two roles at x = -18 and +18
        /// (-18 + 36·i). With zero roles, or three or more, no model is shown even though the rows
        /// are.
        /// </summary>
        private void ShowRoles(List<TFBaseRoleInfo> infos)
        {
            HideAllRoles();
            
            if (infos.Count == 1)
            {
                SetRole3DModel(infos[0].RoleID, 0);
                
            }
            else if (infos.Count == 2)
            {
                float distance = 18f;
                for (int i = 0; i < infos.Count; ++i)
                {
                    SetRole3DModel(infos[i].RoleID, -1 * distance + distance * 2 * i);
                }
            }
        }

        /// <summary>
        /// Scene node under which the role models live; found once and then reused.
        /// </summary>
        private GameObject m_ParentRole = null;
        private RoleView m_RoleView = null;
        
        /// <summary>
        /// Finds the scene object ModelRoot and its child Personage2, caches that child and
        /// activates it. If either is missing it returns null, and the lookup is tried again on the
        /// next call.
        /// </summary>
        private GameObject GetRoleParent()
        {
            if (m_ParentRole == null)
            {
                GameObject RoleContainer = GameObject.Find("ModelRoot");
                if (RoleContainer != null)
                {
               
                    Transform Personage = RoleContainer.transform.Find("Personage2");
                    if (Personage != null)
                    {
                        m_ParentRole = Personage.gameObject;
                        m_ParentRole.SetActive(true);
                    }
                }
            }
            return m_ParentRole;
        }
        
        /// <summary>
        /// Each role's model is a child of the shared node named RoleShow_ followed by the role ID.
        /// A role shown before is found by that name and moved instead of rebuilt, and posX sets
        /// its local x offset. Does nothing if the shared node cannot be found.
        /// </summary>
        private void SetRole3DModel(string roleID, float posX)
        {
            GameObject goParent = GetRoleParent();
            if (null == goParent)
            {
                return;
            }
            
            if (goParent != null)
            {
                goParent.SetActive(true);

                string roleName = StringBuilderHelper.GetPathString("RoleShow_", roleID.ToString());
                
                Transform curTrans = goParent.transform.Find(roleName);

                if (null != curTrans)   // 已经构建过了,直接显示
                {
                    // A reused model may have been created before this list tracked it, so it is
                    // added only when absent.
                    if (!m_ListRoleObjs.Contains(curTrans.gameObject))
                    {
                        m_ListRoleObjs.Add(curTrans.gameObject);
                    }
                    curTrans.gameObject.SetActive(true);
                    curTrans.localPosition = new Vector3(posX, 0.0f, 0.0f);
                }
                else    // 没有构建，新建
                {
                    GameObject go = new GameObject(roleName);
                    go.transform.SetParent(goParent.transform);
                    go.transform.localPosition = new Vector3(posX, 0f, 0f);
                    go.transform.localScale = Vector3.one;
                    go.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                    m_ListRoleObjs.Add(go);

                    // m_RoleView holds only the most recently created RoleView.
                    m_RoleView = go.AddComponent<RoleView>();
                    m_RoleView.Init(roleID, string.Empty, AnimControllType.HallController);

                    m_RoleView.ShowRoleView();
                    m_RoleView.SetShadowVisible(true);
                }
            }
        } 
        
        /// <summary>
        /// Does nothing until the shared node has been found. Tracked objects that were destroyed
        /// compare equal to null in Unity and are skipped.
        /// </summary>
        private void HideAllRoles(bool isNeedHideRoot = false)
        {
            if (null == m_ParentRole)
            {
                return;
            }

            // 隐藏掉啊所有角色
            for (int i = 0; i < m_ListRoleObjs.Count; i++)
            {
                if (m_ListRoleObjs[i] != null)
                {
                    m_ListRoleObjs[i].SetActive(false);
                }
            }
            
            // 隐藏掉父节点
            if (isNeedHideRoot)
            {
                // Only FadeOut asks for the root to be hidden; ShowRoles leaves it active for the
                // models it is about to place.
                m_ParentRole.SetActive(false);
            }
        }
        
        /// <summary>
        /// Builder for the window settings. Each setter stores a value and returns the same object,
        /// so calls can be chained.
        /// </summary>
        public class RoleShowViewInfo : IRoleShowWindowInfo
        {
            // 角色信息列表
            public List<TFBaseRoleInfo> _roleInfoList
            {
                get;
                set;
            }
	
            // 左边按钮触发的事件
            public IEvent _buttonOneEvent
            {
                get;
                set;
            }

            // 右边按钮触发的事件
            public IEvent _buttonTwoEvent
            {
                get;
                set;
            }

            // 关闭按钮事件
            public IEvent _closeEvent
            {
                get;
                set;
            }
	
            // 是否显示两个按钮
            public bool _showTwiceBtn
            {
                get;
                set;
            }

            // 标题类型
            public RoleShowTitleType _titleType
            {
                get;
                set;
            }

            // 左侧按钮回调
            public RoleShowWindowDelegate _buttonOneCallBack
            {
                get;
                set;
            }
            
            // 右侧按钮回调
            public RoleShowWindowDelegate _buttonTwoCallBack
            {
                get;
                set;
            }
            
            // 关闭按钮回调
            public RoleShowWindowDelegate _closeCallBack
            {
                get;
                set;
            }
            
            /// <summary>
            /// Defaults: right button shown and the get-role title; the callbacks start unset.
            /// </summary>
            public RoleShowViewInfo()
            {
                _roleInfoList = null;
                _showTwiceBtn = true;
                _buttonOneEvent = null;
                _buttonTwoEvent = null;
                _closeEvent = null;
                _titleType = RoleShowTitleType.GetRoleTitle;
            }

            /// <summary>
            /// 设置角色信息列表
            /// </summary>
            /// <param name="infos"></param>
            /// <returns></returns>
            public IRoleShowWindowInfo RoleInfos(List<TFBaseRoleInfo> infos)
            {
                // A null list is logged and the earlier list is kept.
                if (infos == null)
                {
                    Debug.LogError("RoleShowViewInfo | RoleInfos | infos = null");
                    return this;
                }

                if (_roleInfoList == null)
                {
                    _roleInfoList = new List<TFBaseRoleInfo>();
                }

                // The stored list is cleared and refilled with the caller's entries. New roles
                // therefore replace earlier ones rather than being appended, and later adds or
                // removes on the caller's list don't reach the window.
                _roleInfoList.Clear();
                for (int i = 0; i < infos.Count; ++i)
                {
                    _roleInfoList.Add(infos[i]);
                }

                return this;
            }
	
            /// <summary>
            /// 设置标题类型
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public IRoleShowWindowInfo SetTitleType(RoleShowTitleType type)
            {
                _titleType = type;
                return this;
            }
	
            /// <summary>
            /// 显示两个按钮
            /// </summary>
            /// <param name="flag"></param>
            /// <returns></returns>
            public IRoleShowWindowInfo ShowTwiceBtn(bool flag)
            {
                _showTwiceBtn = flag;
                return this;
            }

            /// <summary>
            /// 设置关闭按钮事件
            /// </summary>
            /// <param name="strEventName"></param>
            /// <returns></returns>
            public IRoleShowWindowInfo SetCloseEvent(string strEventName)
            {
                // Events are created on first use, so an event's type setter and its parameter
                // setter can run in either order and share one TmEvent.
                if (_closeEvent == null)
                {
                    _closeEvent = new TmEvent();
                }

                _closeEvent.type = strEventName;
                return this;
            }

            /// <summary>
            /// 设置左侧按钮事件
            /// </summary>
            /// <param name="strEventName"></param>
            /// <returns></returns>
            public IRoleShowWindowInfo BtnOneEvent(string strEventName)
            {
                if (_buttonOneEvent == null)
                {
                    _buttonOneEvent = new TmEvent();
                }

                _buttonOneEvent.type = strEventName;
                return this;
            }
            
            /// <summary>
            /// Once data is set here, the left button dispatches its event type together with this
            /// data.
            /// </summary>
            public IRoleShowWindowInfo BtnOneParameter(object eventData)
            {
                if (_buttonOneEvent == null)
                {
                    _buttonOneEvent = new TmEvent();
                }
                
                _buttonOneEvent.data = eventData;
                return this;
            }

            /// <summary>
            /// 设置右侧按钮事件
            /// </summary>
            /// <param name="strEventName"></param>
            /// <returns></returns>
            public IRoleShowWindowInfo BtnTwoEvent(string strEventName)
            {
                if (_buttonTwoEvent == null)
                {
                    _buttonTwoEvent = new TmEvent();
                }

                _buttonTwoEvent.type = strEventName;
                return this;
            }
            
            public IRoleShowWindowInfo BtnTwoParameter(object eventData)
            {
                if (_buttonTwoEvent == null)
                {
                    _buttonTwoEvent = new TmEvent();
                }
                
                _buttonTwoEvent.data = eventData;
                return this;
            }
            
            // 左侧回调
            public IRoleShowWindowInfo BtnOneCallBack(RoleShowWindowDelegate pcwDelegate)
            {
                // A null delegate is ignored, so a callback that has been set cannot be cleared
                // through this builder.
                if (pcwDelegate != null)
                {
                    _buttonOneCallBack = pcwDelegate;
                }

                return this;
            }
            
            // 右侧回调
            public IRoleShowWindowInfo BtnTwoCallBack(RoleShowWindowDelegate pcwDelegate)
            {
                if (pcwDelegate != null)
                {
                    _buttonTwoCallBack = pcwDelegate;
                }

                return this;
            }
            
            // 关闭UI回调
            public IRoleShowWindowInfo CloseCallBack(RoleShowWindowDelegate pcwDelegate)
            {
                if (pcwDelegate != null)
                {
                    _closeCallBack = pcwDelegate;
                }

                return this;
            }
        }
        #endregion
    }
}
