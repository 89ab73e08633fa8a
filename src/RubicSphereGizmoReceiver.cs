/*
 * Turns this object with a gizmo: while the gizmo is held, world rotation is locked and, if
 * enabled, the object slides to MoveRotatableTo in local space and back on release, with open,
 * close and combine sounds. Each rotation step turns it about ControlObjectRotationAxis by the
 * gizmo's delta times ObjectRotationSpeedScalar.
 */
using UnityEngine;
using System.Collections;

public class RubicSphereGizmoReceiver : GizmoReceiver
{
    public Vector3 MoveRotatableTo;
    private Vector3 _originalRotationObjectPosition;
    public float MoveAwayTime = 1.0f;
    public bool MoveRotatableAwayBeforeRotate = true;
    
    public float ObjectRotationSpeedScalar = 1;
    public BELMETOGizmo.GizmoRotationAxis ControlObjectRotationAxis;

    public GameObject OpenParticles;

    private GameObject _targetGameObject;

    void Start()
    {
        _targetGameObject = gameObject;
        // A local position, as the return tween uses it.
        _originalRotationObjectPosition = _targetGameObject.transform.localPosition;
    }

    public override void GizmoTouched(BELMETOGizmo gizmo)
    {
        base.GizmoTouched(gizmo);
        LevelManager.SetWorldRotationLock(true);
        
        if(MoveRotatableAwayBeforeRotate)
        {
        	AkSoundEngine.PostEvent("Play_Rubic_World_Open", gameObject);
            iTween.MoveTo(_targetGameObject, iTween.Hash("y", MoveRotatableTo.y, "x", MoveRotatableTo.x, "z", MoveRotatableTo.z, "time", MoveAwayTime, "islocal", true, "easetype", iTween.EaseType.easeInSine));
        }

        if (OpenParticles)
        {
            // The particle copy is parented to the target and given the prefab's local position
            // and rotation, so it follows the object.
            GameObject instantiatedParticles = Instantiate(OpenParticles) as GameObject;
            instantiatedParticles.transform.parent = _targetGameObject.transform;
            instantiatedParticles.transform.localPosition = OpenParticles.transform.localPosition;
            instantiatedParticles.transform.localRotation = OpenParticles.transform.localRotation;
        }
    }

    public override void GizmoStopped(BELMETOGizmo gizmo)
    {
        base.GizmoStopped(gizmo);
        
        if(MoveRotatableAwayBeforeRotate)
        {
        	AkSoundEngine.PostEvent("Play_Rubic_World_Close", gameObject);
            iTween.MoveTo(_targetGameObject, iTween.Hash("y", _originalRotationObjectPosition.y, "x", _originalRotationObjectPosition.x, "z", _originalRotationObjectPosition.z, "time", MoveAwayTime, "islocal", true, "easetype", iTween.EaseType.easeInSine));
        	// The combine sound plays halfway through the return tween, 0.5 s into a 1 s
        	// MoveAwayTime.
        	StartCoroutine(PlayCombineSound());
        	
        }
        // The lock is released even when the object doesn't move.
        LevelManager.SetWorldRotationLock(false);
    }

    public override void SendRotationInput(BELMETOGizmo gizmo, float delta)
    {
        base.SendRotationInput(gizmo, delta);
        // GetRotationAxis maps X to Vector3.left, so a positive delta turns about -X; a delta of
        // 10 with scalar 2 turns 20 degrees.
        _targetGameObject.transform.Rotate(gizmo.GetRotationAxis(ControlObjectRotationAxis) * delta * ObjectRotationSpeedScalar);
    }
    
    private IEnumerator PlayCombineSound()
    {
    	yield return new WaitForSeconds(MoveAwayTime / 2);
    	AkSoundEngine.PostEvent("Play_Rubic_World_Combine", gameObject);
    }
    
}
