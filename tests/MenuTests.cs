// Main menu, level carousel, settings, in-level menu, credits and slide show, played from the start.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests the game's menus by playing them through a harness, starting from a fresh boot. Each test
/// boots the game (optionally reloading a save folder with seeded completed levels) and drives it
/// with taps, drags, clicks and key presses through Play.Do. It advances time with Play.Wait, then
/// checks object activity, UI labels and sprites, helix state, posted sound events and saved data.
/// The static helpers find objects by name even when they are inactive, report which planet sits at
/// the helix front, and bring the carousel up with chosen levels completed. Almost every test ends
/// by asserting Engine.Exceptions is empty, so any exception logged during the run fails it.
/// </summary>
public class MenuTests
{
    /// <summary>The object of that name, active or not (under an active root).</summary>
    static GameObject Go(string name)
    {
        // Takes the distinct roots of all active transforms, then searches each root's full
        // hierarchy including inactive children. An inactive object is found only if some
        // transform under its root is active. With duplicate names, the first match in search
        // order wins.
        Transform t = Object.FindObjectsOfType<Transform>().Select(x => x.root).Distinct()
            .SelectMany(r => r.GetComponentsInChildren<Transform>(true)).FirstOrDefault(x => x.name == name);
        // Returns plain null on no match, so Get<T> with a missing name throws a
        // NullReferenceException rather than returning null.
        return t == null ? null : t.gameObject;
    }
    /// <summary>
    /// Assumes the named object exists; the component lookup itself may still yield null.
    /// </summary>
    static T Get<T>(string name) where T : Component { return Go(name).GetComponent<T>(); }
    /// <summary>
    /// Passes when the vectors are within 0.01 units of each other; the failure message shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }
    /// <summary>
    /// Looked up on every use, so it finds the instance in the current scene after a reload, or
    /// null when no menu is loaded.
    /// </summary>
    static HelixPlanetMenu Helix { get { return Object.FindObjectOfType<HelixPlanetMenu>(); } }

    /// <summary>The planet in front of the camera (the helix's front slot is the world's origin).</summary>
    static string Front()
    {
        // Only the two planets are checked; while the helix is still turning, neither may be
        // within 0.2 of the origin, and the result is null.
        GameObject p = new[] { "Planet1", "Planet2" }.Select(Go).FirstOrDefault(g => g != null && g.transform.position.magnitude < 0.2f);
        return p == null ? null : p.name;
    }

    /// <summary>A fresh start with those levels already completed, waited until the carousel is up.</summary>
    static void MenuUp(params int[] completed)
    {
        // The first boot yields the save folder. The second boot only happens when levels were
        // completed, so the menu is rebuilt from that saved progress.
        string folder = Play.Boot();
        // Indices refer to Scenes.Levels, so 0 completes the first level.
        foreach (int i in completed) DataManager.Inst.AddCompletedLevelAndSave(Scenes.Levels[i]);
        if (completed.Length > 0) Play.Boot(folder);
        // Three seconds covers the intro, which the first test shows reaches USERCONTROLLED by 0.5
        // + 2.5 seconds.
        Play.Wait(3f);
    }

