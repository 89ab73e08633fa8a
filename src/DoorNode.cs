/*
 * Drives a gate through its child Animator, so the gate opens and closes only between finished
 * animations. Requests only record the wanted state. Update applies that state through Open or
 * Close once the current gate animation has fully played. Open and Close set the animator's Open
 * bool, play effects and fire sound events. The node counts as walkable only while the open
 * animation is complete.
 */
using UnityEngine;

public class DoorNode : NavNode
{
    public AkEvent DoorOpenEvent;
    public AkEvent DoorCloseEvent;
    public bool DontPlayOpenEventFirstTime = false;


    /// <summary>
    /// Holds only the wanted state; the animator's Open bool holds the applied state, and Update
    /// reconciles the two each frame.
    /// </summary>
    private bool RequestedOpenState = false;

    public void RequestOpen()
    {
        RequestedOpenState = true;
    }

    public void RequestClose()
    {
        RequestedOpenState = false;
    }

    public void Update()
    {
        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null)
        {
            // A request made mid-animation is not lost: it waits here until the ClosedGate or
            // OpenGate state has finished, and is then applied.
            if (RequestedOpenState == true && !anim.GetBool("Open") && IsAnimationFinished("ClosedGate"))
            {
                Open();
             }
            else if (RequestedOpenState == false && anim.GetBool("Open") && IsAnimationFinished("OpenGate"))
            {
                Close();
            }
        }
    }

    public void Open()
    {
        // Get the animator component attached to the child and set the bool flag "Open" to true
        // When the gates are open, the animator is going to do the work of rotating the gates
        Animator anim = GetComponentInChildren<Animator>();
        if (anim)
        {
            anim.SetBool("Open", true);
        }

        ParticleSystem[] pSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem pSystem in pSystems)
        {
            pSystem.Play();
        }

        if (DoorOpenEvent)
        {
            // Skips the open sound once and clears the flag, so the first opening is silent and
            // every later one plays the event.
            if (DontPlayOpenEventFirstTime)
            {
                DontPlayOpenEventFirstTime = false;
            }
            else
            {
                DoorOpenEvent.HandleEvent(this.gameObject);
            }
        }
    }

    public void Close()
    {
        Animator anim = GetComponentInChildren<Animator>();

        if (anim)
        {
            anim.SetBool("Open", false);
        }

        if (DoorCloseEvent)
        {
            DoorCloseEvent.HandleEvent(this.gameObject);
        }
    }

    public override bool CanNavigate()
    {
        // Routing through the door is allowed only after the open animation has ended, not while
        // the gate is still opening or closing.
        return IsAnimationFinished("OpenGate");
    }

    private bool IsAnimationFinished(string AnimationState)
    {
        Animator anim = GetComponentInChildren<Animator>();

        AnimatorStateInfo animatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);

        // normalizedTime reaches 1.0 at the end of one pass of the state, so 0.5 means halfway.
        // The transition check keeps a state that is being blended away from counting as finished.
        return (anim.IsInTransition(0) == false
            && animatorStateInfo.IsName(AnimationState)
            && animatorStateInfo.normalizedTime >= 1.0f);
    }
}
