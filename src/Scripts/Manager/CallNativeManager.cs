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
            CallJava("InitTelcoInfo", param);
        }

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
