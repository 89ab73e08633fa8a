/*
 * Scrolls the main texture of one of this renderer's materials by speedX and speedY per second.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
	public float 						speedX = 0.5f;
	public float 						speedY = 0;
	private Vector2 					offset = new Vector2();
	public int 							materialIndex = 0;
	public bool 						useSharedMaterial = true;
	
	// *****************************************************************************
	
	void Update () {		
		// The offset grows without wrapping: at speedX 0.5 it reaches 1.5 after 3 s.
		offset.x += speedX * Time.deltaTime;
		offset.y += speedY * Time.deltaTime;
		
		GetMaterial(materialIndex).SetTextureOffset("_MainTex", offset);
	}

	// *****************************************************************************
	
	Material GetMaterial(int index)
	{
		Material mat;
		mat = renderer.sharedMaterials[index];
		// With useSharedMaterial set, the shared material is changed, so other renderers using it
		// scroll too.
		if(!useSharedMaterial)
			mat = renderer.materials[index];
		return mat;
	}
}
