// Stand-in for the Unity engine: Collider, the base of the physics shapes.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // The world axis-aligned box around the shape; a bare collider is a point at its transform.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // Where a ray enters the shape; the base shape is its world bounds.
        internal virtual bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            return Physics.RayBox(ray.origin, ray.direction, b.min, b.max, out distance, out normal);
        }

        // The Rigidbody on this object or the nearest parent, as Unity attaches it.
        internal Rigidbody AttachedRigidbody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null) return body;
            }
            return null;
        }
    }
}
