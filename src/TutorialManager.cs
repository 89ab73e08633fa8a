/*
 * Runs the tutorial as an ordered list of prompts. It begins at the first prompt that is neither
 * phantom nor already complete and starts it. It then polls IsCompleted every frame and, after the
 * prompt's linger time, ends it. After that prompt's AfterCompleteDelayInSeconds it starts the
 * next valid prompt. Scene events start and stop the sequence, and the shared dialog shows each
 * prompt's text. While active, it also jumps past a run of skippable prompts whose next prompt is
 * already done. Coroutine handles are kept so that skipping or ending can cancel pending starts
 * and ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour 
{
	public List<Prompt> PromptSequence = new List<Prompt>();

	private Prompt CurrentPrompt;
	/// <summary>
	/// Index into PromptSequence; a value equal to Count means the sequence has run out.
	/// </summary>
	private int CurrentPromptIndex;

    [Tooltip("The amount of time in seconds to delay showing the next prompt when we are skipping ahead in the tutorial sequence")]
    public float SkipAheadPromptDelayTime = 0.1f;
    /// <summary>
    /// Delay used by the next StartPromptDelayed, taken from the prompt that just ended or from
    /// SkipAheadPromptDelayTime.
    /// </summary>
    private float StartPromptDelayTime;
	
	private TutorialDialog Dialog;

	private bool SequenceActive;
    /// <summary>
    /// Set from the frame a prompt is found complete until its delayed end runs, so Update starts
    /// only one end routine per prompt.
    /// </summary>
    private bool IsPromptLingering;

    private IEnumerator EndPromptRoutine;
    private IEnumerator StartPromptRoutine;
    void Start()
	{
		PromptSequence.RemoveAll(Item => Item == null);
		CurrentPromptIndex = 0;

		SceneManager.Inst.onSceneLoadedTransitionComplete += StartSequence;
		SceneManager.Inst.onSceneUnLoadStarted += EndSequence;

		GameMenu Menu = FindObjectOfType<GameMenu>();
		Dialog = Menu.Dialog;

        // In a debug build where the loaded level matches SceneManager's current level file, the
        // sequence starts here; the transition subscription is dropped first so it cannot start a
        // second time.
        if(Debug.isDebugBuild && SceneManager.CurrentSceneLevelFileName == Application.loadedLevelName)
        {
            SceneManager.Inst.onSceneLoadedTransitionComplete -= StartSequence;
            StartSequence ();
        }
	}

	void OnDestroy()
	{
		SceneManager.Inst.onSceneLoadedTransitionComplete -= StartSequence;
		SceneManager.Inst.onSceneUnLoadStarted -= EndSequence;
	}

	void Update ()
    {
        if(!IsPromptLingering && CurrentPrompt != null && CurrentPrompt.IsCompleted())
        {
            IsPromptLingering = true;
            EndPromptRoutine = EndPromptDelayed(CurrentPrompt.LingerOnCompleteInSeconds);
            StartCoroutine(EndPromptRoutine);
        }
        
        //Handle the case where we might want to skip over sequences that have already been completed.
		int SkipToIndex;
        if (SequenceActive && ShouldSkipAhead(out SkipToIndex))
		{
			// Cancelling pending routines keeps a stale end or start from acting on the new index.
			if (EndPromptRoutine != null)
			{
				StopCoroutine(EndPromptRoutine);
			}
			if (StartPromptRoutine != null)
			{
				StopCoroutine(StartPromptRoutine);
			}
			
			EndPrompt ();

            // A skip waits only SkipAheadPromptDelayTime, replacing the delay that EndPrompt has
            // just set.
            StartPromptDelayTime = SkipAheadPromptDelayTime;
            CurrentPromptIndex = SkipToIndex;
			ContinueSequence ();
		}

	}
	
	public void StartSequence()
	{
        Dialog.Init();
		// Find the first prompt index that needs to be completed
        CurrentPromptIndex = FindFirstValidPrompt ( 0 );
		// If every prompt is phantom or already complete, the index equals Count and nothing
		// starts.
		if (CurrentPromptIndex < PromptSequence.Count)
		{
			SequenceActive = true;
			StartPrompt ();
		}	
	}

	void StartPrompt()
	{
        IsPromptLingering = false;
		CurrentPrompt = PromptSequence[CurrentPromptIndex];

		CurrentPrompt.StartPrompt();

		// A prompt without text closes the dialog instead of showing an empty one.
		if (CurrentPrompt.DialogText != string.Empty)
		{
			Dialog.SetDialogIconAndText(CurrentPrompt.DialogIconIndex, CurrentPrompt.DialogText);
			Dialog.Display();
        }
        else
        {
            Dialog.Close();
        }
	}

	void EndPrompt()
	{
		if(CurrentPrompt != null)
		{
			// Hide the Top Screen dialog
			if (SequenceActive)
			{
				Dialog.Hide();
			}
			else
			{
				// Once the sequence is inactive, the whole dialog is closed instead of only fading
				// its content.
				Dialog.Close();
			}

			CurrentPrompt.EndPrompt();
			StartPromptDelayTime = CurrentPrompt.AfterCompleteDelayInSeconds;

            // Clearing CurrentPrompt stops Update from polling it until the next StartPrompt.
            CurrentPrompt = null;
		}
	}

	int FindFirstValidPrompt ( int StartingIndex )
	{
		int index = StartingIndex; 
		for ( ; index < PromptSequence.Count; ++index)
		{
            Prompt prompt = PromptSequence[index];

            // Skip phantom prompts or prompts that are completed
            if (!prompt.Phantom && !prompt.IsCompleted())
            {
                break;
            }
        }

        // Returns Count when no prompt from StartingIndex on needs doing; for example, with
        // prompts [done, phantom, open] and a start of 0 it returns 2.
        return index;
	}

	void EndSequence()
	{
		if (EndPromptRoutine != null)
		{
			StopCoroutine(EndPromptRoutine);
		}
		if (StartPromptRoutine != null)
		{
			StopCoroutine(StartPromptRoutine);
		}
		EndPrompt();
		SequenceActive = false;
        Dialog.Close();
	}

	void ContinueSequence()
	{
		if(CurrentPromptIndex < PromptSequence.Count)
		{
			StartPromptRoutine = StartPromptDelayed();
			StartCoroutine(StartPromptRoutine);
		}
		else
		{
			SequenceActive = false;
			Dialog.Close();
		}
	}


	IEnumerator StartPromptDelayed()
	{
		yield return new WaitForSeconds(StartPromptDelayTime);
		
		StartPrompt();
	}

    IEnumerator EndPromptDelayed(float EndPromptDelayTime)
    {
        yield return new WaitForSeconds(EndPromptDelayTime);

        EndPrompt();

        IsPromptLingering = false;

        // The search begins after the prompt that just ended and passes over phantom and already
        // completed prompts.
        CurrentPromptIndex = FindFirstValidPrompt ( CurrentPromptIndex + 1 );
		ContinueSequence ();
    }

	//Returns True if some nodes in the prompt should be skipped
	//CurrentIndex is the current index of the Current Node we are checking
	//We are checking to see if we can skip the next node
	bool ShouldSkipAhead(out int SkipToIndex)
	{
		// Count is the default target, meaning a skip to the end of the sequence.
		SkipToIndex = PromptSequence.Count;

		// Walks forward while the prompt at index is skippable; for example, at index 2 with
		// prompt 2 skippable and prompt 3 complete, it jumps to the first valid prompt from 4.
		for(int index = CurrentPromptIndex; 
		    index + 1 < PromptSequence.Count && PromptSequence[index].Skippable; 
		    index ++)
		{
			if(PromptSequence[index + 1].IsCompleted())
			{
				SkipToIndex = FindFirstValidPrompt (index + 2);
                return true;
			}
		}

		return false;
	}

}
