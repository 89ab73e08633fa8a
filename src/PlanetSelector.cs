/*
 * Keeps a list of the planets whose trigger colliders overlap this object, and each frame, while
 * the helix menu is user-controlled, picks the nearest one. It updates the level name label and
 * shows or hides the play UI depending on how close that planet is. PlanetSelected locks input and
 * passes the nearest level to the main menu; input stays locked until UnlockSelection is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetSelector : MonoBehaviour
{
    public UILabel LevelNameLabel;

    public SelectedPlanetMenu PlanetMenu;

    public MainMenu MainMenuObject;

    public HelixPlanetMenu HelixMenu;

    public float MaxPlanetSelectDistance = 1.0f;

    List<LevelSelectItem> Levels = new List<LevelSelectItem>();

    int LevelIndex = 0;

    string WorldText = "WORLD ";

    /// <summary>
    /// Cleared by LockSelection and set by UnlockSelection; while it is false, Update does nothing.
    /// </summary>
    bool bCheckPlanets = true;

    LevelSelectItem SavedLevel;

    bool bLevelUnlocked;

    LevelStateData StateData;

    /// <summary>
    /// Set when the nearest planet first comes within MaxPlanetSelectDistance, so the select sound
    /// plays once per approach.
    /// </summary>
    bool bPlanetSelected = false;

    public void PlanetSelected()
    {
        LockSelection();
        // Helix input is stopped before the main menu is told which level was chosen.
        MainMenuObject.LevelButtonSelected(GetClosestLevel());
    }

    public void UnlockSelection()
    {
        HelixMenu.ResumeInput();
        bCheckPlanets = true;
    }

    void LockSelection()
    {
        HelixMenu.StopInput();
        bCheckPlanets = false;
    }

    void Update()
    {
        if (bCheckPlanets && HelixMenu.MenuState == HelixPlanetMenu.HelixMenuState.USERCONTROLLED)
        {
            LevelSelectItem level = GetClosestLevel();
            if (level != null)
            {
                // Level data and unlock state are looked up only when the nearest planet changes,
                // not every frame.
                if (level != SavedLevel)
                {
                    SavedLevel = level;
                    StateData = DataManager.Inst.FindLevelDataByName(level.LevelFileName);
                    if (StateData != null)
                    {
                        LevelIndex = DataManager.Inst.FindLevelIndexByName(level.LevelFileName);
                        string Next = DataManager.Inst.GetProgressionNextLevelName();
                        // A level is playable if it was completed, is the next level in the
                        // progression, or is the first level (index 0).
                        bLevelUnlocked = DataManager.Inst.HasCompletedLevel(level.LevelFileName)
                                      || Next == level.LevelFileName || LevelIndex == 0;
                        // World numbers are one-based, so index 2 shows "WORLD 3".
                        PlanetMenu.SetLevelNameLabel(StateData.LevelDisplayName.ToUpper(),
                                                     WorldText + (LevelIndex + 1));
                    }
                }

                if (Vector3.Distance(level.gameObject.transform.position, transform.position)
                    < MaxPlanetSelectDistance)
                {
                    // The UI is activated once on arrival, but the first level reactivates it
                    // every frame while in range; the sound still plays only on arrival.
                    if (!bPlanetSelected || LevelIndex == 0)
                    {
                        PlanetMenu.ActivateUI(bLevelUnlocked);
                        if (!bPlanetSelected)
                        {
                            bPlanetSelected = true;
                            PlaySelectSound();
                        }
                    }
                }
                else
                {
                    // Moving out of range resets the flag, so the next approach reactivates the UI
                    // and replays the sound.
                    PlanetMenu.HidePlayButton();
                    bPlanetSelected = false;
                }
            }
        }
    }

    private void PlaySelectSound()
    {
        if (SelectSound != null)
        {
            SelectSound.HandleEvent(gameObject);
        }
    }

    /// <summary>
    /// Linear scan that returns null when Levels is empty; because the comparison is strict, a tie
    /// keeps the earlier entry.
    /// </summary>
    LevelSelectItem GetClosestLevel()
    {
        float Distance = float.MaxValue;
        LevelSelectItem SelectedLevel = null;
        foreach (LevelSelectItem level in Levels)
        {
            float Dist = Vector3.Distance(level.gameObject.transform.position, gameObject.transform.position);
            if (Dist < Distance)
            {
                Distance = Dist;
                SelectedLevel = level;
            }
        }
        return SelectedLevel;
    }

    void OnTriggerEnter(Collider Other)
    {
        LevelSelectItem Item = Other.GetComponentInParent<LevelSelectItem>();
        // Listed once per collider entered, so a planet with several colliders stays listed until
        // all of them have left.
        Levels.Add(Item);
    }

    void OnTriggerExit(Collider Other)
    {
        LevelSelectItem Item = Other.GetComponentInParent<LevelSelectItem>();
        // Remove drops a single occurrence, matching the one Add made for each collider.
        if (Levels.Contains(Item))
        {
            Levels.Remove(Item);
        }
    }

    /// <summary>
    /// Clears the list and drops the references held by this component when it is destroyed.
    /// </summary>
    void OnDestroy()
    {
        Levels.Clear();
        LevelNameLabel = null;
        PlanetMenu = null;
        MainMenuObject = null;
        HelixMenu = null;
        SavedLevel = null;
        StateData = null;
        SelectSound = null;
    }

    public AkEvent SelectSound;
}
