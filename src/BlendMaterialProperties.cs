/*
 * Blends a per-object copy of a material from its start state to its end state. OnEnable swaps
 * each child renderer that uses the shared start material for the clone and sets it to the start
 * state. On cleanup, a tween from 0 to 1 over duration seconds calls LerpMaterial every frame to
 * move the clone toward the end material.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class BlendMaterialProperties : CleanUpTrigger {

	public MaterialTransition materialTransition;
	public float duration = 1.0f;

	public void OnEnable()
	{
		SetGoToMaterialInstance (gameObject);
		SetStartMaterial ();
	}


	public void SetStartMaterial()
	{
		LerpMaterial (0.0f);
	}

	public void SetEndMaterial()
	{
		LerpMaterial (1.0f);
	}



	void SetGoToMaterialInstance(GameObject go)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		int rendererCount = renderers.Length;
		for(int index = 0; index < rendererCount; index++)
		{
			// Only renderers whose shared material is exactly startMaterial get the clone, so
			// others keep their own material.
			if(renderers[index].sharedMaterial == materialTransition.startMaterial)
			{
				renderers[index].sharedMaterial = materialTransition.GetStartMaterialClone();
			}
		}
	}

	public override void TriggerCleanUp()
	{
		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("time", duration);
		hash.Add("onupdate", "LerpMaterial");
		iTween.ValueTo(gameObject, hash);
	}

	void LerpMaterial(float t)
	{
		// t runs from 0 (start material) to 1 (end material); for example, 0.5 gives the halfway
		// blend.
		materialTransition.GetStartMaterialClone().Lerp(materialTransition.startMaterial, materialTransition.endMaterial, t);
	}
}
