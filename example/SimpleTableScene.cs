// Plays the host's part: the local database sample (SimpleTable), a scene outside the game's
// four (build index 4), loaded by name: `call SceneManager.LoadScene SimpleTable`. It reads the
// game's local database through the SimpleSQLManager that GameManager opened.
using UnityEngine;

static class SimpleTableScene
{
    public static void Build()
    {
        SceneKit.MainCamera();

        GameObject root = SceneKit.Root("SimpleTable");
        SimpleTable table = root.AddComponent<SimpleTable>();
        table.dbManager = GameManager.Instance.dbManager;
        table.outputText = SceneKit.Child(root, "outputText").AddComponent<GUIText>();
        root.SetActive(true);
    }
}
