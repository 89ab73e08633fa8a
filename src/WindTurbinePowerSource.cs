/*
 * Powers a placed wind turbine after it has faced into a wind cone for TimeToCharge seconds, and
 * cuts power when it stops facing one. Trigger events keep the list of overlapping cones,
 * IsFacingIntoWind tests the turbine's heading against each, and Update accumulates time in wind
 * and drives the turbine's enter and exit callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(WindTurbine))]
public class WindTurbinePowerSource : ItemPowerSource
{
    private WindTurbine Turbine;
    private float TimeInWind;
    List<WindCone> Winds = new List<WindCone>();

    public float TimeToCharge = 3f;
    public UnityEngine.Vector3 LocalSpaceTurbineDirection = new UnityEngine.Vector3(-1, 0, 0);
    public UnityEngine.Vector3 LocalSpaceTurbineUp = new UnityEngine.Vector3(0, 1, 0);
    public float FacingWindErrorToleranceDegrees = 15;

    public override void Start()
    {
        Turbine = GetComponent<WindTurbine>();
        base.Start();
    }

    protected override bool ShouldPowerOnPlacement()
    {
        // Placement alone never powers the turbine; Update turns it on after charging.
        return false;
    }

    void Update()
    {
        if (IsFacingIntoWind())
        { 
            // Zero time in wind marks the first facing frame, so OnEnterWind fires once per stay.
            if (TimeInWind <= 0)
                Turbine.OnEnterWind();
            // True only on the frame the total crosses TimeToCharge: with 3 seconds at 60 fps,
            // about frame 180.
            if (TimeInWind < TimeToCharge && TimeInWind + Time.deltaTime >= TimeToCharge)
                TurnOnPower(this);
            TimeInWind += Time.deltaTime;
        }
        else
        {
            // Exit callbacks run only if the turbine had been in wind.
            if (TimeInWind > 0)
            {
                Turbine.OnExitWind();
                TurnOffPower();
            }
            TimeInWind = 0f;

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        WindCone wind = other.GetComponent<WindCone>();
        // Listed once per collider entered, so overlapping triggers of one cone keep the wind
        // until the turbine has left them all.
        if (wind)
            Winds.Add(wind);
    }

    private void OnTriggerExit(Collider other)
    {
        WindCone wind = other.GetComponent<WindCone>();
        if (wind != null)
            Winds.Remove(wind);
    }
    

    private bool IsFacingIntoWind()
    {
        bool IsIntoWind = false;
        if (PowerItem.IsItemPlaced() == false)
            return false;
        
        foreach (var wind in Winds)
        {
            UnityEngine.Vector3 normalisedWindDirection = wind.GetWorldSpaceWindDirection().normalized;
            UnityEngine.Vector3 normalisedTurbineFacingWorldSpace = this.gameObject.transform.TransformDirection(LocalSpaceTurbineDirection).normalized;
            UnityEngine.Vector3 turbineUpWorldSpace = this.gameObject.transform.TransformDirection(LocalSpaceTurbineUp).normalized;
            // Wind is flattened onto the plane perpendicular to the turbine's up axis, so vertical
            // tilt is ignored.
            UnityEngine.Vector3 windDirectionProjectedOnGround = UnityEngine.Vector3.ProjectOnPlane(normalisedWindDirection, turbineUpWorldSpace).normalized;

            // The turbine counts as facing when the wind comes within the tolerance of head-on;
            // with 15 degrees the dot product must exceed cos 15°, about 0.966.
            if (UnityEngine.Vector3.Dot(-normalisedTurbineFacingWorldSpace, windDirectionProjectedOnGround) > UnityEngine.Mathf.Cos(FacingWindErrorToleranceDegrees * UnityEngine.Mathf.Deg2Rad))
            {
                IsIntoWind = true;
                break;
            }
        }
        return IsIntoWind;
    }
}
