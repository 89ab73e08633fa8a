// The start's main menu scene (see Scenes.cs): built in code, with blank art. The helix of level
// planets with the selector in front of the camera, the car on its spline that carries the chosen
// planet away, Sam walking onto his planet, and the UI (the selected planet's play button and the
// settings menu with its dialog, credits and graphics list). The slide show is a scene of its own.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Register adds BuildSlideShow under this name, so loading this string builds the concept-art
    /// slide show as a scene apart from the main menu.
    /// </summary>
    public const string SlideShowScene = "SlideShow";

    // ---- the main menu ----

    public static void BuildMainMenu()
    {
        // The root carries the "LevelManager" tag, the same tag the slide show root and each
        // level's manager object get, so a lookup by that tag finds one such object in whichever
        // of these scenes is built.
        GameObject root = Obj("MainMenuRoot", null, Vector3.zero, "LevelManager");
        BlendMaterialProperties blend = Add<BlendMaterialProperties>(root);
        // Both materials are made with a null shader. Only the end material is then changed, to
        // black, so the transition runs from a default-coloured material to black.
        blend.materialTransition = new MaterialTransition { startMaterial = new Material((Shader)null), endMaterial = new Material((Shader)null) };
        blend.materialTransition.endMaterial.color = Color.black;

        // The helix: planets are direct children of the menu; the planet in front sits at (-4, -8, 0)
        // of the menu, which is the world's origin.
        GameObject menuObject = Obj("MainMenu", root, new Vector3(4f, 8f, 0f));
        // MainMenu and HelixPlanetMenu share the menu object. Most fields set below wire the other
        // menu parts back into these two components.
        MainMenu menu = Add<MainMenu>(menuObject);
        HelixPlanetMenu helix = Add<HelixPlanetMenu>(menuObject);
        helix.PlanetIndexOffset = -3;
        helix.PlanetLevels = new System.Collections.Generic.List<GameObject>();
        // One planet is made per entry of Levels, numbered from 1: with the two levels these are
        // Planet1 and Planet2. Each is left at the menu's local origin here and reaches the helix
        // component, in list order, through PlanetLevels.
        for (int i = 0; i < Levels.Length; i++)
        {
            GameObject planet = Obj("Planet" + (i + 1), menuObject);
            // A collider of radius 1 gives each planet a body that the selector's trigger of
            // radius 1.5 can meet.
            Add<SphereCollider>(planet).radius = 1f;
            LevelSelectItem item = Add<LevelSelectItem>(planet);
            // This is the same string Register uses as the level's scene name, so the item names
            // its level by the name that loads it.
            item.LevelFileName = Levels[i];
            // The clean and dirty children are empty objects at the planet's centre.
            item.CleanLevel = Obj("Planet" + (i + 1) + "Clean", planet);
            item.DirtyLevel = Obj("Planet" + (i + 1) + "Dirty", planet);
            helix.PlanetLevels.Add(planet);
        }

        // One logo object is shared: the menu, the walk (Logo) and the settings menu (Logo) all
        // get this same game object.
        menu.Logo = Widget<UISprite>(root, "Logo").gameObject;
        // The background sits 30 units along z from the world origin, 50 units from the main
        // camera at z -20.
        menu.Background = Obj("MenuBackground", root, new Vector3(0f, 0f, 30f));
        Add<SpriteRenderer>(menu.Background);
        // The start and stop events for the menu music and the selection sound all live on the
        // menu object itself.
        menu.MainMenuEvent = Sound(menuObject, "Play_MainMenu");
        menu.MainMenuExitEvent = Sound(menuObject, "Stop_MainMenu");
        menu.LevelSelectedSound = Sound(menuObject, "Play_LevelSelected");

        // Sam's planet recedes and Sam walks onto it.
        MainMenuWalk walk = Add<MainMenuWalk>(root);
        walk.HelixMenu = helix;
        // The blur is put on its own child of the root and handed to the walk component.
        walk.BlurEffect = Add<CC_RadialBlur>(Obj("RadialBlur", root));
        walk.Logo = menu.Logo;
        // With the root at the world origin, the planet sits at (0, -6, 0). Its node one unit up
        // is at (0, -5, 0), level with Sam, who starts six units to its left at (-6, -5, 0).
        walk.PlayerPlanet = Obj("PlayerPlanet", root, new Vector3(0f, -6f, 0f));
        Add<NavNode>(Obj("PlayerPlanetNode", walk.PlayerPlanet, new Vector3(0f, 1f, 0f)));
        // This is the spot the player planet recedes to: 2 units below and 6 units further along z
        // than its start, which is (0, -8, 6) in the world.
        walk.PlanetRecedePosition = Obj("PlanetRecedePosition", root, new Vector3(0f, -8f, 6f)).transform;
        GameObject sam = Obj("MenuSam", root, new Vector3(-6f, -5f, 0f));
        Animator animator = Add<Animator>(sam);
        // The animator has two looping states at speed 1, switched by the isWalking parameter:
        // true moves Idle to Walk, and false moves Walk back. PlayerPrefab builds the same graph
        // for the in-level Sam.
        animator.AddState("Idle", 1f, true);
        animator.AddState("Walk", 1f, true);
        animator.AddTransition("Idle", "Walk", AnimatorCondition.If("isWalking"));
        animator.AddTransition("Walk", "Idle", AnimatorCondition.IfNot("isWalking"));
        // The menu and the walk component both get this one Sam object, so both act on the same
        // character.
        menu.Sam = walk.PlayerCharacter = sam;

        // The car that carries the chosen planet up and away along its spline.
        GameObject spline = Obj("PlanetMoveSpline", root, new Vector3(0f, 0f, 40f));
        Add<Spline>(spline);
        CarPath path = Add<CarPath>(spline);
        // The nodes are created in path order as children of the spline. In world terms they sit
        // at start (0, 0, 40), middle (0, 6, 44) and end (0, 20, 50), so the path climbs 20 and
        // moves 10 further along z.
        Add<SplineNode>(Obj("SplineStart", spline));
        Add<SplineNode>(Obj("SplineMiddle", spline, new Vector3(0f, 6f, 4f)));
        Add<SplineNode>(Obj("SplineEnd", spline, new Vector3(0f, 20f, 10f)));
        // The car starts at the spline's own origin, where the start node sits.
        GameObject carObject = Obj("MenuCar", spline);
        Car car = Add<Car>(carObject);
        car.carPath = path;
        car.powerOnDelay = 0.25f;
        // The ferry controller shares the car's object and is given that car, set one way with
        // AdvanceSpeed 0.05.
        FerryCarController ferry = Add<FerryCarController>(carObject);
        ferry.car = car;
        ferry.OneWay = true;
        ferry.AdvanceSpeed = 0.05f;
        // The menu gets the spline, the car and its controller, plus its timing: a target speed of
        // 0.5, a 0.5 second wait before speeding up, and 2 seconds of spline animation.
        menu.PlanetMoveSpline = spline;
        menu.OurCar = car;
        menu.CarController = ferry;
        menu.TargetSpeed = 0.5f;
        menu.WaitBeforeIncreasingSpeed = 0.5f;
        menu.SplineAnimationTime = 2f;

        // The UI, far behind the main camera so that it meets no ray or trigger of the 3D menu.
        GameObject ui = Obj("MenuUI", root, new Vector3(0f, 0f, -100f));
        // UIstuff is the whole UI root, so whatever the menu does to it reaches the planet menu
        // and the settings menu built under it.
        menu.UIstuff = ui;

        // The selector sits at the world origin, the spot of the planet in front, so its trigger
        // of radius 1.5 overlaps that planet's collider of radius 1.
        GameObject selector = Obj("PlanetSelector", root);
        SphereCollider trigger = Add<SphereCollider>(selector);
        trigger.radius = 1.5f;
        trigger.isTrigger = true;
        // The selector is linked both ways: it knows the menu and the helix, and the menu keeps it
        // as PlanetSelectorObject.
        PlanetSelector planetSelector = Add<PlanetSelector>(selector);
        planetSelector.MainMenuObject = menu;
        planetSelector.HelixMenu = helix;
        planetSelector.SelectSound = Sound(selector, "Play_PlanetSelect");
        menu.PlanetSelectorObject = planetSelector;

        // The planet panel sits 300 UI units below the UI root. The level name sits 150 above the
        // panel's centre and the world name 100 above it.
        GameObject selected = Obj("SelectedPlanetMenu", ui, new Vector3(0f, -300f, 0f));
        SelectedPlanetMenu planetMenu = Add<SelectedPlanetMenu>(selected);
        planetMenu.LevelNameLabel = Widget<UILabel>(selected, "PlanetName", new Vector3(0f, 150f, 0f));
        planetMenu.WorldNameLabel = Widget<UILabel>(selected, "PlanetWorld", new Vector3(0f, 100f, 0f));
        // The lock sprite is named "icon_lock" and is created active.
        planetMenu.LockSprite = Widget<UISprite>(selected, "LockSprite");
        planetMenu.LockSprite.spriteName = "icon_lock";
        // The level-select objects start inactive, so the play button built under them is hidden
        // until this object is activated.
        helix.LevelSelectMenuObjects = Obj("LevelSelectMenuObjects", selected);
        helix.LevelSelectMenuObjects.SetActive(false);
        // A click first calls the selector's PlanetSelected. BuildSettingsMenu later appends the
        // settings menu's GoClicked to the same onClick list.
        planetMenu.PlayButton = Button(helix.LevelSelectMenuObjects, "PlayLevelButton", planetSelector, "PlanetSelected");
        // Button already put a UISprite on the button's object, so this reads that sprite back
        // rather than adding a second one.
        planetMenu.PlaySprite = planetMenu.PlayButton.GetComponent<UISprite>();
        planetSelector.PlanetMenu = planetMenu;
        planetSelector.LevelNameLabel = planetMenu.LevelNameLabel;

        // The settings menu is built last because it hooks the play button and takes the planet
        // menu and helix made above.
        BuildSettingsMenu(ui, menu, walk, helix, planetMenu);
    }

    /// <summary>
    /// The settings buttons lie in one row at y 0: settings at -450, music at -300, SFX at -150,
    /// reset data at 0, credits at 150, slide show at 300 and graphics at 450. The web button sits
    /// below at (0, -150) and the logo button above at (0, 500).
    /// </summary>
    static void BuildSettingsMenu(GameObject ui, MainMenu menu, MainMenuWalk walk, HelixPlanetMenu helix, SelectedPlanetMenu planetMenu)
    {
        GameObject g = Obj("SettingsMenu", ui);
        SettingsMenu settings = Add<SettingsMenu>(g);
        settings.URL = "https://example.org/clean-energy";
        // The settings menu is given the helix component and the planet menu object as the things
        // it turns off, and SettingsPanel as TurnOnObj.
        settings.TurnOffComp = helix;
        settings.TurnOffObj = planetMenu.gameObject;
        settings.Logo = menu.Logo;
        // This is an empty array rather than null, so a loop over it simply does nothing.
        settings.RepositionButtons = new RepositionItems[0];
        // This delegate is appended after the selector's PlanetSelected, so a play click runs
        // both.
        planetMenu.PlayButton.onClick.Add(new EventDelegate(settings, "GoClicked"));

        settings.SettingsButton = Button(g, "SettingsButton", settings, "Options", new Vector3(-450f, 0f, 0f));
        settings.SettingsUpIcon = "btn_settings_up";
        settings.SettingsDownIcon = "btn_settings_down";
        // One object serves as both the settings menu's Instigator and the walk component's
        // SettingsButton.
        settings.Instigator = walk.SettingsButton = settings.SettingsButton.gameObject;
        settings.LogoButton = Button(g, "LogoButton", settings, "ShowWebDialog", new Vector3(0f, 500f, 0f));
        // The logo button starts hidden; the walk component gets the same object.
        settings.LogoButton.gameObject.SetActive(false);
        walk.LogoButton = settings.LogoButton.gameObject;

        settings.TurnOnObj = Obj("SettingsPanel", g);
        // A background button calls BackgroundClicked. It sits 10 units further along z than the
        // panel's origin, and the whole panel starts hidden.
        Button(settings.TurnOnObj, "SettingsBackground", settings, "BackgroundClicked", new Vector3(0f, 0f, 10f));
        settings.TurnOnObj.SetActive(false);

        // Slider already deactivates each slider's object, so both sliders start hidden. Moving
        // one calls UpdateMusic or UpdateSFX.
        settings.MusicSlider = Slider(g, "MenuMusicSlider", settings, "UpdateMusic");
        settings.SFXSlider = Slider(g, "MenuSFXSlider", settings, "UpdateSFX");
        settings.MusicOnBtn = Button(g, "MenuMusicButton", settings, "ToggleMusic", new Vector3(-300f, 0f, 0f));
        settings.SFXOnBtn = Button(g, "MenuSFXButton", settings, "ToggleSFX", new Vector3(-150f, 0f, 0f));
        // These are the icon names for the on and off looks of the two toggle buttons.
        settings.MusicOnIcon = "music_on"; settings.MusicOffIcon = "music_off";
        settings.SFXOnIcon = "sfx_on"; settings.SFXOffIcon = "sfx_off";
        // The sound reset button sits at the settings origin and starts hidden.
        settings.SoundReset = Button(g, "MenuSoundReset", settings, "ResetAudioToDefault").gameObject;
        settings.SoundReset.SetActive(false);

        settings.GraphicButton = Button(g, "GraphicsButton", settings, "ToggleGraphics", new Vector3(450f, 0f, 0f)).gameObject;
        settings.GraphicButton.SetActive(false);
        // The popup list is a child of the graphics button, so hiding the button also hides the
        // list, and the list's own object is deactivated too. The items are in the order HIGH,
        // MEDIUM, LOW, so index 0 is HIGH.
        settings.GraphicsList = Add<UIPopupList>(Obj("GraphicsList", settings.GraphicButton));
        settings.GraphicsList.items.AddRange(new[] { "HIGH", "MEDIUM", "LOW" });
        settings.GraphicsList.gameObject.SetActive(false);

        UIButton credits = Button(g, "CreditsButton", settings, "ToggleCredits", new Vector3(150f, 0f, 0f));
        UIButton slideShow = Button(g, "SlideShowButton", settings, "ShowSlideShow", new Vector3(300f, 0f, 0f));
        // A click on the slide show button runs two delegates: first the settings menu's
        // ShowSlideShow, then the menu's ShowSlideshow.
        slideShow.onClick.Add(new EventDelegate(menu, "ShowSlideshow"));
        settings.MoveableObjects = new[]
        {
            new MoveObj { Obj = settings.MusicOnBtn.gameObject },
            new MoveObj { Obj = settings.SFXOnBtn.gameObject },
            new MoveObj { Obj = Button(g, "ResetDataButton", settings, "ShowResetDialog").gameObject },
            new MoveObj { Obj = Button(g, "WebButton", settings, "ShowWebDialog", new Vector3(0f, -150f, 0f)).gameObject },
            new MoveObj { Obj = credits.gameObject },
            new MoveObj { Obj = slideShow.gameObject },
            new MoveObj(),
        };

        // The dialog sits 200 above the settings origin, with one label and two buttons 100 below
        // it: confirm at x -100 and cancel at x 100. It starts hidden.
        settings.DialogMenu = Obj("DialogMenu", g, new Vector3(0f, 200f, 0f));
        settings.DialogLabel = Widget<UILabel>(settings.DialogMenu, "DialogLabel");
        Button(settings.DialogMenu, "ConfirmButton", settings, "DialogConfirm", new Vector3(-100f, -100f, 0f));
        Button(settings.DialogMenu, "CancelButton", settings, "CloseDialogMenu", new Vector3(100f, -100f, 0f));
        settings.DialogMenu.SetActive(false);

        settings.CreditsMenu = Obj("CreditsMenu", g);
        // The credits title starts at y 600 and fully transparent.
        settings.CreditsLabel = Widget<UILabel>(settings.CreditsMenu, "CreditsLabel", new Vector3(0f, 600f, 0f));
        settings.CreditsLabel.text = "CREDITS";
        settings.CreditsLabel.alpha = 0f;
        // In the text, "/1" lines use style 1 (Heading, 36, bold) and "/0" lines use style 0
        // (Name, 24). So "MADE BY" and "THANKS" are headings, while "The Team" and "Everyone who
        // played" are names.
        CreditsScreen screen = CreditsRoll(settings.CreditsMenu, "Credits",
            "/1MADE BY\n/0The Team\nSam's Voice\n/1THANKS\n/0Everyone who played\n");
        // A click on the credits button now runs ToggleCredits on the settings menu, then
        // ToggleScrolling on the roll.
        credits.onClick.Add(new EventDelegate(screen, "ToggleScrolling"));
        // The credits menu starts hidden, together with its label and roll.
        settings.CreditsMenu.SetActive(false);

        // All four UI sounds live on the settings object.
        settings.UISelectSound = Sound(g, "Play_UISelect");
        settings.UIBackSound = Sound(g, "Play_UIBack");
        settings.UIAcceptSound = Sound(g, "Play_UIAccept");
        settings.UIExitSound = Sound(g, "Play_UIExit");
    }

    /// <summary>Scrolling credits: reused labels in a clipped panel reading a text asset, with two
    /// styles (a line "/N" picks style N); a click on them pauses or resumes them.</summary>
    public static CreditsScreen CreditsRoll(GameObject parent, string name, string text)
    {
        // The roll's own object carries the clipping panel, the labels, the CreditsScreen, a
        // collider and a button.
        GameObject g = Obj(name, parent);
        UIPanel panel = Add<UIPanel>(g);
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        // NGUI gives a clip region as centre x and y, then width and height, so the visible area
        // is 600 by 460, centred on the roll.
        panel.baseClipRegion = new Vector4(0f, 0f, 600f, 460f);
        // Four labels are made, each 40 high, which matches the GridSpacing of 40 set below.
        for (int i = 0; i < 4; i++)
        {
            UILabel line = Widget<UILabel>(g, "CreditLine" + i);
            line.height = 40;
        }
        CreditsScreen screen = Add<CreditsScreen>(g);
        // The collider matches the 600 by 460 clip area, so a click anywhere on the visible roll
        // reaches the button and calls TogglePause.
        Add<BoxCollider>(g).size = new Vector3(600f, 460f, 1f);
        Add<UIButton>(g).onClick.Add(new EventDelegate(screen, "TogglePause"));
        screen.Panel = panel;
        // The credits text becomes a text asset built from the string passed in.
        screen.CreditsData = new TextAsset(text);
        screen.TextStyles = new[]
        {
            new TextOptions { Name = "Name", TextSize = 24 },
            new TextOptions { Name = "Heading", TextSize = 36, TextStyle = FontStyle.Bold },
        };
        screen.ScrollSpeed = 100f;
        screen.GridSpacing = 40f;
        // The fade-in colour is white with zero alpha, which is fully transparent.
        screen.FadeInLabelColor = new Color(1f, 1f, 1f, 0f);
        return screen;
    }

    // ---- the slide show: concept art paged by swipes ----

    public static void BuildSlideShow()
    {
        // The slide show root gets the same "LevelManager" tag as the main menu root and carries
        // the SlideShowLoader.
        GameObject root = Obj("SlideShowRoot", null, Vector3.zero, "LevelManager");
        SlideShowLoader loader = Add<SlideShowLoader>(root);
        // The dirty background lies at z 30 and the concept background at z 20, both with sprite
        // renderers. The loader's fader is the FadeImageOnWin on the dirty one.
        GameObject dirty = Obj("DirtyBackground", root, new Vector3(0f, 0f, 30f));
        Add<SpriteRenderer>(dirty);
        loader.fader = Add<FadeImageOnWin>(dirty);

        GameObject g = Obj("ConceptMenu", root);
        ConceptMenu concept = Add<ConceptMenu>(g);
        concept.DirtyBackground = dirty;
        concept.Background = Obj("ConceptBackground", g, new Vector3(0f, 0f, 20f));
        Add<SpriteRenderer>(concept.Background);
        concept.Root = Obj("SlidesRoot", g);
        concept.TextObjects = Obj("SlideTexts", concept.Root);
        // The menu button sits under a UI holder at z -100, like the other UI roots. Its click
        // calls menuClick on the concept menu, which also keeps it as Instigator.
        concept.Instigator = Button(Obj("SlideShowUI", g, new Vector3(0f, 0f, -100f)), "SlideShowMenuButton", concept, "menuClick").gameObject;
        concept.UIExitSound = Sound(g, "Play_UIExit");

        GameObject slides = Obj("Slides", concept.Root);
        SwipeGesture swipe = Add<SwipeGesture>(slides);
        // A swipe must cover at least 50 units, and the edge click margin is 0.1.
        swipe.minSwipeDistance = 50f;
        swipe.edgeClickMargin = 0.1f;
        SlideShowManager manager = Add<SlideShowManager>(slides);
        manager.swipeGesture = swipe;
        manager.elements = new System.Collections.Generic.List<SlideShowElement>();
        // Three slides are built. Their pips sit in a row at x 0, 30 and 60, at y -400, under the
        // text holder.
        for (int i = 0; i < 3; i++)
        {
            SlideShowElement e = new SlideShowElement { element = Obj("Slide" + i, slides) };
            // An 8 by 8 by 0.1 collider gives each slide a flat surface that rays can hit.
            Add<BoxCollider>(e.element).size = new Vector3(8f, 8f, 0.1f);
            e.pip = Add<UIToggle>(Obj("Pip" + i, concept.TextObjects, new Vector3(i * 30f, -400f, 0f)));
            // Only the middle slide, index 1, carries an image and text, and its text starts
            // transparent.
            if (i == 1)
            {
                e.HasText = true;
                e.Image = Obj("SlideImage" + i, e.element);
                e.Text = Widget<UILabel>(concept.TextObjects, "SlideText" + i);
                e.Text.text = "A CLEANER WORLD";
                e.Text.alpha = 0f;
            }
            // Every slide starts inactive, and the manager is built disabled below.
            e.element.SetActive(false);
            manager.elements.Add(e);
        }
        manager.enabled = false;
        concept.Slideshow = manager;
    }
}
