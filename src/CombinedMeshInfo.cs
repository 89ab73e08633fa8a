/*
 * Holds data only: a list of combined mesh objects and a list of source records, each listing
 * source objects and mesh asset names.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombinedMeshInfo : MonoBehaviour
{
	[System.Serializable]
	public class CombinedMeshSourceInfo
	{
		public List<GameObject> SourceObjects = new List<GameObject>();
		public List<string> MeshAssetNames = new List<string>();
	}
	
	public List<GameObject> CombinedMeshes = new List<GameObject>();
	public List<CombinedMeshSourceInfo> CombinedMeshSources = new List<CombinedMeshSourceInfo>();
};
