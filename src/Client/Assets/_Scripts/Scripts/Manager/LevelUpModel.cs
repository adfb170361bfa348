/*
 * Process-wide holder of the latest level-up info and whether it has been shown.
 */
namespace VELLAVO.ApiModel
{
    // 最近一次升级(推送 level_up)及升级动画是否已经展示过
    public class LevelUpModel
    {
        private static readonly LevelUpModel _instance = new LevelUpModel();
        public static LevelUpModel Instance { get { return _instance; } }

        private SelfLevelUp _levelUpInfo;
        private bool _isShown;

        public SelfLevelUp GetLevelUpInfo()
        {
            return _levelUpInfo;
        }

        /// <summary>
        /// True only when the given info equals the stored one under == and was marked shown.
        /// Storing a newer info makes this false for the old one.
        /// </summary>
        public bool GetLevelUpInfoStatus(SelfLevelUp info)
        {
            return info != null && info == _levelUpInfo && _isShown;
        }

        public void SetLevelUpInfo(SelfLevelUp info, bool isShown)
        {
            _levelUpInfo = info;
            _isShown = isShown;
        }

        public void Clear()
        {
            _levelUpInfo = null;
            _isShown = false;
        }
    }
}
