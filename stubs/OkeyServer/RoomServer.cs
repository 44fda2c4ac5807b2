// Stand-in for the game's room server (not rebuilt): one room over TCP on 127.0.0.1, framed like src/SocketConnection.cs and encoded with Cryptor.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

// Every message is the text "code;body" (codes of src/Cmd.cs), Cryptor-encoded and ended by the
// bytes 0xC 0xA 0x9 0x8 0xB. Body fields are separated by ';'. Sides are JoinTypes: SOUTH 3,
// EAST 4, NORTH 5, WEST 6; 7 (NONE) means the table itself, not a seat.
//
// client -> server
//   0   SEND_NICKNAME              username;roomId;loginData                 enter the room
//   4   SEND_GET_CHAT_MESSAGE      type;tableId;username;avatar;privateData;profaneWord;-;message (type 1 lobby: paid members only, 2 table)
//                                  3;-1;username;avatar;privateData;profaneWord;addressee;message (private)
//   7   SEND_INVITE_REQUEST        tableId;username
//   8   SEND_CREATE_TABLE_REQUEST  firstRound(1/0);1=type;3=matchLength;4=partner;6=silent;7=indicator;12=hostsRack
//   9   SEND_JOIN                  tableId;side;false   or   tableId;side;9 (take a bot's seat); side 7 watches
//   11  SEND_STANDUP_REQUEST       tableId                                   leave without losing points?
//   12  SEND_SET_OPTIONS           tableId;key=value
//   13  KICK_IDLE_USER             tableId                                   three timed-out turns: leave
//   14  KICK_USER                  tableId;username                          the table's owner only
//   23  SEND_INVITE_ANSWER         tableId;inviter;1/0
//   27  SEND_USER_ACTION           tableId;pull=code=false=false             discard (pull 0 pile, 1 neighbour, -1 starter's first)
//                                  tableId;2=code=pairs=pairs=rack           finish (pairs true/false, rack 24 codes with ',')
//                                  tableId;4=side                            show the indicator
//   40  SEND_PROFILE_REQUEST       username
//   44  SEND_LEFT_GAME             tableId;leaveType                         1 leave (abandons a dealt match), 2 stand-up accepted
//   46  SEND_STANDUP_ANSWER        tableId;1/0
//   53  SEND_LAST_INFO_REQUEST     tableId
//   66  GO_DOUBLE                  tableId
//   75  IGNORE_PLAYER              username;1/0
//   186 COMPLAIN_ABOUT_CHAT        username;nick;complainer;text
//   220 I_AM_SUSPENDING            tableId
//   221 MOBILE_AWAKE               tableId
//
// server -> client
//   2   GET_INIT_PARAMETER         {"roomScore","sessionId","players":[player...],"tables":[table...]}   login answer
//   68  INVALID_LOGIN              (empty)
//   18  GET_PLAYERS                [player...]   player = {un,supernick,use_supernick,avatar,score,won,lost,abandoned,bot}
//   3   UPDATE_INSERT_DELETE       player;username  (left the room)   or   table;tableId  (table closed)
//   8   SEND_CREATE_TABLE_REQUEST  table = {id,host,gamers "side=username;",listeners "username;",options "key=value;",multiplier,started}
//   29  SIT_TABLE                  tableId;username;side
//   19  SEND_DELETE_USER_FROM_TABLE tableId;username;side;kicked(1/0)   a seated player leaving gets its side, then 7
//   42  GET_SET_OPTION             tableId;key=value
//   4   SEND_GET_CHAT_MESSAGE      the chat body as sent
//   22  GET_INVITE_REQUEST         tableId;inviter
//   24  GET_INVITE_ANSWER          tableId;username;1/0
//   47  GET_STANDUP_REQUEST        tableId;requester
//   48  GET_STANDUP_ANSWER         tableId;1/0
//   26  GET_START_GAME             tableId            match starting (5 s countdown)          -> OnGameStarting
//   6   SEND_START_GAME            tableId            match started (also to a player sitting down later)  -> OnGameStarted
//   30  SEND_DEAL_HAND             tableId;startSide;[2..58] hands in blocks SOUTH,NORTH,WEST,EAST (starter's 15);[59..103] pile;[104..107] indicator candidates  -> OnDealHand
//   28  GET_USER_ACTION            the user action body as sent (also back to its sender)     -> OnUserAction
//   39  SEND_END_GAME              tableId;username=w=points;username=l=points...  (points "&1": draw)  -> OnGameEnded
//   43  UPDATE_RATING              username;points;won;lost;abandoned
//   41  GET_PROFILE_REQUEST        username;points;won;lost;abandoned                          -> OnProfile
//   54  GET_LAST_INFO_REQUEST      1;points;commaList (ServerTable.LastInfo)   or   0           -> OnLastInfoRequireReceived
//   66  GO_DOUBLE                  tableId;username                                             -> OnGoDoubleAnnounce
//   221 MOBILE_AWAKE               milliseconds since the turn started                          -> OnMobileAwake
//   32  SEND_RESUME_GAME           tableId            another seat was taken over mid-round     -> OnSendResumeGame
//   182 RESTART_COUNTER            tableId            the seat whose turn it is was taken over  -> OnRestartCounter

