// The start: plays the engine's part. It registers the scene builders, loads the first scene, runs
// frames, and reads the player's touches and keys as typed lines on standard input:
//   tap NAME | drag NAME DX DY | click NAME | key KEYCODE | wait SECONDS | quit
// Everything the game logs, and every sound event it posts, is printed as it happens.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
            ?? Path.Combine(Environment.CurrentDirectory, "save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Boot();
        Console.WriteLine("> ready: tap NAME | drag NAME DX DY | click NAME | key KEYCODE | wait SECONDS | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            if (!Run(line)) Console.WriteLine("> ?: " + line);
        }
        return 0;
    }

    /// <summary>Registers the scenes, loads the first one and runs until the main menu is up.</summary>
    public static void Boot()
    {
        Scenes.Register();
        Engine.LoadFirstScene(Scenes.First);
        Engine.Run(1f, FrameTime);
    }

    /// <summary>Runs one typed line of input; false when it is not understood.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words[0])
        {
            case "wait":
                float seconds;
                if (words.Length < 2 || !float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return false;
                Engine.Run(seconds, FrameTime);
                return true;
            case "key":
                KeyCode key;
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out key)) return false;
                Input.SetKey(key, true);
                Engine.Frame(FrameTime);
                Input.SetKey(key, false);
                Engine.Frame(FrameTime);
                return true;
            case "click":
                if (target == null) return NotFound(words);
                UICamera.Click(target);
                Engine.Frame(FrameTime);
                return true;
            case "tap":
                if (target == null) return NotFound(words);
                Tap(Camera.main.WorldToScreenPoint(target.transform.position));
                return true;
            case "drag":
                float dx, dy;
                if (target == null) return NotFound(words);
                if (words.Length < 4 || !float.TryParse(words[2], out dx) || !float.TryParse(words[3], out dy)) return false;
                Drag(Camera.main.WorldToScreenPoint(target.transform.position), new Vector2(dx, dy));
                return true;
        }
        return false;
    }

    static bool NotFound(string[] words)
    {
        Console.WriteLine("> no object named " + words[1]);
        return true;
    }

    /// <summary>A press and release of the mouse at a screen point, a frame each.</summary>
    public static void Tap(Vector2 screenPoint)
    {
        Input.SetMousePosition(screenPoint);
        Input.SetMouseButton(0, true);
        Engine.Frame(FrameTime);
        Input.SetMouseButton(0, false);
        Engine.Frame(FrameTime);
    }

    /// <summary>A press at a screen point, a move by the given pixels over ten frames, a release.</summary>
    public static void Drag(Vector2 from, Vector2 by)
    {
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Engine.Frame(FrameTime);
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMousePosition(from + by * (i / 10f));
            Engine.Frame(FrameTime);
        }
        Input.SetMouseButton(0, false);
        Engine.Frame(FrameTime);
    }
}
