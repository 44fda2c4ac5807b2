/*
 * Drives the game through Play's command runner, against a fresh server for each test, to check
 * several kinds of chat: table chat, lobby chat for paid members, send limits, guest refusal, the
 * swear filter, ignoring a sender, and private conversations. Each test gets its seat from
 * AtTable, which logs in and plays now. It then steps frames with WaitUntil or WaitForText until
 * the printed screen shows the expected lines. Assertions read that screen dump, live components,
 * or what a RoomPerson has received from the server.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// Table and lobby chat, the sending and receiving rules, and private messages. The other people
// are RoomPersons.
public class ChatTests
{
    /// <summary>Logs in (null: a guest), plays now and waits at the new table; no bots come during a test.</summary>
    static Play AtTable(string user)
    {
        Play play = new Play();
        play.Server.Rooms.DelayScale = 10;
        play.Login(user);
        play.PlayNow();
        return play;
    }

    /// <summary>Asks for a profile, waits for the popup and runs the tap, then closes it.</summary>
    static void OpenProfile(Play play, string ask, string name, string tap)
    {
        play.Run(ask);
        // Waiting for the shown name, not just for the popup, makes sure the tap goes to the
        // profile that was asked for.
        play.WaitUntil(() => play.Find<ProfilePopup>() != null && play.Find<ProfilePopup>().isimText.text == name);
        // The popup is closed after the tap, so the next OpenProfile and later screen dumps start
        // without it.
        play.Run(tap, "call ProfilePopup.Close");
    }

    /// <summary>
    /// Each chat row prints one "txtChat: " label in the screen dump, so the number of matches is
    /// the number of rows listed.
    /// </summary>
    static int Rows(Play play) => Regex.Matches(play.Show(), "txtChat: ").Count;

    [Fact]
    public void TableChatShowsInListBalloonAndBadgeAndReadyMadeMessagesReachTheTable()
    {
        using Play play = AtTable("alice");
        using RoomPerson bob = new RoomPerson(play, "bob");
        // bob has to be seated for his table chat to reach alice.
        bob.SitAtTheGamesTable();

        bob.Say("selam alice");
        // While the chat panel is closed, a line from the player on alice's right goes to that
        // side's balloon. It also raises the unread badge to 1.
        play.WaitUntil(() => play.Find<ChatBaloon>() != null);
        Assert.Equal("RightPlayerChatBaloon", play.Find<ChatBaloon>().name);
        Assert.Equal("selam alice", play.Find<ChatBaloon>().txtMessage.text);
        Assert.Contains("txtUnreadBoardChatCount: 1", play.Show());

        // Dragging btnChat onto itself taps it. Opening the panel lists the waiting line and
        // removes the badge.
        play.Run("drag btnChat btnChat");
        Assert.Contains("txtChat: selam alice", play.Show());
        Assert.DoesNotContain("txtUnreadBoardChatCount", play.Show());

        // The first ready-made message goes to the table. bob's copy carries alice's name and the
        // text, and the panel lists it as a row once it comes back.
        play.Run("call UIChatPanel.InstantMessageClicked @InstantMessage1");
        play.WaitUntil(() => bob.HasGot(";alice;-1;2;0;-;İyi oyunlar"));
        play.WaitForText("txtChat: İyi oyunlar");

        // With the panel closed and ChatInactive set to 1, the chat button shows the disabled-chat
        // message instead of opening the panel.
        play.Run("call UIChatPanel.CloseButtonPressed", "call PlayerPrefs.SetInt ChatInactive 1", "drag btnChat btnChat");
        Assert.Contains("Chat özelliğini devre dışı bıraktınız.", play.Show());
        Assert.Null(play.Find<UIChatPanel>());
    }

    [Fact]
    public void LobbyChatReachesTheRoomFromAPaidMemberOnly()
    {
        // Accounts outlive a test: the paid member has a name of its own.
        Accounts.Add(WebApi.NewAccount("zeynep", "secret1", false)).Grant("social", 30);
        using Play play = AtTable("zeynep");
        using RoomPerson bob = new RoomPerson(play, "bob");
        // bob is not paid; his profile answer comes after his lobby line would have been relayed.
        bob.Send(Cmd.SEND_GET_CHAT_MESSAGE, "1;-1;bob;-1;1;0;-;bedava");
        bob.Send(Cmd.SEND_PROFILE_REQUEST, "bob");
        play.WaitUntil(() => bob.Has(Cmd.GET_PROFILE_REQUEST));

        // Turning the lobby toggle on before sending routes the message to the lobby rather than
        // the table.
        play.Run("drag btnChat btnChat", "set UIChatPanel.lobbyToggle.isOn true", "call UIChatPanel.SendChatClicked \"lobiye selam\"");

        // bob receives zeynep's lobby line because the social grant makes her a paid member.
        play.WaitUntil(() => bob.Saw(Cmd.SEND_GET_CHAT_MESSAGE, "1;-1;zeynep;-1;2;0;-;lobiye selam"));
        play.WaitForText("txtChat: lobiye selam");
        // bob's unpaid lobby line was already handled before his profile answer came, so its
        // absence on alice's screen and in bob's received lines is a real refusal.
        Assert.DoesNotContain("bedava", play.Show());
        Assert.False(bob.HasGot(";-;bedava"));
    }

    [Fact]
    public void UnpaidLobbyIsOfferedTheShopAndLongOrSeventhMessagesAreRefused()
    {
        using Play play = AtTable("alice");
        // alice has no grant, so her lobby send is refused with a dialog pointing to the shop.
        play.Run("drag btnChat btnChat", "set UIChatPanel.lobbyToggle.isOn true", "call UIChatPanel.SendChatClicked lobi");
        Assert.Contains("platinum veya süper paket sahibi olmalısınız", play.Show());
        // Confirming that dialog opens the store.
        play.Run("call UICustomDialog.OnClickedDialogButton true");
        Assert.Contains("UIBuyNow/textMainTitle: Mağaza", play.Show());

        // A line of exactly 250 characters already gets the limit message, so 250 counts as too
        // long.
        play.Run("call MenuPanel.closeBuyNow", "set UIChatPanel.tableToggle.isOn true", "call UIChatPanel.SendChatClicked " + new string('x', 250));
        Assert.Contains("250 karakter limitini aştınız.", play.Show());
        // Seven quick sends: the first six go out and the seventh hits the per-minute count. The
        // limit is therefore six messages a minute.
        for (int i = 1; i <= 7; i++)
            play.Run("call UIChatPanel.SendChatClicked m" + i);
        Assert.Contains("1 dakika içerisinde gönderilecek mesaj sayısını aştınız.", play.Show());
        play.WaitForText("txtChat: m6");
        // A further second of frames after m6 appears gives time for any extra row to show. The
        // count must stay at six, with no row from the 250-character line.
        play.Run("wait 1");
        Assert.Equal(6, Rows(play));
    }

    [Fact]
    public void GuestIsRefused()
    {
        using Play play = AtTable(null);
        using RoomPerson bob = new RoomPerson(play, "bob");
        bob.SitAtTheGamesTable();

        // A guest's send is refused with the members-only message, and nothing reaches bob.
        play.Run("drag btnChat btnChat", "call UIChatPanel.SendChatClicked merhaba");
        Assert.Contains("Üye girişi yapmadığınız için bu özelliği kullanamazsınız.", play.Show());
        // bob's reply still arrives, so a guest can still receive table chat. Being the only row
        // shows the refused line was never listed.
        bob.Say("sonra");
        play.WaitForText("txtChat: sonra");
        Assert.Equal(1, Rows(play));
        Assert.False(bob.HasGot(";-;merhaba"));
    }

    [Fact]
    public void SwearFilterMasksWordsOrHidesTheMessageAndIgnoredSendersAreNotShown()
    {
        using Play play = AtTable("alice");
        using RoomPerson bob = new RoomPerson(play, "bob");
        bob.SitAtTheGamesTable();
        play.Run("drag btnChat btnChat");
        // The popup's filter choices 1..3 are types 0 (none), 1 (words) and 2 (the message).
        foreach (var (choice, shown) in new[] { (1, "naber lan"), (2, "naber ****"), (3, "*** *** ***") })
        {
            // Each round sets a filter choice on alice's own profile before bob says the same
            // line. "lan" has three letters but becomes four stars, so the mask length does not
            // follow the word. Hiding the whole message gives a fixed three-group mask.
            OpenProfile(play, "call BoardManager.OnProfileButtonPressed 0", "alice", "call ProfilePopup.radioButtonClicked " + choice);
            bob.Say("naber lan");
            play.WaitForText("txtChat: " + shown);
        }

        // Masked too: a word in another letter case than its pattern, a word after other words, a
        // dotless ı, and capitals with the ASCII I under the Turkish culture of the players' phones.
        OpenProfile(play, "call BoardManager.OnProfileButtonPressed 0", "alice", "call ProfilePopup.radioButtonClicked 2");
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try
        {
            foreach (var (said, shown) in new[] { ("tamam PEZO", "tamam ****"), ("sen yala", "sen ****"), ("bir pıç", "bir ****"), ("ne PENIS", "ne ****") })
            {
                bob.Say(said);
                play.WaitForText("txtChat: " + shown);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // Ignoring bob from his chat row's profile hides his later lines. alice's own line is sent
        // afterwards and used as a marker: once it shows, bob's earlier line would have shown too.
        OpenProfile(play, "call ChatItem.OnProfileButtonPressed", "bob", "call ProfilePopup.ignorePlayerClicked");
        bob.Say("gizli");
        play.Run("call UIChatPanel.SendChatClicked ben");
        play.WaitForText("txtChat: ben");
        Assert.DoesNotContain("gizli", play.Show());
    }

    [Fact]
    public void PeopleListFollowsTheTableAfterTheChatIsOpenedAgain()
    {
        using Play play = AtTable("alice");
        // The panel is opened, closed and opened again before bob sits. This checks that a
        // reopened panel still follows people joining the table.
        play.Run("drag btnChat btnChat", "call UIChatPanel.CloseButtonPressed", "drag btnChat btnChat");
        using RoomPerson bob = new RoomPerson(play, "bob");
        bob.SitAtTheGamesTable();
        play.WaitForText("InRoomListItem(Clone)/Text: bob");
    }

    [Fact]
    public void ALongLaughIsCheckedAndArrives()
    {
        using Play play = AtTable("alice");
        // Fifteen repeats of "ha" make a 30-character line.
        string laugh = string.Concat(Enumerable.Repeat("ha", 15));
        play.Run("drag btnChat btnChat");

        // The filter's patterns once took minutes on such a line: a hang fails here.
        Assert.True(Task.Run(() => play.Run("call UIChatPanel.SendChatClicked " + laugh)).Wait(20000));
        play.WaitForText("txtChat: " + laugh);
    }

    [Fact]
    public void PrivateMessagesAreSentStoredListedNewestFirstReadAndDeleted()
    {
        using Play play = AtTable("alice");
        using RoomPerson bob = new RoomPerson(play, "bob");
        using RoomPerson carol = new RoomPerson(play, "carol");
        // The list has one line per partner, newest first. Unread counts appear in brackets after
        // the name.
        Func<string> conversations = () => UIPrivateChatPanel.instance.txtConversations.text;

        // Opening carol's conversation first makes her the one SendPrivateMessage writes to.
        play.Run("call MenuPanel.ShowPrivateChat @GameHud", "call UIPrivateChatPanel.OpenConversation carol",
            "call UIPrivateChatPanel.SendPrivateMessage \"selam carol\"");
        play.WaitUntil(() => carol.Saw(Cmd.SEND_GET_CHAT_MESSAGE, "3;-1;alice;-1;2;0;carol;selam carol"));
        Assert.Contains("txtMessages: alice: selam carol", play.Show());

        // A message from bob makes him the newest conversation, with one unread.
        bob.Send(Cmd.SEND_GET_CHAT_MESSAGE, "3;-1;bob;-1;1;0;alice;merhaba");
        play.WaitUntil(() => conversations() == "bob (1)\ncarol\n");
        // The open conversation is still carol's, so this goes to her and moves her back to the
        // top. bob keeps his unread count.
        play.Run("call UIPrivateChatPanel.SendPrivateMessage tekrar");
        Assert.Equal("carol\nbob (1)\n", conversations());
        play.WaitUntil(() => carol.HasGot(";carol;tekrar"));
        Assert.False(bob.HasGot("tekrar"));

        // Opening bob's conversation reads his message and drops the (1) without changing the
        // order.
        play.Run("call UIPrivateChatPanel.OpenConversation bob");
        Assert.Equal("carol\nbob\n", conversations());
        Assert.Contains("txtMessages: bob: merhaba", play.Show());
        // A line arriving in the open conversation is read at once.
        bob.Send(Cmd.SEND_GET_CHAT_MESSAGE, "3;-1;bob;-1;1;0;alice;orada mısın");
        play.WaitUntil(() => conversations() == "bob\ncarol\n");

        // Deleting carol's conversation leaves only bob in the list. alice's stored messages are
        // then bob's two lines, "merhaba" and "orada mısın", so carol's stored messages are gone
        // as well.
        play.Run("call UIPrivateChatPanel.DeleteConversation carol");
        Assert.Equal("bob\n", conversations());
        Assert.Equal(2, PrivateChat.LoadConversationMessages("alice").Count);

        // Hiding the private chat takes the panel off screen.
        play.Run("call MenuPanel.HidePrivateChat");
        Assert.Null(play.Find<UIPrivateChatPanel>());
    }
}
