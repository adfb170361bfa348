/*
 * Owns the shared tip views and the scene loading screen. Init fills two tables keyed by tip type:
 * one of creators, which load a prefab child on first use and cache the tip view attached to it,
 * and one of hiders. ShowTipWindows runs the creator for the config's type and passes the config
 * to that view's ShowTip; HideTipWindows runs the matching hider. The loading view is loaded in
 * Init and moved to the end of the child list whenever it is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Manager;
using strange.extensions.signal.impl;

namespace VELLAVO.Views
{
    /// <summary>
    /// Only five values get a creator and a hider in Init: top, middle, middle with points,
    /// authorize and recharge success. Show and hide requests for any other value do nothing here.
    /// </summary>
    public enum Type_Common_Tip
    {
        Type_Middle_Common_Tip,                // 操作 
		Type_Middle_Common_Tip_With_Points,
        Type_Top_Common_Tip,                   // 操作 
        Type_Create_Room,                      // 操作 
        Type_Join_Room,                        // 操作 
        Type_Back_Create_Room_First,           // 操作 需要先退出房间才可以创建房间
        Type_LaoBao_Can_Back,                  // 操作 老板强制撤销有人不满
        Type_LaoBao_Back_Lose,                 // 老板撤销扣除分数
        Type_CardSkinUsedTime_Up,              // 牌皮使用次数完毕
		Type_CardSkin_Duration_Up,  		   // 牌皮使用时间完毕
        Type_SelectCity,                       // 城市选择窗口
        Type_PhotoFrameUsedTime_Up,            // 头像框使用时间到期
        Type_TableSkinUsedTime_Up,             // 桌皮使用时间完毕
		Type_CardSkinManual_TimeUp,			   // 牌皮正在手动
		Type_CardSkin_Time_Out,				   // 牌皮单局超时关闭
		Type_Authorize_Common_Tip,			   // 付款链接确认框
		Type_Recharge_Success_Tip,			   // 支付成功提示窗口
    }

    /// <summary>
    /// 常用提示（可以作为提示窗口使用）
    /// </summary>
    public class CommonTipWindows : UIView
    {
        /// <summary>
        /// Each view stays null until its first show request and is then reused for every later
        /// one.
        /// </summary>
        private CommonTipView _MiddleTipView = null;
        private CommonTipView _TopTipView = null;
		private CommonTipView _ConnectTipView = null;
		private CommonTipView _AuthorizeTipView = null;
		private CommonTipView _RechargeSuccessTipView = null;

        protected SceneLoadingView _sceneLoadingView;
        
        /// <summary>
        /// Filled by Init, which must run once before any show or hide; a second Init would throw,
        /// since Dictionary.Add rejects a key already present.
        /// </summary>
        private Dictionary<Type_Common_Tip, Func<CommonTipView>> _createWindowDic = new Dictionary<Type_Common_Tip, Func<CommonTipView>>();
        private Dictionary<Type_Common_Tip, Action> _hideWindowDic = new Dictionary<Type_Common_Tip, Action>();

        /// <summary>
        /// 初始化所需要的数据
        /// </summary>
        public void Init()
        {
            _createWindowDic.Add(Type_Common_Tip.Type_Top_Common_Tip, CreateTopCommonTip);
            _createWindowDic.Add(Type_Common_Tip.Type_Middle_Common_Tip, CreateMiddleCommonTip);
			_createWindowDic.Add(Type_Common_Tip.Type_Middle_Common_Tip_With_Points, CreateConnectCommonTip);
			_createWindowDic.Add(Type_Common_Tip.Type_Authorize_Common_Tip, CreateAuthorizeTip);
			_createWindowDic.Add(Type_Common_Tip.Type_Recharge_Success_Tip, CreateRechargeSuccessTip);

            _hideWindowDic.Add(Type_Common_Tip.Type_Top_Common_Tip, HideTopTip);
            _hideWindowDic.Add(Type_Common_Tip.Type_Middle_Common_Tip, HideMiddleTip);
			_hideWindowDic.Add(Type_Common_Tip.Type_Middle_Common_Tip_With_Points, HideConnectTip);
			_hideWindowDic.Add(Type_Common_Tip.Type_Authorize_Common_Tip, HideAuthorizeTip);
			_hideWindowDic.Add(Type_Common_Tip.Type_Recharge_Success_Tip, HideRechargeSuccessTip);

            // The scene-loading methods below all use this view, so they need Init to have run.
            _sceneLoadingView = LoadChildWindowSync<SceneLoadingView>("Common_Loading");
		}

        private CommonTipView CreateMiddleCommonTip()
        {
            if(null == _MiddleTipView)
            {
                // The first request loads the Common_Tips child and attaches a CommonTip to it;
                // later requests return the cached view.
                GameObject obj = LoadChildGameObjSync("Common_Tips", true);
                _MiddleTipView = obj.AddComponent<CommonTip>();
            }

            return _MiddleTipView;
        }

        private CommonTipView CreateTopCommonTip()
        {
            if (null == _TopTipView)
            {
                GameObject obj = LoadChildGameObjSync("Common_TopTips", true);

                _TopTipView = obj.AddComponent<CommonTopTip>();
            }
            return _TopTipView;
        }

		private CommonTipView CreateConnectCommonTip()
		{
			if (null == _ConnectTipView)
			{
				GameObject obj = LoadChildGameObjSync("Common_Connecting_Tips", true);
                _ConnectTipView = obj.AddComponent<CommonConnectTip>();
			}
			return _ConnectTipView;
		}

		private CommonTipView CreateAuthorizeTip()
		{
			if (null == _AuthorizeTipView)
			{
				GameObject obj = LoadChildGameObjSync("NotAuthorized", true);
				_AuthorizeTipView = obj.AddComponent<CommonAuthorizeTip>();
			}
			return _AuthorizeTipView;
		}

		private CommonTipView CreateRechargeSuccessTip()
		{
			if (null == _RechargeSuccessTipView) 
			{
				GameObject obj = LoadChildGameObjSync ("Tip_RechargeSuccess", true);
				_RechargeSuccessTipView = obj.AddComponent<TipRechargeSuccessView>();
			}
			return _RechargeSuccessTipView;
		}

		/// <summary>
		/// Hiders call the view's Hide rather than its HideTip, and do nothing for a tip that was
		/// never created.
		/// </summary>
		private void HideConnectTip()
		{
		    if (_ConnectTipView != null)
		    {
		        _ConnectTipView.Hide();
		    }
		}

        private void HideMiddleTip()
        {
            if (_MiddleTipView != null)
            {
                _MiddleTipView.Hide();
            }
        }

        private void HideTopTip()
        {
            if (_TopTipView != null)
            {
                _TopTipView.Hide();
            }
        }

		private void HideAuthorizeTip()
		{
			if (_AuthorizeTipView != null)
			{
				_AuthorizeTipView.Hide();
			}
		}

		private void HideRechargeSuccessTip()
		{
			if (_RechargeSuccessTipView != null)
			{
				_RechargeSuccessTipView.Hide();
			}
		}
        /// <summary>
        /// 展示各个提示窗口
        /// </summary>
        public void ShowTipWindows(TipParamConfig pTipParamConfig)
        {
            if (pTipParamConfig == null)
            {
                Debug.LogError("CommonTipMediator | ShowTipWindows() | pTipParamConfig = null");
                return;
            }
            
            // Types with no registered creator, or whose creator returns null, are ignored; for
            // example, a Type_Create_Room config shows nothing.
            if (_createWindowDic.ContainsKey(pTipParamConfig.TypeCommonTip) && _createWindowDic[pTipParamConfig.TypeCommonTip] != null)
            {
                CommonTipView curView = _createWindowDic[pTipParamConfig.TypeCommonTip]();
                if (curView != null)
                {
                    curView.ShowTip(pTipParamConfig);
                }
            }
        }

        /// <summary>
        /// 隐藏提示窗口
        /// </summary>
        public void HideTipWindows(Type_Common_Tip tipType)
        {
            // Unregistered types are ignored.
            if (_hideWindowDic.ContainsKey(tipType) && _hideWindowDic[tipType] != null)
            {
                _hideWindowDic[tipType]();
            }
        }

        /// <summary>
        /// Moves the loading view to the last sibling index so it draws over the other children;
        /// with 4 children it goes to index 3. With one child or none the index is 0. Its cancel
        /// button is hidden after it is shown.
        /// </summary>
        public void ShowSceneLoading()
        {
            if (this.transform.childCount - 1 <= 0)
            {
                _sceneLoadingView.transform.SetSiblingIndex(0);
            }
            else
            {
                // 保证最后一个Loading界面是加载界面
                _sceneLoadingView.transform.SetSiblingIndex(this.transform.childCount - 1);
            }

            _sceneLoadingView.Show();
            _sceneLoadingView.HideCancelButton();
        }

        /// <summary>
        /// Cancel, Ready and Hide are passed straight to the single loading view.
        /// </summary>
        public void CancelSceneLoading()
        {
            _sceneLoadingView.Cancel();
        }

        public void SceneReadyLoading()
        {
            _sceneLoadingView.Ready();
        }

        public void HideSceneLoading()
        {
            _sceneLoadingView.Hide();
        }

        /// <summary>
        /// Same placement and display as ShowSceneLoading, on the same loading view.
        /// </summary>
        public void ShowModeBigLoading()
        {
            if (this.transform.childCount - 1 <= 0)
            {
                _sceneLoadingView.transform.SetSiblingIndex(0);
            }
            else
            {
                // 保证最后一个Loading界面是加载界面
                _sceneLoadingView.transform.SetSiblingIndex(this.transform.childCount - 1);
            }

            _sceneLoadingView.Show();
            _sceneLoadingView.HideCancelButton();
        }

        public void HideModeBigLoading()
        {
            _sceneLoadingView.Hide();
        }

    }
}
