/*
 * Clean-up just fires the named trigger on the assigned Animator.
 */
using UnityEngine;

public class PlayAnimTrigger : CleanUpTrigger
{
    public Animator animator;
    public string triggerName;
    
    public override void TriggerCleanUp()
    {
        animator.SetTrigger(triggerName);
    }
}
