/*
 * Tints water meshes from a start material toward an end material as pumping progresses, and
 * reports whether its linked water source holds water. Start swaps each matching renderer's
 * material for the start-material clone, and TransitionMaterial tweens a fraction through
 * SetMaterialTransition, which writes blended colours into that clone.
 */
using UnityEngine;
using System.Collections;

public class WaterTreatmentPlantPowerSource : PowerSource
{
	public WaterPowerSource waterSource;

	public MaterialTransition[] transitionMaterials;
	public GameObject[] waterObjects;

	// Use this for initialization
	public override void Start ()
	{
		base.Start();
		SetupMaterials();
	}

	private void SetupMaterials()
	{
		foreach(GameObject waterObject in waterObjects)
		{
			SetGoToMaterialInstance(waterObject);
		}
	}

	public bool IsInWater()
	{
		if(waterSource != null && !waterSource.IsWaterEmpty)
		{
			return true;
		}
		return false;
	}

	public void TransitionMaterial(int numPumped, int totalPumpsNeeded)
	{
		// For 2 of 3 pumps, from is 0.33 and to is 0.67; the clamps keep both between 0 and 1.
		float from = Mathf.Clamp((float)(numPumped - 1) / totalPumpsNeeded, 0.0f, 1.0f);
		float to = Mathf.Clamp((float)numPumped / totalPumpsNeeded, 0.0f, 1.0f);

		Hashtable hash = new Hashtable();
		hash.Add("time", 0.3f);
		hash.Add("from", from);
		hash.Add("to", to);
		// iTween calls this method by name on this object with each tweened value over 0.3
		// seconds.
		hash.Add("onupdate", "SetMaterialTransition");

		iTween.ValueTo(gameObject, hash);
	}

	void SetGoToMaterialInstance(GameObject go)
	{
		// Gather all meshes from the given game objects
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		for(int i = 0, c = renderers.Length; i < c; ++i)
		{
			AssignMatchingMaterialToRenderer(renderers[i]);
		}
	}

	void AssignMatchingMaterialToRenderer(Renderer renderer)
	{
		for(int i = 0, c = transitionMaterials.Length; i < c; ++i)
		{
			Material mat = transitionMaterials[i].startMaterial;

			// Check if the renderer material is the original ("dirty") material
			if(renderer.sharedMaterial == mat)
			{
				// Use an instance of that material
				renderer.sharedMaterial = transitionMaterials[i].GetStartMaterialClone();
				// Only the first matching transition is applied to a renderer.
				break;
			}
		}
	}

	// Lerp between the start and end tint colors
	void SetMaterialTransition(float t)
	{
		for(int i = 0, c = transitionMaterials.Length; i < c; ++i)
		{
			MaterialTransition mt = transitionMaterials[i];
			
			// color
			LerpColorProperty(mt, "_Color", t);
			// spec color
			LerpColorProperty(mt, "_SpecColor", t);
		}
	}

	// Lerp color
	private void LerpColorProperty(MaterialTransition materialTransition, string propertyName, float t)
	{
		Color lerpedColor = Color.Lerp(materialTransition.startMaterial.GetColor(propertyName), materialTransition.endMaterial.GetColor(propertyName), t);
		// Colours are read from the unchanged start and end materials and written to the clone, so
		// blends never compound.
		materialTransition.GetStartMaterialClone().SetColor(propertyName, lerpedColor);
	}
}
