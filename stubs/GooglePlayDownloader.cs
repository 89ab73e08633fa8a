// Plain stand-in of the Google Play OBB downloader plugin (GooglePlayDownloader), written for this
// project's scripts; not the plugin's code. The expansion folder is a stand-in-only setting, and the
// main expansion file is there when the host (or a test) puts a file of that name in it.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
    /// <summary>Stand-in-only: the name of the main expansion file looked for in the folder.</summary>
    public const string MainOBBFileName = "main.obb";

    static string expansionFilePath;

    /// <summary>Stand-in-only: the expansion folder; by default "obb" under the persistent data path.</summary>
    public static string ExpansionFilePath
    {
        get { return expansionFilePath ?? Path.Combine(Application.persistentDataPath, "obb"); }
        set { expansionFilePath = value; }
    }

    public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }

    public static string GetExpansionFilePath() { return ExpansionFilePath; }

    /// <summary>The main expansion file in that folder if it exists, else null.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (string.IsNullOrEmpty(expansionFilePath)) return null;
        string path = Path.Combine(expansionFilePath, MainOBBFileName);
        return File.Exists(path) ? path : null;
    }

    /// <summary>Asks for the download. No download service can be had here, so the request is only
    /// logged; the file appears when the host puts it in the folder.</summary>
    public static void FetchOBB() { Debug.Log("[obb] FetchOBB requested for " + ExpansionFilePath); }
}
