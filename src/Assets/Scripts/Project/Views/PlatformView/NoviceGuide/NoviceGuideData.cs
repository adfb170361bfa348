/*
 * Stores completed guide stages as bits in one int kept in the player's own prefs, and offers
 * checks and updates on that value. Setting a stage ORs its bits into the stored value, so this
 * never clears a stage already recorded. The public fields are session state on the shared
 * instance and are not saved here.
 */
using VELLAVO.Manager;

namespace VELLAVO.Views
{
    // 新手引导进度: 已完成的 ENoviceGuideStage 按位记录，存在本用户的 PlayerPrefs 里，与服务器的 _guideState 同步
    public class NoviceGuideData
    {
        private const string GuideDataKey = "NoviceGuideData";

        private static NoviceGuideData _instance;

        public ENoviceGuideStage _currentGuideStage = ENoviceGuideStage.None;
        public bool _isFingerGuide = false;
        public bool _isDialogueGuide = false;
        public ShopGuideReason _shopGuideReason = ShopGuideReason.None;
        public SettingGuideReason _settingGuideReason = SettingGuideReason.None;
        public LobbyFeedbackGuideReason _lobbyFeedbackGuideReason = LobbyFeedbackGuideReason.None;

        public static NoviceGuideData GetInstance()
        {
            if (_instance == null)
            {
                _instance = new NoviceGuideData();
            }
            return _instance;
        }

        public int GetGuideData()
        {
            return UserInfoManager.SelfPlayerPrefs.GetInt(GuideDataKey, 0);
        }

        public void SetGuideData(int guideData)
        {
            UserInfoManager.SelfPlayerPrefs.SetInt(GuideDataKey, guideData);
        }

        public void SetGuideData(ENoviceGuideStage stage)
        {
            // Example: a stored value of 1 combined with a stage worth 4 saves 5.
            SetGuideData(GetGuideData() | (int)stage);
        }

        public bool HaveGuided(ENoviceGuideStage stage)
        {
            // Returns true when any bit of the stage is already stored.
            return (GetGuideData() & (int)stage) != 0;
        }

        // 含 stage 在内的引导进度，上传服务器用
        public int GetCurrentHavedGuideData(ENoviceGuideStage stage)
        {
            // Computes the merged value without saving it.
            return GetGuideData() | (int)stage;
        }
    }
}
