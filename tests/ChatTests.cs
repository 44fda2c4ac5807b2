using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Table and lobby chat, the sending and receiving rules, and private messages. The other people
// are raw clients on the room server (the game's own SocketConnection and Cryptor).
public class ChatTests
{
    /// <summary>A person in the room who is not this game: sends bodies, keeps what arrives.</summary>
    sealed class Person : IDisposable
    {
        readonly SocketConnection link;
        readonly string name;
        public readonly ConcurrentQueue<string> Got = new ConcurrentQueue<string>();

        public Person(Play play, string name)
        {
            this.name = name;
            link = SocketConnection.createConnection("127.0.0.1", play.Server.TcpPort);
            link.onConnect = c => c.Send(Cmd.SEND_NICKNAME + ";" + name + ";1;");
            link.onData = (c, data) => Got.Enqueue(Cryptor.Decrypt(data, SocketController.EncryptionKey));
            link.onDisconnect = (c, reason) => { };
            link.Connect();
            play.WaitUntil(() => Constants.GetProfileByUsername(name) != null);
        }

        public void Send(int code, string body) => link.Send(code + ";" + body);

        public bool HasGot(string text) => Got.Any(m => m.EndsWith(text));

        /// <summary>A table chat, returned once the server relayed it (to the game too).</summary>
        public void Say(Play play, string message)
        {
            Send(Cmd.SEND_GET_CHAT_MESSAGE, "2;" + Constants.tableData.tableId + ";" + name + ";-1;1;0;-;" + message);
            play.WaitUntil(() => HasGot(";-;" + message));
        }

        public void SitAtMyTable(Play play)
        {
            int seat = Enumerable.Range(3, 4).First(s => Constants.tableData.GetPlayerByType((JoinType)s) == null);
            Send(Cmd.SEND_JOIN, Constants.tableData.tableId + ";" + seat + ";false");
            play.WaitUntil(() => Constants.tableData.IsPlayerInTable(name));
        }

        public void Dispose() => link.CloseConnection();
    }

    /// <summary>Logs in, plays now and waits at the new table; no bots come during a test.</summary>
    static Play AtTable(Account account, bool guest = false)
    {
        Play play = new Play();
        play.Server.Rooms.DelayScale = 10;
        if (guest)
        {
            play.Run("call Login.GuestLoginPressed");
            play.WaitUntil(() => play.Scene == "MainMenu");
        }
        else
        {
            Accounts.Add(account);
            play.Login(account.Username, account.Password);
        }
        play.Run("call MainMenu.OnHemenOynaPressed");
        play.WaitUntil(() => play.Scene == "Game" && BoardManager.instance != null && Constants.tableData != null);
        return play;
    }

    /// <summary>Asks for a profile, waits for the popup and runs the tap, then closes it.</summary>
    static void OpenProfile(Play play, string ask, string name, string tap)
    {
        play.Run(ask);
        play.WaitUntil(() => play.Find<ProfilePopup>() != null && play.Find<ProfilePopup>().isimText.text == name);
        play.Run(tap, "call ProfilePopup.Close");
    }

    static int Rows(Play play) => Regex.Matches(play.Show(), "txtChat: ").Count;

    [Fact]
    public void TableChatShowsInListBalloonAndBadgeAndReadyMadeMessagesReachTheTable()
    {
        using Play play = AtTable(WebApi.NewAccount("alice", "secret1", false));
        using Person bob = new Person(play, "bob");
        bob.SitAtMyTable(play);

        bob.Say(play, "selam alice");
        play.WaitUntil(() => play.Find<ChatBaloon>() != null);
        Assert.Equal("RightPlayerChatBaloon", play.Find<ChatBaloon>().name);
        Assert.Equal("selam alice", play.Find<ChatBaloon>().txtMessage.text);
        Assert.Contains("txtUnreadBoardChatCount: 1", play.Show());

        play.Run("drag btnChat btnChat");
        Assert.Contains("txtChat: selam alice", play.Show());
        Assert.DoesNotContain("txtUnreadBoardChatCount", play.Show());

        play.Run("call UIChatPanel.InstantMessageClicked @InstantMessage1");
        play.WaitUntil(() => bob.HasGot(";alice;-1;2;0;-;İyi oyunlar"));
        play.WaitForText("txtChat: İyi oyunlar");

        play.Run("call UIChatPanel.CloseButtonPressed", "call PlayerPrefs.SetInt ChatInactive 1", "drag btnChat btnChat");
        Assert.Contains("Chat özelliğini devre dışı bıraktınız.", play.Show());
        Assert.Null(play.Find<UIChatPanel>());
    }

    [Fact]
    public void LobbyChatOfAPaidMemberReachesTheRoom()
    {
        // Accounts outlive a test: the paid member has a name of its own.
        Account zeynep = WebApi.NewAccount("zeynep", "secret1", false);
        zeynep.PaidExpire = DateTime.Now.AddDays(30).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        using Play play = AtTable(zeynep);
        using Person bob = new Person(play, "bob");

        play.Run("drag btnChat btnChat", "set UIChatPanel.lobbyToggle.isOn true", "call UIChatPanel.SendChatClicked \"lobiye selam\"");

        play.WaitUntil(() => bob.Got.Contains("4;1;-1;zeynep;-1;2;0;-;lobiye selam"));
        play.WaitForText("txtChat: lobiye selam");
    }

