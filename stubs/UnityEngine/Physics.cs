// Stand-in for the Unity engine's physics and camera, done plainly: every collider is a box in world space,
// a Rigidbody falls and stops on solid colliders, triggers report the start of an overlap, and a ray hits boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;
        bool on = true;

        /// <summary>Turning a collider off ends its overlaps, so turning it on again begins them anew.</summary>
        public bool enabled { get { return on; } set { on = value; if (!value) Physics.Forget(this); } }

        /// <summary>Half the size of the world box and its centre.</summary>
        internal abstract void Box(out Vector3 center, out Vector3 half);

        /// <summary>The Rigidbody or CharacterController that moves this collider, on its object or a parent.</summary>
        internal Component Body()
        {
            for (Transform t = transform; !(t is null); t = t.parentT)
            {
                Component c = t.GetComponent<Rigidbody>() ?? (Component)t.GetComponent<CharacterController>();
                if (!(c is null)) return c;
            }
            return null;
        }

        internal bool Live() { return enabled && !destroyed && gameObject.activeInHierarchy; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 c, out Vector3 half)
        {
            c = transform.TransformPoint(center);
            Vector3 h = Vector3.Abs(Vector3.Scale(transform.lossyScale, size)) / 2f;
            Quaternion r = transform.rotation;
            half = Vector3.Abs(r * new Vector3(h.x, 0, 0)) + Vector3.Abs(r * new Vector3(0, h.y, 0)) + Vector3.Abs(r * new Vector3(0, 0, h.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Box(out Vector3 c, out Vector3 half)
        {
            c = transform.TransformPoint(center);
            Vector3 s = Vector3.Abs(transform.lossyScale);
            float r = radius * Math.Max(s.x, Math.Max(s.y, s.z));
            half = new Vector3(r, r, r);
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;

        internal override void Box(out Vector3 c, out Vector3 half)
        {
            c = transform.TransformPoint(center);
            Vector3 s = Vector3.Abs(transform.lossyScale);
            half = new Vector3(radius * s.x, height * s.y / 2f, radius * s.z);
        }

        /// <summary>Moves by the motion; going down, it stops on the top of a solid collider below it.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController.Move, which collides and slides in every
            // direction and returns CollisionFlags, this stub lets horizontal and upward motion
            // pass straight through colliders, and it returns nothing.
            transform.position += new Vector3(motion.x, 0f, motion.z);
            if (motion.y >= 0f)
            {
                transform.position += new Vector3(0f, motion.y, 0f);
                return;
            }
            Box(out Vector3 c, out Vector3 h);
            float bottom = c.y - h.y, floor = float.MinValue;
            foreach (Collider other in Physics.Solids(this))
            {
                other.Box(out Vector3 oc, out Vector3 oh);
                float top = oc.y + oh.y;
                if (Math.Abs(oc.x - c.x) < oh.x + h.x && Math.Abs(oc.z - c.z) < oh.z + h.z && top <= bottom + 0.01f && top > floor)
                    floor = top;
            }
            transform.position += new Vector3(0f, Math.Max(motion.y, floor - bottom), 0f);
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        [NonSerialized] internal HashSet<Collider> contacts = new HashSet<Collider>();

        public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

        /// <summary>An impulse changes the speed at once; a force acts over one fixed step.</summary>
        Vector3 Change(Vector3 push, ForceMode mode)
        {
            // Unity ignores mass for Acceleration and VelocityChange, and it applies forces at the
            // next physics step. In this stub every mode divides by mass and the change takes
            // effect at once. AddTorque also divides by mass here, where Unity uses the inertia
            // tensor.
            return mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? push / mass : push * Time.fixedDeltaTime / mass;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Forget(Collider c) { touching.RemoveWhere(p => p.Item1 == c || p.Item2 == c); }

        static IEnumerable<Collider> Colliders()
        {
            return World.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>()).Where(c => c.enabled);
        }

        internal static IEnumerable<Collider> Solids(Collider self)
        {
            Component body = self.Body();
            return Colliders().Where(c => !c.isTrigger && c != self && (body is null || c.Body() != body));
        }

        static bool Overlap(Vector3 ac, Vector3 ah, Vector3 bc, Vector3 bh)
        {
            return Math.Abs(ac.x - bc.x) < ah.x + bh.x && Math.Abs(ac.y - bc.y) < ah.y + bh.y && Math.Abs(ac.z - bc.z) < ah.z + bh.z;
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Box(out Vector3 ac, out Vector3 ah);
            b.Box(out Vector3 bc, out Vector3 bh);
            return Overlap(ac, ah, bc, bh);
        }

        /// <summary>Trigger messages go to the collider's object and to the object of the Rigidbody that carries it.</summary>
        static void Tell(Collider c, string message, object arg)
        {
            World.SendAll(c.gameObject, message, arg);
            if (c.Body() is Rigidbody rb && rb.gameObject != c.gameObject) World.SendAll(rb.gameObject, message, arg);
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in World.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(r => !(r is null) && !r.isKinematic).ToList())
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                Vector3 start = rb.transform.position;
                rb.transform.position = start + rb.velocity * dt;
                rb.transform.Rotate(rb.angularVelocity * (Mathf.Rad2Deg * dt));
                var own = World.Tree(rb.gameObject).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live() && !c.isTrigger && c.Body() == rb).ToList();
                var hits = own.SelectMany(c => Solids(c).Where(o => Overlap(c, o))).Distinct().ToList();
                if (hits.Count == 0)
                {
                    rb.contacts.Clear();
                    continue;
                }
                // A body that would end up overlapping a solid collider is moved back and stopped
                // dead. None of the bounce, sliding or friction that Unity's solver gives is
                // applied.
                rb.transform.position = start;
                rb.velocity = Vector3.zero;
                foreach (Collider other in hits.Where(h => !rb.contacts.Contains(h)).ToList())
                {
                    World.SendAll(rb.gameObject, "OnCollisionEnter", new Collision { collider = other });
                    World.SendAll(other.gameObject, "OnCollisionEnter", new Collision { collider = own[0] });
                }
                rb.contacts = new HashSet<Collider>(hits);
            }

            var all = Colliders().Select((c, index) => { c.Box(out Vector3 center, out Vector3 half); return (c, index, center, half, body: c.Body()); }).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in all.Where(x => !(x.body is null)).ToList())
                foreach (var b in all)
                {
                    if (a.c == b.c || a.body == b.body || !(a.c.isTrigger || b.c.isTrigger)) continue;
                    if (!(b.body is null) && b.index < a.index) continue;
                    if (!Overlap(a.center, a.half, b.center, b.half)) continue;
                    now.Add((a.c, b.c));
                    now.Add((b.c, a.c));
                    if (touching.Contains((a.c, b.c)) || !a.c.Live() || !b.c.Live()) continue;
                    Tell(a.c, "OnTriggerEnter", b.c);
                    if (b.c.Live()) Tell(b.c, "OnTriggerEnter", a.c);
                }
            touching = now;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                c.Box(out Vector3 center, out Vector3 half);
                Vector3 lo = center - half - ray.origin, hi = center + half - ray.origin;
                float near = 0f, far = float.MaxValue;
                float[] o = { lo.x, lo.y, lo.z }, p = { hi.x, hi.y, hi.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    if (Math.Abs(d[k]) < 1e-6f)
                    {
                        if (o[k] > 0f || p[k] < 0f) near = float.MaxValue;
                        continue;
                    }
                    float t1 = o[k] / d[k], t2 = p[k] / d[k];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                // A ray that starts inside a box hits it at distance zero here, whereas Unity's
                // Raycast does not detect colliders its origin is inside. Only the collider is
                // filled in, not the point, normal or distance.
                if (near <= far && near < best)
                {
                    best = near;
                    hit = new RaycastHit { collider = c };
                }
            }
            return best < float.MaxValue;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            // The first active object tagged MainCamera is taken even if it has no Camera or a
            // disabled one. This can give null where Unity would find another enabled tagged
            // camera.
            get { return World.objects.FirstOrDefault(o => o.CompareTag("MainCamera") && o.activeInHierarchy)?.GetComponent<Camera>(); }
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float t = Mathf.Tan(fieldOfView / 2f * Mathf.Deg2Rad), h = Screen.height / 2f;
            Vector3 d = new Vector3((p.x - Screen.width / 2f) / h * t, (p.y - h) / h * t, 1f);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These stay fixed at 800 by 480 unless code sets them, where Unity reports the real
        /// window size.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
