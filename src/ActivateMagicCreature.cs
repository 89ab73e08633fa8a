/*
 * Passes a tap here on to activate the linked creature.
 */
using UnityEngine;

public class ActivateMagicCreature : MonoBehaviour 
{
	public MagicCreature CreatureToActivate;
	
	void OnTap () 
	{
        CreatureToActivate.Activate();
	}
}
