/*
 * String event names that views dispatch to ask the control layer for leaving, room changes,
 * confirm windows, help and feedback. Each value equals its constant name.
 */
namespace VELLAVO.Views
{
    // 界面请求控制层处理的事件名
    public static class ControlEvent
    {
        public const string ApplyLeave = "ApplyLeave";
        public const string AKMenuChangeRoom = "AKMenuChangeRoom";
        public const string ShowConfirmWindow = "ShowConfirmWindow";
        public const string ShowHelpPopView = "ShowHelpPopView";
        public const string ShowFeedbackView = "ShowFeedbackView";
    }
}
