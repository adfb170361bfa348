/*
 * Contract for one HTTP API call carried as one object: the request (url, token, module, route,
 * name, and parameters as a raw dictionary or a model), the reply as text, raw result and parsed
 * model, the timeout and retry count, the coroutines driving the call, and a callback that takes a
 * package.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VELLAVO.ApiModel
{
    public interface IWWWPackage
    {
        string _url { get; set; }
        string _apiToken { get; set; }
        string _apiModule { get; set; }
        string _apiRoute { get; set; }
        string _apiName { get; set; }
        IDictionary _apiParameter { get; set; }
        IApiParameter _apiRequestParam { get; set; }
        IDictionary _apiResult { get; set; }
        IApiParameter _apiResponse { get; set; }
        float _apiTimeout { get; set; }
        int _apiRetryTimes { get; set; }
        Action<IWWWPackage> _callback { get; set; }
        Action _retryReqEvent { get; set; }
        Coroutine _callCoroutine { get; set; }
        Coroutine _checkCoroutine { get; set; }
        string _apiResponseData { get; set; }
        bool _isSpeedPrior { get; set; }
        string _apiCallStatus { get; set; }

        string Serialize();
        IWWWPackage Deserialize(string str);
        string Sign();
        string ApiResultCode();
        object ApiResultParameter();
        bool ApiResultSuccess();
        bool ApiCallSuccess();
    }
}
