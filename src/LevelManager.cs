using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-level controller: creates the player, start items and next-level button, and detects the win
/// each frame.
/// </summary>
[RequireComponent(typeof(PickupItemManager))]
public class LevelManager : MonoBehaviour
{
    public delegate void LevelManagerEvent();

    private static LevelManager _inst; //easily find a refrence to the runtime instance of this level manager
	// Private Members
	private bool			bWon = false;
	private GameObject		_world;
	private GameObject		_levelRoot;
    private Puzzle          _PuzzleInst; 
    private Player          _PlayerInst;
    private NodePathTraverser _NodePathTraverser;
    private NextLevelWorldButton _NextLevelButtonInstance;
    private UserTapPing _UserTapPing; //you can spawn ping effect out of this

    public GameObject NextLevelButtonPrefab;
    public GameObject NextLevelMesh;

    // Public Members
    public GameObject   playerPrefab;

    public AkEvent OnLevelStartEventCue = null;
    public AkEvent OnLevelExitToMainMenuEvent = null;
    public AkEvent OnLevelCompleteEvent = null;

    public bool StartWithBattery;
    public bool StartBatteryCharged;

    // Delegates
    public LevelManagerEvent  onLevelWin;

    public ItemToCarry.ItemType startItem = ItemToCarry.ItemType.MAX; //to change this value in the editor, go to LevelManager object in Unity inspector

    public static LevelManager Inst
    {
        get
        {
            return _inst;
        }
    }

    private void PlayLevelAkEvent(AkEvent InEvent)
    {
        if (InEvent)
        {
            InEvent.HandleEvent(gameObject);
        }
    }

    // Methods | Public
    // Use this for initialization
    void Awake()
    {
        // Later instances overwrite the static reference, so Inst points at the newest level.
        _inst = this; //initalize singleton at awake, so it gets overwritten every time this prefab is instantiated
    }

    void Start()
    {
		// Find Level Root
        _levelRoot = gameObject.transform.parent.gameObject;

        // Find world
        _world = GameObject.FindGameObjectWithTag("World");
        if (_world == null)
        {
            // Only logs; the lookups below still use the world and fail if the tag is missing.
            Debug.Log("You need to add the 'World' tag to the world object");
        }

        // Find Puzzle
        _PuzzleInst = _world.GetComponentInChildren<Puzzle>();

        
        List<NavNode> allNodes = new List<NavNode>();
        allNodes.AddRange(_world.GetComponentsInChildren<NavNode>());

        // Setup Player nav and path traverser
        _NodePathTraverser = GetComponent<NodePathTraverser>();
        _NodePathTraverser.SetWoldPathNodes(allNodes, _PuzzleInst);

        GameObject playerGameObject = Instantiate(playerPrefab) as GameObject;
        _PlayerInst = playerGameObject.GetComponentInChildren<Player>();
        _PlayerInst.World = _world;
        _PlayerInst.NodePathTraverser = _NodePathTraverser;

        _UserTapPing = GetComponent<UserTapPing>();

        // setup the new scene with default values
        CreateNextLevelButton();
        // The button and player exist before InitNewLevel places the player on the starting node.
        InitNewLevel();

        // setup the level for start item
        PickupItemManager pickupItemManager = gameObject.GetComponent<PickupItemManager>();
        // MAX means no start item is chosen.
        if (startItem != ItemToCarry.ItemType.MAX)
        {
            GameObject itemPrefab = pickupItemManager.GetItemPrefab(startItem);
            if (itemPrefab != null)
            {
                GameObject itemGameObject = Instantiate(itemPrefab) as GameObject; //game play script (ItemToCarry) call start based off the instantiation of this game object
                _PlayerInst.GiveItem(itemGameObject.GetComponent<ItemToCarry>());
            }
        }

        // optionally hand the player a battery as well
        if (StartWithBattery && startItem != ItemToCarry.ItemType.Battery)
        {
            GameObject batteryPrefab = pickupItemManager.GetItemPrefab(ItemToCarry.ItemType.Battery);
            if (batteryPrefab != null)
            {
                GameObject batteryGameObject = Instantiate(batteryPrefab) as GameObject;
                if (StartBatteryCharged)
                {
                    // One charge gives a charged battery.
                    batteryGameObject.GetComponent<BatteryPowerSource>().SetCharges(1);
                }
                _PlayerInst.GiveItem(batteryGameObject.GetComponent<ItemToCarry>());
            }
        }

        SceneManager.Inst.StartMusic();
        PlayLevelAkEvent(OnLevelStartEventCue);
    }

