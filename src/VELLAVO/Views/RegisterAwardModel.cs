/*
 * Holds one shared RegistRewardInfo in an eagerly created singleton; the value is null until some
 * code assigns it, and Clear sets it back to null.
 */
namespace VELLAVO.Views
{
    // 注册奖励信息 (get_reg_reward_info)，登录时取，大厅弹注册奖励时用
    public class RegisterAwardModel
    {
        private static readonly RegisterAwardModel _instance = new RegisterAwardModel();
        public static RegisterAwardModel Instance { get { return _instance; } }

        public RegistRewardInfo _regAwardInfo;

        public void Clear()
        {
            _regAwardInfo = null;
        }
    }
}
