/*
 * Keeps a golem frozen until it is tapped, then plays its stand-up and makes it tappable again
 * after EntranceTime. A second tap within WaitTime makes it salute, turn toward the camera each
 * frame and vanish with a poof after SaluteTime. Without a second tap it crumbles.
 */
using UnityEngine;
using System.Collections;

public class Golem : MonoBehaviour 
{

	public SkinnedMeshRenderer GolemMesh;
	public float EntranceTime = 5;		
	public float WaitTime = 6;
    public float RotationSpeed = 180;
	public float SaluteTime = 7;
	[HideInInspector]
	public Transform World;
	public ParticleSystem Poof;

    private bool Active = false;
	private bool Saluting = false;
	
	private Animator Anim; 

	void Start () 
	{
		World = LevelManager.Inst.world.transform;
		Anim = GetComponent<Animator>();
		
		// Animator speed 0 holds the pose until the first tap.
		Anim.speed = 0;
	}

	void OnTap ()
    {	
		if (!Active)
		{
	    	Active = true;
	    	Anim.speed = 1;
			collider.enabled = false;
			
			StartCoroutine("StandUp");
		}
		else
		{
		    Salute ();
		}
	}

    void Update ()
	{
	    if (Saluting)
        {
			Vector3 UpDir = transform.position - World.transform.position;
			// The up axis runs from the world centre, and the camera direction is flattened onto
			// the plane normal to it, so the golem turns only about its own up.
			Vector3 HeadingDir = Vector3.ProjectOnPlane(Camera.main.transform.position - transform.position,UpDir);
            Quaternion lookRotation = Quaternion.LookRotation(HeadingDir, UpDir);

            transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, Time.deltaTime * RotationSpeed);
		}

	}
	
	
	private IEnumerator StandUp()
	{
	    yield return new WaitForSeconds(EntranceTime);
		OnStandUp();
		collider.enabled = true;
	}
	
	private void OnStandUp()
	{
	    StartCoroutine("WaitForTap");	  
		Vector3 TempSize = GetComponent<BoxCollider>().size;
		// Doubling the box height, say from 1 to 2, enlarges the tap target once the golem is
		// standing.
		TempSize.y *= 2;
		GetComponent<BoxCollider>().size = TempSize;
	}
	
	private IEnumerator WaitForTap()
	{
	    yield return new WaitForSeconds(WaitTime);
		if (!Saluting)
		{
		    collider.enabled = false;
		    Anim.SetTrigger("Crumble");
		}
	}
	
	private IEnumerator Disappear()
	{
	    yield return new WaitForSeconds(SaluteTime);
			
		GolemMesh.enabled = false;	
		Poof.Play();
	}
	
	private void Salute()
	{
	    Anim.SetTrigger("Salute");
		collider.enabled = false;
		
		StartCoroutine("Disappear");
		Saluting = true;
	}
}
