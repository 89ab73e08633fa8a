/*
 * Runs the level-select menu: it gathers the planet entries below it, fades in the logo and
 * background, starts menu music, and turns a tap on a planet into a scripted departure. Selection
 * is guarded by SceneManager's menu transition lock. LevelButtonSelected takes it, LevelSelected
 * releases and retakes it around the car ride, and OnDestroy and OnDisable clear it. The chosen
 * planet rides the car along the spline and is then returned under the menu before its scene is
 * loaded by the name found in DataManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : CoreLoad
{
    public delegate void LevelSelectedEvent();
    public delegate void BackFromSelectedEvent();

    public string BackgroundMusicTag = "tempMusic";
    public string SlideShowLevelName = "SlideShow";
    private List<GameObject> LevelPlanets;
    private GameObject selectedLevel;
    public PlanetSelector PlanetSelectorObject;
    public GameObject UIstuff;

    public GameObject Logo;
    
    public GameObject Background;
    public GameObject Sam;

    public LevelSelectedEvent onLevelSelected;
    public BackFromSelectedEvent onBackFromSelected;

    public AkEvent LevelSelectedSound = null;
    public AkEvent PlayButtonSound = null;
    public AkEvent BackButtonSound = null;
    public AkEvent MainMenuEvent = null;
    public AkEvent MainMenuExitEvent = null;

    private HelixPlanetMenu HelixMenu;
    public GameObject PlanetMoveSpline;
    public Car OurCar;
    public FerryCarController CarController;
    public float TargetSpeed;
    public float WaitBeforeIncreasingSpeed;
    public float SplineAnimationTime;



    void Awake()
    {
        LevelPlanets = new List<GameObject>();
        // Iterating a Transform yields only direct children, so planets nested deeper are not
        // collected.
        foreach (Transform Child in transform)
        {
            if (Child.GetComponent<LevelSelectItem>())
            {
                LevelPlanets.Add(Child.gameObject);
            }
        }
        RenderSettings.fog = false;
    }

    void Start()
    {
        // Logo and background start fully transparent; FadeInLogoAndBackground brings them back.
        TweenAlpha.Begin(Background, 0f, 0f);
        TweenAlpha.Begin(Logo, 0f, 0f);
        // Removes every GameMenu left in the scene when the menu opens.
        GameMenu[] MenuArray = FindObjectsOfType<GameMenu>();
        for (int MenuIter = 0; MenuIter < MenuArray.Length; MenuIter++)
        {
            Destroy(MenuArray[MenuIter].gameObject);
        }

        // Every BlendMaterialProperties on the object tagged LevelManager is set to its end
        // material.
        BlendMaterialProperties[] blendMaterials = GameObject.FindGameObjectWithTag("LevelManager").GetComponents<BlendMaterialProperties>();
        for(int BlendIter = 0; BlendIter < blendMaterials.Length; BlendIter++)
        {
            blendMaterials[BlendIter].SetEndMaterial();
        }

        StartCoroutine(PlayMainMenuMusic());

        StartCoroutine(FadeInLogoAndBackground());

        HelixMenu = FindObjectOfType<HelixPlanetMenu>();
    }

    public IEnumerator PlayMainMenuMusic()
    {
        yield return new WaitForSeconds(0.1f);
 
        SceneManager.Inst.StartMusic();
        MainMenuEvent.HandleEvent(gameObject);
    }

    IEnumerator FadeInLogoAndBackground()
    {
        // The logo starts fading in at 0.5 s over 2 s, and the background at 1 s over 4 s.
        yield return new WaitForSeconds(0.5f);
        TweenAlpha.Begin(Logo, 2f, 1f);
        yield return new WaitForSeconds(0.5f);
        // fade in the background as well
        TweenAlpha.Begin(Background, 4f, 1f);
    }

    void OnDestroy()
    {
        // Clearing the lock here and in OnDisable means a menu torn down mid-selection does not
        // leave the transition lock held.
        SceneManager.ClearMenuLock();
    }

    void OnDisable()
    {
        SceneManager.ClearMenuLock();
    }

    /// <summary>
    /// Offsets the spline by the car's local position so the car starts on the chosen planet: a
    /// planet at (10,0,0) and a car local position of (2,0,0) put the spline at (8,0,0).
    /// </summary>
    public IEnumerator LevelSelected(GameObject SelectedLevelObj)
    {
        if (onLevelSelected != null) { onLevelSelected(); }

        LevelSelectedSound.HandleEvent(gameObject);

        //move the spline
        PlanetMoveSpline.transform.position = SelectedLevelObj.transform.position - OurCar.gameObject.transform.localPosition;

        // notify the helix planet selector 
        if (HelixMenu != null)
        {
            // selectedLevel was set to this same object by LevelButtonSelected before the
            // coroutine started.
            HelixMenu.RemovePlanet(selectedLevel);
        }

        // From here the planet rides at the car's origin until the spline animation ends.
        SelectedLevelObj.transform.parent = OurCar.gameObject.transform;
        SelectedLevelObj.transform.localPosition = Vector3.zero;
        TransitionOut();

        //turn on the car power 
        OurCar.TurnOnPower(null);
        // Waits the car's power-on delay before fading the background and speeding up.
        yield return new WaitForSeconds(OurCar.powerOnDelay);

        //fade the background out
        TweenAlpha.Begin(Background, 2f, 0f);

        //increase the advance speed
        StartCoroutine(IncreaseCarSpeed());

        // The lock taken in LevelButtonSelected is released here and then taken again; the level
        // loads after SplineAnimationTime only if the retake succeeds.
        unlockMenu();
        if (SceneManager.TryToAcquireMenuTransitionLock())
        {
            yield return new WaitForSeconds(SplineAnimationTime);
            // The planet goes back under the menu before the level is loaded.
            selectedLevel.transform.parent = gameObject.transform;
            MainMenuExitEvent.HandleEvent(gameObject);
            LoadLevel(selectedLevel.GetComponent<LevelSelectItem>());
            SceneManager.ReturnMenuTransitionLock(0);
        }
    }

    IEnumerator IncreaseCarSpeed()
    {
        yield return new WaitForSeconds(WaitBeforeIncreasingSpeed);
        if (CarController)
        {
            while (CarController.AdvanceSpeed != TargetSpeed)
            {
                // Each frame closes a deltaTime fraction of the gap: speed 2, target 10 and
                // deltaTime 0.02 give 2.16.
                CarController.AdvanceSpeed = Mathf.Lerp(CarController.AdvanceSpeed, TargetSpeed, Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public void ShowSlideshow()
    {
        SceneManager.Inst.LoadScene(SlideShowLevelName, false);
    }

    void TransitionOut()
    {
        // Spirals the planet menu out, drops Sam 40 units below the menu's world y over 0.75 s,
        // and fades out the logo.
        HelixMenu.SpiralOut();

        iTween.MoveTo(Sam, iTween.Hash("y", gameObject.transform.position.y - 40f, "time", 0.75f, "easetype", iTween.EaseType.easeInExpo, "islocal", false));
        TweenAlpha.Begin(Logo, 0.75f, 0f);
    }

    void unlockMenu()
    {
        SceneManager.ReturnMenuTransitionLock();
    }

    public void LevelButtonSelected(LevelSelectItem SelectedLevelItem)
    {
        // Ignores further taps once a level has been selected.
        if (selectedLevel != null && SelectedLevelItem != null)
        {
            return;
        }

        // check and acquire the lock since the select method crosses transition states
        if (SceneManager.TryToAcquireMenuTransitionLock())
        {
            // Only a level with data in DataManager starts the departure; otherwise selection is
            // unlocked and the lock cleared so another planet can be chosen.
            LevelStateData CompletedLevelData = DataManager.Inst.FindLevelDataByName(SelectedLevelItem.LevelFileName);

            if (CompletedLevelData != null)
            {
                selectedLevel = SelectedLevelItem.gameObject;
                StartCoroutine(LevelSelected(selectedLevel));
            }
            else // our level was not valid, release the lock and unlock selection
            {
                PlanetSelectorObject.UnlockSelection();
                SceneManager.ClearMenuLock();
            }
        }
    }

    void LoadLevel(LevelSelectItem InLevelSelectItem)
    {
        // Looks the data up again by file name and loads whatever level or movie name it returns.
        LevelStateData CompletedLevelData = DataManager.Inst.FindLevelDataByName(InLevelSelectItem.LevelFileName);
        SceneManager.Inst.LoadScene(CompletedLevelData.GetLevelOrMovieName(), false);
    }

    public void SetColor(float f)
    {
        SpriteRenderer BackgroundSprite = (SpriteRenderer)Background.renderer;
        // Keeps the background white and sets only its alpha to f.
        BackgroundSprite.color = new Color(1.0f, 1.0f, 1.0f, f);
    }

    void DestoryOnComplete()
    {
        Destroy(Background);
    }

    public override void UnloadAction()
    {
        // Untags the parent, hides the UI and tears down at once, with no exit animation.
        transform.parent.gameObject.tag = "Untagged";
        UIstuff.SetActive(false);
        DestroyAction();
    }

    public override void DestroyAction()
    {
        dispatchDestoryEvent();
        // DestroyImmediate removes the parent, and this menu with it, in the same frame rather
        // than at frame end.
        DestroyImmediate(transform.parent.gameObject);
    }

    public void Options()
    {
        StartCoroutine(OptionsYield());
    }

    public IEnumerator OptionsYield()
    {
        yield return null;
    }
}
