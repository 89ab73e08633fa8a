/*
 * Moves a powered object along a CarPath by a normalized position from 0 to 1, and the remembered
 * position is also its current one. A controller must call StartMovement before SetSplinePosition.
 * That method clamps the request, stops it short of the nearest closed gate, places the transform,
 * and then reports a reached end or a blocking gate back to the controller. Power changes go to
 * the same controller. Movement also drives a sound event, an RTPC value scaled by per-call
 * distance, optional particles and an optional world rotation lock.
 */
using UnityEngine;

public class Car : PowerSource
{
    public CarPath carPath;

    [HideInInspector]
    public CarController controller;

    [Tooltip("Wether to lock the car's position when the player is walking")]
    public bool LockWhenPlayerWalks = false;

    [Tooltip("Wether to lock the world's rotation when car is moving")]
    public bool LockWorldRotation = false;

    [Tooltip("The event to play when the object starts to move")]
    public AkEvent StartMovingEvent = null;

    [Tooltip("The event to play when the objects stops moving")]
    public AkEvent StopMovingEvent = null;

    [Tooltip("The RTPC audio value name to increase/decrease with the object's velocity")]
    public string ObjectMovingAudioValue = "Track_Object_Velocity";

    [Tooltip("Particle System to play when car is moving")]
    public ParticleSystem MovingParticleSystem;

    /// <summary>
    /// RTPC multiplier: the distance moved in one call times this value, so a step of 0.005 sends
    /// 10. Start sends the full value.
    /// </summary>
    public const float MAX_AUDIO_ATTENUATION_PARAM = 2000.0f;

    private float lastKnownDistanceTravelled = 0;
    /// <summary>
    /// Current normalized position; it is -1 only until Start computes it from the transform.
    /// </summary>
    private float previousPosition = -1.0f;

    private bool bIsMoving = false;
    private bool bIsPlayingSound = false;
    /// <summary>
    /// Guards Start, which CarController.Start calls directly and Unity calls again, so the setup
    /// runs only once.
    /// </summary>
    private bool bInitialized = false;

	private NavNode[] childNavNodes;

    public override void Start()
    {
		// This sits outside the guard, so the child node list is fetched again on each Start call.
		childNavNodes = GetComponentsInChildren<NavNode>();
	
        if (!bInitialized)
        {
            base.Start();
            if (carPath == null)
            {
                Debug.LogWarning("Car " + gameObject.name + " does not have a car path set");
            }

            previousPosition = carPath.CalculateSplinePosition(transform.position);
            SetSplinePositionInternal(previousPosition);

            AkSoundEngine.SetRTPCValue(ObjectMovingAudioValue, MAX_AUDIO_ATTENUATION_PARAM, gameObject);

            bInitialized = true;
        }
    }

    public virtual void OnDestroy()
    {
        if(bIsPlayingSound)
        {
            StopMoveSound();
        }
    }
	
	public virtual void Update()
    {
        if(bIsPlayingSound)
        {
            // Uses the distance from the latest SetSplinePosition call, not a per-second speed, so
            // the value depends on how often the controller moves the car.
            AkSoundEngine.SetRTPCValue(ObjectMovingAudioValue, lastKnownDistanceTravelled * MAX_AUDIO_ATTENUATION_PARAM, gameObject);
        }
    }
	
	public float GetSplinePosition()
	{
		return previousPosition;
	}

