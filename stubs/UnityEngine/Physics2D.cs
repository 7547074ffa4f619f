// Stand-in for the Unity engine, written from this game's calls: plain axis-aligned 2D physics.
// Bodies are pushed out of solid boxes one axis at a time; triggers report overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
    }

    /// <summary>
    /// The effector has no settings of its own, so the one-way rule in Step and MoveAxis is fixed,
    /// whereas Unity's PlatformEffector2D exposes settings such as useOneWay and surfaceArc.
    /// </summary>
    public class PlatformEffector2D : Behaviour { }

    public abstract class Collider2D : Behaviour
    {
        static int nextId;
        internal readonly int id = nextId++;
        public bool isTrigger;
        public bool usedByEffector;
        public abstract Bounds bounds { get; }
        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
        internal bool OneWay { get { return usedByEffector && gameObject.GetComponent<PlatformEffector2D>() != null; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        /// <summary>World: position plus offset times scale; size times the absolute scale.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds(new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, 0),
                    new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        const float EPS = 1e-4f, TOUCH = 2e-3f, FRICTION = 0.4f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly bool[,] ignored = new bool[32, 32];
        static List<(Collider2D a, Collider2D b, Vector2 normal)> touching = new List<(Collider2D, Collider2D, Vector2)>();
        static List<(Collider2D a, Collider2D b)> overlapping = new List<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { ignored[a, b] = ignored[b, a] = ignore; }
        public static bool GetIgnoreLayerCollision(int a, int b) { return ignored[a, b]; }
        static bool Collide(Collider2D a, Collider2D b) { return !ignored[a.gameObject.layer, b.gameObject.layer]; }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x - EPS && a.max.x > b.min.x + EPS && a.min.y < b.max.y - EPS && a.max.y > b.min.y + EPS;
        }

        static bool Solid(Collider2D c)
        {
            // Any collider on an object with a Rigidbody2D is left out of the solids, so bodies
            // pass through one another; in Unity two dynamic bodies collide.
            return !c.isTrigger && c.gameObject.GetComponent<Rigidbody2D>() == null;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> live = Engine.colliders.FindAll(c => c.Live);
            List<Collider2D> solids = live.FindAll(Solid);
            List<(Collider2D a, Collider2D b, Vector2 normal)> nowTouching = new List<(Collider2D, Collider2D, Vector2)>();
            foreach (Rigidbody2D rb in Engine.bodies.ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.isKinematic)
                {
                    // A kinematic body only moves by its velocity here, and since it is not a
                    // solid, dynamic bodies pass through it and it gets no contacts; in Unity a
                    // kinematic body pushes dynamic ones.
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                    continue;
                }
                rb.velocity += gravity * rb.gravityScale * dt;
                List<Collider2D> own = live.FindAll(c => c.gameObject == rb.gameObject && !c.isTrigger);
                List<Collider2D> against = solids.FindAll(s => s.gameObject != rb.gameObject && own.Count > 0 && Collide(own[0], s));
                Vector2 move = rb.velocity * dt;
                int n = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(move.x), Math.Abs(move.y)) / 0.05f));
                for (int i = 0; i < n; i++)
                {
                    MoveAxis(rb, own, against, 0, move.x / n);
                    MoveAxis(rb, own, against, 1, move.y / n);
                }
                bool grounded = false;
                foreach (Collider2D bc in own)
                    foreach (Collider2D s in against)
                    {
                        Bounds b = bc.bounds, o = s.bounds;
                        float gx = Math.Max(o.min.x - b.max.x, b.min.x - o.max.x), gy = Math.Max(o.min.y - b.max.y, b.min.y - o.max.y);
                        if (gx > TOUCH || gy > TOUCH || (gx >= -EPS && gy >= -EPS)) continue;
                        Vector2 normal = gy > gx ? new Vector2(0, Math.Sign(b.center.y - o.center.y)) : new Vector2(Math.Sign(b.center.x - o.center.x), 0);
                        if (s.OneWay && (normal.y <= 0 || rb.velocity.y > 0)) continue;
                        nowTouching.Add((bc, s, normal));
                        grounded |= normal.y > 0;
                    }
                // A body resting on a solid slows by the default material's friction.
                if (grounded)
                {
                    float slow = FRICTION * -gravity.y * rb.gravityScale * dt;
                    rb.velocity.x = Math.Abs(rb.velocity.x) <= slow ? 0 : rb.velocity.x - Math.Sign(rb.velocity.x) * slow;
                }
            }
            List<(Collider2D a, Collider2D b, Vector2 normal)> before = touching;
            touching = nowTouching;
            // Only enter and exit messages are sent, with no OnCollisionStay2D, which Unity sends
            // each step while a contact lasts.
            foreach (var t in nowTouching)
                if (!before.Exists(p => p.a == t.a && p.b == t.b)) SendCollision("OnCollisionEnter2D", t);
            foreach (var t in before)
                if (t.a.Live && t.b.Live && !nowTouching.Exists(p => p.a == t.a && p.b == t.b)) SendCollision("OnCollisionExit2D", t);
            Triggers(live);
        }

        static void MoveAxis(Rigidbody2D rb, List<Collider2D> own, List<Collider2D> against, int axis, float d)
        {
            if (d == 0) return;
            float bottomBefore = float.MaxValue;
            foreach (Collider2D bc in own) bottomBefore = Math.Min(bottomBefore, bc.bounds.min.y);
            Vector3 p = rb.transform.position;
            if (axis == 0) p.x += d; else p.y += d;
            rb.transform.position = p;
            foreach (Collider2D bc in own)
                foreach (Collider2D s in against)
                {
                    Bounds b = bc.bounds, o = s.bounds;
                    if (!Overlap(b, o)) continue;
                    if (s.OneWay && (axis == 0 || d > 0 || bottomBefore < o.max.y - EPS)) continue;
                    p = rb.transform.position;
                    if (axis == 0)
                    {
                        p.x += d > 0 ? o.min.x - b.max.x : o.max.x - b.min.x;
                        rb.velocity.x = 0;
                    }
                    else
                    {
                        p.y += d > 0 ? o.min.y - b.max.y : o.max.y - b.min.y;
                        rb.velocity.y = 0;
                    }
                    rb.transform.position = p;
                }
        }

        static void SendCollision(string message, (Collider2D a, Collider2D b, Vector2 normal) t)
        {
            Engine.SendToObject(t.a.gameObject, message, new Collision2D
            {
                collider = t.b,
                contacts = new[] { new ContactPoint2D { normal = t.normal, collider = t.b } }
            });
            Engine.SendToObject(t.b.gameObject, message, new Collision2D
            {
                collider = t.a,
                contacts = new[] { new ContactPoint2D { normal = -t.normal, collider = t.a } }
            });
        }

        static void Triggers(List<Collider2D> live)
        {
            List<(Collider2D a, Collider2D b)> now = new List<(Collider2D, Collider2D)>();
            HashSet<(int, int)> seen = new HashSet<(int, int)>();
            foreach (Collider2D t in live)
            {
                if (!t.isTrigger) continue;
                Bounds tb = t.bounds;
                foreach (Collider2D c in live)
                {
                    // Trigger messages go to any overlapping pair here, with or without a
                    // Rigidbody2D; Unity sends them only when at least one side has a Rigidbody2D.
                    if (c.gameObject == t.gameObject || !Collide(t, c) || !Overlap(tb, c.bounds)) continue;
                    var key = t.id < c.id ? (t.id, c.id) : (c.id, t.id);
                    if (seen.Add(key)) now.Add(t.id < c.id ? (t, c) : (c, t));
                }
            }
            List<(Collider2D a, Collider2D b)> before = overlapping;
            overlapping = now;
            HashSet<(Collider2D, Collider2D)> old = new HashSet<(Collider2D, Collider2D)>(before);
            foreach (var p in now)
                SendTrigger(old.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D", p.a, p.b);
            HashSet<(Collider2D, Collider2D)> current = new HashSet<(Collider2D, Collider2D)>(now);
            foreach (var p in before)
                if (!current.Contains(p)) SendTrigger("OnTriggerExit2D", p.a, p.b);
        }

        /// <summary>No message once either side is deactivated or destroyed.</summary>
        static void SendTrigger(string message, Collider2D a, Collider2D b)
        {
            if (!a.Live || !b.Live) return;
            Engine.SendToObject(a.gameObject, message, b);
            if (!a.Live || !b.Live) return;
            Engine.SendToObject(b.gameObject, message, a);
        }

        /// <summary>The nearest collider in the mask, triggers too; from inside one, a hit at the origin with normal -dir.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Engine.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, lo = { b.min.x, b.min.y }, hi = { b.max.x, b.max.y };
                float enter = 0, exit = distance;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 2 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        miss = o[i] <= lo[i] + EPS || o[i] >= hi[i] - EPS;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > enter) { enter = t1; axis = i; }
                    exit = Math.Min(exit, t2);
                    miss = enter > exit;
                }
                if (miss || enter >= best.distance) continue;
                Vector2 normal = axis < 0 ? -direction : axis == 0 ? new Vector2(-Math.Sign(d[0]), 0) : new Vector2(0, -Math.Sign(d[1]));
                best = new RaycastHit2D { collider = c, normal = normal, distance = enter };
            }
            if (best.collider == null) best.distance = 0;
            return best;
        }
    }
}
