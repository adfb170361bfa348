/*
 * Keeps the login token, account type and account name, and mirrors them in PlayerPrefs so a later
 * start can log in again. Each getter loads its value from PlayerPrefs the first time it is
 * called, with null meaning not yet loaded. The register, login and logout methods update memory
 * and storage together. clear() resets the cached fields to null, so the next getter call re-reads
 * storage instead of returning stale values.
 */
using UnityEngine;
using VELLAVO.ApiModel;

namespace VELLAVO.Manager
{
    // 登录账号：token、账号类型(0游客 1Facebook -1未登录)，保存在PlayerPrefs里供下次自动登录
    public class AccountManager
    {
        private const string KEY_TOKEN = "##UserToken";
        private const string KEY_TYPE = "##UserType";
        private const string KEY_ACCOUNT = "##UserAccount";

        private static AccountManager _instance;

        public static AccountManager Instance()
        {
            if (_instance == null)
            {
                _instance = new AccountManager();
            }
            return _instance;
        }

        private string _userToken;
        private string _userType;
        private string _userAccount;

        public VersionInfo m_versionInfo;

        public string GetUserToken()
        {
            if (_userToken == null)
            {
                _userToken = PlayerPrefs.GetString(KEY_TOKEN, "");
            }
            return _userToken;
        }

        public string GetUserType()
        {
            if (_userType == null)
            {
                _userType = PlayerPrefs.GetString(KEY_TYPE, "-1");
            }
            return _userType;
        }

        public string GetUserAccount()
        {
            if (_userAccount == null)
            {
                _userAccount = PlayerPrefs.GetString(KEY_ACCOUNT, "");
            }
            return _userAccount;
        }

        public string GetDeviceCode()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        // 游客账号就是设备号
        public string GetGuestAccount()
        {
            return GetDeviceCode();
        }

        /// <summary>
        /// A non-empty token means logged in. After OnUserLogout the token is "" and its key is
        /// deleted, so this returns false.
        /// </summary>
        public bool IsUserLogin()
        {
            return !string.IsNullOrEmpty(GetUserToken());
        }

        /// <summary>
        /// Compares the type string with "1". The default "-1" for a missing key makes this false.
        /// </summary>
        public bool IsFBLoginTpye()
        {
            return GetUserType() == "1";
        }

        /// <summary>
        /// Only the account key is written here. The PlayerPrefs.Save inside OnUserLogin then
        /// writes it to disk along with the token and type.
        /// </summary>
        public void OnUserRegister(string account, string userType, string token)
        {
            _userAccount = account ?? "";
            PlayerPrefs.SetString(KEY_ACCOUNT, _userAccount);
            OnUserLogin(token, userType);
        }

        public void OnUserLogin(string token, string userType)
        {
            _userToken = token ?? "";
            _userType = userType ?? "-1";
            PlayerPrefs.SetString(KEY_TOKEN, _userToken);
            PlayerPrefs.SetString(KEY_TYPE, _userType);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The stored account name is left as it is; only the token and type are reset.
        /// </summary>
        public void OnUserLogout()
        {
            _userToken = "";
            _userType = "-1";
            PlayerPrefs.DeleteKey(KEY_TOKEN);
            PlayerPrefs.SetString(KEY_TYPE, _userType);
            PlayerPrefs.Save();
        }

        // 清掉内存里的数据(登录信息会从PlayerPrefs重新读)
        public void clear()
        {
            _userToken = null;
            _userType = null;
            _userAccount = null;
            m_versionInfo = null;
        }
    }
}
