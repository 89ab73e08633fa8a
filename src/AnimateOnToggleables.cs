using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// This Toggleable is used to iTween in child objects that are Toggleable
public class AnimateOnToggleables : ToggleGlow
{
    private List<Toggleable> _allToggleables;
    private int _lastIndex;

    public float duration = 2f;

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // clear out tweening if the script is disabled
        iTween.Stop(gameObject);
        // Disabling the component also forces every child off, so a disabled cable never shows a
        // half-lit sweep.
        TurnAllOff();
    }

    public override void On()
    {
        // Stopping any running tween first keeps two sweeps from driving the same index at once.
        iTween.Stop(gameObject);
        _isOn = true;
        AnimatedOn();
    }

    public override void Off()
    {
        // clear out tweening if turned off
        iTween.Stop(gameObject);
        _isOn = false;
        TurnAllOff();
    }

    public void AnimatedOn()
    {
        // Restarting the sweep from zero re-collects the children, so the range taken by each
        // tween update starts fresh.
        _lastIndex = 0;
        // The list must be rebuilt before the tween starts, because the update callback reads its
        // count on every step.
        GetToggleableChildren();

        // setup the parameters for tweening
        var parameters = new Hashtable();
        parameters.Add("from", 0.0f);
        parameters.Add("to", 1.0f);
        parameters.Add("time", duration);
        parameters.Add("name", transform.name);
        parameters.Add("onupdatetarget", gameObject);
        parameters.Add("onupdate", "OnTweenUpdate");
        parameters.Add("easetype", iTween.EaseType.easeInOutSine);
        iTween.ValueTo(gameObject, parameters);
    }

    public void TurnAllOn()
    {
        iTween.Stop(gameObject);
        GetToggleableChildren();
        SetAllToggleables(true);
    }

    public void TurnAllOff()
    {
        iTween.Stop(gameObject);
        GetToggleableChildren();
        SetAllToggleables(false);
    }

    // set all the toggleable children on or off based on the on parameter
    private void SetAllToggleables(bool on)
    {
        int length = _allToggleables.Count;

        for (int i = 0; i < length; i++)
        {
            Toggleable toggleable = _allToggleables[i];
            toggleable.SetOn(on);
        }
    }

    // put all the toggleable children into a list
    private void GetToggleableChildren()
    {
        _allToggleables =
            GetComponentsInChildren<Toggleable>(false).ToList();
        // GetComponentsInChildren includes this object's own component, so it is dropped to keep
        // the sweep from switching itself.
        _allToggleables.Remove(this);
    }

    // callback from iTween that does all the "work" on the tween
    private void OnTweenUpdate(float param)
    {
        // the toggleables list is the total we can iterate over
        int cachedTotal = _allToggleables.Count;

        // calculated current index
        int index = Mathf.Clamp((int)(param * cachedTotal), 0, cachedTotal);

        // Only the children between the last index and the new one are turned on, so each child
        // lights once per sweep; with 10 children and param 0.35 the index is 3.
        List<Toggleable> list = _allToggleables.GetRange(_lastIndex, index - _lastIndex);

        // turning on all the toggleables
        int listTotal = list.Count;

        for (int i = 0; i < listTotal; i++)
        {
            Toggleable toggleable = list[i];

            // A child destroyed after the list was built compares false here and is skipped.
            if (toggleable)
            {
                toggleable.On();
            }
        }

        // store the last index for the next run
        _lastIndex = index;
    }
}
