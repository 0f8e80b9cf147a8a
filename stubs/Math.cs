// A stand-in for the Unity engine's maths, not the engine: System.Numerics does the arithmetic.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public static readonly Vector3 zero = default, up = new(0, 1, 0), forward = new(0, 0, 1), right = new(1, 0, 0);

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 n => new(x, y, z);

    public float magnitude => n.Length();
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.n - b.n);
    public static Vector3 operator *(Vector3 a, float f) => new(a.n * f);
    public static Vector3 operator /(Vector3 a, float f) => new(a.n / f);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step) =>
        Distance(from, to) <= step ? to : from + (to - from).normalized * step;
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    internal N.Quaternion q;
    const float Deg = MathF.PI / 180;
    public static readonly Quaternion identity = new() { q = N.Quaternion.Identity };
    static Quaternion Of(N.Quaternion q) => new() { q = q };

    // Z, then X, then Y, as Unity turns.
    public static Quaternion Euler(float x, float y, float z) => Of(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));
    public static Quaternion Inverse(Quaternion a) => Of(N.Quaternion.Inverse(a.q));
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Of(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));

    /// <summary>
    /// Unity's LookRotation takes an optional up vector, gives identity for a zero forward and
    /// still returns a rotation for a forward along the up axis. This stub has no up argument, and
    /// in both cases it normalizes a zero vector and gives NaN.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward)
    {
        N.Vector3 z = N.Vector3.Normalize(forward.n), x = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, z)), y = N.Vector3.Cross(z, x);
        return Of(N.Quaternion.CreateFromRotationMatrix(new(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => Of(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => new(N.Vector3.Transform(v.n, a.q));
}

public record struct Color(float r, float g, float b, float a = 1)
{
    public static readonly Color white = new(1, 1, 1), yellow = new(1, 0.92f, 0.016f);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Log10(float value) => MathF.Log10(value);
}

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}
