/*
 * Tests of the table owner's tools. Each test starts a Play and sets the room's DelayScale, which
 * is large where bots must stay away and small where they should fill seats. The game is driven by
 * scripted Run commands. Every other person is a RoomPerson link speaking the room protocol, and
 * assertions read either the messages those links kept or the game's shared state
 * (Constants.tableData, PlayerPrefs, Show's scene text). The helpers register an account before
 * its link enters, have alice build a table through the game's own popup, or have a raw alice
 * create one that bob, played by the game, then sits at.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Creating a table and the owner's tools: create, invite, kick, table settings. The other person
// is a RoomPerson.
public class TableOwnerTests
{
    /// <summary>
    /// Registers the account, with its points, before the link enters the room. The invite test
    /// orders its list by these points.
    /// </summary>
    static RoomPerson Person(Play play, string user, int points = 1000)
    {
        Accounts.Add(WebApi.NewAccount(user, "secret1", false)).Points = points;
        return new RoomPerson(play, user);
    }

    /// <summary>Alice creates a table from MainMenu's popup and waits on the board as its owner.</summary>
    static void CreateAsAlice(Play play, params string[] choices)
    {
        // alice is the game here, so the table is built from MainMenu's create popup.
        play.Login("alice");
        play.Run("call MainMenu.openCreateBoard");
        // The choices run after the popup opens and before btnKur, so they change its fields
        // before the table is created.
        play.Run(choices);
        play.Run("drag btnKur btnKur");
        // SeatView0 is the game's own seat; seeing alice there means the game has seated her at
        // the new table.
        play.WaitUntil(() => play.Scene == "Game" && play.Show().Contains("SeatView0/usernameText: alice"));
    }

    /// <summary>Alice (raw) creates a table; bob (the game) sits at it from TablesMenu.</summary>
    static int BobSitsAtAlicesTable(Play play, RoomPerson alice)
    {
        // The raw alice creates the table before bob reaches TablesMenu, so her table is in the
        // list he loads.
        int tableId = alice.CreateTable();
        play.Login("bob");
        play.GoToTables();
        // The wait lets the game's clock pass the first two seconds, in which SitTable drops taps.
        // listBoxes[1] is the centre card, and seat code 4 is the one the tables tests see end up
        // EAST.
        play.Run("wait 2", "call TableListPositionControl.listBoxes[1].SitTable 4");
        play.WaitUntil(() => play.Scene == "Game" && play.Show().Contains("usernameText: alice"));
        return tableId;
    }

    [Fact]
    public void CreateBoardLoadsLastChoicesAndSeatsTheOwnerAtTheNewTable()
    {
        using var play = new Play();
        // A large DelayScale holds the server's bots back so no seat fills during the test.
        play.Server.Rooms.DelayScale = 100;
        // Stored choices the popup is expected to load: hand count index 4 gives a 15 point match,
        // and partner index 1 a partnered table.
        PlayerPrefs.SetInt("MK_HandCountIndex", 4);
        PlayerPrefs.SetInt("MK_PartnerIndex", 1);

        // The slider is left between stops until EndBoardSliderDrag settles it; the test expects
        // the private type, saved as type index 2.
        CreateAsAlice(play, "set UICreateBoard.sliderBoardType.value 1.4", "call UICreateBoard.EndBoardSliderDrag",
            "set UICreateBoard.tglGosterge.isOn true");

        TableData table = Constants.tableData;
        Assert.True(table.AmIOwner());
        Assert.Equal(15, table.MatchLenght);
        Assert.Equal(TableData.TableType.PRIVATE, table.GetTableType());
        Assert.True(table.IsWithPartner);
        Assert.True(table.withGosterge);
        // Every score starts at the match length, so SOUTH's score also shows the length of 15.
        Assert.Equal(15, Scoreboard.main.GetScore(JoinType.SOUTH));
        Assert.Equal(2, PlayerPrefs.GetInt("MK_TypeIndex"));
        Assert.Equal(0, PlayerPrefs.GetInt("MK_GostergeIndex"));
    }

    [Fact]
    public void MasaKurPopupCreatesTheTableWithTheOptionsItShows()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        play.Login("alice");
        play.GoToTables();

        // Options 0, 1 and 3 each move one step. The shown text of option 1 is checked before
        // creating, so the created table can be compared with what the popup displayed.
        play.Run("call MasaKurPopup.Open", "call MasaKurPopup.OnRightOptionButtonClicked 0", "call MasaKurPopup.OnLeftOptionButtonClicked 1",
            "call MasaKurPopup.OnRightOptionButtonClicked 3");
        Assert.Contains("MasaKurPopup/optionsText1: Korumalı", play.Show());
        play.Run("drag btnKur btnKur");

        play.WaitUntil(() => play.Scene == "Game" && Constants.tableData != null);
        Assert.Equal(5, Constants.tableData.MatchLenght);
        Assert.Equal(TableData.TableType.PROTECTED, Constants.tableData.GetTableType());
        Assert.True(Constants.tableData.IsWithPartner);
        Assert.True(Constants.tableData.withGosterge);
    }

    [Fact]
    public void InviteListsFreePeopleByRatingAndSeatsTheOneWhoAccepts()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 0.1;
        using var carol = Person(play, "carol");
        // With firstRound "1" carol's table starts playing, and the wait for GET_START_GAME makes
        // sure she is busy before the list is read, so she is not among the free people.
        carol.CreateTable(firstRound: "1");
        play.WaitUntil(() => carol.Has(Cmd.GET_START_GAME));
        // From here bots are held back, so the invite list holds only people.
        play.Server.Rooms.DelayScale = 100;
        using var bob = Person(play, "bob", 900);
        using var dave = Person(play, "dave", 1500);
        CreateAsAlice(play);

        play.Run("call UIInvite.OnInviteClicked");
        string[] listed = play.Show().Split('\n').Where(l => l.Contains("InviteListItem(Clone)/txtUsername")).ToArray();
        // The username is the last space-separated word of each listed line: dave (1500 points)
        // comes before bob (900).
        Assert.Equal(new[] { "dave", "bob" }, listed.Select(l => l.Substring(l.LastIndexOf(' ') + 1).Trim()));

        // A small DelayScale again lets bots fill the empty seats, which the full-table check at
        // the end needs.
        play.Server.Rooms.DelayScale = 0.1;
        play.Run("call InviteListItem.InviteButtonClicked");
        play.WaitUntil(() => dave.Saw(Cmd.GET_INVITE_REQUEST, Constants.tableData.tableId + ";alice"));
        // The last field 1 accepts the invitation; the decline case below sees 0.
        dave.Send(Cmd.SEND_INVITE_ANSWER, Constants.tableData.tableId + ";alice;1");
        play.WaitForText("SeatView1/usernameText: dave");

        // Four on board counts the bots as well. Once they sit, UIInvite refuses with its
        // no-free-seat message.
        play.WaitUntil(() => Constants.tableData.GetPlayerCountOnBoard() == 4);
        play.Run("call UIInvite.OnInviteClicked");
        play.WaitForText("Masada boş yer yok.");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void InvitedPlayerSitsOnAcceptingOrDeclinesWithoutAsking(bool declineTheInvite)
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        using var alice = Person(play, "alice");
        int tableId = alice.CreateTable();
        // With this preference at 1 the game answers the invitation with 0 on its own and never
        // shows the dialog.
        PlayerPrefs.SetInt("DeclineTheInvite", declineTheInvite ? 1 : 0);
        play.Login("bob");
        play.GoToTables();

        alice.Send(Cmd.SEND_INVITE_REQUEST, tableId + ";bob");
        if (declineTheInvite)
        {
            play.WaitUntil(() => alice.Saw(Cmd.GET_INVITE_ANSWER, tableId + ";bob;0"));
            Assert.DoesNotContain("davet ediyor", play.Show());
            return;
        }
        play.WaitForText("alice sizi " + tableId + " numaralı masaya davet ediyor.");
        play.Run("call UICustomDialog.OnClickedDialogButton true");
        // Relative to bob's seat, the inviting owner alice is drawn at SeatView3.
        play.WaitUntil(() => play.Scene == "Game" && play.Show().Contains("SeatView3/usernameText: alice"));
        Assert.Equal(tableId, Constants.tableData.tableId);
    }

    [Fact]
    public void OwnerKicksASeatedPlayerAndAWatcher()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        using var bob = Person(play, "bob");
        using var carol = Person(play, "carol");
        CreateAsAlice(play);
        int tableId = Constants.tableData.tableId;
        bob.Send(Cmd.SEND_JOIN, tableId + ";4;false");
        carol.Send(Cmd.SEND_JOIN, tableId + ";7;false");
        // Seat 4 makes bob a seated player; seat 7 makes carol a watcher, which is why she is
        // looked for in the audience.
        play.WaitUntil(() => Constants.tableData.audience.Contains("carol") && play.Show().Contains("SeatView1/usernameText: bob"));

        play.Run("call UIKickUser.OnKickUserClicked");
        // The kick list shows both, the seated player and the watcher.
        Assert.Equal(2, play.Show().Split('\n').Count(l => l.Contains("KickUserListItem(Clone)/txtUsername")));
        // Called once for each listed person; the waits below check that both were removed.
        play.Run("call KickUserListItem.KickUserButtonClicked", "call KickUserListItem.KickUserButtonClicked");

        // Each removal reaches the removed person as table id, name, seat code and 1.
        play.WaitUntil(() => bob.Saw(Cmd.SEND_DELETE_USER_FROM_TABLE, tableId + ";bob;4;1") && Constants.tableData.audience.Count == 0);
        Assert.True(carol.Saw(Cmd.SEND_DELETE_USER_FROM_TABLE, tableId + ";carol;7;1"));
        // SeatView1 shows an empty name once bob is gone.
        Assert.Contains("SeatView1/usernameText: \n", play.Show());
    }

    [Fact]
    public void KickedPlayerIsBackAtTablesWithTheOwnersMessage()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        using var alice = Person(play, "alice");
        int tableId = BobSitsAtAlicesTable(play, alice);

        alice.Send(Cmd.KICK_USER, tableId + ";bob");

        play.WaitForText("Masanın sahibi sizi masadan attı.");
        Assert.Equal("TablesMenu", play.Scene);
    }

    [Fact]
    public void KickFromAnotherThanTheOwnerIsNotCarriedOut()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        using var bob = Person(play, "bob");
        CreateAsAlice(play);
        bob.SitAtTheGamesTable();

        bob.Send(Cmd.KICK_USER, Constants.tableData.tableId + ";alice");
        // Say is sent after the kick on the same link and returns only once the server relayed it,
        // so the kick has been handled by the time the balloon is checked.
        bob.Say("kal");

        // Table chat reaches only those still at the table.
        play.WaitUntil(() => play.Find<ChatBaloon>() != null);
        Assert.Equal("Game", play.Scene);
    }

    [Fact]
    public void OwnersSettingsReachEveryClientAndOthersSeeThemDimmed()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        using var alice = Person(play, "alice");
        int tableId = BobSitsAtAlicesTable(play, alice);
        play.Run("call UISettingsInGame.gameObject.SetActive true");
        UISettingsInGame settings = play.Find<UISettingsInGame>();
        // bob is not the owner, so the privacy group is drawn dimmed at alpha 0.4.
        Assert.Equal(0.4f, settings.tgroupPrivacy.GetComponent<CanvasGroup>().alpha);

        // Option key 1 is the table type and key 6 silence; type 3 is the protected one.
        alice.Send(Cmd.SEND_SET_OPTIONS, tableId + ";1=3");
        alice.Send(Cmd.SEND_SET_OPTIONS, tableId + ";6=1");

        play.WaitUntil(() => settings.tglSilent.isOn && settings.tglProtected.isOn);
        Assert.Equal(TableData.TableType.PROTECTED, Constants.tableData.GetTableType());
        Assert.True(Constants.tableData.isSilent);

        // Sound and vibration are the player's own settings, kept in PlayerPrefs and not sent to
        // the table.
        play.Run("set UISettingsInGame.tglSound.isOn false", "call UISettingsInGame.OnToggleClickedSounds",
            "set UISettingsInGame.tglVibrate.isOn false", "call UISettingsInGame.OnToggleClickedVibrate");
        Assert.Equal(1, PlayerPrefs.GetInt("MuteEffect"));
        Assert.False(UISettingsInGame.IsVibrationAllowed());
    }

    [Fact]
    public void OwnerChangesPrivacySilenceAndShowsTheHand()
    {
        using var play = new Play();
        play.Server.Rooms.DelayScale = 100;
        using var bob = Person(play, "bob");
        CreateAsAlice(play);
        int tableId = Constants.tableData.tableId;
        // Each change waits for its echo: the refresh it brings sets the toggles from the table.
        play.Run("call UISettingsInGame.gameObject.SetActive true", "set UISettingsInGame.tglPrivate.isOn true");
        play.WaitUntil(() => Constants.tableData.GetTableType() == TableData.TableType.PRIVATE);
        play.Run("set UISettingsInGame.tglSilent.isOn true", "call UISettingsInGame.OnToggleSilent");
        play.WaitUntil(() => Constants.tableData.isSilent);
        play.Run("set UISettingsInGame.tglShowMyHand.isOn true", "call UISettingsInGame.OnToggleClickedShowHand");

        // The show-hand change (key 5) is the last one made, so once it reaches bob the earlier
        // ones, each already awaited, are checked: type 2 (private) and silence on.
        play.WaitUntil(() => bob.Saw(Cmd.GET_SET_OPTION, tableId + ";5=True"));
        Assert.True(bob.Saw(Cmd.GET_SET_OPTION, tableId + ";1=2") && bob.Saw(Cmd.GET_SET_OPTION, tableId + ";6=1"));
        // The owner sees the privacy group at full alpha, unlike the dimmed 0.4 of the settings
        // test.
        Assert.Equal(1f, play.Find<UISettingsInGame>().tgroupPrivacy.GetComponent<CanvasGroup>().alpha);
    }
}
