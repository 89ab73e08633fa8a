/*
 * Builds a vertical strip of UI buttons: one leading button for the player plus one per town node
 * in the current puzzle. It keeps each house icon in step with its node's powered state. One
 * second after a scene's load transition completes, it reads the nodes from the Puzzle, creates
 * the sprites and wires their clicks to GameMenu's rotate methods. Update then polls the nodes
 * once a second, swapping icons and playing a sound on change. When a scene starts unloading, the
 * buttons are destroyed and both lists cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseGrid : MonoBehaviour
{
	public List<HouseObjs> Houses = new List<HouseObjs>();
	
	public UIAtlas		SpriteAlias;
	public Sprite		TurnedOnSprite;
	public Sprite		TurnedOffSprite;
	public Sprite		SamSprite;
	public Vector2		SpriteSize;
	public float		SpacingBetweenSprites = 10;
	public float		PositionTweenTime = 1f;
	
	public AkEvent		HouseOnSound;
	public float		DelayShowingHouses;

	private float		NextUpdate;
	private bool		Paused;

	private List<UI2DSprite> HouseSprites = new List<UI2DSprite>();

	void Start()
	{}

	void OnEnable()
	{
		SceneManager.Inst.onSceneUnLoadStarted += ResetHouseGrid;
		SceneManager.Inst.onSceneLoadedTransitionComplete += BuildNewGrid;
	}

	void OnDisable()
	{		
		SceneManager.Inst.onSceneUnLoadStarted -= ResetHouseGrid;
		SceneManager.Inst.onSceneLoadedTransitionComplete -= BuildNewGrid;
	}

	void Update()
	{
		if(!Paused)
		{
			// Polls at most once a second, and only while the application is not paused.
			if(Time.time > NextUpdate && Houses.Count > 0)
			{
				NextUpdate = Time.time + 1.0f;
				for(int Check = 0; Check < Houses.Count; Check++)
				{
					if(Houses[Check].Powered != Houses[Check].House.bPowered)
					{
						Houses[Check].Powered = Houses[Check].House.bPowered;
						// Offset by one because HouseSprites[0] is the player button.
						UpdateSprite(Check + 1, Houses[Check].Powered);
						
						// The sound plays only when a house turns on.
						if(Houses[Check].Powered && HouseOnSound != null)
						{
							HouseOnSound.HandleEvent(this.gameObject);
						}
					}
				}
			}
		}
	}

	void OnApplicationPause(bool IsPaused)
	{
		Paused = IsPaused;
	}

	private void NewSceneLoaded()
	{
		Puzzle ourPuzzle = FindObjectOfType<Puzzle>();
		if(ourPuzzle != null)
		{
			foreach(TownNode House in ourPuzzle.GetTownNodes())
			{
				HouseObjs newHouse = new HouseObjs();
				newHouse.House = House;
				newHouse.Powered = House.bPowered;
				Houses.Add(newHouse);
			}
			ourPuzzle = null;
			
			OpenHouses();
		}
	}
	
	private void OpenHouses()
	{
		GameObject newObj;
		UI2DSprite newSprite;
		UIButton NewButton;
		BoxCollider boxcollider;
		Vector3 size = new Vector3(SpriteSize.x, SpriteSize.y, 1);
		Vector3 Position = Vector3.zero;
		
		GameMenu gm = FindObjectOfType<GameMenu>();
		
		// Counts down so the first sprite made is the player button at HouseSprites[0] and house i
		// lands at HouseSprites[i+1], named House i; with two houses Check runs 3, 2, 1 giving
		// FindSamButton, House0, House1.
		for(int Check = Houses.Count + 1; Check > 0; Check--)
		{
			newObj = new GameObject();
			newObj.name = Check <= Houses.Count ? "House" + (Houses.Count - Check) : "FindSamButton";
			newObj.layer = this.transform.parent.gameObject.layer;
			newObj.transform.parent = this.transform;
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localPosition = Vector3.zero;
			
			newSprite = newObj.AddComponent<UI2DSprite>();
			newSprite.sprite2D = Check <= Houses.Count ? (Houses[Houses.Count - Check].Powered ? TurnedOnSprite : TurnedOffSprite) : SamSprite;
			newSprite.SetDimensions( (int)SpriteSize.x, (int)SpriteSize.y);
			HouseSprites.Add(newSprite);
			
			NewButton = newObj.AddComponent<UIButton>();
			
			boxcollider = newObj.AddComponent<BoxCollider>();
			boxcollider.size = size;
			if(gm != null)
			{
				EventDelegate newEvent;
				if(Check <= Houses.Count)
				{
					// A house button passes that house's transform to RotateToObject; without a
					// GameMenu the buttons get no click action.
					newEvent = new EventDelegate(gm , "RotateToObject");
					newEvent.parameters[0] = new EventDelegate.Parameter( Houses[Houses.Count - Check].House.transform, "transform");
				}
				else
				{
					newEvent = new EventDelegate(gm , "FindSam");
				}
				NewButton.onClick.Add( newEvent );
			}
			
			newSprite.color = Color.white;
			TweenPosition.Begin(newObj, PositionTweenTime, Position,false);
			
			// Each button sits one sprite height plus spacing below the previous one, so height 50
			// and spacing 10 give 0, -60, -120.
			Position -= Vector3.up * (SpriteSize.y + SpacingBetweenSprites);
		}
		
		// Zero lets the next Update poll straight away.
		NextUpdate = 0;
	}
	
	void OnDestroy()
	{
		Houses.Clear();
		HouseSprites.Clear();
		SpriteAlias = null;
		TurnedOnSprite = null;
		TurnedOffSprite = null;
	}
	
	private void UpdateSprite(int Index, bool TurnedOn)
	{
		// Once the level is won, any updated house shows as on; the button's normal sprite is set
		// to match.
		HouseSprites[Index].sprite2D = (TurnedOn) ? TurnedOnSprite : (LevelManager.Inst.isWon) ? TurnedOnSprite : TurnedOffSprite;
		HouseSprites[Index].gameObject.GetComponent<UIButton>().normalSprite2D = HouseSprites[Index].sprite2D;
	}
	
	private void ToggleSprites(bool Show)
	{
		Vector3 Position = Vector3.zero;
		for(int Check = 0; Check < HouseSprites.Count; Check++)
		{
			// When hiding, Position stays zero, so all sprites slide to the top while fading out.
			TweenPosition.Begin( HouseSprites[Check].gameObject, PositionTweenTime, Position, false);
			if(Show)
			{
				Position -= Vector3.up * (SpriteSize.y + SpacingBetweenSprites);
			}
			TweenAlpha.Begin(HouseSprites[Check].gameObject, PositionTweenTime, (Show) ? 1f : 0f);
		}		
	}
	
	public void ShowSprites()
	{
		if(HouseSprites.Count > 0)
		{
			ToggleSprites(true);
		}
	}
	
	public void HideSprites()
	{
		if(HouseSprites.Count > 0)
		{
			ToggleSprites(false);
		}
	}

	public void ResetHouseGrid()
	{
		this.ToggleSprites(false);
		// Pushing NextUpdate ten seconds ahead holds off polling while the scene changes.
		NextUpdate = Time.time + 10;
		for(int Check = 0; Check < HouseSprites.Count; Check++)
		{
			Destroy(HouseSprites[Check].gameObject);
		}
		HouseSprites.Clear();
		Houses.Clear();
	}

	public void DeleteHouseGrid()
	{
		ResetHouseGrid();
	}
	
	public void BuildNewGrid()
	{
		// Skipped while houses are still listed, so a grid is only rebuilt after a reset;
		// NewSceneLoaded runs one second later.
		if(Houses.Count == 0)
		{
			Invoke ("NewSceneLoaded", 1);
		}
	}
}
