/*
 * Holds on/off state: On and Off only set _isOn, SetOn dispatches to them, and Toggle flips
 * through SetOn, so subclass overrides of On or Off apply on every path.
 */
using UnityEngine;

// The base implementation of toggling objects on and off
public class Toggleable : MonoBehaviour, IToggleable
{
    protected bool _isOn;

    public bool isOn
    {
        get { return _isOn; }
    }

    public virtual void On()
    {
        _isOn = true;
    }

    public virtual void Off()
    {
        _isOn = false;
    }

    public virtual void SetOn(bool isOnFlag)
    {
        if (isOnFlag)
        {
            On();
        }
        else
        {
            Off();
        }
    }

    public virtual void Toggle()
    {
        SetOn(!_isOn);
    }
}
