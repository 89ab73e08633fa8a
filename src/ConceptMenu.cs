/*
 * Shows a slideshow menu that slides in from the right and slides back out on exit. Start begins
 * the entry coroutine. menuClick, also reached through MenuBack, stops the slideshow and fades and
 * hides the contents. After half a second it returns to the main menu and destroys this menu.
 */
using UnityEngine;
using System.Collections;

public sealed class ConceptMenu : MovableMenu
{
	public GameObject Root;
	public GameObject TextObjects;
	public SlideShowManager Slideshow;
	public GameObject Background;
	public GameObject DirtyBackground;

    protected override void Start()
    {
        base.Start();

        Root.transform.localPosition = Vector3.right*1080;
        // Coroutines are started by name here, so the string must match the method name.
        StartCoroutine("EnableSlideshow");
    }

    IEnumerator EnableSlideshow()
    {
        yield return new WaitForSeconds(0.5f);
        iTween.MoveTo(Root, iTween.Hash("x", 0, "time", 1.25f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
        yield return new WaitForSeconds(0.5f);
        // The slideshow turns on one second after Start, while the 1.25 second slide is still
        // running.
        Slideshow.enabled = true;
    }
	
	public void menuClick()
	{
        PlayExitSound();
		Instigator.SetActive(false);
		Slideshow.enabled = false;
        iTween.MoveTo(Root, iTween.Hash("x", 1080, "time", 1.25f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true));
		TweenAlpha.Begin(Background, 0.5f, 0);
		TextObjects.SetActive(false);

		StartCoroutine("ExitCleanly");
	}

	IEnumerator ExitCleanly()
	{
		yield return new WaitForSeconds(0.5f);

		// The background gets a timed destruction instead of being destroyed together with this
		// object.
		DirtyBackground.AddComponent<TimedDestruction>();

		SceneManager.Inst.MainMenu();
		Destroy(gameObject);
	}

    protected override void MenuBack()
    {
        menuClick();
    }

    public override void OnDestroy()
    {
        Root = null;
        Slideshow = null;
        Background = null;
        DirtyBackground = null;
        base.OnDestroy();
    }
}
