using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Navigable node whose links can change at run time through IConnectable.
/// </summary>
public class NavNode : GenericPoweredNode, IConnectable
{
    // Create a delegate for a NodeEvent
    public delegate void NodeEvent();

    // Event used to hook "NavNodeHandler" and call it
    public NodeEvent onPlayerOnNode;

    // All the nodes we are connected to
    public List<NavNode> ConnectedNodes;

    /// <summary>
    /// Route finding and tap lookup both skip nodes with this set to false.
    /// </summary>
    public bool canNavigate = true;

    /// <summary>
    /// Set only while a route is being searched, then reset to null.
    /// </summary>
    [HideInInspector]
    public NavNode RouteParent;

    private bool _isBeingTraversed;
    public bool isBeingTraversed
    {
        get { return _isBeingTraversed; }
        set
        {
            if (value == true)
            {
                SetDebugDisplay(Color.cyan, 0.075f);
            }
            else
            {
                SetDebugDisplay(Color.blue, 0.03f);
            }

            _isBeingTraversed = value;
        }
    }

    // Intiliaze all needed variable and initial values
    public NavNode()
        : base()
    {
        ConnectedNodes = new List<NavNode>();
    }

    // Update this node with data from another node
    public override void UpdateFromOtherNode(GenericNode OtherNode)
    {
        base.UpdateFromOtherNode(OtherNode);
        
        // Check if the other node we are updating from is the same type as this node
        if (typeof(NavNode).IsAssignableFrom(OtherNode.GetType()))
        {
            // Cast the OtherNode to the appropriate type
            NavNode TempNode = (NavNode)OtherNode;

            // Validate the cast was successful
            if (TempNode != null)
            {
                // Copy cached nodes in THIS node is same as OTHER node
                List<NavNode> ConnectedNodesCopy = new List<NavNode>();
                ConnectedNodesCopy.AddRange(TempNode.ConnectedNodes);
                ConnectedNodes = ConnectedNodesCopy;
            }
        }
    }


    public virtual void PlayerOnNode(Player PlayerInst)
    {
        if (onPlayerOnNode != null)
        {
            onPlayerOnNode();
        }
    }

    public virtual void PlayerLeftNode(Player PlayerInst)
    {

    }

    public override bool CanNavigate()
    {
        return canNavigate;
    }

    /// <summary>
    /// Adds null when the connection is not a NavNode, and adds duplicates if called twice.
    /// </summary>
    public void AddConnection(IConnectable connection)
    {
        NavNode other = connection as NavNode;
        ConnectedNodes.Add(other);
    }

    public void RemoveConnection(IConnectable connection)
    {
        NavNode other = connection as NavNode;
        ConnectedNodes.Remove(other);
    }

    public bool Contains(IConnectable connection)
    {
        NavNode other = connection as NavNode;
        return ConnectedNodes.Contains(other);
    }
}
