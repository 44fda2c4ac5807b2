using System.Collections.Concurrent;
using System.Linq;
using UnityEngine;
using Xunit;

// The TablesMenu scene: the room's tables in the carousel, kept up to date, filtered and turned,
// and the ways to sit down.
public class TablesTests
{
    /// <summary>Another player in the room: a raw link made of the game's own SocketConnection
    /// and Cryptor, speaking the room protocol (stubs/OkeyServer/RoomServer.cs).</summary>
    sealed class Other
    {
        readonly SocketConnection link;
        readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

        public Other(Play play, string username, string tableOptions = null)
        {
            bool connected = false;
            link = SocketConnection.createConnection("127.0.0.1", play.Server.TcpPort);
            link.onConnect = c => connected = true;
            link.onData = (c, data) => received.Enqueue(Cryptor.Decrypt(data, SocketController.EncryptionKey));
            link.onDisconnect = (c, reason) => { };
            link.Connect();
            play.WaitUntil(() => connected);
            Send(Cmd.SEND_NICKNAME, username + ";1;" + username);
            play.WaitUntil(() => received.Any(m => m.StartsWith(Cmd.GET_INIT_PARAMETER + ";")));
            // A table of its own ("1=type;3=length;4=partner;7=indicator"), sitting at SOUTH.
            if (tableOptions != null)
                Send(Cmd.SEND_CREATE_TABLE_REQUEST, "0;" + tableOptions);
        }

        public void Send(int code, string body) => link.Send(code + ";" + body);

        public void Close() => link.CloseConnection();
    }

    const string Partner = "1=1;3=5;4=3;7=1", Single = "1=1;3=7;4=0;7=0";

    /// <summary>A new run with the server's bots held back (slow), alice logged in.</summary>
    static Play Start(double delayScale = 1000)
    {
        Play play = new Play();
        play.Server.Rooms.DelayScale = delayScale;
        Accounts.Add(WebApi.NewAccount("alice", "secret1", false));
        play.Login("alice", "secret1");
        return play;
    }

    static void EnterTables(Play play, int tables)
    {
        play.Run("call MainMenu.GoRoomSelection");
        play.WaitUntil(() => play.Scene == "TablesMenu" && GameManager.Instance.IsPlayerInRoom());
        play.WaitUntil(() => Constants.tablesInRoom.GetValues().Count(t => !t.AreSeatsEmpty()) == tables);
    }

    static TableItemView Card(int order) => (TableItemView)TableListPositionControl.Instance.GetListBoxItemByOrder(order);

    static string Name(TableItemView card, JoinType seat) => card.seatButtons[seat - JoinType.SOUTH].textName.text;

    static bool Empty(TableItemView card, JoinType seat) => card.seatButtons[seat - JoinType.SOUTH].goemptySeatParent.activeSelf;

    /// <summary>The table numbers on the cards, left to right ("" on a placeholder).</summary>
    static string Ids() => string.Join(",", Enumerable.Range(0, 3).Select(i => Card(i).textTableId.text));

    [Fact]
    public void EnteringTablesShowsTheRoomsTableWithPlaceholdersBeside()
    {
        using Play play = Start();
        new Other(play, "bob", Partner);

        EnterTables(play, 1);

        play.WaitUntil(() => Ids() == ",1,");
        TableItemView card = Card(1);
        Assert.Equal("bob", Name(card, JoinType.SOUTH));
        Assert.True(Empty(card, JoinType.EAST) && Empty(card, JoinType.NORTH) && Empty(card, JoinType.WEST));
        Assert.True(card.goWithPartnerImage.activeSelf);
        Assert.Equal("5OP,GÖSTERGELİ", card.textTableOptions.text);
        Assert.Equal("2OP,GÖSTERGELİ", Card(0).textTableOptions.text);
    }

    [Fact]
    public void CarouselFollowsTablesPlayersAndOptionsChangedByOthers()
    {
        using Play play = Start();
        EnterTables(play, 0);
        Assert.Equal(",,", Ids());

        Other bob = new Other(play, "bob", Single);
        play.WaitUntil(() => Ids() == ",1," && Name(Card(1), JoinType.SOUTH) == "bob");
        Other carol = new Other(play, "carol");
        carol.Send(Cmd.SEND_JOIN, "1;5;false");
        play.WaitUntil(() => Name(Card(1), JoinType.NORTH) == "carol");
        bob.Send(Cmd.SEND_SET_OPTIONS, "1;4=3");
        play.WaitUntil(() => Card(1).goWithPartnerImage.activeSelf);
        carol.Send(Cmd.SEND_LEFT_GAME, "1;1");
        play.WaitUntil(() => Empty(Card(1), JoinType.NORTH) && Name(Card(1), JoinType.NORTH) == "");

        // The last player going closes the table: its card goes too.
        bob.Close();
        play.WaitUntil(() => Ids() == ",,");
    }
}
