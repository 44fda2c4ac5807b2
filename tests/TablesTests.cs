/*
 * Tests of the TablesMenu carousel. Each test logs alice in with a chosen DelayScale: a large
 * value keeps the server's bots away, and a small one lets them fill seats. RoomPerson links
 * create, join, change and leave tables. The carousel is read as three cards by order, left to
 * right, with the centre card at order 1 and an empty table number on placeholder cards.
 * EnterTables waits until the room state holds the expected number of occupied tables and lets two
 * seconds of game clock pass before any tap. The sitting tests then wait for the Game scene and
 * read seats from Constants.tableData.
 */
using System.Linq;
using Xunit;

// The TablesMenu scene: the room's tables in the carousel, kept up to date, filtered and turned,
// and the ways to sit down.
public class TablesTests
{
    /// <summary>
    /// Option strings in the room's key format: both are normal type (1=1) with lengths 5 and 7.
    /// Partner turns on the partner (4=3) and the indicator (7=1); Single has neither.
    /// </summary>
    const string Partner = "1=1;3=5;4=3;7=1", Single = "1=1;3=7;4=0;7=0";

    /// <summary>A new run with the server's bots held back (slow), alice logged in.</summary>
    static Play Start(double delayScale = 1000)
    {
        Play play = new Play();
        play.Server.Rooms.DelayScale = delayScale;
        play.Login("alice");
        return play;
    }

    static void EnterTables(Play play, int tables)
    {
        play.GoToTables();
        // Only tables with someone seated are counted, so the count matches the tables people
        // created.
        play.WaitUntil(() => Constants.tablesInRoom.GetValues().Count(t => !t.AreSeatsEmpty()) == tables);
        // SitTable drops taps in the first two seconds of the game's clock.
        play.Run("wait 2");
    }

    static TableItemView Card(int order) => (TableItemView)TableListPositionControl.Instance.GetListBoxItemByOrder(order);

    /// <summary>
    /// The seat buttons are indexed from SOUTH, so SOUTH is button 0.
    /// </summary>
    static string Name(TableItemView card, JoinType seat) => card.seatButtons[seat - JoinType.SOUTH].textName.text;

    static bool Empty(TableItemView card, JoinType seat) => card.seatButtons[seat - JoinType.SOUTH].goemptySeatParent.activeSelf;

    /// <summary>The table numbers on the cards, left to right ("" on a placeholder).</summary>
    static string Ids() => string.Join(",", Enumerable.Range(0, 3).Select(i => Card(i).textTableId.text));

    [Fact]
    public void EnteringTablesShowsTheRoomsTableWithPlaceholdersBeside()
    {
        using Play play = Start();
        new RoomPerson(play, "bob").CreateTable(Partner);

        EnterTables(play, 1);

        // The one table sits in the centre, with placeholders on either side.
        play.WaitUntil(() => Ids() == ",1,");
        TableItemView card = Card(1);
        Assert.Equal("bob", Name(card, JoinType.SOUTH));
        Assert.True(Empty(card, JoinType.EAST) && Empty(card, JoinType.NORTH) && Empty(card, JoinType.WEST));
        Assert.True(card.goWithPartnerImage.activeSelf);
        Assert.Equal("5OP,GÖSTERGELİ", card.textTableOptions.text);
        // The placeholder shows the table it would create: two hands with the indicator, as the
        // placeholder-seat test checks.
        Assert.Equal("2OP,GÖSTERGELİ", Card(0).textTableOptions.text);
        // The room's score, on the first visit too.
        Assert.Equal("10", card.textTableScore.text);
    }

    [Fact]
    public void CarouselFollowsTablesPlayersAndOptionsChangedByOthers()
    {
        using Play play = Start();
        EnterTables(play, 0);
        Assert.Equal(",,", Ids());

        RoomPerson bob = new RoomPerson(play, "bob");
        bob.CreateTable(Single);
        play.WaitUntil(() => Ids() == ",1," && Name(Card(1), JoinType.SOUTH) == "bob");
        RoomPerson carol = new RoomPerson(play, "carol");
        // carol joins table 1 at seat code 5, which the next wait sees as NORTH.
        carol.Send(Cmd.SEND_JOIN, "1;5;false");
        play.WaitUntil(() => Name(Card(1), JoinType.NORTH) == "carol");
        // Key 4 set to 3 gives the table a partner; the card follows with its partner image.
        bob.Send(Cmd.SEND_SET_OPTIONS, "1;4=3");
        play.WaitUntil(() => Card(1).goWithPartnerImage.activeSelf);
        carol.Send(Cmd.SEND_LEFT_GAME, "1;1");
        play.WaitUntil(() => Empty(Card(1), JoinType.NORTH) && Name(Card(1), JoinType.NORTH) == "");

        // The last player going closes the table: its card goes too.
        bob.Dispose();
        // Disposing closes bob's link, and with him the table's last player goes.
        play.WaitUntil(() => Ids() == ",,");
    }

