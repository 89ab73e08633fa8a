// iTween, a small working replacement of the iTween tweening library, written for this project's
// scripts from their calls; not iTween's code. Each call adds an iTween component to the object:
// it waits its delay, takes the start value when it starts, eases towards the end over its time
// (the named curves are computed for real) and lands exactly on the end value. Hashtable keys are
// case-insensitive; onstart/onupdate/oncomplete are sent by message with their targets and params.
// A tween replaces a running one of the same kind (move, scale, colour) on its object when it
// starts; value tweens run side by side.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tweening calls go through Launch, which adds an iTween component, lower-cases the hashtable
/// into args and reads time, delay, islocal, easetype and looptype; the start and end values wait
/// for Begin. Update leaves the clock still on the frame the tween was added, calls Begin once the
/// delay has passed and then calls Step with the eased fraction of the run time. At the end of the
/// run, Step gets the exact end, or the start on a reversed ping-pong pass; a tween with no loop is
/// removed, a looping one winds its clock back one run, and either way oncomplete is sent.
/// Positions, scales, values and colours are all kept as Vector4 so that one Mix serves every kind,
/// while a colour tween keeps one start and end per renderer, with the lights' entries after the
/// renderers'. Stop removes the tweens without sending any callback.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic
    }

    public enum LoopType { none, loop, pingPong }

    const EaseType DefaultEase = EaseType.easeOutExpo;
    const float Eps = 1e-4f;

    // Runtime state only (not serialized): a copy made by Instantiate is inert and removes itself.
    enum Kind { Move, MoveBy, Scale, Value, Color }
    Kind kind;
    Dictionary<string, object> args;
    float delay, time, clock;
    int bornFrame;
    EaseType ease;
    LoopType loop;
    bool started, finished, reverse, local;
    Vector4 from, to;
    Vector3? scaleEnd;
    Type valueType;
    Vector3[] pathPoints;
    float[] pathLengths;
    readonly List<Renderer> renderers = new List<Renderer>();
    readonly List<Light> lights = new List<Light>();
    readonly List<Color> colorStarts = new List<Color>(), colorEnds = new List<Color>();

    // ---- the calls the scripts make ----

    /// <summary>A hashtable from alternating keys and values.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        Hashtable h = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, Kind.MoveBy, args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, Kind.Color, args); }
    public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
    public static void FadeTo(GameObject target, float alpha, float time) { ColorTo(target, Hash("alpha", alpha, "time", time)); }

    /// <summary>Sets the given scale at once and tweens back to the scale the object had.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, Kind.Scale, args);
        if (t == null) return;
        Transform tr = target.transform;
        t.scaleEnd = tr.localScale;
        tr.localScale = t.TargetVector(tr.localScale, "scale", false);
    }

    /// <summary>Sends onupdate each frame with the value eased from "from" to "to" (float, Vector2,
    /// Vector3 or Color).</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Clean(args);
        if (!a.ContainsKey("onupdate") || !a.ContainsKey("from") || !a.ContainsKey("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        Launch(target, Kind.Value, args);
    }

    /// <summary>Removes every tween on the object at once; no oncomplete is sent.</summary>
    public static void Stop(GameObject target)
    {
        if (!target) return;
        foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
    }

    static iTween Launch(GameObject target, Kind kind, Hashtable table)
    {
        if (!target) { Debug.LogError("iTween Error: the target game object is null."); return null; }
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = Clean(table);
        t.bornFrame = Time.frameCount;
        t.time = t.Float("time", 1f);
        t.delay = t.Float("delay", 0f);
        t.local = t.Bool("islocal", false);
        t.ease = ParseEnum(t.Get("easetype"), DefaultEase);
        t.loop = ParseEnum(t.Get("looptype"), LoopType.none);
        return t;
    }

    /// <summary>Lower-case keys; int and double values as float.</summary>
    static Dictionary<string, object> Clean(Hashtable table)
    {
        Dictionary<string, object> a = new Dictionary<string, object>();
        if (table == null) return a;
        foreach (DictionaryEntry e in table)
        {
            object v = e.Value;
            if (v is int || v is double || v is long) v = Convert.ToSingle(v);
            a[e.Key.ToString().ToLowerInvariant()] = v;
        }
        return a;
    }

    static T ParseEnum<T>(object v, T fallback) where T : struct
    {
        if (v == null) return fallback;
        if (v is T) return (T)v;
        T parsed;
        if (v is string && Enum.TryParse((string)v, true, out parsed)) return parsed;
        Debug.LogWarning("iTween: unknown " + typeof(T).Name + " '" + v + "', using " + fallback + ".");
        return fallback;
    }

    object Get(string key) { object v; return args.TryGetValue(key, out v) ? v : null; }
    float Float(string key, float fallback) { object v = Get(key); return v is float ? (float)v : fallback; }
    bool Bool(string key, bool fallback) { object v = Get(key); return v is bool ? (bool)v : fallback; }

    /// <summary>The end vector: the key's Vector3 (or a Transform's position/scale), then x, y, z.</summary>
    Vector3 TargetVector(Vector3 current, string key, bool position)
    {
        Vector3 v = current;
        object o = Get(key);
        if (o is Vector3) v = (Vector3)o;
        else if (o is Transform) v = position ? (local ? ((Transform)o).localPosition : ((Transform)o).position) : ((Transform)o).localScale;
        if (Get("x") is float) v.x = (float)Get("x");
        if (Get("y") is float) v.y = (float)Get("y");
        if (Get("z") is float) v.z = (float)Get("z");
        return v;
    }

    // ---- the frame loop ----

    void Kill()
    {
        finished = true;
        Destroy(this);
    }

    void Update()
    {
        if (finished) return;
        if (args == null) { Kill(); return; }
        if (Time.frameCount != bornFrame) clock += Time.deltaTime;
        if (!started)
        {
            if (clock < delay - Eps) return;
            Begin();
            if (finished) return;
        }
        float run = clock - delay;
        if (run < time - Eps)
        {
            float p = run / time;
            Step(Ease(ease, reverse ? 1f - p : p));
            return;
        }
        Step(reverse ? 0f : 1f);
        if (finished) return;
        if (loop == LoopType.none) Kill();
        else
        {
            clock -= Mathf.Max(time, 0f);
            if (loop == LoopType.pingPong) reverse = !reverse;
        }
        Callback("oncomplete", Get("oncompleteparams"));
    }

    /// <summary>The tween starts: start values are taken now, a running tween of the same kind
    /// on this object is replaced, and onstart is sent.</summary>
    void Begin()
    {
        started = true;
        if (kind != Kind.Value)
            foreach (iTween other in GetComponents<iTween>())
                if (other != this && other.started && !other.finished && Same(other.kind, kind)) other.Kill();

        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                from = local ? tr.localPosition : tr.position;
                if (Get("path") != null) BuildPath((Vector3)from);
                else to = TargetVector(from, "position", true);
                break;
            case Kind.MoveBy:
                // Relative to the object's own axes (iTween's default space, Self), kept in local
                // space so a moving parent carries the tween along.
                from = tr.localPosition;
                Vector3 amount = TargetVector(Vector3.zero, "amount", true);
                Vector3 end = tr.position + tr.rotation * amount;
                to = tr.parent == null ? end : tr.parent.InverseTransformPoint(end);
                break;
            case Kind.Scale:
                from = tr.localScale;
                to = scaleEnd ?? TargetVector(tr.localScale, "scale", false);
                break;
            case Kind.Value:
                object f = Get("from");
                valueType = f == null ? typeof(float) : f.GetType();
                from = ToVector(f);
                to = ToVector(Get("to"));
                break;
            case Kind.Color:
                BeginColor();
                break;
        }
        Callback("onstart", Get("onstartparams"));
    }

    static bool Same(Kind a, Kind b) { return a == b || (a == Kind.Move && b == Kind.MoveBy) || (a == Kind.MoveBy && b == Kind.Move); }

    /// <summary>Applies the eased fraction e (exactly the start at 0 and the end at 1).</summary>
    void Step(float e)
    {
        Transform tr = transform;
        switch (kind)
        {
            case Kind.Move:
                Vector3 p = pathPoints != null ? PathPoint(e) : (Vector3)Mix(from, to, e);
                if (local) tr.localPosition = p; else tr.position = p;
                break;
            case Kind.MoveBy: tr.localPosition = Mix(from, to, e); break;
            case Kind.Scale: tr.localScale = Mix(from, to, e); break;
            case Kind.Value: Callback("onupdate", FromVector(Mix(from, to, e))); return;
            case Kind.Color:
                for (int i = 0; i < renderers.Count; i++)
                    if (renderers[i]) renderers[i].material.color = Mix(colorStarts[i], colorEnds[i], e);
                for (int i = 0; i < lights.Count; i++)
                    if (lights[i]) lights[i].color = Mix(colorStarts[renderers.Count + i], colorEnds[renderers.Count + i], e);
                break;
        }
        if (!finished) Callback("onupdate", Get("onupdateparams"));
    }

    static Vector4 Mix(Vector4 a, Vector4 b, float e) { return e == 0f ? a : e == 1f ? b : a + (b - a) * e; }

    void Callback(string key, object value)
    {
        string method = Get(key) as string;
        if (string.IsNullOrEmpty(method)) return;
        GameObject target = Get(key + "target") as GameObject ?? gameObject;
        if (target) target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }

    // ---- values and colours ----

    static Vector4 ToVector(object v)
    {
        if (v is float) return new Vector4((float)v, 0f, 0f, 0f);
        if (v is Vector2) return (Vector2)v;
        if (v is Vector3) return (Vector3)v;
        if (v is Color) return (Color)v;
        if (v is Vector4) return (Vector4)v;
        Debug.LogError("iTween Error: ValueTo() does not support values of type " + (v == null ? "null" : v.GetType().Name) + ".");
        return Vector4.zero;
    }

    object FromVector(Vector4 v)
    {
        if (valueType == typeof(Vector2)) return (Vector2)v;
        if (valueType == typeof(Vector3)) return (Vector3)v;
        if (valueType == typeof(Color)) return (Color)v;
        if (valueType == typeof(Vector4)) return v;
        return v.x;
    }

    /// <summary>The renderers' material colours and lights of the object (and, unless
    /// includechildren is false, of its children) go to "color", with r, g, b, a/alpha replacing
    /// single channels of each one's own start colour.</summary>
    void BeginColor()
    {
        bool children = Bool("includechildren", true);
        renderers.AddRange(children ? GetComponentsInChildren<Renderer>(true) : GetComponents<Renderer>());
        lights.AddRange(children ? GetComponentsInChildren<Light>(true) : GetComponents<Light>());
        foreach (Renderer r in renderers) colorStarts.Add(r.material.color);
        foreach (Light l in lights) colorStarts.Add(l.color);
        foreach (Color start in colorStarts)
        {
            Color c = Get("color") is Color ? (Color)Get("color") : start;
            if (Get("r") is float) c.r = (float)Get("r");
            if (Get("g") is float) c.g = (float)Get("g");
            if (Get("b") is float) c.b = (float)Get("b");
            if (Get("a") is float) c.a = (float)Get("a");
            if (Get("alpha") is float) c.a = (float)Get("alpha");
            colorEnds.Add(c);
        }
    }

    // ---- paths ----

    /// <summary>A path through the start and the given points (Vector3[] or Transform[]), a
    /// Catmull-Rom curve walked at an even speed: samples keep the arc length.</summary>
    void BuildPath(Vector3 start)
    {
        List<Vector3> pts = new List<Vector3> { start };
        object path = Get("path");
        if (path is Vector3[]) pts.AddRange((Vector3[])path);
        else if (path is Transform[])
            foreach (Transform t in (Transform[])path) pts.Add(local ? t.localPosition : t.position);
        if (pts.Count > 1 && pts[1] == start) pts.RemoveAt(0);
        if (pts.Count < 2) { to = start; return; }

        const int PerSegment = 24;
        int segments = pts.Count - 1;
        pathPoints = new Vector3[segments * PerSegment + 1];
        pathLengths = new float[pathPoints.Length];
        for (int s = 0; s < segments; s++)
        {
            Vector3 p0 = s > 0 ? pts[s - 1] : 2f * pts[0] - pts[1];
            Vector3 p3 = s + 2 < pts.Count ? pts[s + 2] : 2f * pts[s + 1] - pts[s];
            for (int i = 0; i < PerSegment; i++)
                pathPoints[s * PerSegment + i] = CatmullRom(p0, pts[s], pts[s + 1], p3, i / (float)PerSegment);
        }
        pathPoints[pathPoints.Length - 1] = pts[pts.Count - 1];
        for (int i = 1; i < pathPoints.Length; i++)
            pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(pathPoints[i - 1], pathPoints[i]);
    }

    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t, t3 = t2 * t;
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }

    Vector3 PathPoint(float e)
    {
        int last = pathPoints.Length - 1;
        if (e <= 0f) return pathPoints[0];
        if (e >= 1f) return pathPoints[last];
        float d = e * pathLengths[last];
        int i = Array.BinarySearch(pathLengths, d);
        if (i >= 0) return pathPoints[i];
        i = ~i;
        float seg = pathLengths[i] - pathLengths[i - 1];
        return Vector3.Lerp(pathPoints[i - 1], pathPoints[i], seg > 0f ? (d - pathLengths[i - 1]) / seg : 0f);
    }

    // ---- easing curves: 0 at 0, 1 at 1 ----

    static float Ease(EaseType type, float t)
    {
        const float Back = 1.70158f, BackInOut = Back * 1.525f;
        const float Pi = Mathf.PI;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return In(t, 2);
            case EaseType.easeOutQuad: return Out(t, 2);
            case EaseType.easeInOutQuad: return InOut(t, 2);
            case EaseType.easeInCubic: return In(t, 3);
            case EaseType.easeOutCubic: return Out(t, 3);
            case EaseType.easeInOutCubic: return InOut(t, 3);
            case EaseType.easeInQuart: return In(t, 4);
            case EaseType.easeOutQuart: return Out(t, 4);
            case EaseType.easeInOutQuart: return InOut(t, 4);
            case EaseType.easeInQuint: return In(t, 5);
            case EaseType.easeOutQuint: return Out(t, 5);
            case EaseType.easeInOutQuint: return InOut(t, 5);
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Pi / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Pi / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Pi)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : 1f - Mathf.Pow(2f, 10f - 20f * t) / 2f;
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
            case EaseType.easeOutCirc: return Mathf.Sqrt(Mathf.Max(0f, 1f - (t - 1f) * (t - 1f)));
            case EaseType.easeInOutCirc:
                return t < 0.5f ? Ease(EaseType.easeInCirc, 2f * t) / 2f : 0.5f + Ease(EaseType.easeOutCirc, 2f * t - 1f) / 2f;
            case EaseType.easeInBack: return t * t * ((Back + 1f) * t - Back);
            case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((Back + 1f) * u + Back); }
            case EaseType.easeInOutBack:
            {
                float u = 2f * t;
                if (u < 1f) return u * u * ((BackInOut + 1f) * u - BackInOut) / 2f;
                u -= 2f;
                return 1f + u * u * ((BackInOut + 1f) * u + BackInOut) / 2f;
            }
            case EaseType.easeInBounce: return 1f - Bounce(1f - t);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
            case EaseType.easeInElastic: return 1f - Elastic(1f - t);
            case EaseType.easeOutElastic: return Elastic(t);
            case EaseType.easeInOutElastic: return t < 0.5f ? (1f - Elastic(1f - 2f * t)) / 2f : (1f + Elastic(2f * t - 1f)) / 2f;
            case EaseType.spring: return 1f - Mathf.Cos(t * 4.5f * Pi) * Mathf.Exp(-6f * t);
            default: return t;
        }
    }

    static float In(float t, int n) { return Mathf.Pow(t, n); }
    static float Out(float t, int n) { return 1f - Mathf.Pow(1f - t, n); }
    static float InOut(float t, int n) { return t < 0.5f ? In(2f * t, n) / 2f : 0.5f + Out(2f * t - 1f, n) / 2f; }

    /// <summary>Lands at 1 at t = 1/2.75, then three ever smaller hops back up to 1.</summary>
    static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) return k * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    /// <summary>Overshoots and settles: a sine of period 0.3 under a decaying envelope.</summary>
    static float Elastic(float t)
    {
        if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
        const float period = 0.3f;
        return 1f + Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - period / 4f) * 2f * Mathf.PI / period);
    }
}
