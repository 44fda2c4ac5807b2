using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the rack of the player who finished the hand for showSeconds. The rack comes as the 24
/// comma separated stone codes the finisher sent (0 is an empty place), top row first.
/// </summary>
public class ShowHand : MonoBehaviour
{
    public Text txtPlayerName;
    public Text[] stoneTexts;
    public Text txtFinishStone;
    public float showSeconds = 5f;

    private float hideTime;

    public void SetHand(Profile player, string istaka, int finishStone, string farketmezTasi)
    {
        txtPlayerName.text = player != null ? player.GetNick() : string.Empty;

        string[] codes = istaka.Split(',');
        for (int i = 0; i < stoneTexts.Length; i++)
        {
            int code = 0;
            if (i < codes.Length)
            {
                int.TryParse(codes[i], out code);
            }
            ShowStone(stoneTexts[i], code);
        }
        ShowStone(txtFinishStone, finishStone);

        hideTime = Time.time + showSeconds;
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (Time.time >= hideTime)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same colours as StoneObject; the false okey (53) is shown as "*".
    /// </summary>
    private static void ShowStone(Text text, int code)
    {
        if (code <= 0)
        {
            text.text = string.Empty;
            return;
        }
        if (code == 53)
        {
            text.text = "*";
            return;
        }

        Stone stone = Stone.IntToStone(code);
        text.text = stone.value.ToString();
        switch (stone.color)
        {
            case 0: text.color = new Color(0.7647059f, 0.22745098f, 0.11764706f);
                break;
            case 1: text.color = new Color(0.25490198f, 0.44705883f, 0.57254905f);
                break;
            case 2: text.color = Color.black;
                break;
            case 3: text.color = new Color(0.8509804f, 0.6392157f, 0.23529412f);
                break;
        }
    }
}
