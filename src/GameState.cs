/*
 * Tracks turns for four seats: the draw pile, whose turn it is, and whether a stone has been taken
 * this turn. GetStoneFromMiddle or GetStoneFromCollection sets stoneTaken and pullType, which
 * turns CanGetStone off and CanSendStone on for the local seat. EndTurn clears the taken stone and
 * passes play to the next seat, wrapping 3 to 0. boardManager must be set before any draw or
 * EndTurn, as each calls UpdateShine on it.
 */
using System.Collections.Generic;

public class GameState{

	public Stack<Stone> middle;
	private List<Stone> boardList;

	public int currentPlayer;
  public Stone okey;

	// 0 for means takenFromStack 1 means takenFromDeckTable
	public int pullType = -1;

	// transition fields
	public Stone takenStone = null;
	public bool stoneTaken = false;

	public BoardManager boardManager;

	public bool turnOver;

	public bool cifteGit;

	int turnOrder;

	public GameState(){
		boardList = new List<Stone>();
		middle = new Stack<Stone>();
    turnOrder = 0;
	}

  public bool IsFirstTurn(){
    // turnOrder grows once per EndTurn, so only the first four turns count.
    return turnOrder < 4;
  }
	public Stone GetStone(int stoneCode){
    Stone stone = Stone.IntToStone(stoneCode);
    boardList.Add(stone);
    return stone;
	}

  public void AddStoneToMiddle(int stoneCode){
    middle.Push(Stone.IntToStone(stoneCode));
  }

	/// <summary>
	/// Stack.Pop throws on an empty pile, after the flags above are already set.
	/// </summary>
	public Stone GetStoneFromMiddle(){
		pullType = CardActions.TAKEN_FROM_PILE;
		stoneTaken = true;
    boardManager.UpdateShine();
		return middle.Pop();
	}

	public void GetStoneFromCollection(Stone stone){
		takenStone = stone;
		stoneTaken = true;
		pullType = CardActions.TAKEN_FROM_PLAYER;
    boardManager.UpdateShine();
	}

	public void PutStoneBackToCollection(){
		stoneTaken = false;
		takenStone = null;
	}

	public void EndTurn(){
		turnOver = false;
		currentPlayer++;
		if(currentPlayer == 4){
			currentPlayer = 0;
		}
		takenStone = null;
		stoneTaken = false;
    turnOrder++;
    boardManager.UpdateShine();
	}

	public bool CanSendStone(){
		return stoneTaken ? IsMyturn && !turnOver : false;
	}

	public bool IsMyturn {
        get {
          return currentPlayer == Constants.playersPositionOnTable;
        }
    }

	public bool CanGetStone(){
		return !stoneTaken ? IsMyturn && !turnOver : false;
	}
}
