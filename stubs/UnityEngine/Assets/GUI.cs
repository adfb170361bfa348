// Stand-in for Unity's immediate-mode GUI: nothing is drawn or clicked headless.
namespace UnityEngine
{
    public static class GUI
    {
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        public static bool Button(Rect position, string text) { return false; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }
}
