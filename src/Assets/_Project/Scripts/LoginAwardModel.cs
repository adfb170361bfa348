/*
 * Process-wide holder for the online reward state. One static instance keeps the last saved
 * LoginAwardInfo and a fetch status, and Clear resets them to null and None.
 */
namespace VELLAVO.ApiModel
{
    // 在线奖励数据
    public class LoginAwardModel
    {
        public enum GetLoginAwardStatus
        {
            None = 0,
            Loading = 1,
            Failed = 2,
        }

        private static readonly LoginAwardModel _instance = new LoginAwardModel();
        public static LoginAwardModel Instance { get { return _instance; } }

        private LoginAwardInfo _loginAwardInfo;
        private GetLoginAwardStatus _awardStatus = GetLoginAwardStatus.None;

        public LoginAwardInfo GetLoginAwardInfo
        {
            get { return _loginAwardInfo; }
        }

        /// <summary>
        /// Stores the reference as given; saving null is allowed and makes GetLoginAwardInfo return
        /// null.
        /// </summary>
        public void SaveLoginAwardInfo(LoginAwardInfo info)
        {
            _loginAwardInfo = info;
        }

        public void SetAwardStatus(GetLoginAwardStatus status)
        {
            _awardStatus = status;
        }

        public void Clear()
        {
            _loginAwardInfo = null;
            _awardStatus = GetLoginAwardStatus.None;
        }
    }
}