/// <summary>
/// Plays the host's side plainly: one room, its players, tables and seats; bots fill free seats,
/// the server deals, plays the bots and relays the rest. It keeps scores only to know when a match
/// ends, and does not check the rules.
/// </summary>
public sealed partial class RoomServer
{
    /// <summary>
    /// Points a match is worth: winners gain them, losers lose them. Shown on each table card.
    /// </summary>
    const int RoomScore = 10;
    const double StartCountdown = 5;
    const double NextRoundDelay = 6;
    const double NextMatchDelay = 10;
    internal static readonly byte[] Delimiter = { 0xC, 0xA, 0x9, 0x8, 0xB };

    private readonly TcpListener listener;
    private readonly object gate = new object();
    private readonly List<RoomSession> sessions = new List<RoomSession>();
    private readonly Dictionary<int, ServerTable> tables = new Dictionary<int, ServerTable>();
    private readonly List<KeyValuePair<DateTime, Action>> scheduled = new List<KeyValuePair<DateTime, Action>>();
    private readonly Random random = new Random();
    private int nextTableId = 1;
    private int nextSessionId = 1;
    private volatile bool running;

    public int Port { get; private set; }

    /// <summary>
    /// The complaints received, each as its body "username;nick;complainer;text".
    /// </summary>
    public readonly ConcurrentQueue<string> Complaints = new ConcurrentQueue<string>();

    /// <summary>
    /// Whether the player in the room has asked not to get the other player's chat.
    /// </summary>
    public bool Ignores(string username, string other)
    {
        lock (gate)
        {
            RoomSession session = SessionOf(username);
            return session != null && session.Ignored.Contains(other);
        }
    }

    /// <summary>
    /// Multiplies every wait of the server (bots taking seats and moving, the start countdown,
    /// the pause between rounds); a test may make the bots quicker with, say, 0.1.
    /// </summary>
    public double DelayScale { get; set; } = 1;

    /// <summary>
    /// Test hook: when set, every deal is this one instead of a shuffle (the deal message's fields
    /// after the table id: the starting JoinType, then the 106 stones).
    /// </summary>
    public List<int> NextDeal { get; set; }

    /// <summary>
    /// port 0 takes any free port; Port tells which.
    /// </summary>
    public RoomServer(int port)
    {
        running = true;
        listener = ServerHost.Listen(port, ReceiveLoop);
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        ServerHost.StartThread(ClockLoop);
    }

    public void Stop()
    {
        running = false;
        listener.Stop();
        lock (gate)
        {
            foreach (RoomSession session in sessions.ToList())
            {
                session.Close();
            }
        }
    }

    private void ReceiveLoop(TcpClient client)
    {
        client.NoDelay = true;
        RoomSession session = new RoomSession(client);
        lock (gate)
        {
            sessions.Add(session);
        }
        List<byte> incoming = new List<byte>();
        byte[] buffer = new byte[4096];
        try
        {
            int read;
            while ((read = session.Stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                {
                    incoming.Add(buffer[i]);
                }
                if (!SocketConnection.ContainsSequence(incoming, Delimiter))
                    continue;
                byte[][] parts = SocketConnection.Separate(incoming.ToArray(), Delimiter);
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    string text = Cryptor.Decrypt(parts[i], SocketController.EncryptionKey);
                    lock (gate)
                    {
                        Handle(session, text);
                    }
                }
                incoming = new List<byte>(parts[parts.Length - 1]);
            }
        }
        catch (Exception ex)
        {
            if (!(ex is IOException) && !(ex is ObjectDisposedException))
                Console.WriteLine("room server: " + ex);
        }
        lock (gate)
        {
            Drop(session);
        }
    }

