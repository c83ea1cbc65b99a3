// Stand-in for UnityEngine.Physics (Unity engine): plain rigidbody integration, overlap triggers/collisions and ray queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        static readonly Vector3 defaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity { get; set; } = defaultGravity;
        public static bool queriesHitTriggers { get; set; } = true;

        // touching pairs of the last step: key (lower id, higher id) -> (a, b, trigger)
        static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> pairs = new Dictionary<(int, int), (Collider, Collider, bool)>();

        static Physics()
        {
            StandIn.EngineLoop.Resetting += () => { pairs.Clear(); gravity = defaultGravity; queriesHitTriggers = true; };
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static List<Collider> Colliders(int mask)
        {
            var r = Object.AllLive<Collider>().Where(c => Live(c) && ((1 << c.gameObject.layer) & mask) != 0 && (queriesHitTriggers || !c.isTrigger)).ToList();
            r.ForEach(c => c.Prepare());
            return r;
        }

        public static void Simulate(float step)
        {
            foreach (var body in Object.AllLive<Rigidbody>().ToList())
                if (body != null && body.gameObject.activeInHierarchy) body.Integrate(step);

            var cols = Object.AllLive<Collider>().Where(Live).ToList();
            var boxes = cols.Select(c => c.bounds).ToList(); // bounds also prepares the shape
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<(int, int), (Collider a, Collider b, bool trigger)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == rb) continue; // both static, or parts of one body
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
                    if ((!trigger && !da && !db) || !boxes[i].Intersects(boxes[j])) continue;
                    if (!Collider.Contact(a, b, out Vector3 n, out float depth)) continue;
                    // Solid contacts are resolved only by pushing the bodies apart by the overlap
                    // depth and removing the velocity along the normal, with no friction and no
                    // change in rotation; Unity's solver also applies friction and turns bodies
                    // from off-centre contacts.
                    if (!trigger)
                    {
                        float wa = da ? (db ? 0.5f : 1f) : 0f, wb = db ? 1f - wa : 0f;
                        if (da) { ra.transform.position += n * (depth * wa); float vn = Vector3.Dot(ra.velocity, n); if (vn < 0) ra.velocity -= n * vn; }
                        if (db) { rb.transform.position -= n * (depth * wb); float vn = Vector3.Dot(rb.velocity, n); if (vn > 0) rb.velocity -= n * vn; }
                        a.Prepare(); b.Prepare();
                    }
                    now[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = (a, b, trigger);
                }

            var old = pairs;
            pairs = now;
            foreach (var kv in now)
            {
                var p = kv.Value;
                bool had = old.ContainsKey(kv.Key);
                // Solid contacts get only OnCollisionEnter, on the step they start; Unity also
                // sends OnCollisionStay each step while they touch and OnCollisionExit when they
                // part.
                if (p.trigger) Notify(p.a, p.b, had ? "OnTriggerStay" : "OnTriggerEnter", false);
                else if (!had) Notify(p.a, p.b, "OnCollisionEnter", true);
            }
            foreach (var kv in old)
                if (!now.ContainsKey(kv.Key) && kv.Value.trigger && Live(kv.Value.a) && Live(kv.Value.b))
                    Notify(kv.Value.a, kv.Value.b, "OnTriggerExit", false);
        }

        // sends the message to each side's object and its rigidbody's object (as Unity does)
        static void Notify(Collider a, Collider b, string message, bool collision)
        {
            Send(a, b, message, collision);
            Send(b, a, message, collision);
        }

        static void Send(Collider self, Collider other, string message, bool collision)
        {
            if (self == null || other == null) return;
            object arg = other;
            if (collision)
            {
                Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
                arg = new Collision { collider = other, relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero) };
            }
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go && self != null && other != null)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            foreach (var c in Colliders(layerMask))
                if (c.March(origin, dir, best, out float t))
                {
                    best = t; found = true;
                    Vector3 p = origin + dir * t;
                    hitInfo = new RaycastHit { point = p, normal = c.Normal(p), distance = t, collider = c };
                }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            Colliders(layerMask).Where(c => c.Sdf(position) < radius).ToArray();
    }

    public class Rigidbody : Component
    {
        [field: NonSerialized] public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        [NonSerialized] Vector3 accel, dv; // pending forces, applied on the next fixed step as in Unity

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: accel += force / m; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: dv += force / m; break;
                default: dv += force; break;
            }
        }

        /// <summary>
        /// Integration moves only the position, so freezeRotation changes nothing here; Unity's
        /// rigidbodies also integrate rotation.
        /// </summary>
        internal void Integrate(float dt)
        {
            Vector3 a = accel, d = dv;
            accel = dv = Vector3.zero;
            if (isKinematic) return;
            Vector3 v = velocity + d + (a + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            v *= Mathf.Clamp01(1f - drag * dt);
            velocity = v;
            transform.position += v * dt;
        }
    }
}
