/*
 * Sets this renderer's sorting layer to layerName each time it is enabled.
 */
using UnityEngine;

public class SetLayer : MonoBehaviour {
	
	public string layerName;

	void OnEnable () {
		renderer.sortingLayerName = layerName;
	}
}