    private void ClockLoop()
    {
        while (running)
        {
            Thread.Sleep(20);
            lock (gate)
            {
                DateTime now = DateTime.UtcNow;
                List<KeyValuePair<DateTime, Action>> due = scheduled.Where(x => x.Key <= now).ToList();
                scheduled.RemoveAll(x => x.Key <= now);
                foreach (KeyValuePair<DateTime, Action> work in due)
                {
                    try
                    {
                        work.Value();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("room server: " + ex);
                    }
                }
            }
        }
    }

    private void Schedule(double seconds, Action work)
    {
        scheduled.Add(new KeyValuePair<DateTime, Action>(DateTime.UtcNow.AddSeconds(seconds * DelayScale), work));
    }

    /// <summary>
    /// Work for the table, dropped if the table's Generation has been raised meanwhile (also when
    /// the table closed).
    /// </summary>
    private void Schedule(ServerTable table, double seconds, Action work)
    {
        int generation = table.Generation;
        Schedule(seconds, () =>
        {
            if (table.Generation == generation)
                work();
        });
    }

    private IEnumerable<RoomSession> InRoom
    {
        get { return sessions.Where(x => x.Username != null); }
    }

    private RoomSession SessionOf(string username)
    {
        return InRoom.FirstOrDefault(x => x.Username == username);
    }

    private void BroadcastRoom(int code, string body)
    {
        foreach (RoomSession session in InRoom)
        {
            session.Send(code, body);
        }
    }

    /// <summary>
    /// To the humans seated at the table, except one when given.
    /// </summary>
    private void BroadcastTable(ServerTable table, int code, string body, RoomSession except = null)
    {
        foreach (RoomSession session in InRoom.Where(x => x.TableId == table.Id && x != except))
        {
            session.Send(code, body);
        }
    }

