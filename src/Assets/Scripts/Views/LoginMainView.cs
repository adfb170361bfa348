/*
 * Runs the login screen and the startup sequence behind it. Init wires the guest and Facebook
 * buttons to dispatch login events. If resources were already loaded in an earlier run, it
 * attaches the popup components and shows the buttons at once. Otherwise it hides the buttons and
 * starts a chain: wait a few frames, ask the Android activity to close its splash, play the root
 * intro animation once per app version, then poll until the database, role XML, common asset
 * bundle and image deleter are ready. When all are ready it sets the static flag, attaches the
 * components and dispatches PreloadAssetsFinish; this path does not show the buttons itself.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using VELLAVO.Manager;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.command.api;
using VELLAVO.ApiModel;

namespace VELLAVO.Views
{
	public class LoginMainView : UIView
	{
		public LoginPopWindow  _popWindow { get; private set; }
		public CommonTipWindows  _tipWindows { get; private set; }

		Button _guestButton;
		Button _fbButton; 
		private float _anchoredPosBG_X = 119.65f;
		private Vector2 _sizeDelta = new Vector2(2313f, 992f);
		private Coroutine _playFBkSoundCorountine;
		/// <summary>
		/// Static, so it outlives this view instance; once set, any later Init skips the splash,
		/// animation and loading wait and takes the fast path.
		/// </summary>
		public static bool _isResourceComplete = false;	//开始游戏后，资源是否加载完成
		private const float SPECIAL_SCALE = 1.67f;
		/// <summary>
		/// Counted down by CloseSplash; with 2, the splash closes after two end-of-frame yields.
		/// </summary>
		private int _delayFramesForShowBg = 2;
		private const float _anchoredPosBG_Y = -17f;

		internal void Init()
		{		
			_guestButton = GetChildUIButton("Canvas/Login/Button_Tourist"); 
			_guestButton.onClick.AddListener(() =>
			{
				SoundManager.Instance().PlayActionSound("Login_ClickLoginBtn", 0f, true);
				dispatcher.Dispatch("GuestLogin");
			});

			_fbButton = GetChildUIButton("Canvas/Login/Button_FB"); 
			// A running wait is stopped before a new one starts, so rapid taps dispatch FBLogin
			// only once, 0.25 s after the last tap, although each tap still plays the click sound.
			_fbButton.onClick.AddListener(() =>
			{
				if (_playFBkSoundCorountine != null)
				{
					StopCoroutine(_playFBkSoundCorountine);
				}

				this._playFBkSoundCorountine = StartCoroutine(this.WaitForFacebookClickSound());
			});

			// On the slow path the buttons stay hidden and _popWindow and _tipWindows stay unset
			// until LoadResource's callback runs AddComps.
			if (!LoginMainView._isResourceComplete)
			{
				HideLoginBtns();
				this.StartCoroutine(this.CloseSplash());
			}
			else
			{
				AddComps();
				ShowLoginBtns();
			}
		}

		IEnumerator CloseSplash()
		{
			while (_delayFramesForShowBg > 0)
			{
				yield return Yielders.EndOfFrame;
				_delayFramesForShowBg--;
			}

			this.JavaCallCloseSplash();
			IsPlayStartAnimation();
		}

		private void IsPlayStartAnimation()
		{
			string key = "LoginAnimationVersion";
			string str = PlayerPrefs.GetString(key, "");
			var version = Application.version;
			// The intro plays when no version is available or the stored version differs, e.g.
			// stored "1.0" and current "1.1"; storing the new version first means it plays only
			// once per version.
			if (string.IsNullOrEmpty(version) || str != version)
			{
				PlayerPrefs.SetString(key, version);
				Animation root = GameObject.Find("Root").GetComponent<Animation>();
				root.Play();
				// LoadResource is delayed by the clip length so the resource wait starts after the
				// animation ends; Invoke looks the method up by name, so renaming LoadResource
				// breaks this call without a compile error.
				Invoke("LoadResource", root.clip.length);
			}
			else
			{
				LoadResource();
			}
		}
		/// <summary>
		/// Polls once per frame with no timeout, so it keeps running as long as any of the four
		/// readiness checks stays false.
		/// </summary>
		private IEnumerator  WaitLoadingResource(Action finishCallback)
		{
			while(true)
			{
				if (DBManager.Instance().IsInited && RoleModelInitHelper._ParseXmlCompleted && AssetBundleManager.Instance().v_IsCommonAssetBundleLoaded && LocalImageDeleter.IsInitDeletorFinish())
				{
					break;
				}
				yield return Yielders.EndOfFrame;
			}

			if(finishCallback != null)
			{
				finishCallback();
			}
		}

		public void  AddComps()
		{
			_popWindow = GetChildGameObject("Canvas/PopWindows").AddComponent<LoginPopWindow>();
			_tipWindows = GetChildGameObject("Canvas/TipWindows").AddComponent<CommonTipWindows>();
		}

		public void ShowLoginBtns()
		{
			_guestButton.gameObject.SetActive(true);
			_fbButton.gameObject.SetActive(true);
		}

		public void  HideLoginBtns()
		{
			_guestButton.gameObject.SetActive(false);
			_fbButton.gameObject.SetActive(false);
		}

		private void LoadResource()
		{
			this.StartCoroutine(WaitLoadingResource(()=>{
				// The flag is set before AddComps and the dispatch so a view created later takes
				// the fast path in Init.
				LoginMainView._isResourceComplete = true;

				AddComps();
				dispatcher.Dispatch("PreloadAssetsFinish");
			}));
		}

		private IEnumerator WaitForFacebookClickSound()
		{
			VELLAVO.Manager.SoundManager.Instance().PlayActionSound("Login_ClickLoginBtn", 0f, true);
			yield return Yielders.GetWaitForSeconds(0.25f);
			dispatcher.Dispatch("FBLogin");
		}

		private void JavaCallCloseSplash()
		{
			Debug.Log("JavaCallCloseSplash");
			// Uses the Android Java bridge to reach the current activity and call its
			// CloseSplashLogo method.
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			jo.Call ("CloseSplashLogo");
		}

		private void AdaptBgUI()
		{
			GameObject goImageBg = GetChildGameObject("Canvas/Login/Image_BG");
			var width = Screen.width;
			var height = Screen.height;
			var scale = width * 1f / height;
			// Width over height is compared with 1.67: 1920x1080 gives 1.78 and is left alone,
			// while 1024x768 gives 1.33, so the background moves to (119.65, -17) and is resized
			// to 2313x992.
			if (scale <= SPECIAL_SCALE)
			{
				Vector3 bgPos = goImageBg.GetComponent<RectTransform>().anchoredPosition3D;
				bgPos.x = _anchoredPosBG_X;
				bgPos.y = _anchoredPosBG_Y;

				goImageBg.GetComponent<RectTransform>().anchoredPosition3D = bgPos;
				goImageBg.GetComponent<RectTransform>().sizeDelta = _sizeDelta;
			}
		}
	}
}
