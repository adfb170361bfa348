// Stand-in for Unity's Material: holds its main texture, colour and render queue.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
            renderQueue = source.renderQueue;
        }

        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
    }
}
