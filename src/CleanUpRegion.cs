using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CleanUpRegion : PowerSource
{
	public enum MaterialLerpMode
	{
		AllProperites,
		UVSafeLerp
	}
	
    public float transitionDuration = 1.0f;
	public MaterialLerpMode lerpMode = MaterialLerpMode.AllProperites;

    public List<MaterialTransition> regionMaterials;
    public List<GameObject> cleanUpObjects;
    private List<CleanUpTrigger> _eventTriggers;

    public override void Start()
    {
        // remove null values for regionMaterials and cleanUpObjects
        regionMaterials.RemoveAll(item => item == null);
        cleanUpObjects.RemoveAll(item => item == null);

        if (regionMaterials.Count == 0)
            Debug.LogError("Region Materials are not defined!!!", gameObject);


        // Must run before base.Start, which may power the region and call TriggerAllGameObjects,
        // and that needs _eventTriggers.
        SetupRegionGameObjects();
        base.Start();
    }

    /// <summary>
    /// Once cleaned, the region stays powered. Turning off is ignored.
    /// </summary>
    public override void TurnOffPower()
    {
        // cleanUpRegion cant turn off
    }

    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        TriggerAllGameObjects();
    }

    /// <summary>
    /// Set all CleanUpTriggers got trigger cleanup
    /// </summary>
    void TriggerAllGameObjects()
    {
        for (int i = 0, count = _eventTriggers.Count; i < count; i++)
        {
            if (_eventTriggers[i] != null)
            {
                _eventTriggers[i].SetCleanUpRegion(this);
                _eventTriggers[i].TriggerCleanUp();
            }
        }

        AnimateMaterialBlending();
    }

    private void SetupRegionGameObjects()
    {
        _eventTriggers = new List<CleanUpTrigger>();

        for (int i = 0, count = cleanUpObjects.Count; i < count; i++)
        {
            GameObject cleanUpObject = cleanUpObjects[i];
            // Disable the shader on the shader object and enable the start Material
            SetGoToMaterialInstance(cleanUpObject);

            // find all event triggers in the game objects
            _eventTriggers.AddRange(cleanUpObject.GetComponentsInChildren<CleanUpTrigger>());
        }
    }

    /// <summary>
    /// Loop through game object and set their material to the start Material located in the _regionMaterials field
    /// </summary>
    public void SetGoToMaterialInstance(GameObject go)
    {
        // Find all renderers
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>();

        // Assign and instance from _RegionMaterial
        for (int j = renderers.Length, i = 0; i < j; i++)
        {
            // Renderers whose shared material matches no startMaterial are left unchanged.
            AssignMatchingMaterialToRenderer(renderers[i]);
        }
    }

    /// <summary>Iterate the _RegionMaterial and look for a material that matchs the renderer material and then create a new clone instance of it</summary>
    private void AssignMatchingMaterialToRenderer(Renderer renderer)
    {
        for (int j = regionMaterials.Count, i = 0; i < j; i++)
        {
            Material startMaterial = regionMaterials[i].startMaterial;
            if (renderer.sharedMaterial == startMaterial)
            {
                // Puts the per-transition clone on the renderer, so tweening the clone changes
                // only these renderers and leaves the shared start asset alone.
                renderer.sharedMaterial = regionMaterials[i].GetStartMaterialClone();
                break;
            }
        }
    }

    /// <summary>Sets the colors to go to the end color shader</summary>
    private void AnimateMaterialBlending()
    {
        Hashtable multiTweenArgs = new Hashtable();

        multiTweenArgs.Add("time", transitionDuration);
        multiTweenArgs.Add("from", 0.0f);
        multiTweenArgs.Add("to", 1.0f);
        // iTween calls this method by name on this gameObject with values from 0 to 1 over
        // transitionDuration, so renaming UpdateMaterialLerp breaks the blend.
        multiTweenArgs.Add("onupdate", "UpdateMaterialLerp");
        multiTweenArgs.Add("easeType", iTween.EaseType.easeInOutSine);

        iTween.ValueTo(gameObject, multiTweenArgs);
    }

    private void UpdateMaterialLerp(float t)
    {
        for (int j = regionMaterials.Count, i = 0; i < j; i++)
        {
            if (lerpMode == MaterialLerpMode.AllProperites)
            {
                LerpAllMaterialProperites(regionMaterials[i], t);
            }
            else if (lerpMode == MaterialLerpMode.UVSafeLerp)
            {
                UVSafeMaterialLerp(regionMaterials[i], t);
            }


        }
    }

    /// <summary>
    /// This function will move the material transition through all common material properties, using the cleanupregion inspector
    /// to determine start and end material.
    /// </summary>
    private void LerpAllMaterialProperites(MaterialTransition materialTransition, float t)
    {
        materialTransition.GetStartMaterialClone().Lerp(materialTransition.startMaterial, materialTransition.endMaterial, t);
    }

    /// <summary>
    /// This function will only lerp the uv safe color properties for our shader, unless you use a custom texture (I don't see a resaon).
    /// </summary>
    private void UVSafeMaterialLerp(MaterialTransition materialTransition, float t)
    {
        LerpColorProperty(materialTransition, "_Color", t);
        LerpColorProperty(materialTransition, "_SpecColor", t);
    }

    private void LerpColorProperty(MaterialTransition materialTransition, string propertyName, float t)
    {
        Color betweenCol = Color.Lerp(materialTransition.startMaterial.GetColor(propertyName), materialTransition.endMaterial.GetColor(propertyName), t);
        materialTransition.GetStartMaterialClone().SetColor(propertyName, betweenCol);
    }
}
