// Stand-in for the Unity engine's math types, not Unity's code; quaternions are System.Numerics'.
using System;
using Numerics = System.Numerics;

namespace UnityEngine;

/// <summary>
/// Holds only its two coordinates, with no arithmetic, unlike Unity's Vector2.
/// </summary>
public struct Vector2 {
    public float x, y;
    public Vector2(float _x, float _y) { x = _x; y = _y; }
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
    public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
    public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
    public static Vector3 operator *(float _d, Vector3 _a) => _a * _d;
    public static float Distance(Vector3 _a, Vector3 _b) => Numerics.Vector3.Distance(_a, _b);
    public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) => _a + (_b - _a) * Mathf.Clamp01(_t);
    public static implicit operator Numerics.Vector3(Vector3 _v) => new Numerics.Vector3(_v.x, _v.y, _v.z);
    public static implicit operator Vector3(Numerics.Vector3 _v) => new Vector3(_v.X, _v.Y, _v.Z);
    public override string ToString() => string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    // As in Unity: in degrees, z first, then x, then y.
    public static Quaternion Euler(float _x, float _y, float _z) =>
        Numerics.Quaternion.CreateFromYawPitchRoll(_y * Mathf.Deg2Rad, _x * Mathf.Deg2Rad, _z * Mathf.Deg2Rad);

    public static Quaternion Euler(Vector3 _euler) => Euler(_euler.x, _euler.y, _euler.z);

    public Vector3 eulerAngles {
        get {
            Vector3 forward = this * new Vector3(0f, 0f, 1f), right = this * new Vector3(1f, 0f, 0f), up = this * new Vector3(0f, 1f, 0f);
            bool upright = Math.Abs(forward.y) < 0.9999f;
            Vector3 angles = new Vector3((float)Math.Asin(Math.Clamp(-forward.y, -1f, 1f)), (float)(upright ? Math.Atan2(forward.x, forward.z) : Math.Atan2(-right.z, right.x)),
                upright ? (float)Math.Atan2(right.y, up.y) : 0f) * Mathf.Rad2Deg;
            return new Vector3(Mathf.Repeat(angles.x, 360f), Mathf.Repeat(angles.y, 360f), Mathf.Repeat(angles.z, 360f));
        }
    }

    /// <summary>Faces _forward with the world's up kept up; a zero vector gives identity.</summary>
    public static Quaternion LookRotation(Vector3 _forward) {
        float length = Numerics.Vector3.Distance(_forward, Numerics.Vector3.Zero);
        if (length < 1e-6f) return identity;
        return Euler((float)Math.Asin(-_forward.y / length) * Mathf.Rad2Deg, (float)Math.Atan2(_forward.x, _forward.z) * Mathf.Rad2Deg, 0f);
    }

    public static Quaternion SlerpUnclamped(Quaternion _a, Quaternion _b, float _t) => Numerics.Quaternion.Slerp(_a, _b, _t);
    /// <summary>
    /// Internal here, so the game's scripts cannot call it, unlike Unity's public
    /// Quaternion.Inverse.
    /// </summary>
    internal static Quaternion Inverse(Quaternion _rotation) => Numerics.Quaternion.Inverse(_rotation);
    public static Vector3 operator *(Quaternion _rotation, Vector3 _point) => Numerics.Vector3.Transform(_point, _rotation);
    public static Quaternion operator *(Quaternion _a, Quaternion _b) => Numerics.Quaternion.Multiply(_a, _b);
    public static implicit operator Numerics.Quaternion(Quaternion _q) => new Numerics.Quaternion(_q.x, _q.y, _q.z, _q.w);
    public static implicit operator Quaternion(Numerics.Quaternion _q) => new Quaternion(_q.X, _q.Y, _q.Z, _q.W);
}

public static class Mathf {
    public const float PI = (float)Math.PI, Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;

    public static float Cos(float _f) => (float)Math.Cos(_f);
    public static float Abs(float _f) => Math.Abs(_f);
    public static int Min(int _a, int _b) => Math.Min(_a, _b);
    public static float Min(float _a, float _b) => Math.Min(_a, _b);
    public static int Max(int _a, int _b) => Math.Max(_a, _b);
    public static int RoundToInt(float _f) => (int)Math.Round(_f);
    public static int FloorToInt(float _f) => (int)Math.Floor(_f);
    public static float Clamp01(float _f) => Math.Clamp(_f, 0f, 1f);
    public static float Lerp(float _a, float _b, float _t) => _a + (_b - _a) * Clamp01(_t);
    public static float Repeat(float _t, float _length) => Math.Clamp(_t - (float)Math.Floor(_t / _length) * _length, 0f, _length);

    /// <summary>The shortest signed difference between two angles, in degrees.</summary>
    public static float DeltaAngle(float _current, float _target) {
        float delta = Repeat(_target - _current, 360f);
        return delta > 180f ? delta - 360f : delta;
    }

    public static float LerpAngle(float _a, float _b, float _t) => _a + DeltaAngle(_a, _b) * Clamp01(_t);

    public static float MoveTowards(float _current, float _target, float _maxDelta) =>
        Math.Abs(_target - _current) <= _maxDelta ? _target : _current + Math.Sign(_target - _current) * _maxDelta;
}

public struct Color {
    public float r, g, b, a;
    public Color(float _r, float _g, float _b, float _a) { r = _r; g = _g; b = _b; a = _a; }

    public static Color Lerp(Color _a, Color _b, float _t) {
        _t = Mathf.Clamp01(_t);
        return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
    }
}
