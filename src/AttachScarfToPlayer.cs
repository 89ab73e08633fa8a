/*
 * Hangs a physics scarf from a bone of the player and pushes its links around each physics step.
 * Start picks the bone (the player's head bone by default) and the pull target (the level world by
 * default). It then creates or positions the scarf, joins it to the bone, caches its rigidbodies
 * and turns off every collider in the scarf. Each FixedUpdate re-parents the scarf next to the
 * player and applies pull, optional wind, damping, a sine sway and a backward push to every
 * rigidbody except the first.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;


/// <summary>
/// Attaches a scarf to the player and moves it with gravity, wind and oscillation forces.
/// </summary>
public class AttachScarfToPlayer : MonoBehaviour
{

    public GameObject scarfPrefab;

    public GameObject scarf;

    /// <summary>
    /// Filled in Start from the scarf hierarchy in GetComponentsInChildren order; index 0 gets no
    /// forces in updateMovement.
    /// </summary>
    private Rigidbody[] _allRidgidBodies;
    public Rigidbody attachmentBone;

    /// <summary>
    /// Bodies are pulled toward this object's position; when left empty it becomes the level world
    /// in Start.
    /// </summary>
    public GameObject GravitationalObject;
    public bool ApplyWindForce;

    public Vector3 WindDirection;

    public float WindIntensity;

    public float gravityMultiplier = 1.5f;

    /// <summary>
    /// Multiplies each body's velocity every physics step, so 0.95 removes about 5% of the speed
    /// per step.
    /// </summary>
    public float damping = 0.95f;

    public float amplitude = 100;

    /// <summary>
    /// Scales the sway frequency together with the body index, so links further down the chain sway
    /// faster.
    /// </summary>
    public float phase = 1;

    public float awayForce = 5f;

    void Start()
    {

        if (attachmentBone == null)
        {
            // This fallback needs a Player component on the same object.
            attachmentBone = GetComponent<Player>().GetAttachementBone(ItemToCarry.AttachmentBones.Head).rigidbody;
        }

        if (GravitationalObject == null)
        {
            GravitationalObject = LevelManager.Inst.world;
        }

        // attach must run before the rigidbodies and colliders are gathered, because it may be
        // what creates the scarf.
        attach();
        _allRidgidBodies = scarf.GetComponentsInChildren<Rigidbody>();
        // Turning the colliders off leaves the chain moved only by its joints and the forces
        // below.
        Collider[] AllRagdollColliders = scarf.GetComponentsInChildren<Collider>();
        for (int ColliderIndex = 0; ColliderIndex < AllRagdollColliders.Length; ColliderIndex++)
        {
            AllRagdollColliders[ColliderIndex].enabled = false;
        }

    }

    void FixedUpdate()
    {

        checkParentTransfrom();
        updateMovement();

    }


    public void updateScarfPosition()
    {
        checkParentTransfrom();
        scarf.transform.position = attachmentBone.transform.position;
        scarf.transform.rotation = attachmentBone.transform.rotation;
    }

    private void checkParentTransfrom()
    {

        // The scarf is a sibling of the player rather than a child, so it gets moved again
        // whenever the player changes parent.
        if (scarf.transform.parent != gameObject.transform.parent)
        {
            scarf.transform.parent = gameObject.transform.parent;
        }

    }
    public void attach()
    {

        if (scarf == null)
        {
            scarf = Instantiate(scarfPrefab) as GameObject;
        }

        scarf.transform.position = attachmentBone.transform.position;
        scarf.transform.rotation = attachmentBone.transform.rotation;
        scarf.transform.parent = gameObject.transform.parent;
        // The scarf needs a Joint in its own hierarchy or above it; that joint's connectedBody
        // becomes the bone, so the chain hangs from the head.
        Joint ScarfJoint = scarf.GetComponentInChildren<Joint>();
        if (ScarfJoint == null)
        {
            ScarfJoint = scarf.GetComponentInParent<Joint>();
        }

        ScarfJoint.connectedBody = attachmentBone;
    }


    private void updateMovement()
    {
        //the first rigidbody gets no forces
        int RigidBodyCount = _allRidgidBodies.Length;
        for (int RigidBodyIndex = 0; RigidBodyIndex < RigidBodyCount; RigidBodyIndex++)
        {
            Rigidbody body = _allRidgidBodies[RigidBodyIndex];

            if (RigidBodyIndex > 0)
            {

                applySphericalGravity(body);
                ApplySineOscillation(body, RigidBodyIndex);
                ApplyAwayForce(body);

            }
        }
    }

    /**
	 * applies gravity towards the gravitational object, optional wind and damping on the body.
	 */
    private void applySphericalGravity(Rigidbody body)
    {
        // The force always has length gravityMultiplier, no matter how far the body is from the
        // target.
        Vector3 gravity = (GravitationalObject.transform.position - body.position).normalized * gravityMultiplier;
        body.AddForce(gravity);

        if (ApplyWindForce)
        {
            body.AddForce(WindDirection.normalized * WindIntensity);
        }
        // Damping comes before the speed cap, so a speed of 3 first drops to 2.85 and is then cut
        // to 2 in the same direction.
        body.velocity *= damping;
        float maxVelocity = 2f;
        if (body.velocity.magnitude >= maxVelocity)
        {
            body.velocity = body.velocity.normalized * maxVelocity;
        }
    }

    private void ApplySineOscillation(Rigidbody body, int index)
    {
        //This causes the scarf to have a more trail-like billow when moving.
        float force = Mathf.Sin(Time.time * index * phase) * amplitude;
        body.AddForce(transform.up * force);
    }

    private void ApplyAwayForce(Rigidbody body)
    {
        // Pushes every link backward along the player's facing, so the scarf trails behind.
        body.AddForce(transform.forward * -awayForce);
    }
}