    /// <summary>Table 1 (bob's, with these options) filled by bots, then table 2 (carol's, no
    /// partner) where bots never come; alice watches both in the carousel.</summary>
    static RoomPerson BotsAtOneTableNoneAtTheOther(Play play, string firstOptions)
    {
        new RoomPerson(play, "bob").CreateTable(firstOptions);
        EnterTables(play, 1);
        // Under the small DelayScale of its callers, bots take table 1's three free seats.
        play.WaitUntil(() => Constants.tablesInRoom.GetValues()[0].GetBotCount() == 3);
        // Bots are then held back, so carol's table stays without them.
        play.Server.Rooms.DelayScale = 1000;
        RoomPerson carol = new RoomPerson(play, "carol");
        carol.CreateTable(Single);
        play.WaitUntil(() => Ids() == "1,2,");
        return carol;
    }

    [Fact]
    public void FiltersNarrowTheCarouselAlsoWhenATableChanges()
    {
        using Play play = Start(0.01);
        RoomPerson carol = BotsAtOneTableNoneAtTheOther(play, Partner);

        // Filter 1 keeps only the partnered table 1 and filter 2 only carol's table without a
        // partner; changing her partner option moves her table out of the filter and back.
        play.Run("call UITopBar.SetEsFilter 1");
        Assert.Equal(",1,", Ids());
        play.Run("call UITopBar.SetEsFilter 2");
        Assert.Equal(",2,", Ids());
        carol.Send(Cmd.SEND_SET_OPTIONS, "2;4=3");
        play.WaitUntil(() => Ids() == ",,");
        carol.Send(Cmd.SEND_SET_OPTIONS, "2;4=0");
        play.WaitUntil(() => Ids() == ",2,");

        // With the partner filter off, robot filter 1 keeps the table without bots (2) and filter
        // 2 the one with bots (1).
        play.Run("call UITopBar.SetEsFilter 0", "call UITopBar.SetRobotFilter 1");
        Assert.Equal(",2,", Ids());
        play.Run("call UITopBar.SetRobotFilter 2");
        Assert.Equal(",1,", Ids());
    }

    [Fact]
    public void DraggingTheRightCardToTheCentreBringsTheNextTable()
    {
        using Play play = Start();
        foreach (string name in new[] { "bob", "carol", "dave", "erin" })
            new RoomPerson(play, name).CreateTable(Single);
        EnterTables(play, 4);
        // Four tables, shown from the newest: 4 on the left, 3 in the centre.
        play.WaitUntil(() => Ids() == "4,3,2");

        // The wait lets the turn finish before the cards are read. Each turn moves the next table
        // to the centre, and after table 1 the carousel comes round to table 4 again.
        play.Run("drag TableListPositionControl.listBoxes[2] TableListPositionControl.listBoxes[1]", "wait 4");
        Assert.Equal("3,2,1", Ids());
        Assert.Equal("bob", Name(Card(2), JoinType.SOUTH));
        play.Run("drag TableListPositionControl.listBoxes[2] TableListPositionControl.listBoxes[1]", "wait 4");
        Assert.Equal("2,1,4", Ids());
    }

    [Fact]
    public void AShownTableLeavingTheFilterGivesItsCardToTheTableBeforeAndTurningGoesOn()
    {
        using Play play = Start();
        RoomPerson[] people = new[] { "bob", "carol", "dave", "erin" }.Select(name => new RoomPerson(play, name)).ToArray();
        foreach (RoomPerson person in people)
            person.CreateTable(Single);
        EnterTables(play, 4);
        play.Run("call UITopBar.SetEsFilter 2");
        Assert.Equal("4,3,2", Ids());

        // dave's table takes a partner: the table before the left card (the last, 1) takes its card.
        people[2].Send(Cmd.SEND_SET_OPTIONS, "3;4=3");
        // people[2] is dave, the third to create a table, so his table is number 3.
        play.WaitUntil(() => Ids() == "4,1,2");

        play.Run("drag TableListPositionControl.listBoxes[2] TableListPositionControl.listBoxes[1]", "wait 4");
        // Turning goes on past the table that left, from 1 to 2 and on to 4.
        Assert.Equal("1,2,4", Ids());
    }

