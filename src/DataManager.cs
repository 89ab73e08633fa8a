/*
 * Keeps the level list, which is set in the scene, and one save-data object stored with
 * BinaryFormatter in a file under the app's persistent data path. Awake makes this the static
 * instance and loads the file right away. Each setter saves at once. Load and both volume setters
 * also push the volume to the sound engine as a 0 to 100 value. The level lookups walk LevelStates
 * in order to find entries, the next level and the first level not yet completed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[System.Serializable]
public class LevelStateData
{
	public string LevelFileName;
	public string LevelDisplayName;
	public string MovieLevelFileName;

	public string GetLevelOrMovieName()
	{
		// Uses the movie scene's name when one is set, otherwise the level's own file name.
		if (MovieLevelFileName != string.Empty)
		{
			return MovieLevelFileName;
		}
		else
		{
			return LevelFileName;
		}
	}
};

public class DataManager : MonoBehaviour
{
	static DataManager _inst;

	public List<LevelStateData> LevelStates = new List<LevelStateData>();
	private BELMETOSaveData SaveData = new BELMETOSaveData();
	private string SaveDataFileName = "BELMETOSaveData.nsd";

	public static DataManager Inst
	{
		get { return _inst; }
	}

	//backdoor
	private void UnlockAllLevels()
	{
		for (int i = 0; i < LevelStates.Count; i++)
		{
			// Each call saves the file, so this writes it once per level.
			AddCompletedLevelAndSave(LevelStates[i].LevelFileName);
		}
	}

	public void AddCompletedLevelAndSave(string InCompletedLevelName)
	{
		SaveData.AddCompletedLevel(InCompletedLevelName);
		Save();
	}

	public bool HasCompletedLevel(string InCompletedLevelName)
	{
		return (SaveData.HasCompletedLevel(InCompletedLevelName));
	}


	public int GetNumDataResets()
	{
		return SaveData.NumDataResets;
	}
	
	public float GetMusicVolume()
	{
		return SaveData.MusicVolume;
	}

	public void UpdateMusic(float volume)
	{
		// Volumes are clamped to 0 to 1 and sent scaled by 100; for example, 0.35 sends 35.
		SaveData.MusicVolume = Mathf.Clamp(volume, 0f, 1f);
		AkSoundEngine.SetRTPCValue("Player_MUS_Adjust", GetMusicVolume() * 100);
		Save();
	}

	public float GetSFXVolume()
	{
		return SaveData.SFXVolume;
	}

	public void UpdateSFX(float volume)
	{
		SaveData.SFXVolume = Mathf.Clamp(volume, 0f, 1f);
		AkSoundEngine.SetRTPCValue("Player_SFX_Adjust", GetSFXVolume()*100);
		Save();
	}

	public bool HasSavedDetail()
	{
		return SaveData.bSavedDetail;
	}

	public SceneManager.GameDetailMode GetSavedDetail()
	{
		return SaveData.DetailMode;
	}

	public void ClearSaveData()
	{
		// Only the reset counter survives a clear; everything else returns to the defaults of a
		// new save object, and the counter goes up by one.
		int NumDataResets = SaveData.NumDataResets;
		SaveData = new BELMETOSaveData();
		SaveData.NumDataResets = NumDataResets + 1;
		Save();
	}

	public void UpdateDetailMode(SceneManager.GameDetailMode InDetailMode)
	{
		SaveData.bSavedDetail = true;
		SaveData.DetailMode = InDetailMode;
		Save();
	}

	void Save()
	{
		BinaryFormatter formatter = new BinaryFormatter();
		string path = Application.persistentDataPath + "/" + SaveDataFileName;
		FileStream file = File.Create(path);
		formatter.Serialize(file, SaveData);
		file.Close();
	}

	public void Load()
	{
		string path = Application.persistentDataPath + "/" + SaveDataFileName;
		if (File.Exists(path))
		{
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream file = File.Open(path, FileMode.Open);
			// A SerializationException keeps whatever SaveData held before, which at startup is
			// the default object made by the field initializer.
			try
			{
				SaveData = (BELMETOSaveData)formatter.Deserialize(file);
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
				// A corrupt or incompatible file leaves the default save data in place.
			}
			finally
			{
				file.Close();
			}
		}
		else
		{
			// With no file yet, this counts as the first boot: the event is sent and a default
			// file is written.
			UnityAnalyticsIntegration.SendFirstBootEvent();
			Save();
		}
		// Runs for both branches, so the sound engine matches the loaded or default volumes.
		AkSoundEngine.SetRTPCValue("Player_MUS_Adjust", GetMusicVolume() * 100);
		AkSoundEngine.SetRTPCValue("Player_SFX_Adjust", GetSFXVolume() * 100);
	}

	/** Helpers **/
	public LevelStateData FindLevelDataByName(string InLevelFileName)
	{
		LevelStateData FoundLevelData = null;
		foreach (LevelStateData LevelStateToSearch in LevelStates)
		{
			if (LevelStateToSearch.LevelFileName == InLevelFileName)
			{
				FoundLevelData = LevelStateToSearch;
				break;
			}
		}
		return FoundLevelData;
	}

	public int FindLevelIndexByName(string InLevelFileName)
	{
		for (int LevelStateIndex = 0; LevelStateIndex < LevelStates.Count; LevelStateIndex++)
		{
			if (LevelStates[LevelStateIndex].LevelFileName == InLevelFileName)
			{
				return LevelStateIndex;
			}
		}
		// Returns -1 when no entry has that file name.
		return -1;
	}

	public string GetNextLevelName(string InCurrentLevelFileName)
	{
		string NextLevelName = "MainMenu";
		// The loop stops before the last entry, so the last level, or a name not in the list,
		// leads to "MainMenu"; with levels A, B, C, A gives B's level or movie name and C gives
		// "MainMenu".
		for (int LevelStateIndex = 0; LevelStateIndex < (LevelStates.Count - 1); LevelStateIndex++)
		{
			if (LevelStates[LevelStateIndex].LevelFileName == InCurrentLevelFileName)
			{
				NextLevelName = LevelStates[LevelStateIndex + 1].GetLevelOrMovieName();
				break;
			}
		}

		return NextLevelName;
	}

	public string GetProgressionNextLevelName()
	{
		string NextLevelName = string.Empty;
		for (int LevelStateIndex = 0; LevelStateIndex < LevelStates.Count; LevelStateIndex++)
		{
			// Picks the first level not yet completed, or the last level once all are done; an
			// empty list returns string.Empty. It gives the level file name, never the movie name.
			if (!SaveData.HasCompletedLevel(LevelStates[LevelStateIndex].LevelFileName) || LevelStateIndex == LevelStates.Count - 1)
			{
				NextLevelName = LevelStates[LevelStateIndex].LevelFileName;
				break;
			}
		}
		
		return NextLevelName;
	}

	void Awake()
	{

		// The instance is set before Load, so code running later in the same frame can use it.
		_inst = this;
		Load();
	}
}
