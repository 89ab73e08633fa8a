/*
 * Turns finger drags into a spin of this world object that carries on and decays after release,
 * and can also swing a chosen target toward the camera. OnDragStart records the first drag point
 * and starts the turning sound, OnDrag sets RotationAxis and AngularSpeed from each pair of drag
 * points, and OnDragEnd hands the last speed to Update. Update damps that speed until it dies out,
 * fires the stop sound, and applies the rotation each frame, either through ReceiverObject or to
 * this transform. Any drag cancels the RotateWorld coroutine, and LockRotation pins the speed at
 * zero.
 */
using UnityEngine;
using System.Collections;

public class ArcballRotation : MonoBehaviour {

	public ArcballReceiver ReceiverObject;
	public bool bFreeRotation = true;
	/// <summary>
	/// Speeds closer to zero than this, in either sign, count as zero both when set and while
	/// decaying.
	/// </summary>
	private const float ANGULAR_SPEED_EPSILON = 0.01f;
	private const float MAX_ANGULAR_SPEED = 10f;

	public Vector3 FixedRotationAxis = Vector3.up;
	public float TouchWorldPositionDepth = 10.0f;
	public float TouchWorldPositionStretchFactor = 2f;
	private Vector3 LastDragLocation;
	/// <summary>
	/// Decay rate per second: one second of spin-down multiplies the speed by e^-4.18, about 0.015,
	/// so 10 falls to about 0.15.
	/// </summary>
	private float SpinFriction=4.18f;
	private bool bSpindown=true;
	private bool bWorldTurnSoundPlaying=false;

	[Tooltip("The event to play when starting to turn the world")]
  	public AkEvent StartTurningWorldEvent;

	[Tooltip("The event to play when world turning stops")]
  	public AkEvent StopTurningWorldEvent;

	[Tooltip("The RTPC audio value name to increase/decrease with world turning velocity")]
	public string TurnWorldAudioValue = "Planet_Velocity";
	
	public float RotationSpeed = 2.0f; //Speed of rotation with buttons
	
	private bool bLockRotation;
	private Vector3 RotationAxis;
	private float AngularSpeed;
	
	public bool LockRotation
    {
	    get
	    {
	      return bLockRotation;
	    }
	
	    set
	    {
	      bLockRotation = value;
	      // Zeroing here stops a spin already in progress, and setAngularSpeed keeps it at zero
	      // while locked.
	      if (bLockRotation)
	      {
	        AngularSpeed = 0.0f;
	      }
	    }
	}
	
	public float VerticalOffset=7f, HorizontalOffset=0f; //will make the plannet rotation fitting the camera angle
	private Vector3 CamTarget;
	
	void Start () {
		AngularSpeed = 0.0f;
		RotationAxis = Vector3.zero;
		// Taken once, so later camera moves do not change where RotateWorld aims.
		CamTarget = Camera.main.transform.position + Vector3.up * VerticalOffset + Vector3.right * HorizontalOffset;
	}
	
	public void RotateWorldToTarget(Transform Target){
		if(Target){
			StopAllCoroutines();
			StartCoroutine("RotateWorld", Target);
		}
	}
	
	IEnumerator RotateWorld(Transform Target){ //Rotate arcball planet towards specific target
			// Axis perpendicular to both the target's and the aim point's offsets from this
			// object, fixed for the whole coroutine.
			Vector3 CrossVector = Vector3.Cross(Target.position - transform.position, CamTarget - transform.position);
		
			float NewAngle = Mathf.Abs(AngleAroundAxis(CamTarget.normalized, Target.position.normalized, CrossVector));
			
			// Each frame turns by a share of the remaining angle, so motion slows near the end:
			// with 30 degrees left, RotationSpeed 2 and a 0.016 s frame, the step is 0.96 degrees.
			// The loop ends at 1 degree or less.
			while(NewAngle > 1f){
				NewAngle = Mathf.Abs(AngleAroundAxis(CamTarget.normalized, Target.position.normalized, CrossVector));
				transform.RotateAround(transform.position, CrossVector, RotationSpeed * Time.deltaTime * NewAngle );
				yield return new WaitForEndOfFrame();
			}
	}
		
	public void OnDestroy()
    {
      if (bWorldTurnSoundPlaying)
      {
        bWorldTurnSoundPlaying = false;
        if (StopTurningWorldEvent)
        {
          StopTurningWorldEvent.HandleEvent(gameObject);
        }
      }
    }

	/// <summary>
	/// Returns the signed angle from DirA to DirB in the plane perpendicular to Axis, within
	/// -180..180, positive when their cross product points along Axis.
	/// </summary>
	public static float AngleAroundAxis (Vector3 DirA, Vector3 DirB, Vector3 Axis) {
	    // Project A and B onto the plane orthogonal target axis
	    DirA = DirA - Vector3.Project (DirA, Axis);
	    DirB = DirB - Vector3.Project (DirB, Axis);
	     
	    // Find (positive) angle between A and B
	    float angle = Vector3.Angle (DirA, DirB);
	     
	    // Return angle multiplied with 1 or -1
	    return angle * (Vector3.Dot (Axis, Vector3.Cross(DirA, DirB)) < 0 ? -1 : 1);
	  }
	
