/*
 * A carried item that acts as a device on a power node and as a plain brick elsewhere.
 * IsOnPowerNode says it is on a node when an ancestor of its parent has a PowerSource and no
 * ancestor has a Car. That test picks which pickup and place effects play, enables its collider
 * and sets the animator bools IsOnPowerSource and IsPowered. While it sits on a node, its pickup
 * animation trigger carries a suffix; attaching it to the player removes the suffix again.
 */
using UnityEngine;

public class CarbonCapture : ItemToCarry
{
    private Collider _collider;

    public string delaySuffix = "WithWait";

    public EventEffects ItemBrickPickup = new EventEffects();
    public EventEffects ItemBrickPlace = new EventEffects();

    public override void Start()
    {
        base.Start();

        _collider = GetComponent<Collider>();
        // The collider stays off until the item is attached to a power node and goes off again on
        // pickup.
        _collider.enabled = false;
    }

    public override ItemType GetItemType()
    {
        return ItemType.CarbonCapture;
    }

    public override void ItemName()
    {
        transform.name = "CarbonCapture";
    }

    public void PullLever()
    {
        itemAnimator.SetTrigger("PullLever");
    }

    public override void OnTriggerPickup(Player playerInst)
    {
        base.OnTriggerPickup(playerInst);


        _collider.enabled = false;


        ItemPlacedEffects.DisableEventParticles();
        ItemPoweredEffects.DisableEventParticles();
    }

    protected override void PlayItemPlaceTriggeredEffects()
    {
        // IsOnPowerNode reads the current parent, so the effect chosen depends on where the item
        // is when the trigger fires.
        if (IsOnPowerNode())
        {
            ItemPlaceTriggeredEffects.TriggerEventEffects(this.gameObject, itemAnimator);
        }
        else
        {
            ItemBrickPlace.TriggerEventEffects(this.gameObject, itemAnimator);
        }
    }

    protected override void PlayItemPickupTriggeredEffects()
    {
        if (IsOnPowerNode())
        {
            ItemPickupTriggeredEffects.TriggerEventEffects(this.gameObject, itemAnimator);
        }
        else
        {
            ItemBrickPickup.TriggerEventEffects(this.gameObject, itemAnimator);
        }
    }

    public override void OnAttachItemToHolder()
    {
        base.OnAttachItemToHolder();

        if (IsOnPowerNode())
        {
            // For example "Pickup" becomes "PickupWithWait". The Replace in OnAttachItemToPlayer
            // removes every occurrence, so repeated appends are all undone there.
            pickupAnimTriggerName = pickupAnimTriggerName + delaySuffix;
            // The effects block plays its own copy of the trigger name, so it must be updated
            // along with the field.
            ItemPickupTriggeredEffects.AnimationTrigger = pickupAnimTriggerName;



            _collider.enabled = true;
            SetAnimPropBool("IsOnPowerSource", true);
        }

        
    }

    /// <summary>
    /// Skips the call when no child Animator was found in Start.
    /// </summary>
    private void SetAnimPropBool(string prop, bool value)
    {
        if (itemAnimator != null)
        {
            itemAnimator.SetBool(prop, value);
        }
    }

    public override void OnAttachItemToPlayer(Player playerInst)
    {
        base.OnAttachItemToPlayer(playerInst);


        // With a "WithWait" suffix, "PickupWithWait" goes back to "Pickup"; a name without the
        // suffix stays as it is.
        pickupAnimTriggerName = pickupAnimTriggerName.Replace(delaySuffix, string.Empty);
        ItemPickupTriggeredEffects.AnimationTrigger = pickupAnimTriggerName;



        SetAnimPropBool("IsOnPowerSource", false);
    }

    public override void OnNodePowerOn()
    {
        base.OnNodePowerOn();
        SetAnimPropBool("IsPowered", true);
    }

    public override void OnNodePowerOff()
    {
        base.OnNodePowerOff();
        SetAnimPropBool("IsPowered", false);
        ItemPoweredEffects.DisableEventParticles();
    }

    private bool IsOnPowerNode()
    {
        bool result = false;

        // Needs a parent: transform.parent is used directly, so a root object throws here.
        if (transform.parent.GetComponentInParent<PowerSource>() != null && transform.parent.GetComponentInParent<Car>() == null)
        {
            result = true;
        }

        return result;
    }


}
