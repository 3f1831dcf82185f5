// Stand-in for the Unity engine: Physics, gravity and raycasts against the live colliders' shapes.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hitInfo;
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hitInfo;
            return Cast(origin, direction, maxDistance, layerMask, out hitInfo);
        }

        // The nearest hit among enabled colliders on active objects whose layer is in the mask.
        // As in Unity, a collider that holds the origin is not hit.
        static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude == 0f) return false;
            Ray ray = new Ray(origin, direction);
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                float distance;
                Vector3 normal;
                if (!collider.RaycastShape(ray, out distance, out normal)) continue;
                if (distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit(collider, ray.GetPoint(distance), normal, distance);
                found = true;
            }
            return found;
        }

        // Slab test of a ray against the box lo..hi: the entry distance and the face normal.
        // An origin inside the box, or a box behind it, gives no hit.
        internal static bool RayBox(Vector3 origin, Vector3 direction, Vector3 lo, Vector3 hi, out float distance, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float side = 0f;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (direction[i] == 0f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / direction[i];
                float t2 = (hi[i] - origin[i]) / direction[i];
                float entrySide = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; entrySide = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; side = entrySide; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            distance = tmin;
            normal[axis] = side;
            return true;
        }
    }
}
