// Stand-in for the Unity engine, host side: the physics step that Unity runs after each FixedUpdate pass.
// Non-kinematic Rigidbodies fall with Physics.gravity, stand on their WheelColliders, move and turn with
// their velocities; then their colliders are tested against the others, pushed out of solid ones, and
// the trigger and collision messages are sent.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PhysicsStep
    {
        // Unity's default angular drag; the stand-in's Rigidbody has no setting for it.
        const float AngularDrag = 0.05f;
        // The speed a free-rolling wheel on the ground loses each second (m/s).
        const float RollingLoss = 0.1f;

        // A collider's shape as a turned box: centre, unit axes and half sizes along them.
        struct Box
        {
            public Vector3 center;
            public Vector3[] axes;
            public Vector3 half;
        }

        // A moving body's collider overlapping another collider in this step.
        struct Contact
        {
            public Collider own;
            public Collider other;
            public Vector3 point;
        }

        // The pairs that overlapped in the last step, the body's collider first.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Runs when the engine assembly loads, before the host steps or resets anything.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            EngineHost.FixedStepped += Step;
            EngineHost.Resetting += Reset;
        }

        static void Reset()
        {
            touching = new HashSet<(Collider, Collider)>();
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Rigidbody> moving = new List<Rigidbody>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic && !body.sleeping) moving.Add(body);
            }
            foreach (Rigidbody body in moving) Move(body, dt);

            List<Contact> contacts = new List<Contact>();
            Collider[] all = Object.FindObjectsOfType<Collider>();
            HashSet<Rigidbody> tested = new HashSet<Rigidbody>();
            foreach (Rigidbody body in moving)
            {
                tested.Add(body);
                foreach (Collider own in body.GetComponentsInChildren<Collider>())
                {
                    if (Takes(own) && own.AttachedRigidbody() == body) Overlaps(body, own, all, tested, contacts);
                }
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Contact contact in contacts)
            {
                (Collider, Collider) pair = (contact.own, contact.other);
                bool was = touching.Contains(pair);
                now.Add(pair);
                // A collider that a message has just turned off sends nothing more.
                if (!contact.own.enabled || !contact.other.enabled) continue;
                if (contact.own.isTrigger || contact.other.isTrigger)
                {
                    if (was) continue;
                    SendTrigger(contact.own, contact.other);
                    SendTrigger(contact.other, contact.own);
                }
                else
                {
                    string message = was ? "OnCollisionStay" : "OnCollisionEnter";
                    SendCollision(contact.own, contact.other, contact.point, message);
                    SendCollision(contact.other, contact.own, contact.point, message);
                }
            }
            touching = now;
        }

        // Enabled colliders on active objects take part; wheels only touch the ground through their ray.
        static bool Takes(Collider collider)
        {
            return collider != null && collider.enabled && !(collider is WheelCollider);
        }

        // ---- motion

        static void Move(Rigidbody body, float dt)
        {
            body.velocity += Physics.gravity * dt;
            foreach (WheelCollider wheel in body.GetComponentsInChildren<WheelCollider>())
            {
                if (wheel.AttachedRigidbody() == body) Wheel(body, wheel, dt);
            }
            body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
            body.angularVelocity *= Mathf.Clamp01(1f - AngularDrag * dt);
            if (body.angularVelocity.magnitude > body.maxAngularVelocity)
                body.angularVelocity = body.angularVelocity.normalized * body.maxAngularVelocity;
            Turn(body, body.angularVelocity * dt);
            body.transform.position += body.velocity * dt;
        }

        // A wheel on the ground: its suspension holds the body up at the wheel, and its motor and brake
        // push the body along its forward axis.
        static void Wheel(Rigidbody body, WheelCollider wheel, float dt)
        {
            WheelHit hit;
            Vector3 normal;
            if (!wheel.Touch(out hit, out normal)) return;
            Vector3 arm = hit.point - Centre(body);
            float share = Share(body, arm, normal);

            // How far the wheel's centre hangs below its top; below zero the wheel is pressed into the ground.
            float travel = Vector3.Dot(hit.point - wheel.transform.position, wheel.Down) - wheel.radius;
            float spring = wheel.suspensionSpring.spring;
            float damper = wheel.suspensionSpring.damper;
            float compression = wheel.suspensionDistance - Mathf.Max(travel, 0f);
            // The spring and damper taken at the end of the step, so that any stiffness stays steady.
            // It pushes the body away from the ground and never pulls it down.
            float speed = Vector3.Dot(PointVelocity(body, arm), normal);
            float next = (speed + dt * share * spring * compression) / (1f + dt * share * damper + dt * dt * share * spring);
            if (next > speed) Push(body, arm, normal * ((next - speed) / share));
            if (travel < 0f)
            {
                // Fully compressed: the wheel stands on the ground like a solid part of the body.
                speed = Vector3.Dot(PointVelocity(body, arm), normal);
                if (speed < 0f) Push(body, arm, normal * (-speed / share));
                Shift(body, arm, normal * (-travel / share));
            }

            Vector3 forward = body.transform.forward;
            forward -= normal * Vector3.Dot(forward, normal);
            if (forward.sqrMagnitude == 0f) return;
            forward = forward.normalized;
            body.velocity += forward * (wheel.motorTorque / wheel.radius * dt / body.mass);
            float rolling = Vector3.Dot(body.velocity, forward);
            // Besides its brake, a tyre rolling free (no motor torque) loses a little speed, so a car left to roll comes to rest.
            float loss = wheel.motorTorque == 0f ? RollingLoss : 0f;
            float brake = Math.Min((wheel.brakeTorque / wheel.radius / body.mass + loss) * dt, Math.Abs(rolling));
            body.velocity -= forward * (Mathf.Sign(rolling) * brake);
        }

        // The body's centre of mass in the world.
        static Vector3 Centre(Rigidbody body)
        {
            Transform t = body.transform;
            return t.position + t.rotation * body.centerOfMass;
        }

        static Vector3 PointVelocity(Rigidbody body, Vector3 arm)
        {
            return body.velocity + Vector3.Cross(body.angularVelocity, arm);
        }

        // The velocity change at the arm's end along the direction for a unit impulse there. The body has
        // no inertia tensor: it turns as Rigidbody.AddTorque turns it, as a body of its mass.
        static float Share(Rigidbody body, Vector3 arm, Vector3 direction)
        {
            return (1f + Vector3.Cross(arm, direction).sqrMagnitude) / body.mass;
        }

        // An impulse at the arm's end moves and turns the body.
        static void Push(Rigidbody body, Vector3 arm, Vector3 impulse)
        {
            body.velocity += impulse / body.mass;
            body.angularVelocity += Vector3.Cross(arm, impulse) / body.mass;
        }

        // The same split for a change of place: the arm's end moves by the share times the amount.
        static void Shift(Rigidbody body, Vector3 arm, Vector3 amount)
        {
            Turn(body, Vector3.Cross(arm, amount) / body.mass);
            body.transform.position += amount / body.mass;
        }

        // Turns the body about its centre of mass by the rotation vector (axis times angle in radians).
        static void Turn(Rigidbody body, Vector3 rotation)
        {
            float angle = rotation.magnitude;
            if (angle == 0f) return;
            Transform t = body.transform;
            Vector3 pivot = Centre(body);
            Quaternion turn = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, rotation / angle);
            Quaternion q = turn * t.rotation;
            float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            t.rotation = new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
            t.position = pivot + turn * (t.position - pivot);
        }

        // ---- contacts

        // The body's collider against every other collider but the body's own and those of bodies tested
        // before it (their pairs are found already). A solid collider that does not move pushes the body out.
        static void Overlaps(Rigidbody body, Collider own, Collider[] all, HashSet<Rigidbody> tested, List<Contact> contacts)
        {
            Box box = Shape(own);
            Bounds bounds = own.bounds;
            foreach (Collider other in all)
            {
                if (!Takes(other)) continue;
                Rigidbody otherBody = other.AttachedRigidbody();
                if (otherBody != null && tested.Contains(otherBody)) continue;
                if (!Near(bounds, other.bounds)) continue;
                Box otherBox = Shape(other);
                Vector3 normal;
                float depth;
                if (!Overlap(box, otherBox, out normal, out depth)) continue;
                // On the line from the body's box centre towards the other, halfway into the overlap.
                Vector3 point = box.center - normal * (Reach(box, normal) - depth * 0.5f);
                contacts.Add(new Contact { own = own, other = other, point = point });
                if (otherBody != null) otherBody.sleeping = false;
                if (own.isTrigger || other.isTrigger || (otherBody != null && !otherBody.isKinematic)) continue;
                body.transform.position += normal * depth;
                float into = Vector3.Dot(body.velocity, normal);
                if (into < 0f) body.velocity -= normal * into;
                box = Shape(own);
                bounds = own.bounds;
            }
        }

        static bool Near(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        // A box collider as it is turned and scaled; any other collider as its world bounds.
        static Box Shape(Collider collider)
        {
            BoxCollider boxCollider = collider as BoxCollider;
            if (boxCollider == null)
            {
                Bounds b = collider.bounds;
                return new Box { center = b.center, axes = new Vector3[] { Vector3.right, Vector3.up, Vector3.forward }, half = b.extents };
            }
            Transform t = collider.transform;
            Vector3 scale = t.WorldScale();
            Quaternion rotation = t.rotation;
            Vector3 half = Vector3.Scale(boxCollider.size * 0.5f, scale);
            return new Box
            {
                center = t.position + rotation * Vector3.Scale(boxCollider.center, scale),
                axes = new Vector3[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward },
                half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z))
            };
        }

        // How far the box reaches from its centre along the direction.
        static float Reach(Box box, Vector3 direction)
        {
            return box.half.x * Math.Abs(Vector3.Dot(box.axes[0], direction))
                + box.half.y * Math.Abs(Vector3.Dot(box.axes[1], direction))
                + box.half.z * Math.Abs(Vector3.Dot(box.axes[2], direction));
        }

        // Separating-axis test of two boxes. On overlap, the normal (from b towards a) and depth of the
        // axis with the least overlap: moving a by normal * depth parts them.
        static bool Overlap(Box a, Box b, out Vector3 normal, out float depth)
        {
            normal = Vector3.zero;
            depth = float.PositiveInfinity;
            Vector3 between = a.center - b.center;
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis;
                if (i < 3) axis = a.axes[i];
                else if (i < 6) axis = b.axes[i - 3];
                else axis = Vector3.Cross(a.axes[(i - 6) / 3], b.axes[(i - 6) % 3]);
                if (axis.sqrMagnitude < 1e-6f) continue;
                axis = axis.normalized;
                float distance = Vector3.Dot(between, axis);
                float overlap = Reach(a, axis) + Reach(b, axis) - Math.Abs(distance);
                if (overlap <= 0f) return false;
                // Cross axes of nearly parallel edges are skipped above; a face axis wins a tie.
                if (overlap < depth - 1e-5f)
                {
                    depth = overlap;
                    normal = distance < 0f ? -axis : axis;
                }
            }
            return true;
        }

        // ---- messages

        // To the trigger's or the body's collider's object, and to its Rigidbody's object when that is another.
        static void SendTrigger(Collider to, Collider other)
        {
            to.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = to.AttachedRigidbody();
            if (body != null && body.gameObject != to.gameObject)
                body.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
        }

        // To the Rigidbody's object, or the collider's own when it has none; the Collision tells of the other side.
        static void SendCollision(Collider to, Collider other, Vector3 point, string message)
        {
            Rigidbody body = to.AttachedRigidbody();
            GameObject receiver = body != null ? body.gameObject : to.gameObject;
            receiver.SendMessage(message, new Collision(other, new ContactPoint[] { new ContactPoint(point) }), SendMessageOptions.DontRequireReceiver);
        }
    }
}
