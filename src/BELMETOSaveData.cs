using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All fields are public and serializable so they are written out with the save.
/// </summary>
[System.Serializable]
public class BELMETOSaveData
{ // save data that is specific to this game
	public List<CompletedLevelData> CompletedLevels = new List<CompletedLevelData>();
	
	public bool DisabledMusic = false;
	public bool DisabledSFX = false;

	public float MusicVolume = 0.8f;
	public float SFXVolume = 0.8f;	
	
	// graphics
	public SceneManager.GameDetailMode DetailMode = SceneManager.GameDetailMode.HIGH;
	
	// Debug
	public int NumDataResets = 0;
	
	public bool bSavedDetail = false;
	
	/// <summary>
	/// Names are matched exactly, case included; duplicates are ignored so the list keeps one entry
	/// per level.
	/// </summary>
	public void AddCompletedLevel(string InCompletedLevelName)
	{
		foreach(CompletedLevelData CurCompletedLevel in CompletedLevels)
		{
			if (CurCompletedLevel.CompletedLevelName == InCompletedLevelName)
				return; // we've got this as a completed level, move on
		}
		
		// if we got here, then there's no match for this, add one
		CompletedLevelData NewLevelData = new CompletedLevelData();
		NewLevelData.CompletedLevelName = InCompletedLevelName;
		CompletedLevels.Add(NewLevelData);
	}
	
	public bool HasCompletedLevel(string InCompletedLevelName)
	{
		foreach(CompletedLevelData CurCompletedLevel in CompletedLevels)
		{
			if (CurCompletedLevel.CompletedLevelName == InCompletedLevelName)
				return true; // we've got this as a completed level
		}
		
		return false;
	}

    public void PrintSaveData()
    {
        string Comp = string.Empty;
        // The string is rebuilt on each pass, so cost grows with the square of the level count; it
        // is only for debug logs.
        foreach(var level in CompletedLevels)
            Comp += level.CompletedLevelName + " ";
        Debug.Log("Completed Levels:" + CompletedLevels.Count + " Names: " + Comp);
        Debug.Log("Sound Settings: Music - " + (DisabledMusic == false ? "On" : "Off") + 
        " / SFX - " + (DisabledSFX == false ? "On" : "Off"));
    }
}
