// Stand-in for the Unity engine: Rigidbody, the body's motion state and the forces put on it.
using System;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public class Rigidbody : Component
    {
        // Motion is not part of a prefab: a copy starts at rest.
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public Vector3 centerOfMass;
        public float maxAngularVelocity = 7f;
        public RigidbodyInterpolation interpolation;

        // Set by Sleep, cleared by the next force or touch.
        [NonSerialized] internal bool sleeping;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position) { transform.position = position; }

        public void Sleep()
        {
            sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        // A force changes the velocity at once by what it gives over one fixed step.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            velocity += Change(force, mode, mass);
        }

        // There is no inertia tensor: a torque turns the body as a force would move a body of its mass.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            angularVelocity += Change(torque, mode, mass);
        }

        // Pushes away from the explosion, fading linearly to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position + transform.rotation * centerOfMass - explosionPosition;
            float distance = away.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            Vector3 direction = distance > 0f ? away / distance : Vector3.up;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce(direction * explosionForce * falloff, ForceMode.Force);
        }

        static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return amount / mass;
                case ForceMode.VelocityChange: return amount;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                default: return amount * Time.fixedDeltaTime / mass;
            }
        }
    }
}
