/*
 * A navigation node that only records whether it last received power.
 */
using UnityEngine;

public class TownNode : NavNode
{
    public bool bPowered;

    public override void PowerNode(bool bHasPower)
    {
        bPowered = bHasPower;
    }
}
