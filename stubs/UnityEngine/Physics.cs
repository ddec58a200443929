// Stand-in for the Unity engine: sphere and box colliders, overlap and ray queries, the camera's ray.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// The shape always sits at the transform's position. The center offset that Unity
        /// colliders have does not exist here.
        /// </summary>
        internal Vector3 WorldCenter => transform.position;
        internal float MaxScale { get { var s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal virtual bool TouchesSphere(Vector3 c, float r) => false;
        internal virtual bool TouchesBox(Vector3 c, Vector3 half, Quaternion q) => false;
        internal virtual bool Hit(Vector3 o, Vector3 d, out float t) { t = 0; return false; }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        float R => m_Radius * MaxScale;

        internal override bool TouchesSphere(Vector3 c, float r) => Vector3.Distance(c, WorldCenter) <= r + R;
        internal override bool TouchesBox(Vector3 c, Vector3 half, Quaternion q) => Physics.BoxDistance(WorldCenter, c, half, q) <= R;
        internal override bool Hit(Vector3 o, Vector3 d, out float t)
        {
            var m = Vector3.Sub(o, WorldCenter);
            float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - R * R, disc = b * b - c;
            t = -b - (float)Math.Sqrt(Math.Max(disc, 0));
            if (t < 0) t = 0;
            // A ray that starts inside the sphere hits it at distance 0 here, while Unity's
            // raycasts ignore colliders that contain the ray's origin.
            return disc >= 0 && (c <= 0 || b < 0);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = new Vector3(1, 1, 1);
        public Vector3 size { get => m_Size; set => m_Size = value; }
        Vector3 Half { get { var s = Vector3.Scale(m_Size, transform.lossyScale) * 0.5f; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); } }

        internal override bool TouchesSphere(Vector3 c, float r) => Physics.BoxDistance(c, WorldCenter, Half, transform.rotation) <= r;
        internal override bool TouchesBox(Vector3 c, Vector3 half, Quaternion q) => Physics.BoxBox(WorldCenter, Half, transform.rotation, c, half, q);
        internal override bool Hit(Vector3 o, Vector3 d, out float t)
        {
            var inv = Quaternion.Inv(transform.rotation);
            Vector3 lo = Quaternion.Rot(inv, Vector3.Sub(o, WorldCenter)), ld = Quaternion.Rot(inv, d), h = Half;
            float near = 0, far = float.MaxValue;
            float[] po = { lo.x, lo.y, lo.z }, pd = { ld.x, ld.y, ld.z }, ph = { h.x, h.y, h.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(pd[i]) < 1e-8f) { if (Math.Abs(po[i]) > ph[i]) return false; continue; }
                float a = (-ph[i] - po[i]) / pd[i], b = (ph[i] - po[i]) / pd[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
                if (near > far) return false;
            }
            // An origin inside the box leaves near at 0 and counts as a hit, unlike Unity, which
            // ignores colliders containing the origin.
            t = near;
            return true;
        }
    }

    /// <summary>
    /// No physics is simulated in this stub: a Rigidbody has no members, and nothing moves objects
    /// by gravity or collision.
    /// </summary>
    public class Rigidbody : Component { }

    public struct Ray
    {
        /// <summary>
        /// The fields and the constructor are internal here, while Unity's Ray has a public
        /// constructor and public origin and direction.
        /// </summary>
        internal Vector3 origin, direction;
        internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = Vector3.Norm(direction); }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// These fields are internal, so game code can read only transform, while Unity also
        /// exposes collider, point and distance.
        /// </summary>
        internal Collider collider;
        internal Vector3 point;
        internal float distance;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders()
        {
            foreach (var g in EngineLoop.objects.ToArray())
                if (g.ActiveInHierarchy)
                    foreach (var c in g.comps) if (c is Collider col && col.enabled) yield return col;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var r = new List<Collider>();
            foreach (var c in Colliders()) if (c.TouchesSphere(position, radius)) r.Add(c);
            return r.ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            var r = new List<Collider>();
            foreach (var c in Colliders()) if (c.TouchesBox(center, halfExtents, orientation)) r.Add(c);
            return r.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var c in Colliders())
                if (c.Hit(ray.origin, ray.direction, out var t) && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
                }
            return hitInfo.collider != null;
        }

        // Distance from point p to an oriented box.
        internal static float BoxDistance(Vector3 p, Vector3 c, Vector3 half, Quaternion q)
        {
            var l = Quaternion.Rot(Quaternion.Inv(q), Vector3.Sub(p, c));
            var d = new Vector3(Math.Max(Math.Abs(l.x) - half.x, 0), Math.Max(Math.Abs(l.y) - half.y, 0), Math.Max(Math.Abs(l.z) - half.z, 0));
            return Vector3.Len(d);
        }

        // Separating-axis test of two oriented boxes.
        internal static bool BoxBox(Vector3 ca, Vector3 ha, Quaternion qa, Vector3 cb, Vector3 hb, Quaternion qb)
        {
            Vector3[] A = Axes(qa), B = Axes(qb);
            var axes = new List<Vector3>(A);
            axes.AddRange(B);
            foreach (var a in A) foreach (var b in B) axes.Add(Vector3.Cross(a, b));
            var d = Vector3.Sub(cb, ca);
            foreach (var ax in axes)
            {
                if (Vector3.Dot(ax, ax) < 1e-8f) continue;
                float ra = Proj(A, ha, ax), rb = Proj(B, hb, ax);
                if (Math.Abs(Vector3.Dot(d, ax)) > ra + rb) return false;
            }
            return true;
        }
        static Vector3[] Axes(Quaternion q) => new[] { Quaternion.Rot(q, new Vector3(1, 0, 0)), Quaternion.Rot(q, new Vector3(0, 1, 0)), Quaternion.Rot(q, new Vector3(0, 0, 1)) };
        static float Proj(Vector3[] ax, Vector3 h, Vector3 v) => h.x * Math.Abs(Vector3.Dot(ax[0], v)) + h.y * Math.Abs(Vector3.Dot(ax[1], v)) + h.z * Math.Abs(Vector3.Dot(ax[2], v));
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var g in EngineLoop.objects)
                    if (g.tag == "MainCamera" && g.ActiveInHierarchy)
                        foreach (var c in g.comps) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        // A pinhole camera with a 60 degree vertical field of view over the Screen size.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float t = (float)Math.Tan(Math.PI / 6);
            var d = new Vector3((2 * pos.x / Screen.width - 1) * t * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * t, 1);
            // The ray starts at the camera's position, while Unity's ScreenPointToRay starts on
            // the camera's near clip plane.
            return new Ray(transform.position, Quaternion.Rot(transform.rotation, d));
        }
    }
}
