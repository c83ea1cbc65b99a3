// Stand-in for UnityEngine.Collider, SphereCollider, BoxCollider, CapsuleCollider and Bounds (Unity engine): shapes with signed distances for overlaps and rays.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        static int count;
        [NonSerialized] internal int id = ++count;
        bool enabled_ = true;
        public bool enabled { get => enabled_; set { if (enabled_ == value) return; enabled_ = value; Refresh(); } }
        internal override bool EngineEnabled => enabled_;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Each collider here always computes this from its shape, while Unity returns an empty box
        /// when the collider is disabled or its GameObject is inactive.
        /// </summary>
        public abstract Bounds bounds { get; }

        internal abstract void Prepare(); // caches the world-space shape; called before each step or query
        internal abstract float Sdf(Vector3 p); // signed distance to the surface, negative inside

        // sphere and capsule: a core segment (a, b) swept by a radius
        internal virtual bool Round(out Vector3 a, out Vector3 b, out float r) { a = b = default; r = 0; return false; }

        internal Vector3 Normal(Vector3 p)
        {
            const float e = 1e-3f;
            var g = new Vector3(Sdf(p + new Vector3(e, 0, 0)) - Sdf(p - new Vector3(e, 0, 0)),
                Sdf(p + new Vector3(0, e, 0)) - Sdf(p - new Vector3(0, e, 0)), Sdf(p + new Vector3(0, 0, e)) - Sdf(p - new Vector3(0, 0, e)));
            return g == Vector3.zero ? Vector3.up : g.normalized;
        }

        // ray marching on the signed distance; a ray starting inside does not hit (as in Unity)
        internal bool March(Vector3 o, Vector3 dir, float max, out float t)
        {
            t = 0;
            if (Sdf(o) <= 0) return false;
            for (int i = 0; i < 256 && t <= max && t < 1e6f; i++)
            {
                float d = Sdf(o + dir * t);
                if (d < 1e-4f) return true;
                t += d;
            }
            return false;
        }

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l = Vector3.Dot(ab, ab);
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        // point of segment (a, b) where the convex function f is smallest (golden-section search)
        static Vector3 MinAlong(Vector3 a, Vector3 b, Func<Vector3, float> f)
        {
            if ((b - a).sqrMagnitude < 1e-12f) return a;
            float lo = 0, hi = 1;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) * 0.382f, m2 = lo + (hi - lo) * 0.618f;
                if (f(Vector3.LerpUnclamped(a, b, m1)) <= f(Vector3.LerpUnclamped(a, b, m2))) hi = m2; else lo = m1;
            }
            return Vector3.LerpUnclamped(a, b, (lo + hi) / 2);
        }

        // overlap of two colliders: normal points from b towards a, depth is the penetration
        internal static bool Contact(Collider a, Collider b, out Vector3 normal, out float depth)
        {
            if (a.Round(out Vector3 a0, out Vector3 a1, out float ra))
            {
                Vector3 p = MinAlong(a0, a1, b.Sdf);
                depth = ra - b.Sdf(p);
                normal = b.Normal(p);
                return depth > 0;
            }
            if (b.Round(out _, out _, out _))
            {
                bool hit = Contact(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            return BoxCollider.BoxBox((BoxCollider)a, (BoxCollider)b, out normal, out depth);
        }

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
    }

    public class SphereCollider : Collider
    {
        [NonSerialized] Vector3 c; [NonSerialized] float r;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override void Prepare() { c = transform.TransformPoint(center); r = radius * MaxAbs(transform.lossyScale); }
        internal override bool Round(out Vector3 a, out Vector3 b, out float r) { a = b = c; r = this.r; return true; }
        internal override float Sdf(Vector3 p) => (p - c).magnitude - r;
        public override Bounds bounds { get { Prepare(); return new Bounds(c, Vector3.one * (2 * r)); } }
    }

    public class CapsuleCollider : Collider
    {
        [NonSerialized] Vector3 a, b; [NonSerialized] float r;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1; // 0 = x, 1 = y, 2 = z
        internal override void Prepare()
        {
            Vector3 s = Abs(transform.lossyScale), axis = Vector3.zero;
            axis[direction] = 1f;
            float along = s[direction];
            s[direction] = 0;
            r = radius * MaxAbs(s);
            Vector3 c = transform.TransformPoint(center), d = transform.rotation * axis * Math.Max(0f, height * along / 2 - r);
            a = c - d; b = c + d;
        }
        internal override bool Round(out Vector3 a, out Vector3 b, out float r) { a = this.a; b = this.b; r = this.r; return true; }
        internal override float Sdf(Vector3 p) => (p - ClosestOnSegment(a, b, p)).magnitude - r;
        public override Bounds bounds { get { Prepare(); return new Bounds((a + b) / 2, Abs(b - a) + Vector3.one * (2 * r)); } }
    }

    public class BoxCollider : Collider
    {
        [NonSerialized] Vector3 c, e; [NonSerialized] Quaternion q, qi;
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Prepare()
        {
            c = transform.TransformPoint(center);
            q = transform.rotation; qi = Quaternion.Inverse(q);
            e = Abs(Vector3.Scale(size, transform.lossyScale)) / 2;
        }
        internal override float Sdf(Vector3 p)
        {
            Vector3 d = Abs(qi * (p - c)) - e;
            return Vector3.Max(d, Vector3.zero).magnitude + Math.Min(Math.Max(d.x, Math.Max(d.y, d.z)), 0f);
        }
        public override Bounds bounds { get { Prepare(); return new Bounds(c, 2 * (Abs(q * Vector3.right) * e.x + Abs(q * Vector3.up) * e.y + Abs(q * Vector3.forward) * e.z)); } }

        // separating-axis test of two oriented boxes; normal points from b towards a
        internal static bool BoxBox(BoxCollider a, BoxCollider b, out Vector3 normal, out float depth)
        {
            Vector3 ca = a.c, cb = b.c, ea = a.e, eb = b.e;
            Quaternion qa = a.q, qb = b.q;
            Vector3[] ua = { qa * Vector3.right, qa * Vector3.up, qa * Vector3.forward }, ub = { qb * Vector3.right, qb * Vector3.up, qb * Vector3.forward };
            var axes = new System.Collections.Generic.List<Vector3>(ua);
            axes.AddRange(ub);
            foreach (var x in ua) foreach (var y in ub) { Vector3 c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized); }
            normal = Vector3.up; depth = float.MaxValue;
            Vector3 between = ca - cb;
            foreach (var l in axes)
            {
                float pa = 0, pb = 0;
                for (int i = 0; i < 3; i++) { pa += Math.Abs(Vector3.Dot(l, ua[i])) * ea[i]; pb += Math.Abs(Vector3.Dot(l, ub[i])) * eb[i]; }
                float dist = Vector3.Dot(between, l), overlap = pa + pb - Math.Abs(dist);
                if (overlap <= 0) return false;
                if (overlap < depth) { depth = overlap; normal = dist < 0 ? -l : l; }
            }
            return true;
        }
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }
}
