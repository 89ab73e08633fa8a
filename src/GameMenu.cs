/*
 * Runs the in-level pause menu. When the scene's load transition completes, it caches the world's
 * ArcballRotation and the player, shows the level name and number, fades them out, and enables
 * Instigator. Pause and play clicks swap the visibility of the labels, the next-level button and
 * Instigator. While paused, Update eases Time.timeScale toward zero every frame and otherwise
 * eases it back toward one. Inst points at the first instance to start and is cleared when leaving
 * for the main menu or by ResetGameMenu.
 */
using UnityEngine;
using System.Collections;

public class GameMenu : MovableMenuWithSliders
{
	public UILabel	LevelNameLabel;
	public UILabel 	LevelNumberLabel;
	public UIButton NextLevelButton;//the button that goes to the next level, disable it when paused
	public TutorialDialog	Dialog;

	private float SavedMusicVolume;
	private float SavedSFXVolume;

	public float PausedTimeScaleFactor = 0.97f;
	public float ScreenShotWaitTime = 60f;

	public static GameMenu Inst;

	private ArcballRotation WorldArcBall;
	private Player Sam;

	protected override void Start()
	{
		GetSliderValues();

		GetData();

		// A slider already at zero would make the toggle restore silence, so 0.5 is remembered
		// instead; these values are only set here.
		SavedMusicVolume = MusicSlider.value == 0f ? 0.5f : MusicSlider.value; 
		SavedSFXVolume = SFXSlider.value == 0f ? 0.5f : SFXSlider.value; 

		// Only the first instance to start claims Inst; GoToMainMenu and ResetGameMenu clear it so
		// a later menu can claim it.
		if (Inst == null)
		{
			Inst = this;
		}
		
		base.Start();
	}

	public void OnEnable()
	{
		SceneManager.Inst.onSceneLoadedTransitionComplete += FadeInAtStart;
	}
	public void OnDisable()
	{
		SceneManager.Inst.onSceneLoadedTransitionComplete -= FadeInAtStart;
	}

	public void FadeInAtStart()
	{
		WorldArcBall = LevelManager.Inst.world.GetComponent<ArcballRotation>();
		Sam = LevelManager.Inst.PlayerInst;
		
		LevelNameLabel.text = DataManager.Inst.FindLevelDataByName(SceneManager.CurrentSceneLevelFileName).LevelDisplayName.ToUpper();
		// The level index is zero-based, so index 0 shows as LEVEL 1.
		LevelNumberLabel.text = "LEVEL " + (DataManager.Inst.FindLevelIndexByName(SceneManager.CurrentSceneLevelFileName) + 1);
		// The name fades in over 1 second at once, then fades out over 0.5 seconds starting 1.5
		// seconds later.
		StartCoroutine("FadeInLevelName",0f);
		StartCoroutine("FadeOutLevelName",1.5f);
		
		Invoke("TurnOnPauseButton",0.85f);
	}
	private void TurnOnPauseButton()
	{
		Instigator.SetActive(true);
	}
	
	private IEnumerator FadeOutLevelName(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		TweenAlpha.Begin(LevelNameLabel.gameObject, 0.5f, 0f);
		TweenAlpha.Begin(LevelNumberLabel.gameObject, 0.5f, 0f);
	}
	
	private IEnumerator FadeInLevelName(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		TweenAlpha.Begin(LevelNameLabel.gameObject, 1f, 1f);
		TweenAlpha.Begin(LevelNumberLabel.gameObject, 1f, 1f);
	}

	public bool isPaused()
	{
		return ShowMenu;
	}

	public void pauseClick()
	{
		PlaySelectSound();
		ShowClick();
		
		// Stopping coroutines cancels a pending fade-out, so the level name stays visible while
		// paused; the zero-length tween hides the next-level button at once.
		StopAllCoroutines();
		StartCoroutine("FadeInLevelName",0f);
		TweenAlpha.Begin(NextLevelButton.gameObject, 0f, 0f);

		Instigator.SetActive(false);
	}
	public void playClick()
	{
		TweenAlpha.Begin(NextLevelButton.gameObject, 0f, 1f);
		PlayBackSound();
		HidePause();
		Instigator.SetActive(true);
	}
	
	private void HidePause()
	{
		StopAllCoroutines();
		StartCoroutine("FadeOutLevelName",0f);
		HideClick();
		
		Instigator.SetActive(false);
	}
	
	public override void ToggleMusic()
	{
		PlaySelectSound();
		
		// A value of zero counts as muted: restore the remembered volume, otherwise mute.
		if(MusicSlider.value == 0)
		{
			MusicSlider.value = SavedMusicVolume;
		}
		else
		{
			MusicSlider.value = 0;
		}
		
		UpdateMusic();
	}
	public override void ToggleSFX()
	{
		PlaySelectSound();
		
		if(SFXSlider.value == 0)
		{
			SFXSlider.value = SavedSFXVolume;
		}
		else
		{
			SFXSlider.value = 0;
		}
		
		UpdateSFX();
	}
	public void restartClick()
	{
		TweenAlpha.Begin(NextLevelButton.gameObject, 0f, 1f);
		SceneManager.Inst.RestartScene();
		PlayBackSound();
		HidePause();
	}
	public void menuClick()
	{
		// HidePause stops all coroutines, so GoToMainMenu must start after it or it would be
		// cancelled.
		HidePause();
		
		PlayExitSound();
		StartCoroutine("GoToMainMenu");
	}
	
	public void FindSam()
	{
		if(Sam != null)
		{
			RotateToObject(Sam.transform);
		}
	}
	
	/// <summary>
	/// Does nothing until FadeInAtStart has cached the ArcballRotation; HouseGrid wires its buttons
	/// to this method and FindSam.
	/// </summary>
	public void RotateToObject(Transform OurObject)
	{
		if( WorldArcBall != null && OurObject != null)
		{
			WorldArcBall.RotateWorldToTarget(OurObject);
		}
	}
	
	private IEnumerator GoToMainMenu()
	{
		LevelLoad levelLoad = FindObjectOfType<LevelLoad>();
		if(levelLoad)
		{
			levelLoad.UnloadAction();
		}
		
		// Clearing Inst and unsubscribing before the 2.5-second wait stops this menu from reacting
		// to the next scene's load.
		Inst = null;
		SceneManager.Inst.onSceneLoadedTransitionComplete -= FadeInAtStart;
		Dialog.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(2.5f);
		SceneManager.Inst.MainMenu();
	}

	void Update()
	{
		// Per frame while paused, the scale shrinks by the factor (1, 0.97, 0.9409…); otherwise it
		// closes 3% of the gap to 1, so 0.5 becomes 0.515.
		if (isPaused())
		{
			Time.timeScale *= PausedTimeScaleFactor;
		}
		else
		{
			Time.timeScale += (1 -Time.timeScale) * (1-PausedTimeScaleFactor);
		}
		base.Update();
	}

	protected override void MenuBack()
	{
		if (ShowMenu)
		{
			playClick();
		}
		else
		{
			pauseClick();
		}
	}

	// Clean up everything!
	public override void OnDestroy()
	{
		LevelNameLabel = null;
		LevelNumberLabel = null;
		NextLevelButton = null;
		Dialog = null;

		base.OnDestroy();
	}
	public void ResetGameMenu()
	{
		
		Inst = null;
		SceneManager.Inst.onSceneLoadedTransitionComplete -= FadeInAtStart;
	}
}
