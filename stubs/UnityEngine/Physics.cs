// Stand-in for Unity's 3D physics (PhysX): Box/Sphere/Capsule colliders as simple world-space shapes, Rigidbody
// integration (gravity, forces, constraints), trigger and collision callbacks each fixed step with push-out of
// dynamic bodies from solid colliders, a layer collision matrix, Physics.Raycast and Physics.OverlapSphere.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; } = 0f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; } = false;
        /// <summary>
        /// Only the position flags have any effect here, because this stub never rotates a body;
        /// Unity also simulates angular velocity and applies the rotation flags to it.
        /// </summary>
        public RigidbodyConstraints constraints { get; set; } = RigidbodyConstraints.None;
        [NonSerialized] private Vector3 m_Velocity;
        [NonSerialized] internal Vector3 pendingAcceleration;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        // Force/Acceleration act over the next step; Impulse/VelocityChange change the velocity now.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: m_Velocity += force / m; break;
                default: m_Velocity += force; break;
            }
        }

        // Zeroes the components of v along frozen position axes.
        internal Vector3 Constrain(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            return v;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal bool IsLive => this != null && enabled && gameObject.activeInHierarchy;

        // The world shape from the Transform's position p, rotation r and lossy scale s.
        internal PhysicsShape GetShape()
        {
            Transform t = transform;
            return Shape(t.position, t.rotation, t.lossyScale);
        }

        internal virtual PhysicsShape Shape(Vector3 p, Quaternion r, Vector3 s) => PhysicsShape.Swept(p, p, 0f);

        internal static Vector3 World(Vector3 local, Vector3 p, Quaternion r, Vector3 s) => p + r * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override PhysicsShape Shape(Vector3 p, Quaternion r, Vector3 s)
        {
            Vector3 h = new Vector3(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y), MathF.Abs(size.z * s.z)) * 0.5f;
            return PhysicsShape.Box(World(center, p, r, s), r * new Vector3(1f, 0f, 0f), r * new Vector3(0f, 1f, 0f), r * new Vector3(0f, 0f, 1f), h);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
        public float radius { get; set; } = 0.5f;

        internal override PhysicsShape Shape(Vector3 p, Quaternion r, Vector3 s)
        {
            Vector3 c = World(center, p, r, s);
            return PhysicsShape.Swept(c, c, MathF.Abs(radius) * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z))));
        }
    }

    // A capsule is a sphere swept along a segment on its direction axis (0 = X, 1 = Y, 2 = Z) turned with the Transform.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override PhysicsShape Shape(Vector3 p, Quaternion rot, Vector3 s)
        {
            float[] sc = { MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z) };
            int d = direction < 0 || direction > 2 ? 1 : direction;
            float r = MathF.Abs(radius) * MathF.Max(sc[(d + 1) % 3], sc[(d + 2) % 3]);
            float half = MathF.Max(0f, MathF.Abs(height) * sc[d] * 0.5f - r);
            Vector3 axis = rot * new Vector3(d == 0 ? 1f : 0f, d == 1 ? 1f : 0f, d == 2 ? 1f : 0f);
            Vector3 c = World(center, p, rot, s);
            return PhysicsShape.Swept(c - axis * half, c + axis * half, r);
        }
    }

    /// <summary>
    /// Unlike Unity's Collision, this one carries only the other collider, its rigidbody and the
    /// relative velocity, with no contact points or impulse.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Contacts closer than this still count as touching for solid pairs (avoids enter/exit flicker).
        private const float ContactSkin = 0.01f;

        private static readonly bool[,] s_Ignore = new bool[32, 32];
        private static readonly Dictionary<long, Pair> s_Pairs = new Dictionary<long, Pair>();
        private static readonly Dictionary<(Type, string), bool> s_Has = new Dictionary<(Type, string), bool>();

        private class Pair
        {
            public Collider a, b;
            public bool trigger, touching, isNew;
            public Vector3 relVel;
        }

        private struct Entry
        {
            public Collider col;
            public Rigidbody rb;
            public PhysicsShape shape;
            public int layer;
        }

