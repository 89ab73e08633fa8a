using UnityEngine;

/// <summary>
/// Moves along a spline by a 0..1 parameter at eased speed, optionally snapped to the spherical
/// ground.
/// </summary>
public class SplineFollowingMovement : MonoBehaviour 
{

	public Spline SplinePath;
	public float Acceleration = 0.2f;
	
	public float RotationSpeed = 600;	// degrees per second
    public float YOffset = 0;
    public bool SnapToGround = true;
	public bool PathLoops = true;
    [HideInInspector]
	public GameObject World;

    protected float TargetSpeed = 0;
    protected float CurrentSpeed = 0;
    protected bool GoingBackwards = false;
    public float SplinePosition = 0;

    public const float MAX_SPLINE_PARAM = 1;
    public const float MIN_SPLINE_PARAM = 0;
    /// <summary>
    /// Each iteration refines the closest-point search about 10 times finer.
    /// </summary>
    public const int SPLINE_CALC_ITERATIONS = 5;    // how many times to search for best t (each time will be x10 more accurate)
    public const float SPLINE_STEP = 0.01f;    
    private const float CastingOffset = 3;
    
    public virtual void Start () 
	{
		World = LevelManager.Inst.world;
    }

    void Update ()
    {
        UpdateMovement();
    }

	private void EaseSpeed ()
    {
        // Speed changes by at most Acceleration per second and never overshoots TargetSpeed.
        float AccelerationThisFrame = Acceleration * Time.deltaTime;
        if (CurrentSpeed < TargetSpeed)
        {
            CurrentSpeed += AccelerationThisFrame;
            if (CurrentSpeed > TargetSpeed)
            {
                CurrentSpeed = TargetSpeed;
            }
        }
        else if (CurrentSpeed > TargetSpeed)
        {
            CurrentSpeed -= AccelerationThisFrame;
            if (CurrentSpeed < TargetSpeed)
            {
                CurrentSpeed = TargetSpeed;
            }
        }
    }

    protected void UpdateMovement()
    {
        EaseSpeed();

        if (GoingBackwards)
        {
            // Speed is in parameter units per second; AdjustSpeedForSplineLength converts from
            // world units.
            SplinePosition -= CurrentSpeed * Time.deltaTime;
        }
        else // going forwards
        {
            SplinePosition += CurrentSpeed * Time.deltaTime;
        }

        if (PathLoops)
        {
            // Wraps by one: 1.03 becomes 0.03. Only one wrap per frame, so a step over 1 gets
            // clamped.
            if (SplinePosition > MAX_SPLINE_PARAM)
            {
                SplinePosition--;
            }
            else if (SplinePosition < MIN_SPLINE_PARAM)
            {
                SplinePosition++;
            }
        }

        SplinePosition = Mathf.Clamp(SplinePosition, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM);
        SetSplinePositionInternal(SplinePosition);    
    }

    void PlaceOnGround()
    {
        // Do a ray cast to find the ground
        RaycastHit RaycastInfo;
        // Normalized, so the cast starts CastingOffset units above the walker on any world size.
        Vector3 Normal = (transform.position - World.transform.position).normalized;
        int GroundMask = 1 << LayerMask.NameToLayer("Ground");
        Vector3 CastPos = transform.position + Normal * CastingOffset;
        // Mask is the Ground bit alone; on a miss the position is left unchanged.
        if (Physics.Raycast(CastPos, -Normal, out RaycastInfo, 99, GroundMask))
        {
            transform.position = RaycastInfo.point;
        }
    }

    void SetSplinePositionInternal(float SplinePosition)
	{
        SplinePosition = Mathf.Clamp(SplinePosition, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM);

		// Picking the World Up vector
		Vector3 worldUp = transform.position - World.transform.position;
		
		transform.position = GetPositionOnSpline(SplinePosition);

        // Determining, in which direction should I head and realign myself
        Vector3 Forward;
        if (GoingBackwards)
        {
			// Near an end of a non-looping path, applies only the height offset and keeps the last
			// rotation.
			if ((SplinePosition - SPLINE_STEP < MIN_SPLINE_PARAM) && (!PathLoops))
			{
		    	transform.position += (worldUp).normalized * YOffset;
		    	return; // If we are in the last step of a non looping spline, then don't adjust forward step.
			}
            // Looks one SPLINE_STEP ahead in travel direction; GetPositionOnSpline wraps past the
            // ends on looping paths.
            Forward = GetPositionOnSpline(SplinePosition - SPLINE_STEP) - GetPositionOnSpline(SplinePosition);
        }
        else
        {
			if ((SplinePosition + SPLINE_STEP > MAX_SPLINE_PARAM) && (!PathLoops))
			{
		    	transform.position += (worldUp).normalized * YOffset;
		    	return; // If we are in the last step of a non looping spline, then don't adjust forward step.
			}
            Forward = GetPositionOnSpline(SplinePosition + SPLINE_STEP) - GetPositionOnSpline(SplinePosition);
        }

        if (SnapToGround)
        {
            PlaceOnGround();
            // Flattens the heading onto the ground plane.
            Forward = Vector3.Cross(Vector3.Cross(worldUp, Forward), worldUp);
        }

        Quaternion lookRotation = Quaternion.LookRotation(Forward, worldUp);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, Time.deltaTime * RotationSpeed);
    }

    protected float AdjustSpeedForSplineLength (float BaseSpeed)
    {
        // Returns -1 as a sentinel for zero length; callers check for it.
        if (SplinePath.Length == 0)
        {
            // Example: speed 2 on a 10-unit spline gives 0.2 per second.
            return -1;
        }
        return BaseSpeed / SplinePath.Length;
    }

    protected float CalculateSplinePosition (Vector3 Position)
    {
        float TSpline = SplinePath.GetClosestPointParam(Position, SPLINE_CALC_ITERATIONS, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM, SPLINE_STEP);
        return Mathf.Clamp(TSpline, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM);
    }
	
    protected Vector3 GetPositionOnSpline (float SplinePosition)
    {
        if (PathLoops)
        {
            if (SplinePosition > MAX_SPLINE_PARAM)
            {
                SplinePosition--;
            }
            else if (SplinePosition < MIN_SPLINE_PARAM)
            {
                SplinePosition++;
            }
        }

        SplinePosition = Mathf.Clamp(SplinePosition, MIN_SPLINE_PARAM, MAX_SPLINE_PARAM);

        return SplinePath.GetPositionOnSpline(SplinePosition);
    }

    Quaternion GetOrientationOnSpline (float SplinePosition)
    {
        return SplinePath.GetOrientationOnSpline(SplinePosition);
    }
}
