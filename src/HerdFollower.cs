using UnityEngine;
using System.Collections;

/// <summary>
/// Trails a point on a circle of HerdRadius around its HerdLeader, moving faster the further it is
/// from that point. The leader fills in the hidden fields and calls Init.
/// </summary>
public class HerdFollower : MonoBehaviour
{

    /// <summary>
    /// Minimum seconds between new random offsets.
    /// </summary>
    private float ChangeOffsetTime = 4;
    /// <summary>
    /// Distance pulled outwards from the surface before the downward ground raycast.
    /// </summary>
    private const float CastingOffset = 3;
    public bool SnapToGround = true;
    private float SlowTime = 0.5f;
    private float RotationSpeed = 360; // degrees per second
    [HideInInspector]
    public HerdLeader Leader;
    [HideInInspector]
    public float HerdRadius;
    [HideInInspector]
    public Transform World;
    [HideInInspector]
    public float MaxSpeed;

    private bool Inited;
    private float LastTimeChangedOffset;
    private bool SlowedDown;
    private Vector2 OffsetFromLeader;
    private Quaternion DesiredRotation;

    private Animator Anim;

    void Start()
    {
        Anim = GetComponent<Animator>();
    }

    public void Init()
    {
        // Negative infinity lets the first PickOffsetFromLeader pick an offset at once, even at the
        // very start of a level.
        LastTimeChangedOffset = float.NegativeInfinity;
        PickOffsetFromLeader();
        transform.position = GetOffsetWorldPos();
        transform.rotation = Leader.transform.rotation;
        DesiredRotation = Leader.transform.rotation;
        Inited = true;
        // For example MaxSpeed 10 becomes a value between 7.5 and 12.5.
        MaxSpeed += MaxSpeed * Random.Range(-0.25f, 0.25f); // Randomize each objects orbit speed a little (+ or - 25%) 
    }

    void LateUpdate()
    {
        if (Inited)
        {
            UpdateMovement();
            SmoothRotation();
        }
    }

    void UpdateMovement()
    {
        float SqrDistFromLeader = (transform.position - GetOffsetWorldPos()).sqrMagnitude;
        Vector3 DirToLeader = GetOffsetWorldPos() - transform.position;
        // Squared distance divided by radius: with radius 0.25, being 0.25 away gives Alpha 0.25;
        // the clamp below caps it at MaxSpeed.
        float Alpha = SqrDistFromLeader / HerdRadius; // normal movement speed is based on the distance to ideal position
        float Speed = MaxSpeed * Alpha;
        Speed = Mathf.Clamp(Speed, 0, MaxSpeed);
        if (SlowedDown)
        {
            Speed = 0;
        }
        // Below 0.2 it counts as standing, so small drifts do not jitter the animation.
        if (Speed <= 0.2f)
        {
            Anim.SetTrigger("Pause");
            Speed = 0;
        }
        else if (Speed < MaxSpeed / 3)
        {
            Anim.SetTrigger("Walk");
        }
        else
        {
            Anim.SetTrigger("Run");
        }

        Vector3 Offset = DirToLeader.normalized * Speed * Time.deltaTime;
        if (DirToLeader != Vector3.zero)
        {
            transform.position += DirToLeader.normalized * Speed * Time.deltaTime;
            Vector3 Normal = (transform.position - World.position).normalized;
            // Snaps to the target when this step would pass it or it is within 0.1 units.
            if (Offset.sqrMagnitude > SqrDistFromLeader || SqrDistFromLeader < 0.01f) // If we passed the Offset position, then place us at the offset position.
            {
                transform.position = GetOffsetWorldPos();
                DirToLeader = Vector3.Cross(Normal, transform.right);
            }
            DirToLeader = GetOffsetWorldPos() - transform.position;

            if (SnapToGround)
            {
                // The double cross product removes the component along Normal, giving a heading
                // flat on the surface.
                DirToLeader = Vector3.Cross(Vector3.Cross(Normal, DirToLeader), Normal);
                Vector3 NewPos = PlaceOnGround(transform.position);
                // PlaceOnGround returns Vector3.zero on a miss.
                if (NewPos != Vector3.zero) // Do a final Raycast right below the monsters to hit the ground.
                {
                    transform.position = NewPos;
                }
            }
            else
            {
                transform.position = World.transform.position + Normal * Leader.GetDistFromWorldCenter();
            }

            if (DirToLeader != Vector3.zero && Normal != Vector3.zero)
            {
                DesiredRotation = Quaternion.LookRotation(DirToLeader.normalized, Normal);

            }
        }
    }

    private Vector3 PlaceOnGround(Vector3 CastPos)
    {
        // Do a ray cast to find the ground
        RaycastHit RaycastInfo;
        Vector3 Normal = (CastPos - World.transform.position).normalized;
        CastPos += Normal * CastingOffset; // We know this will be inside the sphere, so we pull it to the earth.
        int GroundMask = 1 << LayerMask.NameToLayer("Ground");
        // Mask is the Ground bit alone; the ray runs 99 units inward.
        if (Physics.Raycast(CastPos, -Normal, out RaycastInfo, 99, GroundMask))
        {
            return RaycastInfo.point;
        }
        return Vector3.zero;
    }

    void SmoothRotation()
    {
        // Make a smooth turn towards the player we chase.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, DesiredRotation, RotationSpeed * Time.deltaTime);
    }

    public void SlowDown()
    {
        if (!SlowedDown)
        {
            // Ends by itself after SlowTime seconds unless StopSlowDown cancels it first.
            StartCoroutine("EndSlowdown");
            SlowedDown = true;
        }
    }

    public void StopSlowDown()
    {
        if (SlowedDown)
        {
            SlowedDown = false;
            StopCoroutine("EndSlowdown");
        }
    }

    IEnumerator EndSlowdown()
    {
        yield return new WaitForSeconds(SlowTime);
        SlowedDown = false;
    }

    public void PickOffsetFromLeader()
    {
        if (Time.time - LastTimeChangedOffset > ChangeOffsetTime)
        {
            // Normalized, so it lies on the circle rather than inside it.
            OffsetFromLeader = Random.insideUnitCircle.normalized * HerdRadius;
            LastTimeChangedOffset = Time.time;
        }
    }

    /// <summary>
    /// Mirrors the offset to the leader's other side.
    /// </summary>
    public void FlipOffsets()
    {
        OffsetFromLeader.x = -OffsetFromLeader.x;
    }

    private Vector3 GetOffsetWorldPos()
    {
        Vector3 OffsetPos = Leader.transform.position;
        OffsetPos += Leader.transform.right * OffsetFromLeader.x;
        // Only the y offset between 0 and 1 is used behind the leader; followers with negative y
        // sit level with it.
        OffsetPos += -Leader.transform.forward * Mathf.Clamp01(OffsetFromLeader.y);
        if (SnapToGround)
        {
            Vector3 NewPos = PlaceOnGround(OffsetPos);
            if (NewPos != Vector3.zero)
            {
                return NewPos;
            }
            return OffsetPos;
        }
        else // Snap to world sphere
        {
            // Keeps the point at the leader's distance from the world centre.
            Vector3 PosOnSphere = World.position + (OffsetPos - World.position).normalized * Leader.GetDistFromWorldCenter();
            return PosOnSphere;
        }
    }

    // External Messages

    void OnTap()
    {
        Leader.ReceiveTap();
    }
}
