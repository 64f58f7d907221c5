// Engine stand-in: 2D physics. Rigidbodies keep their velocity and move by it (and by gravity); queries look
// at the bounds of active colliders and pass over a collider that holds the query's start, as the game's
// project settings ask; contacts are not found: the host reports them (Physics2D.ReportContact), and a dynamic
// body bounces off a solid contact by its materials' bounciness.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        /// <summary>
        /// Every shape, circles and polygons included, is tested as the axis-aligned box around its
        /// transformed corners; Unity queries the true circle, polygon or edge shape.
        /// </summary>
        internal virtual Vector2 LocalSize => Vector2.one;
        public Bounds bounds
        {
            get
            {
                Vector2 h = LocalSize / 2;
                Vector3[] corners =
                {
                    transform.TransformPoint(offset + new Vector2(-h.x, -h.y)), transform.TransformPoint(offset + new Vector2(h.x, -h.y)),
                    transform.TransformPoint(offset + new Vector2(-h.x, h.y)), transform.TransformPoint(offset + new Vector2(h.x, h.y)),
                };
                Vector3 min = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y)), max = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y));
                return new Bounds((min + max) / 2, max - min);
            }
        }
        public bool OverlapPoint(Vector2 p) => Physics2D.Contains(bounds, p);
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2, radius * 2);
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0, 0.5f) };
        internal override Vector2 LocalSize => points.Length == 0 ? Vector2.zero
            : new Vector2(points.Max(p => Math.Abs(p.x)) * 2, points.Max(p => Math.Abs(p.y)) * 2);
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2 LocalSize => points.Length == 0 ? Vector2.zero
            : new Vector2(points.Max(p => Math.Abs(p.x)) * 2, points.Max(p => Math.Abs(p.y)) * 2);
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public RigidbodyConstraints2D constraints;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        public void AddTorque(float torque) => AddTorque(torque, ForceMode2D.Force);
        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            // The torque is divided by mass here, while Unity divides it by the body's rotational
            // inertia.
            angularVelocity += torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        public void MovePosition(Vector2 p) => position = p;

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += Physics2D.gravity * gravityScale * dt;
            }
            // A frozen axis keeps no velocity, so a body let go starts from rest.
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            Vector2 move = velocity * dt;
            if (move != Vector2.zero) transform.position += (Vector3)move;
            if (angularVelocity != 0 && (constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
                transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
        }
    }

    // Joints are not simulated: they only keep whether they are switched on.
    public class HingeJoint2D : Behaviour { }
    public class DistanceJoint2D : Behaviour { }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public Collider2D collider, otherCollider;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point, normal, centroid;
        public float distance, fraction;
        public Collider2D collider;
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public static bool queriesStartInColliders = false;
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders(int mask)
        {
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy || (mask & 1 << go.layer) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.Live) yield return col;
            }
        }

        internal static bool Contains(Bounds b, Vector2 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        static Bounds Box(Vector2 center, Vector2 size) => new Bounds(center, size);

        // Of several colliders over the point, the one with the lowest z.
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c => Contains(c.bounds, point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
        /// <summary>
        /// The angle is ignored and the box stays axis-aligned here, while Unity rotates the box by
        /// it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).FirstOrDefault(c => Overlaps(c.bounds, Box(point, size)));
        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b, int layerMask = DefaultRaycastLayers)
        {
            var area = new Bounds((a + b) / 2, new Vector2(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y)));
            return Colliders(layerMask).Where(c => Overlaps(c.bounds, area)).ToArray();
        }
        static bool Overlaps(Bounds a, Bounds b) => a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction) =>
            BoxCast(origin, size, angle, direction, float.PositiveInfinity);

        // The box swept along the direction: the first collider it meets, passing over one that holds the start.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask = DefaultRaycastLayers)
        {
            direction = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (!queriesStartInColliders && Contains(b, origin)) continue;
                Vector3 min = b.min - (Vector3)(size / 2), max = b.max + (Vector3)(size / 2);
                if (!Slab(origin.x, direction.x, min.x, max.x, out float t0x, out float t1x) ||
                    !Slab(origin.y, direction.y, min.y, max.y, out float t0y, out float t1y)) continue;
                float tEnter = Math.Max(t0x, t0y), tExit = Math.Min(t1x, t1y);
                if (tEnter > tExit || tExit < 0) continue;
                float t = Math.Max(tEnter, 0);
                if (t > distance || t >= bestT) continue;
                bestT = t;
                Vector2 centre = origin + direction * t;
                // The normal is always the reverse of the cast direction here, whereas Unity
                // reports the normal of the surface that was hit.
                best = new RaycastHit2D
                {
                    collider = c, distance = t, centroid = centre, fraction = float.IsInfinity(distance) ? 0 : t / distance,
                    point = new Vector2(Mathf.Clamp(centre.x, b.min.x, b.max.x), Mathf.Clamp(centre.y, b.min.y, b.max.y)),
                    normal = -direction,
                };
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, out float t0, out float t1)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                t0 = float.NegativeInfinity; t1 = float.PositiveInfinity;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Math.Min(a, b); t1 = Math.Max(a, b);
            return true;
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.activeInHierarchy && go.GetComponent<Rigidbody2D>() is Rigidbody2D rb) rb.Step(dt);
        }

        // The host's side: A and B touch at the point. Triggers get OnTriggerEnter2D, others OnCollisionEnter2D.
        public static void ReportContact(Collider2D a, Collider2D b, Vector2 point, string phase = "Enter")
        {
            bool trigger = a.isTrigger || b.isTrigger;
            Vector2 va = a.attachedRigidbody?.velocity ?? Vector2.zero, vb = b.attachedRigidbody?.velocity ?? Vector2.zero;
            if (!trigger && phase == "Enter") { Bounce(a, b, point); Bounce(b, a, point); }
            Deliver(a, b, point, trigger, phase, vb - va);
            if (b.Live && a.Live) Deliver(b, a, point, trigger, phase, va - vb);
        }

        // A solid contact stops the part of a dynamic body's velocity that runs into it and turns it back by
        // the bounciness of the two materials (the larger); the messages then see the velocity after it.
        static void Bounce(Collider2D c, Collider2D other, Vector2 point)
        {
            float e = Math.Max(c.sharedMaterial?.bounciness ?? 0, other.sharedMaterial?.bounciness ?? 0);
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb == null || rb.bodyType != RigidbodyType2D.Dynamic) return;
            Vector2 n = ((Vector2)c.bounds.center - point).normalized;
            float into = Vector2.Dot(rb.velocity, n);
            if (into < 0) rb.velocity -= (1 + e) * into * n;
        }

        static void Deliver(Collider2D self, Collider2D other, Vector2 point, bool trigger, string phase, Vector2 relative)
        {
            object arg = other;
            if (!trigger)
            {
                Vector2 n = (Vector2)self.bounds.center - point;
                arg = new Collision2D
                {
                    collider = other, otherCollider = self, rigidbody = other.attachedRigidbody, otherRigidbody = self.attachedRigidbody,
                    relativeVelocity = relative,
                    contacts = new[] { new ContactPoint2D { point = point, normal = n.normalized, collider = other, otherCollider = self } },
                };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (Component c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && self.gameObject.activeInHierarchy) Engine.Send(mb, message, arg);
        }
    }

    // 3D colliders: only the boxes that the level map's tiles are tapped through.
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// The box follows position and scale but not rotation here, while Unity's bounds enclose
        /// the rotated box.
        /// </summary>
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }
    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (GameObject go in Engine.Objects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (!(c is Collider col) || !col.enabled) continue;
                    Bounds b = col.bounds;
                    // The ray of an orthographic camera runs along z: it hits what lies under its start.
                    if (!Physics2D.Contains(b, ray.origin)) continue;
                    float d = Math.Max(0, b.min.z - ray.origin.z);
                    if (d < best && d <= maxDistance) { best = d; hit = new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) }; }
                }
            }
            return hit.collider != null;
        }
    }
}
