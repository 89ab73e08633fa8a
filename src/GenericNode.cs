/*
 * Base node that holds a visual descriptor and can copy it from another node. By default it is not
 * navigable; subclasses override these hooks.
 */
using UnityEngine;

public class GenericNode : MonoBehaviour
{
    public NodeVisualDescriptor VisualDescriptorInst;

    public virtual void Start()
    {

    }

    // Update this node with data from another node
    public virtual void UpdateFromOtherNode(GenericNode OtherNode)
    {
        // Copies only the reference, so both nodes then share the same descriptor component.
        VisualDescriptorInst = OtherNode.VisualDescriptorInst;
    }

    public virtual bool CanNavigate()
    {
        return false;
    }

    public void SetDebugDisplay(Color color, float size)
    {
    }
}
