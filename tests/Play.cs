// Test helpers: a fresh run of the start in its own save folder, and the host's input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>Starts the game as the start does, from nothing, saving into a new folder.</summary>
    public static string Boot(string saveFolder = null)
    {
        Engine.Reset();
        Engine.Echo = false;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.persistentDataPath = saveFolder ?? Directory.CreateTempSubdirectory("game-test").FullName;
        Program.Boot();
        return Application.persistentDataPath;
    }

    /// <summary>A fresh run that opens the start's level directly, as the editor does, with the
    /// persistent controller built into it and `extra` added after it.</summary>
    public static void OpenLevel(int index, Action extra = null)
    {
        Boot();
        Engine.Reset();
        Engine.Echo = false;
        Scenes.Register();
        Engine.RegisterScene(Scenes.Levels[index], () =>
        {
            GameObject controller = Scenes.Obj("GameController", null, Vector3.zero, "GameController");
            Scenes.Add<SceneManager>(controller).audioController = Engine.Prefab(() => Scenes.Obj("Audio", null, Vector3.zero, "AudioController"));
            Scenes.Add<DataManager>(controller);
            Scenes.Add<ImagePlaneTransitionManager>(controller);
            Scenes.Add<TouchEventManager>(Scenes.Obj("TouchEventManager"));
            Scenes.Add<Camera>(Scenes.Obj("Main Camera", null, new Vector3(0f, 0f, -20f), "MainCamera"));
            Scenes.Add<Camera>(Scenes.Obj("UI Camera", null, new Vector3(0f, 0f, -100f)));
            Scenes.BuildLevel(index);
            if (extra != null) extra();
        });
        Engine.LoadFirstScene(Scenes.Levels[index]);
    }

    public static void Wait(float seconds) { Engine.Run(seconds, Program.FrameTime); }

    public static void Do(string line) { Xunit.Assert.True(Program.Run(line), line); }

    /// <summary>Loads a level through the scene manager and waits for its pan-in to finish.</summary>
    public static void EnterLevel(int index)
    {
        SceneManager.Inst.LoadScene(Scenes.Levels[index]);
        Wait(5f);
    }

    public static bool Logged(string text) { return Engine.Log.Any(l => l.Contains(text)); }

    public static int Posted(string eventName) { return AkSoundEngine.Posted.Count(e => e.eventName == eventName); }

    /// <summary>Boots the start and enters its second level, built with extras added to its world.</summary>
    public static GameObject Level(Action<GameObject> extra = null)
    {
        Boot();
        if (extra != null) Engine.RegisterScene(Scenes.Levels[1], () => { Scenes.BuildLevel(1); extra(GameObject.Find("LevelRoot2").transform.Find("World").gameObject); });
        EnterLevel(1);
        return LevelManager.Inst.world;
    }
}
