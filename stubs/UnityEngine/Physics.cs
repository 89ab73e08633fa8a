// Plain stand-in of the Unity engine: physics, plain. Written for this project's scripts, not the
// engine's code: colliders as simple world-space shapes, raycasts against them with layer masks,
// trigger messages from overlaps each physics step, and rigidbodies that keep velocity and forces.
// Nothing collides or bounces; joints only keep what they are connected to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>A collider's shape in world space: a segment swept by a radius (sphere, capsule) or an
    /// oriented box (centre, rotation, half extents).</summary>
    internal sealed class Shape
    {
        public bool isBox;
        public Vector3 a, b; public float radius;
        public Vector3 center, half; public Quaternion rotation;

        public static Shape Segment(Vector3 a, Vector3 b, float radius) { return new Shape { a = a, b = b, radius = radius }; }
        public static Shape Box(Vector3 center, Quaternion rotation, Vector3 half) { return new Shape { isBox = true, center = center, rotation = rotation, half = half }; }

        public Bounds bounds
        {
            get
            {
                if (!isBox) { Bounds s = new Bounds(); s.SetMinMax(Vector3.Min(a, b) - Vector3.one * radius, Vector3.Max(a, b) + Vector3.one * radius); return s; }
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++) { Vector3 axis = Axis(i) * half[i]; e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z)); }
                return new Bounds(center, e * 2f);
            }
        }

        Vector3 Axis(int i) { Vector3 v = Vector3.zero; v[i] = 1f; return rotation * v; }

        /// <summary>Distance from a point to the shape's surface, 0 inside.</summary>
        public float Distance(Vector3 p)
        {
            if (!isBox) return Math.Max(0f, (p - ClosestOnSegment(a, b, p)).magnitude - radius);
            Vector3 local = Quaternion.Inverse(rotation) * (p - center), outside = Vector3.zero;
            for (int i = 0; i < 3; i++) outside[i] = Math.Max(Math.Abs(local[i]) - half[i], 0f);
            return outside.magnitude;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        /// <summary>Sphere and capsule pairs are exact (least distance between the segments); a segment
        /// against a box is exact too (least point-to-box distance along the segment); two boxes
        /// use the separating axis test.</summary>
        public bool Overlaps(Shape o)
        {
            if (isBox && o.isBox) return BoxesOverlap(this, o);
            if (isBox) return o.Overlaps(this);
            float reach = radius + (o.isBox ? 0f : o.radius);
            return LeastAlong(a, b, p => o.isBox ? o.Distance(p) : (p - ClosestOnSegment(o.a, o.b, p)).magnitude) <= reach + 1e-5f;
        }

        /// <summary>The least value of f on the segment a-b; f is convex there (a distance to a
        /// convex shape), so a ternary search finds it.</summary>
        static float LeastAlong(Vector3 a, Vector3 b, Func<Vector3, float> f)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 50 && (b - a).sqrMagnitude > 1e-12f; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(Vector3.LerpUnclamped(a, b, m1)) <= f(Vector3.LerpUnclamped(a, b, m2))) hi = m2; else lo = m1;
            }
            return f(Vector3.LerpUnclamped(a, b, (lo + hi) / 2f));
        }

        static bool BoxesOverlap(Shape p, Shape q)
        {
            List<Vector3> axes = new List<Vector3>();
            for (int i = 0; i < 3; i++) { axes.Add(p.Axis(i)); axes.Add(q.Axis(i)); }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 c = Vector3.Cross(p.Axis(i), q.Axis(j));
                    if (c.sqrMagnitude > 1e-10f) axes.Add(c.normalized);
                }
            Vector3 d = q.center - p.center;
            foreach (Vector3 axis in axes)
                if (Math.Abs(Vector3.Dot(d, axis)) > p.Extent(axis) + q.Extent(axis) + 1e-5f) return false;
            return true;
        }

        float Extent(Vector3 axis)
        {
            float e = 0f;
            for (int i = 0; i < 3; i++) e += Math.Abs(Vector3.Dot(Axis(i), axis)) * half[i];
            return e;
        }

        /// <summary>Where the ray (unit direction) enters the shape. A ray that starts inside does not
        /// hit it, as in the engine.</summary>
        public bool Raycast(Vector3 o, Vector3 d, out float t)
        {
            t = 0f;
            if (Distance(o) <= 0f) return false;
            if (isBox)
            {
                Quaternion inv = Quaternion.Inverse(rotation);
                Bounds local = new Bounds(Vector3.zero, half * 2f);
                return local.IntersectRay(new Ray(inv * (o - center), inv * d), out t) && t >= 0f;
            }
            // the cylinder around a-b (where the entry projects inside the segment), then the end spheres
            t = float.PositiveInfinity;
            Vector3 ab = b - a, ao = o - a;
            float len2 = ab.sqrMagnitude, ts;
            if (len2 > 1e-12f)
            {
                Vector3 dp = d - ab * (Vector3.Dot(d, ab) / len2), op = ao - ab * (Vector3.Dot(ao, ab) / len2);
                float A = dp.sqrMagnitude, B = Vector3.Dot(dp, op), C = op.sqrMagnitude - radius * radius, disc = B * B - A * C;
                if (A > 1e-12f && disc >= 0f)
                {
                    float t0 = (-B - Mathf.Sqrt(disc)) / A, s = Vector3.Dot(ao + d * t0, ab) / len2;
                    if (t0 >= 0f && s >= 0f && s <= 1f) t = t0;
                }
            }
            if (RaySphere(o, d, a, radius, out ts)) t = Math.Min(t, ts);
            if (RaySphere(o, d, b, radius, out ts)) t = Math.Min(t, ts);
            return t < float.PositiveInfinity;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), disc = b * b - (oc.sqrMagnitude - r * r);
            t = disc < 0f ? -1f : -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }
    }

    /// <summary>A collider with no shape of its own (as RequireComponent(typeof(Collider)) adds):
    /// it is never hit and overlaps nothing. The shaped kinds derive from it.</summary>
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [field: SerializeField] public bool isTrigger { get; set; }

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; if (!value) Physics.Forget(this); }
        }

        /// <summary>The rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the shape.</summary>
        public Bounds bounds { get { Shape s = WorldShape(); return s == null ? new Bounds(transform.position, Vector3.zero) : s.bounds; } }

        internal bool Live { get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; } }
        internal virtual Shape WorldShape() { return null; }

        internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
        internal Shape WorldBox(Vector3 center, Vector3 size)
        {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return Shape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    /// <summary>The radius is scaled by the largest axis of the object's scale.</summary>
    public class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 c = transform.TransformPoint(center);
            return Shape.Segment(c, c, radius * MaxAbs(transform.lossyScale));
        }
    }

    /// <summary>An oriented box: the object's rotation, the size scaled by its scale.</summary>
    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape() { return WorldBox(center, size); }
    }

    /// <summary>direction is the local axis (0 x, 1 y, 2 z); the height is scaled along it, the
    /// radius by the larger of the two other scale axes.</summary>
    public class CapsuleCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public float radius { get; set; } = 0.5f;
        [field: SerializeField] public float height { get; set; } = 2f;
        [field: SerializeField] public int direction { get; set; } = 1;

        internal override Shape WorldShape()
        {
            Vector3 scale = transform.lossyScale, axis = Vector3.zero;
            int d = Mathf.Clamp(direction, 0, 2);
            axis[d] = 1f;
            float r = radius * Math.Max(Math.Abs(scale[(d + 1) % 3]), Math.Abs(scale[(d + 2) % 3]));
            float halfLine = Math.Max(0f, height * Math.Abs(scale[d]) * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), dir = transform.rotation * axis;
            return Shape.Segment(c - dir * halfLine, c + dir * halfLine, r);
        }
    }

    /// <summary>No meshes here: a mesh collider is treated as its box, which the host sets with the
    /// stand-in-only center and size (local space, like a BoxCollider).</summary>
    public class MeshCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }
        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        internal override Shape WorldShape() { return WorldBox(center, size); }
    }

    /// <summary>Keeps velocity and forces plainly: each physics step, unless kinematic, the forces
    /// added since the last step and gravity (when useGravity) change the velocity, drag slows it,
    /// and the velocity moves the object. Nothing collides.</summary>
    public class Rigidbody : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public bool useGravity { get; set; } = true;
        [field: SerializeField] public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        Vector3 acceleration, velocityChange;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = Math.Max(mass, 1e-7f);
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / m; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocityChange += force / m; break;
                case ForceMode.VelocityChange: velocityChange += force; break;
            }
        }

        internal void Step(float dt)
        {
            Vector3 a = acceleration, dv = velocityChange;
            acceleration = velocityChange = Vector3.zero;
            if (isKinematic) return;
            if (useGravity) a += Physics.gravity;
            velocity = (velocity + a * dt + dv) * Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
        }
    }

    /// <summary>Keeps the body it is connected to; no constraint is simulated.</summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int value) { return new LayerMask { m_Mask = value }; }

        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly string[] names = new string[32];
        static LayerMask() { ResetNames(); }

        /// <summary>The layer's number, -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        /// <summary>Stand-in-only: names a layer (8 to 31 are the project's own), as the project's tag
        /// and layer settings do.</summary>
        public static void SetLayerName(int layer, string layerName) { names[layer] = layerName; }

        internal static void ResetNames()
        {
            Array.Clear(names, 0, names.Length);
            Array.Copy(builtIn, names, builtIn.Length);
        }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

        /// <summary>The first hit along the ray, if any.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Every collider the ray enters within maxDistance, in scene order (not sorted by
        /// distance). Enabled colliders on active objects in the mask, triggers included (as in Unity 4).</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Shape s = c.WorldShape();
                float t;
                if (s != null && s.Raycast(ray.origin, ray.direction, out t) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t });
            }
            return hits.ToArray();
        }

        static List<Collider> Colliders()
        {
            List<Collider> found = new List<Collider>();
            foreach (GameObject g in Engine.Objects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components)
                        if (c is Collider && ((Collider)c).Live) found.Add((Collider)c);
            return found;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (GameObject g in Engine.Objects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is Rigidbody && !c.destroyed) ((Rigidbody)c).Step(dt);
            Triggers();
        }

        /// <summary>Pairs of live colliders, one a trigger, whose shapes overlap (not two on the same
        /// object or the same rigidbody; no rigidbody is needed). New pairs get OnTriggerEnter, kept
        /// pairs OnTriggerStay, pairs that moved apart OnTriggerExit. A pair whose collider was
        /// disabled, deactivated or destroyed is dropped silently, as Unity 4 does.</summary>
        static void Triggers()
        {
            List<Collider> all = Colliders();
            List<Shape> shapes = all.Select(c => c.WorldShape()).ToList();
            List<Bounds> boxes = shapes.Select(s => s == null ? new Bounds() : s.bounds).ToList();
            List<Rigidbody> bodies = all.Select(c => c.attachedRigidbody).ToList();
            List<(Collider, Collider)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger || shapes[i] == null || shapes[j] == null || a.gameObject == b.gameObject) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j] || !boxes[i].Intersects(boxes[j])) continue;
                    if (shapes[i].Overlaps(shapes[j])) now.Add((a, b));
                }

            List<(Collider, Collider)> before = touching.ToList();
            touching.Clear();
            touching.AddRange(now);
            foreach (var p in before)
                if (!now.Any(q => Same(p, q)) && p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
            foreach (var p in now)
                if (p.Item1.Live && p.Item2.Live) Send(p, before.Any(q => Same(p, q)) ? "OnTriggerStay" : "OnTriggerEnter");
        }

        static bool Same((Collider, Collider) p, (Collider, Collider) q)
        {
            return ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)
                || ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1);
        }

        /// <summary>To the behaviours on each collider's object, and on its rigidbody's object when
        /// that is another one, with the other collider.</summary>
        static void Send((Collider, Collider) p, string message)
        {
            Deliver(p.Item1, p.Item2, message);
            Deliver(p.Item2, p.Item1, message);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            Rigidbody body = self.attachedRigidbody;
            GameObject[] targets = body != null && body.gameObject != self.gameObject ? new[] { self.gameObject, body.gameObject } : new[] { self.gameObject };
            foreach (GameObject g in targets)
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour && !c.destroyed) Engine.Send((MonoBehaviour)c, message, other);
        }

        internal static void Forget(Collider c) { touching.RemoveAll(p => ReferenceEquals(p.Item1, c) || ReferenceEquals(p.Item2, c)); }

        internal static void Reset()
        {
            touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
            LayerMask.ResetNames();
        }

        internal static void ActivationChanged(GameObject g) { touching.RemoveAll(p => !p.Item1.Live || !p.Item2.Live); }

        internal static void Removed(Component c) { if (c is Collider) Forget((Collider)c); }
    }
}
