/*
 * Fills one chat row from a Chat (avatar, nickname, message, time) and keeps its user name, which
 * the profile button sends as a profile request.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ChatItem : MonoBehaviour
{
	public Image avatar;
	public Text txtUsername;
	public Text txtChat;
	public Text txtTime;
    public Text txtZenvonoUsername;

    private string mynetusername = string.Empty;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void addChatItemData(Chat c)
	{
        string avatarCode = c.userAvatar;
        Constants.GetImageTexture(
            avatarCode, 
            delegate(Sprite sp, string url) {
                // The sprite is applied only when the callback's URL contains this item's avatar
                // code.
                if (url.Contains(avatarCode))
                {
                    avatar.sprite = sp;
                }
            });
        txtUsername.text = c.UserNick;
        txtChat.text = c.chatMessage;
        txtTime.text = c.date.ToString("HH:mm");
        mynetusername = c.zenvonoUserName;
	}

    public void OnProfileButtonPressed()
    {
        // Sends an empty name if addChatItemData has not been called yet.
        SocketController.getInstance().SendProfileRequest(mynetusername);
    }
}
