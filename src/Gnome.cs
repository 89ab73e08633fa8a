/*
 * Keeps a gnome hidden until nobody has touched the screen for WaitTime seconds, then shows it
 * dancing. A touch during the dance queues an exit that OnDanceLooped carries out, and FinishExit
 * hides the gnome and restarts the countdown. Tapping the gnome while it dances turns it into the
 * mushroom for good.
 */
using UnityEngine;
using System.Collections;

public class Gnome : MonoBehaviour {
    
	public SkinnedMeshRenderer GnomeMesh;
	public GameObject Mushroom;
	public ParticleSystem Poof;
    
    public AkEvent PoofEvent;
	
	public Transform Hips;

	private float LastTouchTime;
	private bool Dancing = false;
	private bool Done = false;
	
	private bool IsMushroom = false;
	private bool PendingExit = false;
	
	public float WaitTime = 10;
	public float SpinReactionTime = 2;
	public float ExitTime = 1;
	public float MushroomYOffset = -0.25f;
	
    private Animator Anim;

	void Start ()
    {
		Anim = GetComponent<Animator>();
		GnomeMesh.enabled = false;
	    LastTouchTime = Time.time;
		// Jitters the wait by up to 10% either way, so 10 becomes a value from 9 to 11.
		WaitTime += Random.Range(-WaitTime * 0.1f, WaitTime * 0.1f);
	}

	void Update ()
	{

        // Done pauses this logic during an exit; IsMushroom is never reset, so it stops this logic
        // for good.
        if (Done || IsMushroom)
            return;

	    if (TouchManager.IsTouchHappening())
        {
            LastTouchTime = Time.time;
			// A touch while dancing only queues the exit, which happens at the next dance loop.
			if (Dancing)
			    PendingExit = true;
        }

        if (!Dancing && Time.time - LastTouchTime > WaitTime)
        {
            Dance();
        }
    }
	
	void OnTap()
	{	
	   Tapped();
	}
	
	public bool IsDancing()
	{
	    return Dancing;
	}
	
	public void Tapped ()
	{
	    if (Dancing && !IsMushroom)
		{
	    	Mushroom.transform.position = Hips.position;
	    	Mushroom.transform.localPosition += new Vector3(0,MushroomYOffset,0);	
		    GnomeMesh.enabled = false;
			Done = true;
		    Mushroom.SetActive(true);
			Anim.SetTrigger("Mushroom");
			IsMushroom = true;
		    
			Poof.Play();	
			if (PoofEvent)
		    	PoofEvent.HandleEvent(gameObject);
		}
	}

	private void Dance ()
	{
		GnomeMesh.enabled = true;
	    Dancing = true;
		Anim.SetTrigger("Enter");
	}
	
	public void OnDanceLooped ()
	{
		if (PendingExit)
		{
	   		Done = true;
	    	Exit();	
        }
	}
	
	private void Exit ()
	{
	    Anim.SetTrigger("Exit");
		StartCoroutine("FinishExit");
	}
	
	private IEnumerator FinishExit()
	{
	    yield return new WaitForSeconds(ExitTime);

		if (Dancing && !IsMushroom)
        {
            Poof.Play();
            if (PoofEvent)
                PoofEvent.HandleEvent(gameObject);
        }
	    GnomeMesh.enabled = false;
	    Dancing = false;
	    // Clearing Done and resetting LastTouchTime lets the countdown run again for another
	    // dance.
	    Done = false;
	    Anim.ResetTrigger("Exit");
	    PendingExit = false;
		LastTouchTime = Time.time;
	}
}
