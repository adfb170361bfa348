using UnityEngine;
using UnityEngine.UI;
using VELLAVO.Manager;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace VELLAVO.Views
{
	/// <summary>
	/// 网络重连管理
	/// </summary>
	public class NetReconnectManager : MonoBehaviour
	{
		private IEventDispatcher dispatcher;
		
		private int _maxAutoConnectCount = 5; //最大自动重连次数
		private int _maxManualConnectCount = 3; //最大手动重连次数
		private int _autoConnectTimes;  //当前自动重连次数
		private bool _autoRunning;  //是否正在自动重连
		
		private int _manualConnectTimes;  //当前手动重连次数
		private bool _manualRunning;  //是否正在手动重连
		
		private bool _isShowTip;  //是否显示断线提示
		
		//初始化
		public void Init(IEventDispatcher disp)
		{
			dispatcher = disp;
			dispatcher.AddListener("StartManualConnect", StartManualConnect);
			dispatcher.AddListener("ShowHttpFailedWindow", HttpFailedHandle);
			dispatcher.AddListener("HttpCallSuccess", HttpCallSuccess);
			dispatcher.AddListener("HttpCallTimeOut", HttpCallTimeOut);
			
			SocketManger.Instance().AddListener("ConnectionSuccess", OnConnectSuccess);
			SocketManger.Instance().AddListener("ConnectionFailed", OnConnectFailed);
		}

		private void OnApplicationPause(bool hasFocus)
		{
			if(!hasFocus)
			{
				_isShowTip = false;
			}
		}

		private void OnDestroy()
		{
			NetReconnectState.IsShowFailedWindow = false;
			dispatcher.RemoveListener("StartManualConnect", StartManualConnect);
			dispatcher.RemoveListener("ShowHttpFailedWindow", HttpFailedHandle);
			dispatcher.RemoveListener("HttpCallSuccess", HttpCallSuccess);
			dispatcher.RemoveListener("HttpCallTimeOut", HttpCallTimeOut);
			
			SocketManger.Instance().RemoveListener("ConnectionSuccess", OnConnectSuccess);
			SocketManger.Instance().RemoveListener("ConnectionFailed", OnConnectFailed);
		}

		//连接成功
		private void OnConnectSuccess(IEvent evt)
		{
			if (NetReconnectState.IsShowFailedWindow)
			{
				dispatcher.Dispatch("HideConfirmWindow");
			}
			dispatcher.Dispatch("HideWifiTips");
			
			dispatcher.Dispatch("HandleHttpFailedList");
			
			StopReconnect();
			if (!_isShowTip)
			{
				_isShowTip = true;
			}
		}

		//连接断开
		private void OnConnectFailed(IEvent evt)
		{
			dispatcher.Dispatch("HideSceneLoading");
			if (_autoConnectTimes < _maxAutoConnectCount)
			{
				StartAutoConnect();
			}
			else
			{
				_autoRunning = false;
				dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip_With_Points);
				StartManualConnect();
			}
			
			if (!_isShowTip)
			{
				_isShowTip = true;
			}
		}

		//开始自动重连
		private void StartAutoConnect()
		{
			if (_manualRunning)
			{
				return;
			}
			
			CheckConnectState();
			TryAutoNetReconnect();
		}

		//开始手动重连
		private void StartManualConnect()
		{
			if (_autoRunning)
			{
				return;
			}
			CheckConnectState();
			SocketManger.Instance().CloseChannel();
			if (_manualConnectTimes < _maxManualConnectCount)
			{
				TryManualNetReconnect();
			}
			else
			{
				//重连失败
				ShowNetReconnectFailWindows();
			}
		}

		//检查网络重连状态
		private void CheckConnectState()
		{
			if (!NetReconnectState.IsRetryConnecting)
			{
				NetReconnectState.IsRetryConnecting = true;
				dispatcher.Dispatch("NetReconnectStateChange");
				dispatcher.Dispatch("HideWifiTips");
			}
		}

		//停止重连
		private void StopReconnect()
		{
			Debug.Log("StopReconnect...");
			if (_autoRunning || _manualRunning)
			{
				dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip_With_Points);
				dispatcher.Dispatch("HideConfirmWindow");
			}
			if (_isShowTip)
			{
				var config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip);
				config.Content = LocalizationManager.Instance().GetLocalizationText("Reconnect_Success");
				config.ShowTime = 2;
				dispatcher.Dispatch("ShowCommonTip", config);
			}
			_autoConnectTimes = 0;
			_autoRunning = false;
			_manualConnectTimes = 0;
			_manualRunning = false;
			NetReconnectState.IsRetryConnecting = false;
			dispatcher.Dispatch("NetReconnectStateChange");
		}

		//尝试进行自动重连-不重连，只显示
		private void TryAutoNetReconnect()
		{
			_autoRunning = true;
			_autoConnectTimes++;
			if (_isShowTip)
			{
				var config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip_With_Points);
				config.Content = string.Format(LocalizationManager.Instance().GetLocalizationText("Auto_Reconnect_Tip"),
										       _autoConnectTimes,_maxAutoConnectCount);
				config.bIsAutoHide = false;
				dispatcher.Dispatch("ShowCommonTip", config);
			}
		}

		//尝试进行手动重连
		private void TryManualNetReconnect()
		{
			_manualRunning = true;
			_manualConnectTimes++;
			ShowManualNetConnectWindows();
		}

		//显示手动重连窗口
		private void ShowManualNetConnectWindows()
		{
			dispatcher.Dispatch("HideWifiTips");
			dispatcher.Dispatch("ShowConfirmWindow",
							    ConfirmWindow.WindowInfo()
								    .ShowBlackBg(true)
								     .Content(LocalizationManager.Instance().GetLocalizationText("Auto_Reconnect_Failed"))
								     .CloseEvent("LogOut")
								     .CancelText(LocalizationManager.Instance().GetLocalizationText("Setting"))
								     .CancelCallBack(OnClickedSetting, false)
								     .OKText(LocalizationManager.Instance().GetLocalizationText("Retry"))
								     .OKCallBack(OnClickedRetry, true));
		}
		
		   //Http访问失败响应
        private void HttpFailedHandle()
        {
            if (!NetReconnectState.IsRetryConnecting && !NetReconnectState.IsShowFailedWindow)
            {
                dispatcher.Dispatch("HideWifiTips");
                dispatcher.Dispatch("ShowConfirmWindow",
                                    ConfirmWindow.WindowInfo()
                                                 .ShowBlackBg(true)
                                                 .Content(LocalizationManager.Instance().GetLocalizationText("Auto_Reconnect_Failed"))
                                                 .CloseEvent("LogOut")
                                                 .CancelText(LocalizationManager.Instance().GetLocalizationText("Setting"))
                                                 .CancelCallBack(OnClickedSetting, false)
                                                 .OKText(LocalizationManager.Instance().GetLocalizationText("Retry"))
                                                 .OKCallBack(OnHttpFailedRetry, true));
                NetReconnectState.IsShowFailedWindow = true;
            }
        }
        
        //Http访问成功响应
        private void HttpCallSuccess()
        {
            dispatcher.Dispatch("HideWifiTips");
        }
        
        //Http访问超时响应
        private void HttpCallTimeOut()
        {
            if (!NetReconnectState.IsRetryConnecting && !SceneLoadingManager.Instance().IsShowLoading)
            {
                dispatcher.Dispatch("ShowWifiTips");
            }
        }
		
		//显示重连失败窗口
		private void ShowNetReconnectFailWindows()
		{
			dispatcher.Dispatch("HideCommonTip", Type_Common_Tip.Type_Middle_Common_Tip_With_Points);
			dispatcher.Dispatch("ShowConfirmWindow",
							    ConfirmWindow.WindowInfo()
								    .ShowBlackBg(true)
								     .Content(LocalizationManager.Instance().GetLocalizationText("Reconnect_Failed_Back_Login"))
								     .ShowTwoBtn(false)
								     .CloseEvent("LogOut")
								     .OKText(LocalizationManager.Instance().GetLocalizationText("OK"))
								     .OKEvent("LogOut", true));
		}

		//设置按钮事件
		private void OnClickedSetting()
		{
			//打开手机设置界面
			#if UNITY_ANDROID
			var ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call("OpenPhoneSetIntent");
			#endif
		}

		//重试按钮事件
		private void OnClickedRetry()
		{
			SocketManger.Instance().OpenChannel();
			var config = new TipParamConfig(Type_Common_Tip.Type_Middle_Common_Tip_With_Points);
			config.Content = LocalizationManager.Instance().GetLocalizationText("Reconnecting");
			config.bIsAutoHide = false;
			dispatcher.Dispatch("ShowCommonTip", config);
		}

		//Http访问重试
		private void OnHttpFailedRetry()
		{
			NetReconnectState.IsShowFailedWindow = false;
			dispatcher.Dispatch("HandleHttpFailedList");
		}
    }
}
