// Stand-in for Unity's physics: colliders as world axis-aligned boxes, rigidbodies with gravity and push-out,
// the character controller, trigger and collision messages, and the queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds() => new Bounds(transform.position, Vector3.zero);

        // The world AABB of a local box.
        internal Bounds BoxBounds(Vector3 center, Vector3 size)
        {
            Vector3 s = transform.lossyScale;
            return Physics.OrientedBounds(transform.TransformPoint(center), transform.rotation, new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The turned box becomes a larger world axis-aligned box, so a rotated box collides over
        /// more space here than in Unity, which keeps its orientation.
        /// </summary>
        internal override Bounds WorldBounds() => BoxBounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        /// <summary>
        /// Unlike Unity, which collides a true sphere, this stub uses the cube around the sphere
        /// for both pushes and queries, so its corners can touch things.
        /// </summary>
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2);
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public Vector3 center;
        /// <summary>
        /// Unity's stepOffset is a settable property with a default of 0.3; here it is a fixed
        /// constant that cannot be changed.
        /// </summary>
        const float stepOffset = 0.3f;

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)), h = Math.Max(height * Math.Abs(s.y), 2 * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, h, 2 * r));
        }

        /// <summary>
        /// Unity's Move returns CollisionFlags; this stub returns nothing, so callers can learn of
        /// contact only through isGrounded or OnControllerColliderHit.
        /// </summary>
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            transform.position += motion;
            isGrounded = false;
            velocity = motion / Time.deltaTime;
            var hits = new List<Collider>();
            var others = Engine.Live<Collider>(Engine.colliders)
                .Where(o => !o.isTrigger && o != this && !IsOwn(o) && !Physics.Ignored(gameObject.layer, o.gameObject.layer))
                .Select(o => (o, b: o.WorldBounds())).ToList();
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (var (other, b) in others)
                {
                    Bounds a = WorldBounds();
                    if (!Physics.Overlaps(a, b)) continue;
                    float climb = b.max.y - a.min.y;
                    Vector3 push = climb >= 0 && climb <= stepOffset ? Vector3.up * climb : Physics.Separation(a, b);
                    var body = other.attachedRigidbody;
                    if (body != null && !body.isKinematic) push.y = 0;
                    transform.position += push;
                    if (push.y > 0 && push.y >= Math.Abs(push.x) && push.y >= Math.Abs(push.z)) isGrounded = true;
                    if (!hits.Contains(other)) hits.Add(other);
                }
            }
            foreach (var other in hits)
            {
                var hit = new ControllerColliderHit { gameObject = other.gameObject, collider = other, moveDirection = motion.normalized };
                foreach (var mb in GetComponents<MonoBehaviour>()) Engine.Call(mb, "OnControllerColliderHit", hit);
            }
        }

        bool IsOwn(Collider other)
        {
            for (var t = other.transform; t != null; t = t.parent)
            {
                if (t == transform) return true;
            }
            return false;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// This moves the transform at once; Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// Unity gives the hit rigidbody's transform when there is one, and null when nothing was
        /// hit; this stub always takes the collider's transform and throws on a default hit.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public class ControllerColliderHit
    {
        public GameObject gameObject;
        public Collider collider;
        public Vector3 moveDirection;
    }

    public static class Physics
    {
        /// <summary>
        /// Unity's Physics.gravity is a public property that can be set; here it is a private
        /// constant.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly bool[,] ignored = new bool[32, 32];
        public static bool queriesHitTriggers = true; // stand-in: the project setting, taken by ray and sphere casts; overlaps see triggers
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        internal static bool Ignored(int layer1, int layer2) => ignored[layer1, layer2];

        // The world AABB of a box turned by r.
        internal static Bounds OrientedBounds(Vector3 center, Quaternion r, Vector3 h)
        {
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            Vector3 extents = new Vector3(
                Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
                Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
                Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
            return new Bounds(center, extents * 2);
        }

        internal static bool Overlaps(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        // The smallest move of box a that takes it out of box b.
        internal static Vector3 Separation(Bounds a, Bounds b)
        {
            float dx = a.center.x < b.center.x ? b.min.x - a.max.x : b.max.x - a.min.x;
            float dy = a.center.y < b.center.y ? b.min.y - a.max.y : b.max.y - a.min.y;
            float dz = a.center.z < b.center.z ? b.min.z - a.max.z : b.max.z - a.min.z;
            if (Math.Abs(dy) <= Math.Abs(dx) && Math.Abs(dy) <= Math.Abs(dz)) return new Vector3(0, dy, 0);
            return Math.Abs(dx) <= Math.Abs(dz) ? new Vector3(dx, 0, 0) : new Vector3(0, 0, dz);
        }

        // A live collider as one step sees it: its body and its world bounds.
        class Shape
        {
            public Collider c;
            public Rigidbody body;
            public Bounds b;
            public bool moves;
        }

        // One fixed step: bodies fall and move, are pushed out of solid colliders, then the messages go out.
        internal static void Simulate()
        {
            var shapes = Engine.Live<Collider>(Engine.colliders).Select(c => new Shape { c = c, body = c.attachedRigidbody, b = c.WorldBounds() }).ToList();
            foreach (var x in shapes) x.moves = x.body != null && !x.body.isKinematic;
            var solid = shapes.Where(x => !x.c.isTrigger).ToList();
            var newContacts = new HashSet<(Collider, Collider)>();
            foreach (var body in Engine.Live<Rigidbody>(Engine.bodies))
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * Time.fixedDeltaTime;
                body.transform.position += body.velocity * Time.fixedDeltaTime;
                var own = solid.Where(x => ReferenceEquals(x.body, body)).ToList();
                for (int pass = 0; pass < 2; pass++)
                {
                    foreach (var a in own)
                    {
                        a.b = a.c.WorldBounds();
                        foreach (var other in solid)
                        {
                            if (!Overlaps(a.b, other.b) || ReferenceEquals(other.body, body) || Ignored(a.c.gameObject.layer, other.c.gameObject.layer)) continue;
                            Vector3 push = Separation(a.b, other.b), n = push.normalized;
                            body.transform.position += push;
                            a.b = a.c.WorldBounds();
                            float into = Vector3.Dot(body.velocity, n);
                            if (into < 0) body.velocity -= n * into;
                            if (n.y > 0.5f) Rub(body);
                            newContacts.Add((a.c, other.c));
                        }
                    }
                }
                foreach (var a in own) a.b = a.c.WorldBounds();
            }
            foreach (var pair in newContacts.Where(p => !contacts.Contains(p)).ToList())
            {
                Send(pair.Item1, "OnCollisionEnter", new Collision { gameObject = pair.Item2.gameObject, collider = pair.Item2 });
                Send(pair.Item2, "OnCollisionEnter", new Collision { gameObject = pair.Item1.gameObject, collider = pair.Item1 });
            }
            contacts = newContacts;
            foreach (var x in shapes.Where(x => x.moves)) x.b = x.c.WorldBounds();
            UpdateTriggers(shapes);
        }

        // Friction against what a body rests on, as Unity's default material (0.6) would give.
        static void Rub(Rigidbody body)
        {
            Vector3 slide = new Vector3(body.velocity.x, 0, body.velocity.z);
            float speed = slide.magnitude, loss = 0.6f * -gravity.y * Time.fixedDeltaTime;
            body.velocity -= speed <= loss ? slide : slide * (loss / speed);
        }

        static void UpdateTriggers(List<Shape> shapes)
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in shapes.Where(x => x.c.isTrigger))
            {
                foreach (var o in shapes)
                {
                    if (!Overlaps(t.b, o.b) || ReferenceEquals(o, t) || (o.body is object && ReferenceEquals(o.body, t.body))) continue;
                    if (t.body is null && o.body is null && !(t.c is CharacterController) && !(o.c is CharacterController)) continue;
                    if (Ignored(t.c.gameObject.layer, o.c.gameObject.layer) || (o.c.isTrigger && now.Contains((o.c, t.c)))) continue;
                    now.Add((t.c, o.c));
                }
            }
            foreach (var pair in triggers.Where(p => !now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)).ToList())
            {
                Send(pair.Item1, "OnTriggerExit", pair.Item2);
                Send(pair.Item2, "OnTriggerExit", pair.Item1);
            }
            foreach (var pair in now.Where(p => !triggers.Contains(p)).ToList())
            {
                Send(pair.Item1, "OnTriggerEnter", pair.Item2);
                Send(pair.Item2, "OnTriggerEnter", pair.Item1);
            }
            triggers = now;
        }

        static bool Alive(Collider c) => c.Alive && c.enabled && c.gameObject.Live;

        // A message goes to the behaviours on the collider's object and on its rigidbody's object.
        static void Send(Collider to, string message, object arg)
        {
            if (!to.Alive) return;
            var targets = to.gameObject.GetComponents<MonoBehaviour>().ToList();
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) targets.AddRange(body.gameObject.GetComponents<MonoBehaviour>());
            foreach (var mb in targets)
            {
                if (mb.Alive) Engine.Call(mb, message, arg);
            }
        }

        static IEnumerable<Collider> Queried(int layerMask, QueryTriggerInteraction query, bool cast = false) =>
            Engine.Live<Collider>(Engine.colliders).Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && (query == QueryTriggerInteraction.Ignore || query == QueryTriggerInteraction.UseGlobal && cast && !queriesHitTriggers)));

        static bool Contains(Bounds b, Vector3 p) =>
            p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;

        // Distance along a ray to a box (slab method), with the face normal; false when missed.
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float distance, out Vector3 normal)
        {
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z, hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Math.Abs(di) < 1e-9f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
                if (near > tMin)
                {
                    tMin = near;
                    normal = new Vector3(i == 0 ? -Math.Sign(di) : 0, i == 1 ? -Math.Sign(di) : 0, i == 2 ? -Math.Sign(di) : 0);
                }
                tMax = Math.Min(tMax, far);
            }
            if (tMin > tMax || tMin < 0) return false;
            distance = tMin;
            return true;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (var c in Queried(layerMask, query, true))
            {
                Bounds b = c.WorldBounds();
                b.extents += Vector3.one * radius;
                if (Contains(b, origin) || !RayBox(origin, d, b, out float distance, out Vector3 normal) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                found = true;
                hitInfo = new RaycastHit { point = origin + d * distance - normal * radius, normal = normal, distance = distance, collider = c };
            }
            return found;
        }

        /// <summary>
        /// The default mask of -1 takes in the Ignore Raycast layer, which Unity's default,
        /// DefaultRaycastLayers, leaves out; colliders of every shape are hit as their world boxes.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(ray.origin, ray.direction, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Queried(layerMask, queryTriggerInteraction).Where(c =>
            {
                Bounds b = c.WorldBounds();
                Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                return (p - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The turned query box is widened to its world axis-aligned bounds, so colliders near
            // its corners are reported here that Unity's oriented test would miss.
            var box = OrientedBounds(center, orientation, halfExtents);
            return Queried(layerMask, queryTriggerInteraction).Where(c => Overlaps(box, c.WorldBounds())).ToArray();
        }
    }
}
