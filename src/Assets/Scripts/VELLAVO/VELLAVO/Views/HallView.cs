/*
 * Hosts the hall screen. Init attaches the pop-window, frame, guide and tip views to named
 * children, creates a NetReconnectManager child bound to this view's dispatcher, and records the
 * screen size. Red-point and lobby-button requests go to the HallUiPanel held by the frame view
 * and are dropped while that panel doesn't exist. When the application regains focus at a screen
 * size different from the one recorded in Init, the view calls ResetLandscape on the current
 * Android activity after a short delay.
 */
using System.Collections;
using UnityEngine;
using strange.extensions.mediation.impl;
using UnityEngine.UI;
using VELLAVO.Manager;
using VELLAVO.CtrlEvent;
using strange.extensions.mediation.api;
using strange.extensions.dispatcher.api;

namespace VELLAVO.Views
{
	public class HallView : UIView
	{
		/// <summary>
		/// the frame view of hall.
		/// </summary>
		public HallFrameView _hallFrameView { get; private set; }

		/// <summary>
		/// the pop windows of hall.
		/// </summary>
		public HallPopWindow _hallPopWindows { get; private set; }
		
		/// <summary>
		/// the guide view of hall.
		/// </summary>
		public NoviceGuideLobbyView _lobbyGuideView { get; private set; }
		
		/// <summary>
		/// the tip window of hall.
		/// </summary>
		public CommonTipWindows _commonTipWindows { get; private set; }
        /// <summary>
        /// Created only once, even if Init runs again.
        /// </summary>
        private NetReconnectManager _netReconnectView;
        /// <summary>
        /// Screen size recorded in Init and never updated here, so every focus regain at a
        /// different size starts another landscape reset.
        /// </summary>
        private int _stableScreenWidth;
        private int _stableeScreenHeight;
        #region init
			
		/// <summary>
		/// init
		/// </summary>
		public void Init()
		{			
			//init the pops view.
			_hallPopWindows = GetChildGameObject("PopWindows").AddComponent<HallPopWindow>();
            //init the framework of hall.
            _hallFrameView = GetChildGameObject("RootHallCanvas").AddComponent<HallFrameView>();
            // A coroutine's first step runs inside StartCoroutine, so the buttons are disabled
            // right away and re-enabled about one second later.
            StartCoroutine(HallBtnController());
            //init the guide view.
            _lobbyGuideView = GetChildGameObject("GuideRoot").AddComponent<NoviceGuideLobbyView>();
            //init the tip windows view.
            _commonTipWindows = GetChildGameObject("TipWindows").AddComponent<CommonTipWindows>();
            if (null == _netReconnectView)
            {
                GameObject netReconObj = new GameObject();
                netReconObj.transform.SetParent(base.transform);
                netReconObj.name = "NetReconnectObj";
                _netReconnectView = netReconObj.AddComponent<NetReconnectManager>();
                _netReconnectView.Init(this.dispatcher);
            }
            _stableScreenWidth = Screen.width;
            _stableeScreenHeight = Screen.height;
        }
        /// <summary>
        /// 让按钮先处于unActive
        /// </summary>
        private IEnumerator HallBtnController()
        {
            SetLobbyBtnStatus(false);
            yield return Yielders.GetWaitForSeconds(1);
            SetLobbyBtnStatus(true);
        }
        #endregion
		public void ShowHallWinNumAnim(string winCount)
        {
           
        }

        #region implements.
		/// <summary>
		/// Called when refresh red points.
		/// </summary>
		/// <param name="bRefreshAllRedPoint">If set to <c>true</c> b refresh all red point.</param>
		/// <param name="type">Type.</param>
		public void OnRefreshRedPoints(bool bRefreshAllRedPoint = true, UserInfoManager.HallRedPointType type = UserInfoManager.HallRedPointType.AllRedPoint)
		{
			// 处理玩家信息触发的逻辑
			if (null == _hallFrameView || null == _hallFrameView._hallUiPanel) return;
			// Returns without effect until both the frame view and its panel exist.
			_hallFrameView._hallUiPanel.OnRefreshRedPoints(bRefreshAllRedPoint, type);
		}

        public void SetLobbyBtnStatus(bool isShow)
        {
            if (_hallFrameView != null && _hallFrameView._hallUiPanel != null)
            {
                _hallFrameView._hallUiPanel.SetLobbyBtnStatus(isShow);
            }
        }
        #endregion implements.

        #region adjustResolution

        public void OnApplicationFocus(bool hasFocus)
        {
            try
            {
                if (hasFocus)
                {
                    int screenWidth = UnityEngine.Screen.width;
                    int screenHeight = UnityEngine.Screen.height;
                    UnityEngine.Debug.LogFormat("ResetLandscape check. originW: {0}, originH: {1}, curW: {2}, curH : {3}", _stableScreenWidth, _stableeScreenHeight, screenWidth, screenHeight);
                    string curWidht = string.Format("{0}", screenWidth);
                    string curHeight = string.Format("{0}", screenHeight);
                    // Example: with 1920x1080 recorded and focus returning at 1080x1920, the reset
                    // coroutine starts with "1080" and "1920".
                    if (_stableScreenWidth != screenWidth || _stableeScreenHeight != screenHeight)
                    {
                        StartCoroutine(ResetLandscape(curWidht, curHeight));
                    }
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
        private IEnumerator ResetLandscape(string curWidht, string curHeight)
        {
            Debug.Log("HallView ResetLandscape");
            // Waits 0.2 s before calling into the Android activity.
            yield return Yielders.GetWaitForSeconds(0.2f);
            UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
            UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
            string[] size = new string[2] { curWidht, curHeight };
            // Passes width and height as a two-element string array to the activity's
            // ResetLandscape method.
            jo.Call("ResetLandscape", size);
        }

        #endregion
    }
}
