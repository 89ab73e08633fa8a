/*
 * At start, gives each material the render queue at the same index of renderQueue.
 */
using UnityEngine;

public class SetShaderRenderQueue : MonoBehaviour {
	
	public Material[]  materials;
	public int[ ]	   renderQueue;
	
	// Use this for initialization
	void Start () {
		for ( int i = 0; i < materials.Length; i++)
		{
			materials[i].renderQueue = renderQueue[i];
		}
	}
}
