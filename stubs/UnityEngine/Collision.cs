// Stand-in for the Unity engine: Collision and ContactPoint, what a collision callback receives.
namespace UnityEngine
{
    public struct ContactPoint
    {
        Vector3 m_Point;

        internal ContactPoint(Vector3 point) { m_Point = point; }

        public Vector3 point { get { return m_Point; } }
    }

    public class Collision
    {
        readonly Collider m_Collider;
        readonly ContactPoint[] m_Contacts;

        // The other object's collider and the points where the two touch.
        internal Collision(Collider collider, ContactPoint[] contacts)
        {
            m_Collider = collider;
            m_Contacts = contacts;
        }

        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Transform transform { get { return m_Collider.transform; } }
        public ContactPoint[] contacts { get { return m_Contacts; } }
    }
}
