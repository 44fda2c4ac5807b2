using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// Scoring at the table: the indicator, finishing a hand, going double, a drawn hand and the end of
// a match. deniz (an account only these tests use, as the server's accounts outlive a test) sits
// SOUTH and starts every hand with a known rack; the indicator is red 5, so the okey is red 6
// (code 6). Codes are colour * 13 + value.
public class ScoringTests
{
    // Red 1..11, a set of fives and the stone to finish with; the deal sorts them into slots 0..10,
    // 12..14 and 23.
    static int[] Runs(int last) => new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, last, 18, 31, 44 };

    static List<int> Deal(params int[] rack)
    {
        List<int> rest = Enumerable.Range(1, 53).SelectMany(c => new[] { c, c }).ToList();
        foreach (int code in rack.Append(5))
            rest.Remove(code);
        List<int> deal = new List<int> { 3 };
        deal.AddRange(rack);
        deal.AddRange(rest.Take(87));
        deal.Add(5);
        deal.AddRange(rest.Skip(87));
        return deal;
    }

    /// <summary>deniz opens a table (quick play: a 2 point match) and waits for her rack.</summary>
    static Play Sit(List<int> deal, int handCountIndex = -1, int partnerIndex = 0)
    {
        Play play = new Play();
        play.Server.Rooms.DelayScale = 0.05;
        play.Server.Rooms.NextDeal = deal;
        try
        {
            play.Login("deniz");
            if (handCountIndex < 0)
                play.Run("drag btnHemenOyna btnHemenOyna");
            else
                play.Run("drag btnMasaKur btnMasaKur", "set UICreateBoard.HandCountIndex " + handCountIndex,
                    "set UICreateBoard.partnerIndex " + partnerIndex, "drag btnKur btnKur");
            play.WaitUntil(() => Board(play)?.slots[14].stone != null);
            return play;
        }
        catch
        {
            play.Dispose();
            throw;
        }
    }

    static BoardManager Board(Play play) => play.Find<BoardManager>();

    static string Scores(Play play) => string.Join(" ", play.Find<Scoreboard>().scoreTexts.Select(t => t.text));

    static void Drop(Play play, int from, int to = 24) => play.Run("drag BoardManager.slots[" + from + "] BoardManager.slots[" + to + "]", "wait 0.5");

    [Theory]
    [InlineData(0, "2 1 1 1")]
    [InlineData(1, "2 1 2 1")]
    public void IndicatorTakesAPointFromEveryOpponent(int partnerIndex, string scores)
    {
        using Play play = Sit(Deal(Runs(26)), 0, partnerIndex);

        Drop(play, 4);

        play.WaitForText("deniz göstergeyi gösterdi.");
        Assert.Equal(scores, Scores(play));
        Assert.Equal("5", Board(play).slots[4].stone.text.text);
    }

    [Theory]
    [InlineData(26, "7 5 5 5")]
    [InlineData(6, "7 3 3 3")]
    public void FinishingShowsTheRackLowersTheOthersAndDealsAgain(int last, string scores)
    {
        using Play play = Sit(Deal(Runs(last)), 2);

        // Throwing the red 1 leaves the 13 alone: refused, the stone goes back.
        Drop(play, 0);
        Assert.Equal("1", Board(play).slots[0].stone.text.text);
        Assert.Equal("7 7 7 7", Scores(play));

        Drop(play, 23);

        play.WaitForText("ShowHand/txtPlayerName: deniz");
        Assert.Contains("ShowHand/stone10: 11", play.Show());
        Assert.Contains("GameOver/txtGameOverTitle: El Bitti", play.Show());
        Assert.Equal(scores, Scores(play));
        play.WaitUntil(() => Board(play).slots[14].stone != null);
        Assert.Equal(scores, Scores(play));
    }

    [Fact]
    public void AFalseOkeyLeadingARunKeepsTheOkeysFaceThroughChecksAndSorting()
    {
        // Red 6..8 led by a false okey (53, the red 6), blue 1..3, black 1..4, yellow 1..4 and the
        // yellow 9 to finish with; sorted into slots 0..2, 4..6, 8..11, 13..16 and 23.
        using Play play = Sit(Deal(53, 7, 8, 14, 15, 16, 27, 28, 29, 30, 40, 41, 42, 43, 48));

        // Throwing the blue 1 breaks its run: refused. The sort then still reads the false okey as red 6.
        Drop(play, 4);
        play.Run("call BoardManager.SiraliDiz");
        Stone falseOkey = Board(play).slots[0].stone.stone;
        Assert.Equal((53, 0, 6), (falseOkey.keyCode, falseOkey.color, falseOkey.value));

        Drop(play, 23);
        play.WaitForText("ShowHand/txtPlayerName: deniz");
    }

    [Fact]
    public void GoingDoubleIsAnnouncedAllowsOnlyPairsAndMakesADoubledLoserPayTwice()
    {
        // Sorted into runs of blue 1..3 (twice) and black 1..4 (twice), and yellow 1 in slot 23.
        using Play play = Sit(Deal(14, 14, 15, 15, 16, 16, 27, 27, 28, 28, 29, 29, 30, 30, 40), 3);
        MenuPanel hud = play.Find<MenuPanel>();
        int table = Constants.tableData.tableId;
        // bob, a second player without the game, takes the EAST robot's seat and goes double.
        using RoomPerson bob = new RoomPerson(play, "bob");
        bob.Send(Cmd.SEND_JOIN, table + ";4;9");
        bob.Send(Cmd.GO_DOUBLE, "" + table);
        play.WaitForText("bob çifte gidiyor.");
        Assert.True(hud.goDoubleIndicators[1].activeSelf);

        play.Run("drag btnCifteGit btnCifteGit", "call UICustomDialog.OnClickedDialogButton true");
        play.WaitForText("deniz çifte gidiyor.");
        Assert.True(hud.goDoubleIndicators[0].activeSelf);
        Assert.False(hud.goBtnCifteGit.activeSelf);

        Drop(play, 23);
        Assert.Equal("1", Board(play).slots[23].stone.text.text);
        play.Run("call BoardManager.CiftDiz");
        Drop(play, 23);

        play.WaitForText("ShowHand/txtPlayerName: deniz");
        Assert.Equal("11 3 7 7", Scores(play));
        Assert.False(hud.goBtnCifteGit.activeSelf);
        // The next hand of the match offers going double again.
        play.WaitUntil(() => Board(play).slots[14].stone != null);
        Assert.True(hud.goBtnCifteGit.activeSelf);
        Assert.False(hud.goDoubleIndicators[0].activeSelf);
    }

    [Fact]
    public void AnEmptyPileDrawsTheHandAndAnIndicatorAtOnePointIsRefused()
    {
        using Play play = Sit(Deal(Runs(26)));
        Drop(play, 4);
        play.WaitUntil(() => Scores(play) == "2 1 1 1");
        Drop(play, 23, 26);

        Func<bool> drawn = () => play.Show().Contains("Taş kalmadığı için oyun berabere bitmiştir");
        while (!drawn())
        {
            play.WaitUntil(() => Board(play).ortaShine.activeSelf || drawn());
            if (Board(play).ortaShine.activeSelf)
            {
                Drop(play, 24, 23);
                Drop(play, 23, 26);
            }
        }
        play.WaitUntil(() => !drawn());
        play.WaitUntil(() => Board(play).slots[14].stone != null);

        Drop(play, 4);
        play.WaitForText("Bir oyuncunun puanı 1 olduğu için gösterge gösteremezsiniz.");
        Assert.Equal("2 1 1 1", Scores(play));
    }

    [Fact]
    public void TheMatchEndsBelowOnePointAndTheMenuShowsTheNewScore()
    {
        using Play play = Sit(Deal(Runs(26)));
        int points = Constants.profile.point;

        Drop(play, 23);

        play.WaitForText("txtGameOverTitle: Oyun Bitti");
        Assert.Contains("txtGameOverMessage: Kazanan: deniz (10 puan)", play.Show());
        // The stand-in never ends a match drawn ("&1"); its message as it would arrive.
        ObserverCenter.Instance.PostNotification("OnGameEnded", new[] { "" + Constants.tableData.tableId, "deniz=l=&1" });
        Assert.StartsWith("Oyunu kimse kazanamadı.", play.Find<MenuPanel>().txtGameOverMessage.text);
        play.Run("drag btnLeave btnLeave");
        play.WaitUntil(() => play.Scene == "MainMenu");
        play.WaitUntil(() => play.Find<MainMenu>().scoreText.text == "" + (points + 10));
    }
}
