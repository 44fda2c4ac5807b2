/*
 * Base panel for the menus and the game screen. Its Update does its own click detection. A left
 * press released within 10 pixels of where it began raycasts through the panel's GraphicRaycaster
 * and triggers CustomButton.CurrentUIButtonClick on a hit on the "button" layer. A longer move
 * counts as a drag. Enter shows a dialog after returning from the Game scene, chosen by
 * GameModel.clickedToLeaveBoardWithAction. The game-screen methods update seats, double marks,
 * toasts and the end-of-hand panel, and use counters so a delayed hide acts only when nothing
 * newer was shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(GraphicRaycaster))]
public class MenuPanel : MonoBehaviour 
{
    public GameObject goBuyNow;
    public ProfilePopup profilePop;
    /// <summary>
    /// Read in Awake from the component that RequireComponent guarantees; Update does nothing while
    /// it is null.
    /// </summary>
    private GraphicRaycaster graphRaycaster;

    public UICustomDialog dialog;

    // Game screen parts, used by BoardManager through GUIManager.GetMenuPanel().
    public GameObject CPBottomCommands;
    public GameObject goBtnCifteGit;
    public GameObject goToast;
    public Text txtToast;
    public float toastSeconds = 3f;
    public GameObject[] goDoubleIndicators;
    public GameObject goGameOver;
    public Text txtGameOverTitle;
    public Text txtGameOverMessage;
    public float roundOverSeconds = 5f;

    /// <summary>
    /// Screen position of the last press; both are reset to 0 on release.
    /// </summary>
    float beginX = 0;
    float beginY = 0;
    /// <summary>
    /// Set and cleared within the same release, so it never carries over to the next press.
    /// </summary>
    bool isDrag = false;

    /// <summary>
    /// Enter sets this to true; ToggleMenuMovable changes it after a 0.3 second delay.
    /// </summary>
    public bool isMenuMovable = true;
    
    /// <summary>
    /// False when no dialog is assigned; otherwise true while the dialog's object is active in the
    /// hierarchy.
    /// </summary>
    public bool isDialogActive
    {
        get
        {
            if (dialog == null) return false;

            return dialog.gameObject.activeInHierarchy;
        }
    }
    #region UI Event handling

    private int pointerIndex = -1;
    float time = 0.1f;
    void Awake()
    {
        graphRaycaster = GetComponent<GraphicRaycaster>();
    }

    /// <summary>
    /// Shows a message only when the previous scene was Game.
    /// </summary>
    public void Enter()
    {
        isMenuMovable = true;

        if(SceneLoader.GetPrevLoadedSceneName() == "Game") {
            string message = string.Empty;

            // A kick shows its message and rewrites the action to plain Back_To_Tables, so the
            // kick is not reported again. Back_To_Tables shows nothing. Any other value, null
            // included, is reported as a lost connection.
            if("Back_To_Tables_By_Kicked".Equals(GameModel.clickedToLeaveBoardWithAction)) {
                message = "Masanın sahibi sizi masadan attı.";

                GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
            } else if("Back_To_Tables".Equals(GameModel.clickedToLeaveBoardWithAction)) {

            } else {
				message = "Masayla bağlantınız koptu.";
            }

            if(!string.IsNullOrEmpty(message) && dialog != null) {
                dialog.ShowMessage(message, "Uyarı", null, "tamam", null, "iptal");    
            }
        }
    }

    /// <summary>
    /// Works from mouse button 0 and Input.mousePosition only.
    /// </summary>
    void Update() 
    {
        if (graphRaycaster == null) return;

        bool pointerDown = false;
        bool pointerHold = false;
        bool pointerUp = false;

        Vector3 screenPosition = new Vector3(-9999f, -9999f);

        pointerDown = Input.GetMouseButtonDown(0);
        pointerHold = Input.GetMouseButton(0);
        pointerUp = Input.GetMouseButtonUp(0);
        screenPosition = Input.mousePosition;

        screenPosition = Input.mousePosition;
        if (pointerDown)
        {
            beginX = Input.mousePosition.x;
            beginY = Input.mousePosition.y;
        }

        if (pointerUp)
        {
            float dX = Mathf.Abs(beginX - Input.mousePosition.x);
            float dY = Mathf.Abs(beginY - Input.mousePosition.y);

            // Movement past 10 pixels on either axis is a drag. A release at (100,115) after a
            // press at (100,100) sends no click.
            if (dX > 10 || dY > 10)
            {
                isDrag = true;
            }

            beginX = 0;
            beginY = 0;

            if (isDrag)
            {
                isDrag = false;
            }
            else
            {
                // Check button hit
                PointerEventData eventData = new PointerEventData(null);
                eventData.position = Input.mousePosition;

                List<RaycastResult> resultList = new List<RaycastResult>();
                graphRaycaster.Raycast(eventData, resultList);

                // Only the first raycast hit is considered. If that object is on the "button"
                // layer but has no CustomButton, nothing happens.
                if (resultList.Count > 0)
                {
                    Debug.Log(resultList[0].gameObject.layer);
                    if (resultList[0].gameObject.layer == LayerMask.NameToLayer("button"))
                    {
                        CustomButton button = resultList[0].gameObject.GetComponent<CustomButton>();

                        if (button != null)
                        {
                            button.CurrentUIButtonClick();
                        }
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Reuses the existing instance or loads the prefab from Resources. The panel is reparented
    /// with worldPositionStays false, so it keeps its local layout, and is then entered.
    /// </summary>
    public void ShowPrivateChat(Transform trParent)
    {
        UIPrivateChatPanel prvChat = null;

        if (UIPrivateChatPanel.instance == null) {
            GameObject prvGo = (GameObject)Instantiate(Resources.Load("Prefabs/UIPrivateChatPanel", typeof(GameObject)));

            prvChat = prvGo.GetComponent<UIPrivateChatPanel>();
        } else {
            prvChat = UIPrivateChatPanel.instance;
        }

        prvChat.GetTransform().SetParent(trParent, false);
        prvChat.Enter();
    }

    /// <summary>
    /// Expects a chat panel instance to exist.
    /// </summary>
    public void HidePrivateChat()
    {
        UIPrivateChatPanel.instance.Exit();
    }

    /// <summary>
    /// Both directions take effect after 0.3 seconds through Invoke, not at once.
    /// </summary>
    public void ToggleMenuMovable(bool isMoveble) {
        if(isMoveble) {
          Invoke("DelayedMovableOn", 0.3f);   
        } else {
          Invoke("DelayedMovableOff", 0.3f);
        }
    }

    private void DelayedMovableOn() {
        isMenuMovable = true;
    }

    private void DelayedMovableOff() {
        isMenuMovable = false;
    }

    public virtual void OnReleased()
    {
    }

    public virtual void openBuyNow() {
        goBuyNow.SetActive(true);
    }

    public void OnProfilePressed()
    {
        if (profilePop != null)
        {
            profilePop.OpenOwnProfile(Constants.profile);
        }
    }

    public virtual void closeBuyNow() {
        if(goBuyNow != null) goBuyNow.SetActive(false);
    }

    #region Game screen

    /// <summary>
    /// Generation counters. A delayed hide compares the value it captured with the current one and
    /// acts only if nothing newer happened in between.
    /// </summary>
    private int toastCount = 0;
    private int gameOverCount = 0;

    /// <summary>
    /// Called when the board is loaded: the table commands show until a hand is dealt.
    /// </summary>
    public void FirstLoad(bool isRobotRemoved)
    {
        // Every game-screen object is null-checked, so a menu panel without game parts can call
        // these methods.
        if (goGameOver != null) goGameOver.SetActive(false);
        if (CPBottomCommands != null) CPBottomCommands.SetActive(true);
        if (goBtnCifteGit != null) goBtnCifteGit.SetActive(false);
        RefreshUserPanel();

        if (isRobotRemoved)
        {
            ShowToastMessage("Bir robotun yerine oturdunuz.");
        }
    }

    /// <summary>
    /// Called between hands: the double marks go and going double waits for the next hand.
    /// </summary>
    public void Clear()
    {
        if (goDoubleIndicators != null)
        {
            foreach (GameObject goIndicator in goDoubleIndicators)
            {
                if (goIndicator != null) goIndicator.SetActive(false);
            }
        }
        if (goBtnCifteGit != null) goBtnCifteGit.SetActive(false);
    }

    public void GameStartReceieved()
    {
        // The increment cancels any pending end-of-hand hide, so that hide cannot fire during the
        // new hand.
        gameOverCount++;
        if (goGameOver != null) goGameOver.SetActive(false);
        if (CPBottomCommands != null) CPBottomCommands.SetActive(false);
        if (goBtnCifteGit != null) goBtnCifteGit.SetActive(true);
        RefreshUserPanel();
    }

    /// <summary>
    /// Writes each seat's nick and avatar into BoardManager's seat texts and images, by local seat
    /// (0 is this player); an empty seat shows its invite button.
    /// </summary>
    public void RefreshUserPanel()
    {
        // Returns before changing anything when there is no board or no table data.
        BoardManager board = BoardManager.instance;
        if (board == null || Constants.tableData == null) return;

        for (int i = 0; i < 4; i++)
        {
            int localIndex = BoardManager.GetLocalIndex(i);
            // Walks seat positions 0 to 3, maps each to its local seat and skips any board array
            // shorter than that local index.
            Profile player = Constants.GetProfileByUsername(Constants.tableData.GetPlayerNameByPosition(i));

            if (board.usernameTexts != null && localIndex < board.usernameTexts.Length)
            {
                board.usernameTexts[localIndex].text = player != null ? player.GetNick() : string.Empty;
            }
            // An empty seat clears its nick and shows its invite button, but its previous avatar
            // image is not reset.
            if (player != null && board.avatarImages != null && localIndex < board.avatarImages.Length)
            {
                player.SetAvatar(board.avatarImages[localIndex]);
            }
            if (board.davetButtons != null && localIndex < board.davetButtons.Length)
            {
                board.davetButtons[localIndex].gameObject.SetActive(player == null);
            }
        }
    }

    public void PlayerJoined(bool isOtherPlayer, string nick)
    {
        RefreshUserPanel();
        if (isOtherPlayer)
        {
            ShowToastMessage(nick + " masaya oturdu.");
        }
    }

    public void PlayerLeft(bool isOtherPlayer, string nick)
    {
        RefreshUserPanel();
        if (isOtherPlayer)
        {
            ShowToastMessage(nick + " masadan kalktı.");
        }
    }

    /// <summary>
    /// position is the seat position of the player; the mark is shown on its local seat.
    /// </summary>
    public void AnnounceDouble(int position, string username, bool show, bool isGoingDouble)
    {
        // The mark shows only when show and isGoingDouble are both true.
        int localIndex = BoardManager.GetLocalIndex(position);
        if (goDoubleIndicators != null && localIndex < goDoubleIndicators.Length && goDoubleIndicators[localIndex] != null)
        {
            goDoubleIndicators[localIndex].SetActive(show && isGoingDouble);
        }
        // For this player, the go-double button hides once they go double and shows again when
        // isGoingDouble is false. Constants.profile must not be null here.
        if (username == Constants.profile.un && goBtnCifteGit != null)
        {
            goBtnCifteGit.SetActive(!isGoingDouble);
        }
        if (show && isGoingDouble)
        {
            ShowToastMessage(Constants.GetNickByUsername(username) + " çifte gidiyor.");
        }
    }

    public void AnnounceGosterge(string nick)
    {
        ShowToastMessage(nick + " göstergeyi gösterdi.");
    }

    /// <summary>
    /// winners and points are usernames and points by entry, empty where the entry did not win.
    /// A hand's end (isMatchOver false) hides itself after roundOverSeconds; the match's end
    /// stays until CloseGameOver or the next game.
    /// </summary>
    public void GameOver(string[] winners, string[] points, string drawMessage, bool isMatchOver)
    {
        // Nothing is shown when the panel is not assigned. When drawMessage is empty, winners must
        // not be null.
        if (goGameOver == null) return;

        string message = drawMessage;
        if (string.IsNullOrEmpty(message))
        {
            List<string> names = new List<string>();
            for (int i = 0; i < winners.Length; i++)
            {
                // For example, winners {"", "u1", "", ""} with points {"", "40", "", ""} at a
                // hand's end gives u1's nick followed by " (40 puan) eli bitirdi.".
                if (string.IsNullOrEmpty(winners[i])) continue;

                string point = (points != null && i < points.Length) ? points[i] : string.Empty;
                names.Add(Constants.GetNickByUsername(winners[i]) + (string.IsNullOrEmpty(point) ? string.Empty : " (" + point + " puan)"));
            }
            message = isMatchOver ? "Kazanan: " + string.Join(", ", names.ToArray()) : string.Join(", ", names.ToArray()) + " eli bitirdi.";
        }

        txtGameOverTitle.text = isMatchOver ? "Oyun Bitti" : "El Bitti";
        txtGameOverMessage.text = message;
        goGameOver.SetActive(true);

        // The pre-increment gives this display its own number. If it is shown as 3 and the next
        // hand's GameStartReceieved raises the counter to 4, the pending hide sees 3 ≠ 4 and
        // leaves the panel alone.
        int shownCount = ++gameOverCount;
        // A match end brings the table commands back and removes the go-double button, without a
        // hide timer.
        if (isMatchOver)
        {
            if (CPBottomCommands != null) CPBottomCommands.SetActive(true);
            if (goBtnCifteGit != null) goBtnCifteGit.SetActive(false);
        }
        else
        {
            StartCoroutine(HideGameOverLater(shownCount));
        }
    }

    public void CloseGameOver()
    {
        // The increment cancels any pending hand-end hide for the panel closed here.
        gameOverCount++;
        goGameOver.SetActive(false);
    }

    private IEnumerator HideGameOverLater(int shownCount)
    {
        yield return new WaitForSeconds(roundOverSeconds);
        if (shownCount == gameOverCount) goGameOver.SetActive(false);
    }

    /// <summary>
    /// Each toast replaces the text and restarts the visible time. With toastSeconds at 3, toasts
    /// at 0 s and 1 s stay up until 4 s, because the first hide sees a newer count.
    /// </summary>
    public void ShowToastMessage(string message)
    {
        if (goToast == null || txtToast == null) return;

        txtToast.text = message;
        goToast.SetActive(true);
        StartCoroutine(HideToastLater(++toastCount));
    }

    private IEnumerator HideToastLater(int shownCount)
    {
        yield return new WaitForSeconds(toastSeconds);
        // A newer toast keeps the panel up for its own time.
        if (shownCount == toastCount) goToast.SetActive(false);
    }

    /// <summary>
    /// Another player asks to leave without losing points; the answer goes to the server.
    /// </summary>
    public void ShowConfirmDialog(string requestedUser, int tableId)
    {
        // Both buttons answer the server for the tableId passed in; nothing is read from Constants
        // here.
        if (dialog == null) return;

        dialog.ShowMessage(Constants.GetNickByUsername(requestedUser) + " puan kaybetmeden masadan kalkmak istiyor. Kabul ediyor musunuz?", "Uyarı",
            () => { SocketController.getInstance().SendStandUpAnswer(tableId, true); }, "Evet",
            () => { SocketController.getInstance().SendStandUpAnswer(tableId, false); }, "Hayır");
    }

    /// <summary>
    /// Asked when leaving during a game, naming kaptan, the player the table is left to, who also
    /// decides on a leave without losing points; when it is a person, a second question offers to
    /// ask them first (the answer comes back through BoardManager), otherwise the player leaves
    /// losing points.
    /// </summary>
    public void ShowExitGameDialog(Profile kaptan)
    {
        if (dialog == null) return;

        // The question names kaptan only when there is one; "Hayır" closes the dialog without
        // acting.
        string taker = kaptan != null ? " Masa " + kaptan.GetNick() + " oyuncusuna kalacak." : string.Empty;
        dialog.ShowMessage("Oyun devam ederken masadan kalkmak istediğinize emin misiniz?" + taker, "Uyarı", () =>
        {
            // With no kaptan, or a bot, "Evet" leaves at once with the point loss and no second
            // question.
            if (kaptan == null || kaptan.isBot)
            {
                LeaveBoardLosingPoints();
                return;
            }

            dialog.ShowMessage("Puan kaybetmeden çıkmak için " + kaptan.GetNick() + " oyuncusuna teklif gönderilsin mi? Göndermezseniz puan kaybederek çıkarsınız.", "Uyarı",
                () => { SocketController.getInstance().SendStandUpRequest(Constants.tableData.tableId); }, "Teklif Gönder",
                LeaveBoardLosingPoints, "Çık");
        }, "Evet", () => { }, "Hayır");
    }

    private void LeaveBoardLosingPoints()
    {
        // Setting Back_To_Tables before leaving makes Enter show no message when the menu loads
        // again.
        GameModel.clickedToLeaveBoardWithAction = "Back_To_Tables";
        BoardManager.ExitBoard();
    }

    public void ShowGameMessage(string message, System.Action cbOk)
    {
        if (dialog == null) return;

        // Single-button dialog titled "Bilgi"; cbOk is passed as the callback of its only button.
        dialog.ShowMessage(message, "Bilgi", cbOk, "Tamam");
    }

    #endregion
}
