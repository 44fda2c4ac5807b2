using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speech balloon beside a player's seat: Show makes it visible with the message for
/// showSeconds, a newer message restarting the time.
/// </summary>
public class ChatBaloon : MonoBehaviour
{
    public Text txtMessage;
    public float showSeconds = 4f;

    private float hideTime;

    public void Show(string message)
    {
        txtMessage.text = message;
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
}
