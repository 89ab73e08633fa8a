/*
 * Completes after the level manager raises its level-win event, which this prompt subscribes to in
 * Start after the base cleanup.
 */
using UnityEngine;

public class WinLevelPrompt : Prompt 
{
    bool bLevelWon = false;

    public override void Start()
    {
        base.Start();

        LevelManager.Inst.onLevelWin += OnLevelWin;
    }

    public void OnLevelWin()
    {
        bLevelWon = true;
    }

    public override bool IsCompleted()
    {
        return bLevelWon;
    }
}
