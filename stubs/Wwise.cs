// Plain stand-in of the Wwise sound engine and its Unity integration (AkSoundEngine, AkEvent,
// AkBank, AkMemBankLoader), written for this project's scripts; not Wwise's code. It is a device
// with no sound: what the game posts, stops, sets and loads is logged ("[wwise] ...") and kept in
// the stand-in-only records of AkSoundEngine, where the host and the tests read it.
using System.Collections.Generic;
using UnityEngine;

public enum AkCurveInterpolation { AkCurveInterpolation_Linear }

/// <summary>Stand-in-only: one event posted or stopped on a game object.</summary>
public class AkEventRecord
{
    public string eventName;
    public GameObject gameObject;
    public string gameObjectName;
    public float time;
    /// <summary>The fade of a stop, in milliseconds (0 for a post).</summary>
    public int fadeMs;

    public override string ToString() { return eventName + " on " + gameObjectName + " at " + time; }
}

public static class AkSoundEngine
{
    /// <summary>Stand-in-only: the events posted, in order.</summary>
    public static readonly List<AkEventRecord> Posted = new List<AkEventRecord>();
    /// <summary>Stand-in-only: the events stopped, in order.</summary>
    public static readonly List<AkEventRecord> Stopped = new List<AkEventRecord>();
    /// <summary>Stand-in-only: RTPC values set without a game object.</summary>
    public static readonly Dictionary<string, float> GlobalRTPC = new Dictionary<string, float>();
    /// <summary>Stand-in-only: RTPC values set on a game object.</summary>
    public static readonly Dictionary<(GameObject gameObject, string name), float> ObjectRTPC = new Dictionary<(GameObject, string), float>();
    /// <summary>Stand-in-only: the banks loaded, once per load still in force.</summary>
    public static readonly List<string> LoadedBanks = new List<string>();

    /// <summary>Stand-in-only: forgets every record.</summary>
    public static void Clear()
    {
        Posted.Clear(); Stopped.Clear(); GlobalRTPC.Clear(); ObjectRTPC.Clear(); LoadedBanks.Clear();
    }

    /// <summary>Stand-in-only: the value of an RTPC as the object hears it (its own value, else
    /// the global one), or null when never set.</summary>
    public static float? GetRTPC(string name, GameObject gameObject = null)
    {
        float v;
        if (gameObject != null && ObjectRTPC.TryGetValue((gameObject, name), out v)) return v;
        if (GlobalRTPC.TryGetValue(name, out v)) return v;
        return null;
    }

    public static void PostEvent(string eventName, GameObject gameObject)
    {
        Posted.Add(Record(eventName, gameObject, 0));
        Debug.Log("[wwise] PostEvent " + eventName + " on " + NameOf(gameObject));
    }

    public static void SetRTPCValue(string name, float value, GameObject gameObject = null)
    {
        if (gameObject == null) GlobalRTPC[name] = value;
        else ObjectRTPC[(gameObject, name)] = value;
        Debug.Log("[wwise] SetRTPCValue " + name + " = " + value + (gameObject == null ? "" : " on " + gameObject.name));
    }

    internal static void StopEvent(string eventName, GameObject gameObject, int fadeMs)
    {
        Stopped.Add(Record(eventName, gameObject, fadeMs));
        Debug.Log("[wwise] Stop " + eventName + " on " + NameOf(gameObject) + " (fade " + fadeMs + " ms)");
    }

    internal static void LoadBank(string bankName, string how)
    {
        LoadedBanks.Add(bankName);
        Debug.Log("[wwise] LoadBank " + bankName + " (" + how + ")");
    }

    internal static void UnloadBank(string bankName)
    {
        LoadedBanks.Remove(bankName);
        Debug.Log("[wwise] UnloadBank " + bankName);
    }

    static AkEventRecord Record(string eventName, GameObject gameObject, int fadeMs)
    {
        return new AkEventRecord { eventName = eventName, gameObject = gameObject, gameObjectName = NameOf(gameObject), time = Time.time, fadeMs = fadeMs };
    }

    static string NameOf(GameObject gameObject) { return gameObject == null ? "(global)" : gameObject.name; }
}

/// <summary>An event placed on a game object; the scene (the host) sets its name.</summary>
public class AkEvent : MonoBehaviour
{
    public string eventName = "";
    GameObject lastTarget;

    /// <summary>Posts the event on the given object, or on its own object when none is given.</summary>
    public void HandleEvent(GameObject in_gameObject)
    {
        lastTarget = in_gameObject != null ? in_gameObject : gameObject;
        AkSoundEngine.PostEvent(eventName, lastTarget);
    }

    /// <summary>Stops the event where it was last posted (its own object if never posted).</summary>
    public void Stop(int in_transitionDuration, AkCurveInterpolation in_curveInterpolation)
    {
        AkSoundEngine.StopEvent(eventName, lastTarget != null ? lastTarget : gameObject, in_transitionDuration);
    }
}

/// <summary>A sound bank loaded when the scene starts and unloaded when the component goes.</summary>
public class AkBank : MonoBehaviour
{
    public string bankName = "";
    bool loaded;

    void Start()
    {
        if (string.IsNullOrEmpty(bankName)) return;
        AkSoundEngine.LoadBank(bankName, "AkBank");
        loaded = true;
    }

    void OnDestroy() { if (loaded) AkSoundEngine.UnloadBank(bankName); loaded = false; }
}

/// <summary>Loads a bank from memory (read out of the expansion file on the device) once it is
/// enabled with a bank name; unloads it when the component goes.</summary>
public class AkMemBankLoader : MonoBehaviour
{
    public string bankName = "";
    string loadedBank;

    void OnEnable() { TryLoad(); }
    void Update() { TryLoad(); }

    void TryLoad()
    {
        if (loadedBank != null || string.IsNullOrEmpty(bankName)) return;
        loadedBank = bankName;
        AkSoundEngine.LoadBank(bankName, "AkMemBankLoader");
    }

    void OnDestroy() { if (loadedBank != null) AkSoundEngine.UnloadBank(loadedBank); loadedBank = null; }
}
