/*
 * Keeps one GUIManager alive across scene loads and routes UI requests through it. It picks
 * objects on the "slot" layer under a screen point, sends messages to the dialog of the registered
 * MenuPanel, and spawns dialogs, tooltips and a loading overlay from Resources prefabs. Instance
 * is resolved lazily: it finds an existing component or creates a new GameObject. ShowMessage,
 * ShowMessageWithLimit and IsMessagePopUpActive read the panel held in activeMenuPanel. While
 * SetPanel or GetMenuPanel has not filled it, they silently do nothing or report false.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GUIManager : MonoBehaviour {

    private const string marketUrl = "market://details?id=com.zenvono.okey";
    private static GUIManager instance;

    LayerMask LMStoneObject;
    void Awake()
    {
        // A second copy, for example from reloading a scene that holds one, destroys itself so
        // only the first instance survives scene loads. This one may already be the instance,
        // when the getter found it before this Awake ran.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        // Shifts the layer index into a bitmask (layer 8 gives 256), so the raycast in GetStoneObj
        // tests only that layer.
        LMStoneObject = 1 << LayerMask.NameToLayer("slot");
        DontDestroyOnLoad(gameObject);
    }

    public static GUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GUIManager)) as GUIManager;

                if (instance == null)
                {
                    // AddComponent runs Awake straight away, so a manager created here also gets
                    // its layer mask and DontDestroyOnLoad before it is returned.
                    instance = new GameObject("GUIManager").AddComponent<GUIManager>();
                }
            }

            return instance;
        }
    }

    public GameObject GetStoneObj(Vector2 mousePosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        RaycastHit hit = new RaycastHit();
        // Only colliders on the slot layer within 1000 units count. The first collider hit is
        // returned, and null is returned when the ray hits none.
        bool hitTaken = Physics.Raycast(ray, out hit, 1000.0f, LMStoneObject.value);

        if (hitTaken)
        {
            return hit.collider.gameObject;
        }

        return null;

    }

    private MenuPanel activeMenuPanel;

    public void SetPanel(MenuPanel newPanel)
    {
        activeMenuPanel = newPanel;
    }

    public MenuPanel GetMenuPanel()
    {
        if (activeMenuPanel == null)
        {
            activeMenuPanel = FindObjectOfType(typeof(MenuPanel)) as MenuPanel;
        }

        return activeMenuPanel;
    }

    public void ShowMessage(string message, string title, System.Action cbOk = null, string textOkBtn = "Tamam", System.Action cbCancel = null, string textCancalBtn = "iptal")
    {

        if (activeMenuPanel == null || activeMenuPanel.dialog == null)
        {
            return;
        }
        activeMenuPanel.dialog.ShowMessage(message, title, cbOk, textOkBtn, cbCancel, textCancalBtn);
    }

	public void ShowInstantMessage(Transform parent, string message, string title, System.Action cbOk, string textOkBtn = "Tamam", System.Action cbCancel = null, string textCancalBtn = "iptal")
	{
		GameObject messageBox = (GameObject)Resources.Load("Prefabs/Dialog", typeof(GameObject));
		GameObject go = Instantiate(messageBox);
		go.transform.SetParent(parent, false);

		// Both buttons run their callback and then destroy this dialog copy, so each call makes a
		// self-cleaning box under the given parent, with no panel registration needed.
		go.GetComponent<UICustomDialog>().ShowMessage(message, title, ()=>{
			if (cbOk != null) cbOk();
			Destroy(go);
		}, textOkBtn, ()=>{
			if (cbCancel != null) cbCancel();
			Destroy(go);
		}, textCancalBtn);

	}

    public static bool IsMessagePopUpActive
    {
        get { return Instance.activeMenuPanel != null && Instance.activeMenuPanel.dialog != null && Instance.activeMenuPanel.dialog.gameObject.activeInHierarchy; }
    }

    public void ShowMessageWithLimit(string message, string title, System.Action cbOk, string textOkBtn = "Tamam", float time = 0f)
    {
		
        if (activeMenuPanel == null || activeMenuPanel.dialog == null)
        {
            return;
        }
        // The coroutine is started by name so the OK callback can stop it by the same name. A time
        // of 0 or less means the message never closes on its own.
        if (time > 0) StartCoroutine("KeepShowing", time);

        activeMenuPanel.dialog.ShowMessage(message, title, () =>
        {
            StopCoroutine("KeepShowing");
            if (cbOk != null)
            {
                cbOk();
            }
        }, textOkBtn);
    }

    IEnumerator KeepShowing(float theTime)
    {

        yield return new WaitForSeconds(theTime);
        // After the wait, if the dialog is still shown, the code calls its button handler with
        // true in place of a user click.
        if (activeMenuPanel != null && activeMenuPanel.isDialogActive)
        {
            activeMenuPanel.dialog.OnClickedDialogButton(true);
        }
    }

    public void ShowToolTipSoon(Transform parent)
    {
        // Skips while ToolTipBoxDeactivator.count is above zero, so a new tooltip is not stacked
        // over one already counted.
        if (ToolTipBoxDeactivator.count > 0) return;

        GameObject prefab = (GameObject)Resources.Load("Prefabs/goToolTip", typeof(GameObject));
        GameObject go = Instantiate(prefab);
        go.transform.SetParent(parent, false);
    }

    public void ShowToolTipContanct(Transform parent)
    {
        if (ToolTipBoxDeactivator.count > 0) return;

        GameObject prefab = (GameObject)Resources.Load("Prefabs/goToolTipContact", typeof(GameObject));
        GameObject go = Instantiate(prefab);
        go.transform.SetParent(parent, false);
    }

    GameObject activePreloader;

    public void ShowPreloader()
    {
        // Repeated calls do nothing until HidePreloader runs, which keeps a single overlay.
        if (activePreloader != null)
        {
            return;
        }

        GameObject prefab = (GameObject)Resources.Load("Prefabs/Preloader", typeof(GameObject));
        activePreloader = Instantiate(prefab);

        // The overlay survives scene loads, so it only goes away through HidePreloader.
        DontDestroyOnLoad(activePreloader);
    }

    public void HidePreloader()
    {
        if (activePreloader == null)
        {
            return;
        }

        Destroy(activePreloader);
        // Clearing the field lets the next ShowPreloader create a fresh overlay.
        activePreloader = null;
    }



}
