// Stand-in for Unity's Camera: nothing is rendered; a screen point casts a ray straight ahead from the same x and y.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera tagged "MainCamera" in the scene, or null, as in Unity.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, 0), Vector3.forward); }
    }
}
