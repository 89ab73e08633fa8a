/*
 * A node that holds one carried item. StartItemInteract decides whether the player picks the
 * current item up or places one of type PickupItemType, and asks the Player to start that action.
 * PlaceItem parents the item to the node's visual attachment point, or to the node itself, and
 * then lets the item react. Start tints an optional SetGlowColor from PickupItemType, and the
 * tutorial lock methods switch interaction off or on.
 */
using UnityEngine;


public class ItemHolder : MonoBehaviour
{
    //Cannot be hidden because of Tutorial Steps. Grumble grumble
    public ItemToCarry Item = null;

    public bool CreateItemOnNode = false;

    /// <summary>
    /// While true, StartItemInteract returns at once, so neither pickup nor placement can start.
    /// </summary>
    private bool LockInteraction = false;
    
    	// Use this for initialization
	public virtual void Start () 
	{
		SetGlowColor glow = GetComponent<SetGlowColor>();
		if (glow != null)
		{
			glow.SetGlow(PickupItemType);
		}
	}

    public bool allowItemPlacement=true;
    public bool allowItemPickup=true;
    /// <summary>
    /// The type requested from the player through GetItemOfType when the node is empty; the glow
    /// colour in Start comes from it too.
    /// </summary>
    public ItemToCarry.ItemType PickupItemType = ItemToCarry.ItemType.MAX;
    [HideInInspector]
    public ItemToCarry.ItemType EditorPickupItemType = ItemToCarry.ItemType.MAX;

    public virtual bool HasItem()
    {
        return (Item != null);
    }

    public NodeVisualDescriptor GetVisualDescriptor()
    {
        return GetComponentInChildren<NodeVisualDescriptor>();
    }


    public virtual void StartItemInteract(Player PlayerInst)
    {
        if (LockInteraction) return;

        NodeVisualDescriptor visualDescriptor = GetVisualDescriptor();

        if (HasItem())
        {

            // Pickup needs both the node's permission and the player's agreement; if either
            // refuses, nothing happens.
            if (allowItemPickup && PlayerInst.CanPickupItem(Item))
            {
                if (visualDescriptor != null)
                {
                    // The visual object is handed over before the pickup is triggered, so the
                    // player has an interaction target when the action starts.
                    PlayerInst.SetInteractObject(visualDescriptor.GetVisualObject());
                }
                PlayerInst.TriggerItemPickup(Item);
            }
        }
        else
        {
            // The player's item is taken only when placement is allowed; otherwise HasItem stays false.
            Item = allowItemPlacement ? PlayerInst.GetItemOfType(PickupItemType) : null;

            // Item is already set here, so HasItem reports true from this point, before PlaceItem
            // runs.
            if (allowItemPlacement && Item != null)
            {
                if (visualDescriptor != null)
                {
                    PlayerInst.SetInteractObject(visualDescriptor.GetVisualObject());
                }
                PlayerInst.TriggerItemPlacement(Item);
            }
        }
    }
    public virtual void PlaceItem(ItemToCarry InItem)
    {
        NodeVisualDescriptor visualDescriptor = GetVisualDescriptor();
        
        Transform visualNodeAttachement ;

        if ( visualDescriptor != null )
        {
            visualNodeAttachement = visualDescriptor.GetVisualTransform();
        }
        else
        {
            // Without a visual descriptor, the holder's own transform is the attachment point.
            visualNodeAttachement = transform;
        }

        Item = InItem;
        // Stored on the item so it knows the transform it sits on.
        Item.NodeTransform = visualNodeAttachement;

        Item.transform.parent = visualNodeAttachement;
        // A zero local pose snaps the item exactly onto the attachment point.
        Item.transform.localPosition = Vector3.zero;
        Item.transform.localRotation = Quaternion.identity;

        // Called last, because subclass overrides inspect transform.parent to find a PowerSource,
        // a charger or a Car.
        Item.OnAttachItemToHolder();
    }

    private void OnTutorialLock()
    {
        LockInteraction = true;

    }

    private void OnTutorialUnlock()
    {
        LockInteraction = false;
    }
}
