using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps taps to nodes and finds the route with the fewest steps between nodes.
/// </summary>
public class NodePathTraverser : MonoBehaviour
{
    // A list of all nav nodes in the level
    private List<NavNode> _allNodes = new List<NavNode>();
    public List<NavNode> AllNodes
    {
        get { return _allNodes; }
    }

    // The current node the player is on
    private NavNode currentNode = null;

    // LayerMask that blocks the player from traversing the world
    public LayerMask blockTraverserLayers;

    public List<GameObject> _extraWorldObjects = new List<GameObject>();

    private Puzzle _PuzzleInst;
    public float distanceFromNodeThreshold = 3f;

    private NavNode _lastDestinationNode;
    public NavNode LastDestinationNode
    {
        get { return _lastDestinationNode; }
    }

    private Vector3 _lastClosestHitPoint;
    public Vector3 LastClosestHitPoint
    {
        get { return _lastClosestHitPoint; }
    }

    // This needs to be called to supply the nodes in the world to navigate
    public void SetWoldPathNodes(List<NavNode> allNodes, Puzzle puzzleInst)
    {
        _allNodes = allNodes;
        _PuzzleInst = puzzleInst;
    }

    // Checks if the layer is in the LayerMask "blockTraverserLayers"
    private bool CheckLayerMask(GameObject go)
    {
        // Convert layer number to layer mask
        int layerMask = 1 << go.layer;

        // Check if this layer is in "blockTraverserLayers"
        if ((blockTraverserLayers.value & layerMask) > 0)
        {
            return true;
        }

        return false;
    }

    // This object has to belong to the world mesh or the waypoint mesh
    private bool IsWorldObject(GameObject InGameObject)
    {
        if (_PuzzleInst.gameObject == InGameObject)
        {
            return true;
        }

        // Perform the same check for all the world objects
        for (int index = 0; index < _extraWorldObjects.Count; ++index)
        {
            if (InGameObject == _extraWorldObjects[index])
            {
                return true;
            }
        }

        return false;
    }

    public virtual NavNode GetClosestNode()
    {
        // Get the tap position
        Vector2 tapPosition;
        TouchManager.GetTouchPos(0, out tapPosition);
        Vector3 castPos = new Vector3(tapPosition.x, tapPosition.y, 0);
        return GetClosestNodeByScreenPoint(castPos);
    }

    public virtual NavNode GetClosestNodeByScreenPoint(Vector3 ScreenPoint)
    {
        // Set up to convert the screen point into a world pos we can use to determine a close node
        Ray NewRay = Camera.main.ScreenPointToRay(ScreenPoint);
        // Hits within 200 units. RaycastAll gives no set order, so a blocking hit stops the scan
        // wherever it falls, even after a world hit.
        RaycastHit[] hitResult = Physics.RaycastAll(NewRay, 200);

        int count = hitResult.Length;

        Vector3 closestPoint = Vector3.zero;
        float closestDistSq = float.MaxValue;

        // Find a hit on the world but before that
        // Check if we have blocking layers that we need to check
        // If a blocking layer is hit, no world point is used
        bool bHitWorld = false;

        for (int hitIdx = 0; hitIdx < count; ++hitIdx)
        {
            GameObject hitGO = hitResult[hitIdx].collider.gameObject;

            // Check if we have blocked
            if (CheckLayerMask(hitGO))
            {
                // A blocking hit clears any world point found so far and the tap selects no node.
                bHitWorld = false;
                break;
            }

            // Try the first hit
            if (IsWorldObject(hitGO))
            {
                // Keep track of any hit point that minimizes the distance between the two points
                if ((hitResult[hitIdx].point - Camera.main.transform.position).sqrMagnitude < closestDistSq)
                {
                    // Update minimal DistSqared
                    closestDistSq = (hitResult[hitIdx].point - Camera.main.transform.position).sqrMagnitude;

                    // Update closest Point
                    closestPoint = hitResult[hitIdx].point;

                    // We hit the World so set the bool to true
                    bHitWorld = true;
                }
            }
        }

        NavNode closestNode = null;
        if (bHitWorld)
        {
            closestNode = GetClosestNodeByWorldPoint(closestPoint);
        }

        return closestNode;
    }