    private void Handle(RoomSession session, string text)
    {
        int split = text.IndexOf(';');
        int code;
        if (!int.TryParse(split < 0 ? text : text.Substring(0, split), out code))
            return;
        string body = split < 0 ? string.Empty : text.Substring(split + 1);
        string[] fields = body.Split(';');
        if (code == Cmd.SEND_NICKNAME)
        {
            Login(session, fields);
            return;
        }
        if (session.Username == null)
            return;

        ServerTable table = null;
        int tableId;
        if (int.TryParse(fields[0], out tableId))
            tables.TryGetValue(tableId, out table);
        int position = table != null ? table.PositionOf(session.Username) : -1;

        switch (code)
        {
            case Cmd.SEND_GET_CHAT_MESSAGE:
                Chat(session, fields, body);
                break;
            case Cmd.SEND_CREATE_TABLE_REQUEST:
                CreateTable(session, fields);
                break;
            case Cmd.SEND_JOIN:
                if (table != null && session.TableId == 0)
                {
                    int side = int.Parse(fields[1]) - 3;
                    if (side >= 0 && side < 4 && (table.Seats[side] == null || table.IsBot[side]))
                        SeatHuman(table, side, session);
                    else if (side == 4)
                    {
                        table.Listeners.Add(session.Username);
                        session.TableId = table.Id;
                        BroadcastRoom(Cmd.SIT_TABLE, table.Id + ";" + session.Username + ";7");
                    }
                }
                break;
            case Cmd.SEND_USER_ACTION:
                if (table != null && position >= 0)
                    UserAction(table, position, fields[1]);
                break;
            case Cmd.SEND_LEFT_GAME:
            case Cmd.KICK_IDLE_USER:
                // KICK_IDLE_USER carries the table id alone: it abandons.
                if (table != null && session.TableId == table.Id)
                    LeaveTable(table, session, false, fields.Length < 2 || fields[1] != "2");
                break;
            case Cmd.KICK_USER:
                {
                    RoomSession kicked = SessionOf(fields[1]);
                    if (table != null && kicked != null && kicked.TableId == table.Id && table.Owner == session.Username)
                        LeaveTable(table, kicked, true, false);
                }
                break;
            case Cmd.SEND_SET_OPTIONS:
                if (table != null)
                {
                    table.SetOption(fields[1]);
                    BroadcastRoom(Cmd.GET_SET_OPTION, table.Id + ";" + fields[1]);
                }
                break;
            case Cmd.SEND_INVITE_REQUEST:
                {
                    RoomSession invited = SessionOf(fields[1]);
                    if (table != null && invited != null)
                        invited.Send(Cmd.GET_INVITE_REQUEST, table.Id + ";" + session.Username);
                }
                break;
            case Cmd.SEND_INVITE_ANSWER:
                InviteAnswer(session, table, fields);
                break;
            case Cmd.SEND_STANDUP_REQUEST:
                if (table != null && position >= 0)
                {
                    table.StandUpRequester = session.Username;
                    List<RoomSession> others = InRoom.Where(x => x.TableId == table.Id && x != session).ToList();
                    foreach (RoomSession other in others)
                    {
                        other.Send(Cmd.GET_STANDUP_REQUEST, table.Id + ";" + session.Username);
                    }
                    // Nobody to ask but bots: granted.
                    if (others.Count == 0)
                        session.Send(Cmd.GET_STANDUP_ANSWER, table.Id + ";1");
                }
                break;
            case Cmd.SEND_STANDUP_ANSWER:
                if (table != null && table.StandUpRequester != null)
                {
                    RoomSession requester = SessionOf(table.StandUpRequester);
                    table.StandUpRequester = null;
                    if (requester != null)
                        requester.Send(Cmd.GET_STANDUP_ANSWER, table.Id + ";" + fields[1]);
                }
                break;
            case Cmd.SEND_PROFILE_REQUEST:
                {
                    string stats = Stats(fields[0]);
                    if (stats != null)
                        session.Send(Cmd.GET_PROFILE_REQUEST, stats);
                }
                break;
            case Cmd.SEND_LAST_INFO_REQUEST:
                if (table != null && position >= 0 && table.RoundOn)
                    session.Send(Cmd.GET_LAST_INFO_REQUEST, "1;" + session.Account.Points + ";" + table.LastInfo(position));
                else
                    session.Send(Cmd.GET_LAST_INFO_REQUEST, "0");
                break;
            case Cmd.GO_DOUBLE:
                if (table != null && position >= 0 && table.RoundOn)
                {
                    table.GoingDouble[position] = true;
                    BroadcastTable(table, Cmd.GO_DOUBLE, table.Id + ";" + session.Username);
                }
                break;
            case Cmd.IGNORE_PLAYER:
                if (fields.Length > 1 && fields[1] == "1")
                    session.Ignored.Add(fields[0]);
                else
                    session.Ignored.Remove(fields[0]);
                break;
            case Cmd.COMPLAIN_ABOUT_CHAT:
                Console.WriteLine("complaint about " + fields[0] + " by " + fields[2] + ": " + string.Join(";", fields.Skip(3)));
                Complaints.Enqueue(body);
                break;
            case Cmd.I_AM_SUSPENDING:
                break;
            case Cmd.MOBILE_AWAKE:
                if (table != null && table.RoundOn)
                    session.Send(Cmd.MOBILE_AWAKE, "" + (int)(DateTime.UtcNow - table.TurnStart).TotalMilliseconds);
                break;
            default:
                Console.WriteLine("room server: unhandled " + text);
                break;
        }
    }

    private static JObject PlayerJson(Account account, bool bot = false)
    {
        return new JObject
        {
            ["un"] = account.Username,
            ["supernick"] = account.Nick ?? string.Empty,
            ["use_supernick"] = string.IsNullOrEmpty(account.Nick) ? "0" : "1",
            ["avatar"] = account.Avatar ?? string.Empty,
            ["score"] = account.Points,
            ["won"] = account.Won,
            ["lost"] = account.Lost,
            ["abandoned"] = account.Abandoned,
            ["bot"] = bot
        };
    }

