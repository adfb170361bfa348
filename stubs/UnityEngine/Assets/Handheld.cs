// Stand-in for Unity's Handheld: a desktop has nothing to vibrate.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
