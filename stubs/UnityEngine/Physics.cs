// Stand-in for the Unity engine (UnityEngine): the little physics the scripts use — box colliders turned about
// the vertical axis, rays with layer masks, trigger enter events, rigidbodies that fly, layers, camera rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Gives box colliders turned only about the vertical axis, rigidbodies that move with no
    /// collision response, and ray casts against boxes alone, where Unity turns boxes about any
    /// axis, has other collider shapes and pushes bodies apart.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.IsPrefab;
        internal Rigidbody Body { get { for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // world centre, half size, and the turn about the vertical axis
        internal (Vector3 c, Vector3 h, float yaw) Box()
        {
            Vector3 s = transform.lossyScale;
            return (transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2,
                transform.eulerAngles.y * Mathf.PI / 180);
        }

        internal float? Hit(Ray ray)
        {
            var (c, h, yaw) = Box();
            Quaternion inv = Quaternion.Euler(0, -yaw * 180 / Mathf.PI, 0);
            Vector3 o = inv * (ray.origin - c), d = inv * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { h.x, h.y, h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f) { if (Math.Abs(oo[i]) > hh[i]) return null; continue; }
                float a = (-hh[i] - oo[i]) / dd[i], b = (hh[i] - oo[i]) / dd[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            // a ray that starts inside a box does not hit it
            return near <= far && near >= 0 ? near : (float?)null;
        }

        internal bool Overlaps(BoxCollider other)
        {
            var (c1, h1, y1) = Box();
            var (c2, h2, y2) = other.Box();
            if (Math.Abs(c1.y - c2.y) >= h1.y + h2.y) return false;
            // separating axes of two rectangles on the ground plane
            var axes = new[] { y1, y1 + Mathf.PI / 2, y2, y2 + Mathf.PI / 2 };
            foreach (float a in axes)
            {
                float ax = Mathf.Cos(a), az = -Mathf.Sin(a);
                float r1 = Extent(h1, y1, ax, az), r2 = Extent(h2, y2, ax, az);
                if (Math.Abs((c1.x - c2.x) * ax + (c1.z - c2.z) * az) >= r1 + r2 - 1e-4f) return false;
            }
            return true;
        }
        static float Extent(Vector3 h, float yaw, float ax, float az)
        {
            float cx = Mathf.Cos(yaw), sz = -Mathf.Sin(yaw);
            return h.x * Math.Abs(cx * ax + sz * az) + h.z * Math.Abs(-sz * ax + cx * az);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };
        public static int NameToLayer(string name)
        {
            // An unknown name is added here and gets the next index, where Unity returns -1; only
            // Default is built in, at layer 0.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (m, n) => m | 1 << NameToLayer(n));
    }

    public static class Physics
    {
        /// <summary>
        /// Every layer is included here, where Unity's default leaves out the Ignore Raycast layer.
        /// </summary>
        public const int DefaultRaycastLayers = ~0;
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        internal static bool dirty = true;
        static List<BoxCollider> boxes;
        static List<Rigidbody> bodies;

        // the boxes and bodies of active objects, found again when objects come, go or change activity
        static IEnumerable<BoxCollider> Boxes()
        {
            if (dirty)
            {
                var active = Engine.ActiveObjects.ToList();
                boxes = active.SelectMany(g => g.components.OfType<BoxCollider>()).ToList();
                bodies = active.SelectMany(g => g.components.OfType<Rigidbody>()).ToList();
                dirty = false;
            }
            return boxes.Where(b => b.Live);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            foreach (var b in Boxes())
            {
                if ((layerMask & 1 << b.gameObject.layer) == 0) continue;
                float? d = b.Hit(ray);
                if (d != null && d <= maxDistance && (hit.collider == null || d < hit.distance))
                    hit = new RaycastHit { collider = b, distance = d.Value, point = ray.GetPoint(d.Value) };
            }
            return hit.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        // one fixed step: rigidbodies fly, then OnTriggerEnter for boxes that have begun to overlap
        internal static void Simulate(float dt)
        {
            Boxes(); // finds the bodies too
            foreach (var r in bodies.Where(r => !r.isKinematic && r.gameObject.activeInHierarchy && !r.destroyed).ToList())
            {
                // Gravity is fixed at Unity's default of 9.81 downward, with no Physics.gravity to
                // change it and no drag.
                if (r.useGravity) r.velocity += new Vector3(0, -9.81f, 0) * dt;
                r.transform.position += r.velocity * dt;
                r.transform.rotation = Quaternion.Euler(r.angularVelocity * (dt * 180 / Mathf.PI)) * r.transform.rotation;
            }
            var live = Boxes().ToList();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            var moving = live.Where(b => b.Body != null).ToHashSet();
            foreach (var a in moving)
                foreach (var b in live)
                {
                    if (a == b || (moving.Contains(b) && b.GetHashCode() < a.GetHashCode()) || !a.Overlaps(b)) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    // Any overlap with a moving box raises OnTriggerEnter without an isTrigger
                    // check, and no OnTriggerStay, OnTriggerExit or OnCollisionEnter follows,
                    // unlike Unity.
                    if (!touching.Contains(pair)) { Enter(a, b); Enter(b, a); }
                }
            touching = now;
        }

        static void Enter(Collider self, Collider other)
        {
            if (!self.Live || !other.Live) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.Body;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
                    if (m.live) m.Call("OnTriggerEnter", other);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        float Aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always casts as an orthographic camera, where a Unity camera is perspective unless set
        /// otherwise.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float vx = (p.x / Screen.width * 2 - 1) * orthographicSize * Aspect, vy = (p.y / Screen.height * 2 - 1) * orthographicSize;
            return new Ray(transform.position + transform.right * vx + transform.up * vy, transform.forward);
        }

        // the way back, for the host's taps
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 d = w - transform.position;
            float vx = Vector3.Dot(d, transform.right) / (orthographicSize * Aspect), vy = Vector3.Dot(d, transform.up) / orthographicSize;
            return new Vector3((vx + 1) / 2 * Screen.width, (vy + 1) / 2 * Screen.height, Vector3.Dot(d, transform.forward));
        }
    }
}
