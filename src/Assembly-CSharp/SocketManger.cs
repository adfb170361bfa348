/*
 * Keeps one persistent owner of a RoomSocketClient and decides when that client opens and closes.
 * Awake reads the host from ConfigManager and attaches the client, wiring it to a private event
 * dispatcher. Listeners added through this class go to that shared dispatcher. Update calls the
 * client's FrameDispatch once per frame. The channel is opened only when the stored host differs
 * from the client's host, and CloseChannel clears that host so the next OpenChannel reconnects.
 */
using System;
using VELLAVO.Utils;
using UnityEngine;

namespace VELLAVO.Manager
{
    public class SocketManger : MonoBehaviour
    {
        public static class ConnectionEvent
        {
            public const string ConnectionSuccess = "ConnectionSuccess";

            public const string ConnectionFailed = "ConnectionFailed";

            public const string HeartbeatTimeout = "HeartbeatTimeout";
        }

        private RoomSocketClient _client;

        private static SocketManger _instance;

        private string _currentHost = "";

        private strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher _dispatcher = new strange.extensions.dispatcher.eventdispatcher.impl.EventDispatcher();

        /// <summary>
        /// Returns null until some instance has run Awake; unlike ShopOrderManager, this method
        /// never creates one.
        /// </summary>
        public static SocketManger Instance()
        {
            return _instance;
        }

        /// <summary>
        /// A second instance destroys its own GameObject and returns before it reads the config or
        /// adds a client, so only the first instance owns a RoomSocketClient.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                UnityEngine.Object.Destroy(base.gameObject);
                return;
            }
            UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
            ConfigManager.HostConfig hostConfig = ConfigManager.Instance().GetHostConfig();
            _currentHost = hostConfig._ugwHost;
            _client = base.gameObject.AddComponent<RoomSocketClient>();
            _client.Init(_dispatcher);
        }

        private void OnDestroy()
        {
            CloseChannel();
        }

        public void OpenChannel()
        {
            // Opens only when the hosts differ. With host "h", a first call opens, and a second
            // call does nothing until CloseChannel resets the client's host to "". The token and
            // device code are read fresh at each open.
            if (_currentHost != null && !(null == _client) && !_currentHost.Equals(_client._currentHost))
            {
                _client._currentHost = _currentHost;
                _client._userToken = AccountManager.Instance().GetUserToken();
                _client._deviceCode = AccountManager.Instance().GetDeviceCode();
                _client.Open();
            }
        }

        public void CloseChannel()
        {
            if (_client != null)
            {
                _client.Close();
                // Clearing _currentHost here is what lets a later OpenChannel pass the host
                // comparison and reconnect to the same host.
                _client._roomID = "";
                _client._currentHost = "";
            }
        }

        public void AddListener(object evt, strange.extensions.dispatcher.eventdispatcher.api.EventCallback callback)
        {
            _dispatcher.AddListener(evt, callback);
        }

        public void RemoveListener(object evt, strange.extensions.dispatcher.eventdispatcher.api.EventCallback callback)
        {
            _dispatcher.RemoveListener(evt, callback);
        }

        public void UpdateListener(bool toAdd, object evt, strange.extensions.dispatcher.eventdispatcher.api.EventCallback callback)
        {
            _dispatcher.UpdateListener(toAdd, evt, callback);
        }

        /// <summary>
        /// Empty hosts are ignored, and nothing reconnects here. The new host takes effect at the
        /// next OpenChannel, which opens because it no longer matches the client's host.
        /// </summary>
        public void UpdateHostInfo(ApiModel.HostConfigInfo hostInfo)
        {
            if (!string.IsNullOrEmpty(hostInfo._ugwHost))
            {
                _currentHost = hostInfo._ugwHost;
            }
        }

        private void Update()
        {
            try
            {
                // Exceptions from FrameDispatch are caught and logged with LogException, so the
                // rest of this frame's Update finishes normally.
                if (null != _client)
                {
                    _client.FrameDispatch();
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }
    }
}
