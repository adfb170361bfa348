/*
 * Envelope and builders for HTTP API calls. WWWPackage turns a request into a JSON envelope that
 * carries a per-instance sequence number, module, route, token and a body of API name plus
 * parameters. It optionally AES-encrypts the envelope according to ConfigManager and keeps a
 * signature of the exact string it returns. Deserialize reverses the encryption and parses the
 * JSON into _apiResult, which the result accessors read. ApiResultCode also depends on
 * _apiCallStatus, which nothing in this file assigns. ApiPackage and SamplePackage are created
 * through nested builders that check required fields; SamplePackage sends a raw body instead of
 * the envelope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VELLAVO.Utils;
using VELLAVO.Manager;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using DG.Tweening.Plugins.Options;

namespace VELLAVO.ApiModel
{
    public class WWWPackage : IWWWPackage
    {
        protected WWWPackage()
        {
            _apiTimeout = 0;
            _apiRetryTimes = 0;

            // _seqID is one static counter shared by every package type. Each new instance takes
            // the next value, so the third package constructed gets 3.
            _selfSeqID = ++_seqID;
            _apiParameter = null;
            _apiRequestParam = null;
            _apiResult = null;
            _apiResponse = null;
            _isSpeedPrior = false;
        }

        /////////////////////////Request/////////////////////////////

        public string _url { get; set; }
        public string _apiToken { get; set; }

        public string _apiModule { get; set; }
        public string _apiRoute { get; set; }
        public string _apiName { get; set; }
        public IDictionary _apiParameter { get; set; }      // temporary for Request object is none now
        public IApiParameter _apiRequestParam { get; set; }

        public IDictionary _apiResult { get; set; }         // temporary for Reply  object is none now
        public IApiParameter _apiResponse { get; set; }

        public float _apiTimeout { get; set; }
        public int _apiRetryTimes { get; set; }

        public Action<IWWWPackage> _callback { get; set; }
        public Action _retryReqEvent { get; set; }
        public Coroutine _callCoroutine { get; set; }
        public Coroutine _checkCoroutine { get; set; }
        public string _apiResponseData { get; set; }
        public bool _isSpeedPrior { get; set; }//接口调用速度是否优先(一般有些快速的回调都是优先)
        public string _apiCallStatus { get; set; }

        /// <summary>
        /// The envelope has the shape {"s": seq, "e": module, "q": route, "k": token, "d": {"a":
        /// apiName, "p": params}}. A raw _apiParameter dictionary takes precedence over
        /// _apiRequestParam, and when both are null "p" is left out. Any exception is logged and
        /// returns "".
        /// </summary>
        public string Serialize()
        {
            try
            {
                Dictionary<string, object> apipack = new Dictionary<string, object>();
                apipack["s"] = _selfSeqID.ToString();
                apipack["e"] = _apiModule != null ? _apiModule : "";
                apipack["q"] = _apiRoute != null ? _apiRoute : "";
                apipack["k"] = _apiToken != null ? _apiToken : "";
                apipack["d"] = new Dictionary<string, object>();
                IDictionary apipackdict = (apipack["d"]) as IDictionary;
                apipackdict["a"] = _apiName;
                if (_apiParameter != null)
                {
                    apipackdict["p"] = _apiParameter;
                }
                else if(_apiRequestParam != null)
                {
                    apipackdict["p"] = _apiRequestParam.ToDictionary();
                }
                string data = MiniJSON.Json.Serialize(apipack);
                string encryptData = data;
                if (ConfigManager.Instance()._apiEncrypt)
                {
                    encryptData = StringUtil.AESEncrypt(encryptData);
                }
                // The signature covers the returned string (encrypted when encryption is on), so
                // Sign() matches the body that is sent. Serialize must therefore run before
                // Sign().
                _apiSign = StringUtil.Sign(encryptData);
                // The token is masked only after signing and only for the log line. The returned
                // string still carries the real token.
                apipack["k"] = string.IsNullOrEmpty(_apiToken) ? "" : "***";
                Debug.LogFormat("{0} WWWPackage | Serialize api:{1} request:{2} sign:{3}", DateTime.Now.TimeOfDay, _apiName, MiniJSON.Json.Serialize(apipack), _apiSign);

                return encryptData;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return "";
            }
        }

        /// <summary>
        /// Decryption runs outside the try block, so an exception from AESDecrypt reaches the
        /// caller. A JSON parse failure, or JSON that is not an object, leaves _apiResult null.
        /// Returns this, so calls can be chained.
        /// </summary>
        public IWWWPackage Deserialize(string str)
        {
            _apiResponseData = str;
            if (ConfigManager.Instance()._apiEncrypt)
            {
                _apiResponseData = StringUtil.AESDecrypt(_apiResponseData);
            }
            try
            {
                _apiResult = MiniJSON.Json.Deserialize(_apiResponseData) as IDictionary;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("WWWPackage.Deserialize failed. api:{0} data:{1} ex:{2}", _apiName, _apiResponseData, e);
                _apiResult = null;
            }

            Debug.LogFormat("{0} api:{1} response:{2}", DateTime.Now.TimeOfDay, _apiName, _apiResponseData);
            return this;
        }

        public string Sign()
        {
            return _apiSign;
        }

        /// <summary>
        /// Cases are checked in order. A null call status gives "-3", and any call status other
        /// than "0" is returned unchanged. Otherwise the result is the string under "r" in the
        /// parsed response, or "-3" when "r" is missing or not a string. For example, status "0"
        /// with {"r":"0"} gives "0".
        /// </summary>
        public string ApiResultCode()
        {
            if (_apiCallStatus == null)
            {
                return "-3";
            }
            else if (!_apiCallStatus.Equals("0"))
            {
                return _apiCallStatus;
            }
            else if (_apiResult == null || _apiResult == null)
            {
                return "-3";
            }
            else if (!_apiResult.Contains("r") || !(_apiResult["r"] is string))
            {
                return "-3";
            }

            return _apiResult["r"] as string;
        }

        /// <summary>
        /// Returns the raw object under "p" without checking its type, or null when there is no
        /// parsed response or no "p".
        /// </summary>
        public object ApiResultParameter()
        {
            if (_apiResult == null || _apiResult == null)
            {
                return null;
            }
            else if (!_apiResult.Contains("p"))
            {
                return null;
            }

            return _apiResult["p"];
        }


        /// <summary>
        /// True only when the call status is "0" and the response's "r" is also "0", because
        /// ApiResultCode passes any other call status through.
        /// </summary>
        public bool ApiResultSuccess()
        {
            return ApiResultCode().Equals("0");
        }

        public bool ApiCallSuccess()
        {
            if (_apiCallStatus == null)
            {
                return false;
            }

            return _apiCallStatus.Equals("0");
        }

        /// <summary>
        /// Set by Serialize; empty until then.
        /// </summary>
        protected string _apiSign;

        private static int _seqID = 0;
        protected int _selfSeqID;
    }


    /// <summary>
    /// Envelope package that can only be created through its builder, because the base constructor
    /// is protected.
    /// </summary>
    public class ApiPackage : WWWPackage
    {
        public static WWWRequestBuilder Builder()
        {
            return new WWWRequestBuilder();
        }

        /// <summary>
        /// Each builder creates one package at the start, and every setter changes that same
        /// instance.
        /// </summary>
        public class WWWRequestBuilder
        {
            private ApiPackage _request;
            public WWWRequestBuilder()
            {
                _request = new ApiPackage();
            }

            /// <summary>
            /// Requires a non-empty url, route, module and name. The token may be "" but not null.
            /// Each failure throws. Every call returns the same instance, so calling Build twice
            /// gives one shared package.
            /// </summary>
            public ApiPackage Build()
            {
                if (string.IsNullOrEmpty(_request._url))
                {
                    throw new Exception("invalid Url");
                }
                if (string.IsNullOrEmpty(_request._apiRoute))
                {
                    throw new Exception("invalid ApiRoute");
                }
                if (string.IsNullOrEmpty(_request._apiModule))
                {
                    throw new Exception("invalid ApiModule");
                }
                if (string.IsNullOrEmpty(_request._apiName))
                {
                    throw new Exception("invalid ApiName");
                }
                if (_request._apiToken == null)
                {
                    throw new Exception("invalid ApiToken");
                }

                return _request;
            }

            public WWWRequestBuilder Url(string url)
            {
                _request._url = url;
                return this;
            }

            public WWWRequestBuilder ApiRoute(string apiRoute)
            {
                _request._apiRoute = apiRoute;
                return this;
            }

            public WWWRequestBuilder ApiModule(string apiModule)
            {
                _request._apiModule = apiModule;
                return this;
            }

            public WWWRequestBuilder ApiName(string apiName)
            {
                _request._apiName = apiName;
                return this;
            }

            public WWWRequestBuilder ApiToken(string apiToken)
            {
                _request._apiToken = apiToken;
                return this;
            }

            public WWWRequestBuilder ApiParameter(IDictionary apiParameter)
            {
                _request._apiParameter = apiParameter;
                return this;
            }

            public WWWRequestBuilder ApiParameter(IApiParameter apiParameter)
            {
                _request._apiRequestParam = apiParameter;
                return this;
            }

            /// <summary>
            /// Converts the parameter object now and stores the result in _apiParameter, which
            /// Serialize prefers. ApiParameter(IApiParameter) converts only when Serialize runs, so
            /// later changes to that object are reflected; here they are not.
            /// </summary>
            public WWWRequestBuilder ApiSyncParameter(IApiParameter apiParameter)
            {
                _request._apiParameter = apiParameter.ToDictionary();
                return this;
            }

            public WWWRequestBuilder ApiResponse(IApiParameter response)
            {
                _request._apiResponse = response;
                return this;
            }

            public WWWRequestBuilder CallTimeout(float callTimeout)
            {
                _request._apiTimeout = callTimeout;
                return this;
            }

            public WWWRequestBuilder RetryTimes(int retryTimes)
            {
                _request._apiRetryTimes = retryTimes;
                return this;
            }

            public WWWRequestBuilder SpeedPrior(bool bPrior)
            {
                _request._isSpeedPrior = bPrior;
                return this;
            }

        }
    }


    /// <summary>
    /// Package whose body is the raw _sampleData string instead of the JSON envelope. It is
    /// encrypted and signed the same way as WWWPackage.
    /// </summary>
    public class SamplePackage : WWWPackage
    {
        public string _sampleData
        {
            get;
            set;
        }

        protected SamplePackage()
        {
            _sampleData = "";
        }

        public static WWWRequestBuilder Builder()
        {
            return new WWWRequestBuilder();
        }

        /// <summary>
        /// Declared with new, so it hides the base method rather than overriding it. A call through
        /// a WWWPackage-typed reference runs WWWPackage.Serialize instead.
        /// </summary>
        new public string Serialize()
        {
            string serializedData = _sampleData;
            if (ConfigManager.Instance()._apiEncrypt)
            {
                serializedData = StringUtil.AESEncrypt(serializedData);
            }
            _apiSign = StringUtil.Sign(serializedData);
            // Logs _url in place of an API name, because this package has none.
            Debug.LogFormat("{0} api:{1} request:{2} sign:{3}", DateTime.Now.TimeOfDay, _url, serializedData, _apiSign);

            return serializedData;
        }

        new public IWWWPackage Deserialize(string str)
        {
            _apiResponseData = str;
            if (ConfigManager.Instance()._apiEncrypt)
            {
                _apiResponseData = StringUtil.AESDecrypt(_apiResponseData);
            }
            try
            {
                _apiResult = MiniJSON.Json.Deserialize(_apiResponseData) as IDictionary;
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("invalid data: {0}", e);
                _apiResult = null;
            }

            Debug.LogFormat("{0} api:{1} response:{2}", DateTime.Now.TimeOfDay, _url, _apiResponseData);
            return this;
        }


        public class WWWRequestBuilder
        {
            private SamplePackage _request;
            public WWWRequestBuilder()
            {
                _request = new SamplePackage();
            }

            /// <summary>
            /// Only the url and a non-null token are required.
            /// </summary>
            public IWWWPackage Build()
            {
                if (string.IsNullOrEmpty(_request._url))
                {
                    throw new Exception("invalid Url");
                }
                if (_request._apiToken == null)
                {
                    throw new Exception("invalid ApiToken");
                }

                return _request;
            }

            public WWWRequestBuilder Url(string url)
            {
                _request._url = url;
                return this;
            }

            public WWWRequestBuilder ApiToken(string apiToken)
            {
                _request._apiToken = apiToken;
                return this;
            }

            /// <summary>
            /// Each ApiParameter overload overwrites _sampleData, so the last call decides the
            /// body. The string overload sets only the body and leaves _apiParameter as it was.
            /// </summary>
            public WWWRequestBuilder ApiParameter(IDictionary apiParameter)
            {
                _request._apiParameter = apiParameter;
                _request._sampleData = MiniJSON.Json.Serialize(_request._apiParameter);
                return this;
            }

            public WWWRequestBuilder ApiParameter(IApiParameter apiParameter)
            {
                _request._apiParameter = apiParameter.ToDictionary();
                _request._sampleData = MiniJSON.Json.Serialize(_request._apiParameter);
                return this;
            }

            public WWWRequestBuilder ApiParameter(string apiParameter)
            {
                _request._sampleData = apiParameter;
                return this;
            }

            public WWWRequestBuilder CallTimeout(float callTimeout)
            {
                _request._apiTimeout = callTimeout;
                return this;
            }

            public WWWRequestBuilder RetryTimes(int retryTimes)
            {
                _request._apiRetryTimes = retryTimes;
                return this;
            }

        }
    }
}
