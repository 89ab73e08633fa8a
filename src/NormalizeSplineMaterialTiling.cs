/*
 * Sets a material's horizontal tiling from the parent's Spline length so the texture repeats once
 * every tileInterval units.
 */
using UnityEngine;

public class NormalizeSplineMaterialTiling : MonoBehaviour
{
    private Spline _spline;
    public Renderer matRenderer;
    public int materialIndex = 0;
    public bool useSharedMaterial = false;
    public float tileInterval = 1.0f;
    
    void Start()
    {
        _spline = transform.parent.GetComponent<Spline>();
        Vector2 scale = GetMaterial(materialIndex).mainTextureScale;
        // For example, a 10-unit spline with tileInterval 2 gives an x tiling of 5; the y tiling
        // is kept.
        GetMaterial(materialIndex).mainTextureScale = new Vector2(_spline.Length / tileInterval, scale.y);
    }

    private Material GetMaterial(int index)
    {
        Material mat;
        mat = matRenderer.sharedMaterials[index];
        if (!useSharedMaterial)
            mat = matRenderer.materials[index];
        return mat;
    }
}
