/*
 * Drives a spline-following creature through INACTIVE, ACTIVATED, WAIT, EXITING and DONE. Activate
 * shows and enables it. Reaching WaitPercentOfSpline sets the target speed to zero and starts a
 * WaitTime timeout. A tap during the wait cancels that timeout and runs TapExit, while the timeout
 * runs StartExit. The virtual hooks let subclasses add behaviour at each step.
 */
using UnityEngine;
using System.Collections;

public class MagicCreature : SplineFollowingMovement 
{
	public float Speed = 3;
    public float WaitPercentOfSpline = 0.5f;
    public float WaitTime = 7;
    public SkinnedMeshRenderer CreatureMeshRenderer;
    public Animator CreatureAnimator;
    
    protected bool ShouldUpdateMovement = true;
    protected EMagicCreatureState State = EMagicCreatureState.INACTIVE;

    protected enum EMagicCreatureState
    {
        INACTIVE,
        ACTIVATED,
        WAIT,
        EXITING,
        DONE
    };

	
	public override void Start () 
	{
		base.Start();
        CreatureMeshRenderer.enabled = false;
        // Nothing in this class raises TargetSpeed above zero.
        TargetSpeed = CurrentSpeed = 0;
	}
	
	void Update () 
	{
        DoBaseUpdate();
    }

    protected void DoBaseUpdate()
    {
        // Leaving ACTIVATED here means the wait starts only once, although the position stays past
        // the mark.
        if (State == EMagicCreatureState.ACTIVATED && SplinePosition >= WaitPercentOfSpline)
        {
            TargetSpeed = 0;
            State = EMagicCreatureState.WAIT;
            StartedWaiting();
        }

        // This check ignores State, so once past 0.95 ReachedEndOfPath runs every frame.
        if (SplinePosition > 0.95f)
        {
            ReachedEndOfPath();
        }

        if (ShouldUpdateMovement)
            UpdateMovement();
    }

    void OnTap()
    {
        if (State == EMagicCreatureState.INACTIVE)
        {
            Activate();
        }

        // Activate moves to ACTIVATED, not WAIT, so one tap cannot both activate and exit.
        if (State == EMagicCreatureState.WAIT)
        {
            // Stops the timeout so it does not start the exit again later.
            StopCoroutine("WaitForTap");
            TapExit();
        }
	}

    protected virtual void StartedWaiting()
    {
        StartCoroutine("WaitForTap");
    }

    protected virtual void TapExit()
    {
        CreatureMeshRenderer.enabled = false;
        State = EMagicCreatureState.DONE;
    }

    protected virtual void ReachedEndOfPath()
    {
        CreatureMeshRenderer.enabled = false;
        State = EMagicCreatureState.DONE;
    }

    protected virtual void StartExit()
    {
        if (State != EMagicCreatureState.EXITING)
        {
            State = EMagicCreatureState.EXITING;
        }
    }

    IEnumerator WaitForTap()
    {
        yield return new WaitForSeconds(WaitTime);
        StartExit();
    }
    
    public void Activate()
    {
        if (State == EMagicCreatureState.INACTIVE)
        {
            State = EMagicCreatureState.ACTIVATED;
            CreatureMeshRenderer.enabled = true;
            collider.enabled = true;
            OnActivate();
        }
    }

    protected virtual void OnActivate()
    {

    }


}
