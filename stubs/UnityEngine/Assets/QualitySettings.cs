// Stand-in for Unity's QualitySettings: holds the chosen level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int _level;

        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index) { _level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { _level = index; }
    }
}
