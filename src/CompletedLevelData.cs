/*
 * Serializable record holding one completed level's name for saving.
 */
using UnityEngine;

[System.Serializable]
public class CompletedLevelData
{
	public string CompletedLevelName;
}
