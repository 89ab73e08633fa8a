/*
 * Turns a solar panel toward a point near the sun. On enable it snaps to face the main camera and
 * then waits 1.25 s. After that it tracks the sun, with an iTween tween ramping the easing from 0
 * up to the configured value over 1.75 s. Each frame Update recomputes the look direction and
 * eases toward it through updateWithLock, which keeps the panel's local z euler angle.
 */
using UnityEngine;
using System.Collections;

public class SolarPanelFollowSun : MonoBehaviour
{
    public bool shouldDrawDebugRay;
    /// <summary>
    /// Stays false until the coroutine has waited out its delay; until then Update does nothing.
    /// </summary>
    private bool _updateRotation;

    public float rotationEasing = 1.5f;
    // The configured easing, so a ramp restarted part way still ends on it.
    private float _targetRotationEasing;

    [Tooltip("If panel is less then this distance to the sun rotation will be disabled.")]
    public float maxRotationDistance = 2.0f;
    
    public float targetPostionOffset;
    public float towardCameraOffset;
    
    private GameObject _sun;
    private Quaternion _targetRotation;

    private Vector3 _lookDirection;

    void Awake()
    {
        // Awake runs before any tween overwrites rotationEasing, so the configured value is
        // captured.
        _targetRotationEasing = rotationEasing;
    }

    void OnEnable()
    {
        // Null when no object tagged SunRays exists; Update then never rotates.
        _sun = getSun();

        _targetRotation = Quaternion.identity;
        _updateRotation = false;
        _lookDirection = calculateLookAtCameraDirection();

        calculateTargetRotation();
        // Easing 1000 times deltaTime goes past 1 at any normal frame rate, for example about 16.7
        // at 60 fps. Slerp clamps at 1, so the panel snaps straight to the camera.
        updateWithLock( 1000 );

        StartCoroutine(pointAtCameraTimer());
    }

    private IEnumerator pointAtCameraTimer()
    {
        yield return new WaitForSeconds(1.25f);

        _updateRotation = true;

        Hashtable props = new Hashtable();
        props.Add("time", 1.75f);
        props.Add("from", 0f);
        // Easing starts at 0, so sun tracking begins still and speeds up with an ease-out curve.
        props.Add("to", _targetRotationEasing );
        // iTween calls the method by this name, so renaming setRotationEasing stops the ramp.
        props.Add("onupdate", "setRotationEasing");
        props.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.ValueTo(this.gameObject, props);

    }
    
    GameObject getSun()
    {
        GameObject SunGameObject = GameObject.FindGameObjectWithTag( "SunRays" );
        
        if(SunGameObject == null)
        {
            return null;
        }

        // The sun is the first child of the tagged object; an object with no children makes
        // GetChild throw.
        return SunGameObject.transform.GetChild( 0 ).gameObject;
    }

    //itween callback
    private void setRotationEasing(float value)
    {
        rotationEasing = value;
    }

	// Update is called once per frame
	void Update () 
    {
        if (_updateRotation && _sun != null)
        {
            _lookDirection = calculateLookAtSunDirection();
            
            drawDebugRay();

            calculateTargetRotation();
            
            updateRotation();
        }
	}

    private Vector3 calculateLookAtSunDirection()
    {
        // The target is pushed along the sun's forward axis and then moved toward the main camera
        // by towardCameraOffset.
        Vector3 targetPosition = _sun.transform.position + _sun.transform.forward * targetPostionOffset;

        Vector3 dirTowardCamera = ( Camera.main.transform.position - targetPosition ).normalized;

        targetPosition += dirTowardCamera * towardCameraOffset;

        Vector3 directionToSun = targetPosition - transform.position;

        return directionToSun;
    }

    private Vector3 calculateLookAtCameraDirection()
    {
        Vector3 directionToCamera = Camera.main.transform.position - transform.position;

        return directionToCamera;
    }

    private void drawDebugRay()
    {
        if (shouldDrawDebugRay)
        {
            // The ray's length is the unnormalised direction, so it ends on the target point.
            Debug.DrawRay(transform.position, _lookDirection);   
        }
    }

    private void calculateTargetRotation()
    {
        _targetRotation = Quaternion.LookRotation(_lookDirection, Vector3.up);
    }

    private void updateRotation()
    {
        updateWithLock(rotationEasing);
    }

    private void updateWithLock( float easing )
    {
        // When the target is close, for example a direction of length 1.5 with maxRotationDistance
        // 2, the panel stays as it is.
        if (_lookDirection.magnitude 
            > maxRotationDistance)
        {
            Quaternion currentLocalRotation = transform.localRotation;

            // Keeps the current euler z angle, which is written back below.
            float lockedZ = currentLocalRotation.eulerAngles.z;

            // Setting the world rotation converts the target into parent space, so localRotation
            // can be read back as the goal.
            transform.rotation = _targetRotation;

            Vector3 angles = transform.localRotation.eulerAngles;

            angles.z = lockedZ;

            // The blend starts from the rotation saved before the overwrite, so each frame moves
            // only part way. For example, easing 1.5 with deltaTime 0.02 gives t = 0.03.
            transform.localRotation = Quaternion.Slerp(currentLocalRotation, Quaternion.Euler(angles), easing * Time.deltaTime);

        }
    }
}
