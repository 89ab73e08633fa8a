// Stands in for NGUI's tweeners (UITweener, TweenAlpha, TweenPosition, TweenScale, TweenColor): a
// small working replacement written for this project's scripts (not NGUI's code). A tween
// interpolates linearly from `from` to `to` over `duration` seconds of real time (it keeps running
// when Time.timeScale is 0), ends on the exact `to`, disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mElapsed, mFactor;

    /// <summary>How far the tween is, 0..1; setting it shows that point at once.</summary>
    public float tweenFactor
    {
        get { return mFactor; }
        set
        {
            mFactor = Mathf.Clamp01(value);
            mElapsed = delay + mFactor * duration;
            Apply(mFactor);
        }
    }

    /// <summary>Shows the value at that point of the tween (0 is from, 1 is to).</summary>
    protected abstract void Apply(float factor);

    /// <summary>Adds a callback run once when the tween ends.</summary>

    void Update()
    {
        mElapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (mElapsed < delay) return;
        mFactor = duration > 0f ? Mathf.Clamp01((mElapsed - delay) / duration) : 1f;
        Apply(mFactor);
        if (mFactor >= 1f) Finish();
    }

    void Finish()
    {
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>The tweener of that type on the object (added if missing), set to last duration.</summary>
    protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (t == null) t = go.AddComponent<T>();
        t.duration = duration;
        return t;
    }

    /// <summary>Plays from the start; one with no duration ends at once. The tweener's next Update,
    /// in this frame if it has not run yet, takes the first step, so a tween begun again every frame
    /// still closes in on `to`.</summary>
    protected void Restart()
    {
        mElapsed = 0f;
        mFactor = 0f;
        if (duration <= 0f && delay <= 0f)
        {
            mFactor = 1f;
            Apply(1f);
            Finish();
        }
        else enabled = true;
    }
}

/// <summary>Fades the alpha of the object's widget or panel; with none, its sprite renderer's
/// colour, else its renderer's material colour, else the first widget or panel below it.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null) return rect.alpha;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null) return sr.color.a;
            Renderer r = GetComponent<Renderer>();
            if (r != null) return r.material.color.a;
            rect = GetComponentInChildren<UIRect>();
            return rect != null ? rect.alpha : 1f;
        }
        set
        {
            UIRect rect = GetComponent<UIRect>();
            if (rect != null) { rect.alpha = value; return; }
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null) { Color c = sr.color; c.a = value; sr.color = c; return; }
            Renderer r = GetComponent<Renderer>();
            if (r != null) { Color c = r.material.color; c.a = value; r.material.color = c; return; }
            rect = GetComponentInChildren<UIRect>();
            if (rect != null) rect.alpha = value;
        }
    }

    protected override void Apply(float factor) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Prepare<TweenAlpha>(go, duration);
        t.from = t.value;
        t.to = alpha;
        t.Restart();
        return t;
    }
}

/// <summary>Moves the object, in local space or (worldSpace) in world space.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }

    protected override void Apply(float factor) { value = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition t = Prepare<TweenPosition>(go, duration);
        t.worldSpace = worldSpace;
        t.from = t.value;
        t.to = pos;
        t.Restart();
        return t;
    }
}

/// <summary>Scales the object (local scale).</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void Apply(float factor) { value = Vector3.Lerp(from, to, factor); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Prepare<TweenScale>(go, duration);
        t.from = t.value;
        t.to = scale;
        t.Restart();
        return t;
    }
}

/// <summary>Changes the colour of the object's widget; with none, its sprite renderer's colour,
/// else its renderer's material colour.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.color;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null) return sr.color;
            Renderer r = GetComponent<Renderer>();
            return r != null ? r.material.color : Color.black;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) { w.color = value; return; }
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null) { sr.color = value; return; }
            Renderer r = GetComponent<Renderer>();
            if (r != null) r.material.color = value;
        }
    }

    protected override void Apply(float factor) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor t = Prepare<TweenColor>(go, duration);
        t.from = t.value;
        t.to = color;
        t.Restart();
        return t;
    }
}
