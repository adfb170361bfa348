/*
 * Event name used to show or hide the auto-play mask; its payload is a bool.
 */
namespace VELLAVO.Views
{
    // 托管遮罩的显示/隐藏 (data: bool)
    public static class TrusteeMaskEvent
    {
        public const string ShowMask = "TrusteeMaskShowMask";
    }
}
