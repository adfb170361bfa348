// Stand-in for Unity's ThreadPriority (the priority of background asset loading).
namespace UnityEngine
{
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
