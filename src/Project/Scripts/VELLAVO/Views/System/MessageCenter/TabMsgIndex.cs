/*
 * Tab indexes for the message center: system messages at 0 and reward messages at 1.
 */
namespace VELLAVO.Views
{
    // 消息中心的页签
    public static class TabMsgIndex
    {
        public const int Tab_Sys = 0;
        public const int Tab_Reward = 1;
    }
}
