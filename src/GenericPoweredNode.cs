/*
 * Declares a power on/off hook and a node base whose default reaction to power changes does
 * nothing.
 */
using UnityEngine;

public interface IPoweredNode
{
    void PowerNode(bool bHasPower);
}

public class GenericPoweredNode : GenericNode, IPoweredNode 
{

    public virtual void PowerNode(bool bHasPower)
    {
        
    }
	
}
