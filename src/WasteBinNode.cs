/*
 * Holds a waste count and shakes its rotation while the shakey timer is positive, then returns to
 * its starting pose. Using an item here does nothing.
 */
using UnityEngine;

public class WasteBinNode : UseItemNode
{
    public int WasteCount;
    float shakey = 0;

    Vector3 initialRot = Vector3.one;

    /// <summary>
    /// Overrides without calling base, so onPlayerUsedItem is not raised for this node.
    /// </summary>
    public override void PlayerUsedItem(Player PlayerInst)
    {
       
    }
    public void Update()
    {
        // Vector3.one works as an unset marker: the first Update records the starting rotation as
        // the rest pose.
        if(initialRot == Vector3.one)
        {
            initialRot = transform.localEulerAngles;
        }
        if(shakey > 0)
        {
            shakey -= Time.deltaTime;
            // The jitter is up to ±40 times shakey squared degrees on x and z. A timer of 0.5
            // gives at most ±10, so the shake fades as the timer runs down.
            Vector3 newRot = new Vector3((shakey*shakey)*(Random.value-.5f)*80+initialRot.x,initialRot.y,(shakey*shakey)*(Random.value-.5f)*80+initialRot.z);
            transform.localEulerAngles = newRot;
            // Restores the rest pose exactly once the timer runs out.
            if(shakey <= 0)
                transform.localEulerAngles = initialRot;
        }
    }
}