	public void SetSplinePosition(float SplinePosition)
    {
        // Only a moving car accepts positions, so a controller has to call StartMovement first.
        if (!bIsMoving)
        {
            Debug.LogWarning("Attempting to set spline position of car when not in the movement state");
            return;
        }

        // A locked car ignores the request completely and keeps its last travelled distance.
        if(LockWhenPlayerWalks && LevelManager.isPlayerWalking())
        {
            return;
        }

        SplinePosition = Mathf.Clamp(SplinePosition, 0, 1);
        // May pull the target back to a closed gate's clearance edge, so the end checks below use
        // the adjusted value.
        CarPathGateNode gate = GateCheck(ref SplinePosition);

        SetSplinePositionInternal(SplinePosition);

        // Fires only on the call that crosses onto an end. From 0.98, a request of 1.03 clamps to
        // 1 and sets this flag, but a later call from 1 to 1 does not. Both flags compare with the
        // old position, so previousPosition is updated only after them.
        bool bHitEnd = SplinePosition >= 1.0f && previousPosition < 1.0f;
        bool bHitBeginning = SplinePosition <= 0f && previousPosition > 0f;

        lastKnownDistanceTravelled = Mathf.Abs(SplinePosition - previousPosition);
        previousPosition = SplinePosition;

        if(bHitEnd)
        {
            controller.OnReachedEndOfSpline();
        }
        else if(bHitBeginning)
        {
            controller.OnReachedBeginningOfSpline();
        }

        // A gate report comes after any end report made in the same call.
        if(gate != null)
        {
            controller.OnBlockedByGate(gate);
        }
    }

    /// <summary>
    /// Gates come in travel order, so the first closed one found is the nearest. It moves the
    /// target to that gate's clearance edge, for example gate 0.5 with clearance 0.05 gives 0.45
    /// going forward. A gate the car already sits inside does not block it.
    /// </summary>
    private CarPathGateNode GateCheck(ref float SplinePosition)
    {
        CarPathGateNode ClosestBlockingGate = null;
        System.Collections.Generic.List<CarPathGateNode> Gates = carPath.GetGates(previousPosition, SplinePosition);
        foreach(CarPathGateNode Gate in Gates)
        {
            if(!Gate.IsGateOpen() && !carPath.IsWithinGateClearance(previousPosition, Gate))
            {
                if (previousPosition < SplinePosition )
                {
                    SplinePosition = Gate.SplinePosition - Gate.SplineClearance;
                }
                else
                {
                    SplinePosition = Gate.SplinePosition + Gate.SplineClearance;
                }
                ClosestBlockingGate = Gate;
                break;
            }
        }

        return ClosestBlockingGate;
    }

	private void SetSplinePositionInternal(float SplinePosition)
	{
        SplinePosition = Mathf.Clamp(SplinePosition, 0, 1);
        gameObject.transform.position = carPath.GetPositionOnSpline(SplinePosition);
        gameObject.transform.rotation = carPath.GetOrientationOnSpline(SplinePosition);
	}
	
	private void PlayMoveSound()
	{
		if(StartMovingEvent != null)
        {
            // The flag is set only when a start event exists. Without one, Update never drives the
            // RTPC and OnDestroy sends no stop event.
            bIsPlayingSound = true;
            StartMovingEvent.HandleEvent(gameObject);
        }
	}

    private void StopMoveSound()
    {
        // Cleared even when there is no stop event, so Update stops sending RTPC values.
        bIsPlayingSound = false;
        if (StopMovingEvent != null)
        {
            StopMovingEvent.HandleEvent(gameObject);
        }
    }
    
	/// <summary>
	/// Pairs with EndMovement, which undoes the rotation lock, sound and particles started here.
	/// </summary>
	public void StartMovement()
	{
		bIsMoving = true;
        if (LockWorldRotation)
        {
            LevelManager.SetWorldRotationLock(true);
        }

		PlayMoveSound();
		
		if(MovingParticleSystem != null)
        {
            MovingParticleSystem.Play();
        }
	}
	
	public void EndMovement()
	{
		bIsMoving = false;
        if (LockWorldRotation)
        {
            LevelManager.SetWorldRotationLock(false);
        }

        StopMoveSound();
		
		if(MovingParticleSystem != null)
        {
            MovingParticleSystem.Stop();
        }
	}

	public bool IsMoving()
	{
		return bIsMoving;
	}
	
	public bool CheckNodeTraversal()
	{
		foreach(NavNode node in childNavNodes)
		{
			if (node.isBeingTraversed)
			{
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// Relies on controller having been assigned by CarController.Start.
    /// </summary>
    public override void OnPoweredOn()
    {
        base.OnPoweredOn();
        controller.OnPoweredOn();
    }

    public override void OnPoweredOff()
    {
        base.OnPoweredOff();
        controller.OnPoweredOff();
    }
}
