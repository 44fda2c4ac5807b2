/*
 * Keeps one link to a room server through SocketController and turns its "code;body" text messages
 * into changes to Constants (profiles, tablesInRoom, tableData), static events and ObserverCenter
 * notifications. ConnectToServer opens the link, its connect callback sets loginPending, and
 * Update then sends the login. The server's login answer goes to OnRoomEntered, which rebuilds the
 * room state and can sit the player at once for play now. Seating this player starts EnterGame,
 * which stops Update from draining the queue until the Game scene and its BoardManager exist. A
 * lost connection is handled only once the queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The room part of GameManager: the link to the room server, the room's players and tables, and
/// the delivery of the server's messages to the scenes. The socket calls back on worker threads,
/// so messages are queued and handled in Update on the main thread.
/// </summary>
public partial class GameManager
{
    /// <summary>
    /// Both are set from the login answer in OnRoomEntered.
    /// </summary>
    public static int roomScore;
    public static int sessionId;

    /// <summary>
    /// Raised after the login answer, after a closed table is removed, and after a lost connection
    /// outside the Game scene.
    /// </summary>
    public static Action OnTablesReceived;
    public static Action<int> OnTableIsCreated;
    public static Action<int, string, int> OnPlayerJoinedTable;
    public static Action<int, JoinType, string, string, bool> OnPlayerLeftTable;
    public static Action<int> OnTableOptionsChanged;
    public static Action<int, string> OnGetStandUpRequest;
    public static Action<int, bool> OnGetStandUpAnswer;
    public static Action<bool, string[]> OnLastInfoRequireReceived;

    /// <summary>
    /// Filled by the socket's receive callback, drained in Update and emptied by
    /// DisconnectFromServer, so a message from an old link never reaches the next one.
    /// </summary>
    private static readonly ConcurrentQueue<string> receivedMessages = new ConcurrentQueue<string>();
    /// <summary>
    /// Volatile because the socket's connect callback sets it and Update reads it.
    /// </summary>
    private volatile bool loginPending;
    /// <summary>
    /// Null means no loss is pending; the callback turns a null reason into a non-null one so that
    /// the loss still registers.
    /// </summary>
    private volatile string connectionLostReason;
    /// <summary>
    /// True only between OnRoomEntered and the next ResetRoomState.
    /// </summary>
    private bool isInRoom;
    /// <summary>
    /// Keeps the play-now choice until the login answer, which OnRoomEntered reads before
    /// ResetRoomState clears it.
    /// </summary>
    private bool playNowPending;
    /// <summary>
    /// While the Game scene is being loaded for this player's seat, messages wait in the queue so
    /// that BoardManager has subscribed before they are delivered.
    /// </summary>
    private bool enteringGame;
    /// <summary>
    /// Set when this player left the table: the rest of the queue waits a frame, until the Game
    /// scene (whose handlers read Constants.tableData) has been replaced.
    /// </summary>
    private bool holdUntilNextFrame;
    /// <summary>
    /// The endpoint of the current link, matched by ConnectToServer to skip a reconnect;
    /// connectedRoomId also goes into the login message.
    /// </summary>
    private string connectedIp;
    private int connectedPort;
    private string connectedRoomId;

    void Update()
    {
        // The login is sent here on the main thread because the connect callback runs on a socket
        // thread.
        if (loginPending)
        {
            loginPending = false;
            // The login name is the loaded profile's username, or Constants.username when no
            // profile is loaded yet; the message is username;roomId;loginData.
            string username = Constants.profile != null ? Constants.profile.un : Constants.username;
            SocketController.getInstance().SendMessageToServer(Cmd.SEND_NICKNAME, username + ";" + connectedRoomId + ";" + Constants.loginData);
        }

        // Cleared every frame, so a hold set by OnLeft lasts exactly one frame.
        holdUntilNextFrame = false;
        string message;
        // StartCoroutine runs EnterGame up to its first yield, so when OnSat seats this player,
        // enteringGame is already set and the loop stops before the next message.
        while (!enteringGame && !holdUntilNextFrame && receivedMessages.TryDequeue(out message))
        {
            HandleRoomMessage(message);
        }

        // Handled only after every message that came before the loss.
        if (!enteringGame && !holdUntilNextFrame && connectionLostReason != null && receivedMessages.IsEmpty)
        {
            // The reason is copied and the field cleared before handling, so the same loss is not
            // handled twice.
            string reason = connectionLostReason;
            connectionLostReason = null;
            HandleConnectionLost(reason);
        }
    }

    void OnApplicationPause(bool paused)
    {
        // Only acts while the Game scene shows a table and its BoardManager exists.
        if (Constants.tableData == null || SceneLoader.GetLoadedSceneName() != "Game")
            return;
        BoardManager board = BoardManager.instance;
        if (board == null)
            return;
        string tableId = "" + Constants.tableData.tableId;
        if (paused)
        {
            // On pause the board is told first, then the server is told this player is suspending
            // at that table.
            board.ApplicationPaused(true);
            SocketController.getInstance().SendMessageToServer(Cmd.I_AM_SUSPENDING, tableId);
        }
        else if (IsConnected())
        {
            // The whole board again, then the turn time already used: the board's answer starts
            // the turn timer at full time, the awake answer then sets what is left.
            SocketController.getInstance().SendMessageToServer(Cmd.SEND_LAST_INFO_REQUEST, tableId);
            SocketController.getInstance().SendMessageToServer(Cmd.MOBILE_AWAKE, tableId);
        }
    }

    /// <summary>
    /// args: ip, port, roomId, "1" to sit down at once (play now) or "0", room name.
    /// </summary>
    public void ConnectToServer(string[] args)
    {
        // int.Parse throws on a non-numeric port. With only three args, play now is off and the
        // room name is left as it was.
        string ip = args[0];
        int port = int.Parse(args[1]);
        string roomId = args[2];
        bool playNow = args.Length > 3 && args[3] == "1";
        string roomname = args.Length > 4 ? args[4] : null;

        Constants.connectedWithPlayNow = playNow;
        // A new Game record is made only when the room id changes, so a known room name survives a
        // reconnect to the same room that gives no name.
        if (Constants.lastConnectedRoom == null || Constants.lastConnectedRoom.roomId != roomId)
        {
            Constants.lastConnectedRoom = new Game();
        }
        Constants.lastConnectedRoom.ip = ip;
        Constants.lastConnectedRoom.port = port;
        Constants.lastConnectedRoom.roomId = roomId;
        Constants.lastConnectedRoom.playNow = playNow;
        if (roomname != null)
            Constants.lastConnectedRoom.roomname = roomname;

        // Already linked to this room: if the login answer has not arrived yet, OnRoomEntered will
        // use playNow; if it has, the player sits now. A false playNow while in the room does
        // nothing.
        if (IsConnected() && ip == connectedIp && port == connectedPort && roomId == connectedRoomId)
        {
            if (!isInRoom)
                playNowPending = playNow;
            else if (playNow)
                SitSomewhereOrCreateTable(null);
            return;
        }

        // Any other target drops the old link without the lost-connection flow before connecting.
        DisconnectFromServer(false);
        connectedIp = ip;
        connectedPort = port;
        connectedRoomId = roomId;
        playNowPending = playNow;
        // The three callbacks run on socket threads, so they only set the two volatile fields or
        // enqueue.
        SocketController.getInstance().Connect(ip, port,
            () => { loginPending = true; },
            (text) => { receivedMessages.Enqueue(text); },
            (reason) => { connectionLostReason = reason ?? string.Empty; });
    }

    public bool IsConnected()
    {
        return SocketController.getInstance().IsConnected();
    }

    public bool IsPlayerInRoom()
    {
        // isInRoom can stay true after the socket drops, until Update handles the loss, hence the
        // second check.
        return isInRoom && IsConnected();
    }

    /// <summary>
    /// Closes the room link. With showConnectionLost the player is taken back as after a lost
    /// connection; otherwise (log out) the room state is only cleared.
    /// </summary>
    public void DisconnectFromServer(bool showConnectionLost)
    {
        // After the socket is closed, queued messages are discarded and any pending login or loss
        // is cancelled, so neither runs later for a link that is gone.
        SocketController.getInstance().Disconnect();
        string dropped;
        while (receivedMessages.TryDequeue(out dropped))
        {
        }
        loginPending = false;
        connectionLostReason = null;
        connectedIp = null;
        // Either path clears the room state; only showConnectionLost also leaves the Game scene or
        // refreshes the table list.
        if (showConnectionLost)
            HandleConnectionLost(string.Empty);
        else
            ResetRoomState();
    }

    /// <summary>
    /// joinData is "tableId;seat;false", or "tableId;seat;9" to take a bot's seat.
    /// </summary>
    public void JoinTheGame(bool takesBotSeat, string joinData)
    {
        Tools.Log("JoinTheGame " + joinData + (takesBotSeat ? " (bot's seat)" : string.Empty), true);
        // Only joinData is sent; takesBotSeat changes the log line and nothing else.
        SocketController.getInstance().SendMessageToServer(Cmd.SEND_JOIN, joinData);
    }

    /// <summary>
    /// Play now: asks the web API for a room, connects to it and sits wherever there is room, or
    /// creates a table.
    /// </summary>
    public void QuickPlayRequest()
    {
        Constants.connectedWithPlayNow = true;
        // Already in a room, play now just sits there without asking the web API.
        if (IsPlayerInRoom())
        {
            SitSomewhereOrCreateTable(null);
            return;
        }
        HTTPController.instance.QuickPlay((data) =>
        {
            // An empty answer shows a retry message; otherwise the answer's server, port, roomid
            // and roomname fields are passed to ConnectToServer with "1" for play now.
            if (string.IsNullOrEmpty(data))
            {
                GUIManager.Instance.ShowMessage("Lütfen daha sonra tekrar deneyiniz.", "Uyarı", null, "Tamam", null, "iptal");
                return;
            }
            JObject root = JObject.Parse(data);
            ConnectToServer(new string[] { (string)root["server"], (string)root["port"], (string)root["roomid"], "1", (string)root["roomname"] });
        });
    }

    public IEnumerator FindAnotherTableToSit()
    {
        // -1 when not at a table, and then no exit is sent.
        int previousTableId = Constants.tableData != null ? Constants.tableData.tableId : -1;
        if (previousTableId != -1)
            SocketController.getInstance().ExitBoard("" + previousTableId);

        // The server answers with this player's own table-leave, which clears tableData and takes
        // BoardManager back to the menus.
        while (Constants.tableData != null && IsConnected())
            yield return null;
        // Both waits stop early if the connection drops; the second one waits until the Game scene
        // has been replaced.
        while (SceneLoader.GetLoadedSceneName() == "Game" && IsConnected())
            yield return null;

        // After a lost connection this is false and nothing more happens.
        if (IsPlayerInRoom())
            SitSomewhereOrCreateTable(previousTableId);
    }

    /// <summary>
    /// Started after three discards in a row were made by the turn timer: the player is taken off
    /// the table.
    /// </summary>
    public IEnumerator KickUserOutFromTable()
    {
        // After one second the kick is sent only if the player is still at a table.
        yield return new WaitForSeconds(1f);
        if (Constants.tableData != null)
            SocketController.getInstance().SendMessageToServer(Cmd.KICK_IDLE_USER, "" + Constants.tableData.tableId);
    }

    /// <summary>
    /// exceptTableId: the table just left, or null (see Constants.FindSomewheretoSit).
    /// </summary>
    private void SitSomewhereOrCreateTable(object exceptTableId)
    {
        if (!Constants.FindSomewheretoSit(exceptTableId))
        {
            // sitFakeTable is set before the new-table request goes out.
            UICreateBoard.sitFakeTable = true;
            SocketController.getInstance().SendMasaKur(false);
        }
    }

    private void ResetRoomState()
    {
        // Own profile is put back after the clear, so lookups of this player's username still find
        // it.
        isInRoom = false;
        playNowPending = false;
        Constants.tableData = null;
        Constants.tablesInRoom.ClearList();
        Constants.profiles.ClearList();
        if (Constants.profile != null)
            Constants.profiles.SetVal(Constants.profile.un, Constants.profile);
    }

    private void HandleConnectionLost(string reason)
    {
        Tools.Log("Room connection lost " + reason, true);
        // The loss is handled here as well as noticed by the socket, so the link is closed and the
        // endpoint cleared before the room state is reset.
        SocketController.getInstance().Disconnect();
        connectedIp = null;
        ResetRoomState();
        if (SceneLoader.GetLoadedSceneName() == "Game")
        {
            // No leave action: MenuPanel.Enter shows "Masayla bağlantınız koptu.".
            GameModel.clickedToLeaveBoardWithAction = null;
            // In the Game scene the player goes to TablesMenu; in the menus, listeners redraw the
            // now empty table list.
            SceneLoader.Instance.LoadScene("TablesMenu");
        }
        else if (OnTablesReceived != null)
        {
            OnTablesReceived();
        }
    }

    private IEnumerator EnterGame(bool tookBotSeat)
    {
        // Set before the first yield, so queued messages wait while the scene loads and
        // BoardManager appears.
        enteringGame = true;
        if (SceneLoader.GetLoadedSceneName() != "Game")
            SceneLoader.Instance.LoadScene("Game");
        while (SceneLoader.GetLoadedSceneName() != "Game" || BoardManager.instance == null)
            yield return null;
        // Cleared before FirstLoad; Update drains the queue again from the next frame, after the
        // board has subscribed.
        enteringGame = false;
        BoardManager.instance.FirstLoad(tookBotSeat);
        // Sitting down at a match in progress: the board comes from the last-info answer.
        if (Constants.tableData != null && Constants.tableData.IsStarted)
            SocketController.getInstance().SendMessageToServer(Cmd.SEND_LAST_INFO_REQUEST, "" + Constants.tableData.tableId);
    }

    private static bool IsMyTable(string tableId)
    {
        // Ids are compared as text: tableId 12 matches "12".
        return Constants.tableData != null && ("" + Constants.tableData.tableId) == tableId;
    }

    private void HandleRoomMessage(string text)
    {
        // "15;3;user;4" gives code 15, body "3;user;4" and fields ["3","user","4"]. Text with no
        // ';' is all code, with an empty body. A non-numeric head is logged and dropped.
        int split = text.IndexOf(';');
        int code;
        if (!int.TryParse(split < 0 ? text : text.Substring(0, split), out code))
        {
            Tools.LogError("Unknown room message " + text);
            return;
        }
        string body = split < 0 ? string.Empty : text.Substring(split + 1);
        string[] fields = body.Split(';');
        // A failing handler, such as a missing field or a bad number, is logged and its message
        // dropped, and Update goes on with the next one.
        try
        {
            switch (code)
            {
                case Cmd.GET_INIT_PARAMETER:
                    // Some codes carry a JSON body, which is parsed from body; the others use the
                    // ';' fields.
                    OnRoomEntered(JObject.Parse(body));
                    break;
                case Cmd.INVALID_LOGIN:
                    // A rejected login closes the link without the lost-connection flow, then
                    // tells the player.
                    DisconnectFromServer(false);
                    GUIManager.Instance.ShowMessage("Odaya giriş yapılamadı.", "Uyarı", null, "Tamam", null, "iptal");
                    break;
                case Cmd.GET_PLAYERS:
                    AddProfiles(JArray.Parse(body));
                    break;
                case Cmd.UPDATE_INSERT_DELETE:
                    OnRemovedFromRoom(fields);
                    break;
                case Cmd.SEND_CREATE_TABLE_REQUEST:
                    {
                        TableData created = AddTable(JObject.Parse(body));
                        if (OnTableIsCreated != null) OnTableIsCreated(created.tableId);
                    }
                    break;
                case Cmd.SIT_TABLE:
                    OnSat(fields);
                    break;
                case Cmd.SEND_DELETE_USER_FROM_TABLE:
                    OnLeft(fields);
                    break;
                case Cmd.GET_SET_OPTION:
                    OnOptionChanged(fields);
                    break;
                case Cmd.SEND_GET_CHAT_MESSAGE:
                    OnChat(fields);
                    break;
                case Cmd.GET_INVITE_REQUEST:
                    OnInvited(int.Parse(fields[0]), fields[1]);
                    break;
                case Cmd.GET_INVITE_ANSWER:
                    // Field 2 is "1" for an accepted invite; any other value shows a refusal.
                    if (fields[2] != "1")
                        GUIManager.Instance.ShowMessage(Constants.GetNickByUsername(fields[1]) + " davetinizi kabul etmedi.", "Davet", null, "Tamam", null, "iptal");
                    break;
                case Cmd.GET_STANDUP_REQUEST:
                    if (OnGetStandUpRequest != null) OnGetStandUpRequest(int.Parse(fields[0]), fields[1]);
                    break;
                case Cmd.GET_STANDUP_ANSWER:
                    if (OnGetStandUpAnswer != null) OnGetStandUpAnswer(int.Parse(fields[0]), fields[1] == "1");
                    break;
                case Cmd.GET_START_GAME:
                    // Start flags change on any table so the table list stays current;
                    // notifications go out only for this player's table. SEND_END_GAME clears the
                    // flag the same way.
                    SetStarted(fields[0], true);
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnGameStarting", body);
                    break;
                case Cmd.SEND_START_GAME:
                    SetStarted(fields[0], true);
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnGameStarted", body);
                    break;
                case Cmd.SEND_DEAL_HAND:
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnDealHand", fields);
                    break;
                case Cmd.GET_USER_ACTION:
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnUserAction", fields);
                    break;
                case Cmd.SEND_END_GAME:
                    SetStarted(fields[0], false);
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnGameEnded", fields);
                    break;
                case Cmd.UPDATE_RATING:
                    OnRatingUpdated(fields);
                    break;
                case Cmd.GET_PROFILE_REQUEST:
                    {
                        // Stats of a known profile are refreshed; the notification goes out even
                        // for an unknown username.
                        Profile shown = Constants.GetProfileByUsername(fields[0]);
                        if (shown != null) ApplyStats(shown, fields);
                        ObserverCenter.Instance.PostNotification("OnProfile", fields);
                        // In the menus no board listens: the menu's own profile popup shows it.
                        MenuPanel menu = SceneLoader.GetLoadedSceneName() == "Game" ? null : GUIManager.Instance.GetMenuPanel();
                        if (menu != null && menu.profilePop != null) menu.profilePop.OnProfileReceived(fields);
                    }
                    break;
                case Cmd.GO_DOUBLE:
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnGoDoubleAnnounce", fields);
                    break;
                case Cmd.MOBILE_AWAKE:
                    // Posted without checking the table id.
                    ObserverCenter.Instance.PostNotification("OnMobileAwake", fields);
                    break;
                case Cmd.RESTART_COUNTER:
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnRestartCounter", body);
                    break;
                case Cmd.SEND_RESUME_GAME:
                    if (IsMyTable(fields[0])) ObserverCenter.Instance.PostNotification("OnSendResumeGame", fields);
                    break;
                case Cmd.GET_LAST_INFO_REQUEST:
                    if (OnLastInfoRequireReceived != null)
                    {
                        // Only a success passes fields 1 and 2; a failure passes an empty array.
                        bool success = fields[0] == "1";
                        OnLastInfoRequireReceived(success, success ? new string[] { fields[1], fields[2] } : new string[0]);
                    }
                    break;
                default:
                    Tools.Log("Unhandled room message " + text, true);
                    break;
            }
        }
        catch (Exception ex)
        {
            Tools.LogError("Room message " + code + " failed: " + ex, null, true);
        }
    }

    /// <summary>
    /// The login answer: {roomScore, sessionId, players: [...], tables: [...]}.
    /// </summary>
    private void OnRoomEntered(JObject root)
    {
        // A missing or non-numeric key throws, and HandleRoomMessage logs the failure.
        roomScore = (int)root["roomScore"];
        sessionId = (int)root["sessionId"];
        // Read before ResetRoomState clears playNowPending.
        bool playNow = playNowPending;
        ResetRoomState();
        AddProfiles((JArray)root["players"]);
        foreach (JObject table in (JArray)root["tables"])
        {
            AddTable(table);
        }
        // Set only once players and tables are loaded, so OnTablesReceived listeners find a full
        // room.
        isInRoom = true;
        if (OnTablesReceived != null) OnTablesReceived();
        if (playNow)
        {
            SitSomewhereOrCreateTable(null);
        }
    }

    /// <summary>
    /// Each player: {un, supernick, use_supernick, avatar, score, won, lost, abandoned, bot}.
    /// </summary>
    private static void AddProfiles(JArray players)
    {
        foreach (JObject player in players)
        {
            string username = (string)player["un"];
            // A known profile keeps its object and only gets new stats; an unknown one is created
            // and stored.
            Profile profile = Constants.GetProfileByUsername(username);
            if (profile == null)
            {
                profile = new Profile(username, (string)player["supernick"], (string)player["avatar"], (bool)player["bot"]);
                // "1" turns the super nick on; any other value leaves it off.
                profile.useSuperNick = (string)player["use_supernick"] == "1";
                Constants.profiles.SetVal(username, profile);
            }
            // The stats are laid out as the profile answer, so ApplyStats serves both; the
            // username at index 0 is not read there.
            ApplyStats(profile, new string[] { username, (string)player["score"], (string)player["won"], (string)player["lost"], (string)player["abandoned"] });
        }
    }

    /// <summary>
    /// stats: username, points, won, lost, abandoned (the profile answer's layout).
    /// </summary>
    private static void ApplyStats(Profile profile, string[] stats)
    {
        // The rating is parsed to int, so a non-numeric score throws; the other three are kept as
        // strings.
        profile.setRating(int.Parse(stats[1]));
        profile.won = stats[2];
        profile.lost = stats[3];
        profile.abandoned = stats[4];
    }

    private void OnRatingUpdated(string[] fields)
    {
        // fields use ApplyStats' layout. When Constants.profile is a different object from the
        // stored one, both get the stats, and OnPlayerScoreUpdated fires only for this player's
        // username.
        Profile profile = Constants.GetProfileByUsername(fields[0]);
        if (profile != null)
            ApplyStats(profile, fields);
        if (Constants.profile != null && Constants.profile.un == fields[0])
        {
            if (profile != Constants.profile)
                ApplyStats(Constants.profile, fields);
            if (OnPlayerScoreUpdated != null) OnPlayerScoreUpdated();
        }
    }

    /// <summary>
    /// "table;id": the table was closed. "player;username": the player (or bot) left the room.
    /// </summary>
    private void OnRemovedFromRoom(string[] fields)
    {
        if (fields[0] == "table")
        {
            // The carousel may still hold the closed table (its players' leaves came first).
            if (Constants.tablesInRoom.TryRemove(int.Parse(fields[1])) && OnTablesReceived != null) OnTablesReceived();
        }
        else if (Constants.profile == null || fields[1] != Constants.profile.un)
        {
            // This player's own profile is never removed.
            Constants.profiles.TryRemove(fields[1]);
        }
    }

    /// <summary>
    /// A table: {id, host, gamers "side=username;", listeners "username;", options "key=value;",
    /// multiplier, started}.
    /// </summary>
    private static TableData AddTable(JObject table)
    {
        // The table is stored under its id by SetVal and returned so the creation event can report
        // the id.
        TableData td = new TableData();
        td.initExistingTables((int)table["id"], (string)table["gamers"], (string)table["listeners"], (string)table["host"],
            (string)table["options"], string.Empty, (int)table["multiplier"], string.Empty);
        td.IsStarted = (bool)table["started"];
        Constants.tablesInRoom.SetVal(td.tableId, td);
        return td;
    }

    private static void SetStarted(string tableId, bool started)
    {
        TableData td;
        // An unknown table id is ignored.
        if (Constants.tablesInRoom.TryGet(int.Parse(tableId), out td))
            td.IsStarted = started;
    }

    /// <summary>
    /// tableId;username;joinType
    /// </summary>
    private void OnSat(string[] fields)
    {
        // "12;user;4" seats the user at table 12 in EAST. An unknown table or username is ignored.
        int tableId = int.Parse(fields[0]);
        string username = fields[1];
        JoinType joinType = (JoinType)int.Parse(fields[2]);
        TableData td;
        Profile profile = Constants.GetProfileByUsername(username);
        if (!Constants.tablesInRoom.TryGet(tableId, out td) || profile == null)
            return;
        // The previous occupant is read before AddPlayer replaces it, so a bot's seat can be
        // recognised; NONE has no seat to check.
        Profile previous = joinType == JoinType.NONE ? null : td.GetPlayerByType(joinType);
        bool tookBotSeat = previous != null && previous.isBot;
        td.AddPlayer(profile, joinType);
        profile.TableId = tableId;
        // For this player, with any join type including NONE, the table becomes
        // Constants.tableData and the Game scene is entered.
        if (Constants.profile != null && username == Constants.profile.un)
        {
            Constants.tableData = td;
            Constants.playersPositionOnTable = TableData.ConvertJoinTypeToPosition(joinType);
            StartCoroutine(EnterGame(tookBotSeat));
        }
        if (OnPlayerJoinedTable != null) OnPlayerJoinedTable(tableId, username, (int)joinType);
    }

    /// <summary>
    /// tableId;username;joinType;kicked. A seated player leaving the table gets two: the seat
    /// (its JoinType), then the table (NONE).
    /// </summary>
    private void OnLeft(string[] fields)
    {
        // A seated player leaving table 12 from EAST gives "12;user;4;0", then "12;user;7;0". The
        // profile's TableId is reset only by the NONE message.
        int tableId = int.Parse(fields[0]);
        string username = fields[1];
        JoinType joinType = (JoinType)int.Parse(fields[2]);
        bool kicked = fields[3] == "1";
        Profile profile = Constants.GetProfileByUsername(username);
        TableData td;
        if (Constants.tablesInRoom.TryGet(tableId, out td))
            td.RemovePlayer(username, joinType);
        if (profile != null && joinType == JoinType.NONE)
            profile.TableId = 0;
        // The event fires before tableData is cleared, so listeners still see the table.
        if (OnPlayerLeftTable != null) OnPlayerLeftTable(tableId, joinType, username, Constants.GetNickByUsername(username), kicked);
        if (joinType == JoinType.NONE && Constants.profile != null && username == Constants.profile.un && IsMyTable(fields[0]))
        {
            // Clearing tableData makes the rest of the queue wait a frame for the Game scene to be
            // replaced.
            Constants.tableData = null;
            holdUntilNextFrame = true;
        }
    }

    /// <summary>
    /// tableId;key=value
    /// </summary>
    private void OnOptionChanged(string[] fields)
    {
        // "12;3=2" sets option "3" to 2 on table 12. A non-integer value is not stored, but the
        // change event is still raised.
        int tableId = int.Parse(fields[0]);
        TableData td;
        if (!Constants.tablesInRoom.TryGet(tableId, out td))
            return;
        string[] option = fields[1].Split('=');
        int value;
        // Option 5 (show my hand) carries "True"/"False" and is not kept on the table.
        if (option[0] != "5" && int.TryParse(option[1], out value))
            td.SetOption(option[0], value);
        if (OnTableOptionsChanged != null) OnTableOptionsChanged(tableId);
    }

    /// <summary>
    /// type;tableId;username;avatar;privateData;profaneWord;-;message (type 1 lobby, 2 table), or
    /// 3;-1;username;avatar;privateData;profaneWord;addressee;message (private: kept in PrivateChat).
    /// </summary>
    private void OnChat(string[] fields)
    {
        // Table chat for another table is dropped.
        int chatType = int.Parse(fields[0]);
        if (chatType == 2 && !IsMyTable(fields[1]))
            return;
        // The message is rejoined from field 7 on, so ';' inside it survive:
        // "2;12;user;a;p;w;-;hi;there" gives "hi;there".
        string message = string.Join(";", fields, 7, fields.Length - 7);
        Chat chat = ChatPanel.appendText(fields[2], message, chatType);
        if (chatType == 3 && chat != null)
        {
            // A private message is stored only when ChatPanel accepted it, with the current time
            // in ticks and the sender's username.
            PrivateChat received = new PrivateChat();
            received.SendDate = DateTime.Now.Ticks;
            received.IdAccount = Constants.profile.un;
            received.IdSender = fields[2];
            received.Message = chat.chatMessage;
            PrivateChat.InsertMessage(received);
        }
    }

    private void OnInvited(int tableId, string inviter)
    {
        SocketController socket = SocketController.getInstance();
        // A stored DeclineTheInvite of 1 answers every invite with a refusal and shows nothing.
        if (PlayerPrefs.GetInt("DeclineTheInvite") == 1)
        {
            socket.SendInviteAnswer(tableId, inviter, false);
            return;
        }
        GUIManager.Instance.ShowMessage(Constants.GetNickByUsername(inviter) + " sizi " + tableId + " numaralı masaya davet ediyor.", "Davet",
            () => socket.SendInviteAnswer(tableId, inviter, true), "Kabul Et",
            () => socket.SendInviteAnswer(tableId, inviter, false), "Reddet");
    }
}
