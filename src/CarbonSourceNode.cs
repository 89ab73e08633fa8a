/*
 * Turns a used carbon-capture item into an energy cube that grows on this node. Awake spawns the
 * cube as a child at zero scale. Once the player uses the item here, Update advances a timer: the
 * cube stays hidden for one second, then grows over the next second. When it is full size it
 * becomes the node's CurrentItem.
 */
using UnityEngine;

public class CarbonSourceNode : UseItemNode
{
    public GameObject EnergyCubePrefab;
    public ParticleSystem SmokeParticles;
    bool plugged = false;

    float cubepwr = -1;
    public EnergyCube MyCube;

    public override void PlayerUsedItem(Player PlayerInst)
    {
        base.PlayerUsedItem(PlayerInst);
        
        // Snaps the placed item to the node's local origin with neutral rotation and scale, then
        // drops the reference so CurrentItem is free for the finished cube.
        CurrentItem.transform.localPosition = Vector3.zero;
        CurrentItem.transform.localEulerAngles = Vector3.zero;
        CurrentItem.transform.localScale = Vector3.one;
        CurrentItem = null;
        // Starts the growth timer in Update; until this is set, cubepwr stays at -1 and the cube
        // stays at zero scale.
        plugged = true;
        SmokeParticles.emissionRate = 0;

    }
    public void Awake()
    {
        UseItemType = ItemToCarry.ItemType.CarbonCapture;//Set the type of item to give to the player to pass along
        // Starting at -1 gives a one-second delay at zero scale: after 1.5 s plugged, cubepwr is
        // 0.5 and the cube is at half scale.
        cubepwr = -1;
        MyCube = ((GameObject)GameObject.Instantiate(EnergyCubePrefab)).GetComponent<EnergyCube>();
        MyCube.transform.parent = transform;
        MyCube.transform.localScale = Vector3.zero;
        MyCube.transform.localEulerAngles = Vector3.zero;
        MyCube.transform.localPosition = new Vector3(0, .4f, .5f);
    }

    public void Update() 
    {
        if(MyCube != null)
        { 
            if(plugged)
                cubepwr += Time.deltaTime;
            // Past 1 the cube is handed over as CurrentItem and MyCube is cleared, so this whole
            // block stops running.
            if (cubepwr > 1)
            {
                cubepwr = 1;
                CurrentItem = MyCube;
                MyCube = null;
            }
            else if (cubepwr > 0)
                MyCube.transform.localScale = new Vector3(cubepwr, cubepwr, cubepwr);
            else
                MyCube.transform.localScale = Vector3.zero;
        }

    }


}
