// Stand-in for Unity's Physics, Ray and RaycastHit: there is no physics scene; a ray hits only the collider the mouse went
// down over in this frame (Input.Pressed: the start program's click on a 3D object), if it is enabled, active and in the mask.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var c = Input.Pressed;
            hitInfo = default;
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
            hitInfo = new RaycastHit { collider = c, point = c.transform.position };
            return true;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
}