	void Update () {
		
		
		if(LevelManager.isGamePaused())
			return;
		
		
		if(bSpindown){
			// Exponential damping scaled by deltaTime, so the decay per second is the same at any
			// frame rate.
			AngularSpeed *= Mathf.Exp(-SpinFriction*Time.deltaTime);
			// Clearing bSpindown here makes the stop event fire once per spin-down.
			if(Mathf.Abs(AngularSpeed) < ANGULAR_SPEED_EPSILON){
				AngularSpeed = 0f;
				bSpindown=false;
				bWorldTurnSoundPlaying = false;
        		if (StopTurningWorldEvent)
        		{
          			StopTurningWorldEvent.HandleEvent(gameObject);
       			}
			}
		}
		
		if (bWorldTurnSoundPlaying)
      	{
        	float planetVelocity = convertAngularSpeedToPlanetVelocityAudioValue();
        	SetWorldTurnSoundValue(planetVelocity);
      	}

		
	    if (AngularSpeed != 0.0f)
	    {
	        if (ReceiverObject)
	        {
	            ReceiverObject.HandleArcballRotation(RotationAxis, AngularSpeed);
	        }
	        else
	        {
	            // do the rotation yourself; receivers let you do more complicated things to respond to this rotation... 
	            transform.Rotate(RotationAxis , AngularSpeed , Space.World);
	        }
	    }
	}
	
	void OnDrag(DragInfo dragInfo)
    {
      // Only the first finger steers; all three drag handlers ignore other fingers.
      if ( dragInfo.FingerId != 0 )
      {
        return;
      }
	  
	  // A drag cancels any RotateWorld in progress so the two do not fight over the rotation.
	  StopAllCoroutines();

      Vector3 dragLocationVector = getDragLocationVector(dragInfo.ScreenPosition);

      if (bFreeRotation)
      {
        // Vector3.Angle is never negative, so direction comes from the axis alone: a reversed drag
        // flips the cross product rather than the sign of the speed.
        RotationAxis = Vector3.Cross(LastDragLocation, dragLocationVector);
        setAngularSpeed(Vector3.Angle(LastDragLocation, dragLocationVector));
      }
      else
      {
		//Handling fixedRotation (Y axis rotation)
        RotationAxis = FixedRotationAxis;
        setAngularSpeed(AngleAroundAxis(LastDragLocation.normalized, dragLocationVector.normalized, FixedRotationAxis));
      }

     LastDragLocation = dragLocationVector;
    }

    void OnDragStart(DragStartInfo dragInfo)
    {
      if ( dragInfo.FingerId != 0 )
      {
        return;
      }
      bSpindown=false;
      LastDragLocation = getDragLocationVector( dragInfo.ScreenPosition );

      setAngularSpeed(0.0f);
      
      // Sound starts only if rotation is allowed and not already playing, so a new drag during
      // spin-down does not start it twice.
      if (!bLockRotation && !bWorldTurnSoundPlaying)
      {
        SetWorldTurnSoundValue(0f);
        if (StartTurningWorldEvent)
        {
          StartTurningWorldEvent.HandleEvent(gameObject);
        }
        bWorldTurnSoundPlaying = true;
      }
    }

    void OnDragEnd( DragEndInfo dragInfo )
    {
      if ( dragInfo.FingerId != 0 )
      {
        return;
      }
	  bSpindown=true;
    }

    /// <summary>
    /// Zeros the speed while locked or below the epsilon, otherwise clamps it to the limit: 14
    /// becomes 10, -12 becomes -10, 0.005 becomes 0.
    /// </summary>
    private void setAngularSpeed( float speed )
    {
      if ( bLockRotation || Mathf.Abs(speed) < ANGULAR_SPEED_EPSILON )
      {
        AngularSpeed = 0.0f;
      }
      else if (speed > MAX_ANGULAR_SPEED)
      {
        AngularSpeed = MAX_ANGULAR_SPEED;
      }
      else if (speed < -MAX_ANGULAR_SPEED)
      {
        AngularSpeed = -MAX_ANGULAR_SPEED;
      }
      else
      {
        AngularSpeed = speed;
      }
    }
    
    private float convertAngularSpeedToPlanetVelocityAudioValue()
    {
      // Converts per-frame speed to per-second speed, e.g. 0.5 / 0.016 ≈ 31. Either direction of
      // spin counts, and the ceiling is 2000.
      return Mathf.Clamp(Mathf.Abs(AngularSpeed)/Time.deltaTime, 0f, 2000f);
    }

    /// <summary>
    /// Projects the touch to a world point TouchWorldPositionDepth from the camera, then stretches
    /// x and y: with factor 2, (1, 2, z) becomes (2, 4, z) before this object's position is
    /// subtracted.
    /// </summary>
    private Vector3 getDragLocationVector( Vector2 ScreenPosition )
    {
      Vector3 dragLocationVector= Camera.main.ScreenToWorldPoint(
        new Vector3(ScreenPosition.x, ScreenPosition.y, TouchWorldPositionDepth) );
		
		dragLocationVector.x *= TouchWorldPositionStretchFactor;
		dragLocationVector.y *= TouchWorldPositionStretchFactor;
	
		return dragLocationVector - transform.position;
    }

    private void SetWorldTurnSoundValue(float planetVelocity)
    {
      AkSoundEngine.SetRTPCValue (TurnWorldAudioValue, planetVelocity, gameObject);
    }
    
    private void OnTutorialLock()
    {
      LockRotation = true;
    }
    
    private void OnTutorialUnlock()
    {
      LockRotation = false;
    }
}