    static void WaitForGame(Play play) => play.WaitUntil(() => play.Scene == "Game" && BoardManager.instance != null);

    static string Seat(JoinType seat) => Constants.tableData.GetPlayerNameByPosition(seat - JoinType.SOUTH);

    [Fact]
    public void SittingAtAFreeSeatLoadsTheGame()
    {
        using Play play = Start();
        new RoomPerson(play, "bob").CreateTable(Single);
        EnterTables(play, 1);

        play.Run("call TableListPositionControl.listBoxes[1].SitTable 4");

        WaitForGame(play);
        // The game's own seat is drawn as SeatView0, whichever seat code alice took.
        play.WaitForText("SeatView0/usernameText: alice");
        Assert.Equal("alice", Seat(JoinType.EAST));
    }

    [Fact]
    public void SittingAtABotsSeatTakesItOver()
    {
        using Play play = Start(0.01);
        new RoomPerson(play, "bob").CreateTable(Single);
        EnterTables(play, 1);
        // The bot must be seated at EAST before alice taps, so the tap takes over a bot's seat.
        play.WaitUntil(() => Name(Card(1), JoinType.EAST).StartsWith("Robot"));

        play.Run("call TableListPositionControl.listBoxes[1].SitTable 4");

        WaitForGame(play);
        play.WaitUntil(() => Seat(JoinType.EAST) == "alice");
    }

    [Fact]
    public void AProtectedTableIsNotSatAtWithoutAnInvitation()
    {
        using Play play = Start();
        // Type 3 is the protected table.
        new RoomPerson(play, "bob").CreateTable("1=3;3=5;4=0;7=1");
        EnterTables(play, 1);

        play.Run("call TableListPositionControl.listBoxes[1].SitTable 4", "wait 1");

        Assert.Contains("davet edilmeden oturamazsınız", play.Show());
        // The refused tap leaves the game without table data.
        Assert.Null(Constants.tableData);
    }

    [Fact]
    public void APlaceholderSeatCreatesANewTable()
    {
        using Play play = Start();
        EnterTables(play, 0);

        // Seat code 3 on the empty centre placeholder creates a new table for alice.
        play.Run("call TableListPositionControl.listBoxes[1].SitTable 3");

        WaitForGame(play);
        // The table the placeholder card promised: two hands, with the indicator.
        Assert.Equal("alice", Constants.tableData.Owner);
        Assert.Equal(2, Constants.tableData.MatchLenght);
        Assert.True(Constants.tableData.withGosterge);
    }

    [Fact]
    public void PlayNowPrefersAFreeSeatToABotsSeat()
    {
        using Play play = Start(0.01);
        // Table 1 has bots in its free seats and table 2 only carol, so play now picks table 2 at
        // EAST.
        BotsAtOneTableNoneAtTheOther(play, Single);

        play.Run("drag btnPlayNow btnPlayNow");

        WaitForGame(play);
        Assert.Equal(2, Constants.tableData.tableId);
        Assert.Equal("alice", Seat(JoinType.EAST));
    }

    [Fact]
    public void PlayNowWithOnlyAProtectedTableCreatesOne()
    {
        using Play play = Start();
        new RoomPerson(play, "bob").CreateTable("1=3;3=5;4=0;7=1");
        EnterTables(play, 1);

        // With only a protected table in the room, play now creates a new table instead.
        play.Run("drag btnPlayNow btnPlayNow");

        WaitForGame(play);
        Assert.Equal("alice", Constants.tableData.Owner);
    }

    [Fact]
    public void PlayNowFromTheMainMenuSitsDownAndLeavingReturnsThere()
    {
        using Play play = Start();
        new RoomPerson(play, "bob").CreateTable(Single);

        // The play now button on MainMenu seats alice without passing through TablesMenu.
        play.Run("drag btnHemenOyna btnHemenOyna");

        WaitForGame(play);
        Assert.Equal(1, Constants.tableData.tableId);
        // This flag marks the seat as reached through play now; leaving then returns to MainMenu.
        Assert.True(Constants.connectedWithPlayNow);
        play.Run("drag btnLeave btnLeave");
        play.WaitUntil(() => play.Scene == "MainMenu");
    }
}
