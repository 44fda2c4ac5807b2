using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Xunit;

// Scoring at the table: the indicator, finishing a hand, going double, a drawn hand and the end of
// a match. alice sits SOUTH and starts every hand with a known rack; the indicator is red 5, so
// the okey is red 6 (code 6). Codes are colour * 13 + value.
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

    /// <summary>alice opens a table (quick play: a 2 point match) and waits for her rack.</summary>
    static Play Sit(List<int> deal, int handCountIndex = -1, int partnerIndex = 0)
    {
        Play play = new Play();
        Accounts.Add(WebApi.NewAccount("alice", "secret1", false));
        play.Server.Rooms.DelayScale = 0.05;
        play.Server.Rooms.NextDeal = deal;
        play.Login("alice", "secret1");
        if (handCountIndex < 0)
            play.Run("drag btnHemenOyna btnHemenOyna");
        else
            play.Run("drag btnMasaKur btnMasaKur", "set UICreateBoard.HandCountIndex " + handCountIndex,
                "set UICreateBoard.partnerIndex " + partnerIndex, "drag btnKur btnKur");
        play.WaitUntil(() => Board(play)?.slots[14].stone != null);
        return play;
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

        play.WaitForText("alice göstergeyi gösterdi.");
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

        play.WaitForText("ShowHand/txtPlayerName: alice");
        Assert.Contains("ShowHand/stone10: 11", play.Show());
        Assert.Contains("GameOver/txtGameOverTitle: El Bitti", play.Show());
        Assert.Equal(scores, Scores(play));
        play.WaitUntil(() => Board(play).slots[14].stone != null);
        Assert.Equal(scores, Scores(play));
    }
}
