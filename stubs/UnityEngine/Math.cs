// Stand-in for the Unity engine: Mathf, Color, Gradient, Bounds, Rect and Random, as Unity documents them.
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Epsilon = float.Epsilon;

        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Max(params float[] values)
        {
            if (values.Length == 0) return 0;
            float m = values[0];
            for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
            return m;
        }
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0 ? 0 : v > 1 ? 1 : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
        public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - Math.Abs(t - length); }

        // 2D gradient (Perlin) noise: 0 on the lattice's grid points maps to 0.5; the result stays within 0..1.
        public static float PerlinNoise(float x, float y)
        {
            int ix = (int)Math.Floor(x), iy = (int)Math.Floor(y);
            float fx = x - ix, fy = y - iy, u = Fade(fx), v = Fade(fy);
            // The gradient directions come from this stub's own integer hash, so a given point
            // gives other noise values than Unity's PerlinNoise, although both are 0.5 on the grid
            // points.
            float a = LerpUnclamped(Grad(ix, iy, fx, fy), Grad(ix + 1, iy, fx - 1, fy), u);
            float b = LerpUnclamped(Grad(ix, iy + 1, fx, fy - 1), Grad(ix + 1, iy + 1, fx - 1, fy - 1), u);
            // The result is clamped to 0..1 here, whereas Unity documents that its PerlinNoise can
            // return values slightly below 0 or above 1.
            return Clamp01(0.5f + 0.7071f * LerpUnclamped(a, b, v));
        }
        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float Grad(int ix, int iy, float dx, float dy)
        {
            uint h = unchecked((uint)ix * 0x8DA6B343u ^ (uint)iy * 0xD8163841u);
            h = unchecked((h ^ (h >> 15)) * 0x2C1B3C6Du); h ^= h >> 12;
            double ang = (h & 7) * (Math.PI / 4);
            return (float)(Math.Cos(ang) * dx + Math.Sin(ang) * dy);
        }
    }

    public struct Color : IEquatable<Color>
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
        public static Color cyan => new Color(0, 1, 1);
        public static Color magenta => new Color(1, 0, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        /// <summary>
        /// Comparison is exact per channel, as in Unity's Equals; this stub defines no == operator,
        /// while Unity's == treats colours that are nearly equal as equal.
        /// </summary>
        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // Blend mode: colour and alpha are each interpolated linearly between their keys.
    public class Gradient
    {
        GradientColorKey[] ck = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        GradientAlphaKey[] ak = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            ck = (GradientColorKey[])colorKeys.Clone(); Array.Sort(ck, (p, q) => p.time.CompareTo(q.time));
            ak = (GradientAlphaKey[])alphaKeys.Clone(); Array.Sort(ak, (p, q) => p.time.CompareTo(q.time));
        }

        public Color Evaluate(float time)
        {
            Color c = ck.Length == 0 ? Color.white : ck[ck.Length - 1].color;
            for (int i = 0; i < ck.Length; i++)
                if (time <= ck[i].time)
                {
                    c = i == 0 ? ck[0].color : Color.Lerp(ck[i - 1].color, ck[i].color, Mathf.InverseLerp(ck[i - 1].time, ck[i].time, time));
                    break;
                }
            float a = ak.Length == 0 ? 1 : ak[ak.Length - 1].alpha;
            for (int i = 0; i < ak.Length; i++)
                if (time <= ak[i].time)
                {
                    a = i == 0 ? ak[0].alpha : Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, Mathf.InverseLerp(ak[i - 1].time, ak[i].time, time));
                    break;
                }
            c.a = a;
            return c;
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public void Expand(float amount) { amount *= 0.5f; extents += new Vector3(amount, amount, amount); }
        public override string ToString() => string.Format("Center: {0}, Extents: {1}", center, extents);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    // One generator, seeded from the clock as each launch of Unity's is (Host.Reset seeds it anew); InitState
    // sets a seed, so that runs repeat.
    public static class Random
    {
        static System.Random rng;
        static Random() { Host.OnReset(Reset); Reset(); }
        static void Reset() { InitState(Environment.TickCount); }
        /// <summary>
        /// This stub uses System.Random, whereas Unity's generator is xorshift128, so the same seed
        /// gives a repeatable sequence that differs from the one Unity would produce.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        // [0..1], both ends included.
        public static float value => rng.Next(0, 0x1000001) / (float)0x1000000;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return minInclusive + rng.Next(maxExclusive - minInclusive);
            if (minInclusive > maxExclusive) return minInclusive - rng.Next(minInclusive - maxExclusive);
            return minInclusive;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1) return p;
                }
            }
        }
    }
}
