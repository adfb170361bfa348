/*
 * Shows a clock, battery level and network signal icons in the hall's top bar. InitSystemInfo
 * looks up the child widgets and then schedules UpdateUI. UpdateUI reads the local time and asks
 * the Android activity for battery and signal readings. It then uses Unity's reachability state to
 * choose between the Wi-Fi and cellular icon sets, so InitSystemInfo must run before any update.
 */
using UnityEngine;
using UnityEngine.UI;
using VELLAVO;

namespace VELLAVO.Views {
    class SystemInfoView : UIView {
        Text _time;
        GameObject _wifi3;
        GameObject _wifi2;
        GameObject _wifi1;

        GameObject _4g1;
        GameObject _4g2;
        GameObject _4g3;

        Slider _power;

        public void InitSystemInfo() {
            _time = GetChildUIText("Canvas/HallUp/UpRight/HallTimes");
            _wifi1 = GetChildGameObject("Canvas/HallUp/UpRight/HallNet/HallWifi1");
            _wifi2 = GetChildGameObject("Canvas/HallUp/UpRight/HallNet/HallWifi2");
            _wifi3 = GetChildGameObject("Canvas/HallUp/UpRight/HallNet/HallWifi3");
            _4g1 = GetChildGameObject("Canvas/HallUp/UpRight/HallNet/Hall4g1");
            _4g2 = GetChildGameObject("Canvas/HallUp/UpRight/HallNet/Hall4g2");
            _4g3 = GetChildGameObject("Canvas/HallUp/UpRight/HallNet/Hall4g3");
            _power = GetChildUISlider("Canvas/HallUp/UpRight/Hallcell");
            // The first refresh runs one second after this call, then every ten seconds.
            // InvokeRepeating finds UpdateUI by its name, so renaming that method silently stops
            // the updates.
            InvokeRepeating("UpdateUI", 1, 10);
        }

        void UpdateUI() {
            // Hour and minute are padded to two digits, so 9:05 is shown as "09:05".
            string hour = System.DateTime.Now.Hour < 10 ?
                "0" + System.DateTime.Now.Hour :
                    System.DateTime.Now.Hour.ToString();
            string minute = System.DateTime.Now.Minute < 10 ?
                "0" + System.DateTime.Now.Minute :
                    System.DateTime.Now.Minute.ToString();
            _time.text = string.Format("{0}:{1}", hour, minute);

            // The battery reading is treated as a 0–100 percentage, so 73 sets the slider to 0.73.
            _power.value = CallStatic("GetBatteryLevel") / 100f;
            if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
                SetWifiLevel(CallStatic("GetWIFISignalStrength"));
            }
            else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
                SetSignalLevel(CallStatic("GetTelSignalStrength"));
            }
            else if(Application.internetReachability == NetworkReachability.NotReachable) {
                // -200 is below -115, so having no network shows the weakest cellular icon, _4g3.
                SetSignalLevel(-200);
            }
        }
        /// <summary>
        /// All six icons are hidden first so only one stays visible. Level 2 shows _wifi1, level 1
        /// shows _wifi2, and any other value shows _wifi3.
        /// </summary>
        void SetWifiLevel(int value) {
            _4g1.SetActive(false);
            _4g2.SetActive(false);
            _4g3.SetActive(false);
            _wifi1.SetActive(false);
            _wifi2.SetActive(false);
            _wifi3.SetActive(false);
            if(value == 2) {
                _wifi1.SetActive(true);
            }
            else if(value == 1) {
                _wifi2.SetActive(true);
            }
            else {
                _wifi3.SetActive(true);
            }
        }
        /// <summary>
        /// For example, -90 shows _4g1, -100 shows _4g2 and -120 shows _4g3.
        /// </summary>
        void SetSignalLevel(int value) {
            _4g1.SetActive(false);
            _4g2.SetActive(false);
            _4g3.SetActive(false);
            _wifi1.SetActive(false);
            _wifi2.SetActive(false);
            _wifi3.SetActive(false);
            if(value >= -95) {
                _4g1.SetActive(true);
            }
            else if(value < -95 && value >= -115) {
                _4g2.SetActive(true);
            }
            else {
                _4g3.SetActive(true);
            }
        }



        /// <summary>
        /// Gets the current activity from UnityPlayer and calls the named static int method on its
        /// class, creating a new Java class handle on every call.
        /// </summary>
        static int CallStatic(string methodName) {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            return currentActivity.CallStatic<int>(methodName);
        }
    }
}