    [Fact]
    public void TheMenuIntroFadesInWalksSamAndSpiralsTheHelixIn()
    {
        Play.Boot();
        // Fog is off in the menu; the win test shows it is on inside a level.
        Assert.False(RenderSettings.fog);
        // The blend starts from a black material, so the menu fades in from black.
        Assert.Equal(Color.black, Get<BlendMaterialProperties>("MainMenuRoot").materialTransition.GetStartMaterialClone().color);
        // Half a second in, the intro is still running: the helix is in STARTUP, Sam walks and the
        // settings button is hidden.
        Play.Wait(0.5f);
        Assert.Equal(HelixPlanetMenu.HelixMenuState.STARTUP, Helix.MenuState);
        Assert.True(Get<Animator>("MenuSam").GetBool("isWalking"));
        Assert.False(Go("SettingsButton").activeSelf);
        // Three seconds after boot in total, so every intro step has finished.
        Play.Wait(2.5f);

        Assert.Equal(1f, Get<UISprite>("Logo").alpha);
        Assert.InRange(Get<SpriteRenderer>("MenuBackground").color.a, 0.5f, 0.9f);
        // Each intro event is posted exactly once; the in-level test relies on these counts when
        // returning to the menu.
        Assert.Equal(1, Play.Posted("Play_Music"));
        Assert.Equal(1, Play.Posted("Play_MainMenu"));
        // Compared to three decimal places.
        Assert.Equal(0.095f, Get<CC_RadialBlur>("RadialBlur").amount, 3);
        Near(Go("PlanetRecedePosition").transform.position, Go("PlayerPlanet").transform.position);
        // Sam must end within half a unit of the node he walks to, and then stop walking.
        Assert.InRange(Vector3.Distance(Go("PlayerPlanetNode").transform.position, Go("MenuSam").transform.position), 0f, 0.5f);
        Assert.False(Get<Animator>("MenuSam").GetBool("isWalking"));
        Assert.Equal(HelixPlanetMenu.HelixMenuState.USERCONTROLLED, Helix.MenuState);
        // With no saved progress, the first planet faces the camera.
        Assert.Equal("Planet1", Front());
        Assert.True(Go("SettingsButton").activeSelf);
        Assert.True(Go("LogoButton").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DragsTurnTheHelixOnTheGridWrapRoundAndATapTurnsToThePlanet()
    {
        MenuUp();
        // A 40-point vertical drag turns the helix by one slot.
        Play.Do("drag Planet1 0 40");
        Play.Wait(1f);
        Assert.Equal("Planet2", Front());
        // With only two planets, a second drag the same way wraps round to Planet1.
        Play.Do("drag Planet2 0 40");
        Play.Wait(1f);
        Assert.Equal("Planet1", Front());

        // A tap on a planet that is not in front turns the helix to it, which takes up to two
        // seconds.
        Play.Do("tap Planet2");
        Play.Wait(2f);
        Assert.Equal("Planet2", Front());
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(new int[0], false)]
    [InlineData(new[] { 0 }, true)]
    [InlineData(new[] { 1 }, true)]
    public void PlanetsShowTheirSavedStateTheNextLevelComesFirstAndTheFrontOneShowsWhetherItCanBePlayed(int[] completed, bool secondPlayable)
    {
        MenuUp(completed);
        for (int i = 0; i < 2; i++)
        {
            // Each planet shows its Clean object when its level is saved as completed and its
            // Dirty object otherwise, never both.
            Assert.Equal(completed.Contains(i), Go("Planet" + (i + 1) + "Clean").activeSelf);
            Assert.Equal(!completed.Contains(i), Go("Planet" + (i + 1) + "Dirty").activeSelf);
        }
        // The first uncompleted level comes to the front. Completing only index 1 leaves Planet1
        // in front.
        Assert.Equal(completed.Contains(0) ? "Planet2" : "Planet1", Front());
        // Only when Planet1 is in front are its labels and play button checked; then one drag
        // moves Planet2 to the front for the shared checks below.
        if (Front() == "Planet1")
        {
            Assert.Equal("FIRST LIGHT", Get<UILabel>("PlanetName").text);
            Assert.Equal("WORLD 1", Get<UILabel>("PlanetWorld").text);
            Assert.Equal("btn_play", Get<UISprite>("PlayLevelButton").spriteName);
            Play.Do("drag Planet1 0 40");
            Play.Wait(1f);
        }
        Assert.Equal("Planet2", Front());
        Assert.Equal("SECOND WIND", Get<UILabel>("PlanetName").text);
        Assert.Equal("WORLD 2", Get<UILabel>("PlanetWorld").text);
        // A locked planet disables the play button, swaps its sprite to the border one and shows
        // the lock at full alpha.
        Assert.Equal(secondPlayable, Get<UIButton>("PlayLevelButton").isEnabled);
        Assert.Equal(secondPlayable ? "btn_play" : "btn_border", Get<UISprite>("PlayLevelButton").spriteName);
        Assert.Equal(secondPlayable ? 0f : 1f, Get<UISprite>("LockSprite").alpha);
        Play.Do("click PlayLevelButton");
        // The click launches only a playable planet; a locked one leaves the helix out of
        // SPIRALOUT.
        Assert.Equal(secondPlayable, Helix.MenuState == HelixPlanetMenu.HelixMenuState.SPIRALOUT);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheNextPlanetComesFirstPastAnEmptySlotAndStaysPickedWhileOneOfItsCollidersIsInRange()
    {
        MenuUp(0);
        // Rebuilds the main menu with a null entry at the start of PlanetLevels. This leaves an
        // empty slot, and the reload shows the carousel skips past it to the next planet.
        Engine.RegisterScene(Scenes.MainMenuScene, () => { Scenes.BuildMainMenu(); Helix.PlanetLevels.Insert(0, null); });
        SceneManager.Inst.MainMenu();
        Play.Wait(5f);
        // The failure message lists any logged exceptions, since a bad slot would surface there.
        Assert.True(Front() == "Planet2", string.Join("\n", Engine.Exceptions));
        // Adds a second collider on a child of Planet2, so the planet briefly has two colliders in
        // the selector's range.
        GameObject rim = Scenes.Obj("Planet2Rim", Go("Planet2"));
        Scenes.Add<SphereCollider>(rim).radius = 0.5f;
        Play.Wait(0.1f);
        rim.transform.localPosition = new Vector3(0f, 50f, 0f);   // leaves the selector; the planet's own collider stays
        Play.Wait(0.1f);
        // After the rim leaves, the planet's own collider still holds the selection, so the click
        // launches the level.
        Play.Do("click PlayLevelButton");
        Assert.Equal(HelixPlanetMenu.HelixMenuState.SPIRALOUT, Helix.MenuState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePlayButtonCarriesThePlanetAwayAndLoadsTheLevel()
    {
        MenuUp();
        GameObject planet = Go("Planet1");
        Play.Do("click PlayLevelButton");
        // A single click posts each sound once and starts the spiral out at once, hiding settings.
        Assert.Equal(1, Play.Posted("Play_LevelSelected"));
        Assert.Equal(1, Play.Posted("Play_UIAccept"));
        Assert.Equal(HelixPlanetMenu.HelixMenuState.SPIRALOUT, Helix.MenuState);
        Assert.False(Go("SettingsButton").activeSelf);
        // The chosen planet is parented to the menu car, which carries it upward.
        Assert.Equal(Go("MenuCar").transform, planet.transform.parent);
        Play.Wait(1.5f);
        Assert.True(Get<Car>("MenuCar").IsMoving());
        Assert.True(Get<FerryCarController>("MenuCar").AdvanceSpeed > 0.1f);
        // After 1.5 seconds the car is moving and the planet has risen above y = 1, but the menu
        // is still loaded.
        Assert.True(planet.transform.position.y > 1f);
        Assert.NotNull(Go("MainMenuRoot"));

        Play.Wait(2.5f);
        // By four seconds after the click, the menu root is destroyed, its music stopped and the
        // first level loaded.
        Assert.Null(Go("MainMenuRoot"));
        Assert.Equal(1, Play.Posted("Stop_MainMenu"));
        Assert.Equal(Scenes.Levels[0], SceneManager.CurrentSceneLevelFileName);
        Assert.NotNull(LevelManager.Inst);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSettingsMenuSlidesItsItemsAndSavesTheVolumes()
    {
        MenuUp();
        Play.Do("click SettingsButton");
        Play.Wait(0.8f);
        // Opening settings slides the music button out to x = -300 and fades it in, while the logo
        // fades out and the helix spirals away.
        Assert.Equal(-300f, Go("MenuMusicButton").transform.localPosition.x, 3);
        Assert.Equal(1f, Get<UISprite>("MenuMusicButton").alpha);
        Assert.True(Go("SettingsPanel").activeSelf);
        Assert.Equal("btn_settings_down", Get<UISprite>("SettingsButton").spriteName);
        Assert.Equal(0f, Get<UISprite>("Logo").alpha);
        Assert.Equal(HelixPlanetMenu.HelixMenuState.SPIRALOUT, Helix.MenuState);

        Play.Do("click MenuMusicButton");
        Play.Wait(0.6f);
        Assert.True(Go("MenuMusicSlider").activeSelf);
        Assert.True(Go("MenuSoundReset").activeSelf);
        // Setting the slider to 0 swaps the icon to music_off with no extra frame needed.
        Get<UISlider>("MenuMusicSlider").value = 0f;
        Assert.Equal("music_off", Get<UISprite>("MenuMusicButton").spriteName);
        Get<UISlider>("MenuMusicSlider").value = 0.3f;
        // The saved volume is the slider value, and the sound RTPC is that value times 100: 0.3
        // gives 30.
        Assert.Equal(0.3f, DataManager.Inst.GetMusicVolume());
        Assert.Equal(30f, AkSoundEngine.GetRTPC("Player_MUS_Adjust").Value, 3);
        Assert.Equal("music_on", Get<UISprite>("MenuMusicButton").spriteName);
        // Reset puts the slider at 0.8 and also saves 0.8 as the effects volume.
        Play.Do("click MenuSoundReset");
        Assert.Equal(0.8f, Get<UISlider>("MenuMusicSlider").value);
        Assert.Equal(0.8f, DataManager.Inst.GetSFXVolume());
        // This 1.7 is what the reboot below reads back as 1, with an RTPC of 100.
        Get<UISlider>("MenuMusicSlider").value = 1.7f;
        Play.Do("click MenuMusicButton");
        Play.Wait(0.5f);
        Assert.False(Go("MenuMusicSlider").activeSelf);

        Play.Do("click SettingsButton");
        Play.Wait(0.8f);
        // Closing slides the music button back onto the settings button and hides it, and the
        // helix returns to STARTUP.
        Near(Go("SettingsButton").transform.localPosition, Go("MenuMusicButton").transform.localPosition);
        Assert.Equal(0f, Get<UISprite>("MenuMusicButton").alpha);
        Assert.False(Go("SettingsPanel").activeSelf);
        Assert.Equal(1f, Get<UISprite>("Logo").alpha);
        Assert.Equal(HelixPlanetMenu.HelixMenuState.STARTUP, Helix.MenuState);

        // Booting from the persistent data path reloads the settings saved above.
        Play.Boot(Application.persistentDataPath);
        Assert.Equal(1f, Get<UISlider>("MenuMusicSlider").value);
        Assert.Equal(100f, AkSoundEngine.GetRTPC("Player_MUS_Adjust").Value, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData("MEDIUM", SceneManager.GameDetailMode.MEDIUM, 0.75f)]
    [InlineData("LOW", SceneManager.GameDetailMode.LOW, 0.5f)]
    public void TheGraphicsListSetsAndSavesTheDetail(string item, SceneManager.GameDetailMode mode, float multiplier)
    {
        MenuUp();
        Play.Do("click SettingsButton");
        Play.Wait(0.5f);
        Play.Do("click GraphicsButton");
        Assert.Equal("GRAPHICS SETTINGS", Get<UILabel>("DialogLabel").text);
        // Selecting the item applies the mode and multiplier immediately, before any frame passes.
        Get<UIPopupList>("GraphicsList").Select(item);
        Assert.Equal(mode, SceneManager.Inst.DetailMode);
        Assert.Equal(multiplier, SceneManager.Inst.ScreenSizeMultiplier);
        // After a reboot, both the mode and the list's shown item come from the save.
        Play.Boot(Application.persistentDataPath);
        Play.Wait(0.1f);
        Assert.Equal(mode, SceneManager.Inst.DetailMode);
        Assert.Equal(item, Get<UIPopupList>("GraphicsList").value);
        // Puts the display back to fullscreen at the current resolution after the detail change.
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
    }

    [Fact]
    public void TheSettingsDialogsResetTheGameOpenTheWebAndExitAndEscapeClosesTheOpenPartFirst()
    {
        MenuUp(0);
        Play.Do("click SettingsButton");
        Play.Wait(0.5f);
        Play.Do("click ResetDataButton");
        Assert.Equal("RESET DATA?", Get<UILabel>("DialogLabel").text);
        // Confirming wipes completed levels, counts one reset and puts the helix into RESET.
        Play.Do("click ConfirmButton");
        Assert.False(DataManager.Inst.HasCompletedLevel(Scenes.Levels[0]));
        Assert.Equal(1, DataManager.Inst.GetNumDataResets());
        Assert.Equal(HelixPlanetMenu.HelixMenuState.RESET, Helix.MenuState);
        Play.Wait(3f);
        // Three seconds later the carousel is back on the first planet, now dirty again.
        Assert.Equal("Planet1", Front());
        Assert.True(Go("Planet1Dirty").activeSelf);

        Play.Do("click SettingsButton");
        Play.Wait(0.5f);
        Play.Do("click WebButton");
        // Confirming the web dialog logs the open-URL call and closes the settings panel.
        Play.Do("click ConfirmButton");
        Assert.True(Play.Logged("OpenURL https://example.org/clean-energy"));
        Assert.False(Go("SettingsPanel").activeSelf);

        Play.Do("click SettingsButton");
        Play.Wait(0.5f);
        Play.Do("click CreditsButton");
        Assert.True(Go("CreditsMenu").activeSelf);
        // Escape closes the innermost open part first: credits, then the settings panel; with
        // nothing open it raises the exit dialog.
        Play.Do("key Escape");
        Assert.False(Go("CreditsMenu").activeSelf);
        Assert.True(Go("SettingsPanel").activeSelf);
        Play.Do("key Escape");
        Assert.False(Go("SettingsPanel").activeSelf);
        Play.Do("key Escape");
        Assert.Equal("EXIT GAME?", Get<UILabel>("DialogLabel").text);
        Assert.True(Go("DialogMenu").activeSelf);
        // Escape on the exit dialog dismisses it without quitting; escape reopens it and confirm
        // quits.
        Play.Do("key Escape");
        Assert.False(Go("DialogMenu").activeSelf);
        Assert.False(Play.Logged("[engine] Quit"));
        Play.Do("key Escape");
        Play.Do("click ConfirmButton");
        Assert.True(Play.Logged("[engine] Quit"));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Plays the start's first level to its win.</summary>
    static void WinLevel()
    {
        // Connects the first level's battery to its plug; the waits let Sam travel between them.
        // Needs level 0 loaded.
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Play.Do("tap PlugNode");
        Play.Wait(6f);
        Assert.True(LevelManager.Inst.isWon);
    }

    [Fact]
    public void TheInLevelMenuShowsTheTitlePausesRestartsMutesAndGoesBackToTheMainMenu()
    {
        Play.Boot();
        Play.Wait(2f);
        // Loads the first level straight from the booted menu, without the play button.
        SceneManager.Inst.LoadScene(Scenes.Levels[0]);
        Play.Wait(4.5f);
        Assert.Equal("FIRST LIGHT", Get<UILabel>("LevelName").text);
        Assert.Equal("LEVEL 1", Get<UILabel>("LevelNumber").text);
        // Shortly after loading, the title is partly faded in; 2.5 seconds later it and the number
        // are gone and the pause button shows.
        Assert.InRange(Get<UILabel>("LevelName").alpha, 0.1f, 1f);
        Play.Wait(2.5f);
        Assert.Equal(0f, Get<UILabel>("LevelName").alpha);
        Assert.Equal(0f, Get<UILabel>("LevelNumber").alpha);
        Assert.True(Go("PauseButton").activeSelf);

        // Escape pauses, shows the title again, hides the pause button and posts Pause_All once.
        Play.Do("key Escape");
        Play.Wait(1f);
        Assert.True(LevelManager.isGamePaused());
        Assert.Equal(1f, Get<UILabel>("LevelName").alpha);
        Assert.False(Go("PauseButton").activeSelf);
        Assert.Equal(1, Play.Posted("Pause_All"));
        // The music toggle sets volume to 0, and the next click restores the 0.8 default.
        Play.Do("click MusicButton");
        Assert.Equal(0f, DataManager.Inst.GetMusicVolume());
        Assert.Equal("music_off", Get<UISprite>("MusicButton").spriteName);
        Play.Do("click MusicButton");
        Assert.Equal(0.8f, DataManager.Inst.GetMusicVolume());
        Play.Do("click SFXButton");
        // The effects toggle works on the RTPC directly: 0 when off, 80 when back on.
        Assert.Equal(0f, AkSoundEngine.GetRTPC("Player_SFX_Adjust").Value);
        Play.Do("click SFXButton");
        Assert.Equal(80f, AkSoundEngine.GetRTPC("Player_SFX_Adjust").Value, 3);
        Play.Do("click PlayButton");
        Play.Wait(3f);
        // Resuming restores time scale close to 1 within three seconds and posts Resume_All once.
        Assert.True(Time.timeScale > 0.9f);
        Assert.Equal(1, Play.Posted("Resume_All"));

        Play.Do("click PauseButton");
        Play.Wait(0.5f);
        Play.Do("click RestartButton");
        Play.Wait(6f);
        // The restart reloads the same level, so the log shows two loads of it.
        Assert.Equal(2, Engine.Log.Count(l => l.Contains("scene loaded: " + Scenes.Levels[0])));
        Assert.False(LevelManager.isGamePaused());

        Play.Do("key Escape");
        Play.Wait(0.5f);
        Play.Do("click MenuButton");
        // Returning to the menu posts the exit sound. The menu then replaces the level's GameMenu
        // and switches fog off.
        Assert.Equal(1, Play.Posted("Play_UIExit"));
        Play.Wait(4f);
        Assert.NotNull(Go("MainMenuRoot"));
        Assert.Null(Object.FindObjectOfType<GameMenu>());
        Assert.False(RenderSettings.fog);
        // Music starts only once per run, but the main menu event is posted again: once at boot
        // and once now.
        Assert.Equal(1, Play.Posted("Play_Music"));
        Assert.Equal(2, Play.Posted("Play_MainMenu"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnWinTheNextLevelButtonFliesInUnderItsUIButtonThatGoesToTheNextLevel()
    {
        Play.Boot();
        Play.EnterLevel(0);
        // Levels turn fog on, unlike the menu.
        Assert.True(RenderSettings.fog);
        WinLevel();
        // Winning spawns the world-space next-level button, but its UI button stays hidden until
        // the button arrives.
        GameObject button = Go("NextLevelButton(Clone)");
        Assert.False(Go("NextLevelUIButton").activeSelf);
        Play.Wait(3f);
        // After three seconds the fog start sits one unit before its end, and the world button
        // rests at its waiting position.
        Assert.Equal(RenderSettings.fogEndDistance - 1f, RenderSettings.fogStartDistance);
        Near(button.GetComponent<NextLevelWorldButton>().waitingPosition, button.transform.position);
        Assert.True(Go("NextLevelUIButton").activeSelf);
        // The UI button sits over the world button and follows it. Moving the world button to x =
        // -2 pulls the UI button past x = -1 within a tenth of a second.
        Near(new Vector3(1f, 1f, 0f), Go("NextLevelUIButton").transform.position);
        button.transform.position = new Vector3(-2f, 0f, 1f);
        Play.Wait(0.1f);
        Assert.True(Go("NextLevelUIButton").transform.position.x < -1f);

        // Clicking hides both the UI button and the pause button, posts Play_NextLevel once, and
        // loads the second level within five seconds.
        Play.Do("click NextLevelUIButton");
        Assert.False(Go("NextLevelUIButton").activeSelf);
        Assert.False(Go("PauseButton").activeSelf);
        Assert.Equal(1, Play.Posted("Play_NextLevel"));
        Play.Wait(5f);
        Assert.Equal(Scenes.Levels[1], SceneManager.CurrentSceneLevelFileName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheHouseIconsTurnTheWorldToTheirHouseOrSamAndLightWhenPowered()
    {
        Play.Boot();
        Play.EnterLevel(0);
        Play.Wait(1f);
        Assert.Equal("house_off", Get<UI2DSprite>("House0").sprite2D.name);
        Assert.Equal("find_sam", Get<UI2DSprite>("FindSamButton").sprite2D.name);
        Play.Do("click House0");
        Play.Wait(2f);
        // The checked direction is the camera position raised 7 units. Each click must turn the
        // world so its target's position vector lies within 2 degrees of it.
        Vector3 view = Camera.main.transform.position + Vector3.up * 7f;
        Assert.InRange(Vector3.Angle(Go("TownNode").transform.position, view), 0f, 2f);
        Play.Do("click FindSamButton");
        Play.Wait(2f);
        Assert.InRange(Vector3.Angle(LevelManager.Inst.PlayerInst.transform.position, view), 0f, 2f);

        // Powering the town by winning lights its house icon and posts Play_HouseOn once.
        WinLevel();
        Assert.Equal("house_on", Get<UI2DSprite>("House0").sprite2D.name);
        Assert.Equal(1, Play.Posted("Play_HouseOn"));
        Play.Wait(3f);
        Assert.True(Go("NextLevelUIButton").activeSelf);
        Play.Do("key Escape");
        Play.Wait(0.5f);
        Play.Do("click RestartButton");
        // Restarting hides the next-level button at once, and the reloaded level shows the house
        // unlit.
        Assert.False(Go("NextLevelUIButton").activeSelf);
        Play.Wait(9f);
        Assert.Equal("house_off", Get<UI2DSprite>("House0").sprite2D.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AHousePoweredFromTheStartShowsLit()
    {
        Play.Boot();
        // Rebuilds level 0 with the town's power source set to start powered, before the level is
        // entered.
        Engine.RegisterScene(Scenes.Levels[0], () =>
        {
            Scenes.BuildLevel(0);
            GameObject.Find("TownNode").GetComponent<PowerSource>().startPowered = true;
        });
        Play.EnterLevel(0);
        Play.Wait(1f);
        // The icon reads lit from the first second, with no win needed.
        Assert.Equal("house_on", Get<UI2DSprite>("House0").sprite2D.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCreditsScrollTheirLinesInStylesFadeAtTheTopPauseAndCloseAtTheEnd()
    {
        MenuUp();
        Play.Do("click SettingsButton");
        Play.Wait(0.5f);
        Play.Do("click CreditsButton");
        Play.Wait(1.5f);
        // The heading line is bold at size 36; the following name line is size 24.
        UILabel first = Get<UILabel>("CreditLine0"), second = Get<UILabel>("CreditLine1");
        Assert.Equal("MADE BY", first.text);
        Assert.Equal(36, first.fontSize);
        Assert.Equal(FontStyle.Bold, first.fontStyle);
        Assert.Equal("The Team", second.text);
        Assert.Equal(24, second.fontSize);
        Assert.Equal(1f, Get<UILabel>("CreditsLabel").alpha);
        Assert.False(Go("SettingsButton").activeSelf);
        // Clicking the credits pauses the scroll, so the first line keeps its y; a second click
        // resumes it.
        Play.Do("click Credits");
        float y = first.transform.localPosition.y;
        Play.Wait(0.5f);
        Assert.Equal(y, first.transform.localPosition.y);
        Play.Do("click Credits");
        while (first.transform.localPosition.y < 360f) Play.Wait(0.05f);
        float alpha = first.alpha;
        Play.Wait(0.1f);
        Assert.True(first.alpha < alpha * 0.8f);

        Play.Wait(8f);
        // At the end the credits close, the settings button returns, and the first line is back at
        // its local origin.
        Assert.False(Go("CreditsMenu").activeSelf);
        Assert.True(Go("SettingsButton").activeSelf);
        Assert.Equal(Vector3.zero, first.transform.localPosition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheCreditsSceneRevealsItsStagesAndItsBackButtonReturnsToTheMainMenu()
    {
        MenuUp();
        Engine.RegisterScene("Credits", () =>
        {
            // Builds a credits scene around a CreditsGoToLevel stage. Its back button starts
            // disabled, and its title, backgrounds and button start invisible.
            GameObject root = Scenes.Obj("CreditsRoot", null, Vector3.zero, "LevelManager");
            Scenes.Add<CoreLoad>(root);
            GameObject g = Scenes.Obj("CreditsStage", root);
            CreditsGoToLevel stage = Scenes.Add<CreditsGoToLevel>(g);
            stage.BackButton = Scenes.Button(g, "CreditsBackButton", stage, "GoToMainMenu");
            stage.BackButton.enabled = false;
            stage.BackButton.GetComponent<UISprite>().alpha = 0f;
            stage.Label = Scenes.Widget<UILabel>(g, "CreditsTitle").gameObject;
            stage.Label.GetComponent<UILabel>().alpha = 0f;
            stage.CreditsBackground = Scenes.Sprite(g, "CreditsBackground").gameObject;
            stage.MainMenuBackground = Scenes.Sprite(g, "MainMenuBackground").gameObject;
            stage.CreditsBackground.GetComponent<SpriteRenderer>().color = stage.MainMenuBackground.GetComponent<SpriteRenderer>().color = Color.clear;
            stage.Credits = Scenes.CreditsRoll(g, "Credits", "/0Thanks for playing\n");
            stage.StartCreditsEvent = Scenes.Sound(g, "Play_Credits");
            stage.EndCreditsEvent = Scenes.Sound(g, "Stop_Credits");
        });
        SceneManager.Inst.LoadScene("Credits");
        Play.Wait(4f);
        // Loading the scene removes the main menu; within four seconds the title is shown and the
        // music started.
        Assert.Null(Go("MainMenuRoot"));
        Assert.Equal(1, Play.Posted("Play_Credits"));
        Assert.Equal(1f, Get<UILabel>("CreditsTitle").alpha);
        Assert.Equal("Thanks for playing", Get<UILabel>("CreditLine0").text);
        Play.Do("click CreditsBackButton");
        // The first back click keeps the roll active while the background settles near a third of
        // its opacity; the second click hides the roll.
        Assert.True(Go("Credits").activeSelf);
        Play.Wait(3f);
        Assert.InRange(Get<SpriteRenderer>("CreditsBackground").color.a, 0.3f, 0.35f);
        Play.Do("click CreditsBackButton");
        Assert.False(Go("Credits").activeSelf);
        Play.Wait(1.1f);
        // The stop event follows about a second after the roll hides, and the main menu replaces
        // the credits root four seconds later.
        Assert.Equal(1, Play.Posted("Stop_Credits"));
        Play.Wait(4f);
        Assert.NotNull(Go("MainMenuRoot"));
        Assert.Null(Go("CreditsRoot"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSlideShowSlidesInPagesBySwipesAndReturnsToTheMainMenu()
    {
        MenuUp();
        Play.Do("click SettingsButton");
        Play.Wait(0.5f);
        Play.Do("click SlideShowButton");
        Play.Wait(3f);
        Assert.Null(Go("MainMenuRoot"));
        // The slides root is centred at x = 0 and the first pip is on.
        Assert.Equal(0f, Go("SlidesRoot").transform.position.x, 2);
        Assert.True(Get<UIToggle>("Pip0").value);
        // A 300-point leftward drag activates the next slide and moves the pip at once. The
        // slide-in animation finishes within 1.5 seconds.
        Play.Do("drag Slide0 -300 0");
        Assert.True(Go("Slide1").activeSelf);
        Assert.True(Get<UIToggle>("Pip1").value);
        Assert.False(Get<UIToggle>("Pip0").value);
        Play.Wait(1.5f);
        Assert.False(Go("Slide0").activeSelf);
        Assert.Equal(0f, Go("Slide1").transform.position.x, 3);
        // The arrived slide sits at x = 0, with its image at local y = 200 and its text fully
        // visible.
        Assert.Equal(200f, Go("SlideImage1").transform.localPosition.y, 3);
        Assert.Equal(1f, Get<UILabel>("SlideText1").alpha);
        // A rightward drag goes back a page, deactivates the later slide and fades its text to 0.
        Play.Do("drag Slide1 300 0");
        Play.Wait(1.5f);
        Assert.True(Get<UIToggle>("Pip0").value);
        Assert.Equal(0f, Go("Slide0").transform.position.x, 3);
        Assert.False(Go("Slide1").activeSelf);
        Assert.Equal(0f, Get<UILabel>("SlideText1").alpha);

        // Escape leaves the slide show with the exit sound, and the main menu is back within four
        // seconds.
        Play.Do("key Escape");
        Assert.Equal(1, Play.Posted("Play_UIExit"));
        Play.Wait(4f);
        Assert.NotNull(Go("MainMenuRoot"));
        Assert.Null(Go("SlideShowRoot"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OffsetPositionFromCameraPushesItsObjectAlongTheLineOfSight()
    {
        // Builds a bare scene with only a camera at z = -10 and two offset objects, one under a
        // rotated parent and one without a parent.
        Engine.Reset();
        Scenes.Add<Camera>(Scenes.Obj("Main Camera", null, new Vector3(0f, 0f, -10f), "MainCamera"));
        GameObject parent = Scenes.Obj("Parent", null, new Vector3(1f, 0f, 0f));
        parent.transform.rotation = Quaternion.Euler(0f, 90f, 30f);
        GameObject pushed = Scenes.Obj("Pushed", parent, new Vector3(0f, 2f, 1f));
        GameObject loose = Scenes.Obj("Loose", null, new Vector3(2f, 1f, 0f));   // no parent
        loose.transform.rotation = pushed.transform.localRotation = Quaternion.Euler(0f, -60f, 45f);   // their own turn does not tilt the push
        OffsetPositionFromCamera offset = Scenes.Add<OffsetPositionFromCamera>(pushed);
        Scenes.Add<OffsetPositionFromCamera>(loose).offset = offset.offset = 3f;
        // The push direction runs from the camera to each object's start. For Loose: (2,1,0) minus
        // (0,0,-10) is (2,1,10), of length about 10.25, so three units carry it to about (2.59,
        // 1.29, 2.93).
        Vector3 start = pushed.transform.position, sight = (start - new Vector3(0f, 0f, -10f)).normalized;
        Vector3 looseStart = loose.transform.position, looseSight = (looseStart - new Vector3(0f, 0f, -10f)).normalized;
        Engine.Run(0.5f);
        Near(start + sight * 3f, pushed.transform.position);
        Near(looseStart + looseSight * 3f, loose.transform.position);
        // The push is measured from the start position, not added on each frame: after one frame
        // at -1 the object sits one unit short of its start, toward the camera.
        offset.offset = -1f;
        Engine.Frame();
        Near(start - sight, pushed.transform.position);
        Assert.Empty(Engine.Exceptions);
    }
}
