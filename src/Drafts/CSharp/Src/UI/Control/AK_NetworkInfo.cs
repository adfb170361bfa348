/*
 * Drives a status bar that shows a clock and network signal bars. Start collects the child objects
 * under the Signal and Wifi roots and asks the current Android activity to run obtainPhoneInfo. It
 * then registers a repeating timer that calls OnCountDownUpdate every 3 seconds, and OnDestroy
 * removes that timer by the same key. Each tick writes the time as HH:mm. On a LAN connection it
 * shows the wifi root with one bar lit. On carrier data it shows the phone root instead. Signal
 * levels come from Java methods on the activity and are corrected to a displayable range.
 */
using VELLAVO.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AKNetworkInfo:MonoBehaviour
{
	const string C_COUNTDOWN_KEY = "AKNetworkInfoCountDown";
	/// <summary>
	/// The timer is registered with -1 as its total count, so the refresh keeps repeating until it
	/// is unregistered.
	/// </summary>
	const int C_COUNTDOWN_TOTALNUM = -1;//无限倒计时
    const string C_STR_TEXT = "{0}:{1}";
	/// <summary>
	/// This is the number of seconds between refreshes, and also how often the Java signal methods
	/// are called.
	/// </summary>
	const float C_UPDATE_INTERVAL = 3f; //读取信号间隔

    [SerializeField]
    Text m_Time;                        //时间文本
    [SerializeField]
    GameObject m_RootPhoneNet;       //手机网络信号组件根节点
    [SerializeField]
    GameObject m_RootWifi;              //wifi信号组件根节点

    /// <summary>
    /// Both lists are filled in child order, so child i stands for signal level i+1.
    /// </summary>
    List<GameObject> m_wifiSignalList = new List<GameObject>();		//wifi网络信号图片组件集合
    List<GameObject> m_phoneSignalList = new List<GameObject>();    //手机网络信号图片组件集合

    # region 方法
    void Start()
    {
        // Init must run before the timer is registered, because OnCountDownUpdate indexes the two
        // lists it fills.
        Init();
        ListenerPhoneSignalStrenth();
        TimerManager.Instance.Register(C_COUNTDOWN_KEY,C_COUNTDOWN_TOTALNUM,C_UPDATE_INTERVAL,OnCountDownUpdate);
    }

    void Init()
    {
        //初始化手机网络图片组件
        if (null == m_RootPhoneNet)
        {
            // When the field is not assigned in the Inspector, the root is looked up by child name
            // under this object.
            m_RootPhoneNet = transform.Find("Signal").gameObject;
        }
        if (null != m_RootPhoneNet)
        {
            for (int i = 0; i < m_RootPhoneNet.transform.childCount; i ++)
            {
                m_phoneSignalList.Add(m_RootPhoneNet.transform.GetChild(i).gameObject);
            }
        }

        //初始化wifi网络图片组件
        if (null == m_RootWifi)
        {
            m_RootWifi = transform.Find("Wifi").gameObject;
        }
        if (null != m_RootWifi)
        {
            for (int i = 0; i < m_RootWifi.transform.childCount; i++)
            {
                m_wifiSignalList.Add(m_RootWifi.transform.GetChild(i).gameObject);
            }
        }
    }

    void OnDestroy()
    {
        // The key must match the one passed to Register, so the timer stops calling into a
        // destroyed component.
        TimerManager.Instance.UnRegister(C_COUNTDOWN_KEY);
    }

	/// <summary>
	/// 时间和信号强度的刷新
	/// </summary>
	void OnCountDownUpdate(int pDetla)
    {
        //刷新时间文本
        m_Time.text = string.Format(C_STR_TEXT,DateTime.Now.Hour.ToString("D2") , DateTime.Now.Minute.ToString("D2"));

        // For any other reachability, such as no network, neither root is changed, so the last
        // shown state remains.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            //WIFI
            m_RootWifi.SetActive(true);
            m_RootPhoneNet.SetActive(false);
            //获取WIFI信号强度
            int iLevel = GetWifiSignalStrenth();
            Debug.LogFormat("wifi signalStrenth: {0}", iLevel);

            //设置WIFI信号图片组件显示状态：与信号等级对应的组件，设置为active，其他组件设置成Inactive
            if (null != m_wifiSignalList)
            {
                for (int i = 0; i < m_wifiSignalList.Count; i++)
                {
                    // Only one bar is lit, not a filled row. For example, level 2 activates index
                    // 1 alone. A level below 1 or above the list count leaves every bar inactive.
                    if (i == iLevel - 1)
                    {
                        Debug.LogFormat("wifi signalStrenth  index: {0}", i);
                        m_wifiSignalList[i].SetActive(true);
                    }
                    else
                    {
                        m_wifiSignalList[i].SetActive(false);
                    }
                }
            }
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            //4G
            m_RootWifi.SetActive(false);
            m_RootPhoneNet.SetActive(true);
            //获取4G信号强度
            int iLevel = GetPhoneSignalStrenth();
            Debug.LogFormat("phone signalStrenth: {0}", iLevel);

            //设置4G信号图片组件显示状态：与信号等级对应的组件，设置为active，其他组件设置成Inactive
            if (null != m_phoneSignalList)
            {
                for (int i = 0; i < m_phoneSignalList.Count; i++)
                {
                    if (i == iLevel - 1)
                    {
                        m_phoneSignalList[i].SetActive(true);
                    }
                    else
                    {
                        m_phoneSignalList[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取WIFI信号强度（1~3）
    /// </summary>
    /// <returns></returns>
    int GetWifiSignalStrenth()
	{
		// The value 2 is used as the fallback whenever the Java result falls outside 1–3. For
		// example, 0 or 5 becomes 2.
		int iLevel = 2; //默认信号等级
		//不论本机连接WIFI还是4G，必须通过java方法重新读取链接wifi的信号强度
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// UnityPlayer.currentActivity is the running Android activity, and the named Java method
		// is called on it.
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		iLevel = jo.Call<int>("obtainWifiInfo");
		if (iLevel < 1 || iLevel > 3) { //数据异常纠错
			iLevel = 2;
		}
		return iLevel;
	}

	/// <summary>
	/// 开始监听手机信号强度变化，有变化时重新获取当前信号强度
	/// </summary>
	void ListenerPhoneSignalStrenth()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call("obtainPhoneInfo");
	}

	/// <summary>
	/// 获取4G信号强度
	/// </summary>
	/// <returns></returns>
	int GetPhoneSignalStrenth()
	{
		int iLevel =2;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		iLevel = jo.Call<int>("GetPhoneSignalLevel");
		// The levels map as 0→2 and 4→3, and any other value passes through unchanged.
		if (iLevel == 0) { //数据异常纠错，强度为0时按2处理
			iLevel = 2;
		}
		else if (iLevel == 4){ //数据异常纠错，强度为4时显示3格最高信号
			iLevel = 3;
		}
		return iLevel;
	}

	# endregion
}
