/*
 * Bridges Unity code to native permission calls on a lazily created singleton that persists across
 * scenes. A permission group is turned into a '|'-separated list of Permissions ordinals. That
 * list is sent through CallNativeManager with this object's name and the method name to call back.
 * JavaCallRequestPermissions maps the answer "1", "0" or "-1" to a PermissionsStatus, then fires
 * the one-shot delegate and an event on the private dispatcher. After OpenSwitch, each resume from
 * background either re-checks the group sent to system settings or re-requests external storage.
 * m_isRequesting and a short wait timer keep that automatic check from overlapping an answer.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;

namespace VELLAVO.Manager
{
    public class PermissionManager : MonoBehaviour
    {
        /// <summary>
        /// Private to this instance, so listeners reach it only through UpdateListener. It carries
        /// CheckAndRequestPermissionsCallback, GotoSettingCallback and
        /// OverseeAndGetPermissionsLose.
        /// </summary>
        private IEventDispatcher _dispatcher = new EventDispatcher();

        public enum Permissions
        {
            READ_CALENDAR,
            WRITE_CALENDAR,
            CAMERA,
            READ_CONTACTS,
            WRITE_CONTACTS,
            ACCESS_FINE_LOCATION,
            ACCESS_COARSE_LOCATION,
            RECORD_AUDIO,
            READ_PHONE_STATE,
            CALL_PHONE,
            READ_CALL_LOG,
            WRITE_CALL_LOG,
            ADD_VOICEMAIL,
            USE_SIP,
            PROCESS_OUTGOING_CALLS,
            BODY_SENSORS,
            SEND_SMS,
            RECEIVE_SMS,
            READ_SMS,
            RECEIVE_WAP_PUSH,
            RECEIVE_MMS,
            READ_EXTERNAL_STORAGE,
            WRITE_EXTERNAL_STORAGE
        }

        /// <summary>
        /// Only permissions listed here can be sent to the native side. A group with no entry here,
        /// such as NONE, builds an empty string, and CheckAndRequestPermissions then does nothing,
        /// not even invoke its callback.
        /// </summary>
        private static Dictionary<Permissions, PermissionsGroup> SelectPermissionDic = new Dictionary<Permissions, PermissionsGroup>
        {
            { Permissions.READ_EXTERNAL_STORAGE,    PermissionsGroup.EXTERNAL_STORAGE},
            { Permissions.WRITE_EXTERNAL_STORAGE,   PermissionsGroup.EXTERNAL_STORAGE},

            {  Permissions.READ_PHONE_STATE,    PermissionsGroup.PHONE_STATUS},

            {  Permissions.SEND_SMS,    PermissionsGroup.SMS},
            {  Permissions.READ_SMS,    PermissionsGroup.SMS},
            {  Permissions.RECEIVE_SMS,    PermissionsGroup.SMS},
        };

        /// <summary>
        /// True from the moment a request is sent until JavaCallRequestPermissions handles a
        /// non-empty answer.
        /// </summary>
        public bool IsRequesting
        {
            get
            {
                return m_isRequesting;
            }
        }

        /// <summary>
        /// Answer codes the native side sends back to JavaCallRequestPermissions.
        /// </summary>
        private static string Success = "1";
        private static string Failed = "0";
        private static string Failed_AnyTime = "-1";

        public delegate void CheckAndRqPermissionsDelegate(PermissionsStatus flag);

        /// <summary>
        /// Holds one pending callback: a new request overwrites it, and it is cleared after a
        /// single invocation.
        /// </summary>
        protected CheckAndRqPermissionsDelegate m_checkAndRequestPerCallback;
        public delegate void GotoSystemSettingResultDelegate(bool flag);
        protected GotoSystemSettingResultDelegate m_gotoSettingResultCallback;

        private static PermissionManager _instance;
        /// <summary>
        /// Group remembered by RequestSysytemSetting; NONE means no settings round trip is pending.
        /// </summary>
        private PermissionsGroup m_requesttingPerGroup = PermissionsGroup.NONE;
        /// <summary>
        /// Set to false during the wait timer that follows an answer, which blocks the automatic
        /// resume check.
        /// </summary>
        private bool m_isCanStartCheck = true;
        private bool m_isRequesting = false;
        private bool m_isGotoSettingFlag = false;
        /// <summary>
        /// Resume handling stays off until OpenSwitch sets this.
        /// </summary>
        private bool m_switch = false;

        /// <summary>
        /// Creates the host GameObject on the first call and keeps it across scene loads. Its name
        /// is what the native calls are given to address it.
        /// </summary>
        public static PermissionManager Instance()
        {
            if (_instance == null)
            {
                GameObject tmpObj = new GameObject("PermissionManager");
                _instance = tmpObj.AddComponent<PermissionManager>();
                DontDestroyOnLoad(tmpObj);
            }
            return _instance;
        }

        public void OpenSwitch()
        {
            m_switch = true;
        }

        /// <summary>
        /// 校验并申请权限
        /// </summary>
        public void CheckAndRequestPermissions(PermissionsGroup pg, CheckAndRqPermissionsDelegate callback = null, bool isNeedRq = true)
        {
            Debug.Log("CheckIsContainPermissions");
            // For example, EXTERNAL_STORAGE selects READ_EXTERNAL_STORAGE (21) and
            // WRITE_EXTERNAL_STORAGE (22), so the request string is built from 21 and 22 with a
            // '|' between them.
            string permiStatusStrs = _getPermissionsGroup(pg);

            if (!string.IsNullOrEmpty(permiStatusStrs))
            {
                // The callback and flag are set only when there is something to send; an empty
                // group leaves the previous state untouched.
                m_checkAndRequestPerCallback = callback;
                m_isRequesting = true;
                CallNativeRequestPermissions(permiStatusStrs, isNeedRq);
            }
            else
                return;
        }

        /// <summary>
        /// Opens the system settings screen and records the group and callback. The outcome is
        /// taken from the re-check OnApplicationPause runs on resume, not from
        /// JavaCallGoSettingReturnCallback.
        /// </summary>
        public void RequestSysytemSetting(PermissionsGroup pg,GotoSystemSettingResultDelegate callback = null)
        {
            m_isGotoSettingFlag = true;
            m_requesttingPerGroup = pg;
            m_gotoSettingResultCallback = callback;
            CallNativeRequestSetting();
        }
        #region --------------------------------- EventDispatcher ---------------------------------

        /// <summary>
        /// Registers and unregisters a listener.
        /// Hoping it will be an easier way to read and maintain.
        /// </summary>
        /// <param name="toAdd"> flag of add or remove</param>
        /// <param name="evt"> the event to dispatch</param>
        /// <param name="callback">The Method the Event will look for when it is called.</param>
        public void UpdateListener(bool toAdd, object evt, EventCallback callback)
        {
            _dispatcher.UpdateListener(toAdd, evt, callback);
        }

        #endregion // EventDispatcher

        protected void OnApplicationPause(bool pause)
        {
            // Only resuming (pause == false) is handled; going to background does nothing here.
            if (!pause)
            {
                if(!m_switch)
                {
                    Debug.Log("switch is not opened");
                    return;
                }

                Debug.Log("PermissionsManager OnApplicationPause, pause = false ");
                // Order matters. A pending settings round trip is handled first, even while a
                // request is in flight or the wait timer runs. Only otherwise are m_isRequesting
                // and m_isCanStartCheck checked before the storage check.
                if (m_requesttingPerGroup != PermissionsGroup.NONE && m_isGotoSettingFlag)
                {
                    // Passing false sends "0" as the isNeedRq argument. This lambda replaces any
                    // pending check callback.
                    CheckAndRequestPermissions(m_requesttingPerGroup, (ret)=> {
                        // Only Allow counts as success; Deny and Deny_Anytime both become false.
                        bool ret1 = ret == PermissionsStatus.Allow ? true : false;
                        // external call back
                        if(m_gotoSettingResultCallback != null)
                        {
                            m_gotoSettingResultCallback(ret1);
                            m_gotoSettingResultCallback = null;
                        }
                        _dispatcher.Dispatch("GotoSettingCallback", ret1);

                        m_isGotoSettingFlag = false;// goto setting flag reset
                        m_requesttingPerGroup = PermissionsGroup.NONE; 
                    }, false);
                }
                else if (m_isRequesting)
                {
                    Debug.Log("PermissionsManager is requesting");
                    return;
                }
                else if(!m_isCanStartCheck)
                {
                    Debug.Log("coun't go on check permissions");
                    return;
                }
                else
                {
                    Debug.Log("PermissionsManager OnApplicationPause, Check PermissionsGroup EXTERNAL_STORAGE");

                    // Default resume check: requests the external storage group with isNeedRq true
                    // and reports only losses.
                    CheckAndRequestPermissions(PermissionsGroup.EXTERNAL_STORAGE, (ret) =>
                    {
                        // Allow produces no event; both kinds of denial are forwarded with the
                        // status as payload.
                        if (ret == PermissionsStatus.Deny || ret == PermissionsStatus.Deny_Anytime)
                            _dispatcher.Dispatch("OverseeAndGetPermissionsLose", ret);
                        m_isGotoSettingFlag = false;// goto setting flag reset
                        m_requesttingPerGroup = PermissionsGroup.NONE;
                    }, true);
                }
            }
        }

        /// <summary>
        /// Registers PermissionsWaitTimer with totalTime and a 1f interval. Resume checks are
        /// skipped until its completion callback sets m_isCanStartCheck back to true.
        /// </summary>
        private void startWaitTimer(int totalTime)
        {
            m_isCanStartCheck = false;
            TimerManager.Instance.Register("PermissionsWaitTimer", totalTime, 1f, (x) => { }, () => {
                m_isCanStartCheck = true;
            });
        }

        private void stopTimer()
        {
            TimerManager.Instance.UnRegister("PermissionsWaitTimer");
        }

        /// <summary>
        /// Collects the ordinal of each dictionary entry in group pg, or of every entry for BOTH,
        /// in dictionary enumeration order. These are enum ordinals, so reordering or inserting
        /// members in Permissions changes what the native side receives.
        /// </summary>
        private string _getPermissionsGroup(PermissionsGroup pg)
        {
            List<int> perList = new List<int>();
            foreach (KeyValuePair<Permissions, PermissionsGroup> kv in SelectPermissionDic)
            {
                PermissionsGroup dickey = kv.Value;

                if (pg == PermissionsGroup.BOTH)
                {
                    perList.Add((int)kv.Key);
                }
                else
                {
                    if (pg == dickey)
                        perList.Add((int)kv.Key);
                }
            }
            Debug.LogFormat("_getPermissionsGroup perList's count = {0}",perList.Count.ToString());

            string oss = "";
            for (int i = 0; i < perList.Count; i++)
            {
                oss = Utils.StringBuilderHelper.GetPathString(oss,perList[i].ToString());
                // The separator goes only between items, so one item yields no '|' and no items
                // yield an empty string.
                if (i != perList.Count - 1)
                    oss = Utils.StringBuilderHelper.GetPathString(oss,"|");
            }
            Debug.LogFormat("_getPermissionsGroup oss = {0}", oss);
            return oss;
        }

        #region call native
        /// <summary>
        /// mark:android、iOS
        /// CallJava/CallObj cs call Java method
        /// 1. Java or iOS check Permission
        ///2. Java or iOS call back the check result to cs
        /// </summary>
        /// <param name="permissionsGroup"> permission group</param>
        private void CallNativeCheckPermissions(string permissionsGroup)
        {
            // Java code
            Debug.LogFormat("CallNativeCheckPermissions pg = {0}", permissionsGroup);
            if (string.IsNullOrEmpty(permissionsGroup))
            {
                Debug.LogWarning("permissionsGroup is empty or null");
                return;
            }
            // Arguments are positional: permission list, this object's name, then the method name
            // to call back.
            string[] jo = {
                permissionsGroup,
                gameObject.name,
                "JavaCallCheckPermissionsCallback",
            };

            CallNativeManager.Instance().CallJava("CheckPermissions", jo);
        }

        private void CallNativeRequestPermissions(string permissionsGroup, bool isNeedRQ)
        {
            // Java code
            Debug.LogFormat("CallNativeRequestPermissions pg = {0}", permissionsGroup);
            if (string.IsNullOrEmpty(permissionsGroup))
            {
                Debug.LogWarning("permissionsGroup is empty or null");
                return;
            }
            // "1" when isNeedRQ is true and "0" otherwise; it is sent as the fourth argument.
            string notNeedToRQ = isNeedRQ == true ? "1" : "0";

            string[] jo = {
                permissionsGroup,
                gameObject.name,
                "JavaCallRequestPermissions",
                notNeedToRQ
            };

            CallNativeManager.Instance().CallJava("RequestPermissions", jo);

        }

        private void CallNativeRequestSetting()
        {
            Debug.Log("CallNativeRequestSetting ");
          
            // Only the object name and callback method name are sent; the group to re-check stays
            // in m_requesttingPerGroup.
            string[] jo = {
                gameObject.name,
                "JavaCallGoSettingReturnCallback",
            };

            CallNativeManager.Instance().CallJava("OpenSettingIntentForResult", jo);
        }

        /// <summary>
        /// Native callback for RequestPermissions; it is public so it can be reached by the name
        /// passed in the request.
        /// </summary>
        public void JavaCallRequestPermissions(string param)
        {
            Debug.LogFormat("JavaCallRequestPermissions param = {0}", param);
            // An empty answer counts as Deny, with the delegate run before the event. This early
            // return leaves m_isRequesting true and starts no wait timer, so automatic storage
            // checks on resume stay skipped until a non-empty answer arrives.
            if (string.IsNullOrEmpty(param))
            {
                if (m_checkAndRequestPerCallback != null)
                {
                    m_checkAndRequestPerCallback(PermissionsStatus.Deny);
                    m_checkAndRequestPerCallback = null;
                }
                _dispatcher.Dispatch("CheckAndRequestPermissionsCallback", PermissionsStatus.Deny);
                return;
            }

            /*
             * "0"   fail
             * "1"   success
             * "-1"  anytime
             */

            PermissionsStatus flag = PermissionsStatus.Deny;
            // Any other value keeps the Deny default; for example "2" reports Deny.
            if (param.Equals(Success))
                flag = PermissionsStatus.Allow;
            else if (param.Equals(Failed))
                flag = PermissionsStatus.Deny;
            else if (param.Equals(Failed_AnyTime))
                flag = PermissionsStatus.Deny_Anytime;

            // Here the event is dispatched before the delegate runs, the reverse of the
            // empty-answer path.
            _dispatcher.Dispatch("CheckAndRequestPermissionsCallback", flag);

            if (m_checkAndRequestPerCallback != null)
            {
                Debug.Log("m_checkAndRequestPerCallback != null");
                m_checkAndRequestPerCallback(flag);
                m_checkAndRequestPerCallback = null;
            }
            // Clearing the flag and starting the 2-tick wait together means a resume in the next
            // moments is ignored rather than starting another storage request.
            m_isRequesting = false;
            startWaitTimer(2);
        }

        /// <summary>
        /// Only logs; the settings outcome is evaluated on resume in OnApplicationPause.
        /// </summary>
        public void JavaCallGoSettingReturnCallback(string param)
        {
            Debug.LogFormat("JavaCallGoSettingReturnCallback param = {0}", param);
        }
        #endregion
    }
}
