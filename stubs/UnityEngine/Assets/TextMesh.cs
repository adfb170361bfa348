// Stand-in for Unity's TextMesh: 3D text that holds its string.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }
}
