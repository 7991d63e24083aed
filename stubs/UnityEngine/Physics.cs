// Stand-in for Unity's cameras, colliders and ray casts (not Unity's code): a ray hits the nearest enabled
// box collider of an active object in the mask, tested against its world box; mouse clicks over a collider
// send OnMouseDown/Drag/Up; trigger colliders that start to overlap send OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float fieldOfView = 60f;
        public bool orthographic;
        internal float orthographicSize = 5f;
        internal float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public float depth;

        internal float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
        public static Camera[] allCameras
        {
            get { return Engine.AllComponents().OfType<Camera>().Where(c => c.isActiveAndEnabled).OrderBy(c => c.depth).ToArray(); }
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
            float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(nx * th * aspect, ny * th, 1f);
            return new Ray(t.position + t.rotation * (local * nearClipPlane), t.rotation * local);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Transform t = transform;
            Vector3 l = Quaternion.Inverse(t.rotation) * (w - t.position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else
            {
                float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                nx = l.x / (z * th * aspect); ny = l.y / (z * th);
            }
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, l.z);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        internal float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        internal bool enabledFlag = true;
        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        public bool isTrigger;
        internal Bounds bounds { get { return WorldBounds(); } }
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
        internal virtual bool RaycastLocal(Ray r, out float dist) { dist = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        internal override Bounds WorldBounds()
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return b;
        }
        internal override bool RaycastLocal(Ray r, out float dist)
        {
            // the box in its own space: the ray is carried there, tested against the box, and the hit carried back
            Vector3 o = transform.InverseTransformPoint(r.origin);
            Vector3 d = transform.InverseTransformPoint(r.origin + r.direction) - o;
            var box = new Bounds(center, size);
            dist = 0;
            if (d.sqrMagnitude < 1e-20f || !box.IntersectRay(new Ray(o, d), out float ld) || ld < 0f) return false;
            Vector3 hitLocal = o + d.normalized * ld;
            dist = Vector3.Distance(r.origin, transform.TransformPoint(hitLocal));
            return true;
        }
    }

    /// <summary>
    /// This Rigidbody has no members, so nothing moves under gravity or forces as it would with
    /// Unity's Rigidbody; in this file it is looked up only so that a trigger pair can fire.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            var all = RaycastAll(ray, maxDistance, layerMask);
            if (all.Length == 0) return false;
            hit = all[0];
            return true;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Raycast(new Ray(origin, direction), out hit, maxDistance); }

        internal static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.AllComponents().OfType<Collider>())
            {
                if (!c.enabledFlag || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.RaycastLocal(ray, out float d) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // ---- engine-driven events ----
        static GameObject mouseTarget;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void ResetTriggers() { touching.Clear(); mouseTarget = null; }

        /// <summary>
        /// This stub sends OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton, but never
        /// OnMouseEnter, OnMouseOver or OnMouseExit, which Unity sends as the pointer moves over
        /// colliders.
        /// </summary>
        internal static void MouseEvents()
        {
            Camera cam = Camera.main;
            if (Input.GetMouseButtonDown(0) && cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.PositiveInfinity, cam.cullingMask & DefaultRaycastLayers))
            {
                mouseTarget = hit.collider.gameObject;
                mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (Input.GetMouseButton(0) && mouseTarget && !Input.GetMouseButtonDown(0))
                mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (Input.GetMouseButtonUp(0) && mouseTarget)
            {
                GameObject t = mouseTarget;
                mouseTarget = null;
                t.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit up) && up.collider.gameObject == t)
                    t.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Only OnTriggerEnter is sent here, and overlap is judged by world-aligned bounding boxes;
        /// Unity also sends OnTriggerStay and OnTriggerExit and tests the colliders' actual shapes.
        /// </summary>
        internal static void TriggerEvents()
        {
            var cols = Engine.AllComponents().OfType<Collider>().Where(c => c.enabledFlag && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (a.GetComponentInParent<Rigidbody>() == null && b.GetComponentInParent<Rigidbody>() == null) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