#pragma warning disable CA2255 // the stand-in hooks itself into the frame loop when the assembly loads
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            EngineLoop.PhysicsStep += Step;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            // Layer numbers are wrapped with & 31, so layer 33 acts as layer 1 here; Unity instead
            // reports an error for layer numbers outside 0 to 31.
            s_Ignore[layer1 & 31, layer2 & 31] = ignore;
            s_Ignore[layer2 & 31, layer1 & 31] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => s_Ignore[layer1 & 31, layer2 & 31];

        // ---- queries ----

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        // Nearest hit among enabled colliders (triggers included, Unity's default) on layers in layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = ray.direction;
            float len = dir.magnitude;
            if (len < 1e-8f) return false;
            dir = dir / len;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.GetShape().Raycast(ray.origin, dir, out float t, out Vector3 n) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.origin + dir * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);

        // Enabled colliders on active objects in layerMask whose shape intersects the sphere.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            PhysicsShape sphere = PhysicsShape.Swept(position, position, radius);
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0 && PhysicsShape.Depth(c.GetShape(), sphere, out _) >= 0f)
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        // ---- simulation ----

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) Integrate(rb, dt);

            List<Entry> bodies = new List<Entry>(), statics = new List<Entry>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive) continue;
                Entry e = new Entry { col = c, rb = c.attachedRigidbody, shape = c.GetShape(), layer = c.gameObject.layer & 31 };
                (e.rb != null ? bodies : statics).Add(e);
            }
            // Colliders without a body only pair with bodies: sweep them sorted by their low x bound.
            Entry[] st = statics.ToArray();
            float[] keys = new float[st.Length];
            float width = 0f;
            for (int k = 0; k < st.Length; k++)
            {
                keys[k] = st[k].shape.min.x;
                width = MathF.Max(width, st[k].shape.max.x - st[k].shape.min.x);
            }
            Array.Sort(keys, st);

            foreach (Pair p in s_Pairs.Values) p.touching = false;
            for (int i = 0; i < bodies.Count; i++)
            {
                Entry body = bodies[i];
                for (int j = i + 1; j < bodies.Count; j++) TestPair(body, bodies[j]);
                float from = body.shape.min.x - width - ContactSkin;
                int k = Array.BinarySearch(keys, from);
                for (k = k < 0 ? ~k : k; k > 0 && keys[k - 1] >= from; k--) { }
                for (; k < st.Length && keys[k] <= body.shape.max.x + ContactSkin; k++) TestPair(body, st[k]);
            }

            // Callbacks after detection: enter on the first touching step, stay after, exit when touching ends
            // or a side is disabled or destroyed.
            foreach (KeyValuePair<long, Pair> kv in new List<KeyValuePair<long, Pair>>(s_Pairs))
            {
                Pair p = kv.Value;
                string kind = p.trigger ? "OnTrigger" : "OnCollision";
                if (!p.touching)
                {
                    s_Pairs.Remove(kv.Key);
                    Notify(p, kind + "Exit");
                }
                else
                {
                    Notify(p, kind + (p.isNew ? "Enter" : "Stay"));
                    p.isNew = false;
                }
            }
        }

        private static void Integrate(Rigidbody rb, float dt)
        {
            if (rb == null || !rb.gameObject.activeInHierarchy || rb.isKinematic) return;
            Vector3 v = rb.velocity + rb.pendingAcceleration * dt;
            rb.pendingAcceleration = new Vector3(0f, 0f, 0f);
            // An enabled NavMeshAgent holds its body on the walkable surface, so gravity does not pull it down.
            UnityEngine.AI.NavMeshAgent agent = rb.GetComponent<UnityEngine.AI.NavMeshAgent>();
            bool pinned = agent != null && agent.isOnNavMesh && agent.updatePosition;
            if (rb.useGravity && !pinned) v += gravity * dt;
            if (pinned) v.y = 0f;
            if (rb.drag > 0f) v *= MathF.Max(0f, 1f - rb.drag * dt);
            v = rb.Constrain(v);
            rb.velocity = v;
            if (v.x != 0f || v.y != 0f || v.z != 0f) rb.transform.position += v * dt;
        }

        private static void TestPair(in Entry a, in Entry b)
        {
            // Colliders of one body never touch each other; solid contacts need a non-kinematic body.
            if (a.rb == b.rb || s_Ignore[a.layer, b.layer]) return;
            bool trigger = a.col.isTrigger || b.col.isTrigger;
            bool aDyn = a.rb != null && !a.rb.isKinematic;
            bool bDyn = b.rb != null && !b.rb.isKinematic;
            if (!trigger && !aDyn && !bDyn) return;
            float skin = trigger ? 0f : ContactSkin;
            if (!a.shape.BoundsOverlap(b.shape, skin)) return;
            float depth = PhysicsShape.Depth(a.shape, b.shape, out Vector3 n);
            if (trigger ? depth <= 0f : depth <= -skin) return;
            bool aFirst = a.col.GetInstanceID() < b.col.GetInstanceID();
            Collider first = aFirst ? a.col : b.col;
            Collider second = aFirst ? b.col : a.col;
            long key = ((long)first.GetInstanceID() << 32) ^ (uint)second.GetInstanceID();
            Vector3 zero = new Vector3(0f, 0f, 0f), relVel = (a.rb != null ? a.rb.velocity : zero) - (b.rb != null ? b.rb.velocity : zero);
            if (!s_Pairs.TryGetValue(key, out Pair p))
            {
                p = new Pair { a = first, b = second, trigger = trigger, isNew = true };
                s_Pairs[key] = p;
            }
            p.touching = true;
            p.relVel = aFirst ? relVel : relVel * -1f;
            if (trigger || depth <= 0f) return;
            // Push the dynamic side(s) out along n (which points from b to a) and stop motion into the contact.
            float share = aDyn && bDyn ? 0.5f : 1f;
            if (aDyn)
            {
                PushOut(a.rb, n, depth * share);
            }
            if (bDyn)
            {
                PushOut(b.rb, n * -1f, depth * share);
            }
        }

        private static void PushOut(Rigidbody rb, Vector3 n, float depth)
        {
            rb.transform.position += rb.Constrain(n * depth);
            Vector3 v = rb.velocity;
            float into = v.x * n.x + v.y * n.y + v.z * n.z;
            if (into < 0f) rb.velocity = v - n * into;
        }

        // Sends the message to the objects of both colliders (and their rigidbodies' objects), each with the other side.
        private static void Notify(Pair p, string message)
        {
            Deliver(p.a, p.b, message, p.trigger, p.relVel);
            Deliver(p.b, p.a, message, p.trigger, p.relVel * -1f);
        }

        private static void Deliver(Collider self, Collider other, string message, bool trigger, Vector3 relVel)
        {
            if (self == null || !self.gameObject.activeInHierarchy) return;
            object arg = other;
            if (!trigger)
            {
                arg = new Collision { collider = other, rigidbody = other != null ? other.attachedRigidbody : null, relativeVelocity = relVel };
            }
            GameObject go = self.gameObject;
            Send(go, message, arg);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go)
            {
                Send(rb.gameObject, message, arg);
            }
        }

        // Calls the named method (public or not, taking the argument or nothing) on every MonoBehaviour of the object.
        private static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                (Type, string) key = (mb.GetType(), message);
                if (!s_Has.TryGetValue(key, out bool has)) s_Has[key] = has = Messages.Find(mb.GetType(), message, arg) != null;
                if (has && mb != null)
                {
                    Messages.Send(mb, message, arg);
                }
            }
        }
    }

    // A collider's world shape: a sphere swept along segment a-b (sphere, capsule) or an oriented box (center a).
    internal struct PhysicsShape
    {
        public bool box;
        public Vector3 a, b, x, y, z, h, min, max;
        public float r;

        public static PhysicsShape Swept(Vector3 a, Vector3 b, float r)
        {
            Vector3 e = new Vector3(r, r, r);
            return new PhysicsShape { a = a, b = b, r = r, min = Min(a, b) - e, max = Max(a, b) + e };
        }

        public static PhysicsShape Box(Vector3 c, Vector3 x, Vector3 y, Vector3 z, Vector3 h)
        {
            Vector3 e = Abs(x) * h.x + Abs(y) * h.y + Abs(z) * h.z;
            return new PhysicsShape { box = true, a = c, x = x, y = y, z = z, h = h, min = c - e, max = c + e };
        }

        public bool BoundsOverlap(PhysicsShape o, float skin)
        {
            return min.x <= o.max.x + skin && o.min.x <= max.x + skin && min.y <= o.max.y + skin && o.min.y <= max.y + skin
                && min.z <= o.max.z + skin && o.min.z <= max.z + skin;
        }

        // Penetration depth of A and B (negative when apart) and the normal n pointing from B towards A.
        public static float Depth(PhysicsShape A, PhysicsShape B, out Vector3 n)
        {
            if (!A.box && !B.box)
            {
                SegSeg(A.a, A.b, B.a, B.b, out Vector3 pa, out Vector3 pb);
                Vector3 diff = pa - pb;
                float d = diff.magnitude;
                n = d > 1e-6f ? diff / d : new Vector3(0f, 1f, 0f);
                return A.r + B.r - d;
            }
            if (A.box && B.box) return BoxBox(A, B, out n);
            if (A.box)
            {
                float d = BoxSwept(A, B, out n);
                n = n * -1f;
                return d;
            }
            return BoxSwept(B, A, out n);
        }

        // Box X against swept S; n points from the box towards S.
        private static float BoxSwept(PhysicsShape X, PhysicsShape S, out Vector3 n)
        {
            Vector3 p = S.OnSegment(X.a);
            Vector3 q = X.OnBox(p);
            for (int i = 0; i < 8; i++)
            {
                p = S.OnSegment(q);
                q = X.OnBox(p);
            }
            Vector3 diff = p - q;
            float d = diff.magnitude;
            if (d > 1e-6f)
            {
                n = diff / d;
                return S.r - d;
            }
            // The segment reaches inside the box: leave through the nearest face.
            float best = float.MaxValue;
            n = new Vector3(0f, 1f, 0f);
            for (int i = 0; i < 3; i++)
            {
                float l = Dot(p - X.a, X.Axis(i));
                float pen = X.Half(i) - MathF.Abs(l);
                if (pen < best)
                {
                    best = pen;
                    n = X.Axis(i) * (l >= 0f ? 1f : -1f);
                }
            }
            return best + S.r;
        }

        // Separating-axis test of two oriented boxes; returns the smallest overlap and its axis (B towards A).
        private static float BoxBox(PhysicsShape A, PhysicsShape B, out Vector3 n)
        {
            float best = float.MaxValue;
            n = new Vector3(0f, 1f, 0f);
            Vector3 d = A.a - B.a;
            for (int i = 0; i < 15; i++)
            {
                Vector3 L = i < 3 ? A.Axis(i) : i < 6 ? B.Axis(i - 3) : Cross(A.Axis((i - 6) / 3), B.Axis((i - 6) % 3));
                float len = L.magnitude;
                if (len < 1e-5f) continue;
                L = L / len;
                float dist = Dot(d, L);
                float ov = A.Radius(L) + B.Radius(L) - MathF.Abs(dist);
                if (ov < best)
                {
                    best = ov;
                    n = dist >= 0f ? L : L * -1f;
                }
            }
            return best;
        }

        // Distance t along the unit direction to the first surface hit from outside, and the surface normal.
        public bool Raycast(Vector3 o, Vector3 dir, out float t, out Vector3 n)
        {
            t = float.MaxValue;
            n = new Vector3(0f, 1f, 0f);
            if (box)
            {
                float t0 = float.MinValue, t1 = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 ax = Axis(i);
                    float e = Dot(a - o, ax), f = Dot(dir, ax), hi = Half(i);
                    if (MathF.Abs(f) < 1e-8f)
                    {
                        if (MathF.Abs(e) > hi) return false;
                        continue;
                    }
                    float ta = (e - hi) / f, tb = (e + hi) / f;
                    float near = MathF.Min(ta, tb), far = MathF.Max(ta, tb);
                    if (near > t0)
                    {
                        t0 = near;
                        n = ax * (f > 0f ? -1f : 1f);
                    }
                    t1 = MathF.Min(t1, far);
                    if (t0 > t1) return false;
                }
                t = t0;
                return t0 >= 0f;
            }
            bool hit = false;
            float ts;
            if (RaySphere(o, dir, a, out ts)) { t = ts; n = (o + dir * ts - a) / r; hit = true; }
            if (RaySphere(o, dir, b, out ts) && ts < t) { t = ts; n = (o + dir * ts - b) / r; hit = true; }
            Vector3 seg = b - a;
            float segLen = seg.magnitude;
            if (segLen > 1e-6f)
            {
                Vector3 u = seg / segLen, m = o - a;
                Vector3 dp = dir - u * Dot(dir, u), mp = m - u * Dot(m, u);
                float qa = Dot(dp, dp), qb = 2f * Dot(mp, dp), qc = Dot(mp, mp) - r * r, disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-8f && disc >= 0f)
                {
                    float tc = (-qb - MathF.Sqrt(disc)) / (2f * qa);
                    float s = Dot(m + dir * tc, u);
                    if (tc >= 0f && tc < t && s >= 0f && s <= segLen)
                    {
                        t = tc;
                        n = (mp + dp * tc) / r;
                        hit = true;
                    }
                }
            }
            return hit;
        }

        private bool RaySphere(Vector3 o, Vector3 dir, Vector3 c, out float t)
        {
            Vector3 m = o - c;
            float bq = Dot(m, dir), cq = Dot(m, m) - r * r, disc = bq * bq - cq;
            t = -bq - MathF.Sqrt(MathF.Max(0f, disc));
            return r > 0f && disc >= 0f && cq > 0f && t >= 0f;
        }

        private Vector3 OnSegment(Vector3 p)
        {
            Vector3 d = b - a;
            float dd = Dot(d, d);
            return dd < 1e-12f ? a : a + d * Clamp01(Dot(p - a, d) / dd);
        }

        private Vector3 OnBox(Vector3 p)
        {
            Vector3 l = p - a, q = a;
            for (int i = 0; i < 3; i++) q += Axis(i) * Math.Clamp(Dot(l, Axis(i)), -Half(i), Half(i));
            return q;
        }

        private float Radius(Vector3 L)
        {
            return h.x * MathF.Abs(Dot(x, L)) + h.y * MathF.Abs(Dot(y, L)) + h.z * MathF.Abs(Dot(z, L));
        }

        private Vector3 Axis(int i) { return i == 0 ? x : i == 1 ? y : z; }
        private float Half(int i) { return i == 0 ? h.x : i == 1 ? h.y : h.z; }

        // Closest points between segments p1-q1 and p2-q2.
        private static void SegSeg(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, w = p1 - p2;
            float a = Dot(d1, d1), e = Dot(d2, d2), f = Dot(d2, w), s = 0f, t = 0f;
            if (a > 1e-12f || e > 1e-12f)
            {
                if (a <= 1e-12f) t = Clamp01(f / e);
                else
                {
                    float c = Dot(d1, w);
                    if (e <= 1e-12f) s = Clamp01(-c / a);
                    else
                    {
                        float bb = Dot(d1, d2), denom = a * e - bb * bb;
                        s = denom > 1e-12f ? Clamp01((bb * f - c * e) / denom) : 0f;
                        t = (bb * s + f) / e;
                        if (t < 0f) { t = 0f; s = Clamp01(-c / a); }
                        else if (t > 1f) { t = 1f; s = Clamp01((bb - c) / a); }
                    }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        private static float Clamp01(float v) => Math.Clamp(v, 0f, 1f);
        private static float Dot(Vector3 p, Vector3 q) { return p.x * q.x + p.y * q.y + p.z * q.z; }
        private static Vector3 Cross(Vector3 p, Vector3 q) { return new Vector3(p.y * q.z - p.z * q.y, p.z * q.x - p.x * q.z, p.x * q.y - p.y * q.x); }
        private static Vector3 Abs(Vector3 v) { return new Vector3(MathF.Abs(v.x), MathF.Abs(v.y), MathF.Abs(v.z)); }
        private static Vector3 Min(Vector3 p, Vector3 q) { return new Vector3(MathF.Min(p.x, q.x), MathF.Min(p.y, q.y), MathF.Min(p.z, q.z)); }
        private static Vector3 Max(Vector3 p, Vector3 q) { return new Vector3(MathF.Max(p.x, q.x), MathF.Max(p.y, q.y), MathF.Max(p.z, q.z)); }
    }
}
