/*
 * Holds PlayerPrefs key names shared across the client.
 */
namespace VELLAVO.Manager
{
    // PlayerPrefs里的全局key
    public static class PrefsKey
    {
        public const string ksLastSceneName = "##LastSceneName";
    }
}
