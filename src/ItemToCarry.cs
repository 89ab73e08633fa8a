/*
 * The abstract base for every carried item. It tracks whether the item is picked up, attached to
 * the player, and whether its powered effects have already played. A pickup runs OnTriggerPickup
 * and then OnAttachItemToPlayer; a placement runs OnTriggerPlacement, and the holder later calls
 * OnAttachItemToHolder. Each stage plays an EventEffects set through a virtual Play hook that
 * subclasses replace, and attaching to a player or holder also notifies any PowerSource on the
 * same object. Looping sounds are stopped on disable and when a scene unload starts.
 */
using UnityEngine;

public abstract class ItemToCarry : MonoBehaviour
{
    public enum HoldingType
    {
        /// <summary>
        /// Items like Batteries can be carried in one hand
        /// </summary>
        OneHanded = 0,
        /// <summary>
        /// Items like Wind Turbines need to be carried with two hands
        /// </summary>
        TwoHanded,
        /// <summary>
        /// Items that can not be carried by the player, those won't support a HoldingState class
        /// </summary>
        None
    };

    public enum AttachmentBones
    {
        LeftHand = 0,
        RightHand,
        Back,
        Head,
    };

    /// <summary>
    /// MAX comes after the real types; ItemHolder uses it as the default PickupItemType.
    /// </summary>
    public enum ItemType
    {
        SolarPanel = 0,
        Battery,
        WindTurbine,
        Waste,
        CarbonCapture,
        EnergyCube,
        WaterTreatment,
        WasteToEnergy,
        MAX
    };

    /// <summary>
    /// Held pose saved and loaded by the methods in the region at the end.
    /// </summary>
    [HideInInspector]
    public Vector3 DefaultHeldLocalPosition;
    [HideInInspector]
    public Vector3 DefaultHeldLocalScale;
    [HideInInspector]
    public Vector3 DefaultHeldLocalEuler;

    [HideInInspector]
    public Transform NodeTransform = null;

    [HideInInspector]
    public bool isAttachedToPlayer;

    /// <summary>
    /// Set true by OnTriggerPickup and false by OnTriggerPlacement; PlayItemPickupEffects and
    /// subclasses read it.
    /// </summary>
    protected bool ItemPickedUp = false;

    /// <summary>
    /// Limits powered effects to one play per power cycle; OnNodePowerOff clears it.
    /// </summary>
    protected bool PoweredAudioPlayed = false;



    public abstract ItemType GetItemType();
    public abstract void ItemName();

    protected Animator itemAnimator;
    
    private bool _canPickupItem = true;
    
    public HoldingType holdingType = HoldingType.None;
    public AttachmentBones attachToBone = AttachmentBones.RightHand;
    
    public string placeAnimTriggerName = string.Empty;
    public string pickupAnimTriggerName = string.Empty;
    
    public EventEffects ItemPickupTriggeredEffects = new EventEffects();
    public EventEffects ItemPickupEffects = new EventEffects();
    public EventEffects ItemPlaceTriggeredEffects = new EventEffects();
    public EventEffects ItemPlacedEffects = new EventEffects();
    public EventEffects ItemPoweredEffects = new EventEffects();
    
    protected virtual void OnEnable()
    {
        // Requires SceneManager.Inst to exist on enable; OnDisable removes the same handler,
        // keeping the pair balanced.
        SceneManager.Inst.onSceneUnLoadStarted += this.UnLoadLevelTransition;
    }

    protected virtual void OnDisable()
    {
        SceneManager.Inst.onSceneUnLoadStarted -= this.UnLoadLevelTransition;
        // A disabled item stops its loops so they do not keep playing while hidden.
        StopAllLoopingSounds();
    }

    private void UnLoadLevelTransition()
    {
        StopAllLoopingSounds();
    }

    /// <summary>
    /// Empty here; subclasses with loops override it.
    /// </summary>
    protected virtual void StopAllLoopingSounds()
    {

    }

