// Stand-in for the Unity engine: vectors, quaternions, colours, Mathf, Random.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) { var d = Sub(a, b); return Dot(d, d) < 1e-10f; }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        internal static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        internal static float Len(Vector3 a) => (float)Math.Sqrt(Dot(a, a));
        internal static Vector3 Norm(Vector3 a) { var l = Len(a); return l > 1e-5f ? a * (1 / l) : new Vector3(); }

        public static float Distance(Vector3 a, Vector3 b) => Len(Sub(a, b));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = Sub(target, current);
            var l = Len(d);
            return l <= maxDistanceDelta || l == 0 ? target : current + d * (maxDistanceDelta / l);
        }

        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float lc = Len(current), lt = Len(target);
            float mag = lc + Math.Clamp(lt - lc, -maxMagnitudeDelta, maxMagnitudeDelta);
            if (lc < 1e-5f || lt < 1e-5f) return MoveTowards(current, target, maxMagnitudeDelta);
            Vector3 a = current * (1 / lc), b = target * (1 / lt);
            float angle = (float)Math.Acos(Math.Clamp(Dot(a, b), -1f, 1f));
            if (angle <= maxRadiansDelta) return b * mag;
            var axis = Cross(a, b);
            if (Len(axis) < 1e-6f) axis = Cross(a, Math.Abs(a.y) < 0.9f ? new Vector3(0, 1, 0) : new Vector3(1, 0, 0));
            return Quaternion.Rot(Quaternion.AngleAxisRad(maxRadiansDelta, Norm(axis)), a) * mag;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Quaternion
    {
        /// <summary>
        /// The components are internal in this stub, while Unity exposes x, y, z and w as public
        /// fields.
        /// </summary>
        internal float x, y, z, w;

        internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Yaw about world up, then pitch: Unity's result for the default up vector.
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = Vector3.Norm(forward);
            if (Vector3.Dot(f, f) == 0) return identity;
            var yaw = AngleAxisRad((float)Math.Atan2(f.x, f.z), new Vector3(0, 1, 0));
            return Mul(yaw, AngleAxisRad(-(float)Math.Asin(Math.Clamp(f.y, -1f, 1f)), new Vector3(1, 0, 0)));
        }

        internal static Quaternion AngleAxisRad(float rad, Vector3 axis)
        {
            float s = (float)Math.Sin(rad / 2);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(rad / 2));
        }
        internal static Quaternion Inv(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        /// <summary>
        /// Composition is internal in this stub, so game code has no Quaternion * Quaternion or
        /// Quaternion * Vector3 operator, both of which Unity provides.
        /// </summary>
        internal static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        internal static Vector3 Rot(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Abs(float f) => Math.Abs(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed of 0 gives the same sequence on every run, unlike Unity, which seeds its
        /// generator differently at startup.
        /// </summary>
        internal static System.Random rng = new System.Random(0);
        /// <summary>
        /// NextDouble stays below 1, so apart from float rounding the maximum is never returned,
        /// though Unity's float Range includes it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    }
}
