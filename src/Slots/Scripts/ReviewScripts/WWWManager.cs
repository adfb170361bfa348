/*
 * Persistent singleton holding the current API, image get, image post and payment host addresses.
 * Awake keeps the first instance, destroys later copies and seeds the hosts from ConfigManager,
 * which must already exist. UpdateHostInfo overrides hosts with values from a HostConfigInfo, and
 * SwitchApiHost cycles the API host through the three configured ones.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;


using VELLAVO;
using VELLAVO.Views;
using VELLAVO.Utils;
using VELLAVO.ApiModel;

namespace VELLAVO.Manager
{
    public class WWWManager : NetworkMediator
    {
        private string _currentApiHost;
        private string _currentImageGetHost;
        private string _currentImagePostHost;
        private string _currentPaymentHost;
        private static WWWManager _instance = null;

        public static WWWManager Instance()
        {
            return _instance;
        }

        /// <summary>
        /// A duplicate destroys itself and returns before touching the hosts, so the surviving
        /// instance's values are never reset.
        /// </summary>
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
            ConfigManager.HostConfig hostConfig = ConfigManager.Instance().GetHostConfig();
            _currentApiHost = hostConfig._apiHost0;
            _currentImageGetHost = hostConfig._imageGetHost;
            _currentImagePostHost = hostConfig._imagePostHost;
            _currentPaymentHost = hostConfig._paymentHost;
        }

        public string GetApiHost()
        {
            return _currentApiHost;
        }

        public string GetImageGetHost()
        {
            return _currentImageGetHost;
        }

        public string GetImagePostHost()
        {
            return _currentImagePostHost;
        }

        public string GetPaymentHost()
        {
            return _currentPaymentHost;
        }

        /// <summary>
        /// Only non-empty fields replace the current hosts; a null or empty field keeps the
        /// previous value.
        /// </summary>
        public void UpdateHostInfo(HostConfigInfo hostInfo)
        {
            if (!string.IsNullOrEmpty(hostInfo._apiHost))
            {
                _currentApiHost = hostInfo._apiHost;
            }
            if (!string.IsNullOrEmpty(hostInfo._imageGetHost))
            {
                _currentImageGetHost = hostInfo._imageGetHost;
            }
            if (!string.IsNullOrEmpty(hostInfo._imagePostHost))
            {
                _currentImagePostHost = hostInfo._imagePostHost;
            }
            if (!string.IsNullOrEmpty(hostInfo._paymentHost))
            {
                _currentPaymentHost = hostInfo._paymentHost;
            }
        }

        /// <summary>
        /// Rotates apiHost0 to apiHost1 to apiHost2 and back to apiHost0; for example, a current
        /// host equal to apiHost1 becomes apiHost2. A host matching none of them, such as one set
        /// by UpdateHostInfo, restarts at apiHost0.
        /// </summary>
        public void SwitchApiHost()
        {
            ConfigManager.HostConfig hostConfig = ConfigManager.Instance().GetHostConfig();
            // If configured hosts share a value, the earliest matching branch wins.
            if (_currentApiHost.Equals(hostConfig._apiHost0))
            {
                _currentApiHost = hostConfig._apiHost1;
            }
            else if (_currentApiHost.Equals(hostConfig._apiHost1))
            {
                _currentApiHost = hostConfig._apiHost2;
            }
            else if (_currentApiHost.Equals(hostConfig._apiHost2))
            {
                _currentApiHost = hostConfig._apiHost0;
            }
            else
            {
                _currentApiHost = hostConfig._apiHost0;
            }
        }
    }
}
