/*
 * Manages the popups stacked over the login screen. Init loads a backdrop mask and the confirm,
 * authorize and update-announcement windows, and moves the first two under the sibling TipWindows.
 * It also marks the announcement window as exclusive, registers for the Android back key and
 * applies saved sound and quality settings. Three lists share the state: _allShowWindows records
 * show order for escape handling, _exclusiveWindows registers exclusive views, and
 * _showLayerWindows stacks the exclusive ones. PrepShowWindow pushes a window onto the stack,
 * OnViewFadeOut pops it and restores the one below, and SetBackMaskStatus shows the mask only when
 * the top window is MiddleType.
 */
using UnityEngine;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.ApiModel;
using System;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace VELLAVO.Views
{
    public class LoginPopWindow : UIView
    {
		protected System.Collections.Generic.List<UIView> _exclusiveWindows = new System.Collections.Generic.List<UIView>();	//独占页面的弹出页面，一旦弹出后，同一时间只能有一个弹出
		protected System.Collections.Generic.List<UIView> _showLayerWindows = new System.Collections.Generic.List<UIView>();	//弹出页面的队列
		protected System.Collections.Generic.List<UIView> _allShowWindows = new System.Collections.Generic.List<UIView>();		//所有弹出页面的队列

        private GameObject _backMask;   //背景遮罩
        private Transform _commonTipsWindow;    //强提示 如：退出确认  公告  授权 

		protected ConfirmWindow _confirmWindow; 
		private UpdateAnnounceView _updateAnnounceView;
        protected CommonAuthorizeView _authorizeView;

		/// <summary>
		/// Milliseconds of the last accepted PrepShowWindow call, used to throttle rapid show
		/// requests.
		/// </summary>
		private long _lastShowViewTimestamp = 0;

        
        public void Init()
        {
            _backMask = LoadChildGameObjSync("BackMask", false);
            _backMask.SetActive(false); //默认不需要显示背景遮罩

            // Looks for a sibling named TipWindows; if there is none, the confirm and authorize
            // windows stay where LoadChildWindowSync put them.
            _commonTipsWindow = this.transform.parent.Find("TipWindows");

			_confirmWindow = LoadChildWindowSync<ConfirmWindow>("Common_Pop");
			if (null != _commonTipsWindow)
			{
				this._confirmWindow.transform.SetParent(_commonTipsWindow.transform);
				this._confirmWindow.transform.localPosition = Vector3.zero;
				this._confirmWindow.transform.localEulerAngles = Vector3.zero;
				this._confirmWindow.transform.localScale = Vector3.one;
			}
            
            _authorizeView = LoadChildWindowSync<CommonAuthorizeView>("Common_Authorize_Tips");
            if (null != _commonTipsWindow)
            {
                this._authorizeView.transform.SetParent(_commonTipsWindow.transform);
                this._authorizeView.transform.localPosition = Vector3.zero;
                this._authorizeView.transform.localEulerAngles = Vector3.zero;
                this._authorizeView.transform.localScale = Vector3.one;
            }

			_updateAnnounceView = LoadChildWindowSync<UpdateAnnounceView>("Common_VersionAnnouncement");
            if(_updateAnnounceView != null)
            {
				_updateAnnounceView.Init();
				MarkExclusiveWindow(_updateAnnounceView);   //标记页面
			}
            
			JavaCallAddEsapeListener();
			this._playBgMusic();

			// The stored float defaults to 1; exactly 1 selects High quality and any other value
			// selects Low.
			var flag = PlayerPrefs.GetFloat("ScreenQuality", 1f) == 1f;
			if (null != GameQualityManager.Instance())
			{
				GameQualityManager.Instance().SetQuality(flag ? GameQualityManager.QualityLevel.High : GameQualityManager.QualityLevel.Low);
			}
        }

		void _playBgMusic()
		{
			// Re-applies the stored on/off state of the background sound.
			if(SoundManager.Instance()._backgroundSoundOpen)
			{
				SoundManager.Instance().OpenBackgroundSound(false);
			}
			else
			{
				SoundManager.Instance().CloseBackgroundSound(false);
			}
		}
        
        /// <summary>
        /// 标记独占窗口
        /// </summary>
        protected void MarkExclusiveWindow(UIView view)
        {
            if(view == null)
            {
                return;
            }
            
            // A view already in the list is logged and not added again, so the exclusive registry
            // holds no duplicates.
            bool bHave = false;
            foreach(UIView win in _exclusiveWindows)
            {
                if(view == win)
                {
                    bHave = true;
                }
            }
            
            if(bHave)
            {
                Debug.Log(StringBuilderHelper.GetPathString(new string[]{"view:", view.name, " have marked"}));
                return;
            }
            else
            {
                _exclusiveWindows.Add(view);
            }
        }

		//使视图变为活跃状态
		protected bool  PrepShowWindow(UIView view)
		{
			if(view == null)
			{
				return false;
			}

			// Ticks divided by TicksPerMillisecond gives milliseconds.
			long timestamp = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			// A show within 200 ms of the last accepted one is rejected: last 1000, now 1150 gives
			// 1200 > 1150, so it returns false without showing anything.
			if((_lastShowViewTimestamp + 200) > timestamp)
				{
					return false;
				}
			_lastShowViewTimestamp = timestamp;

			// Moves the view to the last sibling index so it renders above the other children.
			if(this.transform.childCount <= 0)
			{
				view.transform.SetSiblingIndex(0);
			}
			else
			{
				view.transform.SetSiblingIndex(this.transform.childCount - 1);
			}

			// Remove then Add moves an already-listed view to the end instead of listing it twice,
			// so escape targets the most recently shown window.
			_allShowWindows.Remove(view);
			_allShowWindows.Add(view);

			// Non-exclusive windows fade in without touching the stack or the back mask.
			if(!IsExclusiveWindow(view))
			{
				view._publishFadeOut = true;
				view.FadeIn();
				return true;
			}

			// Removing first means re-showing an exclusive window moves it to the top of the stack
			// rather than stacking it twice.
			_showLayerWindows.Remove(view);	//先清理引用

			if(_showLayerWindows.Count <= 0)
			{				
				view._publishFadeOut = true;
				view.FadeIn();

				_showLayerWindows.Add(view);

				SetBackMaskStatus(true);
				return true;
			}

			// Covered windows fade out with _publishFadeOut false and stay in _showLayerWindows,
			// so OnViewFadeOut can bring the newest of them back later.
			foreach(UIView win in _showLayerWindows)
			{
				win._publishFadeOut = false;
				win.FadeOut();
			}
			view._publishFadeOut = true;
			view.FadeIn();

			_showLayerWindows.Add(view);

			SetBackMaskStatus(true);
			return true;
		}

		//隐藏所有的弹出层中的视图
		public void  HideAllShowWindow()
		{
			if(_showLayerWindows.Count <= 0)
			{
				return;
			}

			// Only fades the stacked windows out; none of the lists are cleared.
			for(int i = 0; i < _showLayerWindows.Count; i++)
			{
				_showLayerWindows[i]._publishFadeOut = false;
				_showLayerWindows[i].FadeOut();
			}

			SetBackMaskStatus(false);
		}

        protected bool IsExclusiveWindow(UIView view)
        {
            bool  isExclusiveWindow = false;
            foreach(UIView win in _exclusiveWindows)
            {
                if(view == win)
                {
                    isExclusiveWindow = true;
                    break;
                }
            }
            return isExclusiveWindow;
        }

        public void  OnViewFadeOut(UIView view)
        {
			// Every faded-out view leaves the show-order list; only exclusive ones also affect the
			// stack and mask.
			_allShowWindows.Remove(view);

            if(!IsExclusiveWindow(view))
            {
                return;
            }
            
            _showLayerWindows.Remove(view);
            if(_showLayerWindows.Count <= 0)
            {
                SetBackMaskStatus(false);
                return;
            }

            // Restores the window below: with A shown and then B shown (A faded out), B fading out
            // leaves [A]; A is inactive, so it is moved to the top, faded in and the mask is
            // updated.
            if(!_showLayerWindows[_showLayerWindows.Count - 1].gameObject.activeInHierarchy)
            {
				if(this.transform.childCount <= 0)
				{
				_showLayerWindows[_showLayerWindows.Count - 1].transform.SetSiblingIndex(0);
				}
				else
				{
				_showLayerWindows[_showLayerWindows.Count - 1].transform.SetSiblingIndex(this.transform.childCount - 1);
				}

                _showLayerWindows[_showLayerWindows.Count - 1]._publishFadeOut = true;
                _showLayerWindows[_showLayerWindows.Count - 1].FadeIn();
                SetBackMaskStatus(true);
            }
        }

        public virtual void  OnHandleEsapeEvent()
		{
			// Escape acts on the most recently shown window; confirm and authorize windows get
			// HandleClose first, then every window gets OnPressEscape(true).
			if(_allShowWindows.Count > 0)
			{
				UIView view = _allShowWindows[_allShowWindows.Count - 1];
				if(null != view)
				{
					if(view == _confirmWindow)
					{
						_confirmWindow.HandleClose();
					}
                    if(view == _authorizeView)
                    {
                        _authorizeView.HandleClose();
                    }
					view.OnPressEscape(true);
				}
			}
			else
			{
				// With no popup open, escape plays a sound and asks to leave the current scene.
				SoundManager.Instance().PlayActionSound ("CommonOpenPopWindow", 0f, true);
                
                dispatcher.Dispatch("ApplyOutCurrentScene");
                SetBackMaskStatus(false);
			}
		}


        public void  SetBackMaskStatus(bool isActive)
        {
            // The mask is always turned off first and turned back on only when isActive is true
            // and the stack's top window is MiddleType.
            _backMask.SetActive(false);
            if(_showLayerWindows.Count <= 0)
            {
                return;
            }
            
            if(_showLayerWindows[_showLayerWindows.Count - 1]._popUpViewType != PopUpViewType.MiddleType)
            {
                return;
            }
            
            _backMask.SetActive(isActive);
        }


		public void ShowConfirmWindow(IConfirmWindowInfo windowInfo)
		{
			PrepShowWindow(_confirmWindow);
			_confirmWindow.SetWindowInfo(windowInfo);
		}

		public void HideConfirmWindow()
		{
			if(_confirmWindow != null)
			{
				_confirmWindow.FadeOut(false);
			}
		}
        
        public void ShowAuthorizeWindow(ICommonAuthorizeInfo windowInfo)
        {
            if(_authorizeView != null)
            {
                PrepShowWindow(_authorizeView);
                _authorizeView.SetWindowInfo(windowInfo);
            }
        }

        public void HideAuthorizeWindow()
        {
            if (_authorizeView != null)
            {
                _authorizeView.FadeOut(false);
            }
        }

        #region //新版本提示界面功能
		/// <summary>
		/// _updateAnnounceView is used here without the null check Init applies to it.
		/// </summary>
		public void ShowUpdateAnnounceView(bool isForcedUpdate, VersionInfo versionInfo)
		{
			PrepShowWindow(_updateAnnounceView);
			_updateAnnounceView.RefreshUpdateMsg(isForcedUpdate, versionInfo);
		}
        #endregion

		protected override void OnDestroy()
		{
			base.OnDestroy();
			StopAllCoroutines();
        }

        #region //android 返回键事件监听
        private void JavaCallAddEsapeListener()
        {
            Debug.Log("JavaCallRegisterEsapeListener");
            // The native side is given this GameObject's name and the handler's name, so renaming
            // either breaks the callback; OnPressAndroidEsape is private and reached only by that
            // name.
            string[] args = new string[] { this.gameObject.name, "OnPressAndroidEsape" };
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("RegisterEsapeListener", args);
        }

        private void OnPressAndroidEsape(string key)
        {
			// The back key is ignored while the scene-loading screen is showing.
			if(SceneLoadingManager.Instance().IsShowLoading)
			{
				return;
			}

            // Only the key "EsapeEvent" is turned into a CodeKeyEscapeEvent dispatch, which the
            // mediator routes back to OnHandleEsapeEvent.
            if(key == "EsapeEvent")
            {
                dispatcher.Dispatch("CodeKeyEscapeEvent");
            }
        }
        #endregion
    }
}
