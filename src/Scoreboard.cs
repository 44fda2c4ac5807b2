using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each seat starts at 11 and counts down; the single instance is reached through main.
/// </summary>
public class Scoreboard : MonoBehaviour {
    public const int DEFAULT_SCORE = 11;

    public static Scoreboard main;

    // The score shown for each seat, by seat position (JoinType - 3).
    public Text[] scoreTexts;

    Dictionary<JoinType, int> scores;	
	
	private void Awake()
    {
        main = this;
		scores = new Dictionary<JoinType, int>();   
		scores[JoinType.SOUTH] = DEFAULT_SCORE;
		scores[JoinType.NORTH] = DEFAULT_SCORE;
		scores[JoinType.EAST] = DEFAULT_SCORE;
		scores[JoinType.WEST] = DEFAULT_SCORE;     
	}
	
	public int GetScore(JoinType jType){
		// NONE has no entry in scores, so it returns -1 instead of indexing.
		if(jType == JoinType.NONE)return -1;
        return scores[jType];  
	}

	private void SetScore(int score, JoinType jType)
    {
		string scoreToWrite = string.Empty;       
		
		if(score > -1){
			scoreToWrite = string.Empty + score;
		}
	
		scores[jType] = score;
		if(scoreTexts != null)scoreTexts[(int)jType - (int)JoinType.SOUTH].text = scoreToWrite;
	}

	private void SetName(string userName, JoinType jType){

    }

	public void SetPlayerScore(string userName, int score, JoinType jType){
		
		if(userName != "-1" )SetName(userName, jType);
		
		SetScore(score, jType);
	}

	public void ResetAllScores(){
		// Walks the seat values from SOUTH to WEST and sets each score to -1.
		for (int i = (int)JoinType.SOUTH; i < (int)JoinType.WEST + 1; i++) {
			SetPlayerScore(string.Empty, -1,(JoinType)i);
		}
	}

	public void removeScore(JoinType jType){
		if(jType == JoinType.NONE)return;
		
		SetName(string.Empty, jType);
	}

	public void decreaseAll(JoinType who, bool isPartner){
		// Values 3 to 6 are assumed to be the four seat values of JoinType.
		for(int i = (int)JoinType.SOUTH; i <= (int)JoinType.WEST; i++){
			if((int)who != i){

				//We must check here whether the player is opholding's partner or not
				if(isPartner){
					if(who == JoinType.SOUTH && i==(int)JoinType.NORTH)continue;
					if(who == JoinType.NORTH && i==(int)JoinType.SOUTH)continue;
					if(who == JoinType.EAST && i==(int)JoinType.WEST)continue;
					if(who == JoinType.WEST && i==(int)JoinType.EAST)continue;
				}

				int score = GetScore((JoinType)i);
				// A score never goes below 1 here; reaching the end is left to the server.
				if(score > 1){
					score--;
					SetScore(score, (JoinType)i);
				}
                else
                {
                    //In else case, we should finish the game, although scoreboard implies it automatically
                    //In case of delay in server, we make client wait till server informs it.
                }
			}
		}
	}

	public void DecreaseScore(int val, JoinType jSide){
		// Unlike decreaseAll, this has no lower bound, so a score can go negative.
		SetScore(scores[jSide] - val, jSide);
	}

	public void ArrangePartner(bool mode){
	}
}
