// Stand-in for Unity's UIVertex: a vertex of a UI mesh (no mesh is built here).
namespace UnityEngine
{
    public struct UIVertex
    {
    }
}
