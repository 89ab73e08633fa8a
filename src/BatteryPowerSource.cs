using UnityEngine;

[RequireComponent(typeof(Battery))]
public class BatteryPowerSource : ItemPowerSource
{
    /// <summary>
    /// Amount of charges the battery has
    /// </summary>
    public int numCharges = 0;

    /// <summary>
    ///  Number of charges the battery can hold max
    /// </summary>
    public int numMaxCharges = 1;

    /// <summary>
    /// Only run power if we have a charge the item was pickup not placed
    /// </summary>
    protected override bool ShouldPowerOnPlacement()
    {
        // A battery sitting in a charger does not power outputs. It also needs at least one charge
        // and some output to feed.
        return numCharges > 0 && !GetComponentInParent<BatteryCharger>() && HasAnyPowerOutputs();
    }
    
    public override void Start()
    {
        base.Start();

        if (numCharges > 0)
        {
            ((Battery)PowerItem).OnBatteryCharged();
        }
    }

    /// <summary>
    /// Input from a charger refills the battery instead of powering its outputs. RemoveInput
    /// ignores chargers for the same reason.
    /// </summary>
    public override void TurnOnPower(PowerSource input)
    {
        // Battery can be powered through charger or nodes
        if (input is BatteryCharger)
        {
            chargeBattery();   
        }
        else
        {
            base.TurnOnPower(input);
        }
    }

    public override void RemoveInput(PowerSource powerSource)
    {
        if (!(powerSource is BatteryCharger))
            base.RemoveInput(powerSource);
    }

    public override void TurnOffPower()
    {
        // A charge is used only when an active power session ends. Turning off a battery that is
        // not powered costs nothing.
        if (IsPowered) 
        {
            // NumCharges can only equate to positive values
            numCharges = Mathf.Clamp((numCharges - 1), 0, numMaxCharges);

            if (numCharges == 0)
            {
                ((Battery)PowerItem).OnBatteryDischarged();
            }
        }

        base.TurnOffPower();
    }

    /// <summary> Sets the number of charges the battery has; clamped between 0 and NumMaxCharges</summary>
    /// <param name="InCharges"></param>
    public void SetCharges(int InCharges)
    {
        numCharges = Mathf.Clamp(InCharges, 0, numMaxCharges);
    }

    /// <summary>
    /// Recharges the battery
    /// </summary>
    public void chargeBattery()
    {
        ((Battery)PowerItem).OnBatteryCharged();
        numCharges = numMaxCharges;
    }
}
