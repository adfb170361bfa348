// Stand-in for Unity's Font: a blank asset.
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
