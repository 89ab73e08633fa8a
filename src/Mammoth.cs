/*
 * Plays the trumpet animation trigger each time this object is tapped.
 */
using UnityEngine;

public class Mammoth : MonoBehaviour 
{
    private Animator Anim;
	
	void Start () 
	{
		Anim = GetComponent<Animator>();
	}
	
	void OnTap ()
	{
		Anim.SetTrigger("Trumpet");
	}
}
