// Stand-in for the Unity engine: BoxCollider, a box in the object's local space.
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The scales of the parent chain multiplied, as Unity's lossyScale.
        Vector3 WorldScale()
        {
            Vector3 scale = transform.localScale;
            for (Transform t = transform.parent; t != null; t = t.parent) scale = Vector3.Scale(scale, t.localScale);
            return scale;
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = WorldScale();
                Quaternion rotation = transform.rotation;
                Vector3 half = Vector3.Scale(size * 0.5f, scale);
                Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
                Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
                Vector3 az = rotation * new Vector3(0f, 0f, half.z);
                Vector3 extents = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                Vector3 worldCenter = transform.position + rotation * Vector3.Scale(center, scale);
                return new Bounds(worldCenter, extents * 2f);
            }
        }

        // The ray is taken into the box's local space, so a turned or scaled box is hit exactly.
        internal override bool RaycastShape(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 scale = WorldScale();
            if (scale.x == 0f || scale.y == 0f || scale.z == 0f) return false;
            Quaternion rotation = transform.rotation;
            Quaternion inverse = Quaternion.Inverse(rotation);
            Vector3 invScale = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z);
            Vector3 localOrigin = Vector3.Scale(inverse * (ray.origin - transform.position), invScale);
            // Not normalized: a distance along it is the same distance in the world.
            Vector3 localDirection = Vector3.Scale(inverse * ray.direction, invScale);
            Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
            Vector3 localNormal;
            if (!Physics.RayBox(localOrigin, localDirection, center - half, center + half, out distance, out localNormal)) return false;
            normal = (rotation * Vector3.Scale(localNormal, invScale)).normalized;
            return true;
        }
    }
}
