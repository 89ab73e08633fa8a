/*
 * Tells a BatteryCharger above it in the hierarchy when the battery lands on it or is lifted off,
 * and turns its charged loop sound and particle effects on or off through OnBatteryCharged and
 * OnBatteryDischarged. Start runs the same charger check that placement runs, so a battery that
 * begins the scene on a charger is reported too. On pickup the charger is told before the base
 * pickup runs.
 */
using UnityEngine;

[RequireComponent(typeof(PowerSource))]
public class Battery : ItemToCarry
{
    public AkEvent BatteryChargedLoop;
    public EventEffects BatteryChargedEffects = new EventEffects();

	// Use this for initialization
	public override void Start ()
    {
        base.Start();
        CheckBatteryCharger();
	}

    protected override void StopAllLoopingSounds()
    {
        if (BatteryChargedLoop)
        {
            // Fades the charged loop out on a linear curve instead of cutting it; the field may be
            // unassigned, hence the check.
            BatteryChargedLoop.Stop (1, AkCurveInterpolation.AkCurveInterpolation_Linear);
        }
    }

    public override ItemType GetItemType()
    {
        return ItemType.Battery;
    }

    public override void ItemName()
    {
        transform.name = "Battery";
    }

    public void OnBatteryDischarged()
    {
        BatteryChargedEffects.DisableEventParticles();
        StopAllLoopingSounds();
    }

    public void OnBatteryCharged()
    {
        // The effects get no animator, so they only play sound and particles on this object.
        BatteryChargedEffects.TriggerEventEffects(this.gameObject, null);
        if (BatteryChargedLoop)
        {
            BatteryChargedLoop.HandleEvent(this.gameObject);
        }
    }

    public override void OnTriggerPickup(Player playerInst)
    {
        BatteryCharger batteryCharger = GetComponentInParent<BatteryCharger>();

        if ( batteryCharger )
        {
            // Runs before the base pickup, while the battery is still parented under the charger,
            // because GetComponentInParent searches the current hierarchy.
            batteryCharger.OnBatterySourceRemovedFromCharger( GetComponent<BatteryPowerSource>() );
        }

        base.OnTriggerPickup(playerInst);
    }

    public override void OnAttachItemToHolder()
    {
        // PlaceItem has already reparented the battery by the time this runs, so the parent search
        // finds the new charger, if there is one.
        CheckBatteryCharger();
        base.OnAttachItemToHolder();                
    }

    private void CheckBatteryCharger()
    {
        BatteryCharger batteryCharger = GetComponentInParent<BatteryCharger>();

        if ( batteryCharger )
        {
            batteryCharger.OnBatterySourcePlacedOnCharger( GetComponent<BatteryPowerSource>() );
        }
    }

    public override void OnTriggerPlacement(Player playerInst)
    {
        base.OnTriggerPlacement(playerInst);

    }
}
