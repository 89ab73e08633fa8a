/*
 * Runs a MagicCreature through entering, walking, stopping and vanishing on tap, using animator
 * triggers and timed coroutines. OnActivate plays Enter with spline movement off. After
 * EnterAnimationTime, the spline position is re-read from where the creature stands, movement
 * resumes, and StartWalk raises TargetSpeed to Speed after WalkTranstionTime. TapExit waves and
 * marks the state DONE, and PlayPuffOfSmoke turns the yeti toward the camera for VanishTime before
 * the smoke and hiding.
 */
using UnityEngine;
using System.Collections;

public class Yeti : MagicCreature
{
    public ParticleSystem SmokePuff;

    private bool LookingAtCamera;

    public float EnterAnimationTime = 4.0f;

    public float EnterAnimationMoveSpeed = 0.2f;

    public float WalkTranstionTime = 1.0f;

    public float VanishTime = 2f;

    protected override void OnActivate()
    {
        CreatureAnimator.SetTrigger("Enter");

        TargetSpeed = EnterAnimationMoveSpeed;

        StartCoroutine("WaitForEnterAnimation");

        ShouldUpdateMovement = false;
    }

    void Update()
    {
        DoBaseUpdate();

        if (LookingAtCamera)
        {
            // Up points away from the world center and forward is the camera direction flattened
            // onto that tangent plane, so the yeti stays upright; RotateTowards caps the turn at
            // RotationSpeed degrees per second.
            Vector3 up       = transform.position - World.transform.position;
            Vector3 forward  = Vector3.ProjectOnPlane(Camera.main.transform.position - transform.position, up);
            Quaternion rotation = Quaternion.LookRotation(forward, up);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, RotationSpeed * Time.deltaTime);
        }
    }

    private IEnumerator WaitForEnterAnimation()
    {
        yield return new WaitForSeconds(EnterAnimationTime);
      
        // Re-read from the current transform before movement updates resume.
        SplinePosition = CalculateSplinePosition(transform.position);
                
        TargetSpeed = 0.0f;

        StartCoroutine("StartWalk");

        ShouldUpdateMovement = true;
    }

    private IEnumerator StartWalk()
    {
        CreatureAnimator.SetTrigger("Walk");
        
        yield return new WaitForSeconds(WalkTranstionTime);

        TargetSpeed = Speed;
    }

    protected override void StartedWaiting()
    {
        CreatureAnimator.SetTrigger("Stop");

        StartCoroutine("WaitForTap");
    }

    protected override void TapExit()
    {
        ShouldUpdateMovement = false;
        CreatureAnimator.SetTrigger("Wave");
        
        State = EMagicCreatureState.DONE;
        StartCoroutine("PlayPuffOfSmoke");
        
    }

    private IEnumerator PlayPuffOfSmoke()
    {
        LookingAtCamera = true;

        yield return new WaitForSeconds(VanishTime);
        
        SmokePuff.Play();
        
        // Turning off both mesh and collider leaves the yeti unseen and untappable.
        CreatureMeshRenderer.enabled = false;
        
        collider.enabled             = false;
        
        LookingAtCamera              = false;
    }

    protected override void StartExit()
    {
        if( State != EMagicCreatureState.EXITING )  // guard for when users tap exit multiple times
        {
            StartCoroutine("StartWalk");
            State = EMagicCreatureState.EXITING;
        }
    }
}
