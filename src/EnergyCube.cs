/*
 * A carried item that adds only its type and object name to the base item.
 */
using UnityEngine;

public class EnergyCube : ItemToCarry
{
    public override ItemType GetItemType()
    {
        return ItemType.EnergyCube;
    }

    public override void ItemName()
    {
        transform.name = "EnergyCube";
    }
}
