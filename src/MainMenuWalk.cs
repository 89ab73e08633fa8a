/*
 * Plays the main menu entrance under a shared menu transition lock: it tweens a radial blur up,
 * moves the player planet away, walks the character onto the planet's NavNode, spirals the helix
 * menu in and then shows the settings and logo buttons. Start wires MainMenu events that hide the
 * settings button when a level is chosen and show it on return, then starts the coroutine. The
 * lock is returned when the planet tween completes, or cleared on disable or destroy.
 */
using UnityEngine;
using System.Collections;

public class MainMenuWalk : MonoBehaviour
{
	// Locals.
	public HelixPlanetMenu HelixMenu;
	public System.Collections.Generic.List<Vector3> OriginalPlanetLocations;
	public CC_RadialBlur BlurEffect = null;
	public float BlurTargetAmount = 0.095f;
	public GameObject Logo = null;
	public GameObject LogoButton = null;
	
	public const float PLAYER_WALK_TIME = 2.0f;
	public float PLANET_RECEDE_TIME = 2.0f;
	private Vector3 OriginalLogoPosition = new Vector3(0.0f, 0.0f, 0.0f);
	
	public GameObject PlayerPlanet = null;
	public Vector3 OriginalPlayerPlanetPosition;
	public Transform PlanetRecedePosition = null;
	
	public GameObject PlayerCharacter = null;
	
	public bool ShortStartupAnimation = false;
	
	public GameObject SettingsButton;
	
	public Transform OffscreenLocation;
	
	public MainMenu MainMenuScript;
	
	[HideInInspector]
	public Animator animator;
	
	// Use this for initialization
	void Start()
	{
		if(MainMenuScript == null)
		{
			MainMenuScript = transform.GetComponentInChildren<MainMenu>();
		}
		
		MainMenuScript.onLevelSelected += LevelButtonSelected;
		MainMenuScript.onBackFromSelected += BackFromLevelSelected;
		
		animator = PlayerCharacter.GetComponent<Animator>();
		NGUITools.SetActive(SettingsButton, false);
		
		OriginalLogoPosition = Logo.transform.localPosition;
		OriginalPlayerPlanetPosition = PlayerPlanet.transform.position;
		PlayerPlanet.transform.position = OriginalPlayerPlanetPosition;
		SetLogoInCorner();
		
		StartCoroutine(MenuEntranceTransition());
	}
	
	/// <summary>
	/// Awake runs before Start, so the shorter recede time is already set when the entrance
	/// coroutine reads it.
	/// </summary>
	void Awake()
	{
		if(ShortStartupAnimation)
		{
			PLANET_RECEDE_TIME = 1.2f;
		}
	}
	
	void OnDestroy()
	{
		SceneManager.ClearMenuLock();
	}
	
	/// <summary>
	/// Clears the lock here too, so an entrance cut short by disabling doesn't keep it held, and
	/// drops the subscriptions made in Start.
	/// </summary>
	void OnDisable()
	{
		SceneManager.ClearMenuLock();
		MainMenuScript.onLevelSelected -= LevelButtonSelected;
		MainMenuScript.onBackFromSelected -= BackFromLevelSelected;
	}
	
	// Update is called once per frame
	void Update()
	{
		
		// With the short startup, every frame pins the character onto the NavNode and clears the
		// walking flag, overriding the walk tween.
		if(ShortStartupAnimation)
		{
			PlayerCharacter.gameObject.transform.position = PlayerPlanet.GetComponentInChildren<NavNode>().transform.position;
			walkComplete();
		}
	}
	
	public void LevelButtonSelected()
	{
		NGUITools.SetActive(SettingsButton, false);
	}
	
	public void BackFromLevelSelected()
	{
		NGUITools.SetActive(SettingsButton, true);
	}
	
	void RadialBlurUpdate(float InNewVal)
	{
		BlurEffect.amount = InNewVal;
	}
	
	public IEnumerator MenuEntranceTransition()
	{
		// If we wind up re-entering the main menu scene lock ourselves out
		if(!SceneManager.TryToAcquireMenuTransitionLock())
			yield break;
			
		// Each tween step calls RadialBlurUpdate by name, so that method must keep its name; the
		// blur eases to BlurTargetAmount over the recede time.
		iTween.ValueTo(gameObject,
			iTween.Hash("from", BlurEffect.amount,
			"to", BlurTargetAmount,
			"time", PLANET_RECEDE_TIME,
			"onupdatetarget", gameObject,
			"onupdate", "RadialBlurUpdate",
			"easetype", iTween.EaseType.easeOutQuad));

		PlayerPlanet.transform.position = OriginalPlayerPlanetPosition;
		// unlockMenu is also called by name, returning the lock once the planet arrives.
		iTween.MoveTo(PlayerPlanet, iTween.Hash("position", PlanetRecedePosition.position,
								"time", PLANET_RECEDE_TIME,
								"oncomplete", "unlockMenu",
								"oncompleteTarget", gameObject));

	
		OriginalPlayerPlanetPosition = PlanetRecedePosition.position;
		// The walk begins halfway through the recede: 1 s in with the default 2 s, or 0.6 s in
		// with the short startup.
		yield return new WaitForSeconds(PLANET_RECEDE_TIME / 2);
		iTween.MoveTo(PlayerCharacter.gameObject, iTween.Hash("position", PlayerPlanet.GetComponentInChildren<NavNode>().transform.position,
								"time", PLAYER_WALK_TIME,
								"easeType", "linear",
								"oncomplete", "walkComplete",
								"oncompleteTarget", gameObject));
		
		if(animator.GetBool("isWalking") == false)
		{
			animator.SetBool("isWalking", true);
		}
		
		HelixMenu.SpiralIn();
		StartCoroutine(FadeSettingsButtonIn());
	}
	
	void SetLogoInCorner()
	{
		//"enforce" anchoring the Logo to the upper left corner, NGUI doesn't allow this
		//if the anchor is set to upper left when we build to device the settings button floats off the screen
		//so we are resetting it's local position to be where it needs to be
		
		float ScreenRatio = (float)Screen.width / Screen.height;
		// The logo's x is scaled by width/height over 0.75: on 768x1024 the factor is 1, on
		// 1024x768 about 1.78.
		float OriginalUIScreenRatio = 0.75f;
		float nScaleDifferential = ScreenRatio / OriginalUIScreenRatio;
		
		Vector3 PositionAdjustment = OriginalLogoPosition;
		PositionAdjustment.x = OriginalLogoPosition.x * nScaleDifferential;
		Logo.transform.localPosition = PositionAdjustment;
	}
	
	private void walkComplete()
	{
		if(animator.GetBool("isWalking") == true)
		{
			animator.SetBool("isWalking", false);
		}
	}
	
	private void unlockMenu()
	{
		SceneManager.ReturnMenuTransitionLock();
	}
	
	IEnumerator FadeSettingsButtonIn()
	{
		// The buttons appear PLAYER_WALK_TIME after the walk starts, when its tween should be
		// done.
		yield return new WaitForSeconds(PLAYER_WALK_TIME);
		NGUITools.SetActive(SettingsButton, true);
		LogoButton.SetActive(true);
	}
}
