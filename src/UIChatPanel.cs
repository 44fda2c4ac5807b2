/*
 * Drives a Unity chat panel with two views, lobby (area type 1) and table (area type 2): switching
 * views sets ChatPanel.selectedChatAreaType, asks ChatPanel to refilter, and rebuilds the message
 * list from ChatPanel.filteredChatList, while the table view also lists the players and audience
 * at the current table. While enabled it subscribes to game and chat events, appending matching
 * incoming messages and rebuilding the occupant list when players join or leave. Outgoing messages
 * go through SendChatClicked, which applies a per-minute limit, account and package checks, a
 * length cap and word filtering before sending a semicolon-separated body to the server.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class UIChatPanel : MonoBehaviour
{
    public Toggle lobbyToggle;
    public Toggle tableToggle;

    public GameObject inRoomListItem;
    public GameObject inRoomSliderContent;

    public GameObject InstantMessageContainer;

    public GameObject onBoardUsersContainer;

    public GameObject chatListItem;
    public GameObject chatRoomListContent;

    public GameObject goUnreadBoardChatNotification;

    public Text chatItemText;
    public Text chatItemTimeText;
    public Text txtUnreadBoardChatCount;

    public ScrollRect chatScrollRect;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened panel.
    /// </summary>
    public static UIChatPanel instance;
    /// <summary>
    /// Counts sends since the rate window last reset; static, so the limit is shared by every panel
    /// instance.
    /// </summary>
    private static int sendCount;
    /// <summary>
    /// Time.time of the last successful send, used to decide when the count resets.
    /// </summary>
    private static float lastTime;
    /// <summary>
    /// Height in units of one chat row; both row positions and the content height are derived from
    /// it.
    /// </summary>
    private float chatItemHeight = 140;

    /// <summary>
    /// Sends allowed before more than 60 seconds have passed since the last send.
    /// </summary>
    private static int limitOnMin = 6;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Start runs after the first OnEnable, so the table view is loaded here even if OnEnable
        // already loaded a view; table chat is the default.
        InitChatTypeToggle();
        tableChat();

    }


    void OnEnable()
    {
        // A counter rather than a flag, so each increment here must be balanced by the decrement
        // in OnDisable.
        BoardManager.IsBlockingStoneDrag++;

        if (ChatPanel.selectedChatAreaType == 2)
        {

            tableChat();

        }
        else if (ChatPanel.selectedChatAreaType == 1)
        {
            lobbyChat();
        }
        // Opening the panel counts every stored chat as read, which is why the unread badge is
        // cleared next.
        foreach (Chat chat in Constants.allChats)
        {
            chat.isRead = true;
        }
        txtUnreadBoardChatCount.text = string.Empty;
        goUnreadBoardChatNotification.SetActive(false);
        // Added on every enable and removed in OnDisable, so the handlers are attached only once at
        // a time.
        GameManager.OnPlayerLeftTable += OnPlayerLeftTable;
        GameManager.OnPlayerJoinedTable += OnPlayerJoinedTable;
        ChatPanel.OnChatHandlerReceived += ChatPanel_OnChatHandlerReceived;

    }

    private void ChatPanel_OnChatHandlerReceived(Chat lastChat)
    {
        // Messages for the other area are ignored here and keep their read state.
        if (lastChat.chatType == ChatPanel.selectedChatAreaType)
        {
            lastChat.isRead = true;
            // Added before positioning so Count already includes the new item: with two rows
            // shown, the new one gets Count 3 and y = 3 * 140 * -1 + 60 = -360, the same spot
            // loadAllChats gives index 2.
            ChatPanel.filteredChatList.Add(lastChat);
            GameObject gelenItemList = Instantiate(chatListItem);
            gelenItemList.transform.SetParent(chatRoomListContent.transform);
            gelenItemList.gameObject.SetActive(true);
            gelenItemList.transform.localScale = Vector3.one;
            gelenItemList.transform.localPosition = new Vector3(200f, (ChatPanel.filteredChatList.Count * chatItemHeight * -1f) + 60);
            gelenItemList.GetComponent<ChatItem>().addChatItemData(lastChat);
            //Control size change listItem
            RectTransform rectTrList = chatRoomListContent.GetComponent<RectTransform>();

            // Content height grows with the list so the ScrollRect can reach the new row.
            rectTrList.sizeDelta = new Vector2(rectTrList.rect.width, ChatPanel.filteredChatList.Count * chatItemHeight);
            automaticScroll();
        }
    }

    public void UnSubscribeHandlers()
    {
        GameManager.OnPlayerLeftTable -= OnPlayerLeftTable;
        GameManager.OnPlayerJoinedTable -= OnPlayerJoinedTable;
        ChatPanel.OnChatHandlerReceived -= ChatPanel_OnChatHandlerReceived;
    }

    private void OnPlayerLeftTable(int tableId, JoinType joinType, string username, string nick, bool isKicked)
    {
        try
        {
            // Exceptions while rebuilding are logged instead of escaping the event handler.
            inRoomSlider();
        }
        catch (Exception e)
        {
            Debug.LogError("CHAT OnPlayerLeftTable Exception " + e.Message);
        }
    }

    private void OnPlayerJoinedTable(int tableId, string username, int joinType)
    {
        inRoomSlider();
    }

    void OnDisable()
    {
        BoardManager.IsBlockingStoneDrag--;
        UnSubscribeHandlers();
    }


    private void InitChatTypeToggle()
    {
        tableToggle.interactable = true;
        // Each toggle, when switched on, makes itself non-interactable and the other interactable,
        // so the active view cannot be clicked off and the user switches only by choosing the
        // other toggle.
        lobbyToggle.onValueChanged.AddListener(delegate (bool on)
        {
            if (on)
            {
                lobbyToggle.interactable = false;
                tableToggle.interactable = true;
                lobbyChat();
                automaticScroll();
            }
        });

        tableToggle.onValueChanged.AddListener(delegate (bool on)
        {
            if (on)
            {
                tableToggle.interactable = false;
                lobbyToggle.interactable = true;
                tableChat();
                automaticScroll();
            }
        });

    }

    private void lobbyChat()
    {
        ChatPanel.selectedChatAreaType = 1;
        ChatPanel.filteredChat();
        loadAllChats();
        onBoardUsersContainer.SetActive(false);
    }

    private void tableChat()
    {
        ChatPanel.selectedChatAreaType = 2;
        ChatPanel.filteredChat();
        loadAllChats();
        onBoardUsersContainer.SetActive(true);
        inRoomSlider();
    }

    private void inRoomSlider()
    {
        // Children are collected into a list before destroying; Destroy takes effect at the end of
        // the frame, so childCount does not drop immediately.
        if (inRoomSliderContent.transform.childCount > 0)
        {
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in inRoomSliderContent.transform)
            {
                children.Add(child.gameObject);
            }
            children.ForEach(child => Destroy(child));
        }
        // Returns after clearing, so with no table data or no player slots the list stays empty
        // and the audience is not shown.
        if (Constants.tableData == null || Constants.tableData.GetPlayerNameArrayCount() <= 0)
        {
            return;
        }
        // Starts at -1 so the first created row gets index 0; rows sit at y = -35 * index - 10, so
        // the third row lands at -80.
        int item_count = -1;
        for (int i = 0; i < Constants.tableData.GetPlayerNameArrayCount(); i++)
        {
            // Empty slots and names with no known profile are skipped without using a row index,
            // so rows stay contiguous.
            if (!string.IsNullOrEmpty(Constants.tableData.GetProfilenames()[i]))
            {
                Profile profile_ = Constants.GetProfileByUsername(Constants.tableData.GetProfilenames()[i]);
                if (profile_ == null)
                    continue;
                item_count += 1;

                GameObject inRoomCreatedItem = Instantiate(inRoomListItem);
                Text inRoomItemText = inRoomCreatedItem.GetComponentInChildren<Text>();
                inRoomItemText.text = profile_.GetNick();
                inRoomCreatedItem.transform.SetParent(inRoomSliderContent.transform);
                inRoomCreatedItem.gameObject.SetActive(true);
                inRoomCreatedItem.transform.localScale = Vector3.one;
                inRoomCreatedItem.transform.localPosition = new Vector3(0, (item_count * 35 * -1) - 10);
            }
        }

        // Every audience entry gets a row after the players, with guests shown by their friendly
        // name.
        for (int i = 0; i < Constants.tableData.audience.Count; i++)
        {
            item_count += 1;

            GameObject inRoomCreatedItem = Instantiate(inRoomListItem);
            Text inRoomItemText = inRoomCreatedItem.GetComponentInChildren<Text>();
            inRoomItemText.text = Profile.getFriendlyNameIfGuest(Constants.tableData.audience[i]);
            inRoomCreatedItem.transform.SetParent(inRoomSliderContent.transform);
            inRoomCreatedItem.gameObject.SetActive(true);
            inRoomCreatedItem.transform.localScale = Vector3.one;
            inRoomCreatedItem.transform.localPosition = new Vector3(0, (item_count * 35 * -1) - 10);
        }

        //Control size change listItem
        RectTransform rectTr = inRoomSliderContent.GetComponent<RectTransform>();

        // Height is the row count times 35, so 3 rows give 105.
        rectTr.sizeDelta = new Vector2(rectTr.rect.width, (item_count + 1) * 35);
    }

    public void InstantMessageClicked(Text instantMessageText)
    {
        SendChatClicked(instantMessageText.text);
    }

    private static void DirectToMarket()
    {
        GUIManager.Instance.GetMenuPanel().openBuyNow();
    }

    public static bool SendChatClicked(string sendMessage)
    {
        // The window is measured from the last successful send, not the first: six sends 50
        // seconds apart never reset the count, so a seventh is refused until more than 60 seconds
        // pass after the sixth.
        if ((Time.time - lastTime) > 60)
        {
            sendCount = 0;
        }
        // Checks run in order: rate limit, guest account, then lobby use without a paid package;
        // the send path is reached only when none applies.
        if (sendCount >= limitOnMin)
        {
            string errorMessages = "1 dakika içerisinde gönderilecek mesaj sayısını aştınız.";
            GUIManager.Instance.ShowMessage(errorMessages, "Uyarı",
                () => { }, "Tamam", null, "iptal");
            return false;
        }
        else if (Constants.profile.isGuest())
        {

            string errorMessages = "Üye girişi yapmadığınız için bu özelliği kullanamazsınız.";
            GUIManager.Instance.ShowMessage(errorMessages, "Uyarı",
                () => { }, "Tamam", null, "iptal");

        }
        else if (!Constants.profile.isPaid && ChatPanel.selectedChatAreaType == 1)
        {

            // Unlike the other warnings, this dialog's confirm button opens the purchase menu
            // through DirectToMarket.
            string errorMessages = "Bu özelliği kullanabilmek için platinum veya süper paket sahibi olmalısınız. Paket satın almak ister misiniz?";
            GUIManager.Instance.ShowMessage(errorMessages, "Uyarı", DirectToMarket, "Evet",
                () => { }, "Hayır");
        }
        else
        {
            if (String.IsNullOrEmpty(sendMessage))
            {
                return false;
            }

            if (!Constants.profile.isMute)
            {
                try
                {
                    if (sendMessage.Length >= 250)
                    {
                        string errorMessages = "250 karakter limitini aştınız.";
                        GUIManager.Instance.ShowMessage(errorMessages, "Uyarı",
                            () => { }, "Tamam", null, "iptal");
                        return false;
                    }

                    // The first element replaces the message text; the second and third are sent
                    // as separate fields of the body.
                    string[] wordCheck = ChatPanel.checkWords(sendMessage);
                    sendMessage = wordCheck[0];
                    string profaneWord = wordCheck[1];
                    string privateData = wordCheck[2];
                    int roomChatType = ChatPanel.selectedChatAreaType;
                    int checkedTableId = -1;
                    string username = Constants.profile.un;
                    string avatar = "-1";
                    // Without table data the table id stays -1 even in the table area.
                    if (Constants.tableData != null && ChatPanel.selectedChatAreaType == 2)
                    {
                        roomChatType = 2;
                        checkedTableId = Constants.tableData.tableId;
                    }
                    // Eight fields in order: area type, table id, username, avatar (always -1),
                    // private data, profane word, a fixed dash, then the message last.
                    string sendBodyString = roomChatType.ToString() + ";" + checkedTableId.ToString() + ";" + username
                    + ";" + avatar + ";" + privateData + ";" + profaneWord + ";" + "-" + ";" + sendMessage;
                    SocketController.getInstance().SendMessageToServer((int)ReceiveType.BroadcastChat, sendBodyString);

                    // Only a successful send updates the rate-limit state.
                    lastTime = Time.time;
                    sendCount++;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private void loadAllChats()
    {
        // Old rows are destroyed before rebuilding; with an empty filtered list the method returns
        // before resizing or scrolling.
        if (chatRoomListContent.transform.childCount > 0)
        {
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in chatRoomListContent.transform)
            {
                children.Add(child.gameObject);
            }
            children.ForEach(child => Destroy(child));
        }

        if (ChatPanel.filteredChatList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < ChatPanel.filteredChatList.Count; i++)
        {
            GameObject createdItem = Instantiate(chatListItem);
            createdItem.transform.SetParent(chatRoomListContent.transform);
            createdItem.gameObject.SetActive(true);
            createdItem.transform.localScale = Vector3.one;
            // Row i sits at y = -(i + 1) * 140 + 60, so index 0 is at -80 and each further row 140
            // lower.
            createdItem.transform.localPosition = new Vector3(200f, ((i + 1) * chatItemHeight * -1f) + 60);
            createdItem.GetComponent<ChatItem>().addChatItemData(ChatPanel.filteredChatList[i]);
        }

        RectTransform rectTr = chatRoomListContent.GetComponent<RectTransform>();

        rectTr.sizeDelta = new Vector2(rectTr.rect.width, ChatPanel.filteredChatList.Count * chatItemHeight);
        automaticScroll();
    }

    private void automaticScroll()
    {
        // Zero is the bottom of the scroll range, where the newest rows are.
        chatScrollRect.verticalNormalizedPosition = 0;
    }

    public void CloseButtonPressed()
    {
        // Deactivating triggers OnDisable, which releases the drag block and unsubscribes the
        // handlers.
        gameObject.SetActive(false);
    }

}

/// <summary>
/// One chat message; chatType is compared with the selected area type (1 lobby, 2 table), and
/// isRead is set when the panel opens or shows the message.
/// </summary>
public class Chat
{
    public string chatMessage;
    public string userAvatar;
    public string UserNick;
    public DateTime date;
    public int chatType;
    public int roomId;
    public int tableId;
    public string zenvonoUserName;
    public bool isRead;
    public Chat()
    {
        // Only the message defaults to empty; the other strings start as null.
        chatMessage = String.Empty;
    }
}
