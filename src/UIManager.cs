using UnityEngine;

/// <summary>
/// Holds the pages of the game screen. defaultPage names the page shown before the first hand
/// starts; BoardManager.GetCurrentGameUI uses it next to "GameHud" and "GameOver".
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager main;

    public string defaultPage = "WaitingRoom";
    public GameObject[] pages;

    void Awake()
    {
        main = this;
    }

    void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
    }

    public void HideAll()
    {
        foreach (GameObject page in pages)
        {
            if (page != null)
            {
                page.SetActive(false);
            }
        }
    }
}
