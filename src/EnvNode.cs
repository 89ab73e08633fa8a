using UnityEngine;
using System.Linq;

/// <summary>
/// Node type that adds no data of its own; updating from another node copies only what the base
/// classes copy.
/// </summary>
public class EnvNode : GenericNode
{
    public EnvNode()
        : base()
    {
    

    }

    // Update this node with data from another node
    public override void UpdateFromOtherNode(GenericNode OtherNode)
    {
        base.UpdateFromOtherNode(OtherNode);
        
        // Check if the other node we are updating from is the same type as this node
        if (typeof(EnvNode).IsAssignableFrom(OtherNode.GetType()))
        {
            // Cast the OtherNode to the appropriate type
            EnvNode TempNode = (EnvNode)OtherNode;

            // Validate the cast was successful
            if (TempNode != null)
            {
               
            }
        }
    }

}