    /// <summary>
    /// username;points;won;lost;abandoned, for players online or not, and bots at a table.
    /// </summary>
    private string Stats(string username)
    {
        RoomSession session = SessionOf(username);
        Account account = session != null ? session.Account : Accounts.Find(username);
        if (account != null)
            return account.Username + ";" + account.Points + ";" + account.Won + ";" + account.Lost + ";" + account.Abandoned;
        if (tables.Values.Any(t => Enumerable.Range(0, 4).Any(i => t.IsBot[i] && t.Seats[i] == username)))
            return username + ";0;0;0;0";
        return null;
    }

    private void Login(RoomSession session, string[] fields)
    {
        string username = fields[0];
        if (session.Username != null)
            return;
        if (string.IsNullOrEmpty(username))
        {
            session.Send(Cmd.INVALID_LOGIN, string.Empty);
            return;
        }
        // The same player logging in again replaces the older link.
        RoomSession older = SessionOf(username);
        if (older != null)
        {
            older.Close();
            Drop(older);
        }

        session.Account = Accounts.Find(username) ?? new Account { Username = username, Nick = string.Empty, Avatar = "1", Guest = true };
        session.Username = username;
        JArray players = new JArray();
        foreach (RoomSession other in InRoom)
        {
            players.Add(PlayerJson(other.Account));
        }
        JArray tableList = new JArray();
        foreach (ServerTable table in tables.Values)
        {
            for (int i = 0; i < 4; i++)
            {
                if (table.IsBot[i])
                    players.Add(BotJson(table.Seats[i]));
            }
            tableList.Add(table.ToJson());
        }
        JObject init = new JObject
        {
            ["roomScore"] = RoomScore,
            ["sessionId"] = nextSessionId++,
            ["players"] = players,
            ["tables"] = tableList
        };
        session.Send(Cmd.GET_INIT_PARAMETER, init.ToString(Newtonsoft.Json.Formatting.None));
        string me = new JArray(PlayerJson(session.Account)).ToString(Newtonsoft.Json.Formatting.None);
        foreach (RoomSession other in InRoom.Where(x => x != session))
        {
            other.Send(Cmd.GET_PLAYERS, me);
        }
    }

    private void Drop(RoomSession session)
    {
        if (!sessions.Remove(session))
            return;
        session.Close();
        if (session.Username == null)
            return;
        ServerTable table;
        if (session.TableId != 0 && tables.TryGetValue(session.TableId, out table))
            LeaveTable(table, session, false, true);
        BroadcastRoom(Cmd.UPDATE_INSERT_DELETE, "player;" + session.Username);
    }

    private void Chat(RoomSession session, string[] fields, string body)
    {
        if (fields.Length < 8)
            return;
        if (fields[0] == "1" && !Account.Valid(session.Account.PaidExpire) && !Account.Valid(session.Account.SuperExpire))
            return;
        IEnumerable<RoomSession> receivers = InRoom;
        if (fields[0] == "3")
            receivers = receivers.Where(x => x.Username == fields[6]);
        if (fields[0] == "2")
        {
            int tableId;
            int.TryParse(fields[1], out tableId);
            receivers = receivers.Where(x => x.TableId == tableId);
        }
        foreach (RoomSession receiver in receivers.Where(x => !x.Ignored.Contains(session.Username)).ToList())
        {
            receiver.Send(Cmd.SEND_GET_CHAT_MESSAGE, body);
        }
    }

    private void CreateTable(RoomSession session, string[] fields)
    {
        if (session.TableId != 0)
            return;
        ServerTable table = new ServerTable { Id = nextTableId++, Owner = session.Username };
        for (int i = 1; i < fields.Length; i++)
        {
            table.SetOption(fields[i]);
        }
        tables[table.Id] = table;
        BroadcastRoom(Cmd.SEND_CREATE_TABLE_REQUEST, table.ToJson().ToString(Newtonsoft.Json.Formatting.None));
        SeatHuman(table, 0, session, fields[0] == "1" ? 0.5 : BotFillDelay);
    }