    /// <summary>
    /// Nearest navigable node, or null when it is farther than distanceFromNodeThreshold (3 units
    /// means 3.1 away gives null).
    /// </summary>
    public virtual NavNode GetClosestNodeByWorldPoint(Vector3 WorldPoint)
    {
        // Loop through all the nodes
        NavNode closestNode = null;
        float closestDistSq = float.MaxValue;

        for (int CurNavNodeIndex = 0; CurNavNodeIndex < _allNodes.Count; ++CurNavNodeIndex)
        {
            NavNode candidateNode = _allNodes[CurNavNodeIndex];

            // Skip this node if we can't navigate it
            if (candidateNode.canNavigate == false)
            {
                continue;
            }

            if ((candidateNode.transform.position - WorldPoint).sqrMagnitude < closestDistSq)
            {
                closestDistSq = (candidateNode.transform.position - WorldPoint).sqrMagnitude;
                closestNode = candidateNode;
            }
        }

        if (closestNode != null)
        {
            float distFromNode = (WorldPoint - closestNode.transform.position).magnitude;
            if (distFromNode > distanceFromNodeThreshold)
            {
                closestNode = null;
            }
        }

        // Recorded even when null, so LastDestinationNode shows the most recent lookup result.
        SetLastNodePoint(closestNode, WorldPoint);

        return closestNode;
    }

    public void SetLastNodePoint(NavNode node, Vector3 point)
    {
        _lastDestinationNode = node;
        _lastClosestHitPoint = point;
    }

    private void ResetTraversedNodes(List<NavNode> Nodes)
    {
        for (int NodeIndex = 0; NodeIndex < Nodes.Count; ++NodeIndex)
        {
            Nodes[NodeIndex].RouteParent = null;
        }
    }

    /// <summary>
    /// An empty list when the destination got no parent, meaning it was never reached.
    /// </summary>
    private List<NavNode> ResolveRoute(NavNode Destination)
    {
        List<NavNode> outputRoute = new List<NavNode>();
        // this means we found a route
        if (Destination.RouteParent != null)
        {
            // walk back from the destination through the parents
            for (NavNode node = Destination; node != null; node = node.RouteParent)
            {
                outputRoute.Add(node);
            }

            outputRoute.Reverse();
        }

        // return the final route
        return outputRoute;
    }

    // Find the cheapest route from SourceNode to DestinationNode
    public virtual List<NavNode> CheapestNodesForRoute(NavNode Source, NavNode Destination)
    {
        List<NavNode> returnNodes = new List<NavNode>();

        // Check if both are valid
        if (Source != Destination && Source != null && Destination != null)
        {
            List<NavNode> traversedNodes = new List<NavNode>();
            traversedNodes.Add(Source);

            // Start constructing route to destination from nodes provided through FindClosestNode
            for (int i = 0; i < traversedNodes.Count; i++)
            {
                NavNode node = traversedNodes[i];

                // if the only node we have is the destination node that's what we want
                if (node == Destination)
                {
                    break;
                }

                // Assign parent to perhaps have a valid path to reach the destination
                foreach (NavNode connectedNode in node.ConnectedNodes)
                {
                    // Make sure the connected node is valid
                    // Check if we can navigate 
                    // If we check our traverses
                    if (connectedNode != null
                        && connectedNode.CanNavigate()
                        && connectedNode != Source
                        && connectedNode.RouteParent == null)
                    {
                        connectedNode.RouteParent = node;
                        traversedNodes.Add(connectedNode);
                    }
                }
            }

            // The route has to be read before the reset, since that clears the parents it walks.
            returnNodes = ResolveRoute(Destination);

            // Make sure we reset the traversal path after we are done
            ResetTraversedNodes(traversedNodes);
        }

        // Resolve the route and return a list of nodes
        return returnNodes;
    }

    // Called when we reach a new node
    public void OnNewNode(NavNode node)
    {
        if (currentNode != node)
        {
            currentNode = node;
        }
    }
}
