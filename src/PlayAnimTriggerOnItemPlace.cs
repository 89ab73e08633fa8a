/*
 * Fires an Animator trigger each time the linked UseItemNode reports an item use; the handler is
 * subscribed only while this component is enabled.
 */
using UnityEngine;

public class PlayAnimTriggerOnItemPlace : MonoBehaviour
{
    public UseItemNode itemNode;
    public Animator animator;
    public string triggerName;

    void OnEnable()
    {
        itemNode.onPlayerUsedItem += onPlayerUsedItem;
    }

    void OnDisable()
    {
        itemNode.onPlayerUsedItem -= onPlayerUsedItem;
    }
	
	void Update ()
    {
	
	}

    private void onPlayerUsedItem()
    {
        animator.SetTrigger(triggerName);
    }
}
