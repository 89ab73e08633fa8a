// Stands in for NGUI's controls (buttons, toggles, sliders, popup lists), its UI camera and
// NGUITools: a small working replacement written for this project's scripts (not NGUI's code).
// Controls run their EventDelegate lists; UICamera.Click is the host's click on a UI object.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Tints the target widget (the button's own object by default) by state: the
/// default colour, or disabledColor when disabled. Only red, green and blue change, at once;
/// the widget's alpha stays with whoever fades it.</summary>
public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    Color mDefaultColor;
    bool mInit;

    public State state { get; private set; }

    protected T Target<T>() where T : Component
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        return go.GetComponent<T>();
    }

    public virtual void SetState(State newState, bool instant)
    {
        UIWidget w = Target<UIWidget>();
        if (w != null && !mInit) { mDefaultColor = w.color; mInit = true; }
        state = newState;
        if (w == null) return;
        Color c = newState == State.Disabled ? disabledColor : mDefaultColor;
        w.color = new Color(c.r, c.g, c.b, w.color.a);
    }
}

/// <summary>A clickable button: OnClick runs onClick when the button is enabled.</summary>
public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;
    [SerializeField] Sprite mNormalSprite2D;

    /// <summary>The sprite name shown; sets it on the target UISprite.</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite s = Target<UISprite>();
            if (s != null) s.spriteName = value;
        }
    }

    /// <summary>The Unity sprite shown; sets it on the target UI2DSprite.</summary>
    public Sprite normalSprite2D
    {
        get { return mNormalSprite2D; }
        set
        {
            mNormalSprite2D = value;
            UI2DSprite s = Target<UI2DSprite>();
            if (s != null) s.sprite2D = value;
        }
    }

    /// <summary>Enabled and, if it has a collider, with the collider enabled. Setting it turns the
    /// collider on or off (the component when there is no collider) and shows the state.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider c = GetComponent<Collider>();
            return c == null || c.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

/// <summary>An on/off control; toggles of the same non-zero group are exclusive. Setting value
/// runs onChange when it changes; a click turns it over (a grouped one only on).</summary>
public class UIToggle : MonoBehaviour
{
    public int group;
    public UIWidget activeSprite;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            if (value && group != 0)
                foreach (UIToggle t in FindObjectsOfType<UIToggle>())
                    if (t != this && t.group == group) t.value = false;
            mIsActive = value;
            if (activeSprite != null) activeSprite.alpha = value ? 1f : 0f;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        if (!enabled || (group != 0 && mIsActive)) return;
        value = !value;
    }
}

/// <summary>A slider: value clamped to 0..1; onChange runs when it changes.</summary>
public class UISlider : MonoBehaviour
{
    public Transform thumb;
    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }
}

/// <summary>A drop-down list of items. Show/Close open and close it; setting value runs onChange
/// when it changes. Stand-in-only: Select is the player picking an item of the list.</summary>
public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;
    bool mOpen;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            EventDelegate.Execute(onChange);
        }
    }

    public bool isOpen { get { return mOpen; } }

    public void Show()
    {
        if (enabled && gameObject.activeInHierarchy && items.Count > 0) mOpen = true;
    }

    public void Close() { mOpen = false; }

    void OnDisable() { mOpen = false; }

    /// <summary>Stand-in-only: the player picks the item (while the list is open, if it is):
    /// value is set and onChange runs (even for the item already selected), then the list closes.</summary>
    public void Select(int index)
    {
        mSelectedItem = items[index];
        EventDelegate.Execute(onChange);
        Close();
    }

    /// <summary>Stand-in-only: Select by the item's text.</summary>
    public void Select(string item)
    {
        int index = items.IndexOf(item);
        if (index < 0) throw new System.ArgumentException("'" + item + "' is not an item of " + name);
        Select(index);
    }
}

/// <summary>The UI camera's component. Stand-in-only: Click is the host's click on a UI object.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>Sends OnClick to the object's behaviours, as a click on it does; nothing happens
    /// for an inactive object or one whose collider is disabled. Exceptions are reported as
    /// during frames (Engine.Exceptions).</summary>
    public static void Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return;
        Collider c = go.GetComponent<Collider>();
        if (c != null && !c.enabled) return;
        foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            if (b) Engine.Send(b, "OnClick");
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>A new empty child of parent, on its layer, at its origin.</summary>
    public static GameObject AddChild(GameObject parent) { return Attach(parent, new GameObject()); }

    /// <summary>A copy of prefab as a child of parent, on its layer, at its origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        return Attach(parent, go);
    }

    static GameObject Attach(GameObject parent, GameObject go)
    {
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