    /// <summary>
    /// Seats a human on a free seat or a bot's seat; a bot's seat mid-round comes with its hand.
    /// </summary>
    private void SeatHuman(ServerTable table, int position, RoomSession session, double botFillDelay = BotFillDelay)
    {
        string bot = table.IsBot[position] ? table.Seats[position] : null;
        table.Seats[position] = session.Username;
        table.IsBot[position] = false;
        session.TableId = table.Id;
        BroadcastRoom(Cmd.SIT_TABLE, table.Id + ";" + session.Username + ";" + ServerTable.JoinTypeOf(position));
        if (bot != null)
            BroadcastRoom(Cmd.UPDATE_INSERT_DELETE, "player;" + bot);
        // Sitting down at a match under way: the client starts its game as it would have at the
        // start, then asks for the board.
        if (table.Announced)
            session.Send(Cmd.SEND_START_GAME, "" + table.Id);
        // Taking over the seat whose turn it is starts that turn's count anew; another seat's goes on.
        if (table.RoundOn && table.Current == position)
        {
            table.TurnStart = DateTime.UtcNow;
            BroadcastTable(table, Cmd.RESTART_COUNTER, "" + table.Id, session);
        }
        else if (table.RoundOn)
            BroadcastTable(table, Cmd.SEND_RESUME_GAME, "" + table.Id, session);
        if (!table.IsFull)
            ScheduleBotFill(table, botFillDelay);
        else
            StartMatch(table);
    }

    private void InviteAnswer(RoomSession session, ServerTable table, string[] fields)
    {
        RoomSession inviter = SessionOf(fields[1]);
        bool accepted = fields[2] == "1";
        if (inviter != null)
            inviter.Send(Cmd.GET_INVITE_ANSWER, fields[0] + ";" + session.Username + ";" + (accepted ? "1" : "0"));
        if (!accepted || table == null || session.TableId != 0)
            return;
        int seat = Array.IndexOf(table.Seats, null);
        if (seat < 0)
            seat = Array.IndexOf(table.IsBot, true);
        if (seat >= 0)
            SeatHuman(table, seat, session);
    }

    /// <summary>
    /// The player leaves the seat (if seated) and the table. During a match a bot takes the seat
    /// and, once the hand is dealt, leaving counts as abandoning unless the stand-up was accepted.
    /// </summary>
    private void LeaveTable(ServerTable table, RoomSession session, bool kicked, bool abandons)
    {
        int position = table.PositionOf(session.Username);
        string kickedText = kicked ? "1" : "0";
        if (position >= 0)
        {
            table.Seats[position] = null;
            BroadcastRoom(Cmd.SEND_DELETE_USER_FROM_TABLE, table.Id + ";" + session.Username + ";" + ServerTable.JoinTypeOf(position) + ";" + kickedText);
            if (abandons && table.Announced)
            {
                session.Account.Abandoned++;
                BroadcastRoom(Cmd.UPDATE_RATING, Stats(session.Username));
            }
        }
        BroadcastRoom(Cmd.SEND_DELETE_USER_FROM_TABLE, table.Id + ";" + session.Username + ";7;" + kickedText);
        table.Listeners.Remove(session.Username);
        session.TableId = 0;

        if (!table.HasHumans)
        {
            CloseTable(table);
        }
        else if (position >= 0)
        {
            if (table.Started)
            {
                SeatBot(table, position);
                if (table.RoundOn)
                    BroadcastTable(table, Cmd.SEND_RESUME_GAME, "" + table.Id);
            }
            else
            {
                ScheduleBotFill(table, BotFillDelay);
            }
        }
    }

    private void CloseTable(ServerTable table)
    {
        table.Generation++;
        for (int i = 0; i < 4; i++)
        {
            if (table.IsBot[i])
                RemoveBot(table, i);
        }
        tables.Remove(table.Id);
        BroadcastRoom(Cmd.UPDATE_INSERT_DELETE, "table;" + table.Id);
    }

    private void StartMatch(ServerTable table)
    {
        if (table.Started || !table.IsFull)
            return;
        table.StartMatch(random);
        table.Generation++;
        BroadcastRoom(Cmd.GET_START_GAME, "" + table.Id);
        Schedule(table, StartCountdown, () =>
        {
            table.Announced = true;
            BroadcastRoom(Cmd.SEND_START_GAME, "" + table.Id);
            DealRound(table);
        });
    }

    private void DealRound(ServerTable table)
    {
        table.Generation++;
        List<int> deal = table.Deal(random, NextDeal);
        BroadcastTable(table, Cmd.SEND_DEAL_HAND, table.Id + ";" + string.Join(";", deal));
        if (table.IsBot[table.Current])
            ScheduleBotMove(table);
    }

