// The start's main menu scene (see Scenes.cs): built in code, with blank art.
using UnityEngine;

public static partial class Scenes
{
    // ---- the main menu ----

    public static void BuildMainMenu()
    {
        GameObject root = Obj("MainMenuRoot", null, Vector3.zero, "LevelManager");
        GameObject menuObject = Obj("MainMenu", root);
        MainMenu menu = Add<MainMenu>(menuObject);
        menu.Logo = Obj("Logo", root);
        Add<UISprite>(menu.Logo);
        menu.Background = Obj("MenuBackground", root);
        Add<SpriteRenderer>(menu.Background);
        menu.Sam = Obj("MenuSam", root);
        menu.UIstuff = Obj("MenuUI", root);
        menu.MainMenuEvent = Sound(menuObject, "Play_MainMenu");
        menu.MainMenuExitEvent = Sound(menuObject, "Stop_MainMenu");
        menu.LevelSelectedSound = Sound(menuObject, "Play_LevelSelected");
    }
}
