/*
 * One lazily created shared object holding the unread activity count, a plain public field that
 * starts at 0.
 */
namespace VELLAVO.ApiModel
{
    // 活动中心红点：未读活动数(get_activities_red_count)
    public class ActivityRedPointModel
    {
        private static ActivityRedPointModel _instance;

        public static ActivityRedPointModel Instance()
        {
            if (_instance == null)
            {
                _instance = new ActivityRedPointModel();
            }
            return _instance;
        }

        public int redPointCount = 0;
    }
}
