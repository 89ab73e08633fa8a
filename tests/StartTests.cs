/*
 * Boots the game once and checks the start state: both manager singletons exist, the save file is
 * in the folder Boot returns, the main menu is loaded with its music event posted, and nothing
 * threw.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartReachesTheMainMenu()
    {
        string folder = Play.Boot();

        Assert.NotNull(SceneManager.Inst);
        Assert.NotNull(DataManager.Inst);
        Assert.True(File.Exists(Path.Combine(folder, "BELMETOSaveData.nsd")));
        Assert.IsType<MainMenu>(SceneManager.Inst.currentLevel.GetComponentInChildren<CoreLoad>());
        Assert.True(Play.Logged("PostEvent Play_MainMenu"));
        Assert.Empty(Engine.Exceptions);
    }
}
