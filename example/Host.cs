// Plays the host's part: what the Unity player does at launch - registers the scenes of the build
// (LoginMenu 0, MainMenu 1, TablesMenu 2, Game 3) and the Resources assets, then loads the first
// scene. Program.Main and the tests call Host.Start().
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>Clears the engine, registers everything and runs frames until LoginMenu is built
    /// (its Awake/OnEnable/Start have run).</summary>
    public static void Start()
    {
        EngineHost.Reset();
        Scenes.Register();
        Assets.Register();

        SceneManager.LoadScene("LoginMenu");
        for (int i = 0; i < 100 && EngineHost.LoadedSceneName != "LoginMenu"; i++)
        {
            EngineHost.Step();
        }
    }
}
