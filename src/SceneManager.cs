/*
 * Keeps one persistent scene controller that loads levels additively, applies a saved or
 * device-based detail mode as a screen resolution, and hands out two transition locks. LoadScene
 * takes the level lock, starts an async load with activation held back, and asks the current
 * level's CoreLoad to unload or destroy itself. When CoreLoad reports destruction, WaitAndGC frees
 * memory and WaitAndActivateNextLevel lets the new scene activate. waitForLevelToLoad then sees
 * the load finish, and onAsyncSceneLoadComplete finds the new LevelManager, starts its load and
 * releases the lock. The static lock members read _inst, so Awake must have run first.
 */
using System;
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour
{
	/// <summary>
	/// Numeric order matters: detail menu rows and GraphicsList items map to these values as 2
	/// minus the row index.
	/// </summary>
	public enum GameDetailMode
	{
		LOW,
		MEDIUM,
		HIGH
	}


    private static SceneManager _inst;//Sets up a singlton
    //Public Accessors
    public static SceneManager Inst { get { return _inst; } }//static accessor

    /// <summary>
    /// Name of the last level loaded, set in Awake from the active level and before each additive
    /// load; NextScene, RestartScene and OnLevelWin read it.
    /// </summary>
    public static string CurrentSceneLevelFileName;

    //Level Variables
    private float _creationTime;
	private GameObject _currentLevel;

	/// <summary>
	/// Pending additive load, kept so WaitAndActivateNextLevel can allow activation; cleared once
	/// the load completes.
	/// </summary>
	private AsyncOperation _async;

    /// <summary>
    /// During a transition, onSceneUnLoadStarted fires when LoadScene begins, onSceneLoaded once
    /// the new LevelManager is found, and onSceneLoadedTransitionComplete after its CoreLoad
    /// finishes; onWin fires from OnLevelWin.
    /// </summary>
    public delegate void SceneManagerEvent();
    public SceneManagerEvent onSceneLoaded;
    public SceneManagerEvent onSceneUnLoadStarted;
    public SceneManagerEvent onSceneLoadedTransitionComplete;
    public SceneManagerEvent onWin;
	public GameObject audioController;

	//Expose Lock States for overlay object management
	private int _MenuTransitionLock = 0;
	/// <summary>
	/// Both locks are 0 when free and 1 when held; see TryToLock and UnlockLock.
	/// </summary>
	private int _LevelTransitionLock = 0;

	//////////////////////////////////////

	public float ScreenSizeMultiplier = 1;

	/// <summary>
	/// Display resolution captured in Awake before any detail mode shrinks it, so each multiplier
	/// applies to the full size.
	/// </summary>
	Resolution DefaultResolution = new Resolution();

	public GameDetailMode DetailMode = GameDetailMode.HIGH;//default

    //////////////////////////////////////

	private bool HasMusicStarted = false;

	private void Awake()
    {
        ///Requires that the level being loaded start from the root GameManager script
        ///Any other level loaded will remain persistent because the Awake function will destroy all newly-created Singletons
		if(DoOtherGameControllersExist())
        {
			// A controller already exists, so this newcomer removes itself before touching any
			// shared state.
			Destroy(gameObject);
            return;
        }

		Screen.sleepTimeout = SleepTimeout.NeverSleep;	

		checkAudioController();

		// The singleton is set only after the duplicate check, so the first instance keeps
		// ownership.
		_inst = this;

		_async = null;
		CurrentSceneLevelFileName = Application.loadedLevelName;
		_creationTime = Time.realtimeSinceStartup;
		// Level loaded alongside this controller; LoadScene later asks its CoreLoad to unload.
		_currentLevel = GameObject.FindGameObjectWithTag("LevelManager");

		UnityAnalyticsIntegration.InitAnalytics();

		DefaultResolution.width = Screen.currentResolution.width;
		DefaultResolution.height = Screen.currentResolution.height;
		DefaultResolution.refreshRate = Screen.currentResolution.refreshRate;

	}

	private bool DoOtherGameControllersExist()
	{
		// True when more than one object carries the GameController tag, meaning an earlier
		// controller is present.
		return GameObject.FindGameObjectsWithTag("GameController").Length > 1;
	}

	private void Start()
	{
		// Repeated here so a duplicate that is being destroyed does not change the resolution.
		if (DoOtherGameControllersExist())
			return;

		SetupDetailMode();

	}

	public void DetailMenuItemSelected(int InMenuIndex)
	{
		// Menu rows run from high to low detail, so the index is flipped: row 0 gives 2 (HIGH),
		// row 1 gives 1 (MEDIUM), row 2 gives 0 (LOW).
		InMenuIndex = 2 - InMenuIndex;
		SetDetailMode((GameDetailMode)InMenuIndex);
		
		DataManager.Inst.UpdateDetailMode(DetailMode);//storing it on the disk
	}

	private void SetDetailMode(GameDetailMode InDetailMode)
	{
		DetailMode = InDetailMode;
		AdjustResolutionToDetailMode();	
		
		Debug.Log("Detail set to: " + DetailMode.ToString());
	}

	private void AdjustResolutionToDetailMode()
	{	
		switch(DetailMode)
		{	
			case GameDetailMode.LOW:
				ScreenSizeMultiplier = 0.5f;
				break;
			case GameDetailMode.MEDIUM:
				ScreenSizeMultiplier = 0.75f;
				break;
			case GameDetailMode.HIGH:
				ScreenSizeMultiplier = 1.0f;
				break;
		}

		// Scales the captured display size: on a 1920x1080 display, LOW requests 960x540 and
		// MEDIUM 1440x810, always fullscreen.
		Screen.SetResolution((int)(DefaultResolution.width * ScreenSizeMultiplier),
			(int)(DefaultResolution.height * ScreenSizeMultiplier), true);	
	}

	private void SetupDetailMode()
	{
		// A saved choice wins; otherwise the device-based default is applied but not written to
		// disk here.
		if(DataManager.Inst.HasSavedDetail())
		{
			SetDetailMode(DataManager.Inst.GetSavedDetail());
		}
		else//if there is no setting saved on the disk, then make our own based on the Android Device database we have
		{
			SetupDefaultAndroidDetail();
		}
	}

	private void SetupDefaultAndroidDetail()
	{
		SetDetailMode(AndroidDetailManager.GetAndroidDetailMode());
	}
	//////////////////////////////////////

	public void StartMusic()
	{
		// Music starts at most once; the flag is set even when no StartMusicEvent is assigned, so
		// later calls do nothing.
		if(HasMusicStarted == false)
		{
			if(StartMusicEvent)
			{		
				StartMusicEvent.HandleEvent(this.gameObject);
			}
			
			HasMusicStarted = true;
		}
	}

    //Level Methods
    public GameObject currentLevel { get { return _currentLevel; } }
    public float creationTime { get { return _creationTime; } }

    //Lock Accessors
    public static int MenuTransitionLock
    {
        get
        {
            // These static accessors go through _inst and throw if no instance has run Awake yet.
            return _inst._MenuTransitionLock;
        }

        set
        {
            _inst._MenuTransitionLock = value;
        }
    }

    public static int LevelTransitionLock 
    {
        get
        {
            return _inst._LevelTransitionLock;
        }

        set
        {
            _inst._LevelTransitionLock = value;
        } 
    }

    public static bool TryToAcquireMenuTransitionLock()
    {
        // Passes the field by reference so TryToLock can test and set it in one step.
        return _inst.TryToLock(ref _inst._MenuTransitionLock);//Accessors cant engage ref funcions
    }

    public static void ReturnMenuTransitionLock()
    {
        _inst.UnlockLock(ref _inst._MenuTransitionLock);
    }

    public static void ReturnMenuTransitionLock(float delay)
    {
        // The lock stays held until the coroutine on the singleton releases it after delay
        // seconds.
        _inst.StartCoroutine(_inst.unlockMenuAfterDelay(delay));
    }

    public IEnumerator unlockMenuAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _inst.UnlockLock(ref _inst._MenuTransitionLock);
    }

    /// <summary>
    /// Releases the menu lock the same way as ReturnMenuTransitionLock with no delay.
    /// </summary>
    public static void ClearMenuLock()
    {
        _inst.UnlockLock(ref _inst._MenuTransitionLock);
    }

    public static bool TryToAcquireLevelTransitionLock()
    {
        return _inst.TryToLock(ref _inst._LevelTransitionLock);
    }

    public static void ReturnLevelTransitionLock()
    {
        _inst.UnlockLock(ref _inst._LevelTransitionLock);
    }

    public static void ReturnLevelTransitionLock(float delay)
    {
        _inst.StartCoroutine(_inst.unlockLevelAfterDelay(delay));
    }

    public IEnumerator unlockLevelAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _inst.UnlockLock(ref _inst._LevelTransitionLock);
    }

    private bool TryToLock(ref int lockInst)
    {
        // Acquires only when free: 0 becomes 1 and true is returned; a held lock returns false and
        // is left unchanged.
        if (lockInst == 0)
        {
            lockInst++;
            return true;
        }

        return false;
    }

    private void UnlockLock(ref int lockInst)
    {
        // Resets to 0 whatever the current value, so any caller can release a lock taken by
        // another.
        lockInst = 0;
    }

    //Scene Control	
    public void LoadScene(string InSceneLevelName, bool destoryCurrent = false)
    {
		//Stop the level from loading if the level transition lock is in progress
		if (TryToAcquireLevelTransitionLock () == false){
			// A transition is already running, so this request is dropped rather than queued.
			return;
		}
        
        UnityAnalyticsIntegration.SendLoadSceneEvent(InSceneLevelName);
        Debug.Log("BELMETO - Loading Scene: " + InSceneLevelName);

        // Set before the load starts, so handlers fired during the transition already see the new
        // name.
        CurrentSceneLevelFileName = InSceneLevelName;

        _async = Application.LoadLevelAdditiveAsync(CurrentSceneLevelFileName);

        // Activation waits until the old level is gone and memory is freed; only
        // WaitAndActivateNextLevel sets this back to true.
        _async.allowSceneActivation = false;

        CoreLoad indicatorLoader = _currentLevel.GetComponentInChildren<CoreLoad>();

        if(onSceneUnLoadStarted != null){
            onSceneUnLoadStarted();
        }

        if(indicatorLoader != null){
            // The old level's teardown event drives the activation chain through onLevelDestroyed.
            indicatorLoader.onCoreDestoryAction += onLevelDestroyed;

            // Unload by default; MainMenu passes true to destroy the level instead.
            if(!destoryCurrent)
                indicatorLoader.UnloadAction();
            else
                indicatorLoader.DestroyAction();
        }

        // While activation is held back, isDone stays false, so this coroutine also waits out the
        // whole teardown.
        StartCoroutine(waitForLevelToLoad(_async));

    }

    public void NextScene()
    {
        string nextLevelName = DataManager.Inst.GetNextLevelName(CurrentSceneLevelFileName);
        // The next-level lookup returns this name for the menu, which is routed to MainMenu so it
        // loads with destroy set.
        if (nextLevelName == "MainMenu")
        {
            MainMenu();
        }
        else
        {
            LoadScene(nextLevelName);
        }
    }

	public void RestartScene(){
		LoadScene(CurrentSceneLevelFileName);
	}

    public void MainMenu()
    {
        LoadScene("BELMETO_MainMenu", true);
    }

    public void OnLevelWin()
    {
        // Read before the completion is saved; afterwards the level would always count as
        // completed.
        bool firstTime = !DataManager.Inst.HasCompletedLevel(CurrentSceneLevelFileName);

        UnityAnalyticsIntegration.SendLevelCompleteEvent(CurrentSceneLevelFileName, firstTime, DataManager.Inst.GetNumDataResets());

        DataManager.Inst.AddCompletedLevelAndSave(CurrentSceneLevelFileName);

        if (onWin != null)
        {
            onWin();
        }

        CoreLoad currentCoreLoad = _currentLevel.GetComponentInChildren<CoreLoad>();

        // The level's CoreLoad runs its win sequence after the listeners have been told.
        currentCoreLoad.LevelWinAction();

    }

    private IEnumerator SynchronousLevelLoadPause()
    {
        // Waits 5 seconds, loads the current level additively and synchronously, waits 1 more
        // second, then runs the same completion step as the async path.
        yield return new WaitForSeconds(5);

        Application.LoadLevelAdditive(CurrentSceneLevelFileName);

        yield return new WaitForSeconds(1);

        onAsyncSceneLoadComplete();
    }

	private IEnumerator waitForLevelToLoad(AsyncOperation async)
	{
		// Polls once per frame.
		while(async.isDone == false)
		{	
			yield return null;//wait for the thread to finish
		}
		
		onAsyncSceneLoadComplete();//oncedone, swap the scenes			
	}

    private void checkAudioController()
    {
        GameObject existing = GameObject.FindGameObjectWithTag("AudioController");
        if (existing == null)
        {
            // With no AudioController present, the assigned prefab is instantiated and the field
            // replaced by the instance; otherwise the existing one is reused.
            audioController = Instantiate(audioController) as GameObject;
        }
        else
        {
            audioController = existing;
        }
    }

	private void onAsyncSceneLoadComplete()
	{
        // Cleared first so a later WaitAndActivateNextLevel finds nothing left to activate.
        _async = null;

		//Find the currentlevelmanager
        _currentLevel = GameObject.FindGameObjectWithTag("LevelManager");

        if (_currentLevel == null)
        {
            Debug.Log("onAsyncSceneLoadComplete, Current LevelManager Not found");
        }
        else
        {
            CoreLoad coreLoader = _currentLevel.GetComponentInChildren<CoreLoad>();

            // Subscribed before LoadAction so the completion is caught even if LoadAction raises
            // it at once.
            coreLoader.onCoreLoadActionComplete += onCoreLoadActionComplete;

            if(onSceneLoaded != null){
                onSceneLoaded();
            }

            coreLoader.LoadAction();//Level must load first, then unload	
        }

        // The level lock is released whether or not a LevelManager was found, so a later LoadScene
        // can run.
        ReturnLevelTransitionLock();

	}

    private void onLevelDestroyed(CoreLoad loader)
    {
        // Unsubscribed so the handler does not pile up on a loader across repeated loads.
        loader.onCoreDestoryAction -= onLevelDestroyed;      

        StartCoroutine(WaitAndGC());//wait for the loader to cleanup        
    }

    private IEnumerator WaitAndGC()
    {
        // wait for level and materials to unload
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(.1f);

        // Unused assets and managed garbage from the old level are released before the new scene
        // may activate.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        GC.WaitForPendingFinalizers();

        // wait for GC to finish
        StartCoroutine (WaitAndActivateNextLevel ());


    }

    private IEnumerator WaitAndActivateNextLevel()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(.1f);

        // Activates only the pending load from LoadScene; the field is null once a load has
        // completed.
        if (_async != null)
            _async.allowSceneActivation = true;
    }

	private void onCoreLoadActionComplete(CoreLoad loader)
	{
		// Unsubscribed first so each load's completion reaches the listeners once.
		loader.onCoreLoadActionComplete -= onCoreLoadActionComplete;

		if(onSceneLoadedTransitionComplete != null){
            onSceneLoadedTransitionComplete();
        }
	}

	/// <summary>
	/// Optional sound event that StartMusic posts on this object.
	/// </summary>
	public AkEvent StartMusicEvent;
}
