using UnityEngine;

/// <summary>
/// Node holding an item to pick up; MAX marks that no item type is set.
/// </summary>
public class ItemPickupNode : NavNode
{
    public ItemToCarry ActualPickupItem;
    public bool allowItemPlacement = true;

    public ItemToCarry.ItemType PickupItemType = ItemToCarry.ItemType.MAX;
    [HideInInspector]
    public ItemToCarry.ItemType curPickupItem = ItemToCarry.ItemType.MAX;

    public override void UpdateFromOtherNode(GenericNode OtherNode)
    {
        base.UpdateFromOtherNode(OtherNode);
        // Check if the other node we are updating from is the same type as this node
        if (typeof(ItemPickupNode).IsAssignableFrom(OtherNode.GetType()))
        {
            // Cast the OtherNode to the appropriate type
            ItemPickupNode TempNode = (ItemPickupNode)OtherNode;

            // Validate the cast was successful
            if (TempNode != null)
            {
                PickupItemType = TempNode.PickupItemType;
            }
        }
    }

    public override void PlayerOnNode(Player PlayerInst)
    {
        base.PlayerOnNode(PlayerInst);
    }
}