    private void ScheduleNextRound(ServerTable table)
    {
        table.Generation++;
        Schedule(table, NextRoundDelay, () =>
        {
            if (table.Started)
                DealRound(table);
        });
    }

    /// <summary>
    /// The moves of the player to move are applied and sent back to everyone at the table,
    /// the mover included.
    /// </summary>
    private void UserAction(ServerTable table, int position, string action)
    {
        string[] parts = action.Split('=');
        int type;
        if (!table.RoundOn || !int.TryParse(parts[0], out type))
            return;
        if (type == 4)
        {
            table.ShowIndicator(int.Parse(parts[1]) - 3);
            BroadcastTable(table, Cmd.GET_USER_ACTION, table.Id + ";" + action);
            return;
        }
        if (position != table.Current)
            return;
        int code = int.Parse(parts[1]);
        if (type == 2)
        {
            BroadcastTable(table, Cmd.GET_USER_ACTION, table.Id + ";" + action);
            bool matchOver = table.Finish(position, code, parts.Length > 3 && parts[3] != "false");
            if (matchOver)
                EndMatch(table);
            else
                ScheduleNextRound(table);
            return;
        }
        PlayDiscard(table, position, type, code);
    }

    private void PlayDiscard(ServerTable table, int position, int pull, int code)
    {
        table.Discard(position, pull, code);
        BroadcastTable(table, Cmd.GET_USER_ACTION, table.Id + ";" + pull + "=" + code + "=false=false");
        if (table.Pile.Count == 0)
        {
            // An empty pile ends the round as a draw; the clients see it themselves.
            table.RoundOn = false;
            ScheduleNextRound(table);
        }
        else if (table.IsBot[table.Current])
        {
            ScheduleBotMove(table);
        }
    }

    /// <summary>
    /// Seats still above 0 win the room's points, the others lose them; then a new match starts
    /// after a pause if the table is still full.
    /// </summary>
    private void EndMatch(ServerTable table)
    {
        bool anyWinner = table.Scores.Any(x => x > 0);
        List<string> entries = new List<string>();
        List<string> humans = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            bool won = table.Scores[i] > 0;
            string points = anyWinner ? (won ? "" + RoomScore : "" + -RoomScore) : "&1";
            entries.Add(table.Seats[i] + "=" + (won ? "w" : "l") + "=" + points);
            RoomSession player = table.IsBot[i] ? null : SessionOf(table.Seats[i]);
            if (player == null || !anyWinner)
                continue;
            if (won)
            {
                player.Account.Points += RoomScore;
                player.Account.Won++;
            }
            else
            {
                player.Account.Points = Math.Max(0, player.Account.Points - RoomScore);
                player.Account.Lost++;
            }
            humans.Add(player.Username);
        }
        table.Started = false;
        table.Announced = false;
        table.RoundOn = false;
        BroadcastRoom(Cmd.SEND_END_GAME, table.Id + ";" + string.Join(";", entries));
        foreach (string human in humans)
        {
            BroadcastRoom(Cmd.UPDATE_RATING, Stats(human));
        }
        table.Generation++;
        Schedule(table, NextMatchDelay, () =>
        {
            if (table.HasHumans)
                StartMatch(table);
        });
    }
}

/// <summary>
/// One client link. Username is set once the player has entered the room; TableId is the table the
/// player sits at (0: none).
/// </summary>
public sealed class RoomSession
{
    private readonly TcpClient client;
    public readonly NetworkStream Stream;
    public string Username;
    public Account Account;
    public int TableId;
    public readonly HashSet<string> Ignored = new HashSet<string>();

    public RoomSession(TcpClient client)
    {
        this.client = client;
        Stream = client.GetStream();
    }

    public void Send(int code, string body)
    {
        byte[] payload = Cryptor.Encrypt(code + ";" + body, SocketController.EncryptionKey);
        byte[] frame = new byte[payload.Length + RoomServer.Delimiter.Length];
        payload.CopyTo(frame, 0);
        RoomServer.Delimiter.CopyTo(frame, payload.Length);
        try
        {
            Stream.Write(frame, 0, frame.Length);
        }
        catch (Exception)
        {
            // The receive loop notices the closed link and drops the session.
        }
    }

    public void Close()
    {
        client.Close();
    }
}
