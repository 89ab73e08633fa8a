/*
 * Tracks a puzzle's town nodes and judges completion by whether every one is powered. When
 * RenderTemporaryPaths is set, Start flood-fills the navigation graph from the starting node plus
 * unlinked DynamicLink nodes into PuzzleNodes, then draws a line for each connection; otherwise
 * PuzzleNodes stays empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Puzzle : MonoBehaviour
{
	public NavNode StartingNode;
	public bool RenderTemporaryPaths;
	public Transform tempPathsPrefab;
	private List<LineRenderer> tempPaths;
	private List<NavNode> _puzzleNodes = new List<NavNode>();
	private List<TownNode> TownNodes = new List<TownNode>();

	public List<NavNode> PuzzleNodes
	{
		get { return _puzzleNodes; }
	}

	// Use this for initialization
	public virtual void Start ()
	{
		// Every TownNode in the scene counts toward completion, not only those reached by the
		// flood fill.
		TownNodes.AddRange(FindObjectsOfType<TownNode>());

		if (RenderTemporaryPaths)
		{
			List<NavNode> openNodes = GetOpenNodes();
			_puzzleNodes = new List<NavNode>();
			// Each node is taken from the front, stored, and its unseen neighbours appended, so
			// each reachable node is visited once.
			while (openNodes.Count > 0)
			{
				NavNode currentNode = openNodes[0];
				openNodes.RemoveAt(0);
				_puzzleNodes.Add(currentNode);
				for (int i = 0; i < currentNode.ConnectedNodes.Count; i++)
				{
					NavNode connectedNode = currentNode.ConnectedNodes[i];
					if (connectedNode
					    && !openNodes.Contains(connectedNode)
					    && !_puzzleNodes.Contains(connectedNode))
					{
						openNodes.Add(connectedNode);
					}
				}
			}

			tempPaths = new List<LineRenderer>();
			DrawDebugTempPath();
		}
	}

	List<NavNode> GetOpenNodes()
	{
		List<NavNode> openNodes = new List<NavNode>();
		openNodes.Add(StartingNode);
		List<NavNode> allNodes = LevelManager.Inst.NodePathTraverser.AllNodes;
		for (int i = 0; i < allNodes.Count; i++)
		{
			NavNode node = allNodes[i];
			// DynamicLink nodes not already joined to the start are seeded too, so parts
			// disconnected from it are still collected.
			if ((node.GetComponent<DynamicLink>() != null)
			    && !node.ConnectedNodes.Contains(StartingNode))
			{
				openNodes.Add(node);
			}
		}

		return openNodes;
	}

	public List<TownNode> GetTownNodes()
	{
		return TownNodes;
	}

	void DrawDebugTempPath()
	{
		int numberOfPaths = tempPaths.Count;
		for (int i = 0; i < numberOfPaths; i++)
		{
			Destroy(tempPaths[i].gameObject);
		}

		tempPaths = new List<LineRenderer>();
		foreach (NavNode node in _puzzleNodes)
		{
			foreach (NavNode connectedNode in node.ConnectedNodes)
			{
				if (connectedNode != null)
				{
					Transform tempPath = Instantiate(tempPathsPrefab) as Transform;
					LineRenderer lineRenderer = tempPath.GetComponent<LineRenderer>();
					lineRenderer.SetPosition(0, Vector3.up * 0.0f);
					// The far end is converted into the node's local space because the line is
					// parented to that node; point 0 stays at its origin.
					Vector3 pos = node.transform.worldToLocalMatrix.MultiplyPoint(connectedNode.transform.position);
					lineRenderer.SetPosition(1, pos);
					tempPath.parent = node.transform;
					tempPath.localPosition = new Vector3(0.0f, 0.03f, 0.0f);
					tempPath.localRotation = Quaternion.identity;
					tempPath.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					tempPaths.Add(lineRenderer);
				}
			}
		}
	}

	public virtual bool IsPuzzleComplete()
	{
		// With no town nodes the loop never runs and the puzzle counts as complete.
		bool complete = true;
		foreach (TownNode node in TownNodes)
		{
			if (!node.bPowered)
			{
				complete = false;
				break;
			}
		}
		return complete;
	}
}
