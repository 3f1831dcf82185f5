// Stand-in for the Unity engine: WheelCollider, a wheel on a suspension that looks for the ground below it.
namespace UnityEngine
{
    public struct JointSpring
    {
        public float spring;
        public float damper;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float mass = 20f;
        public float suspensionDistance = 0.3f;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f };
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { stiffness = 1f };
        public float motorTorque;
        public float brakeTorque;

        internal Vector3 Down { get { return transform.rotation * new Vector3(0f, -1f, 0f); } }

        public override Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.one * (radius * 2f)); }
        }

        // The ground within reach of the fully stretched suspension and the wheel under it.
        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 normal;
            return Touch(out hit, out normal);
        }

        // The ground hit and the normal of the surface there.
        internal bool Touch(out WheelHit hit, out Vector3 groundNormal)
        {
            hit = new WheelHit();
            groundNormal = Vector3.zero;
            if (!enabled) return false;
            Ray ray = new Ray(transform.position, Down);
            float reach = suspensionDistance + radius;
            Rigidbody own = AttachedRigidbody();
            float best = float.PositiveInfinity;
            foreach (Collider other in Object.FindObjectsOfType<Collider>())
            {
                if (other == null || other == this || !other.enabled || other.isTrigger || other is WheelCollider) continue;
                if (!other.gameObject.activeInHierarchy) continue;
                float distance;
                Vector3 normal;
                if (!other.RaycastShape(ray, out distance, out normal)) continue;
                if (distance > reach || distance >= best) continue;
                if (own != null && other.AttachedRigidbody() == own) continue;
                best = distance;
                hit.collider = other;
                hit.point = ray.GetPoint(distance);
                groundNormal = normal;
            }
            return hit.collider != null;
        }

        // The wheel's centre rests on the ground, or hangs at the end of the suspension in the air.
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Vector3 down = Down;
            WheelHit hit;
            float travel = suspensionDistance;
            if (GetGroundHit(out hit))
                travel = Mathf.Clamp(Vector3.Dot(hit.point - transform.position, down) - radius, 0f, suspensionDistance);
            pos = transform.position + down * travel;
            quat = transform.rotation;
        }
    }
}