    // Public Properties
    public GameObject world { get { return _world; } }

    public GameObject levelRoot { get { return _levelRoot; } }
     
    public Player PlayerInst { get { return _PlayerInst; } }

    public bool isWon { get { return bWon; } }

    public NodePathTraverser NodePathTraverser 
    {  
        get { return _NodePathTraverser; }
    }

    public NextLevelWorldButton NextLevelButtonInstance
    {
        get { return _NextLevelButtonInstance; }
    }

    // Methods
    public void Win() //start the process of completing a planet, including changing scene
    {
        // Update calls Win every frame once the puzzle is complete; this flag makes only the first
        // call notify listeners and the scene manager.
        if (bWon)
        {
            return;
        }

        bWon = true;

        if (onLevelWin != null)
        {
            onLevelWin();
        }

        SceneManager.Inst.OnLevelWin(); //followed by this call
    }

    public void NextScene() //call to load next scene
    {
        PlayLevelAkEvent(OnLevelCompleteEvent);
        SceneManager.Inst.NextScene();
    }

    public void GotoMainMenu() //go to the main menu
    {
        PlayLevelAkEvent(OnLevelExitToMainMenuEvent);
        StartCoroutine(GotoMainMenuCoroutine());
    }

    public IEnumerator GotoMainMenuCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        SceneManager.Inst.MainMenu();
    }

    public void Restart() //restart this level
    {
        StartCoroutine(RestartLevel());
    }

    public IEnumerator RestartLevel()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.Inst.RestartScene();
    }

    public void SpawnTapPing(Vector3 WorldPosition, bool IsValidMove)
    {
        if (IsValidMove)
        {
            _UserTapPing.SpawnValidMoveTapPing(WorldPosition);
        }
        else
        {
            _UserTapPing.SpawnInvalidMoveTapPing(WorldPosition);
        }
    }

    public virtual void Update()
    {
        // Until there is a better option for checking if the puzzle is done, every frame call the method
        if (_PuzzleInst != null && _PuzzleInst.IsPuzzleComplete())
        {
            Win();
        }
    }

    public virtual void InitNewLevel()
    {
        if (_PuzzleInst != null && _PuzzleInst.StartingNode != null && _PlayerInst != null)
        {
            // Drops leading null links so the first real neighbour sets the facing; this loops
            // forever if the list runs out with nulls only.
            while (_PuzzleInst.StartingNode.ConnectedNodes[0] == null)
            {
                _PuzzleInst.StartingNode.ConnectedNodes.RemoveAt(0);
            }

            // setup player to face the first node it travels to
            Vector3 PlayerPosition = _PuzzleInst.StartingNode.transform.position;
            Vector3 PlayerForward = (_PuzzleInst.StartingNode.ConnectedNodes[0].transform.position - PlayerPosition).normalized;
            Vector3 PlayerUp = (PlayerPosition - _world.transform.position).normalized;
            _PlayerInst.gameObject.transform.rotation = Quaternion.LookRotation(PlayerForward, PlayerUp);
            _PlayerInst.SetPlayerPosition(PlayerPosition, PlayerForward);

            // Other starting logic
            _PuzzleInst.StartingNode.PlayerOnNode(_PlayerInst);
            List<NavNode> startPath = new List<NavNode>();
            startPath.Add(_PuzzleInst.StartingNode);
            _PlayerInst.StartOnNewPath(startPath);
        }
    }

	public static void SetWorldRotationLock( bool locked )
	{
		Inst.levelRoot.GetComponentInChildren<ArcballRotation>().LockRotation = locked;
	}
	
	public static bool isPlayerWalking()
	{
        return (Inst.PlayerInst.GetPlayerState() == Player.ePlayerState.WALKING);
	}

    public static bool isGamePaused()
    {
        // Any time scale below half counts as paused, so slowed play also reads as paused.
        if (Time.timeScale < 0.5f)
        {
            return true;
        }

        return false;
    }

    // Private Methods
    private void CreateNextLevelButton()
    {
        GameObject nextLevelButtonGameObject = Instantiate(NextLevelButtonPrefab) as GameObject;
        if (nextLevelButtonGameObject != null)
        {
            _NextLevelButtonInstance = nextLevelButtonGameObject.GetComponent<NextLevelWorldButton>();
            _NextLevelButtonInstance.AddLevelMesh(NextLevelMesh);
        }

        // Runs even if instantiation gave null, so a missing prefab fails here.
        _NextLevelButtonInstance.transform.parent = _levelRoot.transform;
    }
}
