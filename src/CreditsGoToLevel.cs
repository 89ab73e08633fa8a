/*
 * Runs the credits screen. Start fires the start audio event and a timed intro that fades elements
 * in, starts the scroll and enables the back button, then waits for the credits to finish.
 * GoToMainMenu is reached either then or from the back button. It cancels the intro and fades
 * everything out before loading the main menu scene.
 */
using UnityEngine;
using System.Collections;

public class CreditsGoToLevel : MovableMenu
{
	public UIButton BackButton;
	public GameObject Label;
	public GameObject OldBackground;
	public GameObject CreditsBackground;
	public GameObject MainMenuBackground;
	public CreditsScreen Credits;

    public AkEvent StartCreditsEvent = null;
    public AkEvent EndCreditsEvent = null;

    protected override void Start ()
	{
        base.Start();

		StartCoroutine("SetUpCredits");

        if(StartCreditsEvent != null)
        {
            StartCreditsEvent.HandleEvent(null);
        }
    }
	
	IEnumerator SetUpCredits()
	{
		TweenAlpha.Begin(CreditsBackground, 5, 0.35f);
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(Label, 2f, 1);
		yield return new WaitForSeconds(1f);
		Credits.ToggleScrolling();
		yield return new WaitForSeconds(2f);
		TweenAlpha.Begin(BackButton.gameObject, 2, 1);
		yield return new WaitForSeconds(2f);
		// The back button becomes usable six seconds after Start, from 1 + 1 + 2 + 2 seconds of
		// waits.
		BackButton.enabled = true;
		// Checks once per frame until the credits report their end.
		while (!Credits.ReachedTheEnd())
		{
			yield return new WaitForEndOfFrame();
		}
		GoToMainMenu();
	}
	
	public void GoToMainMenu()
	{
		// This also stops the intro, so pressing back early ends its polling loop and the intro
		// starts no second transition.
		StopAllCoroutines();
        StartCoroutine("TransitionToMainMenu");
    }
	
	IEnumerator TransitionToMainMenu()
	{
        BackButton.enabled = false;
		Credits.gameObject.SetActive(false);
		TweenAlpha.Begin(BackButton.gameObject, 1, 0);
		TweenAlpha.Begin(Label, 1, 0);
		TweenAlpha.Begin(MainMenuBackground, 3, 1);
		TweenAlpha.Begin(CreditsBackground, 1, 0);
		yield return new WaitForSeconds(1f);

        if (EndCreditsEvent != null)
        {
            EndCreditsEvent.HandleEvent(null);
        }

        // The scene loads three seconds after the transition starts, when the three-second main
        // menu fade has finished.
        yield return new WaitForSeconds(2f);

        gameObject.AddComponent<TimedDestruction>();
        SceneManager.Inst.LoadScene("BELMETO_MainMenu", false);
	}

    public override void OnDestroy()
    {
        BackButton = null;
        Label = null;
        OldBackground = null;
        MainMenuBackground = null;
        Credits = null;
        base.OnDestroy();
    }
}
