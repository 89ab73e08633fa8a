/*
 * Moves the player between linked door nodes. Stepping on the node freezes the player and sinks
 * the node with a tween. When the sink ends, onEnterComplete hides and blocks this node and moves
 * the player onto the target node. exit raises the node again. Its completion callback gives
 * movement back and reopens navigation. Animator triggers mark each stage.
 */
using UnityEngine;
using System.Collections;

public class DoorTeleportNode : NavNode
{
    public NavNode targetDoorNode;
    public Animator animator;

    public GameObject exitWorldTarget;

    /// <summary>
    /// Set in PlayerOnNode and used by every later step and callback, so those must not run before
    /// a player has stepped onto this node.
    /// </summary>
    private Player _player;

    public float yPosOffset = 2f;
    public bool useTransitionTweens = true;
    public float transitionDelay = 1.0f;

    private float _transitionDuration = 2f;

    public override void PlayerOnNode(Player PlayerInst)
    {
        _player = PlayerInst;

        base.PlayerOnNode(PlayerInst);
        PlayerInst.disableMovement();

        enter();
    }

    public void enter()
    {
        // MoveBy is relative. With the default offset of 2, the node drops 2 units over 2 seconds
        // after a 1-second delay, then onEnterComplete runs.
        if (useTransitionTweens)
            transition(-yPosOffset, "onEnterComplete", iTween.EaseType.easeInOutSine);

        if (animator)
            animator.SetTrigger("onEnter");

        if (exitWorldTarget)
            _player.World = exitWorldTarget;
    }

    public void exit()
    {
        if (useTransitionTweens)
           transition(yPosOffset, "onExitComplete", iTween.EaseType.easeInOutSine);

        if (animator)
            animator.SetTrigger("onExit");
    }

    public void transferPlayerToTargetNode(NavNode node)
    {
        // Parenting to the target and zeroing the local pose places the player exactly on that
        // node, and the player then moves with it.
        _player.transform.parent = node.transform;
        _player.transform.localPosition = Vector3.zero;
        _player.transform.localRotation = Quaternion.identity;

        _player.GetComponent<AttachScarfToPlayer>().updateScarfPosition();
        _player.CurrentPath[0] = node;
        node.GetComponentInChildren<MeshRenderer>().enabled = true;

        _player.lastNodeStoppedAt = node;
    }

    void transition(float yTarget, string callback, iTween.EaseType ease)
    {
        Hashtable hash = new Hashtable();
        hash.Add("time", _transitionDuration);
        hash.Add("y", yTarget);
        hash.Add("delay", transitionDelay);
        hash.Add("EaseType", ease);
        // The move uses the parent's space. The oncomplete name is sent as a message to this
        // object, so it must match a method name here exactly.
        hash.Add("islocal", true);
        hash.Add("oncomplete", callback);

        iTween.MoveBy(this.gameObject, hash);
    }

    public void onEnterComplete()
    {
        GetComponentInChildren<MeshRenderer>().enabled = false;

        // Hides this node and removes it from routes while the player is away; onExitComplete sets
        // canNavigate back to true.
        canNavigate = false;

        if (targetDoorNode)
            transferPlayerToTargetNode(targetDoorNode);

        if (animator)
            animator.SetTrigger("onEnterComplete");
    }

    public void onExitComplete()
    {
        _player.enableMovement();
        _player.enabled = true;

        if (exitWorldTarget)
            _player.World = exitWorldTarget;

        canNavigate = true;

        if (animator)
            animator.SetTrigger("onExitComplete");
    }
}
