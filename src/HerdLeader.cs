/*
 * Leads a herd over a spherical world. At Start it gives each follower its radius, speed, world
 * and leader, then calls Init. Each frame it caches its distance from the world centre for the
 * followers, and it moves crowded members to new offsets and slows them. A tap relayed by any
 * follower startles an attached WanderingAnimal and mirrors the formation.
 */
using UnityEngine;

public class HerdLeader : MonoBehaviour
{

    public float HerdRadius = 0.25f;
    public float HerdMaxSpeed = 10;
    public float MinDistBetweenHerdMembers = 0.1f;
    [HideInInspector]
    public Transform World;
    public HerdFollower[] HerdMembers;

    private WanderingAnimal AnimalScript;
    private float DistFromWorldCenter;

    // Use this for initialization
    void Start()
    {
        World = LevelManager.Inst.world.transform;
        InitHerdMembers();

        AnimalScript = gameObject.GetComponent<WanderingAnimal>();
    }

    void Update()
    {

        // Followers read this in LateUpdate, after this Update has refreshed it.
        DistFromWorldCenter = (transform.position - World.position).magnitude;
        Vector3 Separation;
        for (int HerdIndex = 0; HerdIndex < HerdMembers.Length; HerdIndex++)
        {
            bool Tooclose = false;
            // Pairs are visited in both orders, so a later member's pass cancels the slowdown of
            // an earlier close member. Of two crowded members, only the later one stays slowed.
            for (int i = 0; i < HerdMembers.Length; i++)
            {
                if (HerdIndex != i)
                {
                    Separation = HerdMembers[i].transform.position - HerdMembers[HerdIndex].transform.position;
                    // Squared distances avoid a root; 0.1 gives a threshold of 0.01.
                    if (Separation.sqrMagnitude < MinDistBetweenHerdMembers * MinDistBetweenHerdMembers)
                    {
                        Tooclose = true;
                        HerdMembers[HerdIndex].PickOffsetFromLeader();
                        HerdMembers[i].StopSlowDown();
                    }
                }
            }

            Separation = transform.position - HerdMembers[HerdIndex].transform.position;
            if (Separation.sqrMagnitude < MinDistBetweenHerdMembers * MinDistBetweenHerdMembers)
            {
                Tooclose = true;
                HerdMembers[HerdIndex].PickOffsetFromLeader();
            }
            if (Tooclose)
            {
                HerdMembers[HerdIndex].SlowDown();
            }
        }
    }

    public float GetDistFromWorldCenter()
    {
        return DistFromWorldCenter;
    }

    private void InitHerdMembers()
    {
        for (int i = 0; i < HerdMembers.Length; i++)
        {
            HerdMembers[i].HerdRadius = HerdRadius;
            HerdMembers[i].Leader = this;
            HerdMembers[i].World = World;
            HerdMembers[i].MaxSpeed = HerdMaxSpeed;
            HerdMembers[i].Init();
        }
    }

    // External messages
    public void ReceiveTap()
    {
        if (AnimalScript)
            AnimalScript.HasBeenStartled();
        for (int i = 0; i < HerdMembers.Length; i++)
        {
            // Negating x mirrors each follower across the leader's forward line.
            HerdMembers[i].FlipOffsets();
        }
    }
}
