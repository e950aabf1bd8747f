// Stand-in for the Unity engine: box colliders, layer masks and Physics.SphereCast, computed exactly against the boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> all = new List<Collider>();
        static Collider() { Host.OnReset(() => all.Clear()); }
        public Collider() { all.Add(this); }

        // A public field so that Instantiate copies it with the rest of the component.
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The box in world space: its centre, rotation and half-size (lossy scale applied).
        internal void World(out Vector3 c, out Quaternion rot, out Vector3 half)
        {
            Transform t = transform;
            c = t.TransformPoint(center);
            rot = t.rotation;
            Vector3 s = Vector3.Scale(size, t.lossyScale) * 0.5f;
            half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => Host.LayerOf(layerName);
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        // Sweeps a sphere along the ray and reports the nearest enabled box collider of an active object it meets.
        // As in Unity, a collider the sphere already overlaps at the origin is not reported.
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0) return false;
            bool found = false;
            foreach (Collider col in Collider.all)
            {
                var box = col as BoxCollider;
                if (box == null || !box.enabled || !box.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                box.World(out Vector3 c, out Quaternion rot, out Vector3 h);
                Quaternion inv = Quaternion.Inverse(rot);
                if (Sweep(inv * (origin - c), inv * dir, radius, h, found ? hitInfo.distance : maxDistance, out float t))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = box, distance = t };
                }
            }
            return found;
        }

        // Sphere of radius r moving from o along unit d, against the box [-h, h]: the first t in [0, max]
        // where the distance from the centre to the box falls to r. The distance is convex along the ray,
        // so its minimum is found by golden-section search and the touch time by bisection before it.
        static bool Sweep(Vector3 o, Vector3 d, float r, Vector3 h, float max, out float t)
        {
            t = 0;
            if (Gap(o, h, r) <= 0) return false;
            float t0 = 0, t1 = max;
            for (int i = 0; i < 3; i++)
            {
                float e = h[i] + r;
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > e) return false; continue; }
                float a = (-e - o[i]) / d[i], b = (e - o[i]) / d[i];
                if (a > b) { float s = a; a = b; b = s; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            }
            if (t0 > t1) return false;
            float lo = t0, hi = t1;
            if (Gap(o + d * lo, h, r) > 0)
            {
                const float g = 0.618034f;
                float x1 = hi - g * (hi - lo), x2 = lo + g * (hi - lo);
                float f1 = Gap(o + d * x1, h, r), f2 = Gap(o + d * x2, h, r);
                for (int i = 0; i < 60 && hi - lo > 1e-6f; i++)
                {
                    if (f1 < f2) { hi = x2; x2 = x1; f2 = f1; x1 = hi - g * (hi - lo); f1 = Gap(o + d * x1, h, r); }
                    else { lo = x1; x1 = x2; f1 = f2; x2 = lo + g * (hi - lo); f2 = Gap(o + d * x2, h, r); }
                }
                float tm = f1 < f2 ? x1 : x2;
                if (Math.Min(f1, f2) > 0) return false;
                lo = t0; hi = tm;
                for (int i = 0; i < 40 && hi - lo > 1e-6f; i++)
                {
                    float m = (lo + hi) / 2;
                    if (Gap(o + d * m, h, r) > 0) lo = m; else hi = m;
                }
                t = hi;
            }
            else t = lo;
            return true;
        }

        // Distance from p to the box [-h, h] minus r.
        static float Gap(Vector3 p, Vector3 h, float r)
        {
            var q = new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
            return (p - q).magnitude - r;
        }
    }
}
