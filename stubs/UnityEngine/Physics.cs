// Stand-in for the Unity engine (UnityEngine): physics. Colliders are axis-aligned boxes from the
// transform's world position and scale (rotation ignored). Rigidbodies fall until they first touch
// another collider, get one OnCollisionEnter and rest; CharacterController.Move stops at colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 center, Vector3 size) { min = center - size / 2f; max = center + size / 2f; }
        public Vector3 center => (min + max) / 2f;
        public Vector3 size => max - min;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        internal bool Overlaps(Bounds o) => min.x < o.max.x && max.x > o.min.x && min.y < o.max.y && max.y > o.min.y && min.z < o.max.z && max.z > o.min.z;
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>A trigger is hit by rays but neither stops bodies nor the character controller.</summary>
        public bool isTrigger;

        /// <summary>The box in local units before scaling: a unit cube unless a subclass says otherwise.</summary>
        internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 c, out Vector3 s);
                Vector3 scale = transform.lossyScale;
                Vector3 size = Mul(s, scale);
                return new Bounds(transform.position + Mul(c, scale), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public CollisionDetectionMode collisionDetectionMode;
        /// <summary>Set once the body has touched another collider: it rests from then on (not copied by Instantiate).</summary>
        [NonSerialized] internal bool resting;
    }

    public struct ContactPoint { }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius); }

        /// <summary>Moves axis by axis; a step into a collider it did not already touch is undone and
        /// OnControllerColliderHit is sent once for that collider. Disabled: does nothing.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            List<Collider> others = Physics.Colliders().Where(c => c != this && !c.isTrigger).ToList();
            HashSet<Collider> hitNow = new HashSet<Collider>();
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 step = new Vector3(axis == 0 ? motion.x : 0, axis == 1 ? motion.y : 0, axis == 2 ? motion.z : 0);
                if (step == Vector3.zero) continue;
                Bounds before = bounds;
                transform.position = transform.position + step;
                Bounds after = bounds;
                Collider blocker = others.FirstOrDefault(c => { Bounds b = c.bounds; return after.Overlaps(b) && !before.Overlaps(b); });
                if (blocker == null) continue;
                transform.position = transform.position - step;
                if (hitNow.Add(blocker))
                    Physics.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = blocker });
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>Enabled colliders of active objects in the scene.</summary>
        internal static IEnumerable<Collider> Colliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy);

        /// <summary>Called by the frame loop first in each frame: falling bodies, OnCollisionEnter.</summary>
        internal static void Step()
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            if (bodies.Length == 0) return;
            List<Collider> all = Colliders().Where(c => !c.isTrigger).ToList();
            foreach (Rigidbody rb in bodies)
            {
                if (rb == null || rb.resting || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                List<Collider> own = all.Where(c => c.attachedRigidbody == rb).ToList();
                if (rb.useGravity) rb.velocity = rb.velocity + gravity * Time.deltaTime;
                Vector3 move = rb.velocity * Time.deltaTime;
                Vector3 start = rb.transform.position;
                rb.transform.position = start + move;
                // Swept test: the box from the old to the new position, so a fast body can't pass through.
                List<ContactPoint> contacts = new List<ContactPoint>();
                Collider other = null;
                float lift = 0;
                foreach (Collider mine in own)
                {
                    Bounds now = mine.bounds;
                    Bounds swept = new Bounds { min = Min(now.min, now.min - move), max = Max(now.max, now.max - move) };
                    foreach (Collider c in all)
                    {
                        if (own.Contains(c) || !swept.Overlaps(c.bounds)) continue;
                        Bounds b = c.bounds;
                        other ??= c;
                        if (move.y < 0 && now.min.y - move.y >= b.max.y - 1e-4f) lift = Math.Max(lift, b.max.y - now.min.y);
                        contacts.Add(new ContactPoint());
                    }
                }
                if (other == null) continue;
                // Rest on top of what it fell onto.
                rb.transform.position = rb.transform.position + new Vector3(0, lift, 0);
                rb.velocity = Vector3.zero;
                rb.resting = true;
                Send(rb.gameObject, "OnCollisionEnter", new Collision { collider = other, contacts = contacts.ToArray() });
            }
        }

        /// <summary>A physics message to every script of the object (disabled ones too, as in Unity); none need have it.</summary>
        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Engine.Call(mb, message, new[] { arg });
        }

        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        /// <summary>Entry distance of the ray into the box, or -1 when it misses or starts inside.</summary>
        static float Enter(Vector3 o, Vector3 d, Bounds b)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f) { if (os[i] < mins[i] || os[i] > maxs[i]) return -1; continue; }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0) return -1;
            return tmin;
        }

        static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, bool startOverlaps)
        {
            Vector3 d = direction / direction.magnitude;
            Vector3 r = new Vector3(radius, radius, radius);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                b.min = b.min - r; b.max = b.max + r;
                if (b.Contains(origin))
                {
                    if (startOverlaps) hits.Add(new RaycastHit { collider = c, distance = 0 });
                    continue;
                }
                float t = Enter(origin, d, b);
                if (t >= 0 && t <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            RaycastHit[] hits = Cast(origin, direction, 0, maxDistance, false);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) =>
            Cast(origin, direction, 0, maxDistance, false);

        /// <summary>Boxes grown by the radius; colliders the sphere overlaps at the start are included at distance 0, as in Unity.</summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity) =>
            Cast(origin, direction, radius, maxDistance, true);
    }
}
