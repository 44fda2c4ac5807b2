using System;
using System.Collections.Concurrent;
using System.Linq;
using Newtonsoft.Json.Linq;

/// <summary>
/// Another person in the room, not this game: a link made of the game's own SocketConnection and
/// Cryptor, speaking the room protocol (stubs/OkeyServer/RoomServer.cs) and keeping what arrives.
/// </summary>
sealed class RoomPerson : IDisposable
{
    public readonly string Name;
    readonly Play play;
    readonly SocketConnection link;
    readonly ConcurrentQueue<string> got = new ConcurrentQueue<string>();

    /// <summary>Enters the room; returns once the room, and the game when it is in the room, know them.</summary>
    public RoomPerson(Play play, string name)
    {
        Name = name;
        this.play = play;
        link = SocketConnection.createConnection("127.0.0.1", play.Server.TcpPort);
        link.onConnect = c => Send(Cmd.SEND_NICKNAME, name + ";1;");
        link.onData = (c, data) => got.Enqueue(Cryptor.Decrypt(data, SocketController.EncryptionKey));
        link.onDisconnect = (c, reason) => { };
        link.Connect();
        play.WaitUntil(() => Has(Cmd.GET_INIT_PARAMETER)
            && (GameManager.Instance?.IsPlayerInRoom() != true || Constants.GetProfileByUsername(name) != null));
    }

    public void Send(int code, string body) => link.Send(code + ";" + body);

    /// <summary>Whether a message with that code arrived.</summary>
    public bool Has(int code) => got.Any(m => m.StartsWith(code + ";"));

    /// <summary>Whether exactly that message arrived.</summary>
    public bool Saw(int code, string body) => got.Contains(code + ";" + body);

    /// <summary>Whether a message ending so arrived.</summary>
    public bool HasGot(string end) => got.Any(m => m.EndsWith(end));

    /// <summary>Creates a table of their own ("1=type;3=length;4=partner;6=silent;7=indicator;12=hostsRack"),
    /// sitting at SOUTH; returns its number once the room announced it.</summary>
    public int CreateTable(string options = "1=1;3=11;4=0;6=0;7=1;12=0", string firstRound = "0")
    {
        Send(Cmd.SEND_CREATE_TABLE_REQUEST, firstRound + ";" + options);
        JObject table = null;
        play.WaitUntil(() => (table = got.Where(m => m.StartsWith(Cmd.SEND_CREATE_TABLE_REQUEST + ";"))
            .Select(m => JObject.Parse(m.Split(';', 2)[1])).FirstOrDefault(t => (string)t["host"] == Name)) != null);
        return (int)table["id"];
    }

    /// <summary>Sits at the game's table, at its first seat without a person, once the game sees it.</summary>
    public void SitAtTheGamesTable()
    {
        for (int side = 3; side <= 6; side++)
            Send(Cmd.SEND_JOIN, Constants.tableData.tableId + ";" + side + ";9");
        play.WaitUntil(() => Constants.tableData.IsPlayerInTable(Name));
    }

    /// <summary>A table chat line, returned once the server relayed it (to the game too).</summary>
    public void Say(string message)
    {
        Send(Cmd.SEND_GET_CHAT_MESSAGE, "2;" + Constants.tableData.tableId + ";" + Name + ";-1;1;0;-;" + message);
        play.WaitUntil(() => HasGot(";-;" + message));
    }

    public void Dispose() => link.CloseConnection();
}
