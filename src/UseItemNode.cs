using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Node where the player uses a carried item; landing on it does not raise onPlayerOnNode.
/// </summary>
public class UseItemNode : NavNode
{
    // Create a delegate for a UseItemNodeEvent
    public delegate void UseItemNodeEvent();
    public UseItemNodeEvent onPlayerUsedItem;

    public ItemToCarry CurrentItem;
    public ItemToCarry.ItemType UseItemType;

    public List<GenericPoweredNode> NodesToPower = new List<GenericPoweredNode>();

    private PowerSource _powerSource;
    public PowerSource PowerSource
    {
        get { return _powerSource; }
    }

    public override void Start()
    {
        base.Start();
        // Looked up in Start, so PowerSource is null before Start runs or when none is attached.
        _powerSource = GetComponent<PowerSource>();
    }

    public override void UpdateFromOtherNode(GenericNode OtherNode)
    {
        base.UpdateFromOtherNode(OtherNode);
        // Check if the other node we are updating from is the same type as this node
        if (typeof(UseItemNode).IsAssignableFrom(OtherNode.GetType()))
        {
            // Cast the OtherNode to the appropriate type
            UseItemNode TempNode = (UseItemNode)OtherNode;

            // Validate the cast was successful
            if (TempNode != null)
            {
                UseItemType = TempNode.UseItemType;
            }
        }
    }

    /// <summary>
    /// Empty override, so the onPlayerOnNode event never fires here.
    /// </summary>
    public override void PlayerOnNode(Player PlayerInst)
    {
    }

    public virtual void PlayerUsedItem(Player PlayerInst)
    {
        if (onPlayerUsedItem != null)
        {
            onPlayerUsedItem();
        }
    }
}
