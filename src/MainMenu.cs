/*
 * Shows the main menu's player card: nick, avatar, score, online player count and any daily bonus.
 * Start registers the panel, shows return messages through Enter, fills the profile and starts a
 * loop that refreshes the player count at most once a minute. A pending daily bonus is shown by
 * first displaying the score without it, playing the bonus animation, and then counting up to
 * Constants.profile.point in DisplayScore. Score updates announced by GameManager are animated the
 * same way. The nick and score event subscriptions exist only between OnEnable and OnDisable.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.UI;

public class MainMenu : MenuPanel
{
    public Text usernameText;
    public Text scoreText;
    public ParallaxMenu parallaxMenu;
    public Image avatarImage;
    public Text playerCount;
    public GameObject goToolTip;
    public Animation animDailyBonus;
    public GameObject goDailybonus;
    public Text txtDailyBonus;
    public GameObject goMasaKur;

   

    private int displayedScore;

    void Start()
    {
        
        GUIManager.Instance.SetPanel(this);

        Enter();
        UpdatePlayerProfile();
        // This flag is reset each time the menu starts.
        Constants.connectedWithPlayNow = false;      
        
        if(Constants.playerCount > 0)
          playerCount.text = Constants.playerCount.ToString()+ " KİŞİ";

        GameManager.Instance.CheckRateGift();
        
    }

    private void OnSuperNickUpdatedHandler()
    {
        usernameText.text = Constants.profile.GetNick();
    }

    /// <summary>
    /// Uses the shared GameManager.lastQuestionTimeForPlayerCount. A fetch made by any caller
    /// within the last 60 seconds therefore postpones this one. The fetch runs on GameManager's
    /// coroutine and the label changes when it finishes.
    /// </summary>
    IEnumerator UpdatePlayerCount()
    {
        playerCount.text = Constants.playerCount.ToString()+ " KİŞİ";

        while (true)
        {
            // For example, with the last fetch at 100 s, no fetch happens until Time.time passes
            // 160.
            if (GameManager.lastQuestionTimeForPlayerCount + 60f < Time.time) 
            {
                GameManager.lastQuestionTimeForPlayerCount = Time.time;
                yield return GameManager.Instance.StartCoroutine(GameManager.Instance.GetPlayerCount());
                
                playerCount.text = Constants.playerCount.ToString()+ " KİŞİ";    
            }
            
            yield return null;
        }
    }

    /// <summary>
    /// Constants.initialData.daily_bonus.bonus must parse as an int, or int.Parse throws here.
    /// </summary>
    void UpdatePlayerProfile()
    {
        usernameText.text = Constants.profile.GetNick();

        Constants.profile.SetAvatar(avatarImage);
 
        int dailyBonus = int.Parse(Constants.initialData.daily_bonus.bonus);

        if(dailyBonus > 0) {
			goDailybonus.SetActive(true);

            // With 1000 points and a bonus of 150, the label starts at 850 and the bonus text
            // shows 150. After the animation, DisplayScore climbs back to 1000.
            int beforeBonusPoint = Constants.profile.point - dailyBonus;

            scoreText.text = beforeBonusPoint.ToString();

            displayedScore = beforeBonusPoint;

            txtDailyBonus.text = dailyBonus.ToString();

			// Resetting the bonus to "0" keeps a later UpdatePlayerProfile from replaying it.
			Constants.initialData.daily_bonus.bonus = "0";

			StartCoroutine("DailyBonusAnimation");
        }
        else
        {
			goDailybonus.SetActive(false);
            UpdateScore(true);
        }
        // Stopping by name before starting keeps a second call from running two count loops.
        StopCoroutine("UpdatePlayerCount");
        StartCoroutine("UpdatePlayerCount");
    }

    /// <summary>
    /// Any running count is stopped first. An instant update writes the final score at once;
    /// otherwise DisplayScore walks displayedScore towards it over frames.
    /// </summary>
    public void UpdateScore(bool instant)
    {
        StopCoroutine("DisplayScore");

        if (instant)
        {
            scoreText.text = string.Empty + Constants.profile.point;
            displayedScore = Constants.profile.point;
        }
        else 
        {
            StartCoroutine("DisplayScore");
        }
    }

    /// <summary>
    /// The step shrinks as the gap closes and never overshoots, because each step is smaller than
    /// the gap that selects it. Going from 850 to 1000 gives a difference of -150, so the score
    /// rises by 10 per frame until the gap is 20 at 980, then by 1 per frame.
    /// </summary>
    IEnumerator DisplayScore()
    {
        while (displayedScore != Constants.profile.point)
        {
            int difference = displayedScore - Constants.profile.point;

            if (difference > 2000)
            {
                displayedScore -= 1000;
            }
            else if (difference > 500)
            {
                displayedScore -= 500;
            }
            else if (difference > 200)
            {
                displayedScore -= 100;
            }
            else if (difference > 20)
            {
                displayedScore -= 10;
            }
            else if (difference > 0)
            {
                displayedScore--;
            }
            else if (difference < -2000)
            {
                displayedScore += 1000;
            }
            else if (difference < -500)
            {
                displayedScore += 500;
            }
            else if (difference < -200)
            {
                displayedScore += 100;
            }
            else if (difference < -20)
            {
                displayedScore += 10;
            }
            else if (difference < 0)
            {
                displayedScore++;
            }

            scoreText.text = displayedScore.ToString();

            // Yielding a value other than a YieldInstruction waits one frame.
            yield return true;
        }
    }

    /// <summary>
    /// The supernick handler is attached only if a profile exists when the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        if (Constants.profile != null)
            Constants.profile.OnSupernickStatusIsChanged += OnSuperNickUpdatedHandler;

        GameManager.OnPlayerScoreUpdated += this.OnPlayerScoreUpdated;
    }

    void OnDisable()
    {
        if (Constants.profile != null)
            Constants.profile.OnSupernickStatusIsChanged -= OnSuperNickUpdatedHandler;

        GameManager.OnPlayerScoreUpdated -= this.OnPlayerScoreUpdated;

		StopCoroutine("UpdatePlayerCount");
    }

    /// <summary>
    /// Polls once per frame until the animation stops, then clears the bonus display and counts the
    /// score up.
    /// </summary>
    IEnumerator DailyBonusAnimation()
    {
		animDailyBonus.Play("DailyBonus");

		while(animDailyBonus.isPlaying)
		{
			yield return null;
		}

		goDailybonus.SetActive(false);
		txtDailyBonus.text = string.Empty;

		this.UpdateScore(false);
    }
	
	private void OnPlayerScoreUpdated()
	{
		this.UpdateScore(false);
	}
    #region Click Events

    public void GoRoomSelection()
    {

        SceneLoader.Instance.LoadScene("TablesMenu");
    }

    public void OnHemenOynaPressed()
    {
        GameManager.Instance.QuickPlayRequest();
    }

    public void OnNotificationsPressed()
    {
        goToolTip.SetActive(true);
    }

    public void openCreateBoard() {
        goMasaKur.GetComponent<UICreateBoard>().Open();
    }

    #endregion
}
