/*
 * Base class for tutorial steps. Subclasses decide completion through IsCompleted, which
 * TutorialManager polls each frame. Between StartPrompt and EndPrompt this class shows the step's
 * icons and locks the listed objects. Locking and unlocking are sent as messages, so objects
 * without OnTutorialLock or OnTutorialUnlock handlers are passed over. EndPrompt also posts the
 * completion sound if one is set.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Prompt : MonoBehaviour
{
	public delegate void PromptEvent(Prompt prompt);
	
	public List<GameObject> PromptIcons;
	public List<GameObject> LockInteraction;
    
    public string DialogText = string.Empty;
    /// <summary>
    /// -1 means no icon, because TutorialDialog shows no icon for an out-of-range index.
    /// </summary>
    public int DialogIconIndex = -1;
    public AkEvent PromptCompletedSound;

    /// <summary>
    /// Pause before the manager starts the next prompt after this one ends.
    /// </summary>
    public float AfterCompleteDelayInSeconds = 1f;
    /// <summary>
    /// Seconds the manager waits after IsCompleted first returns true before ending this prompt.
    /// </summary>
    public float LingerOnCompleteInSeconds;

    [Tooltip("Allow this prompt to be skipped in the tutorial sequence")]
    public bool Skippable;

    [Tooltip("Immediately skip this prompt when started.  Used to determine if we should skip ahead in prompt sequence")]
    public bool Phantom;

    private PromptEvent _onPromptComplete;



	public virtual void Start()
	{
		// Dropping empty entries lets StartPrompt and EndPrompt loop without null checks;
		// overrides of Start must call base.Start to get this.
		LockInteraction.RemoveAll(item => item == null);
		PromptIcons.RemoveAll(item => item == null);
	}
	
	public virtual void StartPrompt ()
    {
	    foreach (GameObject icon in PromptIcons)
	    {
			icon.SetActive(true);
		}

        foreach (GameObject interaction in LockInteraction)
        {
            interaction.SendMessage("OnTutorialLock", SendMessageOptions.DontRequireReceiver);
        }
	}

	public virtual void EndPrompt()
    {
	    foreach (GameObject icon in PromptIcons)
	    {
			icon.SetActive(false);
		}

        foreach (GameObject interaction in LockInteraction)
        {
            interaction.SendMessage("OnTutorialUnlock", SendMessageOptions.DontRequireReceiver);
        }

        if (PromptCompletedSound != null)
        {
            PromptCompletedSound.HandleEvent(null);
        }
	}
		
	public abstract bool IsCompleted ();

}
