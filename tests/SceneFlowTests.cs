// Scene flow, save data, detail level, movies, debug keys, sound glue and backgrounds, played from
// the start (or from the start's scenes with a few objects added the way the scenes build them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;
using Detail = SceneManager.GameDetailMode;

/// <summary>
/// Most tests boot the game with Play.Boot and advance simulated time with Play.Wait. They then
/// check Engine.Log, scene names and object state. Most tests end by asserting that
/// Engine.Exceptions is empty, so an exception thrown inside any simulated frame still fails the
/// test even when no other assertion notices it.
/// </summary>
public class SceneFlowTests
{
    /// <summary>
    /// Matches any log line that contains the text, not only lines equal to it. The tests use exact
    /// counts, such as 1 for "PostEvent Play_PanOut", to catch an event that is posted twice.
    /// </summary>
    static int Count(string text) { return Engine.Log.Count(l => l.Contains(text)); }

    /// <summary>
    /// Gives the position of the first log line containing the text, or -1 when none does. The
    /// movie test compares these positions to check the order of events.
    /// </summary>
    static int Index(string text) { return Engine.Log.FindIndex(l => l.Contains(text)); }

    /// <summary>Builds the start's level with a few objects added to its root.</summary>
    static void LevelWith(int index, Action<GameObject> extra)
    {
        // Replaces the registered builder for one level. The standard BuildLevel runs first, then
        // the callback receives the root named "LevelRoot" plus the one-based number, so index 0
        // looks up "LevelRoot1". Because the extra step runs after BuildLevel, the callback can
        // find and change objects the standard level already holds, such as its LevelManager.
        Engine.RegisterScene(Levels[index], () => { BuildLevel(index); extra(GameObject.Find("LevelRoot" + (index + 1))); });
    }

