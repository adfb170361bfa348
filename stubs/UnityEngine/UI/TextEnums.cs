// Stand-in for Unity's text layout enums.
namespace UnityEngine
{
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
}
