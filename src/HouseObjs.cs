/*
 * Pairs a town node with its last seen powered state, which HouseGrid compares against bPowered.
 */
using UnityEngine;

[System.Serializable]
public class HouseObjs
{
	public TownNode	House;
	public bool		Powered;
}
