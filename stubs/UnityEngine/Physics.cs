// Stand-in for the Unity engine: plain 2D physics (bodies moved by velocity with drag, circle and
// box colliders, push-out and bounce, trigger and collision messages, ray casts) and the little 3D
// physics the paddle blocker uses. It is not a physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        internal Vector2 force;

        /// <summary>
        /// No gravity acts on these bodies, whereas Unity pulls a Rigidbody2D down by its gravity
        /// scale, which defaults to 1.
        /// </summary>
        public Vector2 velocity;
        public float drag;
        public float mass = 1f;

        public void AddForce(Vector2 force) { this.force += force; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Vector2 centre { get { return transform.position; } }

        internal Rigidbody2D body { get { return GetComponent<Rigidbody2D>(); } }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float worldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 half
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Every solid contact bounces with this fixed restitution, whereas Unity takes bounciness
        /// from the physics materials, where it defaults to 0.
        /// </summary>
        const float Restitution = 0.9f;
        const float TouchMargin = 0.01f;

        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>(Engine.All<Collider2D>());
            colliders.RemoveAll(c => !c.live);
            List<Rigidbody2D> bodies = new List<Rigidbody2D>(Engine.All<Rigidbody2D>());

            float fastest = 0;
            foreach (Rigidbody2D b in bodies)
            {
                b.velocity += b.force / b.mass * dt;
                b.force = Vector2.zero;
                b.velocity = b.velocity * (1f / (1f + dt * b.drag));
                fastest = Math.Max(fastest, b.velocity.magnitude * dt);
            }

            // Small sub-steps keep fast bodies from passing through thin walls.
            int steps = Math.Min(200, Math.Max(1, (int)Math.Ceiling(fastest / 0.05f)));
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody2D b in bodies)
                {
                    Vector3 p = b.transform.position;
                    b.transform.position = new Vector3(p.x + b.velocity.x * dt / steps, p.y + b.velocity.y * dt / steps, p.z);
                }
                ForEachPair(colliders, (a, b) =>
                {
                    if (!a.isTrigger && !b.isTrigger && Resolve(a, b))
                        now.Add(Key(a, b));
                });
            }
            ForEachPair(colliders, (a, b) =>
            {
                if (Overlap(a, b, TouchMargin))
                    now.Add(Key(a, b));
            });

            // Only entry messages are sent; Unity also sends Stay and Exit messages, which never
            // come from this stub.
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (touching.Contains((a, b)))
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
            touching = now;
        }

        static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) { return a.id < b.id ? (a, b) : (b, a); }

        static void ForEachPair(List<Collider2D> colliders, Action<Collider2D, Collider2D> action)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.live && b.live && (a.body || b.body) && a.gameObject != b.gameObject)
                        action(a, b);
                }
            }
        }

        internal static void Send(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && m.live)
                    Engine.Call(m, message, argument);
            }
        }

        /// <summary>
        /// Normal from b to a and the depth of their overlap; false when they do not overlap by
        /// more than the margin.
        /// </summary>
        static bool Contact(Collider2D a, Collider2D b, float margin, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0;
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Contact(b, a, margin, out normal, out depth);
                normal = -normal;
                return hit;
            }
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = ca.centre - cb.centre;
                float dist = d.magnitude, r = ca.worldRadius + cb.worldRadius;
                normal = dist > 1e-5f ? d / dist : new Vector2(0, 1);
                depth = r - dist;
                return dist < r + margin;
            }
            if (a is CircleCollider2D circle && b is BoxCollider2D box)
            {
                Vector2 c = circle.centre, bc = box.centre, h = box.half;
                Vector2 local = c - bc;
                bool inside = Math.Abs(local.x) <= h.x && Math.Abs(local.y) <= h.y;
                if (inside)
                {
                    float dx = h.x - Math.Abs(local.x), dy = h.y - Math.Abs(local.y);
                    normal = dx < dy ? new Vector2(Math.Sign(local.x) == 0 ? 1 : Math.Sign(local.x), 0) : new Vector2(0, Math.Sign(local.y) == 0 ? 1 : Math.Sign(local.y));
                    depth = Math.Min(dx, dy) + circle.worldRadius;
                    return true;
                }
                Vector2 closest = new Vector2(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y));
                Vector2 away = local - closest;
                float dist = away.magnitude;
                normal = away / dist;
                depth = circle.worldRadius - dist;
                return dist < circle.worldRadius + margin;
            }
            BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
            Vector2 gap = ba.centre - bb.centre, sum = ba.half + bb.half;
            return Math.Abs(gap.x) < sum.x + margin && Math.Abs(gap.y) < sum.y + margin;
        }

        static bool Overlap(Collider2D a, Collider2D b, float margin)
        {
            Vector2 normal;
            float depth;
            return Contact(a, b, margin, out normal, out depth);
        }

        /// <summary>
        /// Pushes two solid colliders apart by their inverse masses and bounces their velocities.
        /// </summary>
        static bool Resolve(Collider2D a, Collider2D b)
        {
            // Two boxes never push apart or bounce here, unlike in Unity; they can still get
            // OnCollisionEnter2D when they come within the touch margin of each other.
            if (a is BoxCollider2D && b is BoxCollider2D)
                return false;
            Vector2 n;
            float depth;
            if (!Contact(a, b, 0, out n, out depth) || depth <= 0)
                return false;
            Rigidbody2D ra = a.body, rb = b.body;
            float wa = ra ? 1f / ra.mass : 0, wb = rb ? 1f / rb.mass : 0;
            if (wa + wb == 0)
                return false;
            Move(a, n * (depth * wa / (wa + wb)));
            Move(b, n * (-depth * wb / (wa + wb)));
            Vector2 va = ra ? ra.velocity : Vector2.zero, vb = rb ? rb.velocity : Vector2.zero;
            float closing = Vector2.Dot(va - vb, n);
            if (closing < 0)
            {
                float j = -(1 + Restitution) * closing / (wa + wb);
                if (ra)
                    ra.velocity = va + n * (j * wa);
                if (rb)
                    rb.velocity = vb - n * (j * wb);
            }
            return true;
        }

        static void Move(Collider2D c, Vector2 by)
        {
            Vector3 p = c.transform.position;
            c.transform.position = new Vector3(p.x + by.x, p.y + by.y, p.z);
        }

        // ----- ray casts -----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// Every collider along the ray, triggers included, nearest first; the one the ray starts
        /// in is left out.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 d = direction.normalized;
            if (d == Vector2.zero)
                return hits.ToArray();
            foreach (Collider2D c in Engine.All<Collider2D>())
            {
                // A collider that contains the origin is skipped, whereas Unity by default reports
                // it as a hit at distance 0 (queriesStartInColliders).
                if (!c.live || Contains(c, origin))
                    continue;
                float t = Entry(c, origin, d);
                if (t >= 0 && t <= distance)
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + d * t });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// The collider under the ray's point that is nearest the camera.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray)
        {
            RaycastHit2D best = new RaycastHit2D();
            float nearest = float.MaxValue;
            Vector2 point = ray.origin;
            foreach (Collider2D c in Engine.All<Collider2D>())
            {
                // Only the x and y of the ray's origin are tested, so this matches Unity only for
                // rays along z, such as the ones Camera.ScreenPointToRay makes in this stub.
                float depth = (c.transform.position.z - ray.origin.z) * Math.Sign(ray.direction.z);
                if (c.live && Contains(c, point) && depth >= 0 && depth < nearest)
                {
                    nearest = depth;
                    best = new RaycastHit2D { collider = c, point = point, distance = depth };
                }
            }
            return best;
        }

        static bool Contains(Collider2D c, Vector2 p)
        {
            if (c is CircleCollider2D circle)
                return (p - circle.centre).magnitude <= circle.worldRadius;
            BoxCollider2D box = (BoxCollider2D)c;
            Vector2 local = p - box.centre, h = box.half;
            return Math.Abs(local.x) <= h.x && Math.Abs(local.y) <= h.y;
        }

        static float Entry(Collider2D c, Vector2 o, Vector2 d)
        {
            if (c is CircleCollider2D circle)
            {
                Vector2 m = o - circle.centre;
                float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - circle.worldRadius * circle.worldRadius;
                float disc = b * b - cc;
                return disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
            }
            BoxCollider2D box = (BoxCollider2D)c;
            Vector2 lo = box.centre - box.half, hi = box.centre + box.half;
            float tmin = float.MinValue, tmax = float.MaxValue;
            if (!Slab(o.x, d.x, lo.x, hi.x, ref tmin, ref tmax) || !Slab(o.y, d.y, lo.y, hi.y, ref tmin, ref tmax))
                return -1;
            return tmin;
        }

        static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f)
                return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            tmin = Math.Max(tmin, Math.Min(t1, t2));
            tmax = Math.Min(tmax, Math.Max(t1, t2));
            return tmin <= tmax;
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / mass * Time.fixedDeltaTime; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    /// <summary>
    /// 3D bodies move by their velocity; a box that begins to overlap a trigger box gets
    /// OnTriggerEnter, and so does the trigger.
    /// </summary>
    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static void Step(float dt)
        {
            // Bodies move by their velocity with no gravity and no collision response, unlike
            // Unity's Rigidbody, which uses gravity by default and pushes solid colliders apart;
            // only trigger entries are detected.
            foreach (Rigidbody b in Engine.All<Rigidbody>())
                b.transform.position += b.velocity * dt;
            List<BoxCollider> boxes = new List<BoxCollider>(Engine.All<BoxCollider>());
            boxes.RemoveAll(c => !c.enabled);
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) && Overlap(a, b))
                        now.Add((a, b));
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in now)
            {
                if (touching.Contains((a, b)))
                    continue;
                Physics2D.Send(a.gameObject, "OnTriggerEnter", b);
                Physics2D.Send(b.gameObject, "OnTriggerEnter", a);
            }
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 gap = a.transform.position - b.transform.position;
            Vector3 sum = (Vector3.Scale(a.size, a.transform.lossyScale) + Vector3.Scale(b.size, b.transform.lossyScale)) * 0.5f;
            // Box sizes are scaled but never rotated, unlike Unity, which tests the rotated boxes.
            return Math.Abs(gap.x) < sum.x && Math.Abs(gap.y) < sum.y && Math.Abs(gap.z) < sum.z;
        }
    }
}
