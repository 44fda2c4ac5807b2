/*
 * Checks leaving a table and coming back. The cases are leaving before play or in the countdown,
 * leaving mid-hand with an abandon, stand-up requests both ways, changing table, a second alice
 * link cutting the connection, pausing the app, and turn timers after seats change hands. Seat
 * puts alice at a table through play-now or the tables list. Join seats bob and waits until the
 * hand is dealt. The static helpers read the board and alice's abandon count from the account
 * store, which tests compare before and after a leave.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Leaving a table and coming back: leave, stand-up requests, change table, lost connection, resume.
// alice is the game; bob (or a second link of alice) is a RoomPerson.
public class LeaveTests
{
    static int Table => Constants.tableData.tableId;
    static BoardManager Board => BoardManager.instance;
    /// <summary>
    /// The first 24 slots are the rack, so this is how many stones alice holds.
    /// </summary>
    static int Rack => Board.slots.Take(24).Count(s => s.stone != null);
    /// <summary>
    /// A hand counts as dealt once the game is Playing and alice holds at least 14 stones.
    /// </summary>
    static bool Dealt => Board != null && BoardManager.GetGameModel().state == GameModel.GameStatus.Playing && Rack >= 14;
    static int Abandoned => Accounts.Find("alice").Abandoned;

    /// <summary>
    /// delayScale defaults to 0.1. With playNow false, alice goes through the tables list and its
    /// own play-now button instead.
    /// </summary>
    static Play Seat(bool playNow = true, double delayScale = 0.1)
    {
        var play = new Play();
        play.Server.Rooms.DelayScale = delayScale;
        play.Login("alice");
        if (playNow)
        {
            play.PlayNow();
            return play;
        }
        play.GoToTables();
        play.Run("drag btnPlayNow btnPlayNow");
        play.WaitUntil(() => play.Scene == "Game" && Board != null);
        return play;
    }

    // bob takes the seat on alice's right (EAST) and the match starts; he never moves.
    static RoomPerson Join(Play play)
    {
        var bob = new RoomPerson(play, "bob");
        bob.Send(Cmd.SEND_JOIN, Table + ";4;9");
        play.WaitUntil(() => Dealt);
        return bob;
    }

    /// <summary>
    /// true presses the dialog's confirm button, false the other one.
    /// </summary>
    static void Tap(Play play, bool ok) => play.Run("call UICustomDialog.OnClickedDialogButton " + ok);

    [Theory]
    [InlineData(true, "MainMenu")]
    [InlineData(false, "TablesMenu")]
    public void LeavingBeforePlayGoesBackWithoutMessage(bool playNow, string scene)
    {
        using var play = Seat(playNow, 1);
        // With no hand under way, leaving goes straight back without a dialog: to MainMenu after
        // play-now, to TablesMenu after the list. The table data is cleared.
        play.Run("drag btnLeave btnLeave");
        play.WaitUntil(() => play.Scene == scene);
        play.Run("wait 1");
        Assert.Null(Constants.tableData);
        Assert.DoesNotContain("Dialog/txtMessage", play.Show());
    }

    [Fact]
    public void LeavingInTheStartCountdownIsNoAbandon()
    {
        using var play = Seat(true, 1);
        int abandoned = Abandoned;
        play.WaitUntil(() => BoardManager.GetGameModel().state == GameModel.GameStatus.Ready_To_Start);
        // Leaving during Ready_To_Start leaves alice's abandon count unchanged.
        play.Run("drag btnLeave btnLeave");
        play.WaitUntil(() => play.Scene == "MainMenu");
        Assert.Equal(abandoned, Abandoned);
    }

    [Fact]
    public void LeavingDuringPlayNamesTheTakerAndAbandons()
    {
        using var play = Seat();
        using var bob = Join(play);
        int abandoned = Abandoned;
        play.Run("drag btnLeave btnLeave");
        // The leave dialog names bob as the one who keeps the table.
        Assert.Contains("Masa bob oyuncusuna kalacak.", play.Show());
        Tap(play, true);
        // Answering false to the second dialog leaves with one more abandon; the stand-up test
        // answers true there to ask instead.
        Tap(play, false);
        play.WaitUntil(() => play.Scene == "MainMenu");
        Assert.Equal(abandoned + 1, Abandoned);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void StandUpAnswerReachesTheAsker(bool accept)
    {
        using var play = Seat();
        using var bob = Join(play);
        int abandoned = Abandoned;
        play.Run("drag btnLeave btnLeave");
        Tap(play, true);
        Tap(play, true);
        play.WaitUntil(() => bob.Saw(Cmd.GET_STANDUP_REQUEST, Table + ";alice"));
        // An accept takes alice to MainMenu and a refusal keeps her in Game. Either way, no
        // abandon is counted.
        bob.Send(Cmd.SEND_STANDUP_ANSWER, Table + (accept ? ";1" : ";0"));
        play.WaitForText(accept ? "teklifiniz kabul edildi" : "teklifiniz kabul edilmedi");
        Tap(play, true);
        play.Run("wait 1");
        Assert.Equal(accept ? "MainMenu" : "Game", play.Scene);
        Assert.Equal(abandoned, Abandoned);
    }

    [Fact]
    public void StandUpRequestOfAnotherIsAnsweredFromTheDialog()
    {
        using var play = Seat();
        using var bob = Join(play);
        // The table id alone is the request's body.
        bob.Send(Cmd.SEND_STANDUP_REQUEST, "" + Table);
        play.WaitForText("bob puan kaybetmeden masadan kalkmak istiyor");
        Tap(play, true);
        // Confirming the dialog sends bob an accepting answer.
        play.WaitUntil(() => bob.Saw(Cmd.GET_STANDUP_ANSWER, Table + ";1"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ChangeTableSitsAtAnotherTableOrCreatesOne(bool otherTable)
    {
        using var play = Seat(true, 1);
        int first = Table;
        using var bob = otherTable ? new RoomPerson(play, "bob") : null;
        if (otherTable)
        {
            bob.CreateTable();
            // Waits until alice's list shows both tables, so the change has bob's table to go to.
            play.WaitUntil(() => Constants.tablesInRoom.GetKeys().Count == 2);
        }
        play.Run("drag btnChangeBoard btnChangeBoard");
        play.WaitUntil(() => play.Scene == "Game" && Constants.tableData != null && Table != first);
        // With bob's table open, alice sits there; otherwise a new table of hers is made. Either
        // way she appears in seat view 0.
        Assert.Equal(otherTable ? "bob" : "alice", Constants.tableData.Owner);
        Assert.Contains("SeatView0/usernameText: alice", play.Show());
    }

    [Fact]
    public void LostConnectionGoesBackToTablesWithMessage()
    {
        using var play = Seat();
        // A second link logging in as alice is what cuts the game's table connection.
        using var twin = new RoomPerson(play, "alice");
        play.WaitForText("Masayla bağlantınız koptu.");
        Assert.Equal("TablesMenu", play.Scene);
    }

    [Fact]
    public void ResumeAfterPauseRestartsTheTurnTimerWithTheTimeLeft()
    {
        using var play = Seat();
        play.WaitUntil(() => Dealt && Board.timers[0].gameObject.activeSelf);
        int rack = Rack;
        EngineHost.SendApplicationPause(true);
        // A real sleep, with no frames run, so wall time passes while the game is paused.
        System.Threading.Thread.Sleep(4200);
        EngineHost.SendApplicationPause(false);
        play.WaitUntil(() => !BoardManager.isPaused);
        play.Run("wait 1");
        // After 4.2 seconds paused, the turn timer must read between 30 and 36. The rack size is
        // unchanged, so nothing was drawn or discarded for alice in the meantime.
        Assert.InRange(int.Parse(Board.timers[0].txtTime.text), 30, 36);
        Assert.Equal(rack, Rack);
    }

    [Fact]
    public void ReturningAfterALostConnectionGetsTheBoardBack()
    {
        using var play = Seat();
        using var bob = Join(play);
        play.Server.Rooms.DelayScale = 1;
        using var twin = new RoomPerson(play, "alice");
        play.WaitUntil(() => play.Scene == "TablesMenu" && GameManager.Instance.IsPlayerInRoom());
        // Confirms the lost-connection message before sitting at seat 3 of the second list box,
        // back at the same table.
        Tap(play, true);
        play.Run("call TableListPositionControl.listBoxes[1].SitTable 3");
        // bob never moves, so the turn rests on his seat (local 1) and no new hand is dealt.
        play.WaitUntil(() => play.Scene == "Game" && Dealt && Board.timers[1].gameObject.activeSelf);
        Assert.Matches("remainingStoneText: [1-9]", play.Show());
    }

    [Fact]
    public void TimerResumesWhenABotTakesTheSeatOfALeaver()
    {
        using var play = Seat();
        using var bob = Join(play);
        // Timer 1 belongs to bob's local seat, which keeps the turn because bob never moves.
        Timer timer = Board.timers[1];
        play.WaitUntil(() => timer.gameObject.activeSelf);
        play.Server.Rooms.DelayScale = 10;
        bob.Send(Cmd.SEND_LEFT_GAME, Table + ";1");
        play.WaitUntil(() => Board.usernameTexts[1].text.StartsWith("Robot"));
        string shown = timer.txtTime.text;
        // Once a robot holds bob's seat, the shown time must change within five seconds, so the
        // countdown runs again.
        play.WaitUntil(() => timer.txtTime.text != shown, 5);
    }

    [Fact]
    public void TakingOverTheSeatWhoseTurnItIsRestartsItsCounter()
    {
        using var play = Seat();
        play.WaitUntil(() => Dealt);
        play.Server.Rooms.DelayScale = 1000;
        GameState state = null;
        Timer timer = null;
        // Waits up to 60 seconds for another seat's turn, with its timer freshly at 35.
        play.WaitUntil(() => (state = Board.gameStateManager.Peek()).currentPlayer != Constants.playersPositionOnTable
            && (timer = Board.timers.First(t => t.gameObject.activeSelf)).txtTime.text == "35", 60);

        using var bob = new RoomPerson(play, "bob");
        bob.Send(Cmd.SEND_JOIN, Table + ";" + (state.currentPlayer + 3) + ";9");
        // After bob takes that seat, a reading of 39 or more, above the 35 seen before, shows the
        // counter started over.
        play.WaitUntil(() => int.Parse(timer.txtTime.text) >= 39, 5);
    }
}
