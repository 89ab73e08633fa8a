/*
 * Spawns a copy of particle at the left or right foot bone of a child humanoid Animator when the
 * matching public method is called.
 */
using UnityEngine;

public class PlayerFootStep : MonoBehaviour 
{
    private Transform _leftFoot;
    private Transform _rightFoot;
    public GameObject particle;

    void OnEnable()
    {
        Animator animator = GetComponentInChildren<Animator>();
        // The bones are looked up again on each enable.
        _leftFoot = animator.GetBoneTransform(HumanBodyBones.LeftFoot);
        _rightFoot = animator.GetBoneTransform(HumanBodyBones.RightFoot);
    }

    // *****************************************************************************

    public void onFootStepLeft()
    {
        spawnAtTransform(_leftFoot);
    }

    // *****************************************************************************	

    public void onFootStepRight()
    {
        spawnAtTransform(_rightFoot);
    }

    // *****************************************************************************

    private void spawnAtTransform(Transform trans)
    {
        // The copy takes the foot's world position and rotation and is not parented, so it stays
        // put as the foot moves on.
        Instantiate(particle, trans.position, trans.rotation);
    }
}
