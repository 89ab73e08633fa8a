/*
 * Shows or hides the play button, lock icon and level and world labels for the selected planet;
 * ActivateUI enlarges the play sprite and HidePlayButton restores its cached size.
 */
using UnityEngine;

public class SelectedPlanetMenu : MonoBehaviour
{
	public UISprite PlaySprite;
	public UIButton PlayButton;
	public UISprite LockSprite;
	public UILabel LevelNameLabel;//"The X Factor"
	public UILabel WorldNameLabel;//"World # - X Powers" ex. "World 1 - Reduce"

	private Vector2 PlaySpriteDimentions;

	// Use this for initialization
	void Start()
	{
		LevelNameLabel.alpha = 0;
		WorldNameLabel.alpha = 0;
		// Base size is cached once, before any call enlarges the sprite, so HidePlayButton can
		// restore it.
		PlaySpriteDimentions = new Vector2(PlaySprite.width, PlaySprite.height);
		DeactivateButtonUI();
	}
	
	public void SetLevelNameLabel(string InText, string InWorldText)
	{
		LevelNameLabel.text = InText;
		WorldNameLabel.text = InWorldText;
	}

	public void DeactivateButton()
	{
		PlayButton.isEnabled = false;
		PlaySprite.alpha = 0;
		LockSprite.alpha = 0;
	}

	public void HidePlayButton()
	{
		PlayButton.isEnabled = false;
		PlayButton.normalSprite = "btn_border";
		PlaySprite.color = Color.white;
		PlaySprite.SetDimensions((int)PlaySpriteDimentions.x, (int)PlaySpriteDimentions.y);
		LockSprite.alpha = 0;
	}


	public void ActivateUI(bool IsLevelAvailable)
	{


		PlayButton.isEnabled = IsLevelAvailable;
		PlaySprite.alpha = 1;
		// Enlarged to 1.35 times the cached size, e.g. 100x80 becomes 135x108; the int cast
		// truncates.
		PlaySprite.SetDimensions(
			(int)(PlaySpriteDimentions.x*1.35f), 
			(int)(PlaySpriteDimentions.y*1.35f));


		// An unavailable level keeps the border sprite with the lock shown, and its button stays
		// disabled.
		if(IsLevelAvailable){
			PlayButton.normalSprite = "btn_play";
			LockSprite.alpha = 0;
		}
		else{
			PlayButton.normalSprite = "btn_border";
			LockSprite.alpha = 1;
		}

		LevelNameLabel.alpha = 1;
		WorldNameLabel.alpha = 1;
	}

	public void DeactivateButtonUI()
	{
		PlayButton.isEnabled = false;
		PlaySprite.alpha = 0;
		LockSprite.alpha = 0;
	}

}
