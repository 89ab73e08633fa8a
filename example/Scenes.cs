// The start's scenes. Scenes are not written: the engine stand-in calls these builders when the game
// loads a scene by name, and each builds, in code, the objects the game's scripts need, with blank
// art. Tests reuse them.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// First is the scene Program.Boot loads. The other constants are scene names that Register
    /// ties to builders.
    /// </summary>
    public const string First = "BELMETO_DownloadObb";
    public const string Startup = "BELMETO_Startup";
    public const string MainMenuScene = "BELMETO_MainMenu";
    /// <summary>
    /// Levels and LevelNames are parallel arrays: BuildStartup reads LevelNames[i] for each i below
    /// Levels.Length. LevelNames therefore needs at least as many entries, and level i's display
    /// name is LevelNames[i].
    /// </summary>
    public static readonly string[] Levels = { "BELMETO_Level1", "BELMETO_Level2" };
    public static readonly string[] LevelNames = { "First Light", "Second Wind" };

    /// <summary>Registers every scene the game loads by name.</summary>
    public static void Register()
    {
        // Layer 8 is named "Ground" before any scene is built, so a lookup of that layer name
        // finds it.
        LayerMask.SetLayerName(8, "Ground");
        // The first scene holds only one object, which carries a DownloadObbExample.
        Engine.RegisterScene(First, () => Add<DownloadObbExample>(Obj("DownloadObb")));
        Engine.RegisterScene(Startup, BuildStartup);
        Engine.RegisterScene(MainMenuScene, BuildMainMenu);
        Engine.RegisterScene(SlideShowScene, BuildSlideShow);
        for (int i = 0; i < Levels.Length; i++)
        {
            // The loop takes a copy on each pass, and the lambda captures index rather than i, so
            // each level builder gets its own number. Capturing a for loop's i would leave every
            // builder seeing its value after the loop: 2 with two levels.
            int index = i;
            Engine.RegisterScene(Levels[i], () => BuildLevel(index));
        }
    }

    // ---- building blocks ----

    public static GameObject Obj(string name, GameObject parent = null, Vector3 localPosition = default(Vector3), string tag = null)
    {
        // The parent is set before the local position, so the position is taken relative to the
        // parent; with no parent it is a world position. The tag is set only when one is given.
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = localPosition;
        if (tag != null) g.tag = tag;
        return g;
    }

    public static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }

    /// <summary>A sound event: the name the game posts to the sound engine.</summary>
    public static AkEvent Sound(GameObject g, string eventName)
    {
        // The event name is what the game posts for this sound. Each call adds a new AkEvent, so
        // one object can hold several.
        AkEvent e = Add<AkEvent>(g);
        e.eventName = eventName;
        return e;
    }

    public static SpriteRenderer Sprite(GameObject parent, string name)
    {
        SpriteRenderer r = Add<SpriteRenderer>(Obj(name, parent));
        // The sprite takes the name of its object.
        r.sprite = new UnityEngine.Sprite(name);
        return r;
    }

    public static T Widget<T>(GameObject parent, string name, Vector3 localPosition = default(Vector3)) where T : UIWidget
    {
        // Each widget gets a new child object of its own.
        return Add<T>(Obj(name, parent, localPosition));
    }

    public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method, Vector3 localPosition = default(Vector3))
    {
        GameObject g = Obj(name, parent, localPosition);
        // The button's sprite is named after the button, and a 100 by 100 collider makes it
        // clickable. With a null target, as for the next-level button, no click delegate is added.
        Add<UISprite>(g).spriteName = name;
        Add<BoxCollider>(g).size = new Vector3(100f, 100f, 1f);
        UIButton b = Add<UIButton>(g);
        if (target != null) b.onClick.Add(new EventDelegate(target, method));
        return b;
    }

    public static UISlider Slider(GameObject parent, string name, MonoBehaviour target, string method)
    {
        GameObject g = Obj(name, parent);
        UISlider s = Add<UISlider>(g);
        s.thumb = Obj("Thumb", g).transform;
        s.foregroundWidget = Widget<UISprite>(g, "Foreground");
        s.onChange.Add(new EventDelegate(target, method));
        // Every slider is returned inactive, so callers that need one shown must activate it.
        g.SetActive(false);
        return s;
    }

    public static GameObject Particles(string name, float lifetime)
    {
        // Engine.Prefab is given a builder function, not a built object. The particle object gets
        // the lifetime passed in.
        return Engine.Prefab(() =>
        {
            GameObject g = Obj(name);
            ParticleSystem p = Add<ParticleSystem>(g);
            p.startLifetime = lifetime;
            return g;
        });
    }

    // ---- the startup scene: the persistent controller, the camera and the main menu ----

    static void BuildStartup()
    {
        // The audio controller is built as a prefab tagged "AudioController", and the scene
        // manager receives the prefab itself.
        GameObject audioPrefab = Engine.Prefab(() =>
        {
            GameObject a = Obj("AudioController", null, Vector3.zero, "AudioController");
            Add<AudioController>(a);
            AkBank bank = Add<AkBank>(a);
            bank.bankName = "Init";
            AkMemBankLoader memoryLoader = Add<AkMemBankLoader>(a);
            // The memory bank loader starts disabled. The bank loader is given both the "Init"
            // bank and this memory loader.
            memoryLoader.enabled = false;
            BELMETOWwiseBankLoader loader = Add<BELMETOWwiseBankLoader>(a);
            loader.WwiseAkBankScript = bank;
            loader.WwiseAkMemBankLoaderScript = memoryLoader;
            return a;
        });

        // The controller object is tagged "GameController" and carries the scene manager, the data
        // manager, the transition manager and the debug controls.
        GameObject controller = Obj("GameController", null, Vector3.zero, "GameController");
        SceneManager sceneManager = Add<SceneManager>(controller);
        sceneManager.audioController = audioPrefab;
        sceneManager.StartMusicEvent = Sound(controller, "Play_Music");
        DataManager data = Add<DataManager>(controller);
        // One level state is added per level, in Levels order, each with an empty movie file name.
        // The first pairs BELMETO_Level1 with "First Light".
        for (int i = 0; i < Levels.Length; i++)
            data.LevelStates.Add(new LevelStateData { LevelFileName = Levels[i], LevelDisplayName = LevelNames[i], MovieLevelFileName = string.Empty });
        Add<ImagePlaneTransitionManager>(controller);
        Add<DebugControls>(controller);

        Add<TouchEventManager>(Obj("TouchEventManager"));
        // The main camera sits at z -20 with the "MainCamera" tag, which Camera.main looks up.
        // Program's tap and drag use that camera to turn an object's position into a screen point.
        GameObject camera = Obj("Main Camera", null, new Vector3(0f, 0f, -20f), "MainCamera");
        Add<Camera>(camera);
        // The UI camera sits at z -100, the same depth as the menu and game UI roots and 80 units
        // behind the main camera.
        GameObject uiCamera = Obj("UI Camera", null, new Vector3(0f, 0f, -100f));
        Add<Camera>(uiCamera);
        Add<UICamera>(uiCamera);
        // The main menu is built into the startup scene directly, as well as being registered as a
        // scene of its own.
        BuildMainMenu();
    }

    // ---- a level: the world with its nodes, a battery to carry and a town to power ----

    public static void BuildLevel(int index)
    {
        // Level roots are numbered from 1, so index 0 builds LevelRoot1.
        GameObject root = Obj("LevelRoot" + (index + 1));

        // The world is tagged "World" and carries the puzzle, a collider of radius 5, player
        // navigation, and arcball rotation with its start and stop turning sounds.
        GameObject world = Obj("World", root, Vector3.zero, "World");
        Puzzle puzzle = Add<Puzzle>(world);
        Add<SphereCollider>(world).radius = 5f;
        Add<NavigatePlayer>(world);
        ArcballRotation arcball = Add<ArcballRotation>(world);
        arcball.StartTurningWorldEvent = Sound(world, "Play_WorldTurn");
        arcball.StopTurningWorldEvent = Sound(world, "Stop_WorldTurn");

        // Every node lies on the world's sphere of radius 5. For example, (0, -1, -4.9) has length
        // √25.01 ≈ 5.0, and (3, -1, -3.87) has length √24.98 ≈ 5.0.
        NavNode start = Node<NavNode>(world, "StartNode", new Vector3(0f, -1f, -4.9f));
        NavNode batteryNode = Node<NavNode>(world, "BatteryNode", new Vector3(3f, -1f, -3.87f));
        NavNode plugNode = Node<NavNode>(world, "PlugNode", new Vector3(-3f, -1f, -3.87f));
        TownNode town = Node<TownNode>(world, "TownNode", new Vector3(-2f, 2f, -4.12f));
        // The links form a tree: start to battery, start to plug, and plug to town. The town is
        // therefore reached only through the plug.
        Link(start, batteryNode);
        Link(start, plugNode);
        Link(plugNode, town);
        puzzle.StartingNode = start;

        ItemHolder batteryHolder = Add<ItemHolder>(batteryNode.gameObject);
        batteryHolder.PickupItemType = ItemToCarry.ItemType.Battery;
        // The battery is made as a child of its node and placed in the holder with one charge.
        Battery battery = BatteryItem(batteryNode.gameObject);
        battery.GetComponent<BatteryPowerSource>().numCharges = 1;
        batteryHolder.Item = battery;

        ItemHolder plug = Add<ItemHolder>(plugNode.gameObject);
        // The plug is also a battery holder. Its power source outputs to the town's power source,
        // with a power-on delay of 0.5.
        plug.PickupItemType = ItemToCarry.ItemType.Battery;
        PowerSource plugPower = Add<PowerSource>(plugNode.gameObject);
        plugPower.powerOnDelay = 0.5f;
        PowerSource townPower = Add<PowerSource>(town.gameObject);
        plugPower.powerOutputs.Add(townPower);

        GameObject manager = Obj("LevelManager", root, Vector3.zero, "LevelManager");
        LevelManager levelManager = Add<LevelManager>(manager);
        // Each level gets its own prefabs for the player, the next-level button and the next-level
        // mesh.
        levelManager.playerPrefab = PlayerPrefab();
        levelManager.NextLevelButtonPrefab = Engine.Prefab(() => { GameObject b = Obj("NextLevelButton"); Add<NextLevelWorldButton>(b).SelectSound = Sound(b, "Play_NextLevel"); return b; });
        levelManager.NextLevelMesh = Engine.Prefab(() => Obj("NextLevelMesh"));
        levelManager.OnLevelStartEventCue = Sound(manager, "Play_LevelStart");
        levelManager.OnLevelCompleteEvent = Sound(manager, "Play_LevelComplete");
        levelManager.OnLevelExitToMainMenuEvent = Sound(manager, "Play_ExitToMenu");
        LevelLoad load = Add<LevelLoad>(manager);
        load.LevelPanInSound = Sound(manager, "Play_PanIn");
        load.LevelPanOutSound = Sound(manager, "Play_PanOut");
        Add<NodePathTraverser>(manager);
        UserTapPing ping = Add<UserTapPing>(manager);
        ping.ValidTapParticle = Particles("ValidTap", 0.5f);
        ping.InvalidTapParticle = Particles("InvalidTap", 0.5f);
        ping.ValidTapSound = Sound(manager, "Play_TapValid");
        ping.InvalidTapSound = Sound(manager, "Play_TapInvalid");
        // PickupItemManager is read here, not added, so one of the components added above must
        // bring it. Otherwise GetComponent returns null and this line throws. The item prefab
        // builds a battery with no parent.
        manager.GetComponent<PickupItemManager>().ItemPrefabs = new[] { Engine.Prefab(() => BatteryItem(null).gameObject) };
        Add<PlayLevelWinSound>(manager).WinSound = "Play_LevelWin";
        Add<CallCleanUpTriggerInChildren>(root);

        if (index == 0)
        {
            // A small tutorial: walk to the battery (the world's turning locked meanwhile), pick it
            // up, place it on the plug, win.
            GameObject tutorial = Obj("Tutorial", root);
            TutorialManager tutorialManager = Add<TutorialManager>(tutorial);
            AkEvent promptDone = Sound(tutorial, "Play_PromptComplete");
            // Each Step call adds its prompt to the tutorial object and appends it to
            // PromptSequence. The order of the calls below is therefore the order of prompts:
            // walk, pick up, place, win. All prompts share one completion sound.
            T Step<T>(string text) where T : Prompt
            {
                T step = Add<T>(tutorial);
                step.DialogText = text;
                step.PromptIcons = new List<GameObject>();
                step.LockInteraction = new List<GameObject>();
                step.PromptCompletedSound = promptDone;
                tutorialManager.PromptSequence.Add(step);
                return step;
            }
            MoveToNodePrompt walk = Step<MoveToNodePrompt>("Tap the battery to walk to it");
            walk.node = batteryNode;
            // Locking the world keeps it from being turned during the walk prompt, which the
            // player may skip.
            walk.LockInteraction.Add(world);
            walk.Skippable = true;
            Step<PickupItemPrompt>("Pick up the battery").itemHolder = batteryHolder;
            Step<PlaceItemPrompt>("Tap the plug to place the battery").itemHolder = plug;
            Step<WinLevelPrompt>("Power the town");
        }

        GameObject sun = Obj("SunRays", root, new Vector3(0f, 8f, 2f), "SunRays");
        Add<MeshRenderer>(Obj("SunRaysMesh", sun));

        GameObject planes = Obj("BackgroundPlanes", root, Vector3.zero, "BackgroundPlanes");
        BackgroundPlanes background = Add<BackgroundPlanes>(planes);
        background.backgroundClean = Sprite(planes, "BackgroundClean");
        background.backgroundDirty = Sprite(planes, "BackgroundDirty");
        GameObject foreground = Obj("Foreground", planes);
        background.foregroundClean = Sprite(foreground, "ForegroundClean");
        background.foregroundDirty = Sprite(foreground, "ForegroundDirty");
        // Only the clean planes start transparent, so the dirty ones show at first.
        background.backgroundClean.color = background.foregroundClean.color = new Color(1f, 1f, 1f, 0f);

        BuildGameMenu();
    }

    static T Node<T>(GameObject world, string name, Vector3 position) where T : NavNode
    {
        GameObject g = Obj(name, world, position);
        // The node's up axis points straight out from the world's centre, because its position is
        // measured from that centre.
        g.transform.up = position.normalized;
        T node = Add<T>(g);
        NodeVisualDescriptor visual = Add<NodeVisualDescriptor>(g);
        visual.VisualObject = Obj(name + "Visual", g);
        node.VisualDescriptorInst = visual;
        return node;
    }

    static void Link(NavNode a, NavNode b)
    {
        // The link is made both ways, so each node lists the other.
        a.ConnectedNodes.Add(b);
        b.ConnectedNodes.Add(a);
    }

    static Battery BatteryItem(GameObject holder)
    {
        GameObject g = Obj("Battery", holder);
        BatteryPowerSource power = Add<BatteryPowerSource>(g);
        power.powerOnDelay = 0.25f;
        // Battery is read here, not added, so it must be on the object once BatteryPowerSource is
        // added. Otherwise battery is null and the next line throws.
        Battery battery = g.GetComponent<Battery>();
        battery.holdingType = ItemToCarry.HoldingType.OneHanded;
        battery.attachToBone = ItemToCarry.AttachmentBones.RightHand;
        battery.DefaultHeldLocalScale = Vector3.one;
        battery.BatteryChargedLoop = Sound(g, "Play_BatteryChargedLoop");
        return battery;
    }

    /// <summary>Sam: the player with its bones, a head collider and an animator that walks.</summary>
    public static GameObject PlayerPrefab()
    {
        return Engine.Prefab(() =>
        {
            GameObject g = Obj("Sam");
            Animator animator = Add<Animator>(g);
            animator.AddState("Idle", 1f, true);
            animator.AddState("Walk", 1f, true);
            animator.AddTransition("Idle", "Walk", AnimatorCondition.If("isWalking"));
            animator.AddTransition("Walk", "Idle", AnimatorCondition.IfNot("isWalking"));
            Player player = Add<Player>(g);
            // The head sits 1.5 up with a 0.3 collider, and the hands sit 0.8 up and 0.4 to either
            // side. The back sits 1 up and 0.2 behind, and the battery belt starts hidden.
            player.head = Obj("Head", g, new Vector3(0f, 1.5f, 0f)).transform;
            Add<SphereCollider>(player.head.gameObject).radius = 0.3f;
            player.rightHand = Obj("RightHand", g, new Vector3(0.4f, 0.8f, 0f)).transform;
            player.leftHand = Obj("LeftHand", g, new Vector3(-0.4f, 0.8f, 0f)).transform;
            player.back = Obj("Back", g, new Vector3(0f, 1f, -0.2f)).transform;
            player.batteryBelt = Obj("BatteryBelt", g);
            player.batteryBelt.SetActive(false);
            return g;
        });
    }

    /// <summary>The in-level menu: level title, pause, sound sliders and the next-level button.</summary>
    static void BuildGameMenu()
    {
        // The UI lies behind the main camera, scaled like NGUI's root (2 / screen height), so no
        // world ray meets it.
        GameObject g = Obj("GameMenu", null, new Vector3(0f, 0f, -100f), "GameMenu");
        // 2 / 720 ≈ 0.00278, so 720 UI units span 2 world units. The menu button at x -400
        // therefore sits about 1.1 units left of the menu's centre.
        g.transform.localScale = Vector3.one * (2f / 720f);
        GameMenu menu = Add<GameMenu>(g);
        menu.LevelNameLabel = Widget<UILabel>(g, "LevelName");
        menu.LevelNumberLabel = Widget<UILabel>(g, "LevelNumber");
        // The title labels start transparent, and the pause button below starts hidden.
        menu.LevelNameLabel.alpha = menu.LevelNumberLabel.alpha = 0f;
        menu.Instigator = Button(g, "PauseButton", menu, "pauseClick").gameObject;
        menu.Instigator.SetActive(false);
        menu.MusicSlider = Slider(g, "MusicSlider", menu, "UpdateMusic");
        menu.SFXSlider = Slider(g, "SFXSlider", menu, "UpdateSFX");
        menu.MusicOnBtn = Button(g, "MusicButton", menu, "ToggleMusic");
        menu.SFXOnBtn = Button(g, "SFXButton", menu, "ToggleSFX");
        menu.MusicOnIcon = "music_on"; menu.MusicOffIcon = "music_off";
        menu.SFXOnIcon = "sfx_on"; menu.SFXOffIcon = "sfx_off";
        menu.SoundReset = Button(g, "SoundReset", menu, "ResetAudioToDefault").gameObject;
        menu.SoundReset.SetActive(false);
        // The play, restart and menu buttons sit at x -200, -300 and -400.
        menu.MoveableObjects = new[]
        {
            new MoveObj { Obj = Button(g, "PlayButton", menu, "playClick", new Vector3(-200f, 0f, 0f)).gameObject },
            new MoveObj { Obj = Button(g, "RestartButton", menu, "restartClick", new Vector3(-300f, 0f, 0f)).gameObject },
            new MoveObj { Obj = Button(g, "MenuButton", menu, "menuClick", new Vector3(-400f, 0f, 0f)).gameObject },
        };
        menu.UISelectSound = Sound(g, "Play_UISelect");
        menu.UIBackSound = Sound(g, "Play_UIBack");
        menu.UIExitSound = Sound(g, "Play_UIExit");
        menu.Pause = Sound(g, "Pause_All");
        menu.UnPause = Sound(g, "Resume_All");

        // The house grid sits at (500, 300) in UI units and uses 64 by 64 sprites.
        HouseGrid houses = Add<HouseGrid>(Obj("HouseGrid", g, new Vector3(500f, 300f, 0f)));
        houses.TurnedOnSprite = new UnityEngine.Sprite("house_on");
        houses.TurnedOffSprite = new UnityEngine.Sprite("house_off");
        houses.SamSprite = new UnityEngine.Sprite("find_sam");
        houses.SpriteSize = new Vector2(64f, 64f);
        houses.HouseOnSound = Sound(houses.gameObject, "Play_HouseOn");

        // This button is made with no target, so it gets no click delegate.
        UIButton next = Button(g, "NextLevelUIButton", null, null);
        AttachNGUItoWorld attach = Add<AttachNGUItoWorld>(next.gameObject);
        // A level can only be built while the startup scene's "UI Camera" exists. If it is
        // missing, GameObject.Find returns null and the GetComponent call throws.
        attach.UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
        next.gameObject.SetActive(false);
        menu.NextLevelButton = next;

        GameObject dialog = Obj("TutorialDialog", g);
        TutorialDialog tutorial = Add<TutorialDialog>(dialog);
        tutorial.FullSizeTextLabel = Widget<UILabel>(dialog, "DialogText");
        tutorial.DisplaySound = Sound(dialog, "Play_TutorialShow");
        tutorial.HideSound = Sound(dialog, "Play_TutorialHide");
        // The tutorial dialog starts hidden.
        dialog.SetActive(false);
        menu.Dialog = tutorial;
    }
}
