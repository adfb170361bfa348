/*
 * Builds the auto-login request body as a map of single-letter string keys. Each field is sent as
 * set or, when it is null or empty, replaced by a value read from the running device, app or
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace VELLAVO.ApiModel
{
    public class AutoLoginRequestParameter : ApiParameter
    {
        public string _deviceCode { get; set; }
        public string _appVersion { get; set; }
        public string _deviceMode { get; set; }
        public string _networkMode { get; set; }
        public string _screenWidth { get; set; }
        public string _screenHeight { get; set; }
        public string _osVersion { get; set; }
        public override IDictionary ToDictionary()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            dict["d"] = string.IsNullOrEmpty(_deviceCode) ? SystemInfo.deviceUniqueIdentifier : _deviceCode;
            dict["v"] = string.IsNullOrEmpty(_appVersion) ? Application.version : _appVersion;
            dict["b"] = string.IsNullOrEmpty(_deviceMode) ? SystemInfo.deviceModel : _deviceMode;
            // Network mode has no device source, so an unset value goes out as "0". Screen sizes
            // are sent as decimal pixel counts through ToString.
            dict["w"] = string.IsNullOrEmpty(_networkMode) ? "0" : _networkMode;
            dict["x"] = string.IsNullOrEmpty(_screenWidth) ? Screen.width.ToString() : _screenWidth;
            dict["y"] = string.IsNullOrEmpty(_screenHeight) ? Screen.height.ToString() : _screenHeight;
            dict["o"] = string.IsNullOrEmpty(_osVersion) ? SystemInfo.operatingSystem : _osVersion;
            return dict;
        }
    }
}
