// Stand-in for the iTween library, not its code: the path helpers the vehicles call.
using UnityEngine;

// No iTween tweens run here, so Stop has nothing to stop.
public static class iTween {
    public static void Stop(GameObject _target) { }

    /// <summary>The points with one control point added before the first and after the last.</summary>
    public static Vector3[] PreparePath(Vector3[] _points) {
        Vector3[] prepared = new Vector3[_points.Length + 2];
        System.Array.Copy(_points, 0, prepared, 1, _points.Length);
        int last = _points.Length - 1;
        prepared[0] = _points[0] + (_points[0] - _points[1]);
        prepared[last + 2] = _points[last] + (_points[last] - _points[last - 1]);
        return prepared;
    }

    public static Vector3[] PreparePath(Transform[] _points) => PreparePath(System.Array.ConvertAll(_points, _point => _point.position));

    /// <summary>The Catmull-Rom point at _t (0 to 1) along prepared points.</summary>
    public static Vector3 Interp(Vector3[] _prepared, float _t) {
        int sections = _prepared.Length - 3;
        int current = Mathf.Min(Mathf.FloorToInt(_t * sections), sections - 1);
        float u = _t * sections - current;
        Vector3 a = _prepared[current], b = _prepared[current + 1], c = _prepared[current + 2], d = _prepared[current + 3];
        return 0.5f * ((-1f * a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
    }
}
