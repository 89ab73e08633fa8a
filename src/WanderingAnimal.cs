/*
 * Wanders along a spline, pausing at random intervals for random lengths of time. A startle, from
 * a tap when CanBeStartled or from a HerdLeader, makes it run in a random direction for
 * StartledTime before it walks again. Speeds are set in world units and converted to spline
 * parameter per second.
 */
using UnityEngine;
using System.Collections;

public class WanderingAnimal : SplineFollowingMovement 
{
	
	private bool Paused = false;
	private bool Startled = false;
	
	public float WanderSpeed = 1;
    private float WanderSpeedAdjusted;
	public float RunSpeed = 10;
    private float RunSpeedAdjusted;

    private float NextPauseTime = 0;
    private float PauseUntilTime = 0;
    
    private float StartledUntilTime = 0;
	
	public bool Pauses = true;
    public AkEvent TappedSound;
    public MinMax PauseInterval;
    public MinMax PauseWaitTime;
    public float StartledTime = 3;
    public bool CanBeStartled;

    [System.Serializable]
    public struct MinMax
    {
        public float Min;
        public float Max;
    }

    private Animator Anim;
	
	public override void Start ()
    {
		base.Start();
		
		// Dividing by spline length turns world speed into spline parameter per second. For
		// example, speed 1 on a 50-unit spline gives 0.02, which is a full pass in 50 s.
		WanderSpeedAdjusted = AdjustSpeedForSplineLength(WanderSpeed);
        RunSpeedAdjusted = AdjustSpeedForSplineLength(RunSpeed);
        
        // -1 marks a zero-length spline: the animal stays at rest and the conversion is retried
        // once after a quarter second.
        if (WanderSpeedAdjusted == -1 || RunSpeedAdjusted == -1)
        {            
            WanderSpeedAdjusted = RunSpeedAdjusted = 0;
            StartCoroutine("TryAdjustingSpeedAgain");
        }
		 
		NextPauseTime = Time.time + Random.Range(PauseInterval.Min, PauseInterval.Max);
		
		TargetSpeed = WanderSpeedAdjusted;
		CurrentSpeed = 0;
        Anim = GetComponent<Animator>();
	}

    IEnumerator TryAdjustingSpeedAgain()
    {
        yield return new WaitForSeconds(0.25f);
		WanderSpeedAdjusted = AdjustSpeedForSplineLength(WanderSpeed);
        RunSpeedAdjusted = AdjustSpeedForSplineLength(RunSpeed);

        TargetSpeed = WanderSpeedAdjusted;
        CurrentSpeed = 0;
    }
	
	void Update () 
	{
		if (Paused && Time.time > PauseUntilTime)
		    ResumeMovment();
			
		if (Startled && Time.time > StartledUntilTime)
		{
		    Startled = false;
			Anim.SetTrigger("Walk");
		    TargetSpeed = WanderSpeedAdjusted;
		    NextPauseTime = Time.time + Random.Range(PauseInterval.Min, PauseInterval.Max);
		}
		
		// There is no pause while startled or already paused, and none at all when Pauses is off.
		if (Time.time > NextPauseTime && !Startled && !Paused && Pauses)
	    	PauseMovement();

    	UpdateMovement();
    }

    void OnTap ()
    {
		if (CanBeStartled)
			HasBeenStartled();
    }
	
	public void HasBeenStartled()
	{
	    Startled = true;
		// Clearing Paused stops a resume from cutting the run short.
		Paused = false;
		
		TargetSpeed = RunSpeedAdjusted;
		// Setting CurrentSpeed as well skips easing, so the run starts at full speed.
		CurrentSpeed = RunSpeedAdjusted;

	    StartledUntilTime = Time.time + StartledTime;
			
		// Nothing here resets GoingBackwards, so the chosen direction outlasts the startle.
		GoingBackwards = (Random.Range(0f,1f) > 0.5f);
		
		Anim.SetTrigger("Run");
        
        if (TappedSound)
            TappedSound.HandleEvent(gameObject);
	}

    private void PauseMovement()
    {
		Anim.SetTrigger("Pause");
	    Paused = true;
	    TargetSpeed = 0;
        PauseUntilTime = Time.time + Random.Range(PauseWaitTime.Min, PauseWaitTime.Max);
    }

    private void ResumeMovment()
    {
	    Paused = false; 
	    TargetSpeed = WanderSpeedAdjusted;
		NextPauseTime = Time.time + Random.Range(PauseInterval.Min, PauseInterval.Max);
		Anim.SetTrigger("Walk");
    }

}
