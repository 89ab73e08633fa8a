using UnityEngine;

public class LitBySunEdge : MonoBehaviour
{	
	public SunEdge Sun;
	
	void Update()
	{
		if (Sun != null)
		{
			MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer renderer_ in renderers)
			{
				Material mat = renderer_.sharedMaterial;
				
				// A name ending in "(Clone)" shows this renderer already owns an instance, so
				// reading .material again would allocate a new one each frame.
				bool is_clone = (mat != null) && mat.name.Contains("(Clone)");
				
				// if shared material hasn't changed since last frame, avoid creating a new material
				if (!is_clone)
				{
					mat = renderer_.material;
				}
				
				Sun.ApplySunEdgeMaterialProperties(mat);
			}
		}
	}
}
