/*
 * Plays a hand at a quick-play table filled with bots on the local server. The board is driven by
 * dragging between BoardManager.slots, and the hand is read from the GameState on top of
 * gameStateManager. As used here, slots 0 to 23 are the rack, 24 the draw pile, 25 the stone the
 * left seat discarded and 26 this player's discard. Rooms.DelayScale scales the server's and bots'
 * delays: a small value speeds turns up and 10 holds other seats back while a test checks things.
 * DealMyRack pushes a fixed deal through ObserverCenter, so the sorting and rack tests start from
 * a known hand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Playing a hand at a quick-play table filled by bots: start and deal, draws and discards by
// pointer, the other seats' moves, the turn timer, the rack tools.
public class PlayTests
{
    /// <summary>
    /// The delay scale is set before the login so that it already applies while the table fills.
    /// The default 0.1 makes bot turns fast. Returns the board singleton.
    /// </summary>
    static BoardManager EnterGame(Play play, double delayScale = 0.1)
    {
        play.Server.Rooms.DelayScale = delayScale;
        play.Login("alice");
        play.PlayNow();
        return BoardManager.instance;
    }

    static GameState State(BoardManager board) => board.gameStateManager.Peek();

    /// <summary>
    /// Counts only the 24 rack slots, so the pile, pick-up and discard slots are left out.
    /// </summary>
    static int RackCount(BoardManager board) => board.slots.Take(24).Count(s => s.stone != null);

    /// <summary>
    /// First throws when the rack is full. Callers use it only while the rack has at most 15
    /// stones.
    /// </summary>
    static int EmptyRackSlot(BoardManager board) => board.slots.Take(24).First(s => s.stone == null).index;

    /// <summary>
    /// Looks at all slots in index order, so while the rack holds any stone the result is a rack
    /// slot.
    /// </summary>
    static int FirstStone(BoardManager board) => board.slots.First(s => s.stone != null).index;

    static string Drag(int from, int to) => "drag BoardManager.slots[" + from + "] BoardManager.slots[" + to + "]";

    /// <summary>
    /// Prints each slot as colour:value, or __ when empty, for the first count slots. For example,
    /// 3:1 __ means colour 3 value 1, then a gap.
    /// </summary>
    static string Rack(BoardManager board, int count = 24)
        => string.Join(" ", board.slots.Take(count).Select(s => s.stone == null ? "__" : s.stone.stone.color + ":" + s.stone.stone.value));

    /// <summary>Waits for this player's turn with a draw to make (the starter discards first).</summary>
    static GameState MyTurnToDraw(Play play, BoardManager board)
    {
        play.WaitUntil(() => board.gameStateManager != null && State(board).IsMyturn);
        // The starter begins with 15 stones and must discard before drawing, so its lowest stone
        // is dropped on the discard slot.
        if (!State(board).CanGetStone())
            play.Run(Drag(FirstStone(board), 26));
        // After that discard the turn goes around the table, so this waits for the next turn on
        // which a draw is allowed.
        play.WaitUntil(() => State(board).IsMyturn && State(board).CanGetStone());
        return State(board);
    }

    /// <summary>On this player's turn, a new hand dealt as the server's deal message would: this
    /// player starts with these 15 stones; the indicator 2:8 makes 2:9 (code 35) the okey, and
    /// the two false okeys (53) stand for it.</summary>
    static BoardManager DealMyRack(Play play)
    {
        BoardManager board = EnterGame(play);
        MyTurnToDraw(play, board);
        int me = Constants.playersPositionOnTable;
        // Maps this seat to its block of the deal fields. The 15 stones are written from 2 + block
        // * 14, so seat 1 uses block 3 and fields 44 to 58.
        int block = new[] { 0, 3, 1, 2 }[me];
        // Every other field is filled with 1.
        string[] fields = Enumerable.Repeat("1", 108).ToArray();
        fields[0] = "" + Constants.tableData.tableId;
        fields[1] = "" + (me + 3);
        int[] hand = { 40, 41, 42, 50, 51, 6, 19, 45, 35, 53, 53, 4, 4, 1, 15 };
        for (int i = 0; i < 15; i++)
            fields[2 + block * 14 + i] = "" + hand[i];
        // Field 104 is the indicator, code 34, one below the okey's code 35.
        fields[104] = "34";
        // Clears the board before the injected deal so the new stones do not add to the old ones.
        board.clearNextRound();
        // Sorting three alike stones once repeated forever: a hang fails here.
        Assert.True(Task.Run(() => ObserverCenter.Instance.PostNotification("OnDealHand", fields)).Wait(20000));
        // Gives the dealt stones half a second to be placed.
        play.Run("wait 0.5");
        return board;
    }

    [Fact]
    public void FullTableStartsAndDealsRackIndicatorPileAndStartersTimer()
    {
        using var play = new Play();
        // A delay of 0.3 keeps gameStarting true long enough for the wait below to see it.
        BoardManager board = EnterGame(play, 0.3);
        play.WaitUntil(() => board.gameStarting);
        // The starter waits, so the deal can be seen as it came.
        play.Server.Rooms.DelayScale = 10;
        play.WaitUntil(() => board.gameStateManager != null);
        GameState state = State(board);
        MenuPanel hud = play.Find<MenuPanel>();

        // gameStarting is cleared once the hand's state exists.
        Assert.False(board.gameStarting);
        Assert.Equal(GameModel.GameStatus.Playing, BoardManager.GetGameModel().state);
        Assert.Equal(0, BoardManager.IsBlockingStoneDrag);
        Assert.False(hud.CPBottomCommands.activeSelf);
        Assert.True(hud.goBtnCifteGit.activeSelf);
        // The starter holds 15 stones and every other seat 14. Only the starter may discard
        // straight away.
        Assert.Equal(state.IsMyturn ? 15 : 14, RackCount(board));
        Assert.Equal(state.IsMyturn, state.CanSendStone());
        // 106 stones − (4 × 14 + 1) dealt − 1 indicator = 48 left in the pile.
        Assert.Equal("48", board.remainingStoneText.text);
        Stone indicator = board.gosterge.stone;
        Assert.Equal("" + indicator.value, board.gosterge.text.text);
        Assert.Equal(indicator.color, state.okey.color);
        // The okey is the indicator's colour, one value higher, with 13 wrapping to 1: indicator 8
        // gives okey 9, and 13 gives 1.
        Assert.Equal(indicator.value % 13 + 1, state.okey.value);
        int starter = BoardManager.GetLocalIndex(state.currentPlayer);
        // Only the starter's timer is shown, and it starts at 40.
        Assert.Equal(new[] { starter }, Enumerable.Range(0, 4).Where(i => board.timers[i].gameObject.activeSelf));
        Assert.Equal("40", board.timers[starter].txtTime.text);
    }

    [Fact]
    public void DragFromPileDrawsAndDragToDiscardSendsTheMove()
    {
        using var play = new Play();
        BoardManager board = EnterGame(play);
        GameState state = MyTurnToDraw(play, board);
        // Pile size before the draw, used to check the counter text afterwards.
        int pile = state.middle.Count;
        int slot = EmptyRackSlot(board);

        play.Run(Drag(24, slot));

        Assert.Equal(15, RackCount(board));
        Assert.Equal("" + (pile - 1), board.remainingStoneText.text);
        Assert.Equal(CardActions.TAKEN_FROM_PILE, state.pullType);
        StoneObject drawn = board.slots[slot].stone;
        // The stone now on the rack is the very object the state recorded as drawn.
        Assert.Same(state.takenStone, drawn.stone);

        play.Run(Drag(slot, 26));

        Assert.Same(drawn, board.slots[26].stone);
        Assert.Equal(14, RackCount(board));
        // The server's echo of the move passes the turn to the right.
        play.WaitUntil(() => !state.IsMyturn);
        // Timer 1, in local seat order, is the next seat's.
        Assert.True(board.timers[1].gameObject.activeSelf);
    }

    [Fact]
    public void DiscardBeforeDrawSecondDrawAndOutOfTurnDrawAreRefused()
    {
        using var play = new Play();
        BoardManager board = EnterGame(play);
        GameState state = MyTurnToDraw(play, board);
        // A delay of 10 holds the other seats back, so the turn stays here through the refused
        // moves.
        play.Server.Rooms.DelayScale = 10;
        int pile = state.middle.Count;
        // Keeps the left seat's offered stone and this player's last discard to check them by
        // identity later.
        StoneObject neighbours = board.slots[25].stone, lastDiscard = board.slots[26].stone;

        // Discarding before drawing is refused, as the unchanged slot 26 shows. Taking the left
        // seat's stone then works and counts as taken from a player.
        play.Run(Drag(FirstStone(board), 26), Drag(25, EmptyRackSlot(board)));
        Assert.Same(lastDiscard, board.slots[26].stone);
        Assert.Equal(15, RackCount(board));
        Assert.Equal(CardActions.TAKEN_FROM_PLAYER, state.pullType);
        Assert.Same(neighbours.stone, state.takenStone);

        // A second draw in the same turn is refused: the rack stays at 15 and the pile does not
        // change.
        play.Run(Drag(24, EmptyRackSlot(board)));
        Assert.Equal(15, RackCount(board));
        Assert.Equal(pile, state.middle.Count);

        play.Run(Drag(board.slots.First(s => s.stone == neighbours).index, 26));
        play.WaitUntil(() => !state.IsMyturn);
        // Drawing and discarding out of turn are both refused, and the last real discard stays on
        // slot 26.
        play.Run(Drag(24, EmptyRackSlot(board)), Drag(FirstStone(board), 26));
        Assert.Equal(14, RackCount(board));
        Assert.Equal(pile, state.middle.Count);
        Assert.Same(neighbours, board.slots[26].stone);
    }

    [Fact]
    public void OtherSeatsDiscardsLandBeforeTheNextSeatAndPassTheTurn()
    {
        using var play = new Play();
        BoardManager board = EnterGame(play);
        GameState state = MyTurnToDraw(play, board);
        int me = Constants.playersPositionOnTable;
        // A delay of 1 lets each seat's move be seen before the next seat acts.
        play.Server.Rooms.DelayScale = 1;
        play.Run(Drag(24, EmptyRackSlot(board)));
        play.Run(Drag(FirstStone(board), 26));
        // Pile size after this player's draw.
        int pile = state.middle.Count;

        // Waits until the turn reaches the seat two along, so the next seat has drawn and
        // discarded.
        play.WaitUntil(() => state.currentPlayer == (me + 2) % 4);

        // The next seat drew from the pile. Its discard has landed at collect area 2, and only
        // timer 2 runs.
        Assert.Equal("" + (pile - 1), board.remainingStoneText.text);
        StoneObject discard = board.collectableStones[2][0];
        Assert.Equal(board.collectAreas[2].transform.position, discard.targetPosition);
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 4).Where(i => board.timers[i].gameObject.activeSelf));

        // The left seat's discard becomes this player's pick-up stone.
        play.WaitUntil(() => state.IsMyturn);
        Assert.Same(board.collectableStones[0][0], board.slots[25].stone);
        Assert.Equal(board.collectAreas[0].transform.position, board.slots[25].stone.targetPosition);
        // Three fewer than after this player's draw: each of the other three seats drew from the
        // pile.
        Assert.Equal("" + (pile - 3), board.remainingStoneText.text);
    }

    [Fact]
    public void TimerRunningOutPlaysForThePlayerAndThirdTimeTakesThemOffTheTable()
    {
        using var play = new Play();
        BoardManager board = EnterGame(play);
        // Reads the server-side count before the test, because the account store is shared.
        int abandoned = Accounts.Find("alice").Abandoned;
        play.WaitUntil(() => board.gameStateManager != null && State(board).IsMyturn);
        GameState state = State(board);

        // With no move made, the timer runs out and the player's turn is played for them: the rack
        // is back to 14 and a stone lies on the discard slot.
        play.WaitUntil(() => !state.IsMyturn);
        Assert.Equal(14, RackCount(board));
        Assert.NotNull(board.slots[26].stone);

        // Two more timed-out turns take the player back to the main menu, so the wait is raised to
        // 60 s.
        play.WaitUntil(() => play.Scene == "MainMenu", 60);
        Assert.Equal(abandoned + 1, Accounts.Find("alice").Abandoned);
    }

    [Fact]
    public void SiraliDizSortsRunsThenSetsAndCiftDizLaysOutPairs()
    {
        using var play = new Play();
        BoardManager board = DealMyRack(play);

        // The deal sorts: runs from the left, then groups of a value, each with a gap after it;
        // the rest from the right.
        Assert.Equal("3:1 3:2 3:3 __ 0:6 1:6 3:6 __ 2:9 2:9 2:9 __ __ __ __ __ __ __ 3:12 3:11 1:2 0:4 0:4 0:1", Rack(board));

        // CiftDiz puts pairs at the left with a gap after each and the rest from the right. Of the
        // three 2:9 stones, two form a pair and the third goes to the right side.
        play.Run("call BoardManager.CiftDiz");
        Assert.Equal("0:4 0:4 __ 2:9 2:9 __ __ __ __ __ __ __ __ 3:12 3:11 3:6 3:3 3:2 3:1 2:9 1:6 1:2 0:6 0:1", Rack(board));
    }

    [Fact]
    public void CheckingARunOfOkeyThenFalseOkeyLeavesBothAsTheyWere()
    {
        using var play = new Play();
        BoardManager board = DealMyRack(play);
        Stone[] stones = board.slots.Where(s => s.stone != null).Select(s => s.stone.stone).ToArray();
        // 35 is the okey's code and 53 the false okey's. Both are in the dealt hand.
        Stone okey = stones.First(s => s.GetKeyCode() == 35), falseOkey = stones.First(s => s.GetKeyCode() == 53);
        // The okey stands for 2:8 and the false okey for 2:9, before 2:10.
        var run = new List<Stone> { okey, falseOkey, Stone.IntToStone(36) };

        // IsPerStraight is private, so it is called by reflection on the live board.
        object valid = typeof(BoardManager).GetMethod("IsPerStraight", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(board, new object[] { run });

        Assert.True((bool)valid);
        // While checking the run, the okey and the false okey are given other values, and both
        // must end with 2:9 again.
        Assert.Equal((2, 9), (okey.color, okey.value));
        // On the rack the false okey carries the okey's colour and value too.
        Assert.Equal((2, 9), (falseOkey.color, falseOkey.value));
    }

    [Theory]
    [InlineData(0, 5, "__ 3:2 3:3 __ 0:6 3:1 1:6 3:6")]
    [InlineData(2, 4, "3:1 3:2 __ 0:6 3:3 1:6 3:6 __")]
    [InlineData(0, 1, "3:2 3:1 3:3 __ 0:6 1:6 3:6 __")]
    public void DroppingOnATakenRackSlotShiftsTowardTheNearestGap(int from, int to, string rack)
    {
        using var play = new Play();
        BoardManager board = DealMyRack(play);

        // Dropping on a taken slot shifts stones toward the nearest gap. For 0 to 5 the gaps at 3
        // and 7 are equally near and the stones shift right. For 2 to 4 the gap at 3 is nearest,
        // so 0:6 moves left. For 0 to 1 the freed slot 0 takes 3:2.
        play.Run(Drag(from, to));

        Assert.Equal(rack, Rack(board, 8));
        Assert.Equal(15, RackCount(board));
        // Each stone's target position matches its new slot, so no stone is left drawn at its old
        // place.
        Assert.All(board.slots.Take(8).Where(s => s.stone != null), s => Assert.Equal(s.transform.position, s.stone.targetPosition));
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("wait 1", false)]
    public void QuickDoubleClickTurnsTheOkey(string between, bool turned)
    {
        using var play = new Play();
        BoardManager board = DealMyRack(play);
        // Finds the okey on the rack by its code, 35.
        int okey = board.slots.First(s => s.stone != null && s.stone.stone.keyCode == 35).index;
        StoneObject stone = board.slots[okey].stone;

        // Two taps on the same slot, with the wait between them in the second case. The empty
        // command is filtered out.
        play.Run(new[] { Drag(okey, okey), between, Drag(okey, okey) }.Where(c => c != "").ToArray());

        // A turned stone has its number text hidden and colour object 2 inactive.
        Assert.Equal(turned, !stone.text.enabled);
        Assert.Equal(turned, !stone.colorObj[2].activeSelf);
        Assert.Same(stone, board.slots[okey].stone);
    }
}
