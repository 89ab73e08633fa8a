// Small working replacement of the spline package (SuperSplines) used by this project's scripts:
// a plain stand-in written for them, not that package's code. Spline and its nodes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A control point of a spline: a direct child of the Spline's object carrying this
/// component. customValue is interpolated along the curve by GetCustomValueOnSpline.</summary>
public class SplineNode : MonoBehaviour
{
    public float customValue;
}

/// <summary>
/// A smooth curve through the world positions of its nodes (direct children carrying a
/// SplineNode, in child order). Between two nodes the curve is a centripetal Catmull-Rom segment
/// (cubic Hermite form; the ends use mirrored phantom points), which passes through every node;
/// with two nodes it is the straight line between them. The parameter t in 0..1 is proportional to
/// the distance along the curve: a table of samples (SamplesPerSegment per segment) maps distance
/// to the curve's own parameter. The table is rebuilt when a node moves, turns, or is added or
/// removed.
/// </summary>
public class Spline : MonoBehaviour
{
    const int SamplesPerSegment = 32;

    // Runtime cache, rebuilt from the nodes (not serialized, so a copy builds its own).
    Transform[] _nodes = new Transform[0];
    Vector3[] _points = new Vector3[0];
    Vector3[] _ups = new Vector3[0];
    float[] _values = new float[0];
    Vector3[] _tangents = new Vector3[0]; // Hermite tangents per segment: out of node i, into node i+1
    float[] _sampleU = new float[0];      // curve parameter of each sample (segment index + fraction)
    float[] _sampleDist = new float[0];   // arc length from the start to each sample
    float _length;

    /// <summary>The arc length of the curve, in world units.</summary>
    public float Length { get { Refresh(); return _length; } }

    public Vector3 GetPositionOnSpline(float param)
    {
        Refresh();
        return _points.Length == 0 ? transform.position : Evaluate(ToCurve(param));
    }

    /// <summary>The normalised direction of travel at param.</summary>
    public Vector3 GetTangentToSpline(float param)
    {
        Refresh();
        return _points.Length < 2 ? transform.forward : Direction(ToCurve(param));
    }

    /// <summary>Looks along the tangent, with the up vector of the nodes around param.</summary>
    public Quaternion GetOrientationOnSpline(float param)
    {
        Refresh();
        if (_points.Length < 2) return _points.Length == 0 ? transform.rotation : _nodes[0].rotation;
        int i; float f;
        BetweenNodes(param, out i, out f);
        Vector3 up = Vector3.Lerp(_ups[i], _ups[i + 1], f);
        return Quaternion.LookRotation(Direction(ToCurve(param)), up.sqrMagnitude < 1e-8f ? Vector3.up : up);
    }

    /// <summary>The nodes' customValue, linearly interpolated by distance between the two nodes
    /// around param (halfway along the curve between them gives the mean).</summary>
    public float GetCustomValueOnSpline(float param)
    {
        Refresh();
        if (_values.Length < 2) return _values.Length == 0 ? 0f : _values[0];
        int i; float f;
        BetweenNodes(param, out i, out f);
        return _values[i] + (_values[i + 1] - _values[i]) * f;
    }

    /// <summary>The param in start..end of the curve point closest to pos: the points every step
    /// apart are compared, then each iteration searches around the best one ten times finer.</summary>
    public float GetClosestPointParam(Vector3 pos, int iterations, float start = 0f, float end = 1f, float step = .01f)
    {
        Refresh();
        return Closest(p => (p - pos).sqrMagnitude, iterations, start, end, step);
    }

    /// <summary>The param in start..end of the curve point closest to the ray's line, searched as
    /// GetClosestPointParam does.</summary>
    public float GetClosestPointParamToRay(Ray ray, int iterations, float start = 0f, float end = 1f, float step = .01f)
    {
        Refresh();
        Vector3 o = ray.origin, d = ray.direction;
        return Closest(p => { Vector3 v = p - o; return (v - d * Vector3.Dot(v, d)).sqrMagnitude; }, iterations, start, end, step);
    }

    float Closest(System.Func<Vector3, float> distance, int iterations, float start, float end, float step)
    {
        if (start > end) { float x = start; start = end; end = x; }
        start = Mathf.Clamp01(start); end = Mathf.Clamp01(end);
        if (step <= 0f) step = .01f;
        if (_points.Length < 2) return start;
        float best = start, bestDist = float.MaxValue;
        float lo = start, hi = end;
        for (int pass = 0; pass <= Mathf.Max(iterations, 0); pass++)
        {
            int count = Mathf.Max(1, (int)System.Math.Ceiling((hi - lo) / step - 1e-4f));
            for (int k = 0; k <= count; k++)
            {
                float t = k == count ? hi : lo + k * step;
                float dist = distance(Evaluate(ToCurve(t)));
                if (dist < bestDist) { bestDist = dist; best = t; }
            }
            lo = Mathf.Max(start, best - step);
            hi = Mathf.Min(end, best + step);
            step /= 10f;
        }
        return best;
    }

    // ---- the sample table ----

