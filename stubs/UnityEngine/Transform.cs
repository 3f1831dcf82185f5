// Stand-in for the Unity engine: Transform, the position, rotation and scale of an object in its parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parent_transform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 local_position = Vector3.zero;
        private Quaternion local_rotation = Quaternion.identity;
        private Vector3 local_scale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parent_transform; }
            set { SetParent(value); }
        }

        internal Transform root_transform
        {
            get
            {
                Transform t = this;
                while ((object)t.parent_transform != null) t = t.parent_transform;
                return t;
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        // With worldPositionStays the world position, rotation and scale are kept, as in Unity.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)parent_transform) return;
            Vector3 world_position = position;
            Quaternion world_rotation = rotation;
            Vector3 world_scale = WorldScale();
            bool was = game_object.activeInHierarchy;
            if ((object)parent_transform != null) parent_transform.children.Remove(this);
            parent_transform = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = world_position;
                rotation = world_rotation;
                Vector3 parent_scale = (object)p != null ? p.WorldScale() : Vector3.one;
                local_scale = new Vector3(Divide(world_scale.x, parent_scale.x), Divide(world_scale.y, parent_scale.y), Divide(world_scale.z, parent_scale.z));
            }
            bool now = game_object.activeInHierarchy;
            if (was != now)
            {
                if (now) EngineHost.ActivateTree(game_object);
                else EngineHost.DeactivateTree(game_object);
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        // The scales of the chain multiplied (Unity's lossyScale).
        internal Vector3 WorldScale()
        {
            Vector3 s = local_scale;
            for (Transform t = parent_transform; (object)t != null; t = t.parent_transform) s = Vector3.Scale(s, t.local_scale);
            return s;
        }

        public Vector3 localPosition
        {
            get { return local_position; }
            set { local_position = value; }
        }

        public Quaternion localRotation
        {
            get { return local_rotation; }
            set { local_rotation = value; }
        }

        public Vector3 localScale
        {
            get { return local_scale; }
            set { local_scale = value; }
        }

        public Vector3 position
        {
            get { return (object)parent_transform != null ? parent_transform.TransformPoint(local_position) : local_position; }
            set { local_position = (object)parent_transform != null ? parent_transform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return (object)parent_transform != null ? parent_transform.rotation * local_rotation : local_rotation; }
            set { local_rotation = (object)parent_transform != null ? Quaternion.Inverse(parent_transform.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return local_rotation.eulerAngles; }
            set { local_rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Only a getter here, unlike Unity, where setting right turns the transform so that its x
        /// axis points along the given direction.
        /// </summary>
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value, Vector3.up); }
        }

        // Local point to world: scale, rotate, move, then the same for each parent.
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = local_rotation * Vector3.Scale(local_scale, position) + local_position;
            return (object)parent_transform != null ? parent_transform.TransformPoint(p) : p;
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(new Vector3(x, y, z));
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(local_position, local_rotation, local_scale);
                return (object)parent_transform != null ? parent_transform.localToWorldMatrix * local : local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = (object)parent_transform != null ? parent_transform.InverseTransformPoint(position) : position;
            p = Quaternion.Inverse(local_rotation) * (p - local_position);
            return new Vector3(Divide(p.x, local_scale.x), Divide(p.y, local_scale.y), Divide(p.z, local_scale.z));
        }

        public void Translate(Vector3 translation)
        {
            Translate(translation, Space.Self);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers, Space.Self);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) local_rotation = local_rotation * q;
            else rotation = q * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            Rotate(axis, angle, Space.Self);
        }

        // A local axis is turned into world space first, as Unity does.
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Vector3 world_axis = relativeTo == Space.Self ? rotation * axis : axis;
            rotation = Quaternion.AngleAxis(angle, world_axis) * rotation;
        }

        public int childCount { get { return children.Count; } }

        // Walks the children by index, as Unity does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }
}
