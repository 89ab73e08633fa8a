/*
 * On Start, binds its SplineAnimator to the parent Spline and sets the animator's offset to the
 * spline parameter closest to its current position. It then applies startOn.
 */
using UnityEngine;

public class PowerCableProton : Toggleable
{
    public GameObject offGameObject;
    public GameObject onGameObject;
    public bool startOn;
    SplineAnimator _splineAnimator;

    void Start()
    {
        _splineAnimator = GetComponent<SplineAnimator>();
        _splineAnimator.spline = GetComponentInParent<Spline>();

        float initial =
            _splineAnimator.spline.GetClosestPointParam(transform.position, 0, 0.0f, 1.0f, 0.01f);
        _splineAnimator.offSet = initial;
        SetOn(startOn);
    }

    /// <summary>
    /// On shows onGameObject and hides offGameObject; Off does the reverse, so one of the two is
    /// active after either call.
    /// </summary>
    public override void On()
    {
        _isOn = true;
        onGameObject.SetActive(true);
        offGameObject.SetActive(false);
    }

    public override void Off()
    {
        _isOn = false;
        onGameObject.SetActive(false);
        offGameObject.SetActive(true);
    }
}