    [Fact]
    public void StartupGateWaitsForTheExpansionFileOnAndroid()
    {
        // The first boot runs on the default platform, where the test expects to reach the startup
        // scene directly and never log an expansion-file request.
        Play.Boot();
        Assert.Equal(Startup, Application.loadedLevelName);
        Assert.False(Play.Logged("[obb]"));

        string obb = Directory.CreateTempSubdirectory("obb").FullName;
        try
        {
            // Reset drops the registered scenes, so Register must run again before LoadFirstScene.
            // The platform and save path are set before that call because the startup gate reads
            // them when the first scene starts.
            Engine.Reset();
            Engine.Echo = false;
            Application.platform = RuntimePlatform.Android;
            Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
            GooglePlayDownloader.ExpansionFilePath = obb;
            Register();
            Engine.LoadFirstScene(First);
            Play.Wait(1f);
            // With the main expansion file absent from the folder, the gate is expected to request
            // a fetch and keep the First scene loaded.
            Assert.True(Play.Logged("[obb] FetchOBB requested for " + obb));
            Assert.Equal(First, Application.loadedLevelName);

            // Only the file's presence matters here: an empty main file is enough for the test to
            // expect the move to Startup within the next second.
            File.WriteAllText(Path.Combine(obb, GooglePlayDownloader.MainOBBFileName), "");
            Play.Wait(1f);
            Assert.Equal(Startup, Application.loadedLevelName);
            Assert.True(SceneManager.Inst);
        }
        finally
        {
            // Platform and expansion path are static, so they are restored in finally; otherwise
            // every later test in the same process would start as Android.
            Application.platform = RuntimePlatform.LinuxPlayer;
            GooglePlayDownloader.ExpansionFilePath = null;
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ControllerStaysSingleAndSetsTheDetailLevel()
    {
        try
        {
            // Model and resolution must be set before Boot, because the detail level and screen
            // size are chosen during startup. For the Nexus 7 entry the test expects MEDIUM and a
            // screen of 1920×0.75 = 1440 by 1080×0.75 = 810.
            SystemInfo.deviceModel = "asus Nexus 7";
            Screen.currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
            // Boot returns the save folder; it is kept so the second boot below reads the same
            // save data.
            string folder = Play.Boot();
            SceneManager manager = SceneManager.Inst;
            Assert.True(Play.Logged("[analytics] started"));
            Assert.Equal(Detail.MEDIUM, manager.DetailMode);
            Assert.Equal(new[] { 1440, 810 }, new[] { Screen.width, Screen.height });
            Assert.Same(GameObject.FindGameObjectWithTag("AudioController"), manager.audioController);

            // a level scene that also holds a GameController, and objects kept for higher details
            LevelWith(0, root =>
            {
                // A second GameController arrives with the level. The asserts after loading expect
                // one GameController, one AudioController, and the first manager still in Inst, so
                // the newcomer must be the one dropped.
                Add<SceneManager>(Obj("GameController", null, Vector3.zero, "GameController"));
                // HighOnly keeps the default threshold and is expected gone at MEDIUM. MediumUp,
                // whose threshold equals the current detail, is expected to stay, so only a detail
                // strictly below the threshold deletes.
                Add<DetailComponent>(Obj("HighOnly", root));
                Add<DetailComponent>(Obj("MediumUp", root)).DeleteIfDetailIsLessThan = Detail.MEDIUM;
            });
            Play.EnterLevel(0);
            Assert.Same(manager, SceneManager.Inst);
            Assert.Single(GameObject.FindGameObjectsWithTag("GameController"));
            Assert.Single(GameObject.FindGameObjectsWithTag("AudioController"));
            Assert.Null(GameObject.Find("HighOnly"));
            Assert.NotNull(GameObject.Find("MediumUp"));

            // the detail chosen in the menu is saved and wins over the device on the next run
            manager.DetailMenuItemSelected(2);
            // Menu item 2 is expected to select and save LOW. The reboot on the same folder must
            // prefer that saved choice over the device table, halving the screen to 960 by 540.
            Play.Boot(folder);
            Assert.Equal(Detail.LOW, SceneManager.Inst.DetailMode);
            Assert.Equal(new[] { 960, 540 }, new[] { Screen.width, Screen.height });
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            // Device model and screen values are shared statics, so they are reset even when an
            // assertion fails.
            SystemInfo.deviceModel = "Desktop PC";
            Screen.currentResolution = new Resolution { width = 1280, height = 720, refreshRate = 60 };
            Screen.width = 1280;
            Screen.height = 720;
        }
    }

    [Theory]
    [InlineData("asus Nexus 7", Detail.MEDIUM)]
    [InlineData("Nexus 7", Detail.LOW)]
    [InlineData("Desktop PC", Detail.HIGH)]
    public void DetailTableTakesTheFirstModelFoundInTheDeviceName(string model, Detail expected)
    {
        try
        {
            // "asus Nexus 7" and "Nexus 7" give different levels, so the result depends on which
            // table entry matches the longer name first rather than on the shared part alone.
            SystemInfo.deviceModel = model;
            Assert.Equal(expected, AndroidDetailManager.GetAndroidDetailMode());
        }
        finally { SystemInfo.deviceModel = "Desktop PC"; }
    }

    [Fact]
    public void SaveDataIsReadBackByTheNextRun()
    {
        string folder = Play.Boot();
        // FirstBoot is logged once when no save exists, and the save file must already be on disk
        // after that boot.
        Assert.Equal(1, Count("[analytics] FirstBoot"));
        Assert.True(File.Exists(Path.Combine(folder, "BELMETOSaveData.nsd")));
        // Out-of-range volumes are expected clamped to 0..1 and sent as percentages. For example,
        // 1.5 becomes 1 and is sent as 100, and -1 becomes 0 and is sent as 0; the reboot must
        // restore both values.
        DataManager.Inst.UpdateMusic(1.5f);
        DataManager.Inst.UpdateSFX(-1f);
        Assert.Equal(100f, AkSoundEngine.GetRTPC("Player_MUS_Adjust"));
        Assert.Equal(0f, AkSoundEngine.GetRTPC("Player_SFX_Adjust"));
        DataManager.Inst.AddCompletedLevelAndSave(Levels[0]);

        // A reboot on the same folder must skip FirstBoot, keep the completed first level, and
        // point progression at the second level.
        Play.Boot(folder);
        Assert.False(Play.Logged("FirstBoot"));
        Assert.Equal(100f, AkSoundEngine.GetRTPC("Player_MUS_Adjust"));
        Assert.Equal(0f, AkSoundEngine.GetRTPC("Player_SFX_Adjust"));
        Assert.True(DataManager.Inst.HasCompletedLevel(Levels[0]));
        Assert.Equal(Levels[1], DataManager.Inst.GetProgressionNextLevelName());
        // Clearing is expected to wipe progress and restore the 0.8 music default, but to count
        // the reset, so the next boot reads one reset.
        DataManager.Inst.ClearSaveData();

        Play.Boot(folder);
        Assert.Equal(1, DataManager.Inst.GetNumDataResets());
        Assert.False(DataManager.Inst.HasCompletedLevel(Levels[0]));
        Assert.Equal(0.8f, DataManager.Inst.GetMusicVolume());
        Assert.Equal(Levels[0], DataManager.Inst.GetProgressionNextLevelName());

        // A file that cannot be read as a save must fall back to defaults, with a reset count of
        // 0, without throwing.
        File.WriteAllText(Path.Combine(folder, "BELMETOSaveData.nsd"), "not a save");   // corrupt: the defaults
        Play.Boot(folder);
        Assert.Equal(0, DataManager.Inst.GetNumDataResets());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelOrderFollowsTheLevelList()
    {
        Play.Boot();
        DataManager data = DataManager.Inst;
        // A movie file set on the second level's entry is returned as the name after level one, so
        // the movie plays before the level it belongs to. Names after the last level, or unknown
        // names, lead to MainMenu.
        data.LevelStates[1].MovieLevelFileName = "BELMETO_Movie2";
        Assert.Equal("BELMETO_Movie2", data.GetNextLevelName(Levels[0]));
        Assert.Equal("MainMenu", data.GetNextLevelName(Levels[1]));
        Assert.Equal("MainMenu", data.GetNextLevelName("Unknown"));
        Assert.Equal(1, data.FindLevelIndexByName(Levels[1]));
        Assert.Equal(-1, data.FindLevelIndexByName("Unknown"));
        Assert.Equal(LevelNames[1], data.FindLevelDataByName(Levels[1]).LevelDisplayName);
        Assert.Null(data.FindLevelDataByName("Unknown"));
        data.AddCompletedLevelAndSave(Levels[0]);
        data.AddCompletedLevelAndSave(Levels[1]);
        // With both levels complete, progression stays on the last level instead of running past
        // the list.
        Assert.Equal(Levels[1], data.GetProgressionNextLevelName());
    }

    [Fact]
    public void SceneChangeUnloadsTheOldLevelBeforeActivatingTheNewOne()
    {
        Play.Boot();
        SceneManager manager = SceneManager.Inst;
        List<string> steps = new List<string>();
        string old = "MainMenuRoot";
        // The loaded handler records whether the old root still exists at that moment. The
        // transition handler records where the new level root ended up.
        manager.onSceneUnLoadStarted += () => steps.Add("unload");
        manager.onSceneLoaded += () => steps.Add("loaded " + (GameObject.Find(old) ? "with old" : "alone"));
        manager.onSceneLoadedTransitionComplete += () => steps.Add("in at " + LevelManager.Inst.levelRoot.transform.position);

        // The second LoadScene comes while the first change is running. The asserts expect it to
        // be ignored: no "Loading Scene" for level two and only one set of steps.
        manager.LoadScene(Levels[0]);
        manager.LoadScene(Levels[1]);
        Play.Wait(5f);
        Assert.Equal(new[] { "unload", "loaded alone", "in at " + Vector3.zero }, steps);
        Assert.False(Play.Logged("Loading Scene: " + Levels[1]));
        Assert.Null(GameObject.Find("MainMenuRoot"));

        steps.Clear();
        old = "LevelRoot1";
        // From a level, the old root slides left first. After 2 s only the unload step has fired
        // and x is below -1. The new level loads alone after further waiting, with one pan-out
        // sound.
        manager.NextScene();
        Play.Wait(2f);
        Assert.Equal(new[] { "unload" }, steps);
        Assert.True(GameObject.Find("LevelRoot1").transform.position.x < -1f);
        Play.Wait(4f);
        Assert.Equal("loaded alone", steps[1]);
        Assert.NotNull(GameObject.Find("LevelRoot2"));
        Assert.Equal(1, Count("PostEvent Play_PanOut"));

        // Leaving the last level goes to the menu within a second. The test expects no further
        // pan-out, and "Play_Music" is counted once over the whole run.
        manager.NextScene();
        Play.Wait(1f);
        Assert.Equal(MainMenuScene, SceneManager.CurrentSceneLevelFileName);
        Assert.NotNull(GameObject.Find("MainMenuRoot"));
        Assert.Null(GameObject.Find("LevelRoot2"));
        Assert.Equal(1, Count("PostEvent Play_PanOut"));
        Assert.Equal(1, Count("PostEvent Play_Music"));
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(ItemToCarry.ItemType.MAX, 1)]
    [InlineData(ItemToCarry.ItemType.Battery, 0)]
    public void LevelStartsThePlayerOnTheStartNodeWithItsItems(ItemToCarry.ItemType startItem, int charges)
    {
        Play.Boot();
        LevelWith(0, root =>
        {
            LevelManager level = root.GetComponentInChildren<LevelManager>();
            level.startItem = startItem;
            level.StartWithBattery = level.StartBatteryCharged = true;
        });
        Play.EnterLevel(0);
        LevelManager manager = LevelManager.Inst;
        Assert.Equal("StartNode", manager.PlayerInst.CurrentNodeStoppedAt().name);
        // The next-level button must be a child of the level root, so it moves and is removed
        // together with the level.
        Assert.Same(manager.levelRoot.transform, manager.NextLevelButtonInstance.transform.parent);
        ItemToCarry battery = manager.PlayerInst.GetItemOfType(ItemToCarry.ItemType.Battery);
        Assert.Equal(charges, battery.GetComponent<BatteryPowerSource>().numCharges);
        Assert.Equal(1, Count("PostEvent Play_LevelStart"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WinningRunsTheWinListenersOnceAndSavesTheLevel()
    {
        Play.Boot();
        GameObject town = null;
        LevelWith(0, root =>
        {
            // The town starts inactive. The trigger is pointed at it, and the win is expected to
            // switch it on.
            town = Obj("CleanTown", root);
            town.SetActive(false);
            Add<SetActiveGameObjectOnTrigger>(Obj("CleanUp", root)).target = town;
        });
        Play.EnterLevel(0);
        // The waits give the player time to reach each node. The 12 seconds after the plug also
        // cover the whole win sequence before the checks.
        Play.Do("tap BatteryNode");
        Play.Wait(4f);
        Play.Do("tap PlugNode");
        Play.Wait(12f);

        Assert.True(LevelManager.Inst.isWon);
        Assert.Equal(1, Count("PostEvent Play_LevelWin"));
        Assert.True(town.activeSelf);
        Assert.Equal(1, Count("[analytics] LevelComplete SceneName=BELMETO_Level1, FirstTime=True, PlayThrough=0"));
        Assert.True(DataManager.Inst.HasCompletedLevel(Levels[0]));
        BackgroundPlanes planes = GameObject.FindObjectOfType<BackgroundPlanes>();
        Assert.Equal(new[] { 1f, 1f }, new[] { planes.backgroundClean.color.a, planes.foregroundClean.color.a });
        // After the win, the clean planes are fully opaque and the level root has moved to (0, -1,
        // -0.55).
        Assert.Equal(new Vector3(0f, -1f, -0.55f), LevelManager.Inst.levelRoot.transform.position);

        // a second win of the same level is sent as a repeat
        LevelManager.Inst.Restart();
        Play.Wait(6f);
        LevelManager.Inst.Win();
        Assert.True(Play.Logged("LevelComplete SceneName=BELMETO_Level1, FirstTime=False"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelExitsGoToTheNextLevelTheSameLevelOrTheMenu()
    {
        Play.Boot();
        LevelWith(0, root =>
        {
            // Two further routes to the menu: the GotoMainMenu component answers the
            // "TriggerGotoMainMenu" message, and HomeButton calls GoToMainMenu on MainMenuButton.
            Add<GotoMainMenu>(root);
            Button(root, "HomeButton", Add<MainMenuButton>(root), "GoToMainMenu");
        });
        Play.EnterLevel(0);
        GameObject first = GameObject.Find("LevelRoot1");
        LevelManager.Inst.Restart();
        Play.Wait(6f);
        // Restart destroys the old root and builds a new one with the same name. A destroyed
        // object compares as false, which tells the two roots apart.
        Assert.False(first);
        Assert.NotNull(GameObject.Find("LevelRoot1"));

        LevelManager.Inst.NextScene();
        Play.Wait(6f);
        Assert.True(Play.Logged("PostEvent Play_LevelComplete"));
        Assert.NotNull(GameObject.Find("LevelRoot2"));

        LevelManager.Inst.GotoMainMenu();
        Play.Wait(1f);
        Assert.True(Play.Logged("PostEvent Play_ExitToMenu"));
        Assert.Equal(MainMenuScene, SceneManager.CurrentSceneLevelFileName);

        Play.EnterLevel(0);
        GameObject.Find("LevelRoot1").SendMessage("TriggerGotoMainMenu");
        Play.Wait(1f);
        Assert.NotNull(GameObject.Find("MainMenuRoot"));

        Play.EnterLevel(0);
        Play.Do("click HomeButton");
        Play.Wait(1f);
        Assert.NotNull(GameObject.Find("MainMenuRoot"));
        // Three menu loads are expected in total: LevelManager.GotoMainMenu, the message, and the
        // button.
        Assert.Equal(3, Count("Loading Scene: " + MainMenuScene));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A movie scene: its root (tagged as levels are) plays the movie and loads the level.</summary>
    static GameObject MovieScene(string name)
    {
        GameObject root = Obj(name, null, Vector3.zero, "LevelManager");
        Add<CoreLoad>(root);
        PlayMovie movie = Add<PlayMovie>(root);
        // The played log shows ".mkv" appended to this path.
        movie.MovieName = "Movies/" + name;
        movie.bAutoPlay = true;
        return root;
    }

    [Fact]
    public void MovieBetweenLevelsPlaysThenLoadsTheNextLevel()
    {
        Play.Boot();
        Engine.RegisterScene("BELMETO_Movie2", () =>
        {
            GameObject root = MovieScene("Movie2");
            PlayMovie movie = root.GetComponent<PlayMovie>();
            // The movie scene waits 0.5 s, posts its on-sound, plays, posts its off-sound, then
            // hands over to GotoLevel for the second level.
            movie.DelayTime = 0.5f;
            movie.MovieOnEvent = Sound(root, "Play_MovieOn");
            movie.MovieOffEvent = Sound(root, "Play_MovieOff");
            GotoLevel next = Add<GotoLevel>(root);
            next.LevelFileName = Levels[1];
            movie.MovieFinishedScript = next;
        });
        DataManager.Inst.LevelStates[1].MovieLevelFileName = "BELMETO_Movie2";
        Play.EnterLevel(0);
        SceneManager.Inst.NextScene();
        Play.Wait(10f);

        int[] order = { Index("Loading Scene: BELMETO_Movie2"), Index("PostEvent Play_MovieOn"), Index("movie played: Movies/Movie2.mkv"),
            Index("PostEvent Play_MovieOff"), Index("Loading Scene: " + Levels[1]) };
        // order[0] must be found, and each later index must exceed the one before. A missing line,
        // at -1, would therefore break the chain, so all five lines must exist in that order. The
        // message shows the indices.
        Assert.True(order[0] >= 0 && order.Zip(order.Skip(1), (a, b) => a < b).All(x => x), string.Join(",", order));
        Assert.NotNull(GameObject.Find("LevelRoot2"));
        Assert.Null(GameObject.Find("Movie2"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MovieWithFadeCoversTheLoadAndRemovesItself()
    {
        Play.Boot();
        Engine.RegisterScene("BELMETO_Movie1", () =>
        {
            PlayMovie movie = MovieScene("Movie1").GetComponent<PlayMovie>();
            GameObject ui = Obj("MovieUI");
            FadeInAndGoToLevel fade = Add<FadeInAndGoToLevel>(ui);
            fade.UIRoot = ui;
            fade.FadeInObject = Widget<UISprite>(ui, "Cover").gameObject;
            fade.FadeInObject.GetComponent<UISprite>().alpha = 0f;
            fade.LoadingText = Widget<UILabel>(ui, "LoadingText").gameObject;
            fade.LoadingSprite = Widget<UISprite>(ui, "LoadingSprite").gameObject;
            fade.LevelFileName = Levels[0];
            movie.MovieFinishedScript = fade;
        });
        string seen = null;
        // Captured at the moment the next scene loads. The expected "1 True" means the cover has
        // fully faded in and the loading sprite is turning while the level loads.
        SceneManager.Inst.onSceneLoaded += () => seen = GameObject.Find("Cover").GetComponent<UISprite>().alpha + " "
            + (GameObject.Find("LoadingSprite").transform.rotation != Quaternion.identity);
        SceneManager.Inst.LoadScene("BELMETO_Movie1");
        Play.Wait(1f);
        Assert.True(Play.Logged("movie played: Movies/Movie1.mkv"));
        Play.Wait(3f);
        Assert.Equal("1 True", seen);
        // Once the level is in, the fade removes its own UI root.
        Assert.Null(GameObject.Find("MovieUI"));
        Assert.NotNull(GameObject.Find("LevelRoot1"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DebugKeysWinRestartSkipAndSlowTheGame()
    {
        Play.Boot();
        CleanUpRegion region = null;
        LevelWith(0, root =>
        {
            region = Add<CleanUpRegion>(Obj("Region", root));
            // Empty lists let the region be powered with nothing to transition.
            region.regionMaterials = new List<MaterialTransition>();
            region.cleanUpObjects = new List<GameObject>();
        });
        Play.EnterLevel(0);
        // W forces a win, which also powers the region. R restarts, N goes to the next level, and
        // M goes to the menu; each gets time to finish its scene change.
        Play.Do("key W");
        Play.Wait(1f);
        Assert.True(region.IsPowered);
        Assert.True(LevelManager.Inst.isWon);

        Play.Do("key R");
        Play.Wait(6f);
        Assert.False(LevelManager.Inst.isWon);
        Play.Do("key N");
        Play.Wait(6f);
        Assert.NotNull(GameObject.Find("LevelRoot2"));
        Play.Do("key M");
        Play.Wait(1f);
        Assert.NotNull(GameObject.Find("MainMenuRoot"));

        Play.Do("key S");
        Assert.Equal(0.5f, Time.timeScale);
        // Slow motion halves timeScale and scales fixedDeltaTime with it, so their ratio stays
        // 0.02. For example, 0.01 / 0.5 = 0.02.
        Assert.Equal(0.02f, Time.fixedDeltaTime / Time.timeScale, 4);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SoundGluePostsWhatItNames()
    {
        Play.Boot();
        // Boot must load the Init bank through the memory bank loader.
        Assert.True(Play.Logged("[wwise] LoadBank Init (AkMemBankLoader)"));

        GameObject speaker = Obj("Speaker");
        Add<BELMETOAnimAudioEventHandler>(speaker);
        speaker.SendMessage("TriggerAudioEvent", "Play_Step");
        Add<WwiseSoundPreviewer>(speaker).EventToPreview = Sound(speaker, "Play_Preview");
        speaker.GetComponent<WwiseSoundPreviewer>().PreviewEvent();
        Animator animator = Add<Animator>(speaker);
        GameObject sparks = Obj("Sparks", speaker);
        ParticleSystem particles = Add<ParticleSystem>(sparks);
        sparks.SetActive(false);
        // Triggering the effects is expected to set the animator bool, switch the particle object
        // on, and post the sound on the speaker. The later calls undo each part.
        EventEffects effects = new EventEffects { EventSound = Sound(speaker, "Play_Effect"), AnimationTrigger = "Clean" };
        effects.EventParticles.Add(sparks);
        effects.TriggerEventEffects(speaker, animator);
        Assert.True(animator.GetBool("Clean"));
        Assert.True(sparks.activeSelf);
        effects.SetParticleSystemEmitter(false);
        Assert.False(particles.enableEmission);
        effects.StopSound();
        effects.DisableEventParticles();
        Assert.False(sparks.activeSelf);

        // Only events posted on the speaker are compared, in posting order, so events from the
        // boot do not count.
        Assert.Equal(new[] { "Play_Step", "Play_Preview", "Play_Effect" },
            AkSoundEngine.Posted.Where(p => p.gameObject == speaker).Select(p => p.eventName));
        // StopSound fades the effect out over 100 ms.
        Assert.Equal(100, AkSoundEngine.Stopped.Single(s => s.eventName == "Play_Effect").fadeMs);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BackgroundsGiveWayToTheNextSceneAndStarsFadeIn()
    {
        Play.Boot();
        for (int i = 0; i < 2; i++)
            LevelWith(i, root => root.transform.Find("BackgroundPlanes").parent = null);
        Play.EnterLevel(0);
        Assert.Equal(new Vector3(0f, 0f, -2.11f), GameObject.Find("Foreground").transform.localPosition);
        BackgroundPlanes first = GameObject.FindObjectOfType<BackgroundPlanes>();
        SceneManager.Inst.NextScene();
        Play.Wait(4.5f);
        Assert.True(first.backgroundDirty.color.a < 1f);
        Play.Wait(1.5f);
        Assert.False(first);
        Assert.Single(GameObject.FindObjectsOfType<BackgroundPlanes>());

        // Every layer starts transparent and fades to the alpha it was built with. Far reaches 1
        // and Close returns to 0.6 after 2.5 s.
        GameObject stars = (GameObject)UnityEngine.Object.Instantiate(Engine.Prefab(() =>
        {
            GameObject g = Obj("Stars");
            Stars s = Add<Stars>(g);
            Func<string, GameObject> layer = n => Add<MeshRenderer>(Obj(n, g)).gameObject;
            s.bgFar = layer("Far"); s.bgMed = layer("Med"); s.bgClose = layer("Close"); s.bgGradient = layer("Gradient"); s.bgNew = layer("New");
            s.bgClose.renderer.material.color = new Color(1f, 1f, 1f, 0.6f);
            return g;
        }));
        Stars starsInst = stars.GetComponent<Stars>();
        Assert.Equal(0f, starsInst.bgFar.renderer.material.color.a);
        Play.Wait(2.5f);
        Assert.Equal(1f, starsInst.bgFar.renderer.material.color.a, 3);
        Assert.Equal(0.6f, starsInst.bgClose.renderer.material.color.a, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnAWinTheCleanBackgroundsAreOrderedOverTheDirtyOnes()
    {
        Play.Boot();
        Play.EnterLevel(0);
        LevelManager.Inst.Win();
        BackgroundPlanes p = GameObject.FindObjectOfType<BackgroundPlanes>();
        // After a win, the clean planes sort at 1 above the dirty ones at 0, both for background
        // and foreground.
        Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { p.backgroundClean, p.backgroundDirty, p.foregroundClean, p.foregroundDirty }.Select(s => s.sortingOrder));
        Assert.Empty(Engine.Exceptions);
    }
}
