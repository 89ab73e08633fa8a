/*
 * Holds a start and an end material and hands out one lazily made copy of the start material,
 * which every later call reuses.
 */
using UnityEngine;

[System.Serializable]
public class MaterialTransition
{
    public Material startMaterial;
    public Material endMaterial;
    private Material _startMaterialClone;
    
    public Material GetStartMaterialClone()
    {
        if (_startMaterialClone == null)
            _startMaterialClone = Object.Instantiate(startMaterial) as Material;
        
        return _startMaterialClone;
    }
}
