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
