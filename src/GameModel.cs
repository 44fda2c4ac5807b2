/*
 * Holds one game's status and a game counter. The constructor sets status None and id 0, init
 * moves the status to Waiting_Opponents, and SetIncreaseGameId adds one to the id. A static action
 * string, when not empty, marks an attempt to leave the board.
 */
using System;
//gamemodel

public class GameModel
{
	/// <summary>
	/// The user action code for showing the indicator.
	/// </summary>
	public const int GOSTERGE = 4;

	public enum GameStatus
	{
		None,
		Waiting_Opponents,
		Ready_To_Start,
		Playing,
		Paused,
		GameOver
	}

	public int gameId { get; private set; }

	public GameStatus state;

	public static string clickedToLeaveBoardWithAction = null;
  /// <summary>
  /// True until SetIncreaseGameId has run once, since the id starts at 0.
  /// </summary>
  public bool IsFirstLoadingTurn { get { return gameId == 0; } }

  public bool isTyringToLeaveBoard {
        get {
            return !System.String.IsNullOrEmpty(clickedToLeaveBoardWithAction);
        }
    }

  public void init(){
    state = GameStatus.Waiting_Opponents;
  }
  public GameModel()
	{
		gameId = 0;
		state = GameStatus.None;
	}

	public void SetIncreaseGameId(){
		gameId++;
	}


}
