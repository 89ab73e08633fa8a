/*
 * Looks up a prefab by item type, scanning ItemPrefabs in order and returning the first non-null
 * entry whose ItemToCarry reports that type, or null.
 */
using UnityEngine;

public class PickupItemManager : MonoBehaviour
{
    public GameObject[] ItemPrefabs;

    public GameObject GetItemPrefab(ItemToCarry.ItemType type)
    {
        foreach (GameObject prefab in ItemPrefabs)
        {
            if (prefab != null)
            {
                if (prefab.GetComponent<ItemToCarry>().GetItemType() == type)
                {
                    return prefab;
                }
            }
        }

        return null;
    }
}
