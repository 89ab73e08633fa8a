/*
 * A waste item that a WasteToEnergy holder can consume. SetDepositAnimation swaps the place
 * trigger for the deposit trigger, and WasteDeposited plays the grind effects and destroys the
 * pellet.
 */
using UnityEngine;


public class WastePellet : ItemToCarry
{
    public GameObject[] meshVariants;
    public GameObject placeholderMesh;

    [HideInInspector]
    public int currentIndex;

    public string wasteDepositAnimTrigger = "WasteToEnergyDeposit";

    public EventEffects wasteGrindedEffects = new EventEffects();

    public override ItemType GetItemType()
    {
        return ItemType.Waste;
    }

    public override void ItemName()
    {
        transform.name = "Waste";
    }

    public void SetDepositAnimation()
    {
        // Replaces the place trigger for good; nothing in this class sets the old one back.
        placeAnimTriggerName = wasteDepositAnimTrigger;
    }

    public void WasteDeposited()
    {
        // Effects start before Destroy; Destroy takes effect at the end of the frame, so this call
        // still completes.
        wasteGrindedEffects.TriggerEventEffects(this.gameObject, null);

        Destroy(this.gameObject);
    }
}
