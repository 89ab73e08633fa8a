/*
 * Serializable pairing of an item type with a material, editable in Unity's inspector.
 */
using UnityEngine;

[System.Serializable]
public class ItemGlowMaterialSettings {

	public ItemToCarry.ItemType type;
	public Material material;
	
}
