// Plays the host's part: the scenes of the build with their build indexes, each built by its
// builder when the code (or the host) loads it.
using UnityEngine;

static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("LoginMenu", 0, LoginMenuScene.Build);
        EngineHost.RegisterScene("MainMenu", 1, MainMenuScene.Build);
        EngineHost.RegisterScene("TablesMenu", 2, TablesMenuScene.Build);
        EngineHost.RegisterScene("Game", 3, GameScene.Build);
        EngineHost.RegisterScene("SimpleTable", 4, SimpleTableScene.Build);
    }
}
