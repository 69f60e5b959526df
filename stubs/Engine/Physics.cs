// Stand-in for the Unity engine (UnityEngine): plain box physics. Rigidbodies move by their
// velocity and are pushed out of solid boxes axis by axis; trigger overlaps send
// OnTriggerEnter, OnTriggerStay and OnTriggerExit to both sides; rays hit solid boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>
        /// Only this velocity moves a body here, and no gravity, mass or drag acts on it, unlike
        /// Unity, whose bodies fall under gravity by default.
        /// </summary>
        public Vector3 velocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        // The box: centred on the position, as large as the lossy scale.
        internal Vector3 Min => transform.position - Renderer.Abs(transform.lossyScale) / 2;
        internal Vector3 Max => transform.position + Renderer.Abs(transform.lossyScale) / 2;
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
        internal bool Live => !destroyed && gameObject.InScene;
    }

    /// <summary>
    /// Unlike Unity's BoxCollider, this one has no size or center of its own. Its box is the
    /// transform's lossy scale around its position, aligned to the world axes whatever the
    /// rotation.
    /// </summary>
    public class BoxCollider : Collider { }

    public static class Physics
    {
        const float skin = 1e-4f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
            for (int i = 0; i < 3; i++)
                if (amax[i] - skin <= bmin[i] || bmax[i] - skin <= amin[i]) return false;
            return true;
        }

        internal static void Step(float dt)
        {
            var colliders = World.SceneObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.Live).ToList();
            var solids = colliders.Where(c => !c.isTrigger).ToList();
            foreach (var body in World.SceneObjects().Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null).ToList())
            {
                var own = body.GetComponent<Collider>();
                for (int axis = 0; axis < 3; axis++)
                {
                    float move = body.velocity[axis] * dt;
                    if (move == 0) continue;
                    Vector3 p = body.transform.position;
                    p[axis] += move;
                    body.transform.position = p;
                    if (own == null || own.isTrigger || !own.Live) continue;
                    foreach (var other in solids)
                    {
                        if (other == own || other.attachedRigidbody == body || !Overlap(own, other)) continue;
                        p = body.transform.position;
                        float half = Math.Abs(own.transform.lossyScale[axis]) / 2;
                        p[axis] = move > 0 ? other.Min[axis] - half : other.Max[axis] + half;
                        body.transform.position = p;
                        Vector3 v = body.velocity;
                        v[axis] = 0;
                        body.velocity = v;
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in now)
                Both(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed) Both(pair, "OnTriggerExit");
            touching = now;
        }

        static void Both((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            if (self.destroyed || other.destroyed) return;
            foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                World.Send(mb, message, other);
        }

        internal static void Reset() => touching.Clear();

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => Raycast(new Ray(origin, direction), out _, distance);
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (var c in World.SceneObjects().SelectMany(g => g.components).OfType<Collider>())
            {
                // Triggers are never hit here, while Unity's raycasts by default report triggers
                // too.
                if (!c.Live || c.isTrigger || c.gameObject.layer == 2) continue;
                Vector3 min = c.Min, max = c.Max;
                bool inside = true;
                for (int i = 0; i < 3; i++) inside &= ray.origin[i] > min[i] && ray.origin[i] < max[i];
                if (inside) continue;
                float near = 0, far = distance;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-8f) { miss = o < min[i] || o > max[i]; continue; }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                if (!miss && near <= distance && near < hit.distance)
                    hit = new RaycastHit { collider = c, distance = near };
            }
            return hit.collider != null;
        }
    }
}
