/*
 * Request model for login that flattens its string properties into a dictionary with one-letter
 * keys. Each property left null or empty falls back, at the moment ToDictionary runs, to either a
 * fixed value or a value read from Unity, such as the device identifier, device model, OS, app
 * version and screen size. A caller therefore sets only what should differ. The network type under
 * "w" is read live every time and has no property to override it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace VELLAVO.ApiModel
{
    public class LoginRequestParameter : ApiParameter
    {
        public string _userAccount
        {
            get;
            set;
        }

        public string _googleAdvertisingID
        {
            get;
            set;
        }

        public string _userName
        {
            get;
            set;
        }

        public string _deviceCode
        {
            get;
            set;
        }

        public string _userType
        {
            get;
            set;
        }

        public string _platform
        {
            get;
            set;
        }

        public string _appVersion
        {
            get;
            set;
        }

        public string _deviceMode
        {
            get;
            set;
        }

        public string _screenWidth
        {
            get;
            set;
        }

        public string _screenHeight
        {
            get;
            set;
        }

        public string _osVersion
        {
            get;
            set;
        }

        public string _fbHeadUrl
        {
            get;
            set;
        }

        public string _fbSex
        {
            get;
            set;
        }

        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Replacing null and empty values with "" keeps all fourteen keys present with
            // non-null values on every call.
            dict["a"] = string.IsNullOrEmpty(_userAccount) ? "" : _userAccount;
            dict["c"] = string.IsNullOrEmpty(_googleAdvertisingID) ? "" : _googleAdvertisingID;
            dict["n"] = string.IsNullOrEmpty(_userName) ? "" : _userName;
            // SystemInfo.deviceUniqueIdentifier is used only when no device code was set.
            dict["d"] = string.IsNullOrEmpty(_deviceCode) ? SystemInfo.deviceUniqueIdentifier : _deviceCode;
            dict["t"] = string.IsNullOrEmpty(_userType) ? "0" : _userType;
            dict["p"] = string.IsNullOrEmpty(_platform) ? "0" : _platform;
            dict["v"] = string.IsNullOrEmpty(_appVersion) ? Application.version : _appVersion;
            dict["b"] = string.IsNullOrEmpty(_deviceMode) ? SystemInfo.deviceModel : _deviceMode;
            // No property backs this key. Its value comes from GetNetType when the dictionary is
            // built.
            dict["w"] = GetNetType();
            // The screen size is converted to text, so a width of 1080 becomes "1080".
            dict["x"] = string.IsNullOrEmpty(_screenWidth) ? Screen.width.ToString() : _screenWidth;
            dict["y"] = string.IsNullOrEmpty(_screenHeight) ? Screen.height.ToString() : _screenHeight;
            dict["o"] = string.IsNullOrEmpty(_osVersion) ? SystemInfo.operatingSystem : _osVersion;

            dict["h"] = string.IsNullOrEmpty(_fbHeadUrl) ? "" : _fbHeadUrl;
            dict["s"] = string.IsNullOrEmpty(_fbSex) ? "0" : _fbSex;

            return dict;
        }

        /// <summary>
        /// Maps Unity's reachability to "mobile" or "wifi". NotReachable gives "none".
        /// </summary>
        string GetNetType()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return "mobile";
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return "wifi";
                default:
                    return "none";
            }
        }
    }
}
