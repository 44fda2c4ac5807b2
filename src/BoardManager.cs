/*
 * Runs the client side of one four-seat okey table: it turns server messages into stones on
 * screen, takes the local player's drag input and reports moves, finishes and score changes back
 * to the server. Server events reach the handlers named in SubscribeHandlers. OnDealHandReceived
 * (a fresh deal) or GetInfoRequired (a resume snapshot) builds the top GameState of
 * gameStateManager, fills the rack slots and sets the okey from the gosterge. Update and
 * DropOffStone then move stones between the rack, the pile, the collect slot and the discard slot.
 * OnUserActionReceived advances turns, and passbyValue and gameOver settle each round on the
 * shared Scoreboard. The static IsBlockingStoneDrag counter gates all dragging, and GetLocalIndex
 * maps table positions to on-screen seats, with the local player always at seat 0.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton. The instance getter fills it on first access, and Awake fills it too if
    /// nothing has asked for it yet.
    /// </summary>
    private static BoardManager mInstance = null;
    /// <summary>
    /// Slots 0–23 are the rack in two rows, 0–11 and 12–23. Slot 24 is the pile, slot 25 holds the
    /// top stone the local player may collect, and slot 26 is where a discarded stone lands.
    /// </summary>
    public Slot[] slots = null;
    /// <summary>
    /// Set together with holdedSlot when Update starts a drag. Cleared by DropOffStone, which
    /// leaves holdedSlot pointing at the last slot dragged from.
    /// </summary>
    public bool isHolding = false;
    public Slot holdedSlot = null;
    /// <summary>
    /// Only the top entry (Peek) is ever read. OnDealHandReceived replaces the stack on each deal,
    /// and GetInfoRequired creates it when it is still null.
    /// </summary>
    public Stack<GameState> gameStateManager = null;
    public StoneObject stonePrefab;
    public GameObject stoneArea = null;
    /// <summary>
    /// Placeholder shown while a stone is drawn from the pile. After use it is parked at (-1000,
    /// -1000), off the visible board.
    /// </summary>
    public StoneObject fakeStone = null;
    public GameObject[] seats;
	public GameObject[] collectAreas;
	/// <summary>
	/// Indexed by local seat, then by depth: [0] is the visible top stone that seat may collect and
	/// [1] is the one beneath. At most two are kept per seat.
	/// </summary>
	public StoneObject[][] collectableStones = null;   
    /// <summary>
    /// The face-up indicator stone. clearMyHand parks it at (9999, 9999) between rounds, and the
    /// deal and resume handlers move it to gostergeSlot.
    /// </summary>
    public StoneObject gosterge = null;
    public GameObject gostergeSlot = null;
    public GameObject pileSlot = null;
    public Text[] usernameTexts = null;
    public GameObject waitPanel = null;
    public GameObject gamePanel = null;
    public Text remainingStoneText = null;
    public GameObject istakaShine = null;
    public GameObject toplamaShine = null;
    public GameObject ortaShine = null;
    public GameObject sagShine = null;
    public Timer[] timers;
    public Image[] avatarImages = null;
    public Button[] davetButtons = null;
    /// <summary>
    /// Set to Time.time + 5 together with gameStarting when a four-player start countdown begins,
    /// in FirstLoad or OnGameStartingReceived.
    /// </summary>
    public double gameStartTime = 0;
    public bool gameStarting = false;
    private int lastClickedIndex;
    /// <summary>
    /// Counts stones sent automatically in a row by ForceToSendStoneWithAnim; the third one starts
    /// KickUserOutFromTable. A manual discard in DropOffStone and clearCommonObjects both reset it
    /// to 0.
    /// </summary>
    private int autoPlayCount = 0;
    /// <summary>
    /// Time of the last tap on an okey stone, used for the 0.3 second double-tap turn in Update.
    /// </summary>
    private double lastClickedTime = 0;
    /// <summary>
    /// Created by Init, which runs when the instance getter first finds this component.
    /// </summary>
    private GameModel gameModel;
    /// <summary>
    /// One Hand per table position (0–3), rebuilt in clearCommonObjects. gameOver reads their
    /// going-double flags to double penalties.
    /// </summary>
    private Hand[] hands;
    /// <summary>
    /// While true, GetInfoRequired rebuilds the local rack from the snapshot.
    /// HandleLastInfoRequired clears it when the snapshot arrives after an application pause.
    /// </summary>
    public bool firstInfoRequired = true;

    public ProfilePopup profilePop;
    public Text textDebug;

    public ShowHand showHand;

    public GameObject goChatPanel;
    public UIGameTopBar uiGameTopBar;
    public GameObject goUnreadBoardChatNotification;
    public Text txtUnreadBoardChatCount;
    public GameObject goLeftPlayerChatBaloon;
    public GameObject goRightPlayerChatBaloon;
    public GameObject goTopPlayerChatBaloon;
    public Transform goGostergeParent;//Gösterge ve diğer taşların anasayfadaki orundan initilaze edilmesi için
    /// <summary>
    /// Index of the slot under the pointer, found by the raycast in Update; -1 means none. Static,
    /// so it outlives this component.
    /// </summary>
    private static int pointerIndex = -1;
    public bool isReadyToStartPlaying = false;
    public delegate void OnPlayerScoreUpdatedHandler();
    /// <summary>
    /// Raised after every score change made here, so listeners can redraw the scores.
    /// </summary>
    public static OnPlayerScoreUpdatedHandler OnPlayerScoreUpdated;
    private bool mIsDouble = false;
    /// <summary>
    /// Set by ApplicationPaused and cleared when the next last-info reply arrives. While it is set,
    /// OnUserActionReceived does not vibrate.
    /// </summary>
    public static bool isPaused = false;
    /// <summary>
    /// Lazily finds the scene's BoardManager. Init runs only on that first lookup, so gameModel
    /// exists and scores are reset before any caller uses the returned object.
    /// </summary>
    public static BoardManager instance {
        get {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(BoardManager)) as BoardManager;
                if (mInstance != null)
                {
                    mInstance.Init();
                }
            }

            return mInstance;
        }
    }

    public static GameModel GetGameModel()
    {
        return instance.gameModel;
    }
    
    /// <summary>
    /// Gives the board a fresh GameModel and resets every score on the shared Scoreboard.
    /// </summary>
    private void Init()
    {
        gameModel = new GameModel();
        Scoreboard.main.ResetAllScores();
    }

    /// <summary>
    /// Used in Update to raycast the pointer against this canvas and find the slot under it.
    /// </summary>
    private UnityEngine.UI.GraphicRaycaster graphRaycaster;
    /// <summary>
    /// Reading instance here triggers Init if no earlier caller did. Incrementing
    /// IsBlockingStoneDrag blocks all dragging until OnGameStartedReceived sets the counter back to
    /// 0.
    /// </summary>
    private void Awake()
    {
        graphRaycaster = GetComponent<GraphicRaycaster>();
        isReadyToStartPlaying = false;
        if (mInstance == null)
        {
            mInstance = instance;
        }
        isPaused = false;
        isFindingAnotherRoomRoutineActive = false;
        GameModel.clickedToLeaveBoardWithAction = null;
        BoardManager.IsBlockingStoneDrag++;        
    }

    public void OnPointerEnter(int index)
    {
    }

    public void OnPointerUp()
    {
    }

    public void OnPointerExit(int index)
    {
    }




    /// <summary>
    /// Waits one frame, then clears pointerIndex only if it still holds the same index, so a newer
    /// pointer target set in between is kept.
    /// </summary>
    IEnumerator TrickPointerExitForMobile(int index)
    {
        yield return null;
        if (index == pointerIndex)
        {
            pointerIndex = -1;
        }
    }

    /// <summary>
    /// Appends a line to the debug text only while that text object is active. Once the text passes
    /// 600 characters it is cleared before appending, so it never grows without limit.
    /// </summary>
    private void ShowDebugMessage(string msg)
    {
        if (textDebug == null || !textDebug.gameObject.activeInHierarchy) return;
        if (textDebug.text.Length > 600)
        {
            textDebug.text = string.Empty;
        }
        textDebug.text += "\n" + msg;
    }

    /// <summary>
    /// When there is no table data and the connection came through play-now, it returns before
    /// subscribing, so no server events reach this board.
    /// </summary>
    private void OnEnable()
    {
        if(Constants.tableData == null)
        {
            //Coming from give up or lost connnection
            if (Constants.connectedWithPlayNow) return;

        }
        SubscribeHandlers();
        InitScoreboard();
    }

    private void OnDisable()
    {
        UnsubscribeHandlers();
    }


    /// <summary>
    /// Resets the board for a newly joined table. A 5-second start countdown is armed only when no
    /// robot was removed, this is the first loading turn and all four seats are filled. The sound
    /// played depends on whether the local player owns the table.
    /// </summary>
    public void FirstLoad(bool isRobotRemoved)
    {
        clearCommonObjects();
        if(isRobotRemoved == false &&  gameModel.IsFirstLoadingTurn && Constants.tableData != null && Constants.tableData.GetPlayerCountOnBoard() == 4)
        {
            gameStarting = true;
            gameStartTime = Time.time + 5;
            gameModel.state = GameModel.GameStatus.Ready_To_Start;
        }
        GUIManager.Instance.GetMenuPanel().FirstLoad(isRobotRemoved);
        isReadyToStartPlaying = true;
        isFindingAnotherRoomRoutineActive = false;

        Tools.Log("IN FIRST LOAD", true);

        if(Constants.tableData.Owner == Constants.profile.un)
        {
            AudioAssistant.Shot("NewBoardSound");
        }
        else
        {
            AudioAssistant.Shot("SitBoardSound");
        }


    }

    bool isGostergeShown { get; set; }

    /// <summary>
    /// Raising the drag block and running Update once makes any held stone drop while the button is
    /// still down, before the hand is destroyed. The counter is lowered again afterwards, so the
    /// net block level is unchanged.
    /// </summary>
    public void clearCommonObjects()
    {
        IsBlockingStoneDrag++;
        Update();
        pointerIndex = -1;
        autoPlayCount = 0;
        clearMyHand();
        IsBlockingStoneDrag--;
        isGostergeShown = false;
        setDouble(false);
        // Rebuilds the four Hands, which clears every going-double flag for the new round.
        hands = new Hand[4];
        for (int i = 0; i < 4; i++)
        {
            hands[i] = new Hand(TableData.ConvertPositionToJoinType(i));
        }

        GUIManager.Instance.GetMenuPanel().Clear();
    }

    /// <summary>
    /// Allocates the 4×2 array on first use. Later calls destroy every stone still shown in the
    /// collect areas and null their entries.
    /// </summary>
    private void ClearCollectableStones()
    {
        if (collectableStones == null)
        {
            collectableStones = new StoneObject[4][];
        }
        for(int i=0; i < collectableStones.Length; i++)
        {
            if (collectableStones[i] == null)
            {
                collectableStones[i] = new StoneObject[2];
            }
            else
            {
                for(int j=0; j < collectableStones[i].Length; j++)
                {
                    if (collectableStones[i][j] != null) Destroy(collectableStones[i][j].gameObject);
                    collectableStones[i][j] = null;                    
                }
            }            
        }
    }

    /// <summary>
    /// Pushes a stone onto a seat's two-deep stack: the old top moves to [1] and the old [1] is
    /// destroyed. Example: with [A, B], adding C leaves [C, A] and B is destroyed.
    /// </summary>
    private void AddNewtoCollectableStone(int localIndex, StoneObject stn)
    {
        StoneObject oldZero = collectableStones[localIndex][0];
        collectableStones[localIndex][0] = stn;
        if (collectableStones[localIndex][1] != null)
        {
            Destroy(collectableStones[localIndex][1].gameObject);
        }
        collectableStones[localIndex][1] = oldZero;

        
        stn.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Pops the top stone and moves [1] up to [0], leaving [1] null. The returned stone, possibly
    /// null, is not destroyed; the caller owns it.
    /// </summary>
    private StoneObject RemoveTopOneFromCollectableStones(int localIndex)
    {
        StoneObject removedStone = collectableStones[localIndex][0];
        collectableStones[localIndex][0] = collectableStones[localIndex][1];
        collectableStones[localIndex][1] = null;
        return removedStone;
    }


    /// <summary>
    /// Clears every slot and every stone object, including the collect areas, then parks the
    /// gosterge off the board.
    /// </summary>
    public void clearMyHand()
    {
        Stone.Reset();
        ClearCollectableStones();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].stone != null)
            {
                Destroy(slots[i].stone.gameObject);
            }

            slots[i].SetStoneObject(null);
        }


        // From the last child down: destroying at once while enumerating skips every other one.
        for (int i = stoneArea.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(stoneArea.transform.GetChild(i).gameObject);
        }
        // Both the position and the target are set, so the stone's movement does not bring it back
        // into view.
        gosterge.transform.position = new Vector3(9999f, 9999f, 0f);
        gosterge.targetPosition = new Vector3(9999f, 9999f, 0f);
    }

    /// <summary>
    /// Runs between rounds: the board objects are cleared first, then the game model is
    /// re-initialised.
    /// </summary>
    public void clearNextRound()
    {
        clearCommonObjects();
        gameModel.init();
    }

    /// <summary>
    /// Always returns false, so the exit dialog path in OnClickedLeaveBoardRequest is always taken
    /// while playing.
    /// </summary>
    public bool isAudience(string userName)
    {
        return false;
    }

    /// <summary>
    /// ObserverCenter calls handlers by the method name given, on this gameObject, so renaming a
    /// handler breaks its subscription without a compile error. UnsubscribeHandlers removes every
    /// observer of this gameObject in one call and detaches each C# event added here.
    /// </summary>
    private void SubscribeHandlers()
    {
        ObserverCenter.Instance.AddObserver("OnDealHand", "OnDealHandReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnUserAction", "OnUserActionReceived", gameObject);
        GameManager.OnPlayerJoinedTable += OnPlayerJoinedTable;
        GameManager.OnPlayerLeftTable += OnPlayerLeftTable;
        ObserverCenter.Instance.AddObserver("OnGameStarting", "OnGameStartingReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnGameStarted", "OnGameStartedReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnGameEnded", "OnGameEndedReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnProfile", "OnProfileReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnGoDoubleAnnounce", "OnGoDoubleAnnounceReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnMobileAwake", "OnMobileAwakeReceived", gameObject);
        GameManager.OnGetStandUpRequest += OnStandupRequestHandled;
        GameManager.OnGetStandUpAnswer += OnStandUpAnswerHandled;
        GameManager.OnTableOptionsChanged += HandleTableOptionsChanged;
        GameManager.OnLastInfoRequireReceived += HandleLastInfoRequired;
        ObserverCenter.Instance.AddObserver("OnRestartCounter", "OnRestartCounterReceived", gameObject);
        ObserverCenter.Instance.AddObserver("OnSendResumeGame", "OnSendResumeGameReceived", gameObject);
        ChatPanel.OnChatHandlerReceived += ChatPanel_OnChatHandlerReceived;
    }
      

    private void UnsubscribeHandlers()
    {
        ObserverCenter.Instance.RemoveObserver(gameObject);
        GameManager.OnPlayerJoinedTable -= OnPlayerJoinedTable;
        GameManager.OnPlayerLeftTable -= OnPlayerLeftTable;
        GameManager.OnGetStandUpRequest -= OnStandupRequestHandled;
        GameManager.OnGetStandUpAnswer -= OnStandUpAnswerHandled;
        GameManager.OnTableOptionsChanged -= HandleTableOptionsChanged;
        GameManager.OnLastInfoRequireReceived -= HandleLastInfoRequired;
        ChatPanel.OnChatHandlerReceived -= ChatPanel_OnChatHandlerReceived;
    }


    /// <summary>
    /// Works only while the chat panel is closed and the chat type is 1 or 2. It shows the unread
    /// count, and for a type 2 chat on this table from a seated non-bot player it also shows that
    /// player's balloon. The balloon array is indexed by local seat: 1 right, 2 top, 3 left; seat 0
    /// is the local player and has none.
    /// </summary>
    private void ChatPanel_OnChatHandlerReceived(Chat lastChat)
    {
        if (!goChatPanel.activeSelf)
        {
            if (lastChat.chatType == 2 || lastChat.chatType == 1)
            {
                int unreadCount = Constants.allChats.Where(c => !c.isRead).Count();
                if (unreadCount > 0)
                {
                    goUnreadBoardChatNotification.SetActive(true);
                    txtUnreadBoardChatCount.text = unreadCount.ToString();

                    Profile p = Constants.GetProfileByUsername(lastChat.zenvonoUserName);
                    if (lastChat.chatType == 2 && lastChat.tableId == Constants.tableData.tableId)
                    {
                        if (p != null && !p.isBot && Constants.tableData.IsPlayerInTable(p.un))
                        {
                            GameObject[] chatBaloons = new GameObject[] {  null, goRightPlayerChatBaloon,goTopPlayerChatBaloon, goLeftPlayerChatBaloon};
                            for (int i = 0; i < 4; i++)
                            {
                                int localIndex = GetLocalIndex(i);
                                if (localIndex == 0) continue;
                                Profile player = Constants.tableData.GetPlayerByPosition(i);
                                if (player != null && p.un == player.un)
                                {
                                    var chatBaloon = chatBaloons[localIndex].GetComponent<ChatBaloon>();
                                    chatBaloon.Show(lastChat.chatMessage);
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    public void OnProfileReceived(string[] messageData)
    {
        profilePop.OnProfileReceived(messageData);
    }

    /// <summary>
    /// index is a local seat. The loop turns it into the table position whose local index matches,
    /// then asks the server for that player's profile.
    /// </summary>
    public void OnProfileButtonPressed(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            int localIndex = GetLocalIndex(i);
            if (localIndex == index)
            {
                index = i;
                break;
            }
        }
        Profile p = Constants.tableData.GetPlayerByPosition(index);
        if (p != null)
        {
            SocketController.getInstance().SendProfileRequest(p.un);
        }
    }

    public void OnSendGiveUpRequest()
    {
    }

    /// <summary>
    /// Each seat with a player starts at MatchLenght; an empty seat gets an empty nick and -1.
    /// Listeners are notified once after every seat is set.
    /// </summary>
    public void InitScoreboard()
    {
        for (int i = (int)JoinType.SOUTH; i <= (int)JoinType.WEST; i++)
        {
            Profile p = Constants.tableData.GetPlayerByType((JoinType)i);
            if (p != null)
            {
                Scoreboard.main.SetPlayerScore(p.GetNick(), Constants.tableData.MatchLenght, (JoinType)i);
            }
            else
            {
                Scoreboard.main.SetPlayerScore(string.Empty, -1, (JoinType)i);

            }
            
        }

        if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
    }

    /// <summary>
    /// Redraws starting scores only for this table, before play starts and on the first loading
    /// turn, so a running match's scores are left alone.
    /// </summary>
    private void HandleTableOptionsChanged(int tableId)
    {
        if (Constants.tableData != null && Constants.tableData.tableId == tableId && gameModel.IsFirstLoadingTurn && gameModel.state != GameModel.GameStatus.Playing)
        {
            BoardManager.instance.InitScoreboard();
        }


    }

    /// <summary>
    /// The value holds four '='-separated groups in the order North, South, West, East, and the
    /// first '|' field of each group is that seat's score. Example: "5|a=7|b=3|c=9|d" gives North
    /// 5, South 7, West 3, East 9. A seat with no player gets the nick "-1". Any parse error is
    /// swallowed, leaving the seats already set changed and raising no update event.
    /// </summary>
    public void ParseScoreInfo(string parsedVal)
    {
        try
        {
            string[] users = parsedVal.Split('=');

            string[] user = users[0].Split('|');
            Profile player = Constants.tableData.GetNorthPlayer();
            if (player != null)
                Scoreboard.main.SetPlayerScore(player.GetNick(), int.Parse(user[0]), JoinType.NORTH);
            else Scoreboard.main.SetPlayerScore("-1", int.Parse(user[0]), JoinType.NORTH);

            user = users[1].Split('|');
            player = Constants.tableData.GetSouthPlayer();
            if (player != null)
                Scoreboard.main.SetPlayerScore(player.GetNick(), int.Parse(user[0]), JoinType.SOUTH);
            else Scoreboard.main.SetPlayerScore("-1", int.Parse(user[0]), JoinType.SOUTH);

            user = users[2].Split('|');
            player = Constants.tableData.GetWestPlayer();
            if (player != null)
                Scoreboard.main.SetPlayerScore(player.GetNick(), int.Parse(user[0]), JoinType.WEST);
            else Scoreboard.main.SetPlayerScore("-1", int.Parse(user[0]), JoinType.WEST);

            user = users[3].Split('|');
            player = Constants.tableData.GetEastPlayer();
            if (player != null)
                Scoreboard.main.SetPlayerScore(player.GetNick(), int.Parse(user[0]), JoinType.EAST);
            else Scoreboard.main.SetPlayerScore("-1", int.Parse(user[0]), JoinType.EAST);

            if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
        }
        catch (Exception)
        {

        }
        
    }

    /// <summary>
    /// Keeps a seat's existing score when a player sits down. Only an empty-seat marker of -1 is
    /// replaced by the match length.
    /// </summary>
    public void AddScoreboard(string nick,JoinType jType)
    {
        int score = Scoreboard.main.GetScore(jType);
        if(score == -1)
        {
            score = Constants.tableData.MatchLenght;
        }
            
        Scoreboard.main.SetPlayerScore(nick, score, jType);

        if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
    }

    public void RemoveScoreboard(JoinType jType)
    {
        Scoreboard.main.removeScore(jType);
        if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
    }

    /// <summary>
    /// Builds 24 comma-separated rack key codes for the finish message, writing "0" for an empty
    /// slot and for the slot being dragged. Example: a stone with code 12 in slot 0 and nothing
    /// else gives "12,0,0,…,0" with 23 commas.
    /// </summary>
    string GetIstakaString()
    {
        int heldIndex = -1;
        if (holdedSlot != null)
        {
            heldIndex = holdedSlot.index;
        }
        string retVal = string.Empty;
        for (int i = 0; i < 24; i++)
        {
            if (slots[i].stone != null && i != heldIndex)
            {
                retVal += slots[i].stone.stone.GetKeyCode();
            }
            else
            {
                retVal += "0";
            }
            if (i < 23)
            {
                retVal += ",";
            }

        }
        return retVal;
    }

    /// <summary>
    /// True only for a real stone matching the okey's colour and value. Stones marked fake or
    /// carrying key code 53 do not count, even when they have been given the okey's colour and
    /// value.
    /// </summary>
    private bool IsOkey(Stone stone)
    {
        return !stone.isFake && stone.GetKeyCode() != 53 && stone.color == gameStateManager.Peek().okey.color && stone.value == gameStateManager.Peek().okey.value;
    }
    /// <summary>
    /// Splits the rack into groups of consecutive occupied slots, closing a group at each empty
    /// slot and at the row ends, slots 11 and 23. Each group must pass IsDoublePerValid. The slot
    /// being dragged counts as empty. Example: stones in 0,1 and 3,4 form two groups of two.
    /// </summary>
    private bool CanEndDouble()
    {
        bool ilgiliPer = false;
        List<Stone> tempPer = new List<Stone>();
        for (int i = 0; i < 24; i++)
        {
            int heldIndex = -1;
            if (holdedSlot != null)
            {
                heldIndex = holdedSlot.index;
            }
            if (slots[i].stone != null && i != heldIndex)
            {
                if (!ilgiliPer)
                {
                    ilgiliPer = true;
                    tempPer = new List<Stone>();
                }
                tempPer.Add(slots[i].stone.stone);
                if (i == 11 || i == 23)
                {
                    ilgiliPer = false;
                    if (!IsDoublePerValid(tempPer))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (ilgiliPer)
                {
                    ilgiliPer = false;
                    if (!IsDoublePerValid(tempPer))
                    {
                        return false;
                    }
                }
            }
        }
        return true;

    }

    /// <summary>
    /// A group passes only with exactly two stones. A pair containing an okey passes whatever the
    /// other stone is; otherwise both stones must match in colour and value.
    /// </summary>
    private bool IsDoublePerValid(List<Stone> perList)
    {
        if (perList.Count != 2)
        {
            return false;
        }
        else
        {
            if (!IsOkey(perList[0]) && !IsOkey(perList[1]))
            {
                if (perList[0].color != perList[1].color)
                {
                    return false;
                }

                if (perList[0].value != perList[1].value)
                {
                    return false;
                }
            }

        }
        return true;

    }

    /// <summary>
    /// Same grouping as CanEndDouble, with gaps and the row ends 11 and 23 closing a group, but
    /// each group must pass IsPerValid.
    /// </summary>
    private bool CheckCanEndNormal()
    {
        bool ilgiliPer = false;
        List<Stone> tempPer = new List<Stone>();
        for (int i = 0; i < 24; i++)
        {
            int heldIndex = -1;
            if (holdedSlot != null)
            {
                heldIndex = holdedSlot.index;
            }
            if (slots[i].stone != null && i != heldIndex)
            {
                if (!ilgiliPer)
                {
                    ilgiliPer = true;
                    tempPer = new List<Stone>();
                }
                tempPer.Add(slots[i].stone.stone);
                if (i == 11 || i == 23)
                {
                    ilgiliPer = false;
                    if (!IsPerValid(tempPer))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (ilgiliPer)
                {
                    ilgiliPer = false;
                    if (!IsPerValid(tempPer))
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A group of three or more is valid when it is a same-value set of different colours or a
    /// same-colour run.
    /// </summary>
    private bool IsPerValid(List<Stone> perList)
    {
        if (perList.Count < 3)
        {
            return false;
        }
        if (IsPerColor(perList))
        {
            return true;
        }
        return IsPerStraight(perList);
    }

    /// <summary>
    /// Anchors the run on the first stone among the first three that is not an okey; k is the index
    /// after it. An anchor of value 1 at index 1, or of value 2 at index 2, fails, because the
    /// okeys before it would have to stand for 0 or below.
    /// </summary>
    private bool IsPerStraight(List<Stone> perList)
    {
        List<int> DegisenIndexler = new List<int>();
        Stone okey = gameStateManager.Peek().okey;
        bool retVal = true;

        int renk;
        int deger;
        int k;
        if (!IsOkey( perList[0]))
        {
            renk = perList[0].color;
            deger = perList[0].value;
            k = 1;

        }
        else if (!IsOkey(perList[1]))
        {
            renk = perList[1].color;
            deger = perList[1].value;
            k = 2;
            if(deger == 1)
            {
                return false;
            }
        }
        else
        {
            renk = perList[2].color;
            deger = perList[2].value;
            k = 3;
            if (deger == 2)
            {
                return false;
            }
        }

        // Code 53 stones are set to the okey's colour and value, which they also carry on the rack.
        // The indices are recorded so that the values can be restored below.
        if(perList[k-1].GetKeyCode() == 53)
        {
            DegisenIndexler.Add(k-1);
            perList[k-1].value = okey.value;
            perList[k-1].color = okey.color;
            perList[k-1].isFake = true;
        }

        // deger is the value each next stone must have. An okey may stand for any value up to 14,
        // and a real stone may differ only when it is a 1 ending the run after 13. Example: red
        // 12, red 13, red 1 passes, because at i = 2 deger is 14 and the stone is the last.
        for (int i = k; i < perList.Count; i++)
        {
            if(perList[i].GetKeyCode() == 53)
            {
                DegisenIndexler.Add(i);
                perList[i].value = okey.value;
                perList[i].color = okey.color;
                perList[i].isFake = true;
            }
            deger++;
            if (renk != perList[i].color && !IsOkey( perList[i]))
            {
                retVal = false;
                break;
            }
            if (deger != perList[i].value)
            {
               if (IsOkey( perList[i]))
                {
                    if (deger > 14)
                    {
                        retVal = false;
                        break;
                    }

                }
                else if (!(deger == 14 && perList[i].value == 1 && i == perList.Count - 1))
                {
                    retVal = false;
                    break;
                }
            }
        }

        // Code 53 stones are restored to the okey's colour and value, as the rest of the rack code
        // reads them (sorting, the next check). isFake stays set.
        for (int i = 0; i < DegisenIndexler.Count; i++)
        {
            perList[DegisenIndexler[i]].value = okey.value;
            perList[DegisenIndexler[i]].color = okey.color;
        }
        return retVal;
    }

    /// <summary>
    /// A set needs three or four stones, and every pair of non-okey stones must have different
    /// colours and equal values. Example: blue 5, red 5 and an okey pass; blue 5, blue 5, red 5
    /// fail.
    /// </summary>
    private bool IsPerColor(List<Stone> perList)
    {
        List<int> DegisenIndexler = new List<int>();
        Stone okey = gameStateManager.Peek().okey;
        bool retVal = true;
        if (perList.Count < 3 || perList.Count > 4)
        {
            retVal = false;
        }
        else
        {
            for (int i = 0; i < perList.Count; i++)
            {

                for (int j = 0; j < perList.Count; j++)
                {
                    if(perList[0].GetKeyCode() == 53)
                    {
                        DegisenIndexler.Add(0);
                        perList[0].value = okey.value;
                        perList[0].color = okey.color;
                        perList[0].isFake = true;
                    }

                    if (i != j)
                    {
                        if (perList[i].color == perList[j].color && !IsOkey( perList[i]) && !IsOkey( perList[j]))
                        {
                            retVal = false;
                            break;

                        }

                        if (perList[i].value != perList[j].value && !IsOkey(perList[i]) && !IsOkey(perList[j]))
                        {
                            retVal = false;
                            break;

                        }
                    }
                }

            }
        }
        for (int i = 0; i < DegisenIndexler.Count; i++)
        {
            perList[DegisenIndexler[i]].value = okey.value;
            perList[DegisenIndexler[i]].color = okey.color;
        }
        return retVal;
    }

    /// <summary>
    /// data[0] is the table id, and each later entry is "username=winner flag=points". Points of
    /// "&amp;1" mark a round where no score changes; it builds a message from the flag and stops
    /// reading. Otherwise each winner's name and points go to the slot matching the entry's order.
    /// Timers are stopped before the game-over panel is shown.
    /// </summary>
    private void OnGameEndedReceived(string[] data)
    {
        int tableId = int.Parse(data[0]);

        if(tableId == Constants.tableData.tableId)
        {
            for (int i = 0; i < timers.Length; i++)
            {
                timers[i].StopTimer();
                timers[i].gameObject.SetActive(false);
            }
            string[] winners = new string[4];
            string[] pointList = new string[4];
            string playersDraw = string.Empty;
            for (int i = 1; i < data.Length; i++)
            {
                string[] score = data[i].Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                int index = 0;
                Profile p = Constants.GetProfileByUsername(score[index++]);
                string winnerStr = score[index++];
                string pointStr = score[index++];
                if (pointStr.Equals("&1"))
                {
                    playersDraw =  "Oyunu " + (("w").Equals(winnerStr) ? "herkes kazandı." : "kimse kazanamadı.") +"\nKimsenin puanında bir değişiklik olmamıştır.";
                    break;
                }
                p.wonLastMatch = "w".Equals(winnerStr, StringComparison.InvariantCultureIgnoreCase);
                if (p.wonLastMatch)
                {
                    winners[i - 1] = p.un;
                    pointList[i - 1] = pointStr;
                }
            }
            gameModel.state = GameModel.GameStatus.GameOver;
            GUIManager.Instance.GetMenuPanel().GameOver(winners, pointList, playersDraw,true);
        }
    }

    public void setDouble(bool val)
    {
        mIsDouble = val;
    }

    public bool isDouble()
    {
        return mIsDouble;
    }

    /// <summary>
    /// Field 1 of the announcement is the username of the player who went double.
    /// </summary>
    private void OnGoDoubleAnnounceReceived(string[] gdInfo)
    {
        goDoubleAnnounce(gdInfo[1], true);
    }

    /// <summary>
    /// Called when someone has pressed GO DOUBLE button. Shows or hides the GD panel
    /// </summary>
    /// <param name="username">Name of the player who pressed the button</param>
    /// <param name="show">Should the panel be closed or shown</param>
    /// <param name="val">(true ise pressed button 'Bana Artık Çifte Geri Bogma Yok' hides the panel)</param>
    public void goDoubleAnnounce(string username, bool show, bool val = true)
    {
        try
        {
            JoinType jt = Constants.tableData.GetSideByPlayerName(username);
            if (jt == JoinType.NONE) return;

            // The table position indexes hands, which gameOver later reads to double the penalty
            // for that player.
            int index = TableData.ConvertJoinTypeToPosition(Constants.tableData.GetSideByPlayerName(username));
            Hand h = hands[index];

            //true ise pressed button 'Bana Artık Çifte Geri Bogma Yok' hides the panel
            h.setGoingDouble(val);
            // Only the local player's own announcement changes the board-wide double flag that
            // DropOffStone checks before a normal finish.
            if (username.Equals(Constants.profile.un))
            {
                setDouble(val);
            }
            GUIManager.Instance.GetMenuPanel().AnnounceDouble(index, username, show, val);

        }
        catch (Exception e)
        {
            Tools.LogError("goDoubleAnnounce error " + e.Message, null, true);
        }

    }

    /// <summary>
    /// The first call moves the model to Playing, advances the game id and sets the drag block to
    /// 0, unlocking dragging. Later calls while already playing only refresh the user panel.
    /// GetInfoRequired also calls this after a resume.
    /// </summary>
    private void OnGameStartedReceived(string x)
    {
        Tools.Log("ON GAME STARTED RECEIVED", true);
        gameStarting = false;
        if (gameModel.state != GameModel.GameStatus.Playing)
        {
            gameModel.state = GameModel.GameStatus.Playing;
            gameModel.SetIncreaseGameId();
            BoardManager.IsBlockingStoneDrag = 0;
            GUIManager.Instance.GetMenuPanel().GameStartReceieved();
            AudioAssistant.Shot("Deskbell");
        }
        else
        {
            GUIManager.Instance.GetMenuPanel().RefreshUserPanel();
        }


    }
    /// <summary>
    /// The server's restart signal restarts the countdown of whoever's turn it is.
    /// </summary>
    void OnRestartCounterReceived(string dump)
    {
        UpdateTimers();
    }



    /// <summary>
    /// Resumes the current player's timer, located through their local seat.
    /// </summary>
    void OnSendResumeGameReceived(string[] commandData)
    {
        int localIndex = GetLocalIndex(gameStateManager.Peek().currentPlayer);
        timers[localIndex].ResumeTime(Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Arms the same 5-second start countdown as FirstLoad and marks the model ready to start.
    /// </summary>
    private void OnGameStartingReceived(string x)
    {
        gameStartTime = Time.time + 5;
        gameStarting = true;
        gameModel.state = GameModel.GameStatus.Ready_To_Start;
    }
    
    /// <summary>
    /// For this table only, the new player's score is kept or set to the match length and the menu
    /// is told. During play the current timer is paused, and the flag passed says whether the
    /// joining seat is the one whose turn it is.
    /// </summary>
    private void OnPlayerJoinedTable(int tableId, string username, int joinType)
    {
        if (tableId == Constants.tableData.tableId && joinType != (int)JoinType.NONE)
        {
            Profile p = Constants.GetProfileByUsername(username);
            AddScoreboard(p.GetNick(), (JoinType)joinType);
            GUIManager.Instance.GetMenuPanel().PlayerJoined(username != Constants.profile.un, p.GetNick());

            if (Constants.profile.un != username && gameModel.state == GameModel.GameStatus.Playing)
            {
                timers[GetLocalIndex(gameStateManager.Peek().currentPlayer)].PauseTimer(gameStateManager.Peek().currentPlayer == TableData.ConvertJoinTypeToPosition((JoinType)joinType));
            }

            // The sit sound plays when someone else sits, or when the local player sits at a table
            // they do not own.
            if ((joinType != (int)JoinType.NONE && username != Constants.profile.un) || 
                        (username == Constants.profile.un && Constants.tableData.Owner != Constants.profile.un))
            {
                AudioAssistant.Shot("SitBoardSound");
            }
        }
    }

    

    /// <summary>
    /// With a join type of NONE, only the local player's own departure matters: it records why the
    /// board is being left and loads the menu scene. Any other departure clears the seat's score,
    /// cancels a pending start countdown and, during play, pauses the current timer, flagging
    /// whether the leaver is the current player. With no table data, the board is left when the
    /// leaver is the local player or a game is running.
    /// </summary>
    private void OnPlayerLeftTable(int tableId, JoinType joinType, string username, string nick, bool isKicked)
    {

        try
        {
            Tools.Log("PLAYER LEFT TABLE " + username + "       myusername " + Constants.profile.un, true);
            if (Constants.tableData != null)
            {
                //eger o anki tableId ile  sunucudan gelen tableId ayni degilse  
                if (Constants.tableData.tableId != tableId)
                {
                    return;
                }

                if (joinType == JoinType.NONE)
                {
                    if(Constants.profile.un.Equals(username))
                    {
                        // ben cikiyorsam  tables ekranina yonlendirilirim
                        GameModel.clickedToLeaveBoardWithAction = isKicked ? "Back_To_Tables_By_Kicked" : "Back_To_Tables";
                        PlayerLeftTableProcess(false, isKicked);
                    }
                    
                    return;
                }

                RemoveScoreboard(joinType);
                gameStarting = false;

                 if(gameModel.state == GameModel.GameStatus.Ready_To_Start)
                {
                    gameModel.state = GameModel.GameStatus.Waiting_Opponents;
                }
                GUIManager.Instance.GetMenuPanel().PlayerLeft(Constants.profile.un.Equals(username) == false, Constants.GetProfileByUsername(username).GetNick());

                if (gameModel.state == GameModel.GameStatus.Playing)
                {
                    if (gameStateManager.Peek().currentPlayer == TableData.ConvertJoinTypeToPosition(joinType))
                    {
                        timers[GetLocalIndex(gameStateManager.Peek().currentPlayer)].PauseTimer(true);
                    }
                    else
                    {
                        timers[GetLocalIndex(gameStateManager.Peek().currentPlayer)].PauseTimer(false);
                    }
                }

            }//Eger kendi username ile ayni ise veya oyun devam ediyorsa oyundan cikacagiz ve tables menuye donecegiz
            else if (Constants.profile.un.Equals(username) || 
                    (gameModel != null && gameModel.state == GameModel.GameStatus.Playing)) 
            {
                ChatPanel.clearTableChats(tableId, int.Parse(Constants.lastConnectedRoom.roomId));
                PlayerLeftTableProcess(false, isKicked);
                
            }
            
        }
        catch (Exception ex)
        {
            Tools.LogError("BoardManager OnPlayerLeftTable Error " + ex.Message, null, true);
        }

        
    }

    /// <summary>
    /// Only a pause is recorded here. The flag is cleared by HandleLastInfoRequired when the resume
    /// snapshot arrives.
    /// </summary>
    public void ApplicationPaused(bool pauseStatus)
    {
        Tools.Log("Board ApplicationPaused " + pauseStatus,true);
        if (pauseStatus)
        {
            isPaused = true;
        }
    }

    /// <summary>
    /// messageData[1] is cut at the first "==" and split on '='. Field 0 is the action type, which
    /// is also read as formerAction, so dataCount starts at 1. Example: "5=30=true=false" gives
    /// action 5, stone code 30, withDouble "true" and doubleOrNormal "false".
    /// </summary>
    private void OnUserActionReceived(string[] messageData)
    {
        Tools.Log("OnUserActionReceived",true);
        string type = messageData[0];

        string[] userActionInfo = messageData[1].Split(new string[] { "==" }, StringSplitOptions.None)[0].Split('=');
        int actionType = int.Parse(userActionInfo[0]);
        int dataCount = 0;
        int formerAction = int.Parse(userActionInfo[dataCount++]);

        // Action types below 2 report a discard; field 1 is the stone code. If another player
        // acted, their move is animated. If the local player's turn is being closed, a stone not
        // yet sent is sent automatically. Either way EndTurn advances the turn and the timers
        // restart.
        if (actionType < 2)
        {
            int clickedCard = int.Parse(userActionInfo[1]);
            if (gameStateManager.Peek().currentPlayer != Constants.playersPositionOnTable)
            {
                int localIndex = GetLocalIndex( gameStateManager.Peek().currentPlayer);
                // collectableStones[seat] holds the discards that seat may collect, so a stone the
                // current player took from the previous player is popped from their own collect
                // area and flies to their seat.
                if (actionType == CardActions.TAKEN_FROM_PLAYER)
                {
                    StoneObject pickedStone = RemoveTopOneFromCollectableStones(localIndex);
                    pickedStone.targetPosition = seats[localIndex].transform.position;
                    pickedStone.destroy = true;
                }
                else if (actionType == CardActions.TAKEN_FROM_PILE)
                {
                    fakeStone.transform.position = pileSlot.transform.position;
                    fakeStone.targetPosition = seats[localIndex].transform.position;
                    gameStateManager.Peek().GetStoneFromMiddle();
                    remainingStoneText.text = gameStateManager.Peek().middle.Count.ToString();
                }
                Stone newCard = Stone.IntToStone(clickedCard);
				StoneObject stn = Instantiate (stonePrefab);
				stn.Initialize(newCard);
				stn.transform.SetParent(stoneArea.transform);
				stn.transform.localPosition = Vector3.zero;
				stn.transform.localScale = Vector3.one;
                stn.transform.position = seats[localIndex].transform.position;
                // The turn is advanced before the new discard is placed, so it goes to the collect
                // area of the next player, the seat that may pick it up. If that is the local
                // player, it also fills slot 25.
                gameStateManager.Peek().EndTurn();

                localIndex = GetLocalIndex(gameStateManager.Peek().currentPlayer);
                AddNewtoCollectableStone(localIndex, stn);
                
                stn.targetPosition = collectAreas[localIndex].transform.position;
                stn.transform.SetAsLastSibling();
                if(gameStateManager.Peek().currentPlayer == Constants.playersPositionOnTable)
                {
                    slots[25].SetStoneObject(stn);
                }

            }
            else
            {
                if (isHolding)
                {
                    pointerIndex = holdedSlot.index;
                    DropOffStone();
                }
                if (!gameStateManager.Peek().turnOver)
                {
                    Tools.Log("BY AUTOPLAY", true);
                    Tools.Log("BY AUTOPLAY CanSendStone "+ gameStateManager.Peek().CanSendStone(), true);
                    Tools.Log("BY AUTOPLAY PullType "+ gameStateManager.Peek().pullType, true);
                    // A stone collected from the previous player this turn is put back on that
                    // collect stack before the automatic discard, so the coroutine sends a stone
                    // from the rack state left after the return.
                    if (gameStateManager.Peek().CanSendStone() && gameStateManager.Peek().pullType == CardActions.TAKEN_FROM_PLAYER)
                    {                        
                        StoneObject takenStone = null;
                        Slot slot = slots.First(x => x.stone != null && x.stone.stone != null && x.stone.stone.instanceId == gameStateManager.Peek().takenStone.instanceId);
                        takenStone = slot.stone;
                        slot.SetStoneObject(null);
                        takenStone.transform.localPosition = Vector3.zero;
                        takenStone.transform.localScale = Vector3.one;
                        takenStone.targetPosition = slots[25].transform.position;
                        takenStone.transform.position = slots[25].transform.position;
                        takenStone.transform.SetAsLastSibling();
                        gameStateManager.Peek().PutStoneBackToCollection();
                        AddNewtoCollectableStone(GetLocalIndex(Constants.playersPositionOnTable), takenStone);

                    }


                    StartCoroutine("ForceToSendStoneWithAnim");
                }
                gameStateManager.Peek().EndTurn();
            }
            AudioAssistant.Shot("DropSound");
            if (gameStateManager.Peek().currentPlayer == Constants.playersPositionOnTable && !isPaused && UISettingsInGame.IsVibrationAllowed())
            {
                Handheld.Vibrate();
            }


            UpdateTimers();
        }

        // A gosterge show is applied at most once per round, through isGostergeShown, which
        // clearCommonObjects resets. Scores drop only when every seat is above 1. Otherwise, if
        // the local player showed it, they see a toast. Both cases return without touching the
        // turn.
        if (formerAction == GameModel.GOSTERGE && !isGostergeShown)
        {
            if (Scoreboard.main.GetScore(JoinType.NORTH) > 1 && Scoreboard.main.GetScore(JoinType.SOUTH) > 1 && Scoreboard.main.GetScore(JoinType.WEST) > 1 && Scoreboard.main.GetScore(JoinType.EAST) > 1)
            {
                int showPlayer = int.Parse(userActionInfo[dataCount++]);
                Scoreboard.main.decreaseAll( (JoinType)showPlayer, Constants.tableData.IsWithPartner);
                if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
                AudioAssistant.Shot("Gosterge");
                try
                {
                	string gostergePlayerNick = Constants.tableData.GetPlayerByType((JoinType)showPlayer).GetNick();

                    GUIManager.Instance.GetMenuPanel().AnnounceGosterge(gostergePlayerNick);
                }
                catch (Exception ex)
                {
                    Tools.LogError(ex.Message+": Gösterge Mesaji gösterilemedi..", null, true);
                }

                isGostergeShown = true;
            }
            else
            {
                // gosterge puanlarda yeterli degilse buraya girer
                try
                {
                	int showPlayer = int.Parse(userActionInfo[dataCount++]);
                	string gostergePlayerUn = Constants.tableData.GetPlayerByType((JoinType)showPlayer).un;
                    if (gostergePlayerUn.Equals(Constants.profile.un))
                    {
                        GUIManager.Instance.GetMenuPanel().ShowToastMessage("Bir oyuncunun puanı 1 olduğu için gösterge gösteremezsiniz.");
                    }
                    
                	
                }
                catch(Exception ex)
                {
                    Tools.LogError(ex.Message + ": Gösterge gösterilemedi..", null, true);
                }
            }
            return;
        }

        int stoneCode = int.Parse(userActionInfo[dataCount++]);
        // The remaining fields are the stone code, a withDouble text, doubleOrNormal and, when
        // present, the rack string and one more field. That last field is kept only for a
        // finishing action.
        bool withDouble = userActionInfo[dataCount++] == "true" ? true : false;
        bool withIstaka = false;
        string doubleOrNormal = userActionInfo[dataCount++];
        string istaka = string.Empty;
        if (userActionInfo.Length > dataCount)
        {
            istaka = userActionInfo[dataCount++];
        }
        string farketmezTasi = string.Empty;
        if (userActionInfo.Length > dataCount)
        {
            if (actionType == CardActions.PUT_PIECE_TO_FINISH)
            {
                farketmezTasi = userActionInfo[dataCount++];
            }
            else
            {
                string tempZeyilName = userActionInfo[dataCount++];
            }
        }


        // withIstaka ends up true unless doubleOrNormal is exactly "false". Example: "true" or any
        // other text gives true. The value is passed on as the double-finish flag.
        if(doubleOrNormal == "true")
        {
            withIstaka = true;
        }
        else if (doubleOrNormal == "false")
        {
            withIstaka = false;
        }
        else
        {
            withIstaka = true;
        }

        if(actionType == CardActions.PUT_PIECE_TO_FINISH)
        {
            showHand.SetHand(Constants.tableData.GetPlayerByPosition(gameStateManager.Peek().currentPlayer), istaka, stoneCode, farketmezTasi);
           
        }
        passbyValue(actionType, stoneCode, withIstaka);

    }

    /// <summary>
    /// A finishing action pauses the game and scores the round; finishing with the okey's own code
    /// doubles the penalty. If the match goes on, the round-over panel names the finisher. For
    /// other actions, an empty middle during play ends the round as a draw, and a turn sound plays
    /// when it becomes the local player's turn.
    /// </summary>
    private void passbyValue(int actionType, int stoneCode, bool withDouble)
    {
        bool withOkey = false;
        if (actionType == CardActions.PUT_PIECE_TO_FINISH)
        {
            if (stoneCode == gameStateManager.Peek().okey.GetKeyCode())
            {
                withOkey = true;
            }

            gameModel.state = GameModel.GameStatus.Paused;

            bool isPartyOver = gameOver(false, withOkey, withDouble, stoneCode);
            if (!isPartyOver)
            {
                GUIManager.Instance.GetMenuPanel().GameOver(new string[] { Constants.tableData.GetPlayerByPosition(gameStateManager.Peek().currentPlayer).un }, new string[] { string.Empty }, string.Empty, false);
            }
        }
        else if (actionType != CardActions.PUT_PIECE_TO_FINISH)
        {
            if (gameStateManager.Peek().middle.Count == 0 && gameModel.state == GameModel.GameStatus.Playing)
            {
                gameModel.state = GameModel.GameStatus.Paused;
                gameOver(true, false, false);
                return;
            }
            if (gameStateManager.Peek().currentPlayer == Constants.playersPositionOnTable)
            {
                AudioAssistant.Shot("TurnSound");
            }
        }
    }

    /// <summary>
    /// The base penalty is 2, or 4 for a double finish, and finishing with the okey doubles it.
    /// Example: a double finish with the okey costs each losing seat 8. With partners, both seats
    /// of the other pair lose the penalty. Without partners, every other seat loses it, doubled
    /// again for a seat whose hand is going double.
    /// </summary>
    bool gameOver(bool isDraw, bool withOkey, bool withDouble, int cardValue = -1)
    {
        int penalty = (withDouble ? 4 : 2);
        if (withOkey)
        {
            
            penalty *= 2;
            AudioAssistant.Shot("FinishOK");
        }
        else
        {
            AudioAssistant.Shot("ElBitiris");
        }
        
        
        if (!isDraw)
        {
            int multiplier;
            if (Constants.tableData.IsWithPartner) {
                if (TableData.ConvertPositionToJoinType(gameStateManager.Peek().currentPlayer) == JoinType.SOUTH || TableData.ConvertPositionToJoinType(gameStateManager.Peek().currentPlayer) == JoinType.NORTH) {
                    multiplier = 1;
                    Scoreboard.main.DecreaseScore(penalty * multiplier, JoinType.EAST);
                    Scoreboard.main.DecreaseScore(penalty * multiplier, JoinType.WEST);
                }
                else {
                    multiplier = 1;
                    Scoreboard.main.DecreaseScore(penalty * multiplier, JoinType.NORTH);
                    Scoreboard.main.DecreaseScore(penalty * multiplier, JoinType.SOUTH);
                }
            }
            else
            {
                JoinType jt = TableData.ConvertPositionToJoinType(gameStateManager.Peek().currentPlayer);
                multiplier = 1;
                for (int i = (int)JoinType.SOUTH; i <= (int)JoinType.WEST; i++)
                {
                    if ((int)jt != i)
                    {
                        multiplier = hands[TableData.ConvertJoinTypeToPosition((JoinType)i)].getGoingDouble() ? 2 : 1;
                        Scoreboard.main.DecreaseScore(penalty * multiplier, (JoinType)i);
                    }
                }
            }

            if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
        }

        else
        {
            GUIManager.Instance.ShowMessageWithLimit("Taş kalmadığı için oyun berabere bitmiştir", "Taş Kalmadı", null, "Tamam", 5f);
        }


        // The winners are read before clearNextRound and InitScoreboard, because InitScoreboard
        // resets every seat to the match length once the match is over.
        bool isPartyOver = false;
        string partyWinnerNick = string.Empty;

        if (checkPartyOver())
        {
            isPartyOver = true;

            partyWinnerNick = getWinnerNick();
        }
        else
        {
            // An analytics event is tracked through the Adjust SDK only when the match continues
            // to another round.
            com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent("ADJUST_EVENT_TOKEN");
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
        }

        clearNextRound();
        if(isPartyOver)
            InitScoreboard();
        return isPartyOver;
    }

    /// <summary>
    /// The match is over as soon as any seat's score falls below 1.
    /// </summary>
    bool checkPartyOver()
    {

        if(Scoreboard.main.GetScore(JoinType.NORTH) < 1
           || Scoreboard.main.GetScore(JoinType.SOUTH) < 1
           || Scoreboard.main.GetScore(JoinType.WEST) < 1
           || Scoreboard.main.GetScore(JoinType.EAST) < 1)
        {
            Tools.Log("IS PARTY OVER !!! ", true);
            return true;
        }
        Tools.Log("IS PARTY OVER DEGIL ", true);


        return false;
    }

    /// <summary>
    /// Joins the nicks of seated players whose score is still above 0 with " , ".
    /// </summary>
    string getWinnerNick()
    {
        string retVal = string.Empty;
        for (int i = (int)JoinType.SOUTH; i <= (int)JoinType.WEST; i++)
        {
            if (Scoreboard.main.GetScore((JoinType)i) > 0)
            {
                Profile p = Constants.tableData.GetPlayerByType((JoinType)i);
                if(p != null)
                {
                    if(!string.IsNullOrEmpty(retVal))
                    {
                        retVal += " , ";
                    }
                    retVal += p.GetNick();

                }
                

            }
        }
        Tools.Log("winner: " + retVal,true);
        return retVal;
    }

    /// <summary>
    /// All highlights are off on other players' turns. On the local turn the rack is always lit,
    /// the pile and collect highlights show while a stone can still be taken, and the discard
    /// highlight shows once it can be sent.
    /// </summary>
    public void UpdateShine()
    {
        GameState gameState = gameStateManager.Peek();
        if (gameState.currentPlayer != Constants.playersPositionOnTable)
        {
            toplamaShine.SetActive(false);
            ortaShine.SetActive(false);
            istakaShine.SetActive(false);
            sagShine.SetActive(false);
        }
        else
        {
            istakaShine.SetActive(true);
            if (gameState.CanGetStone())
            {
                toplamaShine.SetActive(true);
                ortaShine.SetActive(true);
                sagShine.SetActive(false);
            }
            else
            {
                toplamaShine.SetActive(false);
                ortaShine.SetActive(false);
                sagShine.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Applies only while playing. Data that is missing or not an integer is ignored, leaving the
    /// timer as it was.
    /// </summary>
    private void OnMobileAwakeReceived(string[] data)
    {
        try
        {
            if (gameModel == null || gameModel.state != GameModel.GameStatus.Playing) return;
            int elapsedMs = 0;
            if (data != null && data.Length > 0 && int.TryParse(data[0], out elapsedMs))
            {
                var timer = timers[GetLocalIndex(gameStateManager.Peek().currentPlayer)];
                timer.StopTimer();
                // elapsedMs is the time in milliseconds since the turn started. The timer resumes
                // with what is left of 40 seconds, and never goes below zero. Example: elapsedMs =
                // 12500 leaves 28.
                timer.StartTimer(Math.Max(0, 40 - (elapsedMs / 1000)));
            }
        }
        catch (Exception ex)
        {
            Tools.LogError("OnMobileAwakeReceived ex" + ex.Message + "  data:" + data, null, true);
        }
    }
    /// <summary>
    /// The snapshot is applied only on success. A pause before it arrives turns off the rack
    /// rebuild in GetInfoRequired for this and later snapshots.
    /// </summary>
    void HandleLastInfoRequired(bool success, string[] data)
    {
        if(isPaused)
        {
            firstInfoRequired = false;
            isPaused = false;
        }
        if (success)
        {
            GetInfoRequired(data);
        }
    }

    /// <summary>
    /// Rebuilds the board from a resume snapshot, with comma-separated fields in messageData[1].
    /// The gosterge code is the seventh field from the end. Then come four hands, two middle lists
    /// and four collected lists, each closed by -1. After them come cumulative points, the current
    /// player's join type, the counter, the pair scores, a command id, the double info and an
    /// optional last field.
    /// </summary>
    private void GetInfoRequired(string[] messageData)
    {


        if (gameModel == null)
        {
            return;
        }

        int score = int.Parse(messageData[0]);
        string[] parsedVal = messageData[1].Split(',');
        GameState state = null;

        if (gameStateManager == null)
        {
            gameStateManager = new Stack<GameState>();
            state = new GameState();
            state.boardManager = this;
            gameStateManager.Push(state);
        }
        else
        {
            state = gameStateManager.Peek();
        }

        GUIManager.Instance.GetMenuPanel().CPBottomCommands.SetActive(false);

        int gostergeCode = int.Parse(parsedVal[parsedVal.Length - 7]);
        Tools.Log("dispValue gostergeCode" + gostergeCode, true);
        gosterge.Initialize(Stone.IntToStone(gostergeCode));
        gosterge.transform.SetParent(goGostergeParent);
        gosterge.transform.SetAsFirstSibling();
        
        
        gosterge.transform.position = gostergeSlot.transform.position;
        gosterge.targetPosition = gostergeSlot.transform.position;

        // The okey is the gosterge's colour with the next value, wrapping 13 to 1. Example: a
        // gosterge of 13 makes 1 the okey.
        int okeyValue = gosterge.stone.value + 1;
        if (okeyValue == 14)
        {
            okeyValue = 1;
        }

        state.okey = new Stone(gosterge.stone.color, okeyValue, Stone.StoneToInt(gosterge.stone.color, okeyValue));
        int index = 0;
        int[][] handCodes = new int[4][];
        int val = 0;
        for (int i = 0; i < 4; i++)
        {
            List<int> perHand = new List<int>();
            val = int.Parse(parsedVal[index++]);
            while (val != -1)
            {
                perHand.Add(val);
                val = int.Parse(parsedVal[index++]);
            }
            handCodes[i] = perHand.ToArray();
        }

        // Selects this player's hand from the four in the snapshot: NORTH is 0 (the default),
        // SOUTH 1, WEST 2, EAST 3.
        int order = 0;
        JoinType joinType = TableData.ConvertPositionToJoinType(Constants.playersPositionOnTable);
        if (joinType == JoinType.SOUTH) { order = 1; }
        else if (joinType == JoinType.WEST) { order = 2; }
        else if (joinType == JoinType.EAST) { order = 3; }

        state.middle.Clear();
        List<int> middleList = new List<int>();

        try
        {
            for (int i = 0; i < 2; i++)
            {
                val = int.Parse(parsedVal[index++]);
                while (val != -1)
                {
                    middleList.Add(val);
                    state.AddStoneToMiddle(val);
                    val = int.Parse(parsedVal[index++]);
                }
            }

            remainingStoneText.text = state.middle.Count.ToString();
        }
        catch (Exception ex)
        {
            Tools.LogError("e3 err: " + ex,null,true);
        }

        int[][] collectedList = new int[4][];
        for (int i = 0; i < 4; i++)
        {
            List<int> collected = new List<int>();
            val = int.Parse(parsedVal[index++]);
            while (val != -1)
            {
                // Zero entries in a collected list are skipped.
                if (val != 0)
                {
                    collected.Add(val);
                    Stone changingStone = Stone.IntToStone(val);
                }
                val = int.Parse(parsedVal[index++]);
            }
            collectedList[i] = collected.ToArray();
        }

        ClearCollectableStones();
        for (int i = 0; i < collectedList.Length; i++)
        {
            // Maps the snapshot's collected-list order to table positions: list 0 is position 1,
            // list 1 is position 0, and lists 2 and 3 keep their number.
            int position = 0;
            if(i == 0)
            {
                position = 1;
            }
            else if(i == 1)
            {
                position = 0;
            }
            else if (i == 2)
            {
                position = 2;
            }
            else if (i == 3)
            {
                position = 3;
            }

            int localIndex = GetLocalIndex(position);

            if (collectedList[i].Length == 0)
            {
                continue;
            }
            // Only the last two codes of each list are shown, the last one on top ([0]). Example:
            // codes 4, 9, 17 show 17 on top with 9 beneath.
            for (int j = 0; j < collectableStones[localIndex].Length; j++)
            {
                if (collectedList[i].Length - 1 - j < 0) break;
                int tempCodeByServer = collectedList[i][collectedList[i].Length - 1 - j];
                Stone tempStone = state.GetStone(tempCodeByServer);
                StoneObject stn = Instantiate(stonePrefab);
                stn.Initialize(tempStone);
                stn.transform.SetParent(stoneArea.transform);
                stn.transform.localPosition = Vector3.zero;
                stn.transform.localScale = Vector3.one;
                collectableStones[localIndex][j] = stn;
                stn.transform.position = collectAreas[localIndex].transform.position;
                stn.targetPosition = collectAreas[localIndex].transform.position;
                collectableStones[localIndex][j] = stn;
            }
            if (collectableStones[localIndex][0] != null)
            {
                collectableStones[localIndex][0].transform.SetAsLastSibling();
            }
        }
        // Slot 25 mirrors the local player's top collectable stone, so it can be dragged onto the
        // rack.
        slots[25].SetStoneObject(collectableStones[GetLocalIndex(Constants.playersPositionOnTable)][0]);

        int cumulativePoint = int.Parse(parsedVal[index++]);

        int currentPlayer = int.Parse(parsedVal[index++]);
        state.currentPlayer = TableData.ConvertJoinTypeToPosition( (JoinType)currentPlayer);
        int counterVal = int.Parse(parsedVal[index++]);
        string pairScores = parsedVal[index++];
        ParseScoreInfo(pairScores);
        int commandId = int.Parse(parsedVal[index++]);
        string doubleInfo = parsedVal[index++];
        string redSecondsStr = string.Empty;
        if(parsedVal.Length > index)
        {
            redSecondsStr = parsedVal[index++];
        }
        
        // "-1" means no one went double. Otherwise the field lists join types separated by '|',
        // and each one is replayed without showing the panel.
        if (doubleInfo != "-1")
        {
            string[] doubles = doubleInfo.Split('|');
            for (int i = 0; i < doubles.Length; i++)
            {
                string username = Constants.tableData.GetPlayerByType((JoinType)int.Parse(doubles[i])).un;
                goDoubleAnnounce(username, false);
            }
        } 

        // Rack stones already on screen are matched by server code and kept where they are, and
        // each matched slot is used only once. Codes with no match get new stones in the first
        // empty rack slot.
        if (firstInfoRequired)
        {
            List<int> updatedSlotIndex = new List<int>();
            for (int i = 0; i < handCodes[order].Length; i++)
            {
                StoneObject stn = null;
                Slot s = slots.Take(24).FirstOrDefault(x => x.stone != null && x.stone.stone.codeByServer == handCodes[order][i] && !updatedSlotIndex.Contains(x.index));
                if(s != null)
                {
					stn = s.stone;
                }
                else
                {
                    Stone tempStone = state.GetStone(handCodes[order][i]);
                    stn = Instantiate(stonePrefab);
                    stn.Initialize( tempStone);
                    stn.transform.SetParent(stoneArea.transform);
                    stn.transform.localScale = Vector3.one;
                    s = slots.Take(24).First(x => x.stone == null);
                    s.SetStoneObject(stn);
                    stn.transform.localPosition = s.transform.position;
					stn.targetPosition = s.transform.position;
                }
                updatedSlotIndex.Add(s.index);
            }

            for(int i=0; i < 24; i++)
            {
                if (slots[i].stone != null && slots[i].stone.stone.keyCode == 53)
                {
                    slots[i].stone.stone.value = state.okey.value;
                    slots[i].stone.stone.color =state.okey.color;
                }
            }
            //true ise ben vericem
            if (Constants.playersPositionOnTable == state.currentPlayer && handCodes[order].Length == 15)
            {
                state.stoneTaken = true;
                state.takenStone = slots.Take(24).Last(x => x.stone != null).stone.stone;
            }
            UpdateShine();
            SiraliDiz();
        }

  
        // If the local player cannot take another stone and their pull came from another player,
        // the taken stone is returned to its collect stack.
        if(gameStateManager.Peek().currentPlayer == Constants.playersPositionOnTable && !gameStateManager.Peek().CanGetStone() && gameStateManager.Peek().pullType == CardActions.TAKEN_FROM_PLAYER)
        {
            gameStateManager.Peek().PutStoneBackToCollection();
        }
        OnGameStartedReceived(string.Empty);
        UpdateShine();
        UpdateTimers();

    }

    /// <summary>
    /// A fresh deal: a new state stack is built, and messageData[1] is the starting player's join
    /// type. The local hand is read from the message, followed by 45 middle stones in fields 59–103
    /// and four fields 104–107. The first of those four that is not code 53 becomes the gosterge
    /// and the rest go to the middle.
    /// </summary>
    private void OnDealHandReceived(string[] messageData)
    {
        GUIManager.Instance.GetMenuPanel().CPBottomCommands.SetActive(false);
        GUIManager.Instance.GetMenuPanel().goBtnCifteGit.SetActive(true);
        gameStateManager = new Stack<GameState>();
        GameState state = new GameState();
        state.boardManager = this; 
        gameStateManager.Push(state);
        state.currentPlayer = TableData.ConvertJoinTypeToPosition( (JoinType)(int.Parse(messageData[1])));
        // Remaps positions 1→3, 2→1 and 3→2, with 0 unchanged, for both this seat and the starter.
        int myBlock = Constants.playersPositionOnTable;
        if (myBlock == 1) myBlock = 3; else if (myBlock == 2) myBlock = 1; else if (myBlock == 3) myBlock = 2;
        int starterBlock = state.currentPlayer; if (starterBlock == 1) starterBlock = 3; else if (starterBlock == 2) starterBlock = 1; else if (starterBlock == 3) starterBlock = 2;
        // Deal offset: each seat owns a 14-stone block starting after the first two fields, at 2 +
        // myBlock*14, where myBlock is this seat's position remapped by the lines above. A seat
        // that acts after the starting player starts one stone later, because the starting
        // player's block holds 15. Example: myBlock = 2 and starterBlock = 1 gives start = 31.
        int start = 2 + myBlock * 14; if (starterBlock < myBlock) start++;
        int end = start + 14;
        // The starting player gets 15 stones and counts as having already drawn, with the last
        // dealt stone as the taken one.
        if (Constants.playersPositionOnTable == state.currentPlayer)
        {
            state.stoneTaken = true;
            end++;
        }

        for (int i = start; i < end; i++)
        {
            Stone stone = state.GetStone(int.Parse(messageData[i]));
            StoneObject stn = Instantiate(stonePrefab);
            stn.Initialize(stone);
            stn.transform.SetParent(stoneArea.transform);
            stn.transform.position = slots[i - start].transform.position;
            stn.transform.localScale = Vector3.one;
            slots[i - start].SetStoneObject( stn);
            stn.targetPosition = slots[i - start].transform.position;
            Tools.Log("keycode:" + stone.keyCode + "  color: " + stone.color + "  value:" + stone.value, true);
        }


        if (state.stoneTaken)
        {
            state.takenStone = slots[end-start-1].stone.stone;
            Tools.Log("StoneTaken " + state.takenStone.value + "  c:" + state.takenStone.color, true);
        }

        bool isGosterge = false;
        for (int i = 59; i < 104; i++)
        {
            state.AddStoneToMiddle(int.Parse(messageData[i]));
        }
        for (int i = 104; i < 108; i++)
        {
            int code = int.Parse(messageData[i]);
            if (code != 53 && !isGosterge)
            {

                isGosterge = true;
                gosterge.Initialize(Stone.IntToStone(code));
                gosterge.transform.SetParent(goGostergeParent);
                gosterge.transform.SetAsFirstSibling();
                gosterge.transform.position = gostergeSlot.transform.position;
                gosterge.targetPosition = gostergeSlot.transform.position;
                int okeyValue = gosterge.stone.value + 1;
                if (okeyValue == 14)
                {
                    okeyValue = 1;
                }
                state.okey = new Stone(gosterge.stone.color, okeyValue, Stone.StoneToInt(gosterge.stone.color, okeyValue));
            }
            else
            {
                state.AddStoneToMiddle(code);
            }

        }

        // Stones with key code 53 take on the okey's colour and value on the rack, so sorting and
        // finish checks read those.
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].stone != null && slots[i].stone.stone.keyCode == 53)
            {
                slots[i].stone.stone.value = state.okey.value;
                slots[i].stone.stone.color = state.okey.color;
            }
        }
        UpdateShine();
        UpdateTimers();
        gameModel.state = GameModel.GameStatus.Playing;



        remainingStoneText.text = state.middle.Count.ToString();
        SiraliDiz();
    }

    /// <summary>
    /// Hides all four timers and starts only the current player's, with 40 seconds.
    /// </summary>
    void UpdateTimers()
    {
        for (int i = 0; i < 4; i++)
        {
            timers[i].gameObject.SetActive(false);
        }
        timers[GetLocalIndex(    gameStateManager.Peek().currentPlayer)].StartTimer(40f);
    }

    /// <summary>
    /// When the local player's own timer runs out, a stone is sent on their behalf.
    /// </summary>
    public void LocalPlayerTimerEnd()
    {
        Tools.Log("LocalPlayerTimerEnd",true);
        if(gameStateManager.Peek().currentPlayer == Constants.playersPositionOnTable)
        {
            StartCoroutine("ForceToSendStoneWithAnim");
        }
    }

    public void CiftDiz()
    {
        StartCoroutine("CiftDizRoutine");
    }

    /// <summary>
    /// Sorts the rack, then lays matching pairs from the left, starting at slot 0 and leaving one
    /// slot gap after each pair (step 3). Lone stones fill from slot 23 downward. Example: pairs of
    /// 5s and 9s land in slots 0–1 and 3–4.
    /// </summary>
    IEnumerator CiftDizRoutine()
    {
        List<StoneObject> sortedList = new List<StoneObject>();
        for (int i=0; i < 24; i++)
        {
            if(slots[i].stone != null)
            {
                sortedList.Add(slots[i].stone);
                slots[i].SetStoneObject(null);
            }
        }
        SortStoneList(sortedList);

        int ciftPosition = 0;
        int tekPosition = 23;

        while (sortedList.Count > 0)
        {
            if(sortedList.Count > 1 && sortedList[0].stone.value == sortedList[1].stone.value && sortedList[0].stone.color == sortedList[1].stone.color)
            {
                slots[ciftPosition].SetStoneObject(sortedList[0]);
                slots[ciftPosition + 1].SetStoneObject(sortedList[1]);
                slots[ciftPosition].stone.targetPosition = slots[ciftPosition].transform.position;
                slots[ciftPosition + 1].stone.targetPosition = slots[ciftPosition + 1].transform.position;
                sortedList.RemoveAt(0);
                sortedList.RemoveAt(0);
                ciftPosition += 3;
            }
            else
            {
                slots[tekPosition].SetStoneObject(sortedList[0]);
                slots[tekPosition].stone.targetPosition = slots[tekPosition].transform.position;
                sortedList.RemoveAt(0);
                tekPosition--;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Skipped while a stone is held or an automatic send is animating, so it cannot move stones
    /// those paths still reference.
    /// </summary>
    public void SiraliDiz()
    {
        if (isHolding || forcingSendStoneAnimInUse) return;
        SiraliDizRoutine();
    }




    /// <summary>
    /// Takes every rack stone out, grouped by colour, which is used as an index, so colours are
    /// expected to be 0–3. Same-colour runs are laid from slot 0 with one gap after each.
    /// Same-value groups of three or more follow, and every stone not yet on the rack fills from
    /// slot 23 downward.
    /// </summary>
    private void SiraliDizRoutine()
    {
        var perler = new List<List<StoneObject>>();
        var intermediate = new Dictionary<int, List<StoneObject>>();
        List<StoneObject>[] renkler = new List<StoneObject>[4] { null, null, null, null };

        for (int i = 0; i < 24; i++)
        {
            if (slots[i].stone != null)
            {
                int color = slots[i].stone.stone.color;
                if (renkler[color] == null)
                {
                    renkler[color] = new List<StoneObject>();
                }
                renkler[color].Add(slots[i].stone);
                slots[i].SetStoneObject(null);
            }
        }

        int start = 0;
        int end = 23;
        var allColors = new List<StoneObject>();
		SortByNumber(renkler, perler);
        allColors = SortByColor(renkler, intermediate);
        

        for (int j = 0; j < 4; j++)
        {
            if (renkler[j] != null)
            {
                while (renkler[j].Count > 0)
                {
                    slots[end].SetStoneObject(renkler[j][0]);
                    slots[end].stone.targetPosition = slots[end].transform.position;
                    renkler[j].RemoveAt(0);
                    end--;
                }
            }
        }

        foreach (List<StoneObject> item in perler)
        {
            for (int j = 0; j < item.Count; j++)
            {
                // Runs are stored highest first by SortByNumber, so reading them back from the end
                // lays each run in ascending order.
                slots[start+j].SetStoneObject(item[item.Count-j-1]);
                slots[start + j].stone.targetPosition = slots[start + j].transform.position;
            }
            start += item.Count + 1;
        }

        foreach (KeyValuePair<int, List<StoneObject>> pairs in intermediate)
        {
            if (pairs.Value.Count == 0) continue;
            for (int j = 0; j < pairs.Value.Count; j++)
            {
                slots[start + j].SetStoneObject(pairs.Value[j]);
                slots[start + j].stone.targetPosition = slots[start + j].transform.position;
            }
            start += pairs.Value.Count + 1;
        }
        for (int i=0; i < allColors.Count; i++)
        {
            // Stones already placed through a value group are skipped; the match is by instanceId.
            bool renklerdeMi = slots.Take(24).Any(x => x.stone != null && x.stone.stone.instanceId == allColors[i].stone.instanceId);
            if(!renklerdeMi)
            {
                slots[end].SetStoneObject(allColors[i]);
                slots[end].stone.targetPosition = slots[end].transform.position;
                end--;
            }
        }

    }

    /// <summary>
    /// Empties every colour list into one list, then groups the stones by value. Groups with fewer
    /// than three stones are emptied but keep their key, and SiraliDizRoutine skips the empty ones.
    /// </summary>
    public List<StoneObject> SortByColor(List<StoneObject>[] renkler, Dictionary<int, List<StoneObject>> perler)
    {
        var butunRenkler = new List<StoneObject>();
        foreach (List<StoneObject> item in renkler)
        {
            if (item != null)
            {
                while (item.Count > 0)
                {
                    butunRenkler.Add(item[0]);
                    item.RemoveAt(0);
                }
            }
        }

        Tools.Log("butunRenkler.Count", true);
        for (int i = 0; i < butunRenkler.Count; i++)
        {
            int color = butunRenkler[i].stone.color;
            int value = butunRenkler[i].stone.value;

            if (perler.ContainsKey( value))
            {
                perler[value].Add(butunRenkler[i]);
            }
            else
            {
                perler.Add(value, new List<StoneObject>());
                perler[value].Add(butunRenkler[i]);
            }
        }

        foreach (KeyValuePair<int, List<StoneObject>> per in perler)
        {

            if(per.Value.Count < 3)
            {
                per.Value.Clear();
            }
        }
        return butunRenkler;
    }

    /// <summary>
    /// Sorts each colour list and walks it, with c counting the current run's length; 13 followed
    /// by 1 counts as consecutive. At a break, a run of three or more is cut out. At the last
    /// stone, a run of three or more is cut out including it. Example: 3, 4, 5, 9 yields the run
    /// [5, 4, 3] and leaves [9].
    /// </summary>
    public void SortByNumber(List<StoneObject>[] renkler, List<List<StoneObject>> perler)
    {
        for (int i = 0; i < renkler.Length; i++)
        {
            if (renkler[i] != null)
            {
                SortStoneList(renkler[i]);
                int c = 0;
                int j = renkler[i].Count;
                for(int k=0; k < renkler[i].Count; c++,k++)
                {
                    if(c > 0 && k >= 1)
                    {
                        if(renkler[i][k].stone.value != renkler[i][k-1].stone.value + 1 
                            && (renkler[i][k].stone.value != 1 || renkler[i][k-1].stone.value != 13))
                        {
                            // A duplicate inside a run is moved to the end of the list, so the run
                            // can continue. The counters step back so the same position is checked
                            // again. Not when the list already ends with that value (the okey and
                            // the false okeys can make three alike), which would repeat forever.
                            if (renkler[i][k].stone.color == renkler[i][k-1].stone.color && renkler[i][k].stone.value == renkler[i][k - 1].stone.value
                                && renkler[i][renkler[i].Count - 1].stone.value != renkler[i][k].stone.value)
                            {
                                StoneObject t = renkler[i][k];
                                renkler[i].RemoveAt(k);
                                renkler[i].Add(t);

                                k--;
                                c--;
                            }
                            else if (c >= 3)
                            {
                                List<StoneObject> per = new List<StoneObject>();
                                while (c > 0)
                                {
                                    k--;
                                    c--;
                                    per.Add(renkler[i][k]);
                                    renkler[i].RemoveAt(k);

                                }

                                perler.Add(per);
                                c = 0;

                            }
                            else
                            {
                                c = 0;
                            }
                            continue;
                        }
                        else if(k == renkler[i].Count - 1 && c >= 2)
                        {
                            List<StoneObject> per = new List<StoneObject>();
                            for(;c >= 0;c--)
                            {
                                per.Add(renkler[i][k]);
                                renkler[i].RemoveAt(k);
                                k--;
                            }
                            perler.Add(per);
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Exchange sort into ascending key-code order. Stones with key code 53 are ranked by the code
	/// of the colour and value they currently carry.
	/// </summary>
	void SortStoneList(List<StoneObject> stones)
    {
        for (int i = 0; i < stones.Count; i++)
        {
            for (int j = 0; j < stones.Count; j++)
            {
				int codeI = stones [i].stone.GetKeyCode();

				if (stones [i].stone.keyCode == 53) {
					codeI = Stone.StoneToInt (stones [i].stone.color, stones [i].stone.value);
				}
				int codeJ = stones [j].stone.GetKeyCode();
				if (stones [j].stone.keyCode == 53) {
					codeJ = Stone.StoneToInt (stones [j].stone.color, stones [j].stone.value);
				}

				if (codeI < codeJ) {
					StoneObject ekstra = stones [i];
					stones [i] = stones [j];
					stones [j] = ekstra;
				}
            }
        }
    }

    /// <summary>
    /// Drops all subscriptions before loading the menu scene, so no handler runs on a board being
    /// torn down; force and isKicked are only logged.
    /// </summary>
    public void PlayerLeftTableProcess(bool force, bool isKicked = false)
    {
        Tools.Log("PLAYER LEFT TABLE PROCESS force "+force+" isKicked:"+isKicked,true);
        UnsubscribeHandlers();
        UIManager.main.HideAll();
        SceneLoader.Instance.LoadScene(Constants.connectedWithPlayNow ? "MainMenu" : "TablesMenu");
    }

    //Called from GD Button
    public void OnClickedToCifteGit()
    {
        if (isDouble())
        {
            GUIManager.Instance.GetMenuPanel().goBtnCifteGit.SetActive(false);
            return;
        }

        GUIManager.Instance.ShowMessage("Çifte gitmek istediğinize emin misiniz?", "Uyarı",
            () => {
                SocketController.getInstance().SendCifteGit(Constants.tableData.tableId);
            }
            , "Tamam",
            () => {  }
            , "Iptal");
    }

    /// <summary>
    /// A stored ChatInactive value of 1 shows a notice instead of opening chat.
    /// </summary>
    public void OnClickedChatButton()
    {
        if (PlayerPrefs.GetInt("ChatInactive") == 1)
        {
            GUIManager.Instance.ShowMessage("Chat özelliğini devre dışı bıraktınız.", "Uyarı",
            null
            , "Tamam",
            null
            , "iptal");
        }
        else
        {
            goChatPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Marks the board as left for the tables list and lets GameManager search for another table.
    /// </summary>
    public void OnClickedChangeBoardRequest()
    {
        GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
        isFindingAnotherRoomRoutineActive = true;

        GameManager.Instance.StartCoroutine(GameManager.Instance.FindAnotherTableToSit());
    }

    /// <summary>
    /// In the first round the player is offered a sign-up that logs out. With no connection or no
    /// table data the menu scene loads directly. During play an exit dialog is shown, naming the
    /// player who would take over. In any other state the server is asked to remove the player.
    /// </summary>
    public void OnClickedLeaveBoardRequest()
    {
        if (Constants.isFirstRound) {
            GUIManager.Instance.ShowMessage("İlk eli tamamlamadan oyundan çıkmak ve gerçek oyuncularla oynamak için üye olmak istiyor musunuz?", "Uyarı",
            () => {
                Constants.isFirstRound = false;
                GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
                UISettings.LogOut();
            }
            , "Evet",
            () => {  }
            , "Hayır");
            return;
        }

        
        Tools.Log("OnClickedLeaveBoardRequest GameManager.Instance.IsConnected() "+ GameManager.Instance.IsConnected(),true);
        Tools.Log("OnClickedLeaveBoardRequest Constants.tableData = null " + (Constants.tableData == null ? "NULL ":"OK"), true);
        if (!GameManager.Instance.IsConnected() || Constants.tableData == null)
        {
            GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
            Tools.Log("OnClickedLeaveBoardRequest Load Scene", true);
            //Disconnected // Not connected to the server or tableData == null
            SceneLoader.Instance.LoadScene(Constants.connectedWithPlayNow ? "MainMenu" : "TablesMenu");
            return;
        }

        if (gameModel.state == GameModel.GameStatus.Playing)
        {
            if (isAudience(Constants.profile.un) == false)
            {
                try
                {
                    Profile kaptan = null;
                    // With partners, the player after the current turn is chosen, or the one
                    // before if that seat is empty or a bot. Without partners, the owner is
                    // chosen, or the player after the host when the local player is the owner. Any
                    // exception is swallowed and no exit request is sent.
                    if (Constants.tableData.IsWithPartner)
                    {
                        JoinType currentType = TableData.ConvertPositionToJoinType(gameStateManager.Peek().currentPlayer);
                        kaptan = Constants.tableData.GetPlayerByType(TableData.GetNextTurnType(currentType));
                        if (kaptan == null || kaptan.isBot)
                        {
                            kaptan = Constants.tableData.GetPlayerByType(TableData.GetPrevTurnType(currentType));
                        }
                    }
                    else
                    {
                        kaptan = Constants.tableData.GetPlayer(Constants.tableData.Owner); 
                        Tools.Log("OnClickedLeaveBoardRequest GetPlayer owner " + Constants.tableData.Owner + " isHost Null? "+ (kaptan == null), true);
                        if (kaptan != null && kaptan.un.Equals(Constants.profile.un))
                        {
                            kaptan = Constants.tableData.GetPlayerAfterHost();
                        }
                    }
                    if(kaptan == null)
                    {
                        Tools.Log("OnClickedLeaveBoardRequest host is NULL  owner:" + Constants.tableData.Owner,true);

                    }
                    else
                    {
                        Tools.Log("OnClickedLeaveBoardRequest ShowExitGameDialog owner:" + Constants.tableData.Owner + "  host"+ kaptan.un + " host isbot "+kaptan.isBot,true);
                    }
                    GUIManager.Instance.GetMenuPanel().ShowExitGameDialog(kaptan);
                }

                catch (Exception)
                {
                }
                return;
            }
        }
        
        GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
        ExitBoard();
        
        
    }

    private void OnStandupRequestHandled(int tableId, string requestedUser)
    {
        
        if (gameModel.state == GameModel.GameStatus.Ready_To_Start || gameModel.state == GameModel.GameStatus.Playing)
        {
            GUIManager.Instance.GetMenuPanel().ShowConfirmDialog(requestedUser, tableId);
        }
    }

    /// <summary>
    /// An accepted request confirms the leave with the server once the message is closed; a refusal
    /// only shows the message.
    /// </summary>
    private void OnStandUpAnswerHandled(int tableId, bool answer)
    {
        var message = answer ? "Puan kaybetmeden çıkma teklifiniz kabul edildi" : "Puan kaybetmeden çıkma teklifiniz kabul edilmedi";
        GUIManager.Instance.GetMenuPanel().ShowGameMessage(message, () =>
        {
            if (answer)
            {
                GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
                SocketController.getInstance().LeaveRequestConfirmed(tableId, "2");
            }
        });
    }

    /// <summary>
    /// Static, so it can be called without the singleton; it reads the table id straight from
    /// Constants.
    /// </summary>
    public static void ExitBoard()
    {
        SocketController.getInstance().ExitBoard("" + Constants.tableData.tableId);
    }

    /// <summary>
    /// Names the UI page to show: GameOver, the default page before the first game starts, or
    /// GameHud otherwise.
    /// </summary>
    public string GetCurrentGameUI()
    {
        string retval;

        if (gameModel.state == GameModel.GameStatus.GameOver)
        {
            retval = "GameOver";
        }
        else if (gameModel.state != GameModel.GameStatus.Playing && gameModel.IsFirstLoadingTurn)
        {
            retval = UIManager.main.defaultPage;
        }
        else
        {
            retval = "GameHud";
        }

        return retval;
    }

    private void PlayerLeftBoard(string requestType)
    {
    }

    bool isFindingAnotherRoomRoutineActive = false;
    #region Game Play
    /// <summary>
    /// Number of active blocks on dragging. The property clamps it at 0, so an extra decrement
    /// cannot go negative. Example: decrementing at 0 leaves 0.
    /// </summary>
    public static int _isBlockingStoneDrag = 0;
    public static int IsBlockingStoneDrag
    {
        get
        {
            return _isBlockingStoneDrag;
        }
        set
        {
            _isBlockingStoneDrag = value;
            if (_isBlockingStoneDrag < 0)
                _isBlockingStoneDrag = 0;
        }
    }
    
    /// <summary>
    /// Runs once per frame on mouse button 0. While blocked, a press is turned into a release, so a
    /// held stone drops. The raycast picks the first hit on layer 9 with a Slot. A double tap
    /// within 0.3 s on an okey in the rack turns it. A press starts a drag from the rack, from slot
    /// 25 or from the pile (the last two only while a stone can be taken), and a release calls
    /// DropOffStone.
    /// </summary>
    void Update()
    {
        bool mouseDown = false;
        bool mousePressed = false;
        bool mouseUp = false;
        Vector3 mousePos = new Vector3(-9999, -9999);

        mouseDown = Input.GetMouseButtonDown(0);
        mousePressed = Input.GetMouseButton(0);
        mouseUp = Input.GetMouseButtonUp(0);
        mousePos = Input.mousePosition;

        // A press while blocked becomes a release. With no press and no slot under the pointer, no
        // release is reported.
        if (IsBlockingStoneDrag > 0)
        {
            if(mouseDown || mousePressed)
                mouseUp = true;
            else if (pointerIndex == -1)
            {
                mouseUp = false;
            }
            mouseDown = false;
            mousePressed = false;
        }

        if (mousePressed || mouseDown)
        {
            pointerIndex = -1;
            PointerEventData ped = new PointerEventData(null);
            List<RaycastResult> results = new List<RaycastResult>();
            ped.position = Input.mousePosition;
            graphRaycaster.Raycast(ped, results);
            if(results.Count > 0)
            {
                for(int i=0; i < results.Count; i++)
                {
                    if(results[i].gameObject.layer == 9)
                    {
                        pointerIndex = results [i].gameObject.GetComponent<Slot> ().index;
                        break;
                    }
                }
            }
        }
        else if (!mouseUp)
        {
            pointerIndex = -1;
        }

        //Hızlı taş çevirme özelliği 
        if (mouseDown && pointerIndex < 24 && pointerIndex >= 0 && slots[pointerIndex].stone != null && IsOkey(slots[pointerIndex].stone.stone))
        {
            if(Time.time - lastClickedTime < 0.3f)
            {
                slots[pointerIndex].stone.Turn();
            }
            else
            {
                lastClickedTime = Time.time;
            }
        }

        

        if (isHolding && !mouseUp)
        {
            holdedSlot.stone.transform.position = mousePos;
        }

        //Down
        if (!isHolding && mouseDown && pointerIndex != -1 && slots[pointerIndex].stone != null)
        {

            if (pointerIndex < 24)
            {
                holdedSlot = slots[pointerIndex];
                isHolding = true;
                holdedSlot.stone.transform.SetAsLastSibling();
            }
            else if (pointerIndex == 25 && gameStateManager.Peek().CanGetStone())
            {
                holdedSlot = slots[pointerIndex];
				isHolding = true;
                holdedSlot.stone.transform.SetAsLastSibling();
			}
        }
        // A pile drag holds fakeStone in slot 24. The real stone is created only when it is
        // dropped onto the rack.
        if (!isHolding && mouseDown && pointerIndex == 24 && gameStateManager.Peek().CanGetStone())
        {
            holdedSlot = slots[pointerIndex];
            if (pointerIndex == 24)
            {
                holdedSlot.SetStoneObject(fakeStone);

                fakeStone.transform.position = pileSlot.transform.position;
                holdedSlot.stone.transform.SetAsLastSibling();
                isHolding = true;
            }
        }
        else
            if (isHolding && mouseUp)
        {
            DropOffStone();
        }
    }

    /// <summary>
    /// Plays the local turn on the player's behalf, guarded by forcingSendStoneAnimInUse against
    /// overlapping runs. A held stone is first dropped back. If a stone was already drawn, that
    /// taken stone is sent. Otherwise a stone is drawn from the middle, animated to the last empty
    /// rack slot and then to the discard slot before it is sent.
    /// </summary>
    IEnumerator ForceToSendStoneWithAnim()
    {
        if (forcingSendStoneAnimInUse)
        {
            yield break;
        }
        else
        {
            forcingSendStoneAnimInUse = true;
            if (isHolding)
            {
                pointerIndex = holdedSlot.index;
                DropOffStone();
            }

            Tools.Log("BY ForceToSendStoneWithAnim", true);
            Tools.Log("BY ForceToSendStoneWithAnim CanSendStone " + gameStateManager.Peek().CanSendStone(), true);
            if (gameStateManager.Peek().CanSendStone())
            {
                Tools.Log("BY ForceToSendStoneWithAnim takenStone inst id " + gameStateManager.Peek().takenStone.instanceId+" Contains? "+slots.Where(x => x.stone != null && x.stone.stone.instanceId == gameStateManager.Peek().takenStone.instanceId).Count(), true);
            }
            if (gameStateManager.Peek().CanSendStone())
            {
                StoneObject takenStone = null;
                Slot takenSlot = null;

                takenSlot = slots.First(x => x.stone != null && x.stone.stone != null && x.stone.stone.instanceId == gameStateManager.Peek().takenStone.instanceId);
                Tools.Log("BY ForceToSendStoneWithAnim takenSlot "+takenSlot.index,true);
                takenStone = takenSlot.stone;
                takenSlot.SetStoneObject(null);
                Tools.Log("ForceToSendStoneWithAnim CanSendStone takenSlot.stone:" + takenStone.stone.value + "  color:" + takenStone.stone.color, true);
                slots[26].SetStoneObject(takenStone);
                SocketController.getInstance().SendUserAction(Constants.tableData.tableId, gameStateManager.Peek().pullType, takenStone.stone.GetKeyCode());
                // Local seat 1 is the next player's collect area, which receives every stone the
                // local player discards.
                AddNewtoCollectableStone(1, takenStone);
                takenStone.targetPosition = slots[26].transform.position;
                gameStateManager.Peek().turnOver = true;
                autoPlayCount++;
                forcingSendStoneAnimInUse = false;
                if (autoPlayCount == 3)
                {
                    GameManager.Instance.StartCoroutine(GameManager.Instance.KickUserOutFromTable());
                }
                yield break;
            }
            else if (gameStateManager.Peek().CanGetStone())
            {
                fakeStone.transform.position = pileSlot.transform.position;
                fakeStone.targetPosition = pileSlot.transform.position;
                fakeStone.transform.SetAsLastSibling();
                Slot emptySlot = slots.Take(24).Last(x => x.stone == null);
                Vector3 emptySlotAsTarget = emptySlot.transform.position;
                fakeStone.targetPosition = emptySlotAsTarget;
                // Waits until the placeholder is within 10 units of the empty slot, then snaps it
                // there.
                while (Math.Abs(Vector3.Distance(emptySlotAsTarget, fakeStone.transform.position)) > 10)
                {
                    yield return null;
                }
                fakeStone.transform.position = emptySlotAsTarget;

                StoneObject stn = Instantiate(stonePrefab);
                stn.Initialize(gameStateManager.Peek().GetStoneFromMiddle());
				stn.transform.SetParent(stoneArea.transform);
                stn.transform.SetAsLastSibling();
                stn.transform.localScale = Vector3.one;
                stn.targetPosition = emptySlotAsTarget;
                stn.transform.position = emptySlotAsTarget;
                
                fakeStone.transform.position = new Vector3(-1000, -1000);
                fakeStone.targetPosition = new Vector3(-1000, -1000);
                remainingStoneText.text = gameStateManager.Peek().middle.Count.ToString();
                yield return null;
                stn.targetPosition = slots[26].transform.position;
                while (Math.Abs(Vector3.Distance(stn.targetPosition, stn.transform.position)) > 0.1f)
                {
                    yield return null;
                }
                
                Tools.Log("ForceToSendStoneWithAnim take and throw takenSlot.stone:" + stn.stone.value + "  color:" + stn.stone.color, true);
                slots[26].SetStoneObject(stn);
                SocketController.getInstance().SendUserAction(Constants.tableData.tableId, gameStateManager.Peek().pullType, stn.stone.GetKeyCode());
                AddNewtoCollectableStone(1, stn);
                gameStateManager.Peek().turnOver = true;
                autoPlayCount++;
                forcingSendStoneAnimInUse = false;
                if (autoPlayCount == 3)
                {
                    GameManager.Instance.StartCoroutine(GameManager.Instance.KickUserOutFromTable());
                }
               
            }
            
            
        }

        forcingSendStoneAnimInUse = false;

        yield return null;

    }

    private bool forcingSendStoneAnimInUse = false;
    /// <summary>
    /// Places the held stone where it was released, and returns true when a discard or finish was
    /// sent. validSlot is where the stone ends up; it falls back to the stone's own slot when the
    /// drop is not allowed.
    /// </summary>
    bool DropOffStone()
    {
        bool botDemez = false;
        StoneObject stn = holdedSlot.stone;
        int validSlot = pointerIndex;
        if (pointerIndex != -1 && pointerIndex < 24)
        {
            if (slots[pointerIndex].stone == null)
            {
                holdedSlot.SetStoneObject(null);
                slots[pointerIndex].SetStoneObject(stn);
            }
            else
            {
                if(pointerIndex != holdedSlot.index)
                {
                    int end = 11;
                    int start = 0;
                    if (pointerIndex > 11)
                    {
                        end = 23;
                        start = 12;
                    }

                    // Looks for the nearest free slot in the dropped-on row, checking right then
                    // left at each distance; the held stone's own slot counts as free. Stones
                    // shift one step toward it to open the target. Example: dropping on 5 with 4–6
                    // full and 7 empty shifts 6→7 and 5→6.
                    int lastNullSlot = 999;
                    for (int i = 0; i < 12; i++)
                    {
                        int index = pointerIndex + i;
                        if (index <= end && index >= start)
                            if (slots[index].stone == null || slots[index] == holdedSlot)
                            {
                                lastNullSlot = index;
                                break;
                            }
                        index = pointerIndex - i;
                        if (index <= end && index >= start)
                            if (slots[index].stone == null || slots[index] == holdedSlot)
                            {
                                lastNullSlot = index;
                                break;
                            }
                    }
                    if (lastNullSlot < 999)
                    {
                        StoneObject heldStone = holdedSlot.stone;
                        if (lastNullSlot > pointerIndex)
                        {
                            for (int i = lastNullSlot; i > pointerIndex; i--)
                            {
                                slots[i].SetStoneObject(slots[i - 1].stone);
                                slots[i].stone.targetPosition = slots[i].transform.position;
                            }
                        }
                        else
                        {
                            for (int i = lastNullSlot; i < pointerIndex; i++)
                            {
                                slots[i].SetStoneObject(slots[i + 1].stone);
                                slots[i].stone.targetPosition = slots[i].transform.position;
                            }
                        }

                        slots[pointerIndex].SetStoneObject(heldStone);
                        if (holdedSlot.stone == heldStone)
                        {
                            holdedSlot.SetStoneObject(null);
                        }
                    }
                    else
                    {
                        validSlot = holdedSlot.index;
                    }
                }
                
            }

        }
        else if (pointerIndex == 26 && gameStateManager.Peek().CanSendStone())
        {
            autoPlayCount = 0;
            holdedSlot.SetStoneObject(null);
            slots[pointerIndex].SetStoneObject(stn);
            SocketController.getInstance().SendUserAction(Constants.tableData.tableId, gameStateManager.Peek().pullType, stn.stone.GetKeyCode());
            AddNewtoCollectableStone(1, stn);
            gameStateManager.Peek().turnOver = true;
            botDemez = true;
        }
        else if (pointerIndex == 24 && gameStateManager.Peek().IsFirstTurn() && gameStateManager.Peek().IsMyturn && !isGostergeShown && gosterge.stone.GetKeyCode() == holdedSlot.stone.stone.GetKeyCode())
        {
            Tools.Log("Show gosterge",true);
            try
            {
                SocketController.getInstance().SendMessageToServer(Cmd.SEND_USER_ACTION, Constants.tableData.tableId + ";" + GameModel.GOSTERGE + "=" + (int)TableData.ConvertPositionToJoinType(gameStateManager.Peek().currentPlayer));
                validSlot = holdedSlot.index;
            }
            catch (Exception)
            {
                Tools.LogError("Can't send GOSTERGE user action", null, true);
            }
        }
        else if (pointerIndex == 24 && !isDouble() && gameStateManager.Peek().CanSendStone() && CheckCanEndNormal())
        {
            Tools.Log("Bitti normal",true);
            SocketController.getInstance().SendElBitti(Constants.tableData.tableId, holdedSlot.stone.stone.GetKeyCode(), false, GetIstakaString());
            botDemez = true;
        }
        else if (pointerIndex == 24 && gameStateManager.Peek().CanSendStone()  && CanEndDouble())
        {
            Tools.Log("Bitti double",true);
            SocketController.getInstance().SendElBitti(Constants.tableData.tableId, holdedSlot.stone.stone.GetKeyCode(), true, GetIstakaString());
            botDemez = true;
        }
        else
        {
            validSlot = holdedSlot.index;
        }

		stn.targetPosition = slots [validSlot].transform.position;
        // A stone moved off slot 25 is taken from the collection, given the okey's colour and
        // value if it carries key code 53, and popped from the local collect stack.
        if (validSlot != holdedSlot.index && holdedSlot.index == 25)
        {
            gameStateManager.Peek().GetStoneFromCollection( slots[validSlot].stone.stone);
            if(slots[validSlot].stone.stone.keyCode == 53)
            {
                slots[validSlot].stone.stone.color = gameStateManager.Peek().okey.color;
                slots[validSlot].stone.stone.value = gameStateManager.Peek().okey.value;
            }
            RemoveTopOneFromCollectableStones(GetLocalIndex(Constants.playersPositionOnTable));
        }
        else if (holdedSlot.index == 24)
        {
            if (validSlot != holdedSlot.index)
            {
                StoneObject stoneOfMiddle = Instantiate(stonePrefab);
                stoneOfMiddle.Initialize(gameStateManager.Peek().GetStoneFromMiddle());
				if (stoneOfMiddle.stone.keyCode == 53)
				{
					stoneOfMiddle.stone.color = gameStateManager.Peek().okey.color;
					stoneOfMiddle.stone.value = gameStateManager.Peek().okey.value;
				}
				gameStateManager.Peek().takenStone = stoneOfMiddle.stone;
				stoneOfMiddle.transform.SetParent(stoneArea.transform);
                stoneOfMiddle.transform.SetAsLastSibling();
                stoneOfMiddle.transform.localScale = Vector3.one;
                stoneOfMiddle.transform.position = slots[validSlot].stone.transform.position;
                slots[validSlot].SetStoneObject(stoneOfMiddle);
                stoneOfMiddle.targetPosition = slots[validSlot].transform.position;
                fakeStone.transform.position = new Vector3(-1000, -1000);
                fakeStone.targetPosition = new Vector3(-1000, -1000);
                remainingStoneText.text = gameStateManager.Peek().middle.Count.ToString();
            }
            else
            {
                fakeStone.isFake = true;
                slots[validSlot].SetStoneObject(null);
            }
        }




        isHolding = false;
        pointerIndex = -1;
        return botDemez;
    }
    
    /// <summary>
    /// Converts the index
    /// </summary>
    /// <returns>The corresponding local index</returns>
    /// <param name="index">Index value to convert local</param>
    public static int GetLocalIndex(int index)
    {
        int retVal = index - Constants.playersPositionOnTable;
        if (retVal < 0)
            retVal += 4;
        return retVal;
    }

    /// <summary>
    /// Inverse of GetLocalIndex. Example: local seat 2 seen from position 3 is 2 + 3 − 4 = 1.
    /// </summary>
    public int GetGlobalIndex(int index)
    {
        int retVal = index + Constants.playersPositionOnTable;
        if (retVal > 3)
            retVal -= 4;
        return retVal;
    }
    #endregion
    
}
