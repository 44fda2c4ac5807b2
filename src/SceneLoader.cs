/*
 * Loads scenes by name through SceneManager and keeps the name of the scene that was active before
 * the last load. That name is static and stays empty until the first LoadScene call.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by name and remembers the scene loaded before the current one.
/// </summary>
public class SceneLoader
{
    private static SceneLoader instance;
    private static string prevLoadedSceneName = string.Empty;

    public static SceneLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneLoader();
            }
            return instance;
        }
    }

    public void LoadScene(string sceneName)
    {
        // Read before the load so it names the scene being left.
        prevLoadedSceneName = GetLoadedSceneName();
        SceneManager.LoadScene(sceneName);
    }

    public static string GetLoadedSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static string GetPrevLoadedSceneName()
    {
        return prevLoadedSceneName;
    }
}
