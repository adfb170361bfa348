/*
 * Prefab-name constants for sub-windows; each value equals its own field name.
 */
namespace VELLAVO.Views
{
    // 子窗口预制名
    public static class CustomWindowName
    {
        public const string Communication_Quicklanguage = "Communication_Quicklanguage";
        public const string Communication_ExpressionList = "Communication_ExpressionList";
    }
}
