/*
 * Shows the in-game table settings panel. It copies the shared table data into toggles, and it
 * turns the player's clicks into ChangeTableSettings messages to the server or into local
 * preferences. UpdateView runs on Start and again whenever a table-options event names the current
 * table, so changes from the server redraw the panel. Privacy and silent toggles are dimmed and
 * cannot be clicked unless the local player owns the table.
 */
using UnityEngine;
using UnityEngine.UI;



public class UISettingsInGame : MonoBehaviour {

	public ToggleGroup tgroupPrivacy;

	public Toggle tglProtected;
	public Toggle tglPrivate;
	public Toggle tglPublic;

	public Toggle tglSilent;
	public Toggle tglShowMyHand;
	public Toggle tglOzelIstaka;
	public Toggle tglSound;
	public Toggle tglVibrate;
	public Toggle tglInvite;

	private bool showHand = false;
	private bool isOzelIstaka = false;
	private bool isInvite = false;

	public static bool IsVibrationAllowed ()
	{
		// Vibration is on by default: a missing key counts as allowed, and only a stored value
		// other than 1, such as the 0 written below, turns it off.
		return (!PlayerPrefs.HasKey("SettingsVibration") || PlayerPrefs.GetInt("SettingsVibration") == 1);
	}
	
	void UpdateView ()
	{
		CanvasGroup cgroup = tgroupPrivacy.GetComponent<CanvasGroup>();
		if (!Constants.tableData.AmIOwner ()) {
		
			cgroup.alpha = 0.4f;
			cgroup.blocksRaycasts = false;		
		} else {
			cgroup.alpha = 1;
			cgroup.blocksRaycasts = true;
		}

		// Any other table type leaves the three privacy toggles as they were.
		switch (Constants.tableData.GetTableType ()) {
		case TableData.TableType.PUBLIC:
			tglProtected.isOn = false;
			tglPrivate.isOn = false;
			tglPublic.isOn = true;
			break;
		case TableData.TableType.PROTECTED:
			tglProtected.isOn = true;
			tglPrivate.isOn = false;
			tglPublic.isOn = false;
			break;
		case TableData.TableType.PRIVATE:
			tglProtected.isOn = false;
			tglPrivate.isOn = true;
			tglPublic.isOn = false;
			break;
		}

		cgroup = tglSilent.GetComponent<CanvasGroup>();
		if (!Constants.tableData.AmIOwner ()) {
			cgroup.alpha = 0.4f;
			cgroup.blocksRaycasts = false;
		} else {
			cgroup.alpha = 1;
			cgroup.blocksRaycasts = true;
		}

		tglSilent.isOn = Constants.tableData.isSilent;
		tglShowMyHand.isOn = showHand;
		tglOzelIstaka.isOn = isOzelIstaka;
		tglSound.isOn = !AudioAssistant.muteEffect;
		tglVibrate.isOn = IsVibrationAllowed ();
		tglInvite.isOn = isInvite;

	}

	void Start ()
	{
		UpdateView ();
	}

	void HandleTableOptionsChanged (int tableId)
	{
		// Ignores events for other tables and events that arrive before any table data exists.
		if (Constants.tableData != null && Constants.tableData.tableId == tableId) {
			UpdateView	();
		}
	}

	void OnEnable ()
	{
		// A counter is used so that several open blockers can stack; each OnDisable must decrement
		// exactly once to match.
		BoardManager.IsBlockingStoneDrag++;
		GameManager.OnTableOptionsChanged += HandleTableOptionsChanged;
	}

	void OnDisable ()
	{
		BoardManager.IsBlockingStoneDrag--;
		GameManager.OnTableOptionsChanged -= HandleTableOptionsChanged;
	}

	public void OnTogglePrivacyPublic ()
	{
		// Setting isOn in UpdateView and switching a toggle off can also reach this handler, so a
		// message is sent only when the toggle is on and the type differs from the current one.
		if (Constants.tableData.GetTableType () != TableData.TableType.PUBLIC && tglPublic.isOn)
			SocketController.getInstance ().SendMessageToServer (SocketMessageType.ChangeTableSettings, Constants.tableData.tableId + ";1=" + (int)TableData.TableType.PUBLIC);
	}

	public void OnTogglePrivacyPrivate ()
	{
		if (Constants.tableData.GetTableType () != TableData.TableType.PRIVATE && tglPrivate.isOn)
			SocketController.getInstance ().SendMessageToServer (SocketMessageType.ChangeTableSettings, Constants.tableData.tableId + ";1=" + (int)TableData.TableType.PRIVATE);
	}	

	public void OnTogglePrivacyProtected ()
	{
		if (Constants.tableData.GetTableType () != TableData.TableType.PROTECTED && tglProtected.isOn)
			SocketController.getInstance ().SendMessageToServer (SocketMessageType.ChangeTableSettings, Constants.tableData.tableId + ";1=" + (int)TableData.TableType.PROTECTED);
	}

	public void OnToggleSilent ()
	{
		// Key 6 carries 1 for silent and 2 for not silent, for example "42;6=2".
		SocketController.getInstance().SendMessageToServer (SocketMessageType.ChangeTableSettings, 
			Constants.tableData.tableId + ";6=" + (tglSilent.isOn ? "" + 1 : "2") );
	}
	
	public void OnToggleClickedShowHand ()
	{
		showHand = tglShowMyHand.isOn;
		// Concatenating a bool writes "True" or "False" after "5=".
		SocketController.getInstance ().SendMessageToServer (SocketMessageType.ChangeTableSettings, 
		                                                     Constants.tableData.tableId + ";5=" + showHand);
	}	

	public void OnToggleClickedOzelIstaka ()
	{
		isOzelIstaka = tglOzelIstaka.isOn;
	}
	
	public void OnToggleClickedSounds ()
	{
		// The toggle's value is not passed on; UpdateView reads the sound state back from
		// AudioAssistant.muteEffect.
		AudioAssistant.MuteEffectsButton ();
	}	
	
	public void OnToggleClickedVibrate ()
	{		
		// IsVibrationAllowed reads back the 1 or 0 stored here.
		if (tglVibrate.isOn)
			PlayerPrefs.SetInt("SettingsVibration", 1);
		else 
			PlayerPrefs.SetInt("SettingsVibration", 0);
	}	
}
