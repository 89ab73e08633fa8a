/*
 * Completes once the scene manager reports that a scene unload has started; the handler is added
 * in Start and removed in OnDestroy.
 */
using UnityEngine;

public class NextLevelPrompt : Prompt 
{
    bool bSceneUnloading = false;

    public override void Start()
    {
        base.Start();

        SceneManager.Inst.onSceneUnLoadStarted += OnSceneUnloadStarted;
    }

    void OnDestroy()
    {
        SceneManager.Inst.onSceneUnLoadStarted -= OnSceneUnloadStarted;
    }

    public void OnSceneUnloadStarted()
    {
        bSceneUnloading = true;
    }

    public override bool IsCompleted()
    {
        return bSceneUnloading;
    }
}
