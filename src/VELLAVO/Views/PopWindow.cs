/*
 * Manages the hall's pop-up windows as a stack in _showLayerWindows, with the last entry on top.
 * PrepShowWindow pushes a window, and an exclusive one fades out every window already shown;
 * OnViewFadeOut pops a closed window and, if it was exclusive, re-shows windows from the nearest
 * remaining exclusive one upward. SetBackMaskStatus keeps the dimming mask and the hall center
 * mode in step with the top window's type. Init must run before any Show method because it loads
 * the child windows and the mask; it also registers an Android back-key listener whose filtered
 * presses are dispatched as CodeKeyEscapeEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

using strange.extensions.dispatcher.api;
using VELLAVO.Manager;
using VELLAVO.Views;
using DG.Tweening;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{

    /// <summary>
    /// 弹窗 只能是厅内弹窗
    /// </summary>
    public class PopWindow : UIView
    {
		/** 弹窗遮罩 */
		protected GameObject _backMask = null;

		/** 弹窗底部容器 */
		protected Transform _commonTipsWindow = null;

        /** 二次弹窗 */
        protected ConfirmWindow _confirmWindow;

        /** 领奖弹窗 */
        protected ReceiveRewardWindow _rewardWindow;

		/** 通用奖励弹窗 */
		protected CommonRewardPopView _commonRewardPopView;

		/** 通用角色展示弹窗 */
		protected CommonRoleShowView _roleShowView;

        /** 授权弹窗 */
        protected CommonAuthorizeView _authorizeView;

        /** 通用帮助弹窗 */
        protected HelpPopView _helpPopView;

        /** 破产奖励弹窗*/
        protected BankruptAwardTipView _bankruptAwardTipView;

        /** 升级奖励界面 */
        protected LevelUpView _levelUpView;

        /** 独占窗口列表  */
        protected List<UIView> _exclusiveWindows = new List<UIView>();

		/** 正在表现出来的窗口 */
		protected List<UIView> _showLayerWindows = new List<UIView>();

		/// <summary>
		/// Children are loaded synchronously; the reward, role show and help views are marked
		/// exclusive, while the confirm and bankrupt views are not.
		/// </summary>
		public void Init()
		{
            Debug.Log("PopWindowInit");

			// The mask starts hidden; only SetBackMaskStatus and OnViewFadeOut turn it on.
			_backMask = LoadChildGameObjSync("BackMask", false);
			_backMask.SetActive(false);

			_commonRewardPopView = LoadChildWindowSync<CommonRewardPopView>("CommonRewardPop");
            MarkExclusiveWindow(_commonRewardPopView);

			_roleShowView = LoadChildWindowSync<CommonRoleShowView>("RoleShow");
			_roleShowView.Init();
            MarkExclusiveWindow(_roleShowView);

			_helpPopView = LoadChildWindowSync<HelpPopView>("HelpPopUp");
            MarkExclusiveWindow(_helpPopView);

			//less下的canvas，排在平台之上，不能使用TransitionWindow的dialogs音效
            _commonTipsWindow = GameObject.Find("TipWindows").transform;
            _confirmWindow = LoadChildWindowSync<ConfirmWindow>("Common_Pop");

            // The TipWindows object must exist in the scene when Init runs; moving the confirm
            // window under it takes the window out of this view's children.
            _confirmWindow.transform.SetParent(_commonTipsWindow, false);

            _bankruptAwardTipView = LoadChildWindowSync<BankruptAwardTipView>("BankruptRewardTip");
            _bankruptAwardTipView.Init();

            JavaCallAddEsapeListener();
		}

		/// <summary>
		/// 将window设置为独占型window
		/// </summary>
		protected void MarkExclusiveWindow(UIView view)
		{
		    // Null is ignored and duplicates are not added, so marking a view twice has no further
		    // effect.
		    if (view == null)
			{
				return;
			}

			if (!_exclusiveWindows.Contains(view))
			{
				_exclusiveWindows.Add(view);
			}
		}
		/// <summary>
		/// 准备显示window
		/// </summary>
		protected virtual bool PrepShowWindow(UIView view)
		{
			if (view == null)
			{
				return false;
			}

            Debug.Log("PrepShowWindow:view = " + view.name);

            //修改实例化位置Index
            if (transform.childCount > 0)
            {
                // SetSiblingIndex(childCount - 1) moves the view to the last slot, so it draws
                // above the other children.
                view.transform.SetSiblingIndex(transform.childCount - 1);
            }
			// Removing first means a window shown again moves to the top of the stack rather than
			// appearing twice.
			_showLayerWindows.Remove(view);
			// A normal window stacks on top without touching the mask or any window below it.
			if (!IsExclusiveWindow(view))
			{
				view._publishFadeOut = true;
				view.FadeIn();
				_showLayerWindows.Add(view);
                return true;
			}

			// The first exclusive window on an empty stack turns the mask on and, in the Lobby
			// scene only, announces that hall views have begun to show.
			if (_showLayerWindows.Count <= 0)
			{
				//如果没有其他窗口，并且本窗口是独占窗口
				view._publishFadeOut = true;
				view.FadeIn();
				_showLayerWindows.Add(view);
				SetBackMaskStatus(true);
                if(SceneManager.GetActiveScene().name.Equals("Lobby"))
                    dispatcher.Dispatch("HallHasViewsBeginToShow"); 
                             
                return true;
            }

            //如果进来新的独占窗口，那么先隐藏已显示的窗口
            foreach (var closeAllWindow in _showLayerWindows)
			{
				// Covered windows are faded out but kept in the stack, so OnViewFadeOut can bring
				// them back when this exclusive window closes.
				closeAllWindow._publishFadeOut = false;
				closeAllWindow.FadeOut();
			}

			//自己本身显示出来
			view._publishFadeOut = true;
			view.FadeIn();
			_showLayerWindows.Add(view);

			//打开滤镜
			SetBackMaskStatus(true);
            return true;
		}

        /// <summary>
        /// 隐藏全部显示弹框
        /// </summary>
        public void HideAllShowWindow()
        {
            if (_showLayerWindows.Count <= 0)
            {
                return;
            }
            // Index 0 is taken as many times as the list held, so afterwards the stack is empty
            // and SetBackMaskStatus(false) hides the mask and shows the hall center mode.
            int showWindowCount = _showLayerWindows.Count;
            for (int i = 0; i < showWindowCount; ++i)
            {
                UIView closeAllWindow = _showLayerWindows[0];
                closeAllWindow._publishFadeOut = false;
                closeAllWindow.FadeOut();
                _showLayerWindows.RemoveAt(0);
            }
            SetBackMaskStatus(false);
        }

		/// <summary>
		/// 是否为独占型window
		/// </summary>
		protected bool IsExclusiveWindow(UIView view)
		{
			return _exclusiveWindows.Contains(view);
		}

		/// <summary>
		/// 弹窗收到关闭消息
		/// </summary>
		public void OnViewFadeOut(UIView view)
		{
			//不管是独占还是普通的窗口，都要从显示队列中移除
			_showLayerWindows.Remove(view);

			//1)如果所有的都关闭了，那么就自己关掉滤镜
			if (_showLayerWindows.Count <= 0)
			{
				SetBackMaskStatus(false);
                if (SceneManager.GetActiveScene().name.Equals("Lobby"))
                    dispatcher.Dispatch("HallAllViewsFadeOut");
				return;
			}


            // Closing a normal window re-shows nothing, since it covered no other window.
            if (!IsExclusiveWindow(view))
            {
                return;
            }

			//2)如果自己是独占窗口关闭的时候，需要重新显示出来独占窗口之上的窗口
			int lastIndex = _showLayerWindows.Count - 1;
			// If no exclusive window remains, unblockIndex stays at the top entry and only that
			// window is re-shown. Example: with [A, B(exclusive), C] left, the search stops at
			// index 1, so B and C fade in, C last and therefore on top.
			int unblockIndex = lastIndex;

			//从最后开始往前找
			for (var i = _showLayerWindows.Count - 1; i >= 0; i--)
			{
				if (IsExclusiveWindow(_showLayerWindows[i]))
				{
					unblockIndex = i;
					break;
				}
			}
		 
			//把所有的window都设置为显示状态
			for (var i = unblockIndex; i <= lastIndex; i++)
			{
				var unblockWindow = _showLayerWindows[i];
				// Calling SetAsLastSibling in ascending order restores the stack's draw order.
				unblockWindow.transform.SetAsLastSibling();
				unblockWindow._publishFadeOut = true;
				unblockWindow.FadeIn();
			}
		

			// The mask follows the lowest re-shown window: on only for MiddleType, off for
			// full-screen and any other type.
			var unblockWin = _showLayerWindows[unblockIndex];
			if (unblockWin._popUpViewType == PopUpViewType.MiddleType)
			{
				_backMask.SetActive(true);
			}
			else if (unblockWin._popUpViewType == PopUpViewType.FullScreenType)
			{
				_backMask.SetActive(false);
			}
			else
			{
				_backMask.SetActive(false);
			}

		} 

		/// <summary>
		/// 处理退出消息
		/// </summary>
		public virtual void OnHandleEsapeEvent()
		{
			//有正在演示的window
			if (_showLayerWindows.Count > 0)
			{
				//1）关闭最上层的窗口
				var lastShowWin = _showLayerWindows[_showLayerWindows.Count - 1];

				if (null != lastShowWin)
				{
					// The confirm and authorize windows first get HandleClose; every top window
					// then receives OnPressEscape(true).
					if (lastShowWin == _confirmWindow)
					{
						_confirmWindow.HandleClose();
					}

                    if(lastShowWin == _authorizeView)
                    {
                        _authorizeView.HandleClose();
                    }

					lastShowWin.OnPressEscape(true);
				}
			}
			//没有正在演示的window
			else
			{
				// With no window open, escape plays the pop-up sound and requests leaving the
				// current scene.
				SoundManager.Instance().PlayActionSound("CommonOpenPopWindow");

				dispatcher.Dispatch("ApplyOutCurrentScene");
				SetBackMaskStatus(false);
			}
		}

		/// <summary>
		/// 设置弹窗背景UI是否可用
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetBackMaskStatus(bool isActive){
			// The mask is first hidden and center mode shown; with an empty stack that is the
			// final state whatever isActive is.
			_backMask.SetActive(false);
			dispatcher.Dispatch ("ShowHallCenterMode");
			if (_showLayerWindows.Count <= 0) {
				return;
			}
			if (isActive) {
				dispatcher.Dispatch ("HideHallCenterMode");
			} else {
				dispatcher.Dispatch ("ShowHallCenterMode");
			}

            // Otherwise isActive hides or shows the center mode, and the mask is shown only when
            // the top window is MiddleType.
            if (_showLayerWindows[_showLayerWindows.Count - 1]._popUpViewType == PopUpViewType.MiddleType) {
                _backMask.SetActive(isActive);
			}
		}

        /// <summary>
        /// 显示奖励弹窗
        /// </summary>
        public void ShowRewardWindow(CommonRewardWindow windowInfo) {
            _commonRewardPopView.SetRewardWindowInfo(windowInfo);
            PrepShowWindow(_commonRewardPopView);
        }

        /// <summary>
        /// 显示角色展示弹窗
        /// </summary>
        public void ShowRoleShowView(IRoleShowWindowInfo info) {
            PrepShowWindow(_roleShowView);
            _roleShowView.SetWindowInfo(info);
        }

        public void ShowHelpPopView() {
            PrepShowWindow(_helpPopView);
        }

        /// <summary>
        /// 显示二次弹窗
        /// </summary>
        public void ShowConfirmWindow(IConfirmWindowInfo windowInfo) {
            if (_confirmWindow != null) {

                PrepShowWindow(_confirmWindow);
                _confirmWindow.SetWindowInfo(windowInfo);
            }
        }

        /// <summary>
        /// 隐藏二次弹窗
        /// </summary>
        public void HideConfirmWindow() {
            if (_confirmWindow != null) {
                _confirmWindow.FadeOut();
            }
        }

        /// <summary>
        /// 显示授权弹窗
        /// </summary>
        public void ShowAuthorizeWindow(ICommonAuthorizeInfo windowInfo)
        {
            // Does nothing while _authorizeView is null.
            if (_authorizeView != null)
            {
                PrepShowWindow(_authorizeView);
                _authorizeView.SetWindowInfo(windowInfo);
            }
        }

        public void HideAuthorizeWindow()
        {
            if (_authorizeView != null)
            {
                _authorizeView.FadeOut();
            }
        }

        public void ShowBankruptAwardView(BankruptAwardNotify awardinfo)
        {
            // Shown directly without PrepShowWindow, so this view never enters the stack or
            // changes the mask; with zero or one child the index becomes 0.
            if (transform.childCount - 1 <= 0)
            {
                _bankruptAwardTipView.transform.SetSiblingIndex(0);
            }
            else
            {
                _bankruptAwardTipView.transform.SetSiblingIndex(transform.childCount - 1);
            }

            _bankruptAwardTipView.SetBankruptAward(awardinfo);
            _bankruptAwardTipView.FadeIn();
        }

        #region IEvents
        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();
        }

        /// <summary>
        /// Milliseconds of the last accepted escape press; 0 lets the first press through.
        /// </summary>
        private long _lastEscapeTimestamp = 0;
        void JavaCallAddEsapeListener()
        {
            Debug.Log("JavaCallRegisterEsapeListener");
            // Passes this GameObject's name and the name of OnPressAndroidEsape to the Java
            // RegisterEsapeListener method on the current Unity activity.
            object[] parameters = new object[2] { gameObject.name, "OnPressAndroidEsape" };

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("RegisterEsapeListener", parameters);
        }

        /// <summary>
        /// Presses are dropped while the loading screen shows or a reconnect retry is running, and
        /// only the key string EsapeEvent is handled.
        /// </summary>
        void OnPressAndroidEsape(string key)
        {

            //这里过滤一些连续点击直接退出游戏的BUG
            if (SceneLoadingManager.Instance().IsShowLoading)
                return;
            //NetReconnectState中的IsRetryConnecting为真 
            if (NetReconnectState.IsRetryConnecting)
                return;
            //Esape事件拦截 双击之间小于250ms的，不触发返回事件
            if (key == "EsapeEvent")
            {
                // Ticks divided by TicksPerMillisecond give milliseconds; a press 200 ms after the
                // last accepted one fails the check (last + 250 > now) and is dropped, while one
                // 300 ms later passes and becomes the new reference.
                long curTimestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                if (_lastEscapeTimestamp + 250 > curTimestamp)
                {
                    Debug.Log("UNITY_EDITOR KeyCode.Escape time less than 250");
                    return;
                }
                _lastEscapeTimestamp = curTimestamp;

                dispatcher.Dispatch("CodeKeyEscapeEvent");
            }
        }
        #endregion
    }
}
