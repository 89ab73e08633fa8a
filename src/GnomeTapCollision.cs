/*
 * Relays taps to the parent gnome and keeps this collider enabled only while that gnome is
 * dancing.
 */
using UnityEngine;

public class GnomeTapCollision : MonoBehaviour 
{
	public Gnome ParentGnomeScript;
	
	void OnTap ()
    {	
		ParentGnomeScript.Tapped();
	}
	
	void Update ()
	{
	    if (ParentGnomeScript.IsDancing())
	    {
	    	if (!collider.enabled)
	    	    collider.enabled = true;
	    }
	    else
	    {
	    	if (collider.enabled)
	    	    collider.enabled = false;
	    }
	}
}
