/*
 * Shows a unicorn on the first tap, and once EnterAnimationTime has passed it waits WaitTime
 * seconds for another tap. A tap in that window powers RegionToClean and exits; the timeout exits
 * without it. Exit disables the collider and, after ExitAnimationTime, hides the mesh with a poof.
 * Taps during the entrance do nothing.
 */
using UnityEngine;
using System.Collections;

public class Unicorn : MonoBehaviour 
{
    public SkinnedMeshRenderer UnicornMesh;
	public float EnterAnimationTime = 4;	
	public float ExitAnimationTime = 4;	
	
	public float WaitTime;
    
    public CleanUpRegion RegionToClean;
    
    public ParticleSystem Poof;    
    public AkEvent PoofEvent;   
	public GameObject RainbowFX;
    
    private bool Active = false;
    private bool Waiting = false;

	private Animator Anim; 

	void Start () 
	{
		Anim = GetComponent<Animator>();
		UnicornMesh.enabled = false;
	}

    void OnTap()
    {
		if (!Active)
		{
			UnicornMesh.enabled = true;
	        Active = true;
            StartCoroutine("WaitForEnterAnimation");		
		    Anim.SetTrigger("Enter");
			// Stops every ParticleSystem on RainbowFX and its children.
			DisableParticles(RainbowFX);
		}
		else if (Waiting)
	    {
		    // Cancels the timeout so it cannot call Exit a second time.
		    StopCoroutine("WaitForTap");
		
		    Cleanup();
		    Exit();
	    }
    }

    private void Cleanup()
    {
        RegionToClean.TurnOnPower(RegionToClean);
    }
	
	private IEnumerator WaitForEnterAnimation()
    {
        yield return new WaitForSeconds(EnterAnimationTime);
		StartWait();
    }

    private void StartWait()
    {
        StartCoroutine("WaitForTap");
		Waiting = true;
    }
	
	private IEnumerator WaitForExitAnimation()
    {
        yield return new WaitForSeconds(ExitAnimationTime);
		UnicornMesh.enabled = false;
	    Poof.Play();
        if (PoofEvent)
            PoofEvent.HandleEvent(gameObject);
    }

    private IEnumerator WaitForTap()
    {
        yield return new WaitForSeconds(WaitTime);
        Exit();
    }
	
    private void Exit()
    {
		Anim.SetTrigger("Exit");
        // Active stays true, so with Waiting cleared all later taps fall through both branches.
        Waiting = false;
        collider.enabled = false;
		
        StartCoroutine("WaitForExitAnimation");
    }
	
	private void DisableParticles (GameObject GO)
    {
        ParticleSystem[] Systems = GO.GetComponentsInChildren<ParticleSystem>();
        for (int i=0; i<Systems.Length; i++)
        {
            Systems[i].Stop();
        }
    }
}
