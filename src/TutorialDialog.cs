/*
 * Drives the tutorial dialog panel. iTween squashes the panel to zero height, scales it up to show
 * it, and fades the icon and text in once it is fully open. SetDialogIconAndText swaps the content
 * before Display is called. Hide only fades the content out, while Close scales the panel shut and
 * then deactivates it. Display stops a running close coroutine by name, which is why both
 * coroutines are started with strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialDialog : MonoBehaviour 
{
    public AkEvent DisplaySound;
    public AkEvent HideSound;

	public List<UISprite> IconSprites = new List<UISprite>();
	public UILabel FullSizeTextLabel;

	private UISprite CurrentIcon;

	public float FadeImageTime;
	public float FadeTextTime = 0.25f;


	public void Init()
	{
		gameObject.SetActive(true);
		
		// Collapses the panel height to zero at once, so the first Display grows it from nothing.
		iTween.ScaleTo(gameObject, iTween.Hash("y", 0, "time", 0f));

		gameObject.SetActive(false);
	}

	public void Display()
	{
		// A close still running would deactivate the dialog just after it is shown.
		StopCoroutine("CloseDialog");
		gameObject.SetActive(true);
		StartCoroutine("IDisplay");
	}

	IEnumerator IDisplay()
	{
		if (DisplaySound)
		{
			DisplaySound.HandleEvent(null);
		}

		iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));

		// The content fades in only after the panel reaches full height.
		while(transform.localScale.y != 1f)
		{
			yield return new WaitForEndOfFrame();
		}

		if (CurrentIcon != null)
		{
			TweenAlpha.Begin(CurrentIcon.gameObject, FadeImageTime, 1f);
		}

		TweenAlpha.Begin(FullSizeTextLabel.gameObject, FadeTextTime, 1f);

		// After the text fade, anchors are set to update only on start; Hide and CloseDialog set
		// them back to OnUpdate, so this step runs again on the next display.
		if (FullSizeTextLabel.updateAnchors != UIRect.AnchorUpdate.OnStart)
		{
			yield return new WaitForSeconds(FadeTextTime);
			FullSizeTextLabel.updateAnchors = UIRect.AnchorUpdate.OnStart;
		}

	}

	public void Hide()
	{
		if (FadeImageTime > 0 && CurrentIcon != null)
		{
			// Fading out takes half the fade-in time, for example 0.125 s for the default text
			// fade of 0.25.
			TweenAlpha.Begin(CurrentIcon.gameObject, FadeImageTime / 2, 0f);
		}

		TweenAlpha.Begin(FullSizeTextLabel.gameObject, FadeTextTime / 2, 0f);
		FullSizeTextLabel.updateAnchors = UIRect.AnchorUpdate.OnUpdate;

		if (HideSound)
		{
			HideSound.HandleEvent(null);
		}
	}


	public void SetDialogIconAndText(int IconIndex, string Text)
	{
	    if (CurrentIcon != null)
	    {
			CurrentIcon.gameObject.SetActive(false);
		}
	    
	    // An index outside IconSprites, such as the -1 default, shows no icon and clears
	    // CurrentIcon.
	    if (IconIndex >= 0 && IconIndex < IconSprites.Count)
	    {
			CurrentIcon = IconSprites[IconIndex];
			CurrentIcon.gameObject.SetActive(true);
		}
        else
        {
            CurrentIcon = null;
        }

		// The label starts at alpha 0 so that IDisplay can fade it in.
		FullSizeTextLabel.gameObject.SetActive(false);
		FullSizeTextLabel.alpha = 0;
		FullSizeTextLabel.text = Text;
		FullSizeTextLabel.gameObject.SetActive(true);
	}

    //Hides the dialog and sets it to inactive
	public void Close()
	{
        // Unity cannot start a coroutine on an inactive object, so an already hidden dialog is
        // left as it is.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("CloseDialog");
        }
    }

    IEnumerator CloseDialog()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("y", 0, "time", 0.25f, "easetype", iTween.EaseType.easeOutQuad));
        FullSizeTextLabel.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
        // The wait matches the 0.25 s scale tween, so the panel is shut before it is deactivated.
        yield return new WaitForSeconds(0.25f);
        gameObject.SetActive(false);
    }
}
