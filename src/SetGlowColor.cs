using UnityEngine;

/// <summary>
/// Tints a glow renderer with the material configured for an item type.
/// </summary>
public class SetGlowColor : MonoBehaviour {

    public ItemGlowMaterialSettings[] itemGlowSettings; 
    public Renderer glowRenderer;
    private Material _glowSource;

    public void SetGlow(ItemToCarry.ItemType type)
    {
        Material material = GetMaterial(type);

        // Each new type gets its own material copy so alpha edits do not change the shared asset;
        // the same type again keeps its copy.
        if (material != null && _glowSource != material)
        {
            _glowSource = material;
            glowRenderer.material = Instantiate(material) as Material;
        }

		// Reading .material may also create a per-renderer instance if none exists; alpha is
		// forced to fully opaque.
		Color color = glowRenderer.material.color;
		color.a = 1.0f;
		glowRenderer.material.color = color;
    }

    private Material GetMaterial(ItemToCarry.ItemType type)
    {
        for (int i = 0; i < itemGlowSettings.Length; i++)
        {
            ItemGlowMaterialSettings itemGlowMaterialSetting = itemGlowSettings[i];
            if (itemGlowMaterialSetting.type == type)
            {
                return itemGlowMaterialSetting.material;
            }
        }

        Debug.Log("Could not find material matching type: " + type, gameObject);
        return null;
    }
}