    [Fact]
    public void UnpaidLobbyIsOfferedTheShopAndLongOrSeventhMessagesAreRefused()
    {
        using Play play = AtTable(WebApi.NewAccount("alice", "secret1", false));
        play.Run("drag btnChat btnChat", "set UIChatPanel.lobbyToggle.isOn true", "call UIChatPanel.SendChatClicked lobi");
        Assert.Contains("platinum veya süper paket sahibi olmalısınız", play.Show());
        play.Run("call UICustomDialog.OnClickedDialogButton true");
        Assert.Contains("UIBuyNow/textMainTitle: Mağaza", play.Show());

        play.Run("call MenuPanel.closeBuyNow", "set UIChatPanel.tableToggle.isOn true", "call UIChatPanel.SendChatClicked " + new string('x', 250));
        Assert.Contains("250 karakter limitini aştınız.", play.Show());
        for (int i = 1; i <= 7; i++)
            play.Run("call UIChatPanel.SendChatClicked m" + i);
        Assert.Contains("1 dakika içerisinde gönderilecek mesaj sayısını aştınız.", play.Show());
        play.WaitForText("txtChat: m6");
        play.Run("wait 1");
        Assert.Equal(6, Rows(play));
    }

    [Fact]
    public void GuestIsRefused()
    {
        using Play play = AtTable(null, guest: true);
        using Person bob = new Person(play, "bob");
        bob.SitAtMyTable(play);

        play.Run("drag btnChat btnChat", "call UIChatPanel.SendChatClicked merhaba");
        Assert.Contains("Üye girişi yapmadığınız için bu özelliği kullanamazsınız.", play.Show());
        bob.Say(play, "sonra");
        play.WaitForText("txtChat: sonra");
        Assert.Equal(1, Rows(play));
        Assert.False(bob.HasGot(";-;merhaba"));
    }

    [Fact]
    public void SwearFilterMasksWordsOrHidesTheMessageAndIgnoredSendersAreNotShown()
    {
        using Play play = AtTable(WebApi.NewAccount("alice", "secret1", false));
        using Person bob = new Person(play, "bob");
        bob.SitAtMyTable(play);
        play.Run("drag btnChat btnChat");
        // The popup's filter choices 1..3 are types 0 (none), 1 (words) and 2 (the message).
        foreach (var (choice, shown) in new[] { (1, "naber lan"), (2, "naber ****"), (3, "*** *** ***") })
        {
            OpenProfile(play, "call BoardManager.OnProfileButtonPressed 0", "alice", "call ProfilePopup.radioButtonClicked " + choice);
            bob.Say(play, "naber lan");
            play.WaitForText("txtChat: " + shown);
        }

        OpenProfile(play, "call ChatItem.OnProfileButtonPressed", "bob", "call ProfilePopup.ignorePlayerClicked");
        bob.Say(play, "gizli");
        play.Run("call UIChatPanel.SendChatClicked ben");
        play.WaitForText("txtChat: ben");
        Assert.DoesNotContain("gizli", play.Show());
    }

    [Fact]
    public void PrivateMessagesAreSentStoredListedNewestFirstReadAndDeleted()
    {
        using Play play = AtTable(WebApi.NewAccount("alice", "secret1", false));
        using Person bob = new Person(play, "bob");
        using Person carol = new Person(play, "carol");
        Func<string> conversations = () => UIPrivateChatPanel.instance.txtConversations.text;

        play.Run("call MenuPanel.ShowPrivateChat @GameHud", "call UIPrivateChatPanel.OpenConversation carol",
            "call UIPrivateChatPanel.SendPrivateMessage \"selam carol\"");
        play.WaitUntil(() => carol.Got.Contains("4;3;-1;alice;-1;2;0;carol;selam carol"));
        Assert.Contains("txtMessages: alice: selam carol", play.Show());

        bob.Send(Cmd.SEND_GET_CHAT_MESSAGE, "3;-1;bob;-1;1;0;alice;merhaba");
        play.WaitUntil(() => conversations() == "bob (1)\ncarol\n");
        play.Run("call UIPrivateChatPanel.SendPrivateMessage tekrar");
        Assert.Equal("carol\nbob (1)\n", conversations());
        play.WaitUntil(() => carol.HasGot(";carol;tekrar"));
        Assert.False(bob.HasGot("tekrar"));

        play.Run("call UIPrivateChatPanel.OpenConversation bob");
        Assert.Equal("carol\nbob\n", conversations());
        Assert.Contains("txtMessages: bob: merhaba", play.Show());

        play.Run("call UIPrivateChatPanel.DeleteConversation carol");
        Assert.Equal("bob\n", conversations());
        Assert.Single(PrivateChat.LoadConversationMessages("alice"));

        play.Run("call MenuPanel.HidePrivateChat");
        Assert.Null(play.Find<UIPrivateChatPanel>());
    }
}
