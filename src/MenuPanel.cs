using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Base class for menu screens. It handles taps itself by raycasting against this panel's
/// GraphicRaycaster, which RequireComponent guarantees is present.
/// </summary>
[RequireComponent(typeof(GraphicRaycaster))]
public class MenuPanel : MonoBehaviour 
{
    public GameObject goBuyNow;
    public ProfilePopup profilePop;
    private GraphicRaycaster graphRaycaster;

    public UICustomDialog dialog;

    float beginX = 0;
    float beginY = 0;
    bool isDrag = false;

    public bool isMenuMovable = true;
    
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

    public void Enter()
    {
        isMenuMovable = true;

        // Returning from the Game scene shows why the table was left. A kick is shown once and
        // then reset to a plain return; any other unknown action counts as a lost connection.
        if(SceneLoader.GetPrevLoadedSceneName() == "Game") {
            string message = string.Empty;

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

    void Update() 
    {
        if (graphRaycaster == null) return;

        bool pointerDown = false;
        bool pointerHold = false;
        bool pointerUp = false;

        // Placeholder position; it is always overwritten by Input.mousePosition below.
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

            // A release more than 10 pixels from the press on either axis counts as a drag and
            // triggers no button.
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

                // Only the top raycast hit is checked, and only on the "button" layer, so a
                // covered button never fires.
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

    public void ShowPrivateChat(Transform trParent)
    {
        UIPrivateChatPanel prvChat = null;

        if (UIPrivateChatPanel.instance == null) {
            // The chat panel is created from a prefab in Resources only when no instance exists
            // yet; otherwise the existing one is moved under trParent.
            GameObject prvGo = (GameObject)Instantiate(Resources.Load("Prefabs/UIPrivateChatPanel", typeof(GameObject)));

            prvChat = prvGo.GetComponent<UIPrivateChatPanel>();
        } else {
            prvChat = UIPrivateChatPanel.instance;
        }

        prvChat.GetTransform().SetParent(trParent, false);
        prvChat.Enter();
    }

    public void HidePrivateChat()
    {
        UIPrivateChatPanel.instance.Exit();
    }

    public void ToggleMenuMovable(bool isMoveble) {
        if(isMoveble) {
          // The change to isMenuMovable happens after 0.3 seconds. A call made before that delay
          // runs out does not cancel the earlier pending Invoke.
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
        // Null-checked here, but openBuyNow is not.
        if(goBuyNow != null) goBuyNow.SetActive(false);
    }
}
