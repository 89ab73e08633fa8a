/*
 * Runs a fan that turns a quarter turn each time the player steps on its node. The loop sound
 * starts in Start. The stop sound fires when the component is disabled or when a scene unload
 * begins. Update eases the fan's y rotation toward the total of all requested quarter turns.
 */
using UnityEngine;

public class FanNode : NavNode
{
    public AkEvent StartFanEvent;
    public AkEvent StopFanEvent;
    public GameObject MyFan;
    int quarterTurns = 0;
    float rotation = 0;

    public void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps the unload handler registered
        // only while the fan is active.
        SceneManager.Inst.onSceneUnLoadStarted += this.UnLoadLevelTransition;
    }

    public void OnDisable()
    {
        SceneManager.Inst.onSceneUnLoadStarted -= this.UnLoadLevelTransition;
        StopSound();
    }

    public override void Start()
    {
        StartFanEvent.HandleEvent(this.gameObject);
    }

    void UnLoadLevelTransition()
    {
        StopSound();
    }

    public void StopSound()
    {
        StopFanEvent.HandleEvent(this.gameObject);
    }

    public override void PlayerOnNode(Player PlayerInst)
    {
        base.PlayerOnNode(PlayerInst);
        // Visits add to the target, so three quick visits queue 270 degrees of turning, which
        // takes 270 frames.
        quarterTurns++;
    }
    /// <summary>
    /// Rotation moves by one degree per frame toward quarterTurns times 90, so each turn takes 90 frames.
    /// </summary>
    public void Update() 
    {
        if (quarterTurns*90 > rotation)
        {
            rotation += 1;
            if (rotation > quarterTurns*90)
                rotation = quarterTurns*90;
        }

        // Only the y angle is written, so any x or z rotation set on the fan object is replaced
        // with zero each frame.
        MyFan.transform.localEulerAngles = new Vector3(0,rotation,0);
    }
}