    /// <summary>Reads the nodes and rebuilds the curve and its table when they changed.</summary>
    void Refresh()
    {
        List<Transform> nodes = new List<Transform>();
        foreach (Transform child in transform)
            if (child.GetComponent<SplineNode>() != null) nodes.Add(child);
        bool same = nodes.Count == _nodes.Length;
        for (int i = 0; same && i < nodes.Count; i++)
            same = nodes[i] == _nodes[i] && nodes[i].position == _points[i] && nodes[i].up == _ups[i]
                && nodes[i].GetComponent<SplineNode>().customValue == _values[i];
        if (same) return;

        int n = nodes.Count;
        _nodes = nodes.ToArray();
        _points = new Vector3[n]; _ups = new Vector3[n]; _values = new float[n];
        for (int i = 0; i < n; i++)
        {
            _points[i] = _nodes[i].position;
            _ups[i] = _nodes[i].up;
            _values[i] = _nodes[i].GetComponent<SplineNode>().customValue;
        }
        BuildTangents();
        BuildTable();
    }

    /// <summary>Centripetal Catmull-Rom in Hermite form: knot spacing sqrt(chord length); the
    /// tangent at node i, times the segment's knot span, for both ends of each segment.</summary>
    void BuildTangents()
    {
        int n = _points.Length;
        _tangents = new Vector3[n < 2 ? 0 : 2 * (n - 1)];
        if (n < 2) return;
        for (int i = 0; i < n - 1; i++)
        {
            float span = Knot(_points[i], _points[i + 1]);
            _tangents[2 * i] = NodeTangent(i) * span;
            _tangents[2 * i + 1] = NodeTangent(i + 1) * span;
        }
    }

    Vector3 NodeTangent(int i)
    {
        int n = _points.Length;
        Vector3 p = _points[i];
        Vector3 prev = i > 0 ? _points[i - 1] : 2f * p - _points[1];
        Vector3 next = i < n - 1 ? _points[i + 1] : 2f * p - _points[n - 2];
        float a = Knot(prev, p), b = Knot(p, next);
        return (p - prev) / a - (next - prev) / (a + b) + (next - p) / b;
    }

    static float Knot(Vector3 a, Vector3 b) { return Mathf.Max(Mathf.Sqrt((b - a).magnitude), 1e-4f); }

    void BuildTable()
    {
        int segments = Mathf.Max(_points.Length - 1, 0);
        int count = segments * SamplesPerSegment + 1;
        _sampleU = new float[count];
        _sampleDist = new float[count];
        Vector3 last = _points.Length > 0 ? _points[0] : Vector3.zero;
        for (int k = 1; k < count && segments > 0; k++)
        {
            _sampleU[k] = (float)k / SamplesPerSegment;
            Vector3 p = Evaluate(_sampleU[k]);
            _sampleDist[k] = _sampleDist[k - 1] + (p - last).magnitude;
            last = p;
        }
        _length = _sampleDist[count - 1];
    }

    /// <summary>The curve's own parameter (segment index + fraction) at the distance param * Length.</summary>
    float ToCurve(float param)
    {
        int last = _sampleDist.Length - 1;
        if (last <= 0 || _length <= 0f) return 0f;
        float d = Mathf.Clamp01(param) * _length;
        int lo = 0, hi = last;
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (_sampleDist[mid] <= d) lo = mid; else hi = mid;
        }
        float span = _sampleDist[hi] - _sampleDist[lo];
        float f = span > 0f ? (d - _sampleDist[lo]) / span : 0f;
        return _sampleU[lo] + (_sampleU[hi] - _sampleU[lo]) * f;
    }

    /// <summary>The node before param and the fraction of the distance to the next node.</summary>
    void BetweenNodes(float param, out int node, out float f)
    {
        float d = Mathf.Clamp01(param) * _length;
        node = 0;
        while (node < _points.Length - 2 && _sampleDist[(node + 1) * SamplesPerSegment] <= d) node++;
        float a = _sampleDist[node * SamplesPerSegment], b = _sampleDist[(node + 1) * SamplesPerSegment];
        f = b > a ? Mathf.Clamp01((d - a) / (b - a)) : 0f;
    }

    void Split(float u, out int segment, out float s)
    {
        segment = Mathf.Clamp(Mathf.FloorToInt(u), 0, _points.Length - 2);
        s = Mathf.Clamp01(u - segment);
    }

    Vector3 Evaluate(float u)
    {
        if (_points.Length < 2) return _points[0];
        int i; float s;
        Split(u, out i, out s);
        float s2 = s * s, s3 = s2 * s;
        return (2f * s3 - 3f * s2 + 1f) * _points[i] + (s3 - 2f * s2 + s) * _tangents[2 * i]
            + (-2f * s3 + 3f * s2) * _points[i + 1] + (s3 - s2) * _tangents[2 * i + 1];
    }

    Vector3 Derivative(float u)
    {
        int i; float s;
        Split(u, out i, out s);
        float s2 = s * s;
        return (6f * s2 - 6f * s) * _points[i] + (3f * s2 - 4f * s + 1f) * _tangents[2 * i]
            + (-6f * s2 + 6f * s) * _points[i + 1] + (3f * s2 - 2f * s) * _tangents[2 * i + 1];
    }

    /// <summary>The unit tangent at u; where the curve stops (coincident nodes) the chord around u.</summary>
    Vector3 Direction(float u)
    {
        Vector3 d = Derivative(u);
        if (d.sqrMagnitude < 1e-10f)
        {
            float max = _points.Length - 1;
            d = Evaluate(Mathf.Min(u + 1e-3f, max)) - Evaluate(Mathf.Max(u - 1e-3f, 0f));
        }
        return d.normalized;
    }
}
