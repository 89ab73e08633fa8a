/*
 * Walks a dragon through waking, breathing fire and leaving, one stage per tap. Taps after the
 * first act only while Idle, which WokeUp and FireDone set, so these outside calls gate each
 * stage. ExitDone hides the mesh and plays the poof.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {

	public SkinnedMeshRenderer DragonMesh;
    
    public ParticleSystem Fire;
	public ParticleSystem ExitPoof;
    
    public AkEvent PoofEvent;

	private bool Sleeping = true;
	private bool Idle = false;
	private bool HasBreathedFire = false;
	
	private Animator Anim; 

	void Start () 
	{
		Anim = GetComponent<Animator>();
	    
    }

	void OnTap ()
    {      
        if (Sleeping)
		{
		    Sleeping = false;
	    	Anim.SetTrigger("Awake");
		}

		// Clearing Idle keeps the exit branch below from also running on this tap.
		if (Idle && !HasBreathedFire)
		{
		    Idle = false;
			Anim.SetTrigger("Fire");
		}
		
		if (Idle && HasBreathedFire)
		{
		    Idle = false;
			Anim.SetTrigger("Exit");
			collider.enabled = false;
		}
	}
	
	public void ExitDone()
	{
	    DragonMesh.enabled = false;
		ExitPoof.Play();        
		if (PoofEvent)
		    PoofEvent.HandleEvent(gameObject);         
	}
	
	public void StartFire()
	{
	    Fire.Play();
	}

	public void FireDone()
	{
	    HasBreathedFire = true;
		Anim.ResetTrigger("Fire");
		Idle = true;
	}
	
	public void WokeUp()
	{
	    Idle = true;
	}
}
