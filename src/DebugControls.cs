using UnityEngine;

/// <summary>
/// This class is for controlling the game 'debug' style.
/// Pausing, unpausing, restarting, etc.
/// </summary>
public class DebugControls : MonoBehaviour
{

    public float timeScale = 0.5f;

    void Update()
    {
        updateInput();
    }

    /// <summary>
    /// Check input and do the actions.
    /// </summary>
    private void updateInput()
    {

        // moving forward
        if (Input.GetKeyDown(KeyCode.N))
        {
            SceneManager.Inst.NextScene();
        }
        // restarting level
        else if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.Inst.RestartScene();
        }
        // main menu
        else if (Input.GetKeyDown(KeyCode.M))
        {
            SceneManager.Inst.MainMenu();
        }
        else if (Input.GetKeyDown(KeyCode.W))
        {
            if (LevelManager.Inst != null)
            {
                // Regions are powered before Win so the level shows its solved state.
                TriggerAllCleanUpRegions();
                LevelManager.Inst.Win();
            }

        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            Time.timeScale = timeScale;
            // The physics step scales with time, so 0.5 gives 0.01 s and keeps the same number of
            // physics steps per real second. Nothing here restores normal speed.
            Time.fixedDeltaTime = 0.02f * timeScale;

        }
    }
    
    private void TriggerAllCleanUpRegions()
    {
        CleanUpRegion[] AllCleanUpRegions = LevelManager.Inst.levelRoot.GetComponentsInChildren<CleanUpRegion>();
        for (int CleanUpRegionIndex = 0; CleanUpRegionIndex < AllCleanUpRegions.Length; CleanUpRegionIndex++)
        {
            // Each region is passed itself as the argument.
            AllCleanUpRegions[CleanUpRegionIndex].TurnOnPower(AllCleanUpRegions[CleanUpRegionIndex]);
        }
    }
    
}