    // Use this for initialization
	public virtual void Start ()
	{
        // The first child Animator, or the item's own; it may be null, and several subclasses use
        // it without a check.
        itemAnimator = GetComponentInChildren<Animator>();


        // If the item starts out placed on a holder, notify its power source.
        if (transform.parent && transform.parent.GetComponentInParent<ItemHolder>())
        {
            // Attached as a placed item is, once every Start of this frame has run.
            Invoke("OnAttachItemToHolder", 0f);
        }
	}

    public bool IsItemPlaced()
    {
        // An item that was never touched counts as placed, unless it was given to the player.
        return !this.ItemPickedUp && !isAttachedToPlayer;
    }

    public bool canPickupItem
	{
		get { return _canPickupItem; }
		set { _canPickupItem = value; }
	}

    public virtual void OnNodePowerOn()
    {
        PlayItemPoweredEffects();
    }

    public virtual void OnNodePowerOff()
    {
        PoweredAudioPlayed = false;
    }

    public virtual void OnTriggerPickup(Player playerInst)
    {
        ItemPickedUp = true;
        PlayItemPickupTriggeredEffects();
    }

    public virtual void OnTriggerPlacement(Player playerInst)
    {
        ItemPickedUp = false;
        PlayItemPlaceTriggeredEffects();
    }

    public virtual void OnAttachItemToPlayer(Player playerInst)
    {
        // Plays only when ItemPickedUp is set, so attaching to a player without a prior pickup
        // trigger is silent.
        PlayItemPickupEffects();

        PowerSource powerSource = GetComponent<PowerSource>();

        if (powerSource)
        {
            powerSource.OnItemPickedUp();
        }
    }

    public virtual void OnAttachItemToHolder()
    {
        // Effects play first, then the PowerSource is told; isAttachedToPlayer is cleared last.
        PlayItemPlacedEffects();

        NotifyPowerPlaced();
        isAttachedToPlayer = false;
    }

    private void NotifyPowerPlaced()
    {
        PowerSource powerSource = GetComponent<PowerSource>();

        if (powerSource)
        {
            powerSource.OnItemPlaced();
        }
    }

    protected virtual void PlayItemPickupEffects()
    {
        if ( ItemPickedUp )
        {
            ItemPickupEffects.TriggerEventEffects(this.gameObject, itemAnimator);   
        }
    }

    protected virtual void PlayItemPlaceTriggeredEffects()
    {
        ItemPlaceTriggeredEffects.TriggerEventEffects(this.gameObject, itemAnimator);
    }

    protected virtual void PlayItemPickupTriggeredEffects()
    {
        ItemPickupTriggeredEffects.TriggerEventEffects(this.gameObject, itemAnimator);
    }

    protected virtual void PlayItemPlacedEffects()
    {
        ItemPlacedEffects.TriggerEventEffects(this.gameObject, itemAnimator);
    }

    protected virtual void PlayItemPoweredEffects()
    {
        if (!PoweredAudioPlayed)
        {
            // For example, power on, power on again, power off, power on plays the effects on the
            // first and third power on only.
            ItemPoweredEffects.TriggerEventEffects(this.gameObject, itemAnimator);

            PoweredAudioPlayed = true;
        }
    }
    

    #region Audio Helpers

    protected void PlayItemSound(AkEvent InItemSound)
    {
        if (InItemSound != null)
        {
            InItemSound.HandleEvent(this.gameObject);
        }
    }

    #endregion


    #region Default Hold Transform Save/Load

    /// <summary>
    /// Restores the held pose saved by SaveHeldDefaultTransform; all three values are local to the
    /// current parent.
    /// </summary>
    public void LoadHeldDefaultTransform()
    {
        transform.localEulerAngles = DefaultHeldLocalEuler;
        transform.localPosition = DefaultHeldLocalPosition;
        transform.localScale = DefaultHeldLocalScale;
    }
    
    public void SaveHeldDefaultTransform()
    {
        DefaultHeldLocalEuler = transform.localEulerAngles;
        DefaultHeldLocalPosition = transform.localPosition;
        DefaultHeldLocalScale = transform.localScale;
    }

    #endregion

}
