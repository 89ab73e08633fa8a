/*
 * The waste-to-energy plant item. It counts as on a node when an ancestor of its parent is a
 * WasteToEnergyHolder with a PowerSource on it. Only there are its billboard pips shown and the
 * IsOnPowerNode animator bool set. Power on and off toggle IsPowered and the powered emitter.
 * WasteAddedStarted plays the deposit effects and stops them after depositAnimationDuration, and
 * OnDoorClose, reached through WasteToEnergyAnimTriggers, spawns the door-close effect.
 */
using UnityEngine;
using System.Collections;

public class WasteToEnergy : ItemToCarry
{
    public TogglePips billboardPips;
    public GameObject doorCloseFXPrefab;

    public float depositAnimationDuration = 4.0f;

    public EventEffects wasteAddStartEffects = new EventEffects();


    
	// Use this for initialization
	public override void Start()
    {
        base.Start();

        bool isOnNode = IsOnPowerNode();

        itemAnimator.SetBool("IsOnPowerNode", isOnNode);

        billboardPips.gameObject.SetActive(isOnNode);

        // Sets the billboard to pip 0 at start.
        SetPip(0);
    }

    public override ItemType GetItemType()
    {
        return ItemType.WasteToEnergy;
    }

    public override void ItemName()
    {
        transform.name = "WasteToEnergy";
    }

    public void WasteAddedStarted()
    {
        wasteAddStartEffects.TriggerEventEffects(this.gameObject, itemAnimator);

        // With the default 4.0, the deposit sound and particles stop 4 s after they start.
        StartCoroutine(WaitForDepositAnimEnd(depositAnimationDuration));
    }

    public override void OnNodePowerOn()
    {
        base.OnNodePowerOn();

        itemAnimator.SetBool("IsPowered", true);
        ItemPoweredEffects.SetParticleSystemEmitter(true);
        
    }

    public void SetPip(int index)
    {
        billboardPips.SetPip(index);
    }

    public void ResetPips()
    {
        billboardPips.ResetPips();
    }

    public override void OnNodePowerOff()
    {
        base.OnNodePowerOff();
        itemAnimator.SetBool("IsPowered", false);
        ItemPoweredEffects.SetParticleSystemEmitter(false);
    }

    public override void OnAttachItemToHolder()
    {
        base.OnAttachItemToHolder();

        bool isOnNode = IsOnPowerNode();

        billboardPips.gameObject.SetActive(isOnNode);
        itemAnimator.SetBool("IsOnPowerNode", isOnNode);
    }

    public override void OnTriggerPickup(Player playerInst)
    {
        base.OnTriggerPickup(playerInst);

        billboardPips.gameObject.SetActive(false);
        // Pips are hidden and the node bool cleared on pickup, before the holder changes.
        itemAnimator.SetBool("IsOnPowerNode", false);

        ItemPoweredEffects.StopSound();
        ItemPoweredEffects.SetParticleSystemEmitter(false);

    }

    public void OnDoorClose()
    {
        // The copy is parented to the plant's holder and given the prefab's local pose, so it
        // appears at the same place relative to that holder.
        GameObject door = Instantiate(doorCloseFXPrefab) as GameObject;
        door.transform.parent = transform.parent;
        door.transform.localPosition = doorCloseFXPrefab.transform.localPosition;
        door.transform.localRotation = doorCloseFXPrefab.transform.localRotation;
    }
    
    IEnumerator WaitForDepositAnimEnd(float duration)
    {
        yield return new WaitForSeconds(duration);

        wasteAddStartEffects.StopSound();
        wasteAddStartEffects.DisableEventParticles();
    }

    private bool IsOnPowerNode()
    {
        // Needs a parent. The holder and the PowerSource must be on the same object.
        WasteToEnergyHolder holder = transform.parent.GetComponentInParent<WasteToEnergyHolder>();

        if (holder != null)
        {
            return holder.GetComponent<PowerSource>() != null;
        }

        return false;
    }


}
