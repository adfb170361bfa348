/*
 * Forwards calls to methods on the current Android activity. Every wrapper goes through CallJava,
 * which passes its arguments on unchanged, and none of these methods return a result to the
 * caller. The singleton is created lazily and holds no state.
 */
using System;
using UnityEngine;

namespace VELLAVO.Manager
{
    // 调用Android端Activity上的方法，结果由Java端UnitySendMessage回调
    public class CallNativeManager
    {
        private static CallNativeManager _instance;

        public static CallNativeManager Instance()
        {
            if (_instance == null)
            {
                _instance = new CallNativeManager();
            }
            return _instance;
        }

        // 取SIM卡运营商：param = {回调对象名, 回调方法名}
        public void CallInitTelcoInfo(string[] param)
        {
            // A string[] converts to object[] without being wrapped, so each element becomes its
            // own Java argument: {object name, method name} arrives as two string parameters.
            CallJava("InitTelcoInfo", param);
        }

        // 取cpu等设备状态：结果回调 PropertyRecordManager.GetDeviceStatusCallback
        public void CallGetDeviceStatus()
        {
            CallJava("GetDeviceStatus");
        }

        // 查询Google商品详情：结果回调 objName.methodName(json)
        public void CallGoogleGoodsDetail(string split, string goodsIds, string objName, string methodName)
        {
            // The four strings are passed to Java as four separate arguments, in this order.
            CallJava("GoogleGoodsDetail", split, goodsIds, objName, methodName);
        }

        // Google支付：info = {商品id, 订单号, 回调对象名, 成功回调, 失败回调}
        public void CallStartGooglePay(string[] info)
        {
            CallJava("StartGooglePay", info);
        }

        public void CallStartWebPay(string url)
        {
            CallJava("StartWebPay", url);
        }

        public void CallStartMimopay(string json)
        {
            CallJava("StartMimopay", json);
        }

        public void CallStartCodaPay(string json)
        {
            CallJava("StartCodaPay", json);
        }

        // BluePay短信支付：info = {短信号码, 短信内容}
        public void CallDealBluePaySms(string[] info)
        {
            CallJava("DealBluePaySms", info);
        }

        // 分享图片到应用：param = {应用名, 图片目录, 图片文件名}
        public void ShareApplicationImage(string[] param)
        {
            CallJava("ShareApplicationImage", param);
        }

        /// <summary>
        /// Looks up UnityPlayer.currentActivity on every call and invokes the named method on it;
        /// any exception from the lookup or the call is logged with the method name and swallowed,
        /// so callers get no signal that it failed.
        /// </summary>
        public void CallJava(string methodName, params object[] args)
        {
            try
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jc.GetStatic<AndroidJavaObject>("currentActivity").Call(methodName, args);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("CallNativeManager | CallJava {0} failed. ex:{1}", methodName, ex);
            }
        }
    }
}
