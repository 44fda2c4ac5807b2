using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Private messages panel, made from Prefabs/UIPrivateChatPanel by MenuPanel.ShowPrivateChat. It
/// lists the conversations stored by PrivateChat with their unread counts, and the messages of the
/// conversation opened last.
/// </summary>
public class UIPrivateChatPanel : MonoBehaviour
{
    public static UIPrivateChatPanel instance;

    public Text txtConversations;
    public Text txtMessages;

    private string otherAccount = string.Empty;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        PrivateChat.OnMessageReceived -= OnMessageReceived;
        if (instance == this)
        {
            instance = null;
        }
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public void Enter()
    {
        gameObject.SetActive(true);
        PrivateChat.OnMessageReceived -= OnMessageReceived;
        PrivateChat.OnMessageReceived += OnMessageReceived;
        Refresh();
    }

    public void Exit()
    {
        PrivateChat.OnMessageReceived -= OnMessageReceived;
        gameObject.SetActive(false);
    }

    public void OpenConversation(string account)
    {
        otherAccount = account;
        PrivateChat.SetAllMessagesRead(Constants.profile.un, account);
        Refresh();
    }

    /// <summary>
    /// Sends the message to the opened conversation's player as a type 3 chat, whose addressee
    /// takes the field the room chats leave as "-", and keeps it as sent and read.
    /// </summary>
    public void SendPrivateMessage(string message)
    {
        if (string.IsNullOrEmpty(otherAccount) || string.IsNullOrEmpty(message))
        {
            return;
        }
        string me = Constants.profile.un;
        string[] wordCheck = ChatPanel.checkWords(message);
        SocketController.getInstance().SendMessageToServer((int)ReceiveType.BroadcastChat,
            "3;-1;" + me + ";-1;" + wordCheck[2] + ";" + wordCheck[1] + ";" + otherAccount + ";" + wordCheck[0]);

        PrivateChat sent = new PrivateChat();
        sent.SendDate = DateTime.Now.Ticks;
        sent.IdAccount = otherAccount;
        sent.IdSender = me;
        sent.Message = wordCheck[0];
        sent.IsSent = 1;
        sent.IsRead = 1;
        PrivateChat.InsertMessage(sent);
    }

    public void DeleteConversation(string account)
    {
        PrivateChat.DeleteConversation(Constants.profile.un, account);
        if (otherAccount == account)
        {
            otherAccount = string.Empty;
        }
        Refresh();
    }

    private void OnMessageReceived(PrivateChat chat)
    {
        // A line in the open conversation is read at once.
        if (chat.IdSender == otherAccount)
        {
            PrivateChat.SetAllMessagesRead(Constants.profile.un, otherAccount);
        }
        Refresh();
    }

    private void Refresh()
    {
        string me = Constants.profile.un;

        string conversations = string.Empty;
        foreach (string account in PrivateChat.LoadDistinct(me))
        {
            int unread = PrivateChat.GetUnreadMessageCount(me, account);
            conversations += account + (unread > 0 ? " (" + unread + ")" : string.Empty) + "\n";
        }
        txtConversations.text = conversations;

        string messages = string.Empty;
        if (!string.IsNullOrEmpty(otherAccount))
        {
            List<PrivateChat> chats = PrivateChat.LoadConversationMessages(me, otherAccount, 50);
            // Loaded newest first; shown oldest first.
            for (int i = chats.Count - 1; i >= 0; i--)
            {
                messages += chats[i].IdSender + ": " + chats[i].Message + "\n";
            }
        }
        txtMessages.text = messages;
    }
}
