using UnityEngine;

public class PowerCableBreadCrumb : Toggleable
{
    public GameObject offGameObject;
    public GameObject onGameObject;
    public bool startOn;
    SplineAnimator _splineAnimator;

    void Start()
    {
        // Start needs a SplineAnimator on this object and a Spline on a parent, or the next lines
        // fail.
        _splineAnimator = GetComponent<SplineAnimator>();
        _splineAnimator.spline = GetComponentInParent<Spline>();

        // pick up the initial spline param (assumes all wire crumbs will be done via code)
        float initial =
            _splineAnimator.spline.GetClosestPointParam(transform.position, 0, 0.0f, 1.0f, 0.01f);

        // setup the initial param
        _splineAnimator.offSet = initial;

        // initial state
        SetOn(startOn);
    }

    /// <summary>
    /// On shows the lit object and hides the unlit one; both references must be assigned.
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
