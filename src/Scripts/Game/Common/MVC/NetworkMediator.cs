/*
 * Base mediator that sends signed POST requests to the game API through UnityWebRequest coroutines
 * and reports each result through the package's callback. A request with a positive timeout runs
 * two coroutines that race each other, and each stores its handle on the WWWPackage so either one
 * can stop the other. Timeouts and failures are resent until _apiRetryTimes runs out, and the
 * mediator's dispatcher gets HttpCallSuccess or HttpCallTimeOut events. Requests passed to
 * NetFailedHandle are queued and sent again when the "HandleHttpFailedList" event arrives. The
 * class also loads images, wraps a keyed DelayInvoker and has factory methods for coroutine tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using VELLAVO.ApiModel;
using VELLAVO.Manager;
using VELLAVO.Utils;
using VELLAVO.Views;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


namespace VELLAVO.Views
{

	public class NetworkMediator : EventMediator {

		/// <summary>
		/// When true, OnDisable cancels every pending delayed invoke. A subclass can clear it to
		/// keep its timers running while disabled.
		/// </summary>
		protected bool _isCancelDelayInvokeOnDisable = true;
		protected UIView _bindView = null;
		/// <summary>
		/// Set by the focus and pause callbacks below; losing focus also counts as paused.
		/// </summary>
		protected bool _isPaused = false;
		/// <summary>
		/// Created on first use by NetFailedHandle. The "HandleHttpFailedList" listener is
		/// registered only while this list holds requests.
		/// </summary>
		private List<IWWWPackage> _failedRequest;
		/// <summary>
		/// Created on first use by any DelayInvoke method, so the cancel methods do nothing until
		/// one of them has run.
		/// </summary>
		protected DelayInvoker _invokeCtrl;
		protected virtual void OnDisable() {
			if (_isCancelDelayInvokeOnDisable)
				CancelDelayInvoke();

			// Drops any queued failed requests but keeps the list object.
			if (_failedRequest != null)
				_failedRequest.Clear ();
		}
		public override void OnRegister()
		{
			// UpdateListener reads _bindView, so InitBindView must run before registration or the
			// fade events are never hooked.
			this.UpdateListener(true);
		}

		public override void OnRemove(){
			Debug.LogFormat("{0} Mediator OnRemove",DateTime.Now.TimeOfDay);
			// Stopping the coroutines first means in-flight requests and timeouts never reach
			// OnWWWApiResponse after removal.
			StopAllCoroutines();
			CancelDelayInvoke ();

			// Must run before _bindView is cleared below, or the fade listeners could not be
			// removed from the view.
			this.UpdateListener( false );

			if (this._failedRequest != null) {
				RemoveListener ("HandleHttpFailedList", HandleFailedApiRequestList);
				this._failedRequest.Clear ();
				this._failedRequest = null;
			}
            _bindView = null;
		}
		protected void InitBindView(UIView view){
			this._bindView = view;
		}

		protected  virtual void OnViewFadeIn(IEvent evt) {
			
		}

		protected virtual void OnViewFadeOut(IEvent evt){
			
		}

		/// <summary>
		/// Adds the view's fade-in and fade-out handlers when toAdd is true and removes them when
		/// it is false; a missing view is skipped and any exception is only logged.
		/// </summary>
		protected virtual void UpdateListener(bool toAdd) {
			try{
			if (null != _bindView) {
				_bindView.localDispatcher.UpdateListener (toAdd, UIView.UIView_FadeIn_Event, OnViewFadeIn);		
				_bindView.localDispatcher.UpdateListener (toAdd, UIView.UIView_FadeOut_Event, OnViewFadeOut);
			}
			}catch(System.Exception exp) {
				Debug.LogException( exp );
			}
		}

		protected virtual void OnApplicationFocus(bool hasFocus){
			this._isPaused = !hasFocus;
		}

		protected virtual void OnApplicationPause (bool pauseStatus) {
			this._isPaused = pauseStatus;
		}

		//加载网络图片
		protected void LoadWWWImage(string imageURL , Action<Texture2D> callback){
			// A null or empty URL calls the callback with null right away and starts no coroutine.
			if (string.IsNullOrEmpty (imageURL)) {
				if (callback != null)
					callback.Invoke (null);
				return;
			}
			StartCoroutine (LoadWWWImage_i (imageURL, callback));
		}


		protected void WWWApiCall(IWWWPackage apiRequest , Action<IWWWPackage> callback){
		
			// The request must be a WWWPackage, because the callback is stored on that concrete
			// type.
			WWWPackage requestData = apiRequest as WWWPackage;
			requestData._callback = callback;

			this.WWWApiCall (requestData);
		
		}
		/// <summary>
		/// Queues a failed request for a later replay, optionally attaching an action that runs
		/// before the resend, and asks for the failure window on every call.
		/// </summary>
		protected void NetFailedHandle(IWWWPackage apiRequest , Action _retryReqEvent = null ){

			WWWPackage requestData = apiRequest as WWWPackage;
			if (requestData == null)
				return;

			if (_retryReqEvent != null)
				requestData._retryReqEvent = _retryReqEvent;

			if (_failedRequest == null) {
				_failedRequest = new List<IWWWPackage> ();
			}

			_failedRequest.Add ((IWWWPackage)requestData);

			// A count of 1 means this is the first failure since the last replay, so the listener
			// is added once per batch.
			if (_failedRequest.Count == 1) {
				AddListener ("HandleHttpFailedList", HandleFailedApiRequestList);
			}
			Dispatch ("ShowHttpFailedWindow");
		}

		/// <summary>
		/// Runs each request's retry action, then sends it again. Afterwards it empties the queue
		/// and unregisters, so the next failure registers the listener again.
		/// </summary>
		private void HandleFailedApiRequestList(){
		
			for (int i = 0; i < _failedRequest.Count; i++) {
				WWWPackage requestData = _failedRequest [i] as WWWPackage;
				if (requestData._retryReqEvent != null) {
					requestData._retryReqEvent ();
				}
				Debug.Log (requestData._apiName);
				this.WWWApiCall (requestData);
			}
			_failedRequest.Clear ();
			RemoveListener ("HandleHttpFailedList", HandleFailedApiRequestList);
		}
        
		private void WWWApiCall(WWWPackage apiData) {
			// With a timeout above 0, the request and the timeout check start together, and
			// whichever finishes first cancels the other.
			if (apiData._apiTimeout> 0) {
				//begin CheckTimeout
				apiData._callCoroutine = StartCoroutine( WWWApiRequest(apiData));
				apiData._checkCoroutine = StartCoroutine( WWWApiCheckTimeout(apiData));

			} else {
				//start WWWApiRequest
				StartCoroutine( WWWApiRequest(apiData));
			}
		}


		/// <summary>
		/// Serialization runs through CoroutineAsynTask unless _isSpeedPrior asks for it inline.
		/// The body is then sent as UTF-8 text/plain, with the signature added as the "s" query
		/// parameter.
		/// </summary>
		private IEnumerator WWWApiRequest(WWWPackage apiRequest) {
			string body = null;
			if (!apiRequest._isSpeedPrior) {
				yield return new CoroutineAsynTask<WWWPackage >(mode =>{
					body = mode.Serialize();
				},apiRequest);
			}else {
				body = apiRequest.Serialize();
			}
			
			string signKey = apiRequest.Sign ();
			UnityWebRequest request = new UnityWebRequest (apiRequest._url + "?s=" + signKey, "POST");
			byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes (body);
			request.uploadHandler = (UploadHandler)new UploadHandlerRaw (bodyRaw);
			request.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer ();
			request.SetRequestHeader ("Content-Type", "text/plain");
			#region Yielder
			using (request) {
				yield return request.SendWebRequest ();
				// The request has finished, so the timeout coroutine no longer needs to stop it.
				apiRequest._callCoroutine = null;
				if (!IsApiResponseValid (request,apiRequest._apiName)) {
					// A failed response is reported here as "-3" only when there is no timeout.
					// With a timeout above 0 nothing is reported here, and the timeout coroutine
					// reports "-1" when it fires.
					if (apiRequest._apiTimeout <= 0) {
						if (apiRequest._checkCoroutine != null) {
							StopCoroutine (apiRequest._checkCoroutine);
							apiRequest._checkCoroutine = null;
						}
						apiRequest._apiCallStatus = "-3";
						OnWWWApiResponse (apiRequest);
					}
				} else {
					if (apiRequest._checkCoroutine != null) {
						StopCoroutine (apiRequest._checkCoroutine);
						apiRequest._checkCoroutine = null;
					}

					// The status is "0" even if parsing fails or FromObject returns false; in
					// those cases _apiResponse is null, so callbacks must check it.
					apiRequest._apiCallStatus = "0";
					yield return new CoroutineAsynTask<WWWPackage,string>((mode,data)=>{
						try{
							mode.Deserialize(data);
							object ret = mode.ApiResultParameter();
							if(ret == null)
								mode._apiResponse = null;
							else{
								if(mode._apiResponse!=null && !mode._apiResponse.FromObject(ret))
									mode._apiResponse = null;
							}
						}catch(System.Exception exp){
							Debug.LogErrorFormat("Parse www resp failed. api:{0} data:{1} ex:{2} ", mode._apiName,data, exp.ToString());
							mode._apiResponse = null;
						}
						Debug.LogFormat("Function: modeDeserialize, Current thread id is: {0} " , Thread.CurrentThread.ManagedThreadId);
					} ,apiRequest,request.downloadHandler.text);

					Debug.LogFormat("Function: start successResp, Current thread id is: {0} " , Thread.CurrentThread.ManagedThreadId);
					OnWWWApiResponse (apiRequest);
				}

			}
			#endregion
		}
		/// <summary>
		/// Waits _apiTimeout seconds, then stops the request if it is still running and reports
		/// status "-1".
		/// </summary>
		private IEnumerator WWWApiCheckTimeout(WWWPackage apiRequest) {
			
			yield return Yielders.GetWaitForSeconds (apiRequest._apiTimeout);
			apiRequest._checkCoroutine = null;
			if (apiRequest._callCoroutine != null) {
				StopCoroutine (apiRequest._callCoroutine);
				apiRequest._callCoroutine = null;
			}
			apiRequest._apiCallStatus = "-1";
			OnWWWApiResponse (apiRequest);
		}


		/// <summary>
		/// A response counts as valid only with no network error, no HTTP error and a non-empty
		/// body.
		/// </summary>
		private bool IsApiResponseValid(UnityWebRequest request , string apiName) {
			if (request.isNetworkError || request.isHttpError) {

				Debug.LogErrorFormat("{0} [NetworkMediatorError] wwwError:{1} apiName:{2} respCode:{3} url:{4}",
					DateTime.Now.TimeOfDay,request.error , apiName,request.responseCode ,request.url);
				return false;
			} else if (string.IsNullOrEmpty (request.downloadHandler.text)) {
				Debug.LogErrorFormat("{0} [NetworkMediatorError] wwwResponse:IsNullOrEmpty apiName:{1} url:{2}", 
					DateTime.Now.TimeOfDay ,apiName,request.url);
				return false;
			}
			return true;
		}

		private void OnWWWApiResponse(WWWPackage apiRequest) {

			apiRequest._callCoroutine = null;
			apiRequest._checkCoroutine = null;

			// Without a callback nothing happens: no event is sent and no retry is made.
			if (apiRequest._callback == null)
				return;

			// "-1" is a timeout and "-3" is a failed response. For example, with _apiRetryTimes 2
			// the request is sent twice more, and a third failure calls the callback with the
			// failure status.
			if (apiRequest._apiCallStatus.Equals ("-1") || apiRequest._apiCallStatus.Equals ("-3")) {
				//timeout
				this.Dispatch ("HttpCallTimeOut");

				if (apiRequest._apiRetryTimes <= 0) {
					try {
						apiRequest._callback (apiRequest);
					} catch(Exception exp) {
						Debug.LogException(exp);
					}
				}else {
					apiRequest._apiRetryTimes -= 1;
					this.WWWApiCall (apiRequest);
				}

			} else {
				//call api success
				this.Dispatch ("HttpCallSuccess");

				try {
					apiRequest._callback (apiRequest);
				} catch (Exception exp) {
					Debug.LogException (exp);
				}
				// Cleared after success, so a later response for the same package returns early
				// above.
				apiRequest._callback = null;
			}
		}


		private IEnumerator LoadWWWImage_i(string imageURL , Action<Texture2D> callback) {
			
			using (UnityWebRequest request = UnityWebRequestTexture.GetTexture (imageURL)) {
				yield return request.SendWebRequest ();
				// On a network or HTTP error the callback gets null; callback exceptions are
				// caught only on the success path.
				if (request.isNetworkError || request.isHttpError) {
					Debug.LogFormat("{0} [NetworkMediatorWarning] LoadWWWImage www error: {1} url:{2}",DateTime.Now.TimeOfDay, request.error,request.url);
					if (callback != null)
						callback (null);
				} else {
					if (callback != null) {
						try {
							callback (DownloadHandlerTexture.GetContent (request));
						} catch(Exception exp) {
							Debug.LogException(exp);
						}
					}
				}
			}
		}
		/// <summary>
		/// This helper and the two below do nothing while the dispatcher is null.
		/// </summary>
		private void AddListener(string eventName , EmptyCallback callback) {
			if (dispatcher != null)
				dispatcher.AddListener ((object)eventName, callback);
		}

		private void RemoveListener(string eventName , EmptyCallback callback) {
			if(dispatcher != null)
				dispatcher.RemoveListener((object)eventName,callback);
		}
		private void Dispatch(string eventName) {
			if (dispatcher != null)
				dispatcher.Dispatch ((object)eventName);
		}

		//延迟执行
		public void DelayInvoke(string key, Action callback, float delayTime) {
			try {
				if (_invokeCtrl == null)
					_invokeCtrl = new DelayInvoker();

				_invokeCtrl.Invoke (key, callback, delayTime);
			}catch(Exception exp){
				Debug.LogErrorFormat("NetworkMediator | DelayInvoke excp. key:{0} ex:{1}" , key , exp);
			}
		}

		public void DelayInvokeRepeating(string key, Action callback, float delayTime, float repeatInterval, int loops , Action endCallback=null) {
			try{
				if (_invokeCtrl == null)
					_invokeCtrl = new DelayInvoker();
				_invokeCtrl.InvokeRepeating (key, callback, delayTime, repeatInterval, loops,endCallback);
			}catch(Exception exp){
				Debug.LogErrorFormat("NetworkMediator | DelayInvokeRepeating excpt. key:{0} ex:{1}" , key , exp);
			}
		}

		public void DelayInvokeRepeatingForever(string key, Action callback, float delayTime, float repeatInterval) {
			try{
				if(_invokeCtrl == null)
					_invokeCtrl = new DelayInvoker();
				_invokeCtrl.InvokeRepeatingForever(key, callback, delayTime, repeatInterval);	
			}catch(Exception exp){
				Debug.LogErrorFormat("NetworkMediator | DelayInvokeRepeatingForever excpt. key:{0} ex:{1}" , key , exp);
			}
		}

		public void CancelDelayInvoke(string key) {
			// With no controller there is nothing to cancel.
			if (_invokeCtrl == null)
				return;
			try{
				_invokeCtrl.CancelInvoke(key);
			}catch(Exception exp) {
				Debug.LogErrorFormat("NetworkMediator | CancelDelayInvoke excp. key:{0} ex:{1}" , key , exp);
			}
		}

		public void CancelDelayInvoke() {
			if (_invokeCtrl == null)
				return;
			try{
				_invokeCtrl.CancelInvoke();
			}catch(Exception exp) {
				Debug.LogErrorFormat("NetworkMediator | CancelAllDelayInvoke excp. ex:{0}" , exp);
			}
		}

		#region 协程异步类

		/// <summary>
		/// Thin wrappers over each task type's Create factory, for use in subclasses.
		/// </summary>
		protected CoroutineSynTask CreateBaseTask() {
			return CoroutineSynTask.Create ();
		}

		protected CoroutineDelayTask CreateDelayTask(float time) {
			return CoroutineDelayTask.Create (time);
		}

		protected CoroutineWaitStateTask CreateWaitStateTask() {
			return CoroutineWaitStateTask.Create ();
		}


		protected CoroutineCustomTask CreateCustomTask() {
			return CoroutineCustomTask.Create ();
		}

		protected MultiCombSyncTask CreateCombTask() {
			return MultiCombSyncTask.Create ();
		}


		protected MultiSequenceSyncTask CreateSequenceTask() {
			return MultiSequenceSyncTask.Create ();
		}
		#endregion
	}
}
